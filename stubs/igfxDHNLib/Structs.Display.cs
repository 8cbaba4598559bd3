// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): display structs (topology,
// modes, scaling, collage, display devices, HDMI infoframe, custom modes, DP topology).
// Array fields are filled by the driver; callers index them as noted at each field.

namespace igfxDHNLib
{
    // Topology and modes -------------------------------------------------------------------------

    public struct CUI_GET_CURRCONFIG_ARGS
    {
        /// <summary>
        /// Declares the display structs as plain fields with no layout or marshalling attributes,
        /// so every array field, whatever size its summary names, is null in a default value until
        /// code assigns one of that length before indexing it; _CUI_ADV_MODE has no fields and
        /// CUI_DP_LEAF_TYPE has no members here.
        /// </summary>
        public CUI_TOPOLOGY systemTopology;
    }

    public struct CUI_TOPOLOGY
    {
        /// <summary>An OPMODE_TYPE mode-type bit.</summary>
        public uint dwOpMode;
        public uint dwNumOfPaths;
        public int bIsIDDCRotSupported;
        public uint pinnedDisplayIndexMask;
        /// <summary>3 entries.</summary>
        public CUI_PATH_INFO[] pathInfo;
        public CUI_COLLAGE_CONFIG collageConfig;
    }

    public struct CUI_PATH_INFO
    {
        public uint dwSourceId;
        public uint dwTargetId;
        public CUI_IMP_ORDINAL eImpOrdinal;
        public CUI_MODE_INFO_TYPE eModeInfoType;
        public int iLeft;
        public int iTop;
        public int iRight;
        public int iBottom;
        public CUI_MODE_INFO modeInfo;
        public _OVERRIDE_SCALING overrideScaling;
    }

    public struct CUI_MODE_INFO
    {
        public ushort wSourceX;
        public ushort wSourceY;
        public ushort wRefreshRate;
        public ushort wColorBPP;
        /// <summary>One-hot rotation code: 90 = 1, 180 = 2, 270 = 4, 0 = 8.</summary>
        public ushort wRotation;
        public _CUI_SCAN_LINE_ORDER bIsProgressive;
        public int bIsHDTVFormat;
        public uint dwOverScanX;
        public uint dwOverScanY;
        public uint dwSupportedTVFormats;
        public CUI_COMPENSTATION systemCompensation;
        public CUI_COMPENSATION_ARGS stPreferredCompensation;
        public CUI_TV_FORMATS tvFormats;
    }

    public struct CUI_COMPENSTATION
    {
        public CUI_COMPENSATION_ARGS stCurrentCompensation;
        public CUI_COMPENSATION_ARGS stCompensationCaps;
    }

    public struct CUI_COMPENSATION_ARGS
    {
        /// <summary>Compensation code: centre 1, full screen 2, maintain aspect 4, custom 8, MDS 64.</summary>
        public ushort wCompensation;
        public ushort wCustomX;
        public ushort wCustomY;
    }

    public struct CUI_TV_FORMATS
    {
        public uint dwCurrentTVFormat;
        public uint dwPreferredTVFormat;
    }

    public struct CUI_MODE_ENUM_ARGS
    {
        public uint dwFlags;
        public uint dwNumOfModes;
        /// <summary>At least dwNumOfModes entries.</summary>
        public CUI_MODE_INFO[] modeInfo;
        public CUI_MODE_INFO optimalMode;
    }

    public struct _CUI_VIDEO_MODE
    {
        public ushort vmHzRes;
        public ushort vmVtRes;
        public ushort vmRefreshRate;
        public ushort vmPixelDepth;
        public ushort InterlaceFlag;
    }

    public struct _CUI_ASPECT_OPTIONS
    {
        public uint dwDeviceID;
        public uint dwOperatingMode;
        public _CUI_VIDEO_MODE mode;
        public uint dwCurrentAspectOption;
        public uint dwPreferredAspectOption;
        public uint dwSupportedAspectOption;
        public int bIsPrimary;
        public int bIsSecondaryDevice;
        public int bIsThirdDevice;
        public int bIsFourthDevice;
        public CUI_CUSTOM_ACTION customScalingX;
        public CUI_CUSTOM_ACTION customScalingY;
    }

    public struct CUI_CUSTOM_ACTION
    {
        public uint dwCustomActionCurrent;
    }

