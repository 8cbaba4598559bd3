namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Buttons a message box shows. MessageBoxButton_OK, OKCANCEL and YESNO are aliases with the
    /// same values as OK, OKCancel and YesNo.
    /// </summary>
    public enum GfxMessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        YesNoYestoAllNoToAll,
        CustomUnzip,
        MessageBoxButton_OK = OK,
        OKCANCEL = OKCancel,
        YESNO = YesNo
    }
}
