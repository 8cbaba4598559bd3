// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): global 3D settings, shared by every instance.
namespace igfxDHNLib
{
    /// <summary>The global 3D settings: Get() reads the stored record, Set() stores this instance's values.</summary>
    public class D3DGlobalSettingsClass
    {
        private static bool storedAdaptiveSync = true;
        private static _CUI_D3D_AT storedTessellation = _CUI_D3D_AT.CUI_D3D_AT_DEFAULT;
        private static _CUI_D3D_AIL storedOptimalMode = _CUI_D3D_AIL.CUI_D3D_AIL_ENABLE;
        private static bool storedProfileExist;

        public bool AdaptiveSyncStatus { get; set; }
        public _CUI_D3D_AT AdaptiveTessellationValue { get; set; }
        public _CUI_D3D_AIL ApplicationOptimalModeEnable { get; set; }
        public bool ApplicationProfileExist { get; set; }

        public bool AdaptiveSyncDefault
        {
            get { return true; }
        }

        /// <summary>The DisplayPort monitor supports a variable refresh rate.</summary>
        public bool IsAdaptiveSyncAvailable
        {
            get { return true; }
        }

        public bool AdaptiveTessellationSupported
        {
            get { return true; }
        }

        public bool ApplicationOptimalModeSupported
        {
            get { return true; }
        }

        public void Get()
        {
            AdaptiveSyncStatus = storedAdaptiveSync;
            AdaptiveTessellationValue = storedTessellation;
            ApplicationOptimalModeEnable = storedOptimalMode;
            ApplicationProfileExist = storedProfileExist;
        }

        public void Set()
        {
            storedAdaptiveSync = AdaptiveSyncStatus;
            storedTessellation = AdaptiveTessellationValue;
            storedOptimalMode = ApplicationOptimalModeEnable;
            storedProfileExist = ApplicationProfileExist;
        }
    }
}
