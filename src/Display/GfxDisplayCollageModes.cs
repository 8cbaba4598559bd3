namespace GfxUI.Common
{
    /// <summary>
    /// Display slots, bezel gaps, device counts and collage mode types used by the collage page.
    /// The OpMode values are the mode-type keys of the supported-configuration map.
    /// </summary>
    public enum GfxDisplayCollageModes : uint
    {
        PrimaryDisplay = 0,
        FirstSubDevice = 1,
        ThirdDisplay = 2,
        BezelCorrectionBetweenFirstTwo = 0,
        BezelCorrectionBetweenSecondTwo = 1,
        NumberOfDevicesForCollage = 2,
        NumberOfDevicesForExtended = 3,
        OpModeCollageDualExternal = 0x0100,
        OpModeCollageDualExternalVertical = 0x0200,
        OpModeExtendedHorizontalExternal = 0x0400,
        OpModeExtendedVerticalExternal = 0x0800
    }
}
