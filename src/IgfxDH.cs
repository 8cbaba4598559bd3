/// <summary>
/// Lazily creates one shared DataHandlerClass on first access to DataHandler, then sets the data
/// cache and writes each preset profile through set_ProfileData. CreateSystemProfiles reads
/// DataHandler itself, which works because _dataHandler is already assigned.
/// </summary>
internal class IgfxDH
{
    private static igfxDHNLib.DataHandlerClass _dataHandler = null;
    public static igfxDHNLib.DataHandlerClass DataHandler
    {
        get
        {
            if (_dataHandler == null)
            {
                _dataHandler = new igfxDHNLib.DataHandlerClass();
                GfxUI.Utils.SetDataCache();
                CreateSystemProfiles();
            }
            return _dataHandler;
        }
    }

    static void CreateSystemProfiles()
    {
        igfxDHNLib._CUI_PROFILE_DATA data = new igfxDHNLib._CUI_PROFILE_DATA();
        for (int counter = 0; counter < GfxUI.Utils.PRESET_PROFILES.Length; counter ++)
        {
            DataHandler.set_ProfileData(GfxUI.Utils.LoadENUResource(GfxUI.Utils.PRESET_PROFILES[counter]), ref data, 0);
        }
    }
}
