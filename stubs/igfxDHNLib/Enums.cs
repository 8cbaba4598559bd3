// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): the enums the program uses.
// Several values are spelled more than one way by the callers; such aliases share one value.

namespace igfxDHNLib
{
    // Display topology ---------------------------------------------------------------------------

    /// <summary>Opmode category. 0 is "none"; 6 (collage) is kept out of the opmode list.</summary>
    public enum OPMODE
    {
        /// <summary>
        /// Declares the driver enums as plain int-backed values in which several names share one
        /// number, so a cast or comparison treats those names as equal, Enum.ToString may print any
        /// one of them, and a switch cannot list two aliases of one value as separate cases;
        /// CUI_COLLAGE_TYPE, CUI_MODE_INFO_TYPE and CUI_PORT_TYPES declare no members here, so any
        /// value of them is only a cast integer.
        /// </summary>
        OPMODE_NONE = 0,
        OPM_SINGLE_ONLY = 1,
        OPMODE_SINGLE = 1,
        OPM_TWIN_VIEW = 2,
        OPM_CLONE = 3,
        OPMODE_POSSIBLE_CLONE = 3,
        IGFX_CLONE = 3,
        OPM_EXTENDED = 4,
        OPMODE_EXTENDED = 4,
        IGFX_EXTENDED = 4,
        CUI_OPMODE_EXTENDED = 4,
        OPM_HYBRID = 5,
        OPMODE_HYBRID_GRAPHICS = 5,
        OPM_COLLAGE = 6,
        OPMODE_COLLAGE = 6,
        CUI_COLLAGE = 6,
        IGFX_MULTITILE = 6,
        OPMODE_DUAL_DECK = 6
    }

    /// <summary>
    /// Mode type, held raw in CUI_TOPOLOGY.dwOpMode (one bit per kind). The six OPM_* category
    /// names carry the OPMODE values, because callers hand the category around under this type.
    /// </summary>
    public enum OPMODE_TYPE
    {
        OPM_SINGLE_ONLY = 1,
        OPM_TWIN_VIEW = 2,
        OPM_CLONE = 3,
        OPM_EXTENDED = 4,
        OPM_HYBRID = 5,
        OPM_COLLAGE = 6,

        CUI_STD_MODE = 0x0001,
        CUI_SDVO_MODE = 0x0002,
        CUI_HDCLONE_MODE = 0x0004,
        CUI_CLONE_FCLIP_MODE = 0x0008,
        CUI_CLONE_MODE = 0x0010,
        CUI_DEEPCLONE_MODE = 0x0020,
        CUI_CLONE_FILL_SDVO_FILL_LVDS_MODE = 0x0040,
        CUI_FILL_SDVO_FILL_LVDS_MODE = 0x0080,
        CUI_SDVO_LVDS_FCLONE_MODE = 0x0100,
        CUI_FILL_LVDS_FCLONE_MODE = 0x0200,
        CUI_CLONE_FILL_LVDS_MODE = 0x0400,
        CUI_CLONE_FILL_SDVO_MODE = 0x0800,

        OPM_DUALVIEW_HORIZONTAL = 0x0100,
        OPM_DUALVIEW_VERTICAL = 0x0200,
        OPM_TRIVIEW_HORIZONTAL = 0x0400,
        OPM_TRIVIEW_VERTICAL = 0x0800
    }

    /// <summary>Collage mode types, as keys of the supported-configuration map.</summary>
    public enum CUI_DISPLAY_TOPOLOGY
    {
        CUI_OP_MODE_COLLAGE = 0x0100,
        CUI_OP_MODE_COLLAGE_CONFIG = 0x0200,
        CUI_OP_MODE_PCCOLLAGE = 0x0400,
        CUI_OP_MODE_HIDDENCOLLAGE = 0x0800
    }

    /// <summary>Collage layout as in dwCollageLayout: 0 none, 1 horizontal, 2 vertical.</summary>
    public enum CUI_COLLAGE_TYPE
    {
    }

