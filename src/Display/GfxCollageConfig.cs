namespace GfxUI.Common.Utils
{
    /// <summary>
    /// Collage operation codes (same values as Utils.COLLAGE_OPERATION_*) and the collage device limit.
    /// </summary>
    public enum GfxCollageConfig : uint
    {
        CollageOperationEnable = 2,
        CollageOperationDisable = 3,
        MaxCollageDevices = 3
    }
}
