namespace GfxUI
{
    /// <summary>
    /// Collage layout values (same as dwCollageLayout) and the number of bezel gaps per collage.
    /// </summary>
    public static class DisplayUtils
    {
        public const int MAX_COLLAGE_DIRECTION = 2;

        public enum AllowedCollageLayout : uint
        {
            UNKNOWN = 0,
            HORIZTONTAL = 1,
            VERTICAL = 2
        }
    }
}