    public enum CUI_IMP_ORDINAL
    {
        CUI_IMP_ORDINAL_PRIMARY = 1,
        IGFX_IMP_ORDINAL_SECONDARY = 2,
        IGFX_IMP_ORDINAL_TERTIARY = 3
    }

    public enum CUI_MODE_INFO_TYPE
    {
    }

    /// <summary>0 progressive, 1 interlaced.</summary>
    public enum _CUI_SCAN_LINE_ORDER
    {
        CUI_PROGRESSIVE = 0,
        CUI_PROGRESSIVE_SCANLINE = 0,
        CUI_SCAN_LINE_ORDER_PROGRESSIVE = 0,
        SCAN_LINE_ORDER_PROGRESSIVE_NONINTERLACED = 0,
        SLO_PROGRESSIVE = 0,
        CUI_INTERLACED = 1,
        CUI_INTERLACED_SCANLINE = 1,
        CUI_SCAN_LINE_ORDER_INTERLACED = 1,
        SCAN_LINE_ORDER_PROGRESSIVE_INTERLACED = 1
    }

    /// <summary>
    /// Display kinds. Three naming families; names for the same kind share a value.
    /// </summary>
    public enum CUI_DISPLAY_TYPE
    {
        IGFX_UNINITIALIZED = 0,
        CUI_CRT_DISPLAY = 1,
        IGFX_CRT = 1,
        CUI_HDMI_DISPLAY = 2,
        CUI_DISPLAY_TYPE_HDMI = 2,
        DISPLAY_TV = 2,
        CUI_GFX_DISPLAY = 3,
        IGFX_eDP = 3,
        IGFX_EDP_CONFIGURATION = 3,
        CUI_GFX_NOT_LIDCLOSE_DISPLAY = 4,
        DISPLAY_LVDS = 4,
        CUI_PANEL_DISPLAY = 5,
        DISPLAY_DIGITAL_DISPLAY = 5,
        CUI_DP_DISPLAY = 6,
        CUI_DISPLAY_TYPE_DP = 6,
        IGFX_DP_CONFIGURATION = 6,
        CUI_MIPI_DISPLAY = 7,
        IGFX_CUSTOM_LCD = 7,
        CUI_USB_DEVICE = 8,
        CUI_VIRTUAL_DISPLAY = 9,
        CUI_COLLAGE_DISPLAY = 10,
        CUI_DISPLAY_TYPE_COLLAGE = 10,
        IGFX_NATIVEHDMI_CONFIGURATION = 11,
        IGFX_PCH_CONFIGURATION = 12
    }

    public enum CUI_PORT_TYPES
    {
    }

    // Rotation (wRotation codes: 90 = 1, 180 = 2, 270 = 4, 0 = 8) --------------------------------

    public enum _IGFX_ROTATION_VALUES
    {
        IGFX_ROTATE_90 = 1,
        IGFX_ROTATE_180 = 2,
        IGFX_ROTATE_270 = 4,
        IGFX_ROTATE_0 = 8
    }

    public enum RotationFlags
    {
        GH_ROTATION_180 = 2,
        GH_ROTATION_NORMAL = 8
    }

    public enum GfxDisplayRotation
    {
        GfxDisplayRotation90 = 1,
        GfxDisplayRotation270 = 4
    }

    public enum ROTATION_VALUE
    {
        IGD_ROTATION_IDENTITY = 8
    }

    // Collage ------------------------------------------------------------------------------------

    public enum GfxHorizontalCollageConfig
    {
        GfxHorizontalCollageLayoutMaxMonitors = 2
    }

    public enum GfxVerticalCollageConfig
    {
        GfxVerticalCollageLayoutMaxMonitors = 2
    }

    public enum GfxBezelCorrection
    {
        BezelCorrectionEnabled = 1
    }

    // Scaling (compensation codes: centre 1, full screen 2, maintain aspect 4, custom 8, MDS 64) ----

    public enum _CUI_SCALING_MODES
    {
        CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT_CUSTOMIZED = 1,
        CUI_GFX_SCALING_MODE_STRETCHED = 2,
        CUI_GFX_SCALING_MODE_MAINTAIN_RATIO = 4,
        CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT = 8,
        CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT_CENTERED = 64
    }

