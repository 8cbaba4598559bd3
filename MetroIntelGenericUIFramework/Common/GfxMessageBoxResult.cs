namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Result of a message box. The upper-case names are aliases with the same values.
    /// </summary>
    public enum GfxMessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
        YesToAll,
        NoToAll,
        Timeout,
        YES = Yes,
        NO = No
    }
}
