namespace GfxUI.Common.Utils
{
    /// <summary>
    /// Direction of a vertical collage bezel pattern pair.
    /// </summary>
    public enum GfxCollageVerticalBezelDirections : uint
    {
        BezelCorrectionVertical = 2
    }
}