    public struct CUI_UNSUPPORTED_CONFIG
    {
        public uint dwAvailDev;
        /// <summary>At least dwAvailDev entries.</summary>
        public ushort[] dwDevices;
        /// <summary>At least dwAvailDev entries.</summary>
        public int[] dwTargetPipes;
        /// <summary>At least 3 entries.</summary>
        public uint[] dwNumOfDisplaysPerConfig;
        public uint dwNumOfInvalidConfigs;
        /// <summary>At least dwNumOfInvalidConfigs entries.</summary>
        public CUI_DEVICE_CONFIG[] ConfigList;
    }

    public struct CUI_DEVICE_CONFIG
    {
        public uint dwOperatingMode;
        /// <summary>3 entries.</summary>
        public ushort[] DispDev;
    }

    // Rotation -----------------------------------------------------------------------------------

    public struct CUI_DYNAMIC_ROTATION_CAPS
    {
        public int bUseGivenSettings;
        public uint dwCombinedRotCaps;
        public CUI_ROT_INFO[] rotInfo;
    }

    public struct CUI_ROT_INFO
    {
        public uint dwDisplayDev;
    }

    // Collage ------------------------------------------------------------------------------------

    public struct CUI_COLLAGE_CONFIG
    {
        public uint dwEnableCollageMode;
        /// <summary>0 none, 1 horizontal, 2 vertical.</summary>
        public uint dwCollageLayout;
        public uint dwEnableBezelCorrection;
        /// <summary>2 entries.</summary>
        public _CUI_BEZEL_VALUES[] bezelValues;
    }

    public struct _CUI_BEZEL_VALUES
    {
        public int lBezelX;
        public int lBezelY;
        public int lMaxBezelX;
        public int lMaxBezelY;
    }

    public struct _CUI_COLLAGE_CONFIGURATION
    {
        public uint dwCollageOp;
        public int bCollageSupport;
        public int bValidConfig;
        public uint dwCollageLayout;
        public uint dwEnableBezelCorrection;
        public uint dwStatus;
        /// <summary>3 entries.</summary>
        public uint[] dwCollageDisplays;
        /// <summary>2 entries.</summary>
        public _CUI_BEZEL_VALUES[] bezelValues;
    }

    public struct CUI_ENABLE_COLLAGE
    {
        public uint dwEnableCollage;
    }

    public struct _CUI_INTEL_DISPLAYS_POSITION
    {
        public uint dwDisplayUID;
        public int Left;
        public int Top;
    }

    // Display devices ----------------------------------------------------------------------------

    public struct CUI_AVAILABLE_DISPLAYS
    {
        public uint dwTotalDisplays;
        /// <summary>At least 24 entries; ulCUIID 0 after the last display.</summary>
        public CUI_DISPLAY_DEVICE[] DisplayDevices;
    }

    public struct CUI_DISPLAY_DEVICE
    {
        public uint ulCUIID;
        public CUI_DISPLAY_TYPE ulDisplayType;
    }

    public struct _CUI_DEVICE_INFO
    {
        public uint dwDeviceID;
        public _CUI_VIDEO_MODE NativeMode;
        public int bIsDisplayLinkDevice;
        public int bIsDownStreamDVIDongle;
        public int bIsDownStreamHDMIDongle;
        public int bIsDownStreamVGADongle;
        public int bIsExternalEncoderDriven;
        public int bIsHDMIDevice;
        public int bIsMIPI;
    }

    public struct CUI_DISPLAY_INFO
    {
        public ushort[] displayName;
        /// <summary>0-terminated.</summary>
        public ushort[] serialNum;
    }

    public struct _CUI_CONNECTOR_INFO
    {
        public uint dwAttachedConnector;
    }

    public struct _CUI_VRR_INFO
    {
        public uint dwDeviceID;
        public uint dwMaximum;
        public uint dwMinimum;
    }

    public struct CUI_ERROR_INFO
    {
        /// <summary>1 = error.</summary>
        public uint bErrorOccured;
        public CUIErrorCode extendedError;
    }

    // HDMI AVI infoframe -------------------------------------------------------------------------

    public struct CUI_AVI_INFOFRAME
    {
        public CUI_ERROR_INFO ErrorInfo;
        public uint dwDeviceID;
        public uint bITContent;
        public uint dwAspectRatio;
        public uint dwQuantRange;
        /// <summary>DEVICE_STATUS bits.</summary>
        public uint dwFlags;
        /// <summary>ASPECT_RATIO_SUPPORT bits.</summary>
        public uint dwSupportedAspectRatios;
        public byte[] barInfo;
    }

    // EDID ---------------------------------------------------------------------------------------

