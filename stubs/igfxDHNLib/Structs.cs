// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): profile, power, options and
// system-information structs. Display structs are in Structs.Display.cs, colour and video in
// Structs.Color.cs.

namespace igfxDHNLib
{
    // Profiles -----------------------------------------------------------------------------------

    public struct _CUI_PROFILE_DATA
    {
        public _CUI_PROFILE_SETTINGS Settings;
        public _CUI_DISPLAY_PROFILE_INFO DisplayInfo;
        public CUI_PROFILE_VIDEO_INFO VideoInfo;
        public _CUI_POWER_INFO PowerInfo;
        public CUI_OPTIONS_INFO OptionsInfo;
    }

    public struct _CUI_PROFILE_SETTINGS
    {
        public _CUI_PROFILE_TRIGGER Trigger;
        public _CUI_PROFILE_POWER_STATUS PowerStatus;
        public CUI_TIME_RANGE TimeRange;
        public int bDisablePartialUpdate;
        public uint numApps;
        /// <summary>_CUI_PROFILE_FEATURE_BIT_ID bits (1 display, 2 colour, 4 video, 16 power, 64 options).</summary>
        public uint AvailableFeatureMask;
        public uint ValidFeatureMask;
        public uint ApproximatedFeatureMask;
    }

    public struct CUI_TIME_RANGE
    {
        public uint dwDuration;
        public CUI_TIME StartTime;
    }

    public struct CUI_TIME
    {
        public uint DD;
        public uint HH;
        public uint MM;
    }

    public struct _CUI_DISPLAY_PROFILE_INFO
    {
        public CUI_TOPOLOGY Topology;
        /// <summary>At least 3 entries.</summary>
        public _CUI_COLOR_INFO[] ColorInfo;
    }

    public struct CUI_PROFILE_VIDEO_INFO
    {
        public _CUI_VIDEO_COLOR color;
        public _CUI_VIDEO_QUALITY quality;
    }

    // Options: preferences and hot keys ----------------------------------------------------------

    public struct CUI_OPTIONS_INFO
    {
        public _CUI_PREFERENCES Preferences;
        public CUI_HOTKEY_DATA HotKeyData;
        public int HotKeyEnableStatus;
    }

    public struct _CUI_PREFERENCES
    {
        public ushort bShowTrayIcon;
        public ushort bEnableBalloonNotification;
        public ushort bEnableProfileAutomaticTriggers;
        public ushort bEnableProfilesWarningMsgs;
        public ushort bGaming;
        public ushort bGamingNotification;
        public ushort bGlobalNotification;
        public ushort bGraphicsPropertiesNotification;
        public ushort bPromotions;
        public ushort bPromotionsNotification;
        public ushort bShowVirtualKeyBorad;
        public CUI_LOCK_DISPLAY_CONFIG lockDisplayConfigDetails;
    }

    public struct CUI_LOCK_DISPLAY_CONFIG
    {
        public ushort bEnable;
        public ushort bSupported;
    }

    public struct CUI_HOTKEY_DATA
    {
        public _CUI_DEFAULT_HOTKEY_INFO[] HotKey;
    }

    public struct _CUI_DEFAULT_HOTKEY_INFO
    {
        public ushort wIdentifier;
        /// <summary>64 characters, 0-terminated.</summary>
        public ushort[] szDefaultHotkey;
        /// <summary>64 characters, 0-terminated.</summary>
        public ushort[] szValueName;
    }

    public struct _CUI_HOTKEY_STRUCT
    {
        public string tcsAction;
        public string tcsHotKey;
    }

    // Power --------------------------------------------------------------------------------------

    public struct _CUI_POWER_INFO
    {
        public CUI_POWER_PLAN_ENUM acPowerPlan;
        public CUI_POWER_PLAN_ENUM dcPowerPlan;
        public _CUI_POWER_CONSERVATION_DATA csPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA acBalancedPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA acMaxBattPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA acMaxPerfPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA dcBalancedPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA dcMaxBattPowerInfo;
        public _CUI_POWER_CONSERVATION_DATA dcMaxPerfPowerInfo;
    }

    public struct _CUI_POWER_CONSERVATION_DATA
    {
        public CUI_POWER_PLAN_ENUM PowerPlan;
        public uint dwCapability;
        public uint dwEnabledFeatures;
        public uint dwFeaturesTiedToPowerPlan;
        public uint dwDPSTCurLevel;
        public uint dwDPSTTotalLevel;
        public uint dwLowRR;
        public uint dwNumRR;
        /// <summary>20 entries.</summary>
        public uint[] dwRR;
        public int IsSupportForStaticDRRS;
        public int bIsEPSMEnabled;
        public int bIsEPSMSupported;
        public int bIsMFD;
    }

    // System information -------------------------------------------------------------------------

    public struct _CUI_CHIPSET_INFO
    {
        public CUI_CHIPSET_FAMILY Chipset;
        /// <summary>1 = mobile.</summary>
        public int bMobile;
        public _CHIPSET_SKU_NAME skuName;
    }

    public struct _CUI_BRAND_NAME
    {
        public string wcAdapterName;
        public string wcBrandName;
    }

    public struct _CUI_ADAPTER_INFORMATION
    {
        /// <summary>At least 1 entry.</summary>
        public CUI_ADAPTER[] disp_adapters;
    }

    public struct CUI_ADAPTER
    {
        public string wCurrentGraphicsMode;
        public string wCurrentDriverVersion;
        public string wVendorID;
        public string wDeviceID;
        public string wHWRevisionID;
    }

    public struct _CUI_SYSTEM_INFO_VERSIONS
    {
        public double dDirectXVersionSupported;
        public double dComputeShaderVersion;
        public double dOGLVersion;
        public double dOCLVersion;
        public _CUI_VULKAN_VERSION vkVersion;
    }

    public struct _CUI_VULKAN_VERSION
    {
        public uint uMajor;
        public uint uMinor;
        public uint uPatch;
    }

    /// <summary>Sizes in bytes.</summary>
    public struct _CUIMEMINFO
    {
        public uint MaxMemorySize;
        public uint UsedMemorySize;
        public uint PreAllocatedSize;
    }

    public struct _CUI_OS_INFO
    {
        public _CUI_OS_VERSION Version;
        public _CUI_OS_EDITION edition;
        public uint dwMajorVersion;
        public uint dwMinorVersion;
        public uint dwBuildNumber;
    }

    public struct CUIVBIOS
    {
        public int bGOP_VBIOS;
        public uint ulMajorVersion;
        public uint ulMinorVersion;
        public uint ulBuildNum;
    }
}