    public enum _CUI_OVERSCANNING_OPTIONS
    {
        IGFX_OVERSCANNING_TYPE_CUSTOM = 8,
        IGFX_OVERSCANNING_TYPE_CENTERED_MDS = 64
    }

    /// <summary>
    /// A class of ushort constants rather than an enum: callers compare
    /// CUI_CUSTOM_ASPECT_RATIO_SUPPORTED with a ushort compensation code without a cast.
    /// </summary>
    public static class CUI_ASPECT_RATIO_CAPS
    {
        public const ushort CUI_CUSTOM_ASPECT_RATIO_SUPPORTED = 8;
        public const ushort CUI_CUSTOM_ASPECT_RATIO_CURRENT = 8;
    }

    public enum _OVERRIDE_SCALING
    {
        CUI_OVERRIDE_SCALING_DISABLE = 0,
        CUI_OVERRIDE_SCALING_ENABLE = 1,
        OVERRIDE_SCALING_ON = 1
    }

    // HDMI AVI infoframe -------------------------------------------------------------------------

    /// <summary>Capability bits of CUI_AVI_INFOFRAME.dwFlags.</summary>
    public enum DEVICE_STATUS
    {
        FLAG_DEVICE_ADV_X_HDMI_SUPPORT_ASPECT_RATIO = 0x1,
        FLAG_DEVICE_ADV_X_HDMI_SUPPORT_Q_RANGE = 0x2,
        FLAG_DEVICE_ADV_X_HDMI_SUPPORT_IT_CONTENT = 0x4
    }

    /// <summary>Bits of CUI_AVI_INFOFRAME.dwSupportedAspectRatios.</summary>
    public enum ASPECT_RATIO_SUPPORT
    {
        CUI_HDMI_ASPECT_RATIO_4_3 = 1,
        CUI_HDMI_ASPECT_RATIO_16_9 = 2,
        CUI_HDMI_ASPECT_RATIO_BOTH = 3
    }

    // Display colour -----------------------------------------------------------------------------

    public enum _CUI_COLOR_COMMAND
    {
        CUI_COLOR_GET = 1,
        CUI_COLOR_SET = 2,
        CUI_COLOR_APPLY = 3,
        CUI_COLOR_CANCEL = 4,
        CUI_COLOR_RELOAD = 5,
        CUI_COLOR_SET_DEFAULT = 6,
        CUI_COLOR_UPDATE_BACKUP = 7,
        CUI_COLOR_COLORIMETRY = 8,
        CUI_COLOR_DISPLAY_LACE = 9
    }

    public enum _COLOR_TYPE
    {
        CUI_ALL_COLOR = 0,
        CUI_RED_COLOR = 1,
        CUI_GREEN_COLOR = 2,
        CUI_BLUE_COLOR = 3
    }

    public enum _CUI_COLORIMETRY_TYPE
    {
        CUI_COLORIMETRY_INVALID = 0,
        CUI_COLORIMETRY_NONE = 0,
        CUI_COLORIMETRY_XVYCC = 1,
        CUI_COLORIMETRY_YCBCR = 2
    }

    // Video (media) ------------------------------------------------------------------------------

    public enum _CUI_VIDEO_INFO_TYPE
    {
        CUI_VIDEO_COLOR = 1,
        CUI_VIDEO_QUALITY = 2,
        INFO_TYPE_SCALING = 3,
        INFO_TYPE_GAMUTDATA = 4
    }

    /// <summary>Values of the BOOL fields bEnableAlways / bTotalColorCorrection.</summary>
    public enum _CUI_COLOR_FLAGS
    {
        COLOR_ENHANCEMENT_FLAGS_DISABLE = 0,
        COLOR_ENHANCEMENT_FLAGS_ENABLE = 1
    }

    /// <summary>Values of dwInputRangeDriverSettings.</summary>
    public enum _CUI_INPUT_RANGE_OPTIONS
    {
        ECI_INPUT_RANGE_DRIVER_SETTINGS = 1,
        ECI_INPUT_RANGE_GFXUI_SETTINGS = 0
    }