    public struct _CUI_EDID_INFO
    {
        public CUI_ERROR_INFO ErrorInfo;
        public uint dwDevice;
        public uint dwEDIDBlock;
        public uint EDIDVersion;
        public _CUI_EDID_DATA Edid;
    }

    public struct _CUI_EDID_DATA
    {
        public _CUI_EDID_V1 V1Data;
    }

    /// <summary>EDID 1.x base block split into its parts, plus one extension block.</summary>
    public struct _CUI_EDID_V1
    {
        /// <summary>8 bytes.</summary>
        public byte[] ucEDID_Header;
        /// <summary>10 bytes.</summary>
        public byte[] ucEDID_ProductInfo;
        /// <summary>2 bytes.</summary>
        public byte[] usEDID_EDIDVersion;
        /// <summary>5 bytes.</summary>
        public byte[] ucEDID_BasicParams;
        /// <summary>10 bytes.</summary>
        public byte[] ucEDID_ColorChars;
        /// <summary>3 bytes.</summary>
        public byte[] ucEDID_EstablishedRates;
        /// <summary>16 bytes.</summary>
        public byte[] ucEDID_StandardRates;
        /// <summary>72 bytes.</summary>
        public byte[] ucEDID_DetailedRates;
        public byte ucEDID_ExtensionFlag;
        public byte ucEDID_Checksum;
        /// <summary>128 bytes.</summary>
        public byte[] ucEDID_Extendedblock;
    }

    // Custom modes -------------------------------------------------------------------------------

    public struct _CUI_CUSTOM_MODE_DEVICE
    {
        public int bSupported;
        public uint devId;
    }

    public struct _CUI_CUSTOM_MODE_LIST
    {
        public uint dwTotalModes;
        public _CUI_BASIC_MODE[] Modelist;
    }

    public struct _CUI_BASIC_MODE
    {
        public int bIsValid;
        public uint dwHActive;
        public uint dwVActive;
    }

    public struct _CUI_ADD_CUSTOM_MODE
    {
        public CUI_ERROR_INFO ErrorInfo;
        public uint dwFlag;
        public int bForceModeAddition;
        public _CUI_BASIC_MODE BasicMode;
    }

    public struct _CUI_ADV_MODE
    {
    }

    // DP topology --------------------------------------------------------------------------------

    public struct CUI_GET_DP_TOPOLOGY
    {
        public CUI_ERROR_INFO ErrorInfo;
        public uint Cmd;
        public int bIsListQueried;
        public uint ulNumValidPorts;
        /// <summary>4 entries.</summary>
        public CUI_DP_TOPOLOGY[] topologyList;
    }

    public struct CUI_DP_TOPOLOGY
    {
        public CUI_PORT_TYPES ePortType;
        public byte ucNumberOfStreamsSupported;
        public uint ulNumBranches;
        public uint ulNumLeaves;
        public CUI_DP_TOPOLOGY_BRANCH[] Branches;
        public CUI_DP_TOPOLOGY_LEAF[] Leaves;
    }

    public struct CUI_DP_TOPOLOGY_BRANCH
    {
        public uint ulParentBranchIndex;
        public int bLoopDetected;
        public DP_RELATIVE_ADDRESS RelativeAddress;
    }

    public struct CUI_DP_TOPOLOGY_LEAF
    {
        public uint ulParentBranchIndex;
        public int bActiveDisplay;
        public int bOSAwareDisplay;
        public int bHasInBuiltBranch;
        public CUI_DP_LEAF_TYPE eLeafType;
        public DP_RELATIVE_ADDRESS RelativeAddress;
        /// <summary>0-terminated.</summary>
        public byte[] ucMonitorName;
    }

    /// <summary>Kind of a DP leaf display (the callers never name this type).</summary>
    public enum CUI_DP_LEAF_TYPE
    {
    }

    public struct DP_RELATIVE_ADDRESS
    {
        public byte ucTotalLinkCount;
        public byte[] ucAddress;
    }

    public struct CUI_GET_DP_LEAF_NAME
    {
        public CUI_ERROR_INFO ErrorInfo;
        public uint Cmd;
        public CUI_PORT_TYPES ePortType;
        public CUI_DP_TOPOLOGY_LEAF leaf;
    }

    public struct CUI_SET_DP_TOPOLOGY
    {
        public CUI_ERROR_INFO ErrorInfo;
        public CUI_PORT_TYPES ePortType;
        public uint ulNumLeaves;
        public CUI_DP_TOPOLOGY_LEAF[] Leaves;
    }
}
