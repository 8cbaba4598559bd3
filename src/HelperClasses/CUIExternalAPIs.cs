namespace GfxUI
{
    /// <summary>
    /// Values exchanged with the driver's data handler.
    /// </summary>
    public static class CUIExternalAPIs
    {
        // Power sources, as passed to the power-plan calls.
        public const uint CUI_POWER_DC = 1;
        public const uint CUI_POWER_AC = 2;
        public const uint CUI_MODERN_STANDBY_POWER = 3;

        // Values reported by the driver.
        public const int CUI_DC = 1;
        public const int CUI_CONNECTED_STANDBY_ENABLED = 1;
        public const int CUI_MOBILE_CHIPSET = 1;
        public const int CUI_DISABLED = 0;
        public const int CUI_ENABLED = 1;
        public const int CUI_SUPPORTED = 1;

        // Power bit of a profile's feature masks.
        public const uint CUI_POWER_MASK = 16;

        // Result of comparing two profiles when they match.
        public const int CUI_PROFILE_SELECTION_SUCCESS = 1;
    }
}