    // 3D -----------------------------------------------------------------------------------------

    public enum _CUI_D3D_ANISOTROPIC_FILTERING
    {
        CUI_D3D_ANISOTROPIC_USE_APP_SETTINGS = 0,
        CUI_D3D_ANISOTROPIC_2X = 2,
        CUI_D3D_ANISOTROPIC_4X = 4,
        CUI_D3D_ANISOTROPIC_8X = 8,
        CUI_D3D_ANISOTROPIC_16X = 16
    }

    public enum _CUI_D3D_CMAA
    {
        CUI_D3D_CMAA_USE_APP_SETTINGS = 0,
        CUI_D3D_CMAA_MIN = 1,
        CUI_D3D_CMAA_MED = 2,
        CUI_D3D_CMAA_MAX = 3
    }

    public enum _CUI_D3D_MSAA
    {
        CUI_D3D_MSAA_USE_APP_SETTINGS = 0,
        CUI_D3D_MSAA_OFF = 1
    }

    public enum _CUI_D3D_VERTICAL_SYNC
    {
        CUI_D3D_VERTICAL_USE_APP_SETTINGS2 = 0,
        CUI_D3D_VERTICAL_USE_DRIVER_SETTINGS = 1
    }

    public enum _CUI_D3D_AIL
    {
        CUI_D3D_AIL_DISABLE = 0,
        CUI_D3D_AIL_ENABLE = 1
    }

    public enum _CUI_D3D_AT
    {
        CUI_D3D_AT_OFF = 0,
        CUI_D3D_AT_DEFAULT = 1
    }

    // Power --------------------------------------------------------------------------------------

    /// <summary>Plans 1 to 3; 0 asks for the active plan.</summary>
    public enum CUI_POWER_PLAN_ENUM
    {
        CUI_MAX_BATTERY_PLAN = 1,
        CUI_POWER_PLAN2_MAX_BATTERY_TIME = 1,
        CUI_BALANCED_PLAN = 2,
        CUI_POWER_PLAN2_BALANCED = 2,
        CUI_MAX_PERF_PLAN = 3,
        CUI_POWER_PLAN2_MAX_PERFORMANCE = 3
    }

    /// <summary>What get_PowerInfo / set_PowerInfo read or write.</summary>
    public enum Power_Info
    {
        FEATURE_MASK = 1,
        DPST = 2,
        DISPLAY_POWER_FEATURES = 3
    }

    // Profiles -----------------------------------------------------------------------------------

    public enum CUI_PROFILE_TYPE
    {
        CUI_PROFILE_ALL = 0
    }

    /// <summary>Feature bits of the profile feature masks.</summary>
    public enum _CUI_PROFILE_FEATURE_BIT_ID
    {
        DISPLAY_TOPOLOGY = 1,
        DISPLAY_COLOR = 2
    }

    public enum _CUI_PROFILE_TRIGGER
    {
        CUI_TRIGGER_NONE = 0,
        _CUI_PROFILE_TRIGGER_NONE = 0,
        _CUI_PROFILE_TRIGGER_APP_SPECIFIC = 1,
        _CUI_PROFILE_TRIGGER_TIME_RANGE = 2,
        CUI_PROFILE_TRIGGER_POWER = 3,
        CUI_PROFILE_TRIGGER_GOGLE = 4
    }

    /// <summary>Power source bits: DC 1, AC 2.</summary>
    public enum _CUI_PROFILE_POWER_STATUS
    {
        _CUI_PROFILE_POWER_STATUS_BOTHAC_DC = 3
    }

    public enum _PROFILES_IMPORT_OPERATION_RESULT
    {
        PROFILES_IMPORT_SUCCESS = 0,
        PROFILES_IMPORT_ERROR_MAXIMUMPROFILECOUNT_REACHED = 1,
        PROFILE_IMPORT_INVALID_CONTENT = 2
    }

    // Custom modes -------------------------------------------------------------------------------

