namespace GfxUI.Gaming
{
    /// <summary>
    /// Status flag passed to Gamethumbnail: 0 offers Optimize, any other value offers Restore.
    /// Int constants, because the tile constructor takes an int.
    /// </summary>
    public static class GamingDefaultSettings_Status
    {
        public const int GameNotIncluded = 0;
        public const int GameIncluded = 1;
    }
}
