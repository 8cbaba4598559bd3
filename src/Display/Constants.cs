namespace GfxUI.Common
{
    /// <summary>
    /// Collage constants as the collage page names them through Constants.
    /// </summary>
    public static class Constants
    {
        public const int StandardDPIX = 96;
        public const int StandardDPIY = 96;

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

        /// <summary>
        /// Collage layouts, as stored in dwCollageLayout.
        /// </summary>
        public enum GfxCollageModes : uint
        {
            GraphicsCollageModeHorizontal = 1,
            GraphicsCollageModeVertical = 2
        }
    }
}
