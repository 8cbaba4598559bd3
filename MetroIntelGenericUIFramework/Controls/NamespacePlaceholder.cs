namespace MetroIntelGenericUIFramework.Controls
{
    /// <summary>
    /// Keeps the namespace in the assembly; the program imports it without using a type from it.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
