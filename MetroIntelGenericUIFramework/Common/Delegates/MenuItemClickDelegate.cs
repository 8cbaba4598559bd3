namespace MetroIntelGenericUIFramework.Common.Delegates
{
    /// <summary>
    /// Called when an entry of a header menu is chosen. Returns false to refuse the selection.
    /// </summary>
    public delegate bool MenuItemClickDelegate(int selectedIndex);
}