    public enum _CUI_CUSTOM_MODE_TIMING_STD
    {
        _CUI_CUSTOM_MODE_TIMING_STD_GTF = 1,
        _CUI_CUSTOM_MODE_TIMING_STD_CVT = 2,
        _CUI_CUSTOM_MODE_TIMING_STD_CVT_RB = 3,
        _CUI_CUSTOM_MODE_TIMING_STD_CEA_861B = 4,
        _CUI_CUSTOM_MODE_TIMING_STD_CTD_101 = 5
    }

    /// <summary>Result of adding a custom mode (CUI_ERROR_INFO.extendedError).</summary>
    public enum CUIErrorCode
    {
        Success = 0,
        ModeExists = 1,
        ModeAlreadyExists = 2,
        ModeAlreadyExistsInAdvancedModeList = 3,
        ModeNotSupported = 4,
        DriverRejected = 5,
        InsufficientBandwidth = 6,
        InsufficientMemory = 7
    }

    // System information -------------------------------------------------------------------------

    /// <summary>Chipset families, ordered by generation.</summary>
    public enum CUI_CHIPSET_FAMILY
    {
        CUI_CHIPSET_FAMILY_CHV = 1
    }

    public enum _CHIPSET_SKU_NAME
    {
        CHIPSET_SKU_UHD = 1,
        UHD = 1,
        CHIPSET_SKU_IRIS_306 = 2,
        IRIS_R1 = 2,
        CHIPSET_SKU_IRIS_320 = 3,
        IRIS_R2 = 3,
        CHIPSET_SKU_IRIS_640 = 4,
        IRIS_PRO = 4
    }

    public enum _CUI_DIRECTX_VERSION
    {
        DIRECTX_VERSION_10 = 1,
        DIRECTX_VERSION_10_1 = 2,
        DIRECTX_VERSION_11 = 3,
        DIRECTX_VERSION_11_1 = 4,
        DIRECTX_VERSION_11_2 = 5,
        DIRECTX_VERSION_12_0 = 6
    }

    public enum _CUI_OS_VERSION
    {
        OS_VERSION_WIN7 = 1,
        OS_VERSION_WS2008R2 = 2,
        OS_VERSION_WIN8 = 3,
        OS_VERSION_WS2012 = 4,
        OS_VERSION_WIN8_1 = 5,
        OS_VERSION_WS2012R2 = 6,
        OS_VERSION_WIN10 = 7
    }

    public enum _CUI_OS_EDITION
    {
        OS_EDITION_UNKNOWN = 0,
        OS_EDITION_ENTERPRISE = 1,
        OS_EDITION_WIN10_ENTERPRISE = 2,
        OS_EDITION_HOME_BASIC = 3,
        OS_EDITION_HOME_PREMIUM = 4,
        OS_EDITION_PRO = 5,
        OS_EDITION_PROFESSIONAL = 6,
        OS_EDITION_DATACENTER = 7,
        OS_EDITION_ESSENTIALS = 8,
        OS_EDITION_FOUNDATION = 9,
        OS_EDITION_CLUSTER_SERVER = 10,
        OS_EDITION_SERVER_IA = 11,
        OS_EDITION_STANDARD = 12,
        OS_EDITION_SMALLBUSINESS_SERVER = 13,
        OS_EDITION_SMALLBUSINESS_SERVER_PREMIUM = 14,
        OS_EDITION_WEB_SERVER = 15,
        OS_EDITION_STARTER = 16,
        OS_EDITION_ULTIMATE = 17,
        OS_EDITION_WIN10_TABLET = 18,
        OS_EDITION_WIN10_SINGLE_LANGUAGE = 19,
        OS_EDITION_WIN10_HOME = 20,
        OS_EDITION_WIN10_MOBILE = 21,
        OS_EDITION_WIN10_EDUCATION = 22,
        OS_EDITION_WIN10_WIN10_SINGLE_LANGUAGE_WIN10 = 23,
        OS_EDITION_WIN10_HOME_COUNTRY_SPECIFIC = 24
    }
}
