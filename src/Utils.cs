/*
 * Holds the shared constants and static helpers of a WPF display-settings UI. These cover Win32
 * message and bit-mask values, cached lookup of localized strings, display naming, OS and chipset
 * queries, and field-by-field copy and compare routines for display topology and collage
 * structures. Display naming uses static state that must be filled first. PopulateDeviceSerialList
 * scans the available displays, rebuilds DevSerialList and the per-type ID masks through the Set*
 * methods. GetDeviceDisplayStrings and GetDisplayDescription then read those masks through
 * GetEdidDeviceNameAndDesc. Most wrappers around IgfxDH.DataHandler catch every exception and
 * return a default such as false, 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static IgfxLHM;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Forms;
using GfxUI.Display;
using GfxUI.Media;
using GfxUI.DataHandler;

namespace GfxUI
{
    /// <summary>
    /// Every member is static or a nested type, so callers use Utils.Member directly and never need
    /// an instance.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// These codes travel as the wParam of WM_COPYDATA in SendWMCOPYDATAMsgToWindow and tell
        /// the receiving window how to treat the attached string; that method picks 1, 2 or 5
        /// depending on the message text.
        /// </summary>
        public const int MSG_CUI_IMPORT = 1;
        public const int MSG_CUI_SHOWMULTIPLEDISPLAYS = 2;
        public const int MSG_CUI_SHOWPREFERENCEPAGE = 4;
        public const int MSG_CUI_SHOWGAMINGTAB = 5;

        /// <summary>
        /// Sizes the StringBuilder handed to GetSystemDirectory in GetWindowsDirectory; 260
        /// characters is the classic Win32 path length limit.
        /// </summary>
        public const int MAX_PATH = 260;


        // Media Type
        public const int MEDIA_COLOR = 0;
        public const int MEDIA_IMAGE = 1;
        public const double CLEANUP_DEF_SHARPNESS = 44.0;

        public const uint AIL_IS_SUPPORTED = 0x00000001;

        public const int STDE_SLIDER_DEFAULT = 0x3;
        public const string szBezelOn = "Enable";
        public const string szBezelOff = "Disable";
        public const string szCollageOrientationHorizontal = "Horizontally";
        public const string szCollageOrientationVertical = "Vertically";

        public const int CUI_BASIC_PERFORMANCE = 0;
        public const int CUI_BASIC_BALANCE = 1;
        public const int CUI_BASIC_QUALITY = 2;
        public const int CUI_BASIC_CUSTOM = 3;

        public const int CUI_CUSTOM_ANISOTROPIC_APPLICATION_CHOICE = 0;
        /// <summary>
        /// The anisotropic values equal the filtering factor itself, with 0 meaning the application
        /// decides.
        /// </summary>
        public const int CUI_CUSTOM_ANISOTROPIC_2X = 2;
        public const int CUI_CUSTOM_ANISOTROPIC_4X = 4;
        public const int CUI_CUSTOM_ANISOTROPIC_8X = 8;
        public const int CUI_CUSTOM_ANISOTROPIC_16X = 16;

        public const int CUI_CUSTOM_VSYNC_APPLICATION_CHOICE = 0;
        public const int CUI_CUSTOM_VSYNC_ALWAYS_ON = 1;
        public const int CUI_CUSTOM_VSYNC_ALWAYS_OFF = 2;

        public const int CUI_CUSTOM_AIL_ENABLE = 0;
        public const int CUI_CUSTOM_AIL_DISABLE = 1;

        /// <summary>
        /// Except for DISABLED, which is 1, each MSAA value equals its sample count, so a value of
        /// 1 means off and not single-sample.
        /// </summary>
        public const int CUI_CUSTOM_MSAA_APPLICATION_CHOICE = 0;
        public const int CUI_CUSTOM_MSAA_DISABLED = 1;
        public const int CUI_CUSTOM_MSAA_2X = 2;
        public const int CUI_CUSTOM_MSAA_4X = 4;
        public const int CUI_CUSTOM_MSAA_8X = 8;

        public const int CUI_D3D_CMAA_SETTING_TURN_OFF = 0;
        public const int CUI_D3D_CMAA_OVERRIDE_APPLICATION = 1;
        public const int CUI_D3D_CMAA_ENHANCE_APPLICATION = 2;
        public const int DISPLAY_GAMMA_ELEMENTS_RELATIVE = 256;

        public const int INDEX_0 = 0;
        public const int INDEX_1 = 1;
        public const int INDEX_2 = 2;
        /// <summary>
        /// CloneTopology allocates exactly this many pathInfo entries, so a source topology may
        /// hold at most three paths.
        /// </summary>
        public const int MAX_ACTIVE_DISPLAYS = 0x3;
        /// <summary>
        /// Bounds the single-argument GetBitPosition loop to four nibble-strided masks: 0x1111,
        /// 0x2222, 0x4444 and 0x8888.
        /// </summary>
        public const int MAX_SUPPORTED_DISPLAYS = 0x4;
        public const int MAX_DEVICES_SUPPORTED = 24;
        /// <summary>
        /// Caps the iterations of the two-argument GetBitPosition, so a device ranked beyond its
        /// type mask's twelfth set bit yields -1.
        /// </summary>
        public const int MAX_DFP_SUPPORTED = 12;
        /// <summary>
        /// Every bezel routine here (clone, swap, compare) walks exactly this many entries, so
        /// bezel arrays must hold at least two elements.
        /// </summary>
        public const int MAX_NUM_BEZELS = 0x2;
        public const int COLLAGE_OPERATION_GET = 0;
        public const int COLLAGE_OPERATION_VALIDATE = 1;
        public const int COLLAGE_OPERATION_ENABLE = 2;
        public const int COLLAGE_OPERATION_DISABLE = 3;
        /// <summary>
        /// Upper bound for both cache and ENU_cache; LoadResource and LoadENUResource evict one
        /// entry when a miss finds the cache at this size.
        /// </summary>
        public const int MAX_LOAD_STRING_CACHE_SIZE = 100;

        // Language identifier (LCID) of English (United States).
        public const uint ENU_LANG_ID = 1033;

        public static bool bShowExceptoin = true;
        /// <summary>
        /// Lazy-initialization flags for IsWinTOrAbove and IsWinDoD. A flag turns true only after a
        /// query succeeds, so a failed query is retried on the next call.
        /// </summary>
        private static bool _isWindowsTorAboveInitialized = false;
        private static bool _isWinTorAbove = false;
        private static bool _isWinDoDInitialized = false;
        private static bool _isWinDoD = false;
        public const int DEFAULT_TO_NEAREST = 2;

        /// <summary>
        /// Pairs a device ID with its display name. ToString returns the name, and
        /// GetDeviceDisplayStrings and GetDisplayDescription rely on that to append the name to
        /// labels.
        /// </summary>
        public class CIntStringPair
        {
            public uint u32Value;
            private string StdString;

            public CIntStringPair(uint u32Std, string StdString)
            {
                this.u32Value = u32Std;
                this.StdString = StdString;
            }

            public override string ToString()
            {
                return StdString;
            }

            /// <summary>
            /// Tests for any overlapping bit. For example, a u32Value of 0x100 against a supported
            /// mask of 0x300 gives 0x100, which is nonzero, so the result is true.
            /// </summary>
            public bool IsSupported(uint u32SupportedStd)
            {
                return ((u32SupportedStd & this.u32Value) != 0);
            }
        }

        //const defines
        public const int CUI_OPMODE_COLLAGE_MODE = 6;
        public const int MODES_PRUNED_ON_BANDWIDTH_LIMITATIONS = 2;

        // Aspect scaling values
        public const int AS_NOT_SUPPORTED = 0;
        /// <summary>
        /// Scaling values are single bits. GetScalingValue and GetScalingString map them to and
        /// from localized labels. CompareTopology also compares custom X and Y only when the
        /// compensation equals AS_CUSTOM.
        /// </summary>
        public const int AS_CENTER = 1;
        public const int AS_FULLSCREEN = 2;
        public const int AS_MAS = 4;
        public const int AS_CUSTOM = 8;
        public const int AS_MDS = 64;
        public const int MAX_SCALING = 5;


        /// <summary>
        /// Maps a resource key to its localized text and is filled only on misses in LoadResource.
        /// Nothing shown clears it, so an entry stays until eviction removes it.
        /// </summary>
        public static Dictionary<string, string> cache = new Dictionary<string, string>();
        /// <summary>
        /// Separate cache for English strings, so the localized and English text of the same key
        /// never overwrite each other.
        /// </summary>
        public static Dictionary<string, string> ENU_cache = new Dictionary<string, string>();

        public static uint CUSTOMMODE_ALL_DEV = 0xFF0F;
        public static uint CUI_FLAG_BASIC_MODE = 0x00000001;
        public static uint CUI_FLAG_ADV_MODE = 0x00000002;
        /// <summary>
        /// Evaluates to 3, the union of the basic and advanced flags, and is the value SetDataCache
        /// passes to set_SetDataCache.
        /// </summary>
        public static uint CUI_FLAG_ALL_MODE = (CUI_FLAG_BASIC_MODE | CUI_FLAG_ADV_MODE);
        public static uint CUI_FLAG_REMOVE_MODE = 0x00000004;
        public static uint CUI_FLAG_GET_DEVICES = 0x00000008;
        public static uint CUI_FLAG_GET_TIMING = 0x00000010;
        /// <summary>
        /// These per-type ID masks are assigned only through the Set* methods, which
        /// PopulateDeviceSerialList calls after a full scan. GetEdidDeviceNameAndDesc reads them to
        /// number devices of the same type and to decide whether the flag it returns is set.
        /// </summary>
        private static uint _ALL_DEV_IDs = 0;
        private static uint _HDMIIDs = 0;
        private static uint _USBIDs = 0;
        private static uint _USBTPVIDs = 0;
        private static uint _DFPIDs = 0;
        /// <summary>
        /// Cleared and rebuilt by PopulateDeviceSerialList. Lookups use FindIndex on u32Value, so
        /// if an ID appeared twice only the first entry's name would be used.
        /// </summary>
        public static List<CIntStringPair> DevSerialList = new List<CIntStringPair>();

        //Constants from CEDS_DDDSTypes
        public static uint CUI_CONNECTOR_TYPE_UNKNOWN = ~(uint)0;
        public static uint CUI_CONNECTOR_TYPE_NONE = 0x00000000;
        public static uint CUI_CONNECTOR_TYPE_VGA = 0x00000001;
        public static uint CUI_CONNECTOR_TYPE_LVDS = 0x00000002;
        public static uint CUI_CONNECTOR_TYPE_DVI = 0x00000004;
        public static uint CUI_CONNECTOR_TYPE_HDMI = 0x00000008;
        public static uint CUI_CONNECTOR_TYPE_SVIDEO = 0x00000010;
        public static uint CUI_CONNECTOR_TYPE_COMPOSITE_VIDEO = 0x00000020;
        public static uint CUI_CONNECTOR_TYPE_COMPONENT_VIDEO = 0x00000040;
        public static uint CUI_CONNECTOR_TYPE_SECAM_VIDEO = 0x00000080;
        public static uint CUI_CONNECTOR_TYPE_DISPLAY_PORT = 0x00000100;
        public static uint CUI_CONNECTOR_TYPE_EMBEDDED_DISPLAY_PORT = 0x00000200;
        public static uint CUI_CONNECTOR_TYPE_MIPI = 0x00000400;

        public static uint DD_CONNECTOR_TYPE_UNKNOWN = ~(uint)0;
        public static uint DD_CONNECTOR_TYPE_NONE = 0;
        public static uint DD_CONNECTOR_TYPE_EMBEDDED_DISPLAY_PORT = 1;
        public static uint DD_CONNECTOR_TYPE_DISPLAY_PORT = 2;
        public static uint DD_CONNECTOR_TYPE_HDMI = 3;
        public static uint DD_CONNECTOR_TYPE_DVI = 4;
        public static uint DD_CONNECTOR_TYPE_MIPI = 5;
        /// <summary>
        /// Rotation values are bit flags in which 0 degrees is 8 rather than 0, so a zeroed field
        /// matches no rotation. The combined values are 8|2 = 10 and 1|4 = 5, and
        /// GetPreviewRotationValue returns -1 for both.
        /// </summary>
        public const int CUI_ROTATION_90 = 1;
        public const int CUI_ROTATION_180 = 2;
        public const int CUI_ROTATION_270 = 4;
        public const int CUI_ROTATION_0 = 8;
        public const int CUI_ROTATION_DEFAULT = 8;
        public const int CUI_ROTATION_0_180 = CUI_ROTATION_0 | CUI_ROTATION_180;
        public const int CUI_ROTATION_90_270 = CUI_ROTATION_90 | CUI_ROTATION_270;

        /// <summary>
        /// The four collage bits combine to 0x0300 horizontal, 0x0C00 vertical and 0x0F00 for all
        /// collage. ALL_EDS works out to 0x58 and ALL_CLONE to 0xA4, so none of these groups
        /// overlaps another.
        /// </summary>
        public const ushort CUIMODE_DUALVIEW_HOR_COLLAGE = 0x0100;
        public const ushort CUIMODE_DUALVIEW_VER_COLLAGE = 0x0200;
        public const ushort CUIMODE_TRIVIEW_HOR_COLLAGE = 0x0400;
        public const ushort CUIMODE_TRIVIEW_VER_COLLAGE = 0x0800;
        public const ushort CUIMODE_ALL_EDS = (0x0008 | 0x0010 | 0x0040);
        public const ushort CUIMODE_ALL_CLONE = (0x0004 | 0x0020 | 0x0080);
        public const ushort CUIMODE_ALL_HOR_COLLAGE = (CUIMODE_TRIVIEW_HOR_COLLAGE | CUIMODE_DUALVIEW_HOR_COLLAGE);

        public const ushort CUIMODE_ALL_VER_COLLAGE = (CUIMODE_TRIVIEW_VER_COLLAGE | CUIMODE_DUALVIEW_VER_COLLAGE);
        public const ushort CUIMODE_ALL_COLLAGE = ((ushort)(CUIMODE_ALL_HOR_COLLAGE | CUIMODE_ALL_VER_COLLAGE));
        public const ushort CUIMODE_HYBRID_MODE = 0x1000;
        /// <summary>
        /// Preview rotations are quarter-turn counts 0 to 3, the targets of
        /// GetPreviewRotationValue's mapping from the bit-flag rotation values.
        /// </summary>
        public const int CUI_PREVIEW_ROTATION_0 = 0;
        public const int CUI_PREVIEW_ROTATION_90 = 1;
        public const int CUI_PREVIEW_ROTATION_180 = 2;
        public const int CUI_PREVIEW_ROTATION_270 = 3;

        public const int GE_LEVEL_MIN = 1;

        public const int GE_LEVEL_MAX = 5;

        public const string DefModeSelectionPolicy = "ModeSelectionPolicy";
        public const int CUI_DEF_MODE_SELECTION_POLICY = 0x00000000;
        public const int CUI_EVRITRA_MODE_SELECTION_POLICY = 0x00000001;


        public const int PIN_DISPLAY_MASK = 0x00000001;
        public const int PIN_ALL_DISPLAYS = 0x00000007;

        public const int HOTKEY_MANAGER = 0;
        public const int INFORMATION_TAB = 1;
        public const int PREFERENCES_TAB = 2;

        public const int GLOBALNOTIFCATION_ENABLE = 1;
        public const int GLOBALNOTIFCATION_DISABLE = 2;

        /// <summary>
        /// Set by RememberCurrentMouseOverControl and reset to null by Disable_HelpBalloon_Handler
        /// through EraseCurrentMouseOverControl.
        /// </summary>
        public static object currentMouseOverControl = null;
        /// <summary>
        /// HORIZONTAL_OR_VERTICAL is the OR of 1 and 2. Swaplayout and CollageRotatedLayout only
        /// exchange 1 and 2, and treat 0 and 3 as having no rotated counterpart.
        /// </summary>
        public const uint CUI_COLLAGE_LAYOUT_NONE = 0x00000000;
        public const uint CUI_COLLAGE_LAYOUT_HORIZONTAL = 0x00000001;
        public const uint CUI_COLLAGE_LAYOUT_VERTICAL = 0x00000002;
        public const uint CUI_COLLAGE_LAYOUT_HORIZONTAL_OR_VERTICAL = 0x00000003;

        public const uint BRIGHTNESS = 0;

        public const uint CONTRAST = 1;

        public const uint SUPPORTED = 0x00000001;

        public const uint ENABLED = 0x00000001;
        public const int HOTKEY_ENABLED = 1;
        public const int HOTKEY_DISABLED = 0;

        public const int MULTI_DISPLAY_SUPPORT = 1; //1 -가능 0 - 미가능

        /// <summary>
        /// IsWin8OrAbove and IsWin8_1orAbove compare this major version with Environment.OSVersion,
        /// using the OS_MINOR_VERSIONS values as the minor thresholds.
        /// </summary>
        public const int OS_LH_MAJOR_VERSION = 6;


        /// <summary>
        /// Minor version numbers that go with major version 6: Vista 0, Win7 1, Win8 2, Win8_1 3.
        /// </summary>
        public enum OS_MINOR_VERSIONS
        {
            Vista = 0,
            Win7,
            Win8, 
            Win8_1
        }

        public enum DFP_TYPES
        {
            NON_DFP = 0,
            DFP_TYPE_DVI = 1,
            DFP_TYPE_HDMI = 2,
            DFP_TYPE_USB = 3
        }

        /// <summary>
        /// Read through Settings.ReadStringValueFromHKR_HKLM in GetOEMDriverVersion.
        /// </summary>
        public const string szOEMDriverVersionPath = @"Software\intel\display\igfxcui\GfxUI";
        public const string szOEMDriverVersionVal = @"OEMDriverVersion";

        /// <summary>
        /// Read as a DWORD in isOverrideScalingSupported, where any nonzero value means supported.
        /// </summary>
        public const string szOverrideScalingSupportPath = @"Software\Intel\Display\igfxcui\igfxcfg";
        public const string szOverrideScalingSupportVal = @"OverrideScalingSupport";

        public const string szAppxVersion = @"3.3.0.0";

        public const uint MAX_HOTKEYS_SUPPORTED = 12;
        public const uint MAX_HOTKEYS_MAP_INDEX = 2;
        public const uint INVALIDHOTKEYINDEX = 13; //Keep one greater than MAX_HOTKEYS_SUPPORTED

        public const uint HOTKEY_ENABLE_DISABLE = 0xF000;

        // Window Messaging defines and Structures
        public const int WM_DISPLAYCHANGE = 0x007E;
        public const int WM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// The private messages below are offsets from WM_USER. For example, WM_CUI_HOTKEY is
        /// 0x0400 + 13 = 0x040D and WM_GAME_RESCAN is 0x0400 + 0x31 = 0x0431. A new ID must avoid
        /// every offset already in use.
        /// </summary>
        public const int WM_USER = 0x0400;

        public const int WM_CUI_HOTKEY = WM_USER + 13; // WM_USER is defined in "winuser.h" as 0x0400

        public const int WM_CUIHOTKEY_ENABLE = WM_USER + 0xE; // For IGFX_WRAPPER.dll to send WM_ENABLE Msg to CCC after HKCT launch.

        public const int WM_CUIHOTKEY_DISABLE = WM_USER + 0xF; // For Quit Option from Systray to disable HKCT.

        public const int WM_CUI_HOTKEY_CHANGED = WM_USER + 0xC; // To notify CCC that the Global Hotkeys have been Changed/Enabled/Disabled Remotely.



        public const int WM_CUI_HOTKEY_DISABLE = WM_USER + 0x29; // For Hotkeys registration

        public const int WM_CUI_HOTKEY_ENABLE = WM_USER + 0x2A; // For Hotkeys registration

        public const int WM_CUI_HOTKEY_REGISTRATION = WM_USER + 0x2B; // For Hotkeys registration

        public const int WM_CUIHOTKEY_WINDOW_RESET = WM_USER + 0x27; // For Window Positioning.

        public const int WM_CUI_WINDOW_SHOW = WM_USER + 0x28; // For Window Show Msg before posissioning

        public const int WM_CUI_REMOVE_TXT = WM_USER + 0x2D; // for remove .txt files, from source to destination
        public const int WM_CUI_DECRYPT = WM_USER + 0x2E; // for decrypt file from source to destination

        public const int WM_CUI_GAME_OPTIMIZE = WM_USER + 0x2F;
        public const int WM_CUI_GAME_RESTORE = WM_USER + 0x30;
        public const int WM_GAME_RESCAN = WM_USER + 0x31;
        // Window Messaging defines and Structures
        public const int SC_RESTORE = 0xF120;

        public const int WM_SYSCOMMAND = 0x0112;                    // 0x00000112

        /// <summary>
        /// 0xFFFF is the Win32 HWND_BROADCAST handle, which addresses every top-level window.
        /// </summary>
        public const int HWND_BROADCAST = 0x0000FFFF;               //

        public const string SZEMWNDNAME = @"The Event Manager Dashboard";

        public const int HK_KEYEVENT = 0x00001234;

        /// <summary>
        /// These are RegisterHotKey-style modifier bits and combine by OR; Ctrl+Alt, for example,
        /// is 0x0003.
        /// </summary>
        public const int MOD_ALT = 0x0001;

        public const int MOD_CONTROL = 0x0002;

        public const int MOD_SHIFT = 0x0004;


        // Hotkeys Strings
        public const string HOTKEY_NUM_0 = "0";

        public const string HOTKEY_NUM_1 = "1";

        public const string HOTKEY_NUM_2 = "2";

        public const string HOTKEY_NUM_3 = "3";

        public const string HOTKEY_NUM_4 = "4";

        public const string HOTKEY_NUM_5 = "5";

        public const string HOTKEY_NUM_6 = "6";

        public const string HOTKEY_NUM_7 = "7";

        public const string HOTKEY_NUM_8 = "8";

        public const string HOTKEY_NUM_9 = "9";

        public const string HOTKEY_NUMPAD0 = "Num 0";

        public const string HOTKEY_NUMPAD1 = "Num 1";

        public const string HOTKEY_NUMPAD2 = "Num 2";

        public const string HOTKEY_NUMPAD3 = "Num 3";

        public const string HOTKEY_NUMPAD4 = "Num 4";

        public const string HOTKEY_NUMPAD5 = "Num 5";

        public const string HOTKEY_NUMPAD6 = "Num 6";

        public const string HOTKEY_NUMPAD7 = "Num 7";

        public const string HOTKEY_NUMPAD8 = "Num 8";

        public const string HOTKEY_NUMPAD9 = "Num 9";

        /// <summary>
        /// Message ID 0x004A, which SendWMCOPYDATAMsgToWindow uses to send a marshaled string to
        /// another window.
        /// </summary>
        internal const int WM_COPYDATA = 0x004A;

        // Power plans
        public const int CUI_PWR_PLAN_MAX_BATTERY_LIFE = 1;
        public const int CUI_PWR_PLAN_BALANCED = 2;
        public const int CUI_PWR_PLAN_MAX_PERFORMANCE = 3;
        public const int NO_OF_POWERPLANS = 3;
        public const byte CUI_POWERSTATE_DC = 1;
        public const byte CUI_POWERSTATE_AC = 2;
        public const byte CUI_POWERSTATE_AC_DC = 3;
        public const int CUI_POWER_S2DDT = 0x0001;
        public const int CUI_POWER_GSV = 0x0002;
        public const int CUI_POWER_CXSR = 0x0004;
        public const int CUI_POWER_DPST = 0x0008;
        public const int CUI_POWER_SRD = 0x0020;
        public const int CUI_POWER_DPS = 0x0040;
        public const int CUI_POWER_GRS = 0x0080;
        public const int CUI_POWER_DFRC = 0x0100;
        public const int CUI_POWER_LACE = 0x0800;
        public const byte CUIPWR_PLAN_GET_CURRENT = 0;
        public const byte CUI_POWER_FEATURE_SETTINGS = 1;
        public const byte CUI_POWER_BACKLIGHT_SETTINGS = 2;
        public const byte CUI_POWER_PLAN_SETTINGS = 3;
        public const byte CUI_POWER_TURBO_SETTINGS = 4;

        // Device setup
        public const int DIGCF_PRESENT = 0x00000002;
        public const int INVALID_HANDLE_VALUE = -1;
        public const long ERROR_INSUFFICIENT_BUFFER = 122;
        public const int BUFFER_SIZE = 512;
        public const int SPDRP_HARDWAREID = 0x00000001;

        // Device ids
        public const uint CUIDEVICE_CRT1 = 0x00000001;
        public const uint CUIDEVICE_CRT2 = 0x00000002;
        public const uint CUIDEVICE_CRT3 = 0x00000004;
        public const uint CUIDEVICE_DFP1 = 0x00000100;
        public const uint CUIDEVICE_DFP2 = 0x00000200;
        public const uint CUIDEVICE_DFP3 = 0x00000400;
        public const uint CUIDEVICE_DFP4 = 0x00000800;
        public const uint CUIDEVICE_DFP5 = 0x00000008;
        public const uint CUIDEVICE_DFP6 = 0x00000010;
        public const uint CUIDEVICE_DFP7 = 0x00000020;
        public const uint CUIDEVICE_DFP8 = 0x00000040;
        public const uint CUIDEVICE_DFP9 = 0x00000080;
        public const uint CUIDEVICE_DFP10 = 0x00004000;
        public const uint CUIDEVICE_DFP11 = 0x00008000;
        public const uint CUIDEVICE_DFP12 = 0x00010000;
        public const uint CUIDEVICE_LFP1 = 0x00001000;
        public const uint CUIDEVICE_LFP2 = 0x00002000;

        // Encoder flags
        public const uint ENCODER_FLAG_VENDOR_ID = 0x00000001;
        public const uint ENCODER_FLAG_DEVICE_ID = 0x00000002;
        public const uint ENCODER_FLAG_DEVICE_REV_ID = 0x00000004;
        public const uint ENCODER_FLAG_SDVO_VERSION_MINOR = 0x00000008;
        public const uint ENCODER_FLAG_SDVO_VERSION_MAJOR = 0x00000010;
        public const uint ENCODER_FLAG_FIRMWARE_REV = 0x00000020;
        public const uint ENCODER_FLAG_FIRMWARE_SIGNATURE = 0x00000040;

        // Window names and command line arguments
        public const string SZTRAYWNDNAME = "igfxtrayWindow";
        public const string SZTRAYWNDCLASS = "igfxtrayClass";
        public const string SZOPENDIALOGNAME = "Open";
        public const string SZSAVEASDIALOG = "Save As";
        public const string SZMULTIPLEDISPLAYS = "multipledisplays";
        public const string SZPREFERENCES = "preferences";
        public const string SZGAMINGTAB = "gamingtab";
        public const string SZDISPLAYPORTTOPOLOGY = "displayporttopology";
        public const string SZADVANCEWNDCLS = "#32770";

        /// <summary>
        /// Application-private messages start at 0x8000, so the notification below is 0x8000 + 0x7C
        /// = 0x807C.
        /// </summary>
        public const int WM_APP = 0x8000;
        public const int DELL_NOTIFICATION = WM_APP + 0x7C;
        /// <summary>
        /// Standard Win32 key-down message and Escape virtual-key code.
        /// </summary>
        public const uint WM_KEYDOWN = 0x0100;
        public const uint VK_ESCAPE = 0x1B;

        // HDMI
        public const int HDMI_ITCONTENT_ENABLED = 1;
        public const int HDMI_ITCONTENT_DISABLED = 0;
        /// <summary>
        /// The VALID bits say which HDMI fields hold real data. HDMI_PAR_All is 4_3|16_9 = 3.
        /// </summary>
        public const uint HDMI_ITCONTENT_VALID = 0x00800000;
        public const uint HDMI_QRANGE_VALID = 0x00040000;
        public const uint HDMI_DATAINVALID = 0x00000000;
        public const uint HDMI_PAR_VALID = 0x00001000;
        public const uint HDMI_PAR_4_3 = 0x00000001;
        public const uint HDMI_PAR_16_9 = 0x00000002;
        public const uint HDMI_PAR_All = 0x00000003;

        // Orientation
        public const int ORI_LEFT = 0x1000;
        public const int ORI_RIGHT = 0x2000;
        public const int ORI_DOWN = 0x4000;
        public const int ORI_UP = 0x8000;

        public const uint PROFILES_MAX_LENGTH = 32;
        public const string strOverwriteWithoutMessage = "Overwrite without message";
        public const string strCreateNewProfile = "Create New Profile";
        public const string strCancelDialog = "Cancel Dialog";

        /// <summary>
        /// Because these are expression-bodied properties, each read runs BrushConverter again and
        /// returns a new Brush, so two reads are never the same object.
        /// </summary>
        public static System.Windows.Media.Brush BackgroundColor => (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#EAEFF0");
        public static System.Windows.Media.Brush VisualFeedbackColor => (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#E2E2E2");

        /// <summary>
        /// Operation is passed as wParam and the COPYDATASTRUCT by reference as lParam. SendMessage
        /// blocks until the target window has handled the message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int Operation, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Maps a numeric OPMODE_TYPE to its localized label through the LoadResource cache. Twin
        /// view uses the "DeviceNameTwin" key. Any other value returns a fixed English string that
        /// is not localized. GetOpModeValue performs the reverse lookup.
        /// </summary>
        public static string GetOpModeDisplayString(uint opMode)
        {
            string displayToReturn = "";
            switch (opMode)
            {
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_SINGLE_ONLY)):
                    displayToReturn = Utils.LoadResource("SingleDisplayMode");
                    break;
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_TWIN_VIEW)):
                    displayToReturn = Utils.LoadResource("DeviceNameTwin");
                    break;
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_CLONE)):
                    displayToReturn = Utils.LoadResource("CloneDisplayMode");
                    break;
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_EXTENDED)):
                    displayToReturn = Utils.LoadResource("ExtendedDisplayMode");
                    break;
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_HYBRID)):
                    displayToReturn = Utils.LoadResource("HybridDisplayMode");
                    break;
                case ((uint)(igfxDHNLib.OPMODE_TYPE.OPM_COLLAGE)):
                    displayToReturn = Utils.LoadResource("CollageDisplayMode");
                    break;
                default:
                    displayToReturn = "Un Known OpMode";
                    break;
            }
            return displayToReturn;
        }

        /// <summary>
        /// Reverse lookup that compares the label, case-sensitively, against each localized mode
        /// name in turn and takes the first match. Null, empty or unmatched input returns the zero
        /// value from new OPMODE(). Only labels from the current language's resources round-trip.
        /// </summary>
        public static igfxDHNLib.OPMODE GetOpModeValue(string opMode)
        {
            igfxDHNLib.OPMODE OpMode = new igfxDHNLib.OPMODE();
            if (opMode != null && string.Empty != opMode)
            {
                if (opMode.Equals(Utils.LoadResource("SingleDisplayMode")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_SINGLE_ONLY;
                }
                else if (opMode.Equals(Utils.LoadResource("DeviceNameTwin")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_TWIN_VIEW;
                }
                else if (opMode.Equals(Utils.LoadResource("CloneDisplayMode")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_CLONE;
                }
                else if (opMode.Equals(Utils.LoadResource("ExtendedDisplayMode")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_EXTENDED;
                }
                else if (opMode.Equals(Utils.LoadResource("CollageDisplayMode")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_COLLAGE;
                }
                else if (opMode.Equals(Utils.LoadResource("HybridDisplayMode")))
                {
                    OpMode = igfxDHNLib.OPMODE.OPM_HYBRID;
                }

            }
            return (OpMode);
        }

        public static void SetALL_DEV_IDs(uint ALL_DEV_IDs)
        {
            _ALL_DEV_IDs = ALL_DEV_IDs;
        }
        public static void SetHDMIIDs(uint HDMIIDs)
        {
            _HDMIIDs = HDMIIDs;
        }
        public static void SetUSBIDs(uint USBIDs)
        {
            _USBIDs = USBIDs;
        }
        public static void SetUSBTPVIDs(uint USBIDs)
        {
            _USBTPVIDs = USBIDs;
        }
        public static void SetDFPIDs(uint DFPIDs)
        {
            _DFPIDs = DFPIDs;
        }
        /// <summary>
        /// Treats the HDMI, panel, DP, USB and virtual display types as DFP. If the display-type
        /// query throws, the result is false. PopulateDeviceSerialList uses this to choose which
        /// IDs it sorts into the type masks.
        /// </summary>
        public static bool IsDeviceDFP(uint deviceId)
        {
            bool retVal = false;
            try
            {
                igfxDHNLib.CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(deviceId);
                if ((igfxDHNLib.CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY == displayType) ||
                    (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_PANEL_DISPLAY == displayType) ||
                    (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_DP_DISPLAY == displayType) ||
                    (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_USB_DEVICE == displayType) ||
                    (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_VIRTUAL_DISPLAY == displayType))
                {
                    retVal = true;
                }
            }
            catch (Exception exp)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Only the two GFX display types, with and without lid-close handling, count as LFP. A
        /// failed query returns false.
        /// </summary>
        public static bool IsDeviceLFP(uint deviceId)
        {
            bool retVal = false;
            try
            {
                igfxDHNLib.CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(deviceId);
                if ((igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_NOT_LIDCLOSE_DISPLAY == displayType) ||
                    (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY == displayType))
                {
                    retVal = true;
                }
            }
            catch (Exception exp)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Mask &amp; (Mask - 1) clears the lowest set bit, so any bit left means two or more were
        /// set. For example, 0x300 &amp; 0x2FF = 0x200 gives true; 0x100 &amp; 0x0FF = 0 gives
        /// false; 0 &amp; 0xFFFFFFFF = 0 gives false.
        /// </summary>
        public static bool IsMultiBitSet(uint Mask)
        {
            bool retVal = false;
            if ((Mask & (Mask - 1)) != 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Tests the masks 0x1111, 0x2222, 0x4444 and 0x8888 in turn and returns the 1-based
        /// position of the first that overlaps. For example, LFP2 (0x2000) misses 0x1111 and hits
        /// 0x2222, giving 2, and CRT2 (0x2) also gives 2. DFP1 (0x100) gives 1 just like CRT1, so
        /// the result is a position within a group, not a unique index. A device with no bit in any
        /// of the four masks gives -1.
        /// </summary>
        public static int GetBitPosition(uint dwDevice)
        {
            int iIndex = 0;
            int multiplier = 0x1111;

            for (iIndex = 0; iIndex < MAX_SUPPORTED_DISPLAYS; iIndex++)
            {
                if ((dwDevice & multiplier) != 0)
                {
                    return (iIndex + 1);
                }
                multiplier = multiplier << 1;
            }

            return (-1);
        }

        /// <summary>
        /// Returns the rank of the device's bit among the list's set bits, counted from the lowest.
        /// Each pass clears the list's lowest bit and stops once the device bit is gone. For
        /// example, list 0x700 with device 0x200: pass 1 leaves 0x600, which still holds the bit;
        /// pass 2 leaves 0x400, so the result is 2. A device not in the list returns 1 on the first
        /// pass, and an empty list returns -1.
        /// </summary>
        public static int GetBitPosition(uint dwDevice, uint dwDeviceList)
        {
            int iIndex = 0;

            for (iIndex = 0; iIndex < MAX_DFP_SUPPORTED && dwDeviceList != 0; iIndex++)
            {
                dwDeviceList &= (dwDeviceList - 1);

                if (((dwDevice & dwDeviceList) == 0))
                {
                    return (iIndex + 1);
                }
            }

            return (-1);
        }

        /// <summary>
        /// Field order matches the Win32 COPYDATASTRUCT (dwData, cbData, lpData). C# structs
        /// default to sequential layout, so this marshals without an explicit attribute.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr data;
            public int sizeInBytes;
            public IntPtr pData;
        }
        /// <summary>
        /// Marshals as an inline buffer of 256 Unicode characters (512 bytes). A longer message is
        /// cut to fit, and the receiver reads a fixed-size block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct MessageStruct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Message;
        }
        /// <summary>
        /// Copies the message into unmanaged memory, points a COPYDATASTRUCT at it and sends it.
        /// The memory can be freed in finally because SendMessage returns only after the receiver
        /// has handled the data; an asynchronous post would leave the receiver reading freed
        /// memory. "multipledisplays" must match exactly, "gamingtab" is matched after lowercasing,
        /// and any other text goes as MSG_CUI_IMPORT. A null message throws at the first
        /// comparison, the catch absorbs it, and the memory is still freed.
        /// </summary>
        public static void SendWMCOPYDATAMsgToWindow(IntPtr handle, string message)
        {
            MessageStruct data = new MessageStruct();
            data.Message = message;
            int allocSize = Marshal.SizeOf(data);
            IntPtr allocatedPtr = Marshal.AllocHGlobal(allocSize);
            try
            {
                Marshal.StructureToPtr(data, allocatedPtr, true);
                Utils.COPYDATASTRUCT copyData = new Utils.COPYDATASTRUCT();
                copyData.sizeInBytes = allocSize;
                copyData.pData = allocatedPtr;
                if (message.Equals(SZMULTIPLEDISPLAYS))
                {
                    SendMessage(handle, WM_COPYDATA, MSG_CUI_SHOWMULTIPLEDISPLAYS, ref copyData);
                }
                else if(message.ToLower().Equals(SZGAMINGTAB))
                {
                    SendMessage(handle, WM_COPYDATA, MSG_CUI_SHOWGAMINGTAB, ref copyData);
                }
                else
                {
                    SendMessage(handle, WM_COPYDATA, MSG_CUI_IMPORT, ref copyData);
                }
            }
            catch (Exception exp)
            {
            }
            finally
            {
                Marshal.FreeHGlobal(allocatedPtr);
            }
        }

        /// <summary>
        /// True when the major version is above 6, or is 6 with minor 2 or more. For example, 6.1
        /// gives false, 6.2 gives true, and 10.0 gives true through the major check alone.
        /// </summary>
        public static bool IsWin8OrAbove()
        {
            if ((System.Environment.OSVersion.Version.Major > OS_LH_MAJOR_VERSION) ||
                    ((System.Environment.OSVersion.Version.Major == OS_LH_MAJOR_VERSION) &&
                    (System.Environment.OSVersion.Version.Minor >= (int)OS_MINOR_VERSIONS.Win8)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test with a minor threshold of 3, so 6.2 gives false and 6.3 gives true.
        /// </summary>
        public static bool IsWin8_1orAbove()
        {
            if ((System.Environment.OSVersion.Version.Major > OS_LH_MAJOR_VERSION) ||
                    ((System.Environment.OSVersion.Version.Major == OS_LH_MAJOR_VERSION) &&
                    (System.Environment.OSVersion.Version.Minor >= (int)OS_MINOR_VERSIONS.Win8_1)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Integer division by 1,048,576 (1024 × 1024) truncates. For example, 3,145,727 bytes
        /// becomes "2 MB", and anything under one MiB becomes "0 MB".
        /// </summary>
        public static void FormatBytesAsMB(uint ui32Bytes, ref string FormatedString)
        {
            int nFormattedValue = (int)(ui32Bytes / 1048576);
            FormatedString = nFormattedValue.ToString(CultureInfo.InvariantCulture) + " MB";
        }

        public static void GetOEMDriverVersion(ref string strOEMDriverVersion)
        {
            strOEMDriverVersion = GfxUI.DataHandler.Settings.ReadStringValueFromHKR_HKLM(szOEMDriverVersionPath, szOEMDriverVersionVal);
        }
        /// <summary>
        /// Reads the name of the first processor's registry entry. If the key or value is missing,
        /// it returns false and leaves ProcessorInfo unchanged. A value that is not a string would
        /// throw from the cast, and there is no catch here.
        /// </summary>
        public static bool GetProcessorInfo(ref string ProcessorInfo)
        {
            bool result = false;
            //Read from registry
            RegistryKey ProcKey = Registry.LocalMachine;
            // OpenSubKey opens the key read-only and returns null when the path is absent, which
            // the next check handles. Only the subkey is closed, because the LocalMachine root is
            // a predefined handle.
            ProcKey = ProcKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
            if (ProcKey != null)
            {
                var value = ProcKey.GetValue("ProcessorNameString");

                if (value != null)
                {
                    ProcessorInfo = (string)(value);
                    result = true;
                }
                ProcKey.Close();
            }
            return result;
        }

        /// <summary>
        /// "~MHz" is stored as a DWORD and comes back as a boxed int, so the unboxing cast
        /// succeeds. For example, 2592 becomes "2592 MHz", formatted with the invariant culture.
        /// </summary>
        public static bool GetProcessorSpeed(ref string ProcessorSpeed)
        {
            bool result = false;
            //Read from registry
            RegistryKey ProcKey = Registry.LocalMachine;
            ProcKey = ProcKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
            if (ProcKey != null)
            {
                var value = ProcKey.GetValue("~MHz");

                if (value != null)
                {
                    int ProcessorInMHz = (int)value;
                    ProcessorSpeed = ProcessorInMHz.ToString(CultureInfo.InvariantCulture) + " " + "MHz";
                    result = true;
                }
                ProcKey.Close();
            }
            return result;
        }

        /// <summary>
        /// Scans only the first dwNumOfPaths entries and returns the index of the first path whose
        /// target is the device, or -1 when no path matches.
        /// </summary>
        public static int GetDisplayIndexInCurrentConfig(uint deviceId, igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config)
        {
            for (int index = 0; index < config.systemTopology.dwNumOfPaths; index++)
            {
                if (config.systemTopology.pathInfo[index].dwTargetId == deviceId)
                {
                    return index;
                }
            }
            return -1;
        }


        /// <summary>
        /// ORs together the ID of every available display. For example, CRT1 and DFP1 give 0x101.
        /// If the query throws partway through, the bits gathered so far are returned.
        /// </summary>
        public static uint AvailableDisplaysMask()
        {
            uint displaysMask = 0;

            try
            {
                igfxDHNLib.CUI_AVAILABLE_DISPLAYS displays = new igfxDHNLib.CUI_AVAILABLE_DISPLAYS();

                GfxUI.DataHandler.DisplayConfig.GetAvailableDevices(ref displays);

                for (uint i = 0; i < displays.dwTotalDisplays; i++)
                    displaysMask |= displays.DisplayDevices[i].ulCUIID;
            }
            catch (Exception exp)
            {
            }

            return (displaysMask);
        }

        /// <summary>
        /// A feature counts as customized when the customized string resource for the key exists
        /// and is not empty. Null, an empty string or an exception gives false.
        /// GetDeviceDisplayStrings uses this with "LFPPNPName".
        /// </summary>
        public static bool IsFeatureCustomized(string strKey)
        {
            bool result = false;
            try
            {
                string val = CUIString.LoadCustomizedStringResource(strKey);
                if ((val != null) && (val != string.Empty))
                {
                    result = true;
                }
            }
            catch (Exception exp)
            {
            }
            return result;
        }

        /// <summary>
        /// Ordinal, case-sensitive replacement: "(R)" becomes ® and "(TM)" becomes ™, but "(r)" is
        /// left as is. A null input throws.
        /// </summary>
        public static String ReplaceSpecialSymbols(String strIn)
        {
            String strOut = strIn;
            strOut = strIn.Replace("(R)", "®");
            strOut = strOut.Replace("(TM)", "™");
            return strOut;
        }

        /// <summary>
        /// On a hit, returns the cached text. On a miss, it loads the string, makes room if the
        /// cache holds 100 entries, and stores the new value, which can be null. Which key is
        /// dropped follows Dictionary enumeration order, so don't rely on a particular entry being
        /// evicted. A null key throws from ContainsKey.
        /// </summary>
        public static string LoadResource(string strKey)
        {
            //save the data in a cache
            if (cache.ContainsKey(strKey))
            {
                return (cache[strKey]);
            }
            else
            {
                string val = CUIString.LoadStringResource(strKey);
                // The size check happens before each insert and the cache grows by one per miss,
                // so it never holds more than MAX_LOAD_STRING_CACHE_SIZE entries.
                if (cache.Count() == Utils.MAX_LOAD_STRING_CACHE_SIZE)
                {
                    cache.Remove(cache.Keys.First());
                }
                cache.Add(strKey, val);
                return val;
            }
        }
        /// <summary>
        /// Same bounded caching as LoadResource but backed by the English loader and ENU_cache, so
        /// English lookups never return localized text for the same key.
        /// </summary>
        public static string LoadENUResource(string strKey)
        {
            //save the data in a cache
            if (ENU_cache.ContainsKey(strKey))
            {
                return (ENU_cache[strKey]);
            }
            else
            {
                string val = CUIString.LoadENUStringResource(strKey);
                if (ENU_cache.Count() == Utils.MAX_LOAD_STRING_CACHE_SIZE)
                {
                    ENU_cache.Remove(ENU_cache.Keys.First());
                }
                ENU_cache.Add(strKey, val);
                return val;
            }
        }
        /// <summary>
        /// Uses the resource text to drive visibility: an empty string collapses the element so it
        /// takes no layout space, and any other text makes it visible. The loaded value must not be
        /// null, because val.Equals would then throw.
        /// </summary>
        public static string LoadResource(string strKey, FrameworkElement element)
        {
            string val = LoadResource(strKey);
            if (val.Equals(""))
            {
                element.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                element.Visibility = System.Windows.Visibility.Visible;
            }
            return val;
        }

        public static void Click_HelpBalloon_Handler(object sender, RoutedEventArgs e)
        {
        }
        public static void Enable_HelpBalloon_Handler(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Clearing the remembered control on mouse-leave means currentMouseOverControl never
        /// points at a control the pointer has left.
        /// </summary>
        public static void Disable_HelpBalloon_Handler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            EraseCurrentMouseOverControl();
        }

        private static void RememberCurrentMouseOverControl(object sender)
        {
            currentMouseOverControl = sender;
        }

        private static void EraseCurrentMouseOverControl()
        {
            currentMouseOverControl = null;
        }

        /// <summary>
        /// These are resource keys, not display text, so pass them through LoadResource before
        /// showing them. Only the array reference is readonly; its elements can still be
        /// reassigned.
        /// </summary>
        public static readonly string[] PRESET_PROFILES = { "MediaColorProfileBrightenMovie", "MediaColorProfileDarkenMovie", "MediaColorProfileVividColors" };

        /// <summary>
        /// Compares objects field by field through reflection over their public fields. The same
        /// reference, or two nulls, is equal at once, and the exact runtime types must match. Equal
        /// values pass through Object.Equals first. A mismatch is final for primitive, enum or null
        /// fields. Arrays are compared by length and element Object.Equals, one level deep. Other
        /// fields recurse. Both arguments must be non-null unless they are the same reference.
        /// </summary>
        internal static Boolean AreEqual(Object obj1, Object obj2)
        {
            if (obj1 == obj2)
                return true;

            if (obj1.GetType() != obj2.GetType())
                return false;

            foreach (FieldInfo field in obj1.GetType().GetFields())
            {
                Object obj1Val = field.GetValue(obj1);
                Object obj2Val = field.GetValue(obj2);
                if (!Object.Equals(obj1Val, obj2Val))
                {
                    if (field.FieldType.IsPrimitive || field.FieldType.IsEnum || obj1Val == null || obj2Val == null)
                    {
                        return false;
                    }
                    // An array field reaches this point whenever the two references differ. For
                    // example, two separate {1, 2} arrays fail Object.Equals but pass here element
                    // by element. Only dimension 0 is indexed.
                    if (field.FieldType.IsArray)
                    {
                        Array obj1Array = (Array)obj1Val;
                        Array obj2Array = (Array)obj2Val;
                        int len = obj1Array.GetLength(0);
                        if (len != obj2Array.GetLength(0))
                        {
                            return false;
                        }
                        for (int i = 0; i < len; i++)
                        {
                            if (!Object.Equals(obj1Array.GetValue(i), obj2Array.GetValue(i)))
                            {
                                return false;
                            }
                        }
                    }
                    else if (!AreEqual(obj1Val, obj2Val))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the "ProfileAutoApplyUsage" resource is null or empty, and false when
        /// it holds any text.
        /// </summary>
        public static bool IsProfileAutoApplyCustomized()
        {
            string userType = Utils.LoadResource("ProfileAutoApplyUsage");
            if (string.IsNullOrEmpty(userType))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks for an existing window with the exact title "On-Screen Keyboard" and launches
        /// osk.exe only when none is found. The launch is queued on the main window's Dispatcher,
        /// so Application.Current.MainWindow must be set, and the launch runs after this call
        /// returns.
        /// </summary>
        public static void OpenVirtualKeyBoard()
        {
            IntPtr intPtr = GfxUI.HelperClasses.Win32API.NativeMethods.FindWindowW(null, "On-Screen Keyboard");
            if (IntPtr.Zero == intPtr)
            {
                Action action = () =>
                {
                    StartProcess("osk.exe");
                };

                System.Windows.Window window = System.Windows.Application.Current.MainWindow;

                window.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited and its failures cannot reach the caller, which
        /// the catch relies on. Nothing is launched unless Settings.IsCentennialApp() returns true.
        /// </summary>
        public static async void StartProcess(string cmdLine)
        {
            try
            {
                if (GfxUI.DataHandler.Settings.IsCentennialApp())
                {
                    // The command line is a program name rather than a URI, so it is started as a
                    // process. The catch below absorbs any launch failure.
                    await System.Threading.Tasks.Task.Run(() => Process.Start(cmdLine));
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Kills every process named "osk"; the name is given without the .exe extension, as
        /// GetProcessesByName expects. Kill can throw, for example on access denied or when the
        /// process has already exited, and nothing catches that here.
        /// </summary>
        public static void CloseVirtualKeyBoard()
        {
            Process[] pro = System.Diagnostics.Process.GetProcessesByName("osk");
            if (pro != null)
            {
                foreach (Process p in pro)
                {
                    if (p != null)
                        p.Kill();
                }
            }
        }        
        /// <summary>
        /// Queries the data handler once and caches the answer, with any nonzero pkgType meaning
        /// true. Until a query succeeds, each call retries and returns false.
        /// </summary>
        public static bool IsWinTOrAbove()
        {
            if(!_isWindowsTorAboveInitialized)
            {
                try
                {
                    int pkgType = 0;

                    IgfxDH.DataHandler.get_IsWinTOrAbove(ref pkgType);

                    _isWinTorAbove = Convert.ToBoolean(pkgType);
                    _isWindowsTorAboveInitialized = true;
                }
                catch(Exception e)
                {
                }
            }
            return _isWinTorAbove;
        }

        /// <summary>
        /// Uses the same lazy pattern as IsWinTOrAbove: isDOD is cached once read, and a failed
        /// read leaves the flag unset so the next call tries again.
        /// </summary>
        public static bool IsWinDoD()
        {
            if (!_isWinDoDInitialized)
            {
                try
                {
                    int isDOD = 0;

                    IgfxDH.DataHandler.get_IsWinDoD(ref isDOD);

                    _isWinDoD = Convert.ToBoolean(isDOD);
                    _isWinDoDInitialized = true;
                }
                catch (Exception e)
                {
                }
            }
            return _isWinDoD;
        }

        /// <summary>
        /// Unlike its neighbors, this has no cache and no catch, so a data-handler exception
        /// reaches the caller. Any nonzero result means active.
        /// </summary>
        public static bool IsMiracastActive()
        {
            int isActive = 0;

            IgfxDH.DataHandler.get_IsMiracastActive(ref isActive);

            return Convert.ToBoolean(isActive);
        }

        /// <summary>
        /// Also uncached and uncaught; a nonzero support value means true.
        /// </summary>
        public static bool IsMiracastFeatureSupported()
        {
            uint isFeatureSupported = 0;

            IgfxDH.DataHandler.get_IsMiracastFeatureEnabled(ref isFeatureSupported);

            return Convert.ToBoolean(isFeatureSupported);
        }

        /// <summary>
        /// Passes a local copy of dwOpMode by reference, so any value the callee writes back is
        /// discarded. If the query throws, isActive stays 0 and the result is false.
        /// </summary>
        public static bool IsSingleDisplayMiracastActive(uint dwOpMode)
        {
            int isActive = 0;
            uint OpMode = dwOpMode;
            try
            {
                IgfxDH.DataHandler.get_IsSingleDisplayMiracast(ref isActive, ref OpMode);
            }
            catch (Exception e)
            {

            }
            return Convert.ToBoolean(isActive);
        }

        /// <summary>
        /// Returns the parent of the system directory, for example C:\Windows\System32 becomes
        /// C:\Windows. If the buffer comes back empty, GetParent throws, the catch absorbs it, and
        /// an empty string is returned.
        /// </summary>
        public static string GetWindowsDirectory()
        {
            string windowsDir = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(MAX_PATH);

            GfxUI.HelperClasses.Win32API.GetSystemDirectory(sb, MAX_PATH);

            if (!sb.Equals(""))
            {
                try
                {
                    if (Directory.GetParent(sb.ToString()) != null)
                    {
                        windowsDir = Directory.GetParent(sb.ToString()).FullName;
                    }
                }
                catch (Exception e)
                {
                }
            }
            return windowsDir;
        }

        /// <summary>
        /// Any nonzero DWORD in the registry value means override scaling is supported.
        /// </summary>
        public static bool isOverrideScalingSupported()
        {
            bool result = false;
            uint OverrideScaling = GfxUI.DataHandler.Settings.ReadDWORDValueFromHKR_HKLM(szOverrideScalingSupportPath,szOverrideScalingSupportVal);
            result = Convert.ToBoolean(OverrideScaling);
            return result;
        }

        /// <summary>
        /// CuiMainWindowHandle finds the main window by this exact title, so the text must stay
        /// identical to the window's Title.
        /// </summary>
        public static string CUIWindowName()
        {
            return ("Intel(R) Graphics Control Panel");
        }

        /// <summary>
        /// Appends two fixed subfolder names to the per-user local application data folder. The
        /// path is only built here; the folder is not created.
        /// </summary>
        public static string GamingFolderPath()
        {
            String programDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string currentUserFullName = programDirectoryPath+"\\Intel\\Games";
            return currentUserFullName;
        }

        /// <summary>
        /// Returns null when Application.Current is not the App type. If it is App,
        /// CuiMainWindowInstance must already exist, or reading DisplayPage throws.
        /// </summary>
        public static GfxUI.Display.DisplayMainPage DisplayMainPageInstance()
        {
            App currentApp = System.Windows.Application.Current as App;
            GfxUI.Display.DisplayMainPage page = null;
            if (null != currentApp)
                page = currentApp.CuiMainWindowInstance.DisplayPage;
            return (page);
        }

        public static GfxUI.Media.MediaMainPage MediaMainPageInstance()
        {
            App currentApp = System.Windows.Application.Current as App;
            GfxUI.Media.MediaMainPage page = null;
            if (null != currentApp)
                page = currentApp.CuiMainWindowInstance.MediaMainPage;
            return (page);
        }

        public static MainWindow MainWindowInstance()
        {
            App currentApp = System.Windows.Application.Current as App;
            MainWindow window = null;
            if (null != currentApp)
                window = currentApp.CuiMainWindowInstance;
            return (window);
        }

        public static bool IsSingleDisplay(igfxDHNLib.OPMODE opmode)
        {
            return (opmode == igfxDHNLib.OPMODE.OPM_SINGLE_ONLY);
        }
        /// <summary>
        /// The uint overloads first convert a mode-type value with OpmodeFromModeType and then
        /// compare the resulting OPMODE. Any exception from that conversion reaches the caller.
        /// </summary>
        public static bool IsSingleDisplay(uint opmode)
        {
            return (IsSingleDisplay(GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(opmode)));
        }

        public static bool IsCloneMode(igfxDHNLib.OPMODE opmode)
        {
            return (opmode == igfxDHNLib.OPMODE.OPM_CLONE);
        }
        public static bool IsCloneMode(uint opmode)
        {
            return (IsCloneMode(GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(opmode)));
        }

        public static bool IsExtendedMode(igfxDHNLib.OPMODE opmode)
        {
            return (opmode == igfxDHNLib.OPMODE.OPM_EXTENDED);
        }
        public static bool IsExtendedMode(uint opmode)
        {
            return (IsExtendedMode(GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(opmode)));
        }
        public static bool IsCollageMode(igfxDHNLib.OPMODE opmode)
        {
            return (opmode == igfxDHNLib.OPMODE.OPM_COLLAGE);
        }

        public static bool IsHybridMode(igfxDHNLib.OPMODE opmode)
        {
            return (opmode == igfxDHNLib.OPMODE.OPM_HYBRID);
        }

        public static bool IsCollageMode(uint opmode)
        {
            return (IsCollageMode(GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(opmode)));
        }

        public static bool IsHybridMode(uint opmode)
        {
            return (IsHybridMode(GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(opmode)));
        }

        /// <summary>
        /// Each half converts the opmode separately, so OpmodeFromModeType runs up to twice per
        /// call.
        /// </summary>
        public static bool IsExtendedOrCollageMode(uint opmode)
        {
            return (IsExtendedMode(opmode) || IsCollageMode(opmode));
        }

        public static bool IsCloneOrCollageMode(uint opmode)
        {
            return (IsCloneMode(opmode) || IsCollageMode(opmode));
        }

        public static bool IsCloneOrCollageMode(igfxDHNLib.OPMODE opmode)
        {
            return (IsCloneMode(opmode) || IsCollageMode(opmode));
        }

        /// <summary>
        /// Casts the raw value to OPMODE_TYPE without OpmodeFromModeType, so only the exact
        /// dual-view and tri-view horizontal values match.
        /// </summary>
        public static bool IsHorizontalCollage(uint opmode)
        {
            igfxDHNLib.OPMODE_TYPE opModeType = (igfxDHNLib.OPMODE_TYPE)opmode;
            return ((opModeType == (igfxDHNLib.OPMODE_TYPE.OPM_TRIVIEW_HORIZONTAL))
                || (opModeType == (igfxDHNLib.OPMODE_TYPE.OPM_DUALVIEW_HORIZONTAL)));
        }

        /// <summary>
        /// Compares only the layout field with 1; the combined layout value 3 matches neither this
        /// test nor the vertical one.
        /// </summary>
        public static bool IsHorizontalCollage(igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            return (collageConfig.dwCollageLayout == CUI_COLLAGE_LAYOUT_HORIZONTAL);
        }

        public static bool IsVerticalCollage(uint opmode)
        {
            igfxDHNLib.OPMODE_TYPE opModeType = (igfxDHNLib.OPMODE_TYPE)opmode;
            return ((opModeType == (igfxDHNLib.OPMODE_TYPE.OPM_TRIVIEW_VERTICAL))
                || (opModeType == (igfxDHNLib.OPMODE_TYPE.OPM_DUALVIEW_VERTICAL)));
        }

        public static bool IsVerticalCollage(igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            return (collageConfig.dwCollageLayout == CUI_COLLAGE_LAYOUT_VERTICAL);
        }

        /// <summary>
        /// A layout of 0 means none has been set.
        /// </summary>
        public static bool IsUnknownCollage(igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            return (collageConfig.dwCollageLayout == CUI_COLLAGE_LAYOUT_NONE);
        }

        /// <summary>
        /// If the source has no bezel array, it returns without copying anything, so even the
        /// layout stays as it was. Otherwise it gives the destination a new two-entry bezel array,
        /// so the two configs never share one. Only bezel X, Y and their maximums are copied, and
        /// the source array needs at least two entries.
        /// </summary>
        public static void CloneCollageConfig(igfxDHNLib.CUI_COLLAGE_CONFIG source, ref igfxDHNLib.CUI_COLLAGE_CONFIG destination)
        {
            if (null == source.bezelValues)
                return;
            destination.dwEnableBezelCorrection = source.dwEnableBezelCorrection;
            destination.dwCollageLayout = source.dwCollageLayout;
            destination.dwEnableCollageMode = source.dwEnableCollageMode;
            destination.bezelValues = new igfxDHNLib._CUI_BEZEL_VALUES[Utils.MAX_NUM_BEZELS];
            for (uint i = 0; i < MAX_NUM_BEZELS; ++i)
            {
                destination.bezelValues[i].lBezelX = source.bezelValues[i].lBezelX;
                destination.bezelValues[i].lBezelY = source.bezelValues[i].lBezelY;
                destination.bezelValues[i].lMaxBezelX = source.bezelValues[i].lMaxBezelX;
                destination.bezelValues[i].lMaxBezelY = source.bezelValues[i].lMaxBezelY;
            }
        }

        /// <summary>
        /// Returns true when the two configurations differ; only dwCollageOp is compared.
        /// </summary>
        public static bool IsCollageConfigurationChanged(igfxDHNLib._CUI_COLLAGE_CONFIGURATION currentcollage, igfxDHNLib._CUI_COLLAGE_CONFIGURATION selectcollage)
        {
            bool retVal = false;
            if (currentcollage.dwCollageOp != selectcollage.dwCollageOp)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Like CloneCollageConfig, but also copies the operation and status, plus exactly three
        /// collage display IDs into a new array. A null or short source dwCollageDisplays throws
        /// after the bezels have already been written, leaving the destination partly updated.
        /// </summary>
        public static void CloneCollageConfiguration(igfxDHNLib._CUI_COLLAGE_CONFIGURATION source, ref igfxDHNLib._CUI_COLLAGE_CONFIGURATION destination)
        {
            if (null == source.bezelValues)
                return;
            destination.dwEnableBezelCorrection = source.dwEnableBezelCorrection;
            destination.dwCollageLayout = source.dwCollageLayout;
            destination.dwCollageOp = source.dwCollageOp;
            destination.dwStatus = source.dwStatus;
            destination.bezelValues = new igfxDHNLib._CUI_BEZEL_VALUES[Utils.MAX_NUM_BEZELS];
            for (uint i = 0; i < MAX_NUM_BEZELS; ++i)
            {
                destination.bezelValues[i].lBezelX = source.bezelValues[i].lBezelX;
                destination.bezelValues[i].lBezelY = source.bezelValues[i].lBezelY;
                destination.bezelValues[i].lMaxBezelX = source.bezelValues[i].lMaxBezelX;
                destination.bezelValues[i].lMaxBezelY = source.bezelValues[i].lMaxBezelY;
            }

            destination.dwCollageDisplays = new uint[3];

            for (uint j = 0; j < 3; ++j)
            {
                destination.dwCollageDisplays[j] = source.dwCollageDisplays[j];
            }
        }

        /// <summary>
        /// Copies only systemTopology; any other field of the destination args keeps whatever the
        /// caller passed in.
        /// </summary>
        public static void CloneConfig(igfxDHNLib.CUI_GET_CURRCONFIG_ARGS sourceConfig, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS destinationConfig)
        {
            destinationConfig.systemTopology = new igfxDHNLib.CUI_TOPOLOGY();
            CloneTopology(sourceConfig.systemTopology, ref destinationConfig.systemTopology);
        }

        /// <summary>
        /// Builds a new three-entry pathInfo array and copies only the first dwNumOfPaths paths,
        /// which must be three or fewer. Every nested mode, compensation and TV-format value is
        /// reset with new before its listed fields are copied, so any field not listed here ends up
        /// at its default.
        /// </summary>
        public static void CloneTopology(igfxDHNLib.CUI_TOPOLOGY sourceTopology, ref igfxDHNLib.CUI_TOPOLOGY destinationTopology)
        {
            destinationTopology.pathInfo = new igfxDHNLib.CUI_PATH_INFO[Utils.MAX_ACTIVE_DISPLAYS];
            destinationTopology.dwOpMode = sourceTopology.dwOpMode;
            destinationTopology.dwNumOfPaths = sourceTopology.dwNumOfPaths;
            destinationTopology.bIsIDDCRotSupported = sourceTopology.bIsIDDCRotSupported;
            destinationTopology.pinnedDisplayIndexMask = sourceTopology.pinnedDisplayIndexMask;

            for (int current = 0; current < sourceTopology.dwNumOfPaths; current++)
            {
                destinationTopology.pathInfo[current].dwSourceId = sourceTopology.pathInfo[current].dwSourceId;
                destinationTopology.pathInfo[current].dwTargetId = sourceTopology.pathInfo[current].dwTargetId;
                destinationTopology.pathInfo[current].eImpOrdinal = sourceTopology.pathInfo[current].eImpOrdinal;
                destinationTopology.pathInfo[current].eModeInfoType = sourceTopology.pathInfo[current].eModeInfoType;
                destinationTopology.pathInfo[current].iBottom = sourceTopology.pathInfo[current].iBottom;
                destinationTopology.pathInfo[current].iLeft = sourceTopology.pathInfo[current].iLeft;
                destinationTopology.pathInfo[current].iRight = sourceTopology.pathInfo[current].iRight;
                destinationTopology.pathInfo[current].iTop = sourceTopology.pathInfo[current].iTop;

                destinationTopology.pathInfo[current].modeInfo = new igfxDHNLib.CUI_MODE_INFO();
                destinationTopology.pathInfo[current].modeInfo.wSourceX = sourceTopology.pathInfo[current].modeInfo.wSourceX;
                destinationTopology.pathInfo[current].modeInfo.wSourceY = sourceTopology.pathInfo[current].modeInfo.wSourceY;
                destinationTopology.pathInfo[current].modeInfo.wRotation = sourceTopology.pathInfo[current].modeInfo.wRotation;
                destinationTopology.pathInfo[current].modeInfo.wRefreshRate = sourceTopology.pathInfo[current].modeInfo.wRefreshRate;
                destinationTopology.pathInfo[current].modeInfo.bIsProgressive = sourceTopology.pathInfo[current].modeInfo.bIsProgressive;
                destinationTopology.pathInfo[current].modeInfo.wColorBPP = sourceTopology.pathInfo[current].modeInfo.wColorBPP;
                destinationTopology.pathInfo[current].modeInfo.bIsHDTVFormat = sourceTopology.pathInfo[current].modeInfo.bIsHDTVFormat;
                destinationTopology.pathInfo[current].modeInfo.dwOverScanX = sourceTopology.pathInfo[current].modeInfo.dwOverScanX;
                destinationTopology.pathInfo[current].modeInfo.dwOverScanY = sourceTopology.pathInfo[current].modeInfo.dwOverScanY;
                destinationTopology.pathInfo[current].modeInfo.dwSupportedTVFormats = sourceTopology.pathInfo[current].modeInfo.dwSupportedTVFormats;

                destinationTopology.pathInfo[current].modeInfo.systemCompensation = new igfxDHNLib.CUI_COMPENSTATION();
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation = new igfxDHNLib.CUI_COMPENSATION_ARGS();
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCompensation = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCompensation;
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCurrentCompensation.wCustomY;

                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps = new igfxDHNLib.CUI_COMPENSATION_ARGS();
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCompensation = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCompensation;
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCustomX = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCustomX;
                destinationTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCustomY = sourceTopology.pathInfo[current].modeInfo.systemCompensation.stCompensationCaps.wCustomY;

                destinationTopology.pathInfo[current].modeInfo.stPreferredCompensation = new igfxDHNLib.CUI_COMPENSATION_ARGS();
                destinationTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCompensation = sourceTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCompensation;
                destinationTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCustomX = sourceTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCustomX;
                destinationTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCustomY = sourceTopology.pathInfo[current].modeInfo.stPreferredCompensation.wCustomY;

                destinationTopology.pathInfo[current].modeInfo.tvFormats = new igfxDHNLib.CUI_TV_FORMATS();
                destinationTopology.pathInfo[current].modeInfo.tvFormats.dwCurrentTVFormat = sourceTopology.pathInfo[current].modeInfo.tvFormats.dwCurrentTVFormat;
                destinationTopology.pathInfo[current].modeInfo.tvFormats.dwPreferredTVFormat = sourceTopology.pathInfo[current].modeInfo.tvFormats.dwPreferredTVFormat;
                destinationTopology.pathInfo[current].overrideScaling = sourceTopology.pathInfo[current].overrideScaling;
            }
            // The collage copy comes last; when the source has no bezel array, the destination
            // collageConfig keeps the caller's value.
            CloneCollageConfig(sourceTopology.collageConfig, ref destinationTopology.collageConfig);


        }

        /// <summary>
        /// Swaps X with Y and MaxX with MaxY in both bezel entries. For example, {X=10, Y=0,
        /// MaxX=50, MaxY=0} becomes {X=0, Y=10, MaxX=0, MaxY=50}. The array needs at least two
        /// entries.
        /// </summary>
        public static void SwapXYBezelValues(ref igfxDHNLib._CUI_BEZEL_VALUES[] bezelValues)
        {
            for (int index = 0; index < Utils.MAX_NUM_BEZELS; index++)
            {
                int swapVar = bezelValues[index].lBezelX;
                bezelValues[index].lBezelX = bezelValues[index].lBezelY;
                bezelValues[index].lBezelY = swapVar;

                swapVar = bezelValues[index].lMaxBezelX;
                bezelValues[index].lMaxBezelX = bezelValues[index].lMaxBezelY;
                bezelValues[index].lMaxBezelY = swapVar;
            }
        }

        /// <summary>
        /// Exchanges horizontal and vertical layouts, leaving 0 and 3 unchanged. The bezel values
        /// are swapped in every case, even when the layout stays the same.
        /// </summary>
        public static void Swaplayout(ref igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            if (Utils.CUI_COLLAGE_LAYOUT_HORIZONTAL == collageConfig.dwCollageLayout)
            {
                collageConfig.dwCollageLayout = Utils.CUI_COLLAGE_LAYOUT_VERTICAL;
            }
            else if (Utils.CUI_COLLAGE_LAYOUT_VERTICAL == collageConfig.dwCollageLayout)
            {
                collageConfig.dwCollageLayout = Utils.CUI_COLLAGE_LAYOUT_HORIZONTAL;
            }
            Utils.SwapXYBezelValues(ref collageConfig.bezelValues);
        }

        /// <summary>
        /// Reports the rotated layout without changing the input; layouts 0 and 3 both give
        /// CUI_COLLAGE_LAYOUT_NONE.
        /// </summary>
        public static uint CollageRotatedLayout(igfxDHNLib.CUI_COLLAGE_CONFIG collageConfig)
        {
            if (Utils.CUI_COLLAGE_LAYOUT_HORIZONTAL == collageConfig.dwCollageLayout)
            {
                return (Utils.CUI_COLLAGE_LAYOUT_VERTICAL);
            }
            else if (Utils.CUI_COLLAGE_LAYOUT_VERTICAL == collageConfig.dwCollageLayout)
            {
                return (Utils.CUI_COLLAGE_LAYOUT_HORIZONTAL);
            }
            return (Utils.CUI_COLLAGE_LAYOUT_NONE);
        }

        /// <summary>
        /// Turns a bit-flag rotation into a quarter-turn index: 8 becomes 0, 1 becomes 1, 2 becomes
        /// 2 and 4 becomes 3. Combined values such as 10, and 0, give -1.
        /// </summary>
        public static int GetPreviewRotationValue(ushort value)
        {
            int retValue = -1;

            switch (value)
            {
                case Utils.CUI_ROTATION_90:
                    retValue = Utils.CUI_PREVIEW_ROTATION_90;
                    break;
                case Utils.CUI_ROTATION_180:
                    retValue = Utils.CUI_PREVIEW_ROTATION_180;
                    break;
                case Utils.CUI_ROTATION_270:
                    retValue = Utils.CUI_PREVIEW_ROTATION_270;
                    break;
                case Utils.CUI_ROTATION_0:
                    retValue = Utils.CUI_PREVIEW_ROTATION_0;
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Inverse of GetScalingString that matches localized labels case-sensitively. Unmatched
        /// text gives 0, which equals AS_NOT_SUPPORTED, and a null argument throws.
        /// </summary>
        public static ushort GetScalingValue(string scaling)
        {
            ushort value = 0;

            if (scaling.Equals(Utils.LoadResource("CenterImage")))
            {
                value = (ushort)AS_CENTER;
            }
            else if (scaling.Equals(Utils.LoadResource("FullScreenScaling")))
            {
                value = (ushort)AS_FULLSCREEN;
            }
            else if (scaling.Equals(Utils.LoadResource("MaintainAspectRatio")))
            {
                value = (ushort)AS_MAS;
            }
            else if (scaling.Equals(Utils.LoadResource("MaintainDisplayScaling")))
            {
                value = (ushort)AS_MDS;
            }
            else if (scaling.Equals(Utils.LoadResource("CustomizeAspectRatio")))
            {
                value = (ushort)AS_CUSTOM;
            }

            return value;
        }

        /// <summary>
        /// Unknown values, including AS_NOT_SUPPORTED, give an empty string.
        /// </summary>
        public static String GetScalingString(ushort value)
        {
            String strScaling = "";

            switch (value)
            {
                case (ushort)AS_CENTER:
                    strScaling = Utils.LoadResource("CenterImage");
                    break;
                case (ushort)AS_FULLSCREEN:
                    strScaling = Utils.LoadResource("FullScreenScaling");
                    break;
                case (ushort)AS_MAS:
                    strScaling = Utils.LoadResource("MaintainAspectRatio");
                    break;
                case (ushort)AS_MDS:
                    strScaling = Utils.LoadResource("MaintainDisplayScaling");
                    break;
                case (ushort)AS_CUSTOM:
                    strScaling = Utils.LoadResource("CustomizeAspectRatio");
                    break;
            }

            return (strScaling);
        }

        /// <summary>
        /// If the data handler throws, the exception is swallowed and position keeps the values the
        /// caller passed in.
        /// </summary>
        public static void GetIntelDisplaysPosition(ref igfxDHNLib._CUI_INTEL_DISPLAYS_POSITION position)
        {
            try
            {
                IgfxDH.DataHandler.get_IntelDisplaysPosition(ref position);
            }
            catch (Exception exp)
            {
            }

        }


        /// <summary>
        /// Uses the "bppFormat" resource as a composite format with the depth as {0}. For example,
        /// a format of "{0} bpp" and a value of 32 give "32 bpp". A malformed format string throws
        /// FormatException, which is not caught.
        /// </summary>
        public static String GetColorDepthString(ushort value)
        {
            String strColorDepth = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("bppFormat"), value);
            return (strColorDepth);
        }

        /// <summary>
        /// Shows the window, posts SC_RESTORE if it is minimized, then asks for foreground. The
        /// restore is posted rather than sent, so it may be processed after SetForegroundWindow has
        /// been called. A zero handle does nothing.
        /// </summary>
        public static void BringWindowToFront(IntPtr windowHandle)
        {
            if (IntPtr.Zero != windowHandle)
            {
                GfxUI.HelperClasses.Win32API.NativeMethods.ShowWindow(windowHandle, 5); // SW_SHOW

                if (GfxUI.HelperClasses.Win32API.NativeMethods.IsMinimized((int)windowHandle))
                {
                    bool retvalue = GfxUI.HelperClasses.Win32API.NativeMethods.PostMessageW((int)windowHandle, WM_SYSCOMMAND, SC_RESTORE, 0);
                }

                GfxUI.HelperClasses.Win32API.NativeMethods.SetForegroundWindow((int)windowHandle);
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero when no window has the exact title, and BringCUIMainWindowFront then
        /// does nothing.
        /// </summary>
        public static IntPtr CuiMainWindowHandle()
        {
            return GfxUI.HelperClasses.Win32API.NativeMethods.FindWindowW(null, CUIWindowName());
        }

        public static void BringCUIMainWindowFront()
        {
            BringWindowToFront(CuiMainWindowHandle());
        }

        /// <summary>
        /// Starts from a type label, such as a localized digital-display name, and appends the
        /// device's rank unless it is -1 or 1, with no space. For example, rank 3 turns "Label"
        /// into "Label3". The flag from GetEdidDeviceNameAndDesc is then overwritten. GFX lid-close
        /// and collage displays get a name suffix only when "LFPPNPName" is customized; every other
        /// type looks one up in DevSerialList. PopulateDeviceSerialList adds no entry for
        /// CUI_GFX_DISPLAY, so that type gets no suffix.
        /// </summary>
        public static string GetDeviceDisplayStrings(uint deviceID)
        {

            bool needToAppendSerialNo = false;

            string retStrDeviceName = "";
            string retStrDisplayDesc = "";
            int iDeviceIndex = 0;

            igfxDHNLib.CUI_DISPLAY_TYPE displayType = GetEdidDeviceNameAndDesc(deviceID, ref needToAppendSerialNo, ref retStrDeviceName, ref retStrDisplayDesc, ref iDeviceIndex);

            if ((iDeviceIndex != ((-1)))
                && (iDeviceIndex != (1)))
            {
                retStrDeviceName += iDeviceIndex.ToString(CultureInfo.InvariantCulture);
            }

            //retrieve also serial number if under customer request
            if ((igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_NOT_LIDCLOSE_DISPLAY == displayType) ||
                (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_COLLAGE_DISPLAY == displayType))
            {
                if (false == Utils.IsFeatureCustomized("LFPPNPName"))
                {
                    needToAppendSerialNo = false;
                }
                else
                {
                    needToAppendSerialNo = true;
                }
            }
            else
            {
                needToAppendSerialNo = true;
            }


            if (needToAppendSerialNo)
            {
                // FindIndex returns -1 when no entry matches, and the range check below turns that
                // into "no suffix".
                int iIndex = DevSerialList.FindIndex(SerialData => (SerialData.u32Value == deviceID));
                //Check for starting corner cases
                if ((iIndex >= 0) && (iIndex < DevSerialList.Count))
                {
                    retStrDeviceName = retStrDeviceName + Utils.LoadResource("SingleSpace") + DevSerialList[iIndex].ToString();
                }
            }

            return retStrDeviceName;
        }

        /// <summary>
        /// Chooses the label key and rank source by display type. CRT and notebook displays use the
        /// nibble-based single-argument GetBitPosition; the other types are ranked inside their own
        /// type mask. bEdid is only ever set inside a branch, so a type that sets nothing leaves
        /// the caller's value. An unlisted display type leaves all the ref arguments untouched.
        /// </summary>
        private static igfxDHNLib.CUI_DISPLAY_TYPE GetEdidDeviceNameAndDesc(uint deviceID, ref bool bEdid, ref string deviceName, ref string deviceDesc, ref int deviceIndex)
        {
            igfxDHNLib.CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(deviceID);
            switch (displayType)
            {
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_CRT_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameMonitor");
                    deviceIndex = GetBitPosition(deviceID);
                    if ((Utils.CUIDEVICE_CRT2 & Utils._ALL_DEV_IDs) != 0)
                    {
                        bEdid = true;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameDigitalTV");
                    deviceIndex = GetBitPosition(deviceID, Utils._HDMIIDs);
                    if (IsMultiBitSet(Utils._HDMIIDs))
                    {
                        bEdid = true;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY:
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_NOT_LIDCLOSE_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameNotebook");
                    deviceIndex = GetBitPosition(deviceID);
                    if ((Utils.CUIDEVICE_LFP2 & Utils._ALL_DEV_IDs) != 0)
                    {
                        bEdid = true;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_PANEL_DISPLAY:
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_DP_DISPLAY:
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_MIPI_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameDigitalDisplay");
                    deviceIndex = GetBitPosition(deviceID, Utils._DFPIDs);
                    if (IsMultiBitSet(Utils._DFPIDs))
                    {
                        bEdid = true;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_USB_DEVICE:
                    deviceName = Utils.LoadResource("DeviceNameUSBDisplay");
                    deviceIndex = GetBitPosition(deviceID, Utils._USBIDs);
                    if (IsMultiBitSet(Utils._USBIDs))
                    {
                        bEdid = true;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_VIRTUAL_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameVirtualDisplay");
                    deviceIndex = GetBitPosition(deviceID, Utils._USBTPVIDs);
                    if (IsMultiBitSet(Utils._USBTPVIDs))
                    {
                        bEdid = false;
                    }
                    break;
                case igfxDHNLib.CUI_DISPLAY_TYPE.CUI_COLLAGE_DISPLAY:
                    deviceName = Utils.LoadResource("DeviceNameCollageDisplay");
                    deviceIndex = -1;
                    bEdid = false;
                    break;
            }
            return displayType;
        }

        /// <summary>
        /// Builds the {0} argument from the rank text (blank for rank 1 or -1) and, when one was
        /// found, a space resource plus the DevSerialList name, then formats retStrDisplayDesc with
        /// it. Here only a GFX lid-close display without "LFPPNPName" customization skips the name
        /// lookup, so collage displays also look one up.
        /// </summary>
        public static string GetDisplayDescription(uint deviceID)
        {
            bool needToAppendSerialNo = false;
            int iDeviceIndex = 0;
            string strDisplayDescription = string.Empty;
            string retStrDisplayDesc = string.Empty;
            object pszDeviceIndex = string.Empty;
            object serialNumber = string.Empty;

            igfxDHNLib.CUI_DISPLAY_TYPE displayType = GetEdidDeviceNameAndDesc(deviceID, ref needToAppendSerialNo, ref strDisplayDescription, ref retStrDisplayDesc, ref iDeviceIndex);

            if ((iDeviceIndex != ((-1)))
                && (iDeviceIndex != (1)))
            {
                pszDeviceIndex = iDeviceIndex.ToString(CultureInfo.InvariantCulture);
            }

            //retrieve also serial number if under customer request
            if ((igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_NOT_LIDCLOSE_DISPLAY == displayType) &&
                (false == Utils.IsFeatureCustomized("LFPPNPName")))
            {
                needToAppendSerialNo = false;
            }
            else
            {
                needToAppendSerialNo = true;
            }

            if (needToAppendSerialNo)
            {
                int iIndex = DevSerialList.FindIndex(SerialData => (SerialData.u32Value == deviceID));
                //Check for starting corner cases
                if ((iIndex >= 0) && (iIndex < DevSerialList.Count))
                {
                    serialNumber = DevSerialList[iIndex].ToString();
                }
            }
            object pszDeviceName = string.Empty;

            // With no name found, the rank text is used alone (possibly empty), so no trailing
            // space is added. For example, rank 2 with name "X" gives "2", the space resource,
            // then "X".
            if (serialNumber.Equals(string.Empty))
            {
                pszDeviceName = (string)pszDeviceIndex + (string)serialNumber;
            }
            else
            {
                pszDeviceName = pszDeviceIndex + Utils.LoadResource("SingleSpace") + serialNumber;
            }
            retStrDisplayDesc = string.Format(retStrDisplayDesc, pszDeviceName);

            return retStrDisplayDesc;
        }

        /// <summary>
        /// Finds the window by title, takes the monitor nearest to it (2 is the Win32
        /// default-to-nearest flag), and divides its effective DPI by the 96 DPI baseline. For
        /// example, 144 DPI gives 1.5 on each axis.
        /// </summary>
        public static void GetPerMonitorDPI(ref double dx, ref double dy, string app_title)
        {
            uint dpix = 0, dpiy = 0;
            var hWnd = GfxUI.HelperClasses.Win32API.NativeMethods.FindWindowW(null, app_title);
            var monitorFromWindow = GfxUI.HelperClasses.Win32API.NativeMethods.MonitorFromWindow(hWnd, DEFAULT_TO_NEAREST);
            GfxUI.HelperClasses.Win32API.NativeMethods.GetDpiForMonitor(monitorFromWindow, GfxUI.HelperClasses.Win32API.NativeMethods.MONITOR_DPI_TYPE.MDT_EFFECTIVE_DPI, out dpix, out dpiy);
            dx = dpix / 96.0;
            dy = dpiy / 96.0;
        }

        /// <summary>
        /// Walks display devices by index until EnumDisplayDevices fails. For each device with
        /// current settings (mode index -1), it compares the desktop position exactly. The first
        /// device at (iLeft, iTop) supplies strName; if none matches, strName stays empty.
        /// </summary>
        public static void GetIndexInScreens(int iLeft, int iTop, ref string strName)
        {
            strName = string.Empty;
            uint iMonitorNum = 0;
            uint numDisplays = 0;

            GfxUI.HelperClasses.Win32API.DISPLAY_DEVICE dd = new GfxUI.HelperClasses.Win32API.DISPLAY_DEVICE();

            // Win32 requires cb, and dmSize below, to hold the structure size before the call, or
            // the enumeration fails.
            dd.cb = Marshal.SizeOf(dd);
            uint devNum = 0;
            uint cxtDefVersion = 0u;

            while (GfxUI.HelperClasses.Win32API.EnumDisplayDevices(null, iMonitorNum, ref dd, cxtDefVersion))
            {

                GfxUI.HelperClasses.Win32API.DEVMODE dm = new GfxUI.HelperClasses.Win32API.DEVMODE();
                dm.dmSize = (short)Marshal.SizeOf(dm);
                if (GfxUI.HelperClasses.Win32API.EnumDisplaySettings(dd.DeviceName, -1, ref dm))        // current display settings
                {
                    if ((iLeft == dm.dmPositionX) && (iTop == dm.dmPositionY))
                    {
                        strName = dd.DeviceName;
                        break;
                    }
                    numDisplays++;
                }
                iMonitorNum++;
                devNum++;
            }
        }

        /// <summary>
        /// Turns a desktop position into a device name, finds the WinForms Screen with that name,
        /// and divides its pixel bounds by the system DPI scale to get device-independent units.
        /// For example, Left 3840 at 192 DPI (scale 2.0) gives 1920. If no screen matches, left and
        /// top keep their passed values.
        /// </summary>
        public static void GetXYForDisplay(int iPosX, int iPosY, ref double left, ref double top)
        {
            String strDeviceName = string.Empty;
            /* Determine the left and top position */
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;

            Utils.GetIndexInScreens(iPosX, iPosY, ref strDeviceName);
            double dpiScale = GfxUI.HelperClasses.Win32API.NativeMethods.GetDpiForSystem() / 96.0;
            foreach (System.Windows.Forms.Screen screen in screens)
            {
                if (screen.DeviceName.Equals(strDeviceName))
                {
                    left = screen.Bounds.Left / dpiScale;
                    top = screen.Bounds.Top / dpiScale;
                    break;
                }

            }
        }

        /// <summary>
        /// M11 and M22 of the device transform are the horizontal and vertical scale factors, for
        /// example 1.25 at 120 DPI. Before the main window has a PresentationSource, dx and dy are
        /// left unchanged.
        /// </summary>
        public static void GetDPI(ref double dx, ref double dy)
        {
            System.Windows.PresentationSource source = System.Windows.PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);
            if (source != null && source.CompositionTarget != null)
            {
                System.Windows.Media.Matrix m = source.CompositionTarget.TransformToDevice;
                dx = m.M11;
                dy = m.M22;
            }
        }

        /// <summary>
        /// For each active path, scales the mode size by the system DPI factor and divides by the
        /// matching screen's pixel bounds. At 90 or 270 degrees the screen's height and width swap
        /// roles, so a 1920-wide mode on a rotated 1080×1920 screen at factor 1.0 gives 1920/1920 =
        /// 1.0. The arrays need at least dwNumOfPaths entries, and entries for unmatched paths are
        /// left as they were.
        /// </summary>
        public static void GetDPIForDisplays(ref double[] dx, ref double[] dy)
        {
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            double dScaleFactorW = 0.0, dScaleFactorH = 0.0;

            dScaleFactorW = GfxUI.HelperClasses.Win32API.NativeMethods.GetDpiForSystem() / 96.0;
            dScaleFactorH = GfxUI.HelperClasses.Win32API.NativeMethods.GetDpiForSystem() / 96.0;

            // take the left, top - get the screens

            double displayHeight = 0.0, displayWidth = 0.0, displayTopX = 0.0, displayTopY = 0.0;
            // With no display page, for example before the main window exists, neither array is
            // written.
            DisplayMainPage page = DisplayMainPageInstance();

            if (page != null)
            {
                for (uint i = 0; i < page._currentConfig.systemTopology.dwNumOfPaths; i++)
                {
                    String sCachedDeviceName = string.Empty;
                    displayWidth = page._currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceX;
                    displayHeight = page._currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceY;

                    Utils.GetIndexInScreens(page._currentConfig.systemTopology.pathInfo[i].iLeft,
                        page._currentConfig.systemTopology.pathInfo[i].iTop, ref sCachedDeviceName);
                    displayTopX = displayWidth * dScaleFactorW;
                    displayTopY = displayHeight * dScaleFactorH;

                    foreach (System.Windows.Forms.Screen screen in screens)
                    {
                        if (screen.DeviceName.Equals(sCachedDeviceName))
                        {
                            int rotation = page._currentConfig.systemTopology.pathInfo[i].modeInfo.wRotation;
                            if ((Utils.CUI_ROTATION_90 == rotation) || (Utils.CUI_ROTATION_270 == rotation))
                            {
                                dx[i] = (double)(displayTopX) / screen.Bounds.Height;
                                dy[i] = (double)(displayTopY) / screen.Bounds.Width;
                            }
                            else
                            {
                                dx[i] = (double)(displayTopX) / screen.Bounds.Width;
                                dy[i] = (double)(displayTopY) / screen.Bounds.Height;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the device-name list and type masks from a fresh query. DFP devices are sorted
        /// in priority order: bIsDisplayLinkDevice together with bIsExternalEncoderDriven, then
        /// bIsDisplayLinkDevice alone, then bIsHDMIDevice, then general DFP. Every nonzero device
        /// except CUI_GFX_DISPLAY has its name read, and non-empty names are listed. The masks are
        /// published only after the loop completes. An exception leaves the previous masks in place
        /// while DevSerialList has already been cleared and possibly partly refilled.
        /// </summary>
        public static void PopulateDeviceSerialList()
        {
            try
            {
                igfxDHNLib.CUI_AVAILABLE_DISPLAYS displays = new igfxDHNLib.CUI_AVAILABLE_DISPLAYS();

                GfxUI.DataHandler.DisplayConfig.GetAvailableDevices(ref displays);

                uint HDMI_IDs = 0;
                uint USBIDs = 0;
                uint USBTPVIDs = 0;
                uint DFPIDs = 0;
                uint ALL_DEV_IDs = 0;
                ushort iIndex = 0;
                DevSerialList.Clear();
                for (iIndex = 0; iIndex < displays.dwTotalDisplays; iIndex++)
                {
                    uint ulCUIID = displays.DisplayDevices[iIndex].ulCUIID;
                    ALL_DEV_IDs |= ulCUIID;
                    if (0 != ulCUIID)
                    {
                        if (Utils.IsDeviceDFP(ulCUIID))
                        {
                            igfxDHNLib._CUI_DEVICE_INFO deviceInfo = new igfxDHNLib._CUI_DEVICE_INFO();
                            GfxUI.DataHandler.DisplayConfig.GetDeviceInfo(ulCUIID, ref deviceInfo);
                            if ((1 == deviceInfo.bIsDisplayLinkDevice) && (1 == deviceInfo.bIsExternalEncoderDriven))
                            {
                                USBTPVIDs |= ulCUIID;
                            }
                            else if (1 == deviceInfo.bIsDisplayLinkDevice)
                            {
                                USBIDs |= ulCUIID;
                            }
                            else if (1 == deviceInfo.bIsHDMIDevice)
                            {
                                HDMI_IDs |= ulCUIID;
                            }
                            else
                            {
                                DFPIDs |= ulCUIID;
                            }
                            deviceInfo.bIsDisplayLinkDevice = 0;
                            deviceInfo.bIsHDMIDevice = 0;
                        }
                        // Names are read for every type except CUI_GFX_DISPLAY, including non-DFP
                        // types such as CRT.
                        if (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY != IgfxDH.DataHandler.get_DisplayType(ulCUIID))
                        {
                            igfxDHNLib.CUI_DISPLAY_INFO displayInfo = new igfxDHNLib.CUI_DISPLAY_INFO();
                            GfxUI.DataHandler.DisplayConfig.GetDisplayInfo(ulCUIID, ref displayInfo);
                            String sDisplayName = "";

                            ConvertUshortArrayToString(displayInfo.displayName, ref sDisplayName);
                            if (string.Empty != sDisplayName)
                            {
                                CIntStringPair deviceSerial = new CIntStringPair(ulCUIID, sDisplayName);
                                DevSerialList.Add(deviceSerial);
                            }
                        }
                    }
                }
                SetALL_DEV_IDs(ALL_DEV_IDs);
                SetHDMIIDs(HDMI_IDs);
                SetUSBIDs(USBIDs);
                SetUSBTPVIDs(USBTPVIDs);
                SetDFPIDs(DFPIDs);
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Appends characters up to the first 0, so {0x41, 0x42, 0} yields "AB". It adds to the
        /// existing destination rather than replacing it, so pass an empty string. A source with no
        /// 0 terminator throws IndexOutOfRangeException.
        /// </summary>
        public static void ConvertUshortArrayToString(ushort[] source, ref string destination)
        {
            for (int i = 0; source[i] != 0; ++i)
            {
                Char value = Convert.ToChar(source[i]);
                destination += value;
            }
        }

        /// <summary>
        /// Copies the UTF-16 code units and then writes a terminating 0, so destination must have
        /// at least source.Length + 1 elements. For example, "AB" into a four-element array gives
        /// {65, 66, 0, unchanged}.
        /// </summary>
        public static void ConvertStringToUShortArray(string source, ref ushort[] destination)
        {
            int i = 0;
            for (; i < source.Length; i++)
            {
                destination[i] = Convert.ToUInt16(source[i]);
            }
            destination[i] = 0;
        }

        /// <summary>
        /// Compares only systemTopology, always including override scaling, and returns true when
        /// the two configs match.
        /// </summary>
        public static bool CompareConfigs(igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config1,igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config2, bool compareBezelEnableStatus = true)
        {
            return CompareTopology(config1.systemTopology, config2.systemTopology, compareBezelEnableStatus);
        }

        /// <summary>
        /// Returns true when the topologies match. Op mode and path count must be equal, and paths
        /// are compared index by index, so the same displays in a different order count as
        /// different. Each path compares target, mode, rotation, compensation and scan order, plus
        /// override scaling when asked. Custom scaling factors are compared only under AS_CUSTOM,
        /// and rectangles only in extended mode. Collage settings are checked last. Two topologies
        /// with the same mode and zero paths skip the loop.
        /// </summary>
        public static bool CompareTopology(igfxDHNLib.CUI_TOPOLOGY config1, igfxDHNLib.CUI_TOPOLOGY config2, bool compareBezelEnableStatus = true, bool compareOverrideScaling = true)
        {
            bool result = true;
            if ((config1.dwOpMode == config2.dwOpMode)
                    && (config1.dwNumOfPaths == config2.dwNumOfPaths))
            {
                for (int index = 0; index < config1.dwNumOfPaths; index++)
                {

                    // When 'compareOverrideScaling' is set, a mismatch in overrideScaling makes the configs differ.
                    // Otherwise the comparison proceeds ignoring overrideScaling status.
                    bool scalingOverride = true;
                    if (compareOverrideScaling) {
                        scalingOverride = config1.pathInfo[index].overrideScaling == config2.pathInfo[index].overrideScaling;
                    }
                    if (
                       (((config1.pathInfo[index].dwTargetId == config2.pathInfo[index].dwTargetId) &&
                       (config1.pathInfo[index].modeInfo.wSourceX == config2.pathInfo[index].modeInfo.wSourceX) &&
                       (config1.pathInfo[index].modeInfo.wSourceY == config2.pathInfo[index].modeInfo.wSourceY) &&
                       (config1.pathInfo[index].modeInfo.wRefreshRate == config2.pathInfo[index].modeInfo.wRefreshRate) &&
                       (config1.pathInfo[index].modeInfo.wColorBPP == config2.pathInfo[index].modeInfo.wColorBPP) &&
                       (config1.pathInfo[index].modeInfo.wRotation == config2.pathInfo[index].modeInfo.wRotation) &&
                       (config1.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCompensation == config2.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCompensation) &&
                       (config1.pathInfo[index].modeInfo.bIsProgressive == config2.pathInfo[index].modeInfo.bIsProgressive)) && scalingOverride))
                    {
                        // Both sides already have the same compensation here, so checking config1
                        // alone is enough to decide whether the custom X and Y values matter.
                        if (config1.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCompensation == Utils.AS_CUSTOM)
                        {
                            if ((config1.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCustomX !=
                                   config2.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCustomX) ||
                                (config1.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCustomY !=
                                   config2.pathInfo[index].modeInfo.systemCompensation.stCurrentCompensation.wCustomY))
                            {
                                result = false;
                                break;
                            }
                        }
                        //For exrended mode compare the positions as well
                        igfxDHNLib.OPMODE opmode = 0;
                        try
                        {
                            opmode = GfxUI.DataHandler.DisplayConfig.OpmodeFromModeType(config1.dwOpMode);
                        }
                        catch(Exception e)
                        {

                        }
                        if (opmode == igfxDHNLib.OPMODE.OPM_EXTENDED)
                        {
                            if ((config1.pathInfo[index].iLeft != config2.pathInfo[index].iLeft) ||
                                (config1.pathInfo[index].iRight != config2.pathInfo[index].iRight) ||
                                (config1.pathInfo[index].iTop != config2.pathInfo[index].iTop) ||
                                (config1.pathInfo[index].iBottom != config2.pathInfo[index].iBottom))
                            {
                                result = false;
                                break;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
                // IsCollageMode's uint overload has no catch, so a conversion failure here reaches
                // the caller.
                if (result && IsCollageMode(config1.dwOpMode))
                {
                    result = CompareCollageConfig(config1.collageConfig, config2.collageConfig, compareBezelEnableStatus);
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Layouts must match; bezel enable state must match unless compareBezelEnableStatus is
        /// false; and bezel X and Y must match in both entries. Maximum bezel values are ignored.
        /// Both bezel arrays must be non-null with at least two entries.
        /// </summary>
        public static bool CompareCollageConfig(igfxDHNLib.CUI_COLLAGE_CONFIG config1, igfxDHNLib.CUI_COLLAGE_CONFIG config2, bool compareBezelEnableStatus = true)
        {
            bool result = true;
            if (config1.dwCollageLayout == config2.dwCollageLayout)
            {
                if ((!compareBezelEnableStatus) || (config1.dwEnableBezelCorrection == config2.dwEnableBezelCorrection))
                {
                    for (int index = 0; index < Utils.MAX_NUM_BEZELS; index++)
                    {
                        if ((config1.bezelValues[index].lBezelX != config2.bezelValues[index].lBezelX) ||
                             (config1.bezelValues[index].lBezelY != config2.bezelValues[index].lBezelY))
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Mode data comes from the path at indexInSelConfig, while the primary, secondary, third
        /// or fourth flag comes from indexInCurrentConfig, because a display's slot can differ
        /// between the selected and current configs. InterlaceFlag is 0 for progressive scan and 1
        /// otherwise.
        /// </summary>
        public static void FillAspectOptions(int indexInSelConfig, int indexInCurrentConfig, igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config, ref igfxDHNLib._CUI_ASPECT_OPTIONS aspectOptions)
        {
            aspectOptions.dwDeviceID = config.systemTopology.pathInfo[indexInSelConfig].dwTargetId;
            aspectOptions.dwOperatingMode = config.systemTopology.dwOpMode;
            aspectOptions.mode.vmHzRes = config.systemTopology.pathInfo[indexInSelConfig].modeInfo.wSourceX;
            aspectOptions.mode.vmVtRes = config.systemTopology.pathInfo[indexInSelConfig].modeInfo.wSourceY;
            aspectOptions.mode.vmRefreshRate = config.systemTopology.pathInfo[indexInSelConfig].modeInfo.wRefreshRate;
            aspectOptions.mode.vmPixelDepth = config.systemTopology.pathInfo[indexInSelConfig].modeInfo.wColorBPP;
            aspectOptions.mode.InterlaceFlag = (ushort)((config.systemTopology.pathInfo[indexInSelConfig].modeInfo.bIsProgressive == igfxDHNLib._CUI_SCAN_LINE_ORDER.SLO_PROGRESSIVE) ? 0 : 1);
            Utils.FillAspectOptionsDisplayIndex(indexInCurrentConfig, ref aspectOptions);
        }

        /// <summary>
        /// All four flags are cleared first, so exactly one is set for indices 0 to 3. Any other
        /// index, such as -1 from GetDisplayIndexInCurrentConfig, leaves all four at zero.
        /// </summary>
        public static void FillAspectOptionsDisplayIndex(int displayIndex, ref igfxDHNLib._CUI_ASPECT_OPTIONS aspectOptions)
        {
            aspectOptions.bIsPrimary = 0;
            aspectOptions.bIsSecondaryDevice = 0;
            aspectOptions.bIsThirdDevice = 0;
            aspectOptions.bIsFourthDevice = 0;

            switch (displayIndex)
            {
                case 0:
                    aspectOptions.bIsPrimary = 1;
                    break;
                case 1:
                    aspectOptions.bIsSecondaryDevice = 1;
                    break;
                case 2:
                    aspectOptions.bIsThirdDevice = 1;
                    break;
                case 3:
                    aspectOptions.bIsFourthDevice = 1;
                    break;
            }
        }

        /// <summary>
        /// True means only that set_ScalingData did not throw; any exception is swallowed and gives
        /// false.
        /// </summary>
        public static bool SetScaling(ref igfxDHNLib._CUI_ASPECT_OPTIONS aspectOptions)
        {
            bool result = false;
            try
            {
                IgfxDH.DataHandler.set_ScalingData(ref aspectOptions, 0);
                result = true;
            }
            catch (Exception exp)
            {
            }
            return result;
        }

        public static string GetRefreshRateFormatString()
        {
            return (Utils.LoadResource("Hertz"));
        }

        public static string GetInterlacedFormatString()
        {
            return (Utils.LoadResource("Interlaced"));
        }

        public static string GetProgressiveFormatString()
        {
            return (Utils.LoadResource("Progressive"));
        }

        /// <summary>
        /// Uses the "Hertz" resource as a composite format with {0} as the rate and {1} as the
        /// localized interlaced or progressive label, formatted in the current culture.
        /// </summary>
        public static string RefreshRateInStr(ushort refreshRate, bool isInterlaced)
        {
            string interlacedState = "";

            interlacedState = (isInterlaced)?GetInterlacedFormatString():GetProgressiveFormatString();
            return (string.Format(GetRefreshRateFormatString(), refreshRate, interlacedState));
        }

        /// <summary>
        /// A failure in the language check gives false, so layout falls back to left-to-right.
        /// </summary>
        public static bool IsRTL()
        {
            bool result = false;
            try
            {
                result = CUIString.IsRTL();
            }
            catch (Exception exp)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Only a bMobile value of exactly 1 counts as mobile. This method has no catch, so a
        /// chipset-query failure reaches the caller.
        /// </summary>
        public static bool IsMobileSKU()
        {
            igfxDHNLib._CUI_CHIPSET_INFO ChipsetInfo = new igfxDHNLib._CUI_CHIPSET_INFO();

            GfxUI.DataHandler.Settings.GetChipsetInfo(ref ChipsetInfo);

            return ((1 == ChipsetInfo.bMobile) ? true : false);
        }

        /// <summary>
        /// Relies on enum order: any chipset family declared at or after CUI_CHIPSET_FAMILY_CHV
        /// gives true.
        /// </summary>
        public static bool IsChipsetFamilyAboveBDW()
        {
            bool retVal = false;
            igfxDHNLib._CUI_CHIPSET_INFO ChipsetInfo = new igfxDHNLib._CUI_CHIPSET_INFO();

            GfxUI.DataHandler.Settings.GetChipsetInfo(ref ChipsetInfo);
            if ((igfxDHNLib.CUI_CHIPSET_FAMILY.CUI_CHIPSET_FAMILY_CHV <= ChipsetInfo.Chipset))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Returns 0 for a missing key or value, which cannot be told apart from a stored 0. A
        /// value that is not a DWORD throws InvalidCastException on unboxing, and there is no
        /// catch.
        /// </summary>
        public static int ReadValueFromHKLM(string strKeyName, string strKeyValue)
        {
            RegistryKey Key = Registry.LocalMachine;
            Key = Key.OpenSubKey(strKeyName);
            int result = 0;

            if (Key != null)
            {
                var value = Key.GetValue(strKeyValue);

                if (value != null)
                {
                    result = (int)value;
                }
                Key.Close();
            }
            return result;
        }

        public static void SetDataCache()
        {
            try
            {
                // Passes CUI_FLAG_ALL_MODE (3) so that both the basic and advanced mode data are
                // cached; failures are swallowed.
                IgfxDH.DataHandler.set_SetDataCache(CUI_FLAG_ALL_MODE, 0);
            }
            catch (Exception exp)
            {
            }

        }

        /// <summary>
        /// Holds one adjustable setting: its current value, range, default, step and a changed
        /// flag. Every field is a value type, so the MemberwiseClone in Clone gives a fully
        /// independent copy.
        /// </summary>
        public class Values : ICloneable
        {
            public UInt32 CurValue;
            public UInt32 MaxValue;
            public UInt32 MinValue;
            public UInt32 DefValue;
            public UInt32 StepValue;
            public bool bIsChanged;

            public Values()
            {
                this.MaxValue = 0;
                this.MinValue = 0;
                this.CurValue = 0;
                this.DefValue = 0;
                this.StepValue = 0;
                this.bIsChanged = false;
            }

            public object Clone()
            {
                Values copy = (Values)this.MemberwiseClone();
                return copy;
            }
        }
    }
}
