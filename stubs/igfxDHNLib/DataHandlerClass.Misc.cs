// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): system information, preferences, hot keys, event manager requests, registry values and OS checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        private readonly Dictionary<string, uint> registryDwords = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> registryStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, _CUI_HOTKEY_STRUCT> hotKeys = new Dictionary<string, _CUI_HOTKEY_STRUCT>();
        private _CUI_PREFERENCES preferences;
        private int hotKeyStatus = 1;

        private void InitOptions()
        {
            preferences.bShowTrayIcon = 1;
            preferences.bEnableBalloonNotification = 1;
            preferences.bEnableProfileAutomaticTriggers = 1;
            preferences.bEnableProfilesWarningMsgs = 1;
            preferences.bGaming = 1;
            preferences.bGamingNotification = 1;
            preferences.bGlobalNotification = 1;
            preferences.bGraphicsPropertiesNotification = 1;
            preferences.bPromotions = 0;
            preferences.bPromotionsNotification = 0;
            preferences.bShowVirtualKeyBorad = 0;
            preferences.lockDisplayConfigDetails.bSupported = 1;
            preferences.lockDisplayConfigDetails.bEnable = 0;
        }

        // System information --------------------------------------------------------------------

        /// <summary>A mobile chipset of family 42, SKU CHIPSET_SKU_UHD.</summary>
        public _CUI_CHIPSET_INFO ChipsetFamily
        {
            get
            {
                _CUI_CHIPSET_INFO info = new _CUI_CHIPSET_INFO();
                info.Chipset = (CUI_CHIPSET_FAMILY)42;
                info.bMobile = 1;
                info.skuName = _CHIPSET_SKU_NAME.CHIPSET_SKU_UHD;
                return info;
            }
        }

        /// <summary>Returns 1: the graphics device belongs to the supported family.</summary>
        public uint get_IsIntelFamily(ref uint value)
        {
            value = 1;
            return 1;
        }

        public _CUI_BRAND_NAME BrandInfo
        {
            get
            {
                _CUI_BRAND_NAME brand = new _CUI_BRAND_NAME();
                brand.wcAdapterName = "Standard Graphics 620";
                brand.wcBrandName = "Standard Graphics";
                return brand;
            }
        }

        public _CUI_DIRECTX_VERSION DirectXVersion
        {
            get { return _CUI_DIRECTX_VERSION.DIRECTX_VERSION_12_0; }
        }

        /// <summary>Installed memory in MB.</summary>
        public ulong MemoryStatus
        {
            get { return 16384; }
        }

        public string ProcessorInfo
        {
            get { return "Sim Core-2400 CPU @ 2.40GHz"; }
        }

        /// <summary>Processor speed in MHz.</summary>
        public uint ProcessorSpeed
        {
            get { return 2112; }
        }

        /// <summary>0: no OEM driver version.</summary>
        public uint OEMDriverVersion
        {
            get { return 0; }
        }

        public string InstalledPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public uint get_AdapterInformation(ref _CUI_ADAPTER_INFORMATION info)
        {
            info = new _CUI_ADAPTER_INFORMATION();
            info.disp_adapters = new CUI_ADAPTER[1];
            info.disp_adapters[0].wCurrentDriverVersion = "10.18.300.1234";
            info.disp_adapters[0].wVendorID = "1AB0";
            info.disp_adapters[0].wDeviceID = "0C01";
            info.disp_adapters[0].wHWRevisionID = "0007";
            CUI_MODE_INFO primary = current.systemTopology.pathInfo[0].modeInfo;
            info.disp_adapters[0].wCurrentGraphicsMode = primary.wSourceX + " x " + primary.wSourceY;
            return 0;
        }

        public uint get_SystemVersionInfo(ref _CUI_SYSTEM_INFO_VERSIONS versions)
        {
            versions.dDirectXVersionSupported = 12.1;
            versions.dComputeShaderVersion = 5.1;
            versions.dOGLVersion = 4.6;
            versions.dOCLVersion = 2.1;
            versions.vkVersion.uMajor = 1;
            versions.vkVersion.uMinor = 1;
            versions.vkVersion.uPatch = 102;
            return 0;
        }

        /// <summary>Graphics memory in bytes.</summary>
        public uint get_DVMTInfo(ref _CUIMEMINFO info)
        {
            info.MaxMemorySize = 2048u * 1048576u;
            info.UsedMemorySize = 512u * 1048576u;
            info.PreAllocatedSize = 64u * 1048576u;
            return 0;
        }

        public void get_OSInformation(ref _CUI_OS_INFO info)
        {
            info.Version = _CUI_OS_VERSION.OS_VERSION_WIN10;
            info.edition = _CUI_OS_EDITION.OS_EDITION_WIN10_HOME;
            info.dwMajorVersion = 10;
            info.dwMinorVersion = 0;
            info.dwBuildNumber = 19045;
        }

        public uint get_VBIOSVersion(ref CUIVBIOS vbios)
        {
            vbios.bGOP_VBIOS = 1;
            vbios.ulMajorVersion = 9;
            vbios.ulMinorVersion = 0;
            vbios.ulBuildNum = 1062;
            return 0;
        }

        public int IsOSWin8andAbove
        {
            get { return 1; }
        }

        /// <summary>1: Windows 10 or later.</summary>
        public void get_IsWinTOrAbove(ref int value)
        {
            value = 1;
        }

        public void get_IsWinDoD(ref int value)
        {
            value = 0;
        }

        public void get_IsMiracastActive(ref int value)
        {
            value = 0;
        }

        public void get_IsMiracastFeatureEnabled(ref uint value)
        {
            value = 0;
        }

        public void get_IsSingleDisplayMiracast(ref int active, ref uint opMode)
        {
            active = 0;
            opMode = 0;
        }

        public int S3DSupport
        {
            get { return 0; }
        }

        public int LaunchTrayExe
        {
            get { return 0; }
        }

        public void set_SetDataCache(uint flags, uint reserved)
        {
        }

        public uint get_MessageToEM(uint message, uint wParam, uint lParam)
        {
            // The event manager's part for the Gaming page: after 1071 (optimize) or 1072 (restore)
            // of a title (wParam is its id), its status is recorded in the per-user status.txt the
            // tiles read. Other requests do nothing.
            if (message == 1071 || message == 1072)
            {
                WriteGameStatus(wParam.ToString(), message == 1071 ? 1 : 0);
            }
            return 0;
        }

        // Sets the title's "<id>:<status>" line in Documents\GfxVendor\status.txt, keeping the other
        // titles' lines; the folder and file are created when missing.
        private static void WriteGameStatus(string titleId, int status)
        {
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GfxVendor");
            string filePath = Path.Combine(folderPath, "status.txt");
            Directory.CreateDirectory(folderPath);
            List<string> lines = new List<string>();
            if (File.Exists(filePath))
            {
                foreach (string line in File.ReadAllLines(filePath))
                {
                    if (!line.Contains(':') || line.Split(':')[0].Trim() != titleId)
                    {
                        lines.Add(line);
                    }
                }
            }
            lines.Add(titleId + ":" + status);
            File.WriteAllLines(filePath, lines);
        }

        // Registry values (kept in memory) ------------------------------------------------------

        public uint get_DWORDValueFromHKR(string keyPath, string keyName)
        {
            uint value;
            return registryDwords.TryGetValue(keyPath + "\\" + keyName, out value) ? value : 0;
        }

        public void set_DWORDValueFromHKR(string keyPath, string keyName, uint value)
        {
            registryDwords[keyPath + "\\" + keyName] = value;
        }

        public string get_STRValueFromHKR(string keyPath, string keyName)
        {
            string value;
            return registryStrings.TryGetValue(keyPath + "\\" + keyName, out value) ? value : "";
        }

        public void set_STRValueFromHKR(string keyPath, string keyName, string value)
        {
            registryStrings[keyPath + "\\" + keyName] = value ?? "";
        }

        // Preferences ---------------------------------------------------------------------------

        public uint get_Preferences(ref _CUI_PREFERENCES value)
        {
            value = preferences;
            return 0;
        }

        public void set_Preferences(ref _CUI_PREFERENCES value, uint flags)
        {
            ushort lockSupported = preferences.lockDisplayConfigDetails.bSupported;
            preferences = value;
            preferences.lockDisplayConfigDetails.bSupported = lockSupported;
        }

        // Hot keys ------------------------------------------------------------------------------

        public int HotKeyStatusRegistry
        {
            get { return hotKeyStatus; }
            set { hotKeyStatus = value; }
        }

        /// <summary>0: every hot key is shown.</summary>
        public uint GetDisableHotkeyValue
        {
            get { return 0; }
        }

        public int GenerateHotKeys { get; set; }

        public uint HotKeyexecutionState { get; set; }

        /// <summary>The stored assignment of an action, or empty strings when none was stored.</summary>
        public void get_HotKeyActionRegistry(string actionId, ref _CUI_HOTKEY_STRUCT hotKey)
        {
            _CUI_HOTKEY_STRUCT stored;
            if (actionId != null && hotKeys.TryGetValue(actionId, out stored))
            {
                hotKey = stored;
                return;
            }
            hotKey.tcsAction = "";
            hotKey.tcsHotKey = "";
        }

        public void set_HotKeyActionRegistry(string actionId, ref _CUI_HOTKEY_STRUCT hotKey, uint flags)
        {
            if (actionId != null)
            {
                hotKeys[actionId] = hotKey;
            }
        }

        /// <summary>The options part of a live profile snapshot.</summary>
        private CUI_OPTIONS_INFO CurrentOptionsInfo()
        {
            CUI_OPTIONS_INFO options = new CUI_OPTIONS_INFO();
            options.Preferences = preferences;
            options.HotKeyEnableStatus = hotKeyStatus;
            List<_CUI_DEFAULT_HOTKEY_INFO> list = new List<_CUI_DEFAULT_HOTKEY_INFO>();
            foreach (KeyValuePair<string, _CUI_HOTKEY_STRUCT> pair in hotKeys)
            {
                ushort id;
                if (ushort.TryParse(pair.Key, out id))
                {
                    _CUI_DEFAULT_HOTKEY_INFO info = new _CUI_DEFAULT_HOTKEY_INFO();
                    info.wIdentifier = id;
                    info.szDefaultHotkey = ToUShorts(pair.Value.tcsHotKey ?? "", 64);
                    info.szValueName = ToUShorts(pair.Value.tcsAction ?? "", 64);
                    list.Add(info);
                }
            }
            options.HotKeyData.HotKey = list.ToArray();
            return options;
        }

        private void ApplyOptionsInfo(CUI_OPTIONS_INFO options)
        {
            set_Preferences(ref options.Preferences, 0);
            hotKeyStatus = options.HotKeyEnableStatus;
            if (options.HotKeyData.HotKey == null)
            {
                return;
            }
            foreach (_CUI_DEFAULT_HOTKEY_INFO info in options.HotKeyData.HotKey)
            {
                if (info.wIdentifier != 0)
                {
                    _CUI_HOTKEY_STRUCT hotKey = new _CUI_HOTKEY_STRUCT();
                    hotKey.tcsAction = FromUShorts(info.szValueName);
                    hotKey.tcsHotKey = FromUShorts(info.szDefaultHotkey);
                    hotKeys[info.wIdentifier.ToString()] = hotKey;
                }
            }
        }

        private static string FromUShorts(ushort[] text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; text != null && i < text.Length && text[i] != 0; i++)
            {
                sb.Append((char)text[i]);
            }
            return sb.ToString();
        }
    }
}
