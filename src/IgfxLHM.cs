/// <summary>
/// Creates one CUIStringClass lazily on first CUIString access and returns that instance
/// afterwards.
/// </summary>
internal class IgfxLHM
{
    static igfxLHMLib.CUIStringClass _CUIString = null;
    public static igfxLHMLib.CUIStringClass CUIString
    {
        get
        {
            if (_CUIString == null)
            {
                _CUIString = new igfxLHMLib.CUIStringClass();
            }
            return _CUIString;

        }
    }
}
