namespace GfxUI.Common
{
    /// <summary>
    /// Compensation value of a path that has no scaling compensation applied.
    /// </summary>
    public enum GfxCustomRotate : ushort
    {
        C0 = 0
    }
}
