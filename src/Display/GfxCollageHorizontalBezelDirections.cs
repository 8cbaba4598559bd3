namespace GfxUI.Common.Utils
{
    /// <summary>
    /// Direction of a horizontal collage bezel pattern pair.
    /// </summary>
    public enum GfxCollageHorizontalBezelDirections : uint
    {
        BezelCorrectionHorizontal = 1
    }
}
