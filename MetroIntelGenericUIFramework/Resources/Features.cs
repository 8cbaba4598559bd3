namespace MetroIntelGenericUIFramework.Resources
{
    /// <summary>
    /// Bits of the display power features in the driver's capability and enable masks.
    /// </summary>
    public static class Features
    {
        public const int FEATURE_DPST = 8;
        public const int FEATURE_PSR = 32;
        public const int FEATURE_DRRS = 64;
        public const int FEATURE_ENERGY_ENHANCED_BACKLIGHT = 256;
    }
}
