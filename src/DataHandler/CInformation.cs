/*
 * Gathers graphics adapter, operating-system, memory, processor, graphics-API and per-display
 * details from the IgfxDH data handler and turns them into text for a UI view and a report.
 * ServiceInformation is the entry point: it builds a fresh CInformation, fills adapter and display
 * data, and fills the system-wide fields only if the chipset query succeeds. GetDisplayInformation
 * decodes EDID bytes and writes each monitor into parallel DisplayInfo (UI) and ReportInfo
 * (report) slots indexed by nDisplays. Its helpers write into that same slot, so they must run
 * before nDisplays advances. Most queries swallow exceptions and leave defaults in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Management;
using igfxDHNLib;

namespace GfxUI.DataHandler
{
    public class CInformation
    {
        /// <summary>
        /// Left-to-right mark (U+200E), placed around numbers in the Hebrew mode lists so that
        /// digits and separators keep left-to-right order inside right-to-left text.
        /// </summary>
        static string leftToRightMark = '\u200E'.ToString();
        /// <summary>
        /// Fallback text for fields that could not be read; used by the static helpers, by
        /// GetNotAvailableStrings for UI fields, and by the empty-mode-list case for both arrays.
        /// </summary>
        static string strNotAvailable = string.Empty;
        /// <summary>
        /// Fallback text for report-side fields; it is also written into the DisplayInfo size
        /// fields when EDID gives no usable size.
        /// </summary>
        static string ReportstrNotAvailable = string.Empty;
        /// <summary>
        /// Windows LCID for Hebrew (he-IL). GetEDIDModeList compares the loaded console language
        /// against it to build its right-to-left mode lists.
        /// </summary>
        const uint HEBREW_LANG_ID = 1037;

        /// <summary>
        /// Count of displays committed so far. It is also the index of the slot the per-display
        /// helpers are currently filling, so it has to stay below 24.
        /// </summary>
        public uint nDisplays;
        /// <summary>
        /// Set to " (Brand)" when chipset info is available and a brand name exists; it becomes
        /// null when the brand name is empty, and it keeps strNotAvailable when chipset info is not
        /// returned.
        /// </summary>
        public string strReportTitle;
        public string strDriverVersion;
        public string strOSVersion;
        public string strDefaultOSLanguage;
        public string strDirectXVersion;
        public string strPhysicalMemory;
        public string strInUseGraphicsMemory;
        public string strMinGraphicsMemory;
        public string strMaxGraphicsMemory;
        public string strProcessorType;
        public string strProcessorSpeed;
        /// <summary>
        /// Set by GetVBIOSVersion as a side effect; it selects the three-part or the two-part VBIOS
        /// version format.
        /// </summary>
        public bool bGOP_VBIOS;
        public string strVBIOSVersion;
        public string strVulkanVersion;
        public string strOEMDriverVersion;
        public string stradapterName;
        public string strDirectXSupportedVersion;
        public string strComputeShaderVersion;
        public string strOGLVersion;
        public string strOCLVersion;

        /// <summary>
        /// Fixed at 24 slots, matching the 24 device entries that GetDisplayInformation scans.
        /// Entries are created in the constructor so that helpers can assign fields without null
        /// checks.
        /// </summary>
        public CDisplayInformation[] DisplayInfo = new CDisplayInformation[24];
        /// <summary>
        /// Parallel to DisplayInfo, with the same index per display. It holds the report variant of
        /// each field, which can differ in language, for example in the connector name and the mode
        /// lists.
        /// </summary>
        public CDisplayInformation[] ReportInfo = new CDisplayInformation[24];

        // Adapter information
        public _CUI_ADAPTER_INFORMATION AdapterInfo;

        // EDID Info
        public _CUI_EDID_INFO EdidData;
        // Available Devices
        public uint AvailableDevices;
        /// <summary>
        /// Backing store for the write-only InfoInstance property.
        /// </summary>
        private object _infoInstance;
        public CInformation()
        {
            // Every slot in both arrays is pre-created because GetDisplayInformation and its
            // helpers index by nDisplays and assign fields directly; a null entry would throw.
            for (int i = 0; i < 24; ++i)
            {
                this.DisplayInfo[i] = new CDisplayInformation();
            }

            for (int i = 0; i < 24; ++i)
            {
                this.ReportInfo[i] = new CDisplayInformation();
            }
        }

        /// <summary>
        /// The return code of the adapter query is not inspected and any exception is discarded, so
        /// the caller receives the default structure in that case.
        /// </summary>
        private _CUI_ADAPTER_INFORMATION GetAdapterInfo()
        {
            _CUI_ADAPTER_INFORMATION pAdapterInfo = new _CUI_ADAPTER_INFORMATION();

            try
            {
                uint result = IgfxDH.DataHandler.get_AdapterInformation(ref pAdapterInfo);
            }
            catch (Exception e)
            {
            }
            return pAdapterInfo;
        }
        public delegate void StateChangedDelegate(object aService);

        /// <summary>
        /// Raised synchronously each time InfoInstance is assigned, with the new value as its
        /// argument.
        /// </summary>
        public event StateChangedDelegate StatesChanged;

        /// <summary>
        /// Write-only property: it stores the value and then raises StatesChanged. A handler has to
        /// be attached before assignment, because the event is invoked directly.
        /// </summary>
        public object InfoInstance
        {
            set
            {
                _infoInstance = value;
                StatesChanged(_infoInstance);
            }
        }
        #region Service Methods

        /// <summary>
        /// Chooses the resource source by language. An id equal to Utils.ENU_LANG_ID reads the
        /// English table; any other id goes to Utils.LoadResource, which takes no language id, so
        /// every non-English id yields the same text.
        /// </summary>
        private static string LoadString(string strID, uint uiLangID)
        {
            String strResourceString = String.Empty;
            if (Utils.ENU_LANG_ID == uiLangID)
                strResourceString = Utils.LoadENUResource(strID);
            else
                strResourceString = Utils.LoadResource(strID);
            return strResourceString;
        }

        /// <summary>
        /// Builds a new snapshot on every call instead of refreshing an existing one. Adapter and
        /// display data are gathered first; each of those helpers catches its own exceptions. The
        /// system fields further down depend only on the chipset query and are filled even if no
        /// display was found.
        /// </summary>
        static public CInformation ServiceInformation(uint uiLangID)
        {
            CInformation Info  = new CInformation();

			try
            {
				Info.AdapterInfo = Info.GetAdapterInfo();

				Info.GetDisplayInformation(ref Info, uiLangID);
			}
            catch (Exception e)
            {
            }

            // Default title, replaced below only when chipset info is returned.
            Info.strReportTitle     = strNotAvailable;

			_CUI_CHIPSET_INFO chipsetInfo = new _CUI_CHIPSET_INFO();
			// Gate for all system-wide fields. When this query returns false, the returned object
			// carries only adapter and display data plus the default title, and the remaining
			// string fields stay null.
			bool bInfoReturned = Settings.GetChipsetInfo(ref chipsetInfo);
			var chipsetFamily = chipsetInfo.Chipset;
            string reportAdapterString = null;
			if (bInfoReturned == true)
			{
                _CUI_BRAND_NAME brandName = Info.GetBrandInfo();

                // Each name is used only when it is non-empty. When the brand name is empty, the
                // title becomes null because reportAdapterString keeps its initial value.
                if (brandName.wcAdapterName != "" || brandName.wcBrandName != "")
                {
                    if (string.Empty != brandName.wcBrandName)
                    {
                        // For example, a brand name "X" produces the title " (X)".
                        reportAdapterString = " (" + brandName.wcBrandName + ")";
                    }

                    if (string.Empty != brandName.wcAdapterName)
                    {
                        Info.stradapterName = brandName.wcAdapterName;
                    }
                }

                Info.strReportTitle     = reportAdapterString;
                // A driver version that formats to "0" comes back as strNotAvailable (see
                // GetOEMDriverVersion).
                Info.strOEMDriverVersion = GetOEMDriverVersion();
                Info.strOSVersion       = strNotAvailable;
                // Replaces the default set on the previous line. GetOsInformation returns an empty
                // string if the driver query throws.
                Info.strOSVersion       = GetOsInformation(uiLangID);

                // The language comes from the console language loaded through IgfxLHM, not from
                // uiLangID, so the reported OS language can differ from the UI language passed in.
                // CultureInfo turns the numeric LCID into its English name; for example, 1037
                // gives "Hebrew (Israel)".
                uint ConsoleLangID = 0;
                IgfxLHM.CUIString.get_LanguageLoaded(ref ConsoleLangID);
                CultureInfo ci = new CultureInfo((int)ConsoleLangID);
                Info.strDefaultOSLanguage = ci.EnglishName;

                string strDirectX = GetDirectXVersion();
                // The loaded text is used as a composite format string. Any {0} in it receives the
                // current culture's NumberFormatInfo, and text without placeholders comes back
                // unchanged.
                Info.strDirectXVersion = string.Format(CultureInfo.InvariantCulture, strDirectX, CultureInfo.CurrentCulture.NumberFormat);

                _CUI_SYSTEM_INFO_VERSIONS cuiSystemVersion = Info.GetSystemVersionInfo();
                // The four version strings are formatted only when at least one value is non-zero;
                // otherwise all four fall back together to strNotAvailable.
                if ((0.0 != cuiSystemVersion.dDirectXVersionSupported)
                    || (0.0 != cuiSystemVersion.dComputeShaderVersion)
                    || (0.0 != cuiSystemVersion.dOGLVersion)
                    || (0.0 != cuiSystemVersion.dOCLVersion))
                {
                    // F1 with the invariant culture always gives one decimal digit and a dot,
                    // independent of the user's culture. For example, 12.0 becomes "12.0" and 4.1
                    // becomes "4.1".
                    string strDirectXVerSupported = (cuiSystemVersion.dDirectXVersionSupported).ToString("F1", CultureInfo.InvariantCulture);
                    string computeShaderVersion = (cuiSystemVersion.dComputeShaderVersion).ToString("F1", CultureInfo.InvariantCulture);

                    // These Format calls pass the text through unchanged, because F1 output
                    // contains no braces.
                    Info.strDirectXSupportedVersion = string.Format(CultureInfo.InvariantCulture, strDirectXVerSupported, CultureInfo.CurrentCulture.NumberFormat);
                    Info.strComputeShaderVersion = string.Format(CultureInfo.InvariantCulture, computeShaderVersion, CultureInfo.CurrentCulture.NumberFormat);

                    // Exact text match after formatting: 4.1 formats to "4.1" and is shown as
                    // "4.x". Any other value, such as "4.0" or "5.0", stays as formatted.
                    if (Info.strComputeShaderVersion.Equals("4.1"))
                    {
                        //  Display "4.x" instead of "4.1"
                        Info.strComputeShaderVersion = "4.x";
                    }

                    string strOGLSupportedVersion = (cuiSystemVersion.dOGLVersion).ToString("F1", CultureInfo.InvariantCulture);
                    Info.strOGLVersion = string.Format(CultureInfo.InvariantCulture, strOGLSupportedVersion, CultureInfo.CurrentCulture.NumberFormat);

                    string strOCLSupportedVersion = (cuiSystemVersion.dOCLVersion).ToString("F1", CultureInfo.InvariantCulture);
                    Info.strOCLVersion = string.Format(CultureInfo.InvariantCulture, strOCLSupportedVersion, CultureInfo.CurrentCulture.NumberFormat);
                }
                else
                {
                    Info.strDirectXSupportedVersion = strNotAvailable;
                    Info.strComputeShaderVersion = strNotAvailable;
                    Info.strOGLVersion = strNotAvailable;
                    Info.strOCLVersion = strNotAvailable;
                }

                // To show the Total Physical memory available
                Int64 ullTotalPhysical = (long)IgfxDH.DataHandler.MemoryStatus;
                // The raw value gets " MB" appended, so it is taken to be a count already in
                // megabytes. A zero value leaves strPhysicalMemory unassigned (null).
                if (0 != ullTotalPhysical)
                {
                    Info.strPhysicalMemory = ullTotalPhysical.ToString(CultureInfo.InvariantCulture) + " MB";
                }

                // To show used memory
                Info.strInUseGraphicsMemory = strNotAvailable;
                // Defaults for all three graphics-memory fields; they are replaced only when the
                // driver reports a non-zero maximum.
                Info.strMaxGraphicsMemory   = strNotAvailable;
                Info.strMinGraphicsMemory   = strNotAvailable;

                _CUIMEMINFO cuiMemInfo = Info.GetDVMTInfo();
                // A zero maximum means the memory data is not shown at all, even if the used or
                // pre-allocated sizes are non-zero.
                if (0 != cuiMemInfo.MaxMemorySize)
                {
                    // strMemory is reset before each conversion so that the previous field's text
                    // cannot carry over into the next field through the ref parameter.
                    string strMemory = string.Empty;
                    Utils.FormatBytesAsMB(cuiMemInfo.UsedMemorySize, ref strMemory);
                    Info.strInUseGraphicsMemory = strMemory;
                    strMemory = string.Empty;
                    Utils.FormatBytesAsMB(cuiMemInfo.MaxMemorySize, ref strMemory);
                    Info.strMaxGraphicsMemory = strMemory;
                    strMemory = string.Empty;
                    Utils.FormatBytesAsMB(cuiMemInfo.PreAllocatedSize, ref strMemory);
                    Info.strMinGraphicsMemory = strMemory;
                }

                // Both processor helpers keep strNotAvailable on failure; the speed helper still
                // appends " MHz".
                Info.strProcessorType   = GetProcessorInfo();
                Info.strProcessorSpeed  = GetProcessorSpeed();
                // GetVBIOSVersion also sets bGOP_VBIOS on this instance.
                Info.strVBIOSVersion    = Info.GetVBIOSVersion();
                // The Vulkan version comes from the same system-version query used above, so it is
                // filled only inside this chipset branch.
                Info.strVulkanVersion   = Info.GetVulkanVersion(cuiSystemVersion.vkVersion);
            }

            return Info;
        }
        /// <summary>
        /// Scans all 24 device entries of the available-display list. It skips empty entries and
        /// entries whose EDID cannot be read, and writes each accepted display into slot nDisplays
        /// of both arrays before advancing the counter. The current configuration is read first
        /// because it decides the active flag and whether the counter may advance. Any exception
        /// ends the scan and keeps the slots already written.
        /// </summary>
        private void GetDisplayInformation(ref CInformation Info, uint uiLangID)
        {
            CUI_AVAILABLE_DISPLAYS availInfo = new CUI_AVAILABLE_DISPLAYS();
            CUI_GET_CURRCONFIG_ARGS cuiCurrCFG = new CUI_GET_CURRCONFIG_ARGS();
            CUI_DISPLAY_INFO cuiDisplayInfo = new CUI_DISPLAY_INFO();
            CUI_DISPLAY_TYPE eDisplayType = CUI_DISPLAY_TYPE.IGFX_UNINITIALIZED;
            int LogicalDisplay = 1; // start with first logical display

            UInt32 DisplayID = 0;

            Info.nDisplays = 0;

            _CUI_CONNECTOR_INFO cuiCNR = new _CUI_CONNECTOR_INFO();
            
            try
            {
                // Return codes of both queries are not inspected; the structures are used as
                // filled.
                uint result_ = (IgfxDH.DataHandler.get_CurrentConfig(ref cuiCurrCFG));

                // dwTotalDisplays is the count the loop aims to fill. It shrinks whenever a
                // display is dropped for an unreadable EDID, and reaching it ends the loop early.
                result_ = (IgfxDH.DataHandler.get_AvailableDisplays(ref availInfo));
                // this returns the number of displays

                uint uiTotalDisplays = availInfo.dwTotalDisplays;
                // go to the devices
                for (int i = 0; i < 24; i++)
                {
                    LogicalDisplay = 1 << i;
                    DisplayID = availInfo.DisplayDevices[i].ulCUIID;

                    // From here on LogicalDisplay holds the device id cast to int; zero marks an
                    // empty device entry.
                    LogicalDisplay = (int)DisplayID;
                    // For an empty entry, not-available strings go into the current slot without
                    // advancing nDisplays, so the next accepted display overwrites those fields.
                    if (0 == LogicalDisplay)
                    {
                        GetNotAvailableStrings(ref Info);
                        continue;
                    }
                    else
                    {
                        bool bRetValue = false;

                        Info.EdidData.dwDevice = DisplayID;
                        // Reads EDID block 0 for this device. A failed read drops the display
                        // entirely: nothing is written to the slot, and the expected total is
                        // lowered.
                        Info.EdidData = Info.GetEdidInfo(DisplayID, ref bRetValue);

                        if (true == bRetValue)
                        {
                            // The device id is stored in both arrays so that the UI entry and the
                            // report entry refer to the same display.
                            Info.DisplayInfo[Info.nDisplays].i32Device = LogicalDisplay;
                            Info.ReportInfo[Info.nDisplays].i32Device = LogicalDisplay;

                            // A display counts as active when its id equals the target id of one
                            // of the first three topology paths; later path entries are not
                            // consulted.
                            if (LogicalDisplay == cuiCurrCFG.systemTopology.pathInfo[0].dwTargetId
                             || LogicalDisplay == cuiCurrCFG.systemTopology.pathInfo[1].dwTargetId
                           || LogicalDisplay == cuiCurrCFG.systemTopology.pathInfo[2].dwTargetId)
                            {
                                Info.ReportInfo[Info.nDisplays].bActive = true;
                            }
                            else
                            {
                                Info.ReportInfo[Info.nDisplays].bActive = false;
                            }

                            // This first type switch only sets the report DFP type and registers
                            // ids through Utils. The device-type label is chosen by a second
                            // switch further down.
                            UInt32 DID = (UInt32)LogicalDisplay;
                            eDisplayType = IgfxDH.DataHandler.get_DisplayType(DID);

                            // Check for SDVO/LVDS/eDP/ etc which means DFP
                            switch(eDisplayType) // This switch statement is responsible for setting additional DFP specific information
                            {
                                case CUI_DISPLAY_TYPE.DISPLAY_DIGITAL_DISPLAY:
                                case CUI_DISPLAY_TYPE.IGFX_EDP_CONFIGURATION:
                                    Info.ReportInfo[Info.nDisplays].eDFPDevType = Utils.DFP_TYPES.DFP_TYPE_DVI;
                                    break;
                                case CUI_DISPLAY_TYPE.IGFX_PCH_CONFIGURATION:
                                case CUI_DISPLAY_TYPE.IGFX_NATIVEHDMI_CONFIGURATION:
                                    Info.ReportInfo[Info.nDisplays].eDFPDevType = Utils.DFP_TYPES.DFP_TYPE_USB;
                                    Utils.SetUSBIDs(DID);
                                    break;
                                case CUI_DISPLAY_TYPE.DISPLAY_TV:
                                    Info.ReportInfo[Info.nDisplays].eDFPDevType = Utils.DFP_TYPES.DFP_TYPE_HDMI;
                                    Utils.SetUSBIDs(DID);
                                    break;
                                default:
                                    Utils.SetDFPIDs(DID);
                                    break;
                            }

                            // Digital versus analog comes from bit 7 of the EDID video-input byte
                            // (see IsDigitalDisplayType). Both arrays get the same text, chosen by
                            // uiLangID.
                            if (IsDigitalDisplayType(Info.EdidData) == true)
                            {
                                Info.ReportInfo[Info.nDisplays].strDisplayType  = LoadString("Digital", uiLangID);
                                Info.DisplayInfo[Info.nDisplays].strDisplayType = Info.ReportInfo[Info.nDisplays].strDisplayType;
                            }
                            else
                            {
                                Info.ReportInfo[Info.nDisplays].strDisplayType  = LoadString("Analog", uiLangID);
                                Info.DisplayInfo[Info.nDisplays].strDisplayType = Info.ReportInfo[Info.nDisplays].strDisplayType;
                            }


                            // cuiDisplayInfo is declared once outside the loop and refilled for
                            // each display; it feeds GetDisplayName below.
                            uint result = IgfxDH.DataHandler.get_DisplayInfo((uint)LogicalDisplay, ref cuiDisplayInfo);

                            // The serial number is cleared first because the slot may still hold
                            // not-available text that GetNotAvailableStrings wrote for an earlier
                            // empty entry.
                            Info.DisplayInfo[Info.nDisplays].strSerialNumber = "";
                            Info.ReportInfo[Info.nDisplays].strSerialNumber = "";
                            string strSerialNumber = GetDeviceEDIDSerialNumber(Info.EdidData.Edid);
                            if (!strSerialNumber.Equals(""))
                            {
                                Info.DisplayInfo[Info.nDisplays].strSerialNumber = strSerialNumber;
                                Info.ReportInfo[Info.nDisplays].strSerialNumber = strSerialNumber;
                            }

                            Info.DisplayInfo[Info.nDisplays].strDisplayName = " ";
                            Info.ReportInfo[Info.nDisplays].strDisplayName = " ";
                            // Only the exact single-space string counts as "no name". Any other
                            // result, including an empty string from a failed lookup, is stored.
                            string strDisplayName = GetDisplayName(cuiDisplayInfo);
                            if (!strDisplayName.Equals(" "))
                            {
                                Info.DisplayInfo[Info.nDisplays].strDisplayName = strDisplayName;
                                Info.ReportInfo[Info.nDisplays].strDisplayName = strDisplayName;
                            }

                            // The DDC support text is set for every display whose EDID could be
                            // read; it is not derived from EDID.
                            Info.DisplayInfo[Info.nDisplays].strIsDDC2Supported = LoadString("InformationDDCProtocolSupported", uiLangID);
                            Info.ReportInfo[Info.nDisplays].strIsDDC2Supported = Info.DisplayInfo[Info.nDisplays].strIsDDC2Supported;
                            // GetGamma returns 0 for any EDID version other than 256, and that
                            // value is then shown as "0".
                            double dGamma = GetGamma(Info.EdidData);

                            // Builds a culture from the numeric LCID, so 2.2 appears as "2,2"
                            // under a culture that uses a decimal comma. The same ciLang is reused
                            // for the size numbers below.
                            CultureInfo ciLang = new CultureInfo((int)uiLangID);
                            Info.DisplayInfo[Info.nDisplays].strGamma = dGamma.ToString(ciLang.NumberFormat);
                            Info.ReportInfo[Info.nDisplays].strGamma = dGamma.ToString(ciLang.NumberFormat);

                            Info.ReportInfo[Info.nDisplays].strConnectorInfo = ReportstrNotAvailable;
                            Info.ReportInfo[Info.nDisplays].strConnectorInfo = ReportstrNotAvailable;
                            // The connector bits in cuiCNR feed both the connector name and the
                            // device-type choice further down; the call's return code is not
                            // inspected.
                            result = IgfxDH.DataHandler.get_ConnectorInfo(DisplayID, ref cuiCNR);
                            string strEnuConnectorName = string.Empty;
                            string strTranslatedConnectorName = string.Empty;

                            // Bits are tested in a fixed priority order and the first set bit
                            // wins. For example, a mask with both the DVI and the HDMI bit yields
                            // the DVI name. With none of the listed bits set, both names stay
                            // empty.
                            if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_VGA) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorVGA", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_LVDS) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorLVDS", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_DVI) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorDVI", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_HDMI) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorHDMI", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_COMPOSITE_VIDEO) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorComposite", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_COMPONENT_VIDEO) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorComponent", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_SECAM_VIDEO) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorSecam", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_DISPLAY_PORT) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorDisplayPort", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_EMBEDDED_DISPLAY_PORT) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorEmbeddedDisplayPort", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }
                            else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_MIPI) != 0)
                            {
                                strTranslatedConnectorName = LoadString("ConnectorMIPI", uiLangID);
                                strEnuConnectorName = strTranslatedConnectorName;
                            }


                            // The report gets the English variable and the UI gets the translated
                            // one; in every branch above, both hold the same LoadString result.
                            Info.ReportInfo[Info.nDisplays].strConnectorInfo = strEnuConnectorName;
                            Info.DisplayInfo[Info.nDisplays].strConnectorInfo = strTranslatedConnectorName;


                            //messy logic to determine what text to put into the UX for device type
                            UInt32 DeviceID = (UInt32)LogicalDisplay;
                            string devTypeDisplayString = String.Empty;
                            string devTypeReportString = devTypeDisplayString;

                            // The display type is queried again and mapped to a device-type label.
                            // Types not listed in this switch leave the label empty.
                            eDisplayType = IgfxDH.DataHandler.get_DisplayType(DeviceID);
                            switch (eDisplayType)
                            {
                                case CUI_DISPLAY_TYPE.DISPLAY_DIGITAL_DISPLAY:
                                case CUI_DISPLAY_TYPE.IGFX_EDP_CONFIGURATION:
                                    devTypeReportString = LoadString("DeviceNameDigitalDisplay", uiLangID);
                                    break;
                                case CUI_DISPLAY_TYPE.IGFX_CRT:
                                    devTypeReportString = LoadString("DeviceNameMonitor", uiLangID);
                                    break;
                                case CUI_DISPLAY_TYPE.DISPLAY_LVDS:
                                case CUI_DISPLAY_TYPE.IGFX_CUSTOM_LCD:
                                    devTypeReportString = LoadString("DeviceNameNotebook", uiLangID);
                                    break;
                                case CUI_DISPLAY_TYPE.DISPLAY_TV:
                                    devTypeReportString = LoadString("DeviceNameDigitalTV", uiLangID);
                                    break;
                                case CUI_DISPLAY_TYPE.IGFX_DP_CONFIGURATION:
                                    devTypeReportString = LoadString("ConnectorDisplayPort", uiLangID);
                                    break;
                                case CUI_DISPLAY_TYPE.IGFX_NATIVEHDMI_CONFIGURATION:
                                case CUI_DISPLAY_TYPE.IGFX_PCH_CONFIGURATION:
                                    // For these two types the label follows the connector: the VGA
                                    // bit gives Monitor, the HDMI bit gives Digital TV, and
                                    // anything else gives Digital Display. VGA is tested first.
                                    if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_VGA) != 0)
                                    {
                                        devTypeReportString = LoadString("DeviceNameMonitor", uiLangID);
                                    }
                                    else if ((cuiCNR.dwAttachedConnector & Utils.CUI_CONNECTOR_TYPE_HDMI) != 0)
                                    {
                                        devTypeReportString = LoadString("DeviceNameDigitalTV", uiLangID);
                                    }
                                    else
                                        //All the other  connector types are displayed as "Digital Display"
                                        devTypeReportString = LoadString("DeviceNameDigitalDisplay", uiLangID);

                                    break;
                                default:
                                    break;
                            }

                            devTypeDisplayString = devTypeReportString;

                            // For digital-capable types, a downstream dongle overrides the label.
                            // The flags are checked in the order VGA, HDMI, DVI, and only the
                            // value 1 counts. These labels come from Utils.LoadResource, not from
                            // LoadString with uiLangID.
                            if ((eDisplayType == CUI_DISPLAY_TYPE.DISPLAY_DIGITAL_DISPLAY) ||
                              (eDisplayType == CUI_DISPLAY_TYPE.DISPLAY_TV)					 ||
                              (eDisplayType == CUI_DISPLAY_TYPE.IGFX_DP_CONFIGURATION)		 ||
                              (eDisplayType == CUI_DISPLAY_TYPE.IGFX_NATIVEHDMI_CONFIGURATION) ||
                              (eDisplayType == CUI_DISPLAY_TYPE.IGFX_PCH_CONFIGURATION))
                            {
                                _CUI_DEVICE_INFO deviceInfo = new _CUI_DEVICE_INFO();
                                IgfxDH.DataHandler.get_DeviceInfo((UInt32)LogicalDisplay, ref deviceInfo);
                                if (1 == deviceInfo.bIsDownStreamVGADongle)
                                {
                                    devTypeDisplayString = Utils.LoadResource("DeviceNameMonitor");
                                    devTypeReportString = Utils.LoadResource("DeviceNameMonitor");
                                }
                                else if (1 == deviceInfo.bIsDownStreamHDMIDongle)
                                {
                                    devTypeDisplayString = Utils.LoadResource("DeviceNameDigitalTV");
                                    devTypeReportString = Utils.LoadResource("DeviceNameDigitalTV");
                                }
                                else if (1 == deviceInfo.bIsDownStreamDVIDongle)
                                {
                                    devTypeDisplayString = Utils.LoadResource("DeviceNameDigitalDisplay");
                                    devTypeReportString = Utils.LoadResource("DeviceNameDigitalDisplay");
                                }
                            }

                            Info.ReportInfo[Info.nDisplays].strDeviceType   = devTypeReportString;
                            Info.DisplayInfo[Info.nDisplays].strDeviceType  = devTypeDisplayString;
                            double dHor = 0.0, dVer = 0.0;
                            // The argument order is vertical first, then horizontal.
                            bool bGetSizeReturnVlaue = GetDisplaySize(Info.EdidData, ref dVer, ref dHor);

                            // Sizes are shown only when the EDID is version 256 and both
                            // dimensions are non-zero; a zero in either direction hides both.
                            if (true == bGetSizeReturnVlaue && 0.0 != dHor && 0.0 != dVer)
                            {
                                CultureInfo ciLang1     = new CultureInfo((int)uiLangID);
                                // The same format resource serves width and height. Each gets one
                                // number formatted for uiLangID; for example, 52 cm becomes 20.47
                                // inches.
                                string strHorSizeFormat = LoadString("DisplayInfoInches", uiLangID);

                                Info.ReportInfo[Info.nDisplays].strHorSize = string.Format(ciLang1, strHorSizeFormat, dHor.ToString(ciLang.NumberFormat));
                                Info.DisplayInfo[Info.nDisplays].strHorSize = string.Format(ciLang1, strHorSizeFormat, dHor.ToString(ciLang.NumberFormat));

                                Info.ReportInfo[Info.nDisplays].strVerSize = string.Format(ciLang1, strHorSizeFormat, dVer.ToString(ciLang.NumberFormat));
                                Info.DisplayInfo[Info.nDisplays].strVerSize = string.Format(ciLang1, strHorSizeFormat, dVer.ToString(ciLang.NumberFormat));
                            }
                            else
                            {
                                Info.ReportInfo[Info.nDisplays].strHorSize = ReportstrNotAvailable;
                                Info.DisplayInfo[Info.nDisplays].strHorSize = ReportstrNotAvailable;

                                Info.ReportInfo[Info.nDisplays].strVerSize = ReportstrNotAvailable;
                                Info.DisplayInfo[Info.nDisplays].strVerSize = ReportstrNotAvailable;
                            }

                            // GetDisplayCapabilities repacks the EDID feature bits into 0x1
                            // (standby), 0x10 (suspend) and 0x100 (active-off). Each set flag
                            // loads its text, and each clear flag stores an empty string.
                            UInt32 DisplayCaps = GetDisplayCapabilities(Info.EdidData);
                            if (0 != (DisplayCaps & 0x1))
                            {
                                Info.DisplayInfo[Info.nDisplays].strIsDPMSStandbySupported = LoadString("InformationStandbyModeSupported", uiLangID);
                                Info.ReportInfo[Info.nDisplays].strIsDPMSStandbySupported = Info.DisplayInfo[Info.nDisplays].strIsDPMSStandbySupported;
                            }
                            else
                            {
                                Info.DisplayInfo[Info.nDisplays].strIsDPMSStandbySupported = string.Empty;
                                Info.ReportInfo[Info.nDisplays].strIsDPMSStandbySupported = string.Empty;
                            }
                            if (0 != (DisplayCaps & 0x10))
                            {
                                Info.ReportInfo[Info.nDisplays].strIsDPMSSuspendSupported = LoadString("InformationSuspendModeSupported", uiLangID);
                                Info.DisplayInfo[Info.nDisplays].strIsDPMSSuspendSupported = Info.ReportInfo[Info.nDisplays].strIsDPMSSuspendSupported;
                            }
                            else
                            {
                                Info.ReportInfo[Info.nDisplays].strIsDPMSSuspendSupported = string.Empty;
                                Info.DisplayInfo[Info.nDisplays].strIsDPMSSuspendSupported = string.Empty;
                            }

                            if (0 != (DisplayCaps & 0x100))
                            {
                                Info.ReportInfo[Info.nDisplays].strIsActiveOffModeSupported = LoadString("InformationActiveOffModeSupported", uiLangID);
                                Info.DisplayInfo[Info.nDisplays].strIsActiveOffModeSupported = Info.ReportInfo[Info.nDisplays].strIsActiveOffModeSupported;
                            }
                            else
                            {
                                Info.ReportInfo[Info.nDisplays].strIsActiveOffModeSupported = string.Empty;
                                Info.DisplayInfo[Info.nDisplays].strIsActiveOffModeSupported = string.Empty;
                            }

                            // The VRR and mode-list helpers write into Info.nDisplays, so they
                            // must run before the counter is advanced below.
                            GetVRRDetails(ref Info, availInfo.DisplayDevices[i].ulCUIID, uiLangID);

                            GetEDIDModeList(ref Info, availInfo.DisplayDevices[i].ulCUIID);
                        }
                        else
                        {
                            // The expected total shrinks, but never below zero, so the early exit
                            // below still triggers once every readable display is stored.
                            if (uiTotalDisplays > 0)
                            {
                                uiTotalDisplays--;
                            }
                            continue;
                        }
                    }

                    // The slot is committed only when the topology reports at least one path and
                    // fewer displays than expected are stored. Trace with a total of 2: entry 0 is
                    // valid, fills slot 0, and nDisplays becomes 1; entry 1 is empty and writes
                    // not-available text into slot 1; entry 2 is valid, fills slot 1, nDisplays
                    // becomes 2, and the loop ends.
                    if ((cuiCurrCFG.systemTopology.dwNumOfPaths != 0) && (uiTotalDisplays > Info.nDisplays))
                    {
                        Info.nDisplays++;
                        if (uiTotalDisplays == Info.nDisplays)
                        {
                            // Job Done!.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Writes fallback text into the four basic fields of the current slot only. All other
        /// fields of that slot keep their earlier values.
        /// </summary>
        private void GetNotAvailableStrings(ref CInformation Info)
        {
            Info.DisplayInfo[Info.nDisplays].strDisplayType = strNotAvailable;
            Info.ReportInfo[Info.nDisplays].strDisplayType = ReportstrNotAvailable;

            Info.DisplayInfo[Info.nDisplays].strSerialNumber = strNotAvailable;
            Info.ReportInfo[Info.nDisplays].strSerialNumber = ReportstrNotAvailable;

            Info.DisplayInfo[Info.nDisplays].strIsDDC2Supported = strNotAvailable;
            Info.ReportInfo[Info.nDisplays].strIsDDC2Supported = ReportstrNotAvailable;

            Info.DisplayInfo[Info.nDisplays].strGamma = strNotAvailable;
            Info.ReportInfo[Info.nDisplays].strGamma = ReportstrNotAvailable;
        }

        /// <summary>
        /// Reads EDID block 0; the returned data and bRet reflect the base block. Extension
        /// blocks are read by GetExtensionEdidInfo.
        /// </summary>
        public _CUI_EDID_INFO GetEdidInfo(uint devId, ref bool bRet)
        {
            _CUI_EDID_INFO pInfo = new _CUI_EDID_INFO();

            try
            {
                uint result = IgfxDH.DataHandler.get_EDIDV1Data(devId, ref pInfo);

                // Success is decided by the error flag inside the returned structure, not by the
                // call's return code; only the value 1 counts as an error.
                bRet = (pInfo.ErrorInfo.bErrorOccured == 1) ? false : true;
            }
            catch
            {
                // The default or partly filled structure is still returned, so callers must check
                // bRet before using it.
                bRet = false;
            }

            return pInfo;
        }

        public _CUI_EDID_INFO GetExtensionEdidInfo(uint devId, ref bool bRet, uint EDIDBlock)
        {
            _CUI_EDID_INFO pInfo = new _CUI_EDID_INFO();

            try
            {
                // The block number has to be set before the call, because the data handler reads
                // it from the same structure it fills.
                pInfo.dwEDIDBlock = EDIDBlock;
                uint result = IgfxDH.DataHandler.get_EDIDV1Data(devId, ref pInfo);

                bRet = (pInfo.ErrorInfo.bErrorOccured == 1) ? false : true;
            }
            catch
            {
                bRet = false;
            }

            return pInfo;
        }

        /// <summary>
        /// Formats the variable refresh range of one display into the current slot. Both limits
        /// must be non-zero; otherwise all four VRR strings are cleared.
        /// </summary>
        void GetVRRDetails(ref CInformation Info, UInt32 devId, uint uiLangID)
        {
            _CUI_VRR_INFO vrrInfo = new _CUI_VRR_INFO();
            try
            {
                // The device id travels inside the structure, because the query takes only the
                // structure.
                vrrInfo.dwDeviceID = devId;
                uint result = IgfxDH.DataHandler.get_VRRInformation(ref vrrInfo);
            }
            catch 
            {
            }

            // Exceptions from the query are ignored, which leaves the zero defaults and leads into
            // the clearing branch.
            if (vrrInfo.dwMaximum != 0 && vrrInfo.dwMinimum != 0)
            {
                // Two ScanRate objects format the same rate: one for uiLangID, used for the UI,
                // and one fixed to English, used for the report in English mode.
                DisplayConfig.ScanRate scanRate = new DisplayConfig.ScanRate(uiLangID);
                DisplayConfig.ScanRate scanRateEnu = new DisplayConfig.ScanRate((UInt32)Utils.ENU_LANG_ID);
                // The driver value is cast to UInt16 to match the ScanRate property type.
                scanRate.U16RefreshRate = (UInt16)vrrInfo.dwMaximum;
                scanRateEnu.U16RefreshRate = (UInt16)vrrInfo.dwMaximum;
                scanRate.IsInterlaced = false;
                scanRateEnu.IsInterlaced = false;
                
                // The UI strings always come from the uiLangID formatter, and the report copies
                // them unless the language is English.
                Info.DisplayInfo[Info.nDisplays].strVRRMax = scanRate.ToString();
                Info.ReportInfo[Info.nDisplays].strVRRMax = Info.DisplayInfo[Info.nDisplays].strVRRMax;

                scanRate.U16RefreshRate = (UInt16)vrrInfo.dwMinimum;
                scanRateEnu.U16RefreshRate = (UInt16)vrrInfo.dwMinimum;
                Info.DisplayInfo[Info.nDisplays].strVRRMin = scanRate.ToString();
                Info.ReportInfo[Info.nDisplays].strVRRMin = Info.DisplayInfo[Info.nDisplays].strVRRMin;

                // For English, the report strings are rebuilt from the English formatter.
                // scanRateEnu currently holds the minimum, so the minimum string is taken first
                // and the maximum is restored afterwards.
                if (uiLangID == Utils.ENU_LANG_ID)  // if English
                {
                    Info.ReportInfo[Info.nDisplays].strVRRMin = (scanRateEnu.ToString());

                    scanRateEnu.U16RefreshRate = (UInt16)vrrInfo.dwMaximum;
                    Info.ReportInfo[Info.nDisplays].strVRRMax = (scanRateEnu.ToString());
                }
            }
            else
            {
                Info.DisplayInfo[Info.nDisplays].strVRRMax = string.Empty;
                Info.DisplayInfo[Info.nDisplays].strVRRMin = string.Empty;
                Info.ReportInfo[Info.nDisplays].strVRRMax = string.Empty;
                Info.ReportInfo[Info.nDisplays].strVRRMin = string.Empty;
            }
        }

        /// <summary>
        /// Builds the list of EDID-supported modes for the current slot, sorted by width and then
        /// height with duplicates removed. It produces up to four text variants: English and
        /// localized for the UI, and English and localized for the report. The branch taken depends
        /// on the console language loaded through IgfxLHM, not on a parameter.
        /// </summary>
        void GetEDIDModeList(ref CInformation Info, UInt32 devId)
        {
            // The localized formatter uses the parameterless ScanRate constructor; the second
            // formatter is fixed to English.
            DisplayConfig.ScanRate dsScanRate       = new DisplayConfig.ScanRate();
            DisplayConfig.ScanRate dsScanRateInEng  = new DisplayConfig.ScanRate((UInt32)Utils.ENU_LANG_ID);

            try
            { 
                CUI_MODE_ENUM_ARGS edidModes = new CUI_MODE_ENUM_ARGS();
                UInt32 uiRet = IgfxDH.DataHandler.get_EDIDModes(devId, ref edidModes);

                List<CUI_MODE_INFO> sortedList = new List<CUI_MODE_INFO>();

                List<CUI_MODE_INFO> modeInfoList = new List<CUI_MODE_INFO>();

                // Only the first dwNumOfModes entries of the fixed mode array are copied.
                for(int i = 0; i < edidModes.dwNumOfModes; i++)
                {
                    modeInfoList.Add(edidModes.modeInfo[i]);
                }

                // Orders by width, then by height. For example, 1920x1080, 1280x1024 and 1280x720
                // sort to 1280x720, 1280x1024, 1920x1080. Refresh rate is not a key, and List.Sort
                // is unstable, so modes with the same resolution have no guaranteed order.
                modeInfoList.Sort(
                delegate(CUI_MODE_INFO Mode1, CUI_MODE_INFO Mode2)
                {
                    return Mode1.wSourceX == Mode2.wSourceX ? Mode1.wSourceY.CompareTo(Mode2.wSourceY) : Mode1.wSourceX.CompareTo(Mode2.wSourceX);
                });

                // Distinct keeps the sorted order of first occurrences and removes entries that
                // are equal under CUI_MODE_INFO's default equality.
                sortedList = modeInfoList.Distinct().ToList();

                // An empty list sets all four mode strings to strNotAvailable.
                if (sortedList.Count != 0)
                {
                    // The accumulators start as null, and string concatenation treats null as
                    // empty, so the first append works. A variant that never receives a line stays
                    // null, for example the localized strings under an English console.
                    string strEDIDModes         = null;
                    string strEDIDModesEng      = null;

                    string strBy                = Utils.LoadENUResource("InformationModeInfoBy");
                    string strHz                = Utils.LoadENUResource("InformationModeInfoHz");

                    string strEDIDModesReport   = null;

                    string strEDIDModesTrans    = null;
                    string strSepByLocalizedLan = Utils.LoadResource("InformationModeInfoBy");
                    string strHzLocalizedLan    = Utils.LoadResource("InformationModeInfoHz");

                    // The loaded console language decides which of the variants are built.
                    uint uiLanguageLoaded       = 0;
                    uint uiLangRet              = IgfxLHM.CUIString.get_LanguageLoaded(ref uiLanguageLoaded);

                    for (int i = 0; i < sortedList.Count; i++)
                    {
                        dsScanRate.U16RefreshRate      = sortedList[i].wRefreshRate;
                        dsScanRateInEng.U16RefreshRate = sortedList[i].wRefreshRate;

                        // The interlace flag is set only for the two known scan orders; any other
                        // value keeps the flag from the previous mode.
                        if (_CUI_SCAN_LINE_ORDER.SCAN_LINE_ORDER_PROGRESSIVE_NONINTERLACED == sortedList[i].bIsProgressive)
                        {
                            // Non-Interlaced

                            dsScanRate.IsInterlaced         = false;
                            dsScanRateInEng.IsInterlaced    = false;
                        }
                        else if (_CUI_SCAN_LINE_ORDER.SCAN_LINE_ORDER_PROGRESSIVE_INTERLACED == sortedList[i].bIsProgressive)
                        {
                            // Interlaced

                            dsScanRate.IsInterlaced         = true;
                            dsScanRateInEng.IsInterlaced    = true;  
                        }

                        string strDisplayInfo;

                        // Modes with zero width or height are left out of the English lists, but
                        // they still reach the localized branch below.
                        if (0 != sortedList[i].wSourceX && 0 != sortedList[i].wSourceY)
                        {
                            string strEdidMode = Utils.LoadENUResource("SupportedModes");

                            // The English line comes from the SupportedModes resource, with width,
                            // separator, height and the English ScanRate as arguments {0} to {3}.
                            strDisplayInfo      = string.Format(strEdidMode, sortedList[i].wSourceX.ToString(CultureInfo.InvariantCulture), strBy, sortedList[i].wSourceY.ToString(CultureInfo.InvariantCulture), dsScanRateInEng) + "\n";
                            strEDIDModesTrans   += strDisplayInfo;

                            // Under Hebrew, the English report list is built in the Hebrew branch
                            // instead, with left-to-right marks.
                            if (HEBREW_LANG_ID != uiLanguageLoaded)
                            {
                                strEDIDModesEng = strEDIDModesEng + strDisplayInfo;
                            }
                        }

                        // Localized variants are built only for non-English consoles; for English
                        // they stay null.
                        if (Utils.ENU_LANG_ID != uiLanguageLoaded)
                        {
                            if (HEBREW_LANG_ID == uiLanguageLoaded)
                            {
                                string strScanType      = (_CUI_SCAN_LINE_ORDER.SCAN_LINE_ORDER_PROGRESSIVE_NONINTERLACED == sortedList[i].bIsProgressive) ? Utils.LoadResource("Progressive") : Utils.LoadResource("Interlaced");
                                string strScanTypeInEng = (_CUI_SCAN_LINE_ORDER.SCAN_LINE_ORDER_PROGRESSIVE_NONINTERLACED == sortedList[i].bIsProgressive) ? Utils.LoadENUResource("Progressive") : Utils.LoadENUResource("Interlaced");

                                // The report form puts the rate after the size. The UI form,
                                // strRateRTL, puts Hz first so the text reads correctly right to
                                // left. The LRM characters keep numbers and separators in visual
                                // left-to-right order.
                                string strRate          = " (" + leftToRightMark + " " + dsScanRate.U16RefreshRate.ToString() + strScanType + strHzLocalizedLan + ")";
                                string strRateInEng     = " (" + leftToRightMark + " " + dsScanRate.U16RefreshRate.ToString() + strScanTypeInEng + strHz + ")";
                                string strRateRTL       = " (" + strHzLocalizedLan + leftToRightMark + " " + dsScanRate.U16RefreshRate.ToString() + strScanType + ")";

                                string strWxByH         = leftToRightMark + " " + sortedList[i].wSourceX.ToString(CultureInfo.InvariantCulture) + " " + leftToRightMark + strSepByLocalizedLan + leftToRightMark + " " + sortedList[i].wSourceY.ToString(CultureInfo.InvariantCulture);
                                string strWxByHInEng    = leftToRightMark + " " + sortedList[i].wSourceX.ToString(CultureInfo.InvariantCulture) + " " + leftToRightMark + strBy + leftToRightMark + " " + sortedList[i].wSourceY.ToString(CultureInfo.InvariantCulture);

                                // Three lists grow in parallel: UI (RTL rate first), localized
                                // report (size first), and English report.
                                strEDIDModes        = strEDIDModes + strRateRTL + strWxByH + "\n";
                                strEDIDModesReport  = strEDIDModesReport + strWxByH + strRate + "\n";
                                strEDIDModesEng     = strEDIDModesEng + strWxByHInEng + strRateInEng + "\n";
                            }
                            else
                            {
                                // Other languages reuse the SupportedModes layout with the
                                // localized separator and the localized ScanRate, and the same
                                // line goes to both the UI and the report.
                                string strEdidMode = Utils.LoadResource("SupportedModes");
                                strDisplayInfo      = string.Format(strEdidMode, sortedList[i].wSourceX.ToString(CultureInfo.InvariantCulture), strSepByLocalizedLan, sortedList[i].wSourceY.ToString(CultureInfo.InvariantCulture), dsScanRate) + "\n";

                                strEDIDModes        += strDisplayInfo;
                                strEDIDModesReport  += strDisplayInfo;
                            }
                        }
                    }

                    // strEDIDModesTrans holds the plain English lines in every language, Hebrew
                    // included, and goes to the UI. strEDIDModesEng holds the LRM-marked English
                    // lines under Hebrew and the plain lines otherwise, and goes to the report.
                    Info.ReportInfo[Info.nDisplays].strENUDisplayModes  = strEDIDModesEng;
                    Info.DisplayInfo[Info.nDisplays].strENUDisplayModes = strEDIDModesTrans;

                    Info.ReportInfo[Info.nDisplays].strDisplayModes     = strEDIDModesReport;
                    Info.DisplayInfo[Info.nDisplays].strDisplayModes    = strEDIDModes;
                }
                else
                {
                    Info.ReportInfo[Info.nDisplays].strENUDisplayModes  = strNotAvailable;
                    Info.DisplayInfo[Info.nDisplays].strENUDisplayModes = strNotAvailable;

                    Info.DisplayInfo[Info.nDisplays].strDisplayModes    = strNotAvailable;
                    Info.ReportInfo[Info.nDisplays].strDisplayModes     = strNotAvailable; 
                }
            }

            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Converts the serial bytes to characters with Convert.ToChar up to the first zero
        /// element. The array must contain a zero, or indexing runs past its end.
        /// </summary>
        public string GetDeviceSerialNumber(CUI_DISPLAY_INFO dispInfo)
        {
            string serialNumber = "";

            for (int i = 0; dispInfo.serialNum[i] != 0; ++i)
            {
                char ch = Convert.ToChar(dispInfo.serialNum[i]);
                serialNumber = serialNumber + ch.ToString();
            }
            return serialNumber;
        }


        /// <summary>
        /// Looks for the EDID display product serial number descriptor (header 00 00 00 FF 00) in
        /// the 18-byte descriptors starting at offsets 18, 36 and 54 of the detailed-timing area,
        /// and returns that descriptor's 13 text bytes. Only the first match is used, and no match
        /// gives an empty string.
        /// </summary>
        public string GetDeviceEDIDSerialNumber(_CUI_EDID_DATA edidInfo)
        {
            string serialNumber = "";

            if (0 == edidInfo.V1Data.ucEDID_DetailedRates[18]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[19]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[20]
                && 0xFF == edidInfo.V1Data.ucEDID_DetailedRates[21]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[22])
            {
                for (int i = 23; i < 36; ++i)
                {
                    char ch = Convert.ToChar(edidInfo.V1Data.ucEDID_DetailedRates[i], CultureInfo.InvariantCulture);
                    // Newline terminators and bytes at or above 128 are dropped, while padding
                    // spaces are kept. For example, 'A','B','1','2', a newline and eight spaces
                    // return "AB12" followed by eight spaces.
                    if ('\n' != ch && ch < 128)
                    {
                        serialNumber = serialNumber + ch.ToString();
                    }
                }
            }
            else if (0 == edidInfo.V1Data.ucEDID_DetailedRates[36]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[37]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[38]
                && 0xFF == edidInfo.V1Data.ucEDID_DetailedRates[39]
                && 0 == edidInfo.V1Data.ucEDID_DetailedRates[40])
            {
                for (int i = 41; i < (41 + 13); ++i)
                {
                    char ch = Convert.ToChar(edidInfo.V1Data.ucEDID_DetailedRates[i], CultureInfo.InvariantCulture);
                    if ('\n' != ch && ch < 128)
                    {
                        serialNumber = serialNumber + ch.ToString();
                    }
                }

            }
            else if (0 == edidInfo.V1Data.ucEDID_DetailedRates[54]
            && 0 == edidInfo.V1Data.ucEDID_DetailedRates[55]
            && 0 == edidInfo.V1Data.ucEDID_DetailedRates[56]
            && 0xFF == edidInfo.V1Data.ucEDID_DetailedRates[57]
            && 0 == edidInfo.V1Data.ucEDID_DetailedRates[58])
            {
                for (int i = 59; i < 59 + 13; ++i)
                {
                    char ch = Convert.ToChar(edidInfo.V1Data.ucEDID_DetailedRates[i], CultureInfo.InvariantCulture);
                    if ('\n' != ch && ch < 128)
                    {
                        serialNumber = serialNumber + ch.ToString();
                    }
                }
            }

            return serialNumber;
        }

        /// <summary>
        /// Looks the display up in the registry by the serial number from the display info. Any
        /// exception returns an empty string.
        /// </summary>
        public string GetDisplayName(CUI_DISPLAY_INFO dispInfo)
        {
            string strDisplayName = "";

            try
            {
                string serialNumber = GetDeviceSerialNumber(dispInfo);
                strDisplayName = IgfxDH.DataHandler.get_DisplayNameFromRegistry(serialNumber);
            }
            catch (Exception e)
            {
            }

            return strDisplayName;
        }

        /// <summary>
        /// Converts the EDID screen-size bytes, given in centimetres, to inches rounded to two
        /// decimals; for example, 52 cm gives 52 / 2.54 = 20.47. Only EDID version 256 is decoded.
        /// For any other version both outputs keep their incoming values and the result is false.
        /// </summary>
        public bool GetDisplaySize(_CUI_EDID_INFO EdidInfo, ref double dVertical, ref double dHorizontal)
        {
            bool bRet = false;
            if (256 == EdidInfo.EDIDVersion) //IGFX_EDID_FORMAT_1
            {
                UInt16 uiSize = 0;
                uiSize = EdidInfo.Edid.V1Data.ucEDID_BasicParams[1];
                dHorizontal = Math.Round((uiSize / 2.54), 2);

                uiSize = EdidInfo.Edid.V1Data.ucEDID_BasicParams[2];
                dVertical = Math.Round((uiSize / 2.54), 2);

                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Maps EDID feature-support bits 7, 6 and 5 (standby, suspend, active-off) to the flags
        /// 0x1, 0x10 and 0x100; for example, 0xE0 yields 0x111. For any EDID version other than 256
        /// the byte stays zero and no flag is set.
        /// </summary>
        public UInt32 GetDisplayCapabilities(_CUI_EDID_INFO EdidInfo)
        {
            UInt32 uiCapabilities = 0;
            byte ucTemp = 0;
            if (256 == EdidInfo.EDIDVersion) //IGFX_EDID_FORMAT_1
            {
                ucTemp = EdidInfo.Edid.V1Data.ucEDID_BasicParams[4];
            }

            if ((ucTemp & 0x80) != 0)
            {
                uiCapabilities = uiCapabilities | 0x00000001;
            }
            if ((ucTemp & 0x40) != 0)
            {
                uiCapabilities = uiCapabilities | 0x00000010;
            }
            if ((ucTemp & 0x20) != 0)
            {
                uiCapabilities = uiCapabilities | 0x00000100;
            }

            return uiCapabilities;
        }


        /// <summary>
        /// Tests bit 7 of the EDID video-input byte. Unlike the other EDID decoders here, it does
        /// not check EDIDVersion.
        /// </summary>
        public bool IsDigitalDisplayType(_CUI_EDID_INFO EdidInfo)
        {
            bool bRet = false;

            {
                byte ucTemp = EdidInfo.Edid.V1Data.ucEDID_BasicParams[0];
                if ((ucTemp & 0x80) != 0)
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Decodes the EDID gamma byte as (value + 100) / 100; for example, 120 gives 2.2. Returns
        /// 0 for any EDID version other than 256.
        /// </summary>
        public static double GetGamma(_CUI_EDID_INFO EdidInfo)
        {
            double dRatio = 0.0;
            if (256 == EdidInfo.EDIDVersion) //IGFX_EDID_FORMAT_1
            {
                byte ucTemp = EdidInfo.Edid.V1Data.ucEDID_BasicParams[3];
                dRatio = (ucTemp + 100.0) / 100.0;
            }

            return dRatio;
        }
        #endregion

        /// <summary>
        /// On exception, returns a structure with empty names instead of throwing; the caller's
        /// emptiness check then skips both names.
        /// </summary>
        private _CUI_BRAND_NAME GetBrandInfo()
        {
            _CUI_BRAND_NAME pBrandInfo;

            try
            {
                pBrandInfo  = (IgfxDH.DataHandler.BrandInfo);
            }
            catch (Exception e)
            {
                pBrandInfo = new _CUI_BRAND_NAME();
                pBrandInfo.wcAdapterName = "";
                pBrandInfo.wcBrandName = "";
            }

            return pBrandInfo;
        }

        /// <summary>
        /// Maps the reported DirectX level to a resource string. Level 12.0 reads through
        /// LoadResource, and the 11.x and 10.x levels read through LoadENUResource. An unlisted
        /// level or an exception keeps strNotAvailable.
        /// </summary>
        private static string GetDirectXVersion()
        {
            string strDirectXVersion = strNotAvailable;

            try
            {
                _CUI_DIRECTX_VERSION directXVersion = IgfxDH.DataHandler.DirectXVersion;

                switch (directXVersion)
                {
                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_12_0:
                        strDirectXVersion = Utils.LoadResource("DirectXVersion12_0");
                        break;

                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_11_2:
                        strDirectXVersion = Utils.LoadENUResource("DirectXVersion11_2");
                        break;

                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_11_1:
                        strDirectXVersion = Utils.LoadENUResource("DirectXVersion11_1");
                        break;

                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_11:
                        strDirectXVersion = Utils.LoadENUResource("DirectXVersion11_0");
                        break;

                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_10_1:
                        strDirectXVersion = Utils.LoadENUResource("DirectXVersion10_1");
                        break;

                    case _CUI_DIRECTX_VERSION.DIRECTX_VERSION_10:
                        strDirectXVersion = Utils.LoadENUResource("DirectXVersion10_0");
                        break;
                    default:
                        break;
                };
            }
            catch (Exception e)
            {
            }

            return strDirectXVersion;
        }

        /// <summary>
        /// As with the other queries, exceptions are discarded and the zero defaults remain;
        /// ServiceInformation treats all-zero versions as not available.
        /// </summary>
        private _CUI_SYSTEM_INFO_VERSIONS GetSystemVersionInfo()
        {
            _CUI_SYSTEM_INFO_VERSIONS pSysInfo = new _CUI_SYSTEM_INFO_VERSIONS();

            try
            {
                uint result = IgfxDH.DataHandler.get_SystemVersionInfo(ref pSysInfo);
            }
            catch (Exception e)
            {
            }

            return pSysInfo;
        }
        /// <summary>
        /// Exceptions are discarded; a zero MaxMemorySize then makes ServiceInformation keep the
        /// not-available memory fields.
        /// </summary>
        private _CUIMEMINFO GetDVMTInfo()
        {
            _CUIMEMINFO pMemoryInfo = new _CUIMEMINFO();

            try
            {
                uint result = IgfxDH.DataHandler.get_DVMTInfo(ref pMemoryInfo);
            }
            catch (Exception e)
            {
            }

            return pMemoryInfo;
        }

        /// <summary>
        /// Reads the processor description from the data handler and keeps strNotAvailable if the
        /// property throws.
        /// </summary>
        private static string GetProcessorInfo()
        {
            string strProcessorInfo = strNotAvailable;

            try
            {
                strProcessorInfo = IgfxDH.DataHandler.ProcessorInfo;
            }
            catch (Exception e)
            {
            }

            return strProcessorInfo;
        }

        /// <summary>
        /// The " MHz" suffix is appended on every path, including after a failed read.
        /// </summary>
        private static string GetProcessorSpeed()
        {
            string strProcessorSpeed = strNotAvailable;

            try
            {
                strProcessorSpeed = IgfxDH.DataHandler.ProcessorSpeed.ToString(CultureInfo.InvariantCulture);
            }
            catch(Exception e)
            {

            }
            return strProcessorSpeed + " MHz";
        }

        /// <summary>
        /// Returns
        /// "&lt;version&gt;&lt;SingleSpace&gt;&lt;edition&gt;&lt;SingleSpace&gt;(major.minor.build)",
        /// built from the driver's OS info. The numbers are replaced from WMI when the WMI build
        /// number is higher than the threshold. Any failure outside the WMI block returns an empty
        /// string.
        /// </summary>
        public static string GetOsInformation(uint uiLangID)
        {
            string strOsInformation = string.Empty;
            string strOsVersion     = string.Empty;
            string strMajorMinorBuildNumber = string.Empty;


            try
            {
                _CUI_OS_INFO osInfo = new _CUI_OS_INFO();
                IgfxDH.DataHandler.get_OSInformation(ref osInfo);



                strOsVersion = GetOsVersion(osInfo.Version, uiLangID);
                strOsInformation = GetOsEdition(osInfo.edition, uiLangID);
                try
                {
                    String strOSBuildNumber = null;


                    // Win32_OperatingSystem.Version is a dotted string; if several objects come
                    // back, the last one wins.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

                    // A query that yields no objects leaves strOSBuildNumber null, so Split throws
                    // and the catch keeps the driver's numbers.
                    foreach (ManagementObject managementObj in searcher.Get())
                    {

                        strOSBuildNumber = managementObj["Version"].ToString();

                    }
                    //Need to do a little extra string parsing 
                    string[] tokens = strOSBuildNumber.Split(new[] { ".", "." }, StringSplitOptions.None);

                    // Tokens come from splitting on the dot; for example, "1.2.20000" gives major
                    // 1, minor 2 and build 20000. Fewer than three tokens throws and is caught
                    // below.
                    UInt32 uiOSBuildNumber = Convert.ToUInt32(tokens[2]);

                    // The WMI numbers replace the driver's only when the build exceeds 18362;
                    // otherwise the driver's values are kept.
                    if (uiOSBuildNumber > (UInt32)18362)
                        {
                        osInfo.dwMajorVersion   = Convert.ToUInt32(tokens[0]);
                        osInfo.dwMinorVersion   = Convert.ToUInt32(tokens[1]);
                        osInfo.dwBuildNumber    = Convert.ToUInt32(tokens[2]);

                    }
                }
                catch (Exception e)
                {

                }
                // The non-English branch loads both separators through LoadResource; the English
                // branch loads the first one through LoadENUResource.
                if (Utils.ENU_LANG_ID != uiLangID)
                {
                    strMajorMinorBuildNumber = strOsVersion         + Utils.LoadResource("SingleSpace") + strOsInformation +
                                               Utils.LoadResource("SingleSpace") + "("      + osInfo.dwMajorVersion + "." +
                                               osInfo.dwMinorVersion + "."       + osInfo.dwBuildNumber + ")";
                }
                else
                {
                    strMajorMinorBuildNumber = strOsVersion               + Utils.LoadENUResource("SingleSpace") + strOsInformation +
                                               Utils.LoadResource("SingleSpace") + "(" + osInfo.dwMajorVersion     + "."          +
                                               osInfo.dwMinorVersion    + "."         + osInfo.dwBuildNumber     + ")";
                }
            }
            catch (Exception e)
            {

            }

            return strMajorMinorBuildNumber;
        }

        /// <summary>
        /// Both enterprise values share one string. OS_EDITION_UNKNOWN and any unlisted value give
        /// an empty string.
        /// </summary>
        private static string GetOsEdition(_CUI_OS_EDITION edition, uint uiLangID)
        {
            string strOsInformation = string.Empty;

            switch (edition)
            {
                case _CUI_OS_EDITION.OS_EDITION_ENTERPRISE:
                case _CUI_OS_EDITION.OS_EDITION_WIN10_ENTERPRISE:
                    strOsInformation = LoadString("EnterpriseEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_HOME_BASIC:
                    strOsInformation = LoadString("HomeBasicEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_HOME_PREMIUM:
                    strOsInformation = LoadString("HomePremiumEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_PRO:
                    strOsInformation = LoadString("ProEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_PROFESSIONAL:
                    strOsInformation = LoadString("ProfessionalEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_DATACENTER:
                    strOsInformation = LoadString("DatacenterEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_ESSENTIALS:
                    strOsInformation = LoadString("EssentialsEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_FOUNDATION:
                    strOsInformation = LoadString("FoundationEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_CLUSTER_SERVER:
                    strOsInformation = LoadString("ClusterServerEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_SERVER_IA:
                    strOsInformation = LoadString("EnterpriseEditionforIA", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_STANDARD:
                    strOsInformation = LoadString("StandardEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_SMALLBUSINESS_SERVER:
                    strOsInformation = LoadString("SmallBusinessServer", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_SMALLBUSINESS_SERVER_PREMIUM:
                    strOsInformation = LoadString("SmallBusinessServerPremiumEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WEB_SERVER:
                    strOsInformation = LoadString("WebServerEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_STARTER:
                    strOsInformation = LoadString("StarterEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_ULTIMATE:
                    strOsInformation = LoadString("UltimateEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_TABLET:
                    strOsInformation = LoadString("OSVersionTablet", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_SINGLE_LANGUAGE:
                    strOsInformation = LoadString("OSVersionSingleLanguage", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_HOME:
                    strOsInformation = LoadString("HomeEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_MOBILE:
                    strOsInformation = LoadString("MobileEdition", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_EDUCATION:
                    strOsInformation = LoadString("EducationEdition", uiLangID);

                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_WIN10_SINGLE_LANGUAGE_WIN10:
                    strOsInformation = LoadString("OSVersionSingleLanguageWin10", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_WIN10_HOME_COUNTRY_SPECIFIC:
                    strOsInformation = LoadString("HomeEditionCountrySpecific", uiLangID);
                    break;

                case _CUI_OS_EDITION.OS_EDITION_UNKNOWN:
                default:
                    strOsInformation = string.Empty;
                    break;
            }

            return strOsInformation;
        }

        /// <summary>
        /// Unlisted versions return null, which concatenates as empty in GetOsInformation.
        /// </summary>
        private static string GetOsVersion(_CUI_OS_VERSION version, uint uiLangID)
        {
            string osVersion = null;

            switch (version)
            {
                case _CUI_OS_VERSION.OS_VERSION_WIN10:
                    osVersion = LoadString("OSVersionWindows10", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WS2012R2:
                    osVersion = LoadString("OSVersionWindows2012R2", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WIN8_1:
                    osVersion = LoadString("OSVersionWindows8_1", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WS2012:
                    osVersion = LoadString("OSVersionWindows2012", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WIN8:
                    osVersion = LoadString("OSVersionWindows8", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WS2008R2:
                    osVersion = LoadString("OSVersionWindows2008R2", uiLangID);
                    break;

                case _CUI_OS_VERSION.OS_VERSION_WIN7:
                    osVersion = LoadString("OSVersionWindows7", uiLangID);
                    break;

                default:
                    break;
            }

            return osVersion;
        }

        /// <summary>
        /// A version that formats to "0" is treated as unset and replaced by strNotAvailable.
        /// </summary>
        private static string GetOEMDriverVersion()
        {
            string strOEMDriverVersion = strNotAvailable;
            try
            {
                strOEMDriverVersion = IgfxDH.DataHandler.OEMDriverVersion.ToString(CultureInfo.InvariantCulture);
                if (strOEMDriverVersion.Equals("0"))
                {
                    strOEMDriverVersion = strNotAvailable;
                }

            }
            catch (Exception e)
            {

            }

            return strOEMDriverVersion;
        }

        /// <summary>
        /// Reads the VBIOS version and records in bGOP_VBIOS whether it is a GOP image. A GOP image
        /// gives major.minor.build and anything else gives major.minor; for example, 1, 2 and build
        /// 3 give "1.2.3" or "1.2". An exception returns an empty string.
        /// </summary>
        private string GetVBIOSVersion()
        {
            CUIVBIOS VBIOSInfo = new CUIVBIOS();
            string strVBIOSVersion = strNotAvailable;
            try
            {

                // bGOP_VBIOS is updated on every call, so it reflects the latest query even though
                // only the version text is returned.
                uint retVal = IgfxDH.DataHandler.get_VBIOSVersion(ref VBIOSInfo);
                //Get the bGOP_VBIOS flag and store the user option and pass to 
                //UI everytime its refreshed
                bGOP_VBIOS = Convert.ToBoolean(VBIOSInfo.bGOP_VBIOS);

                if (!bGOP_VBIOS)
                {
                    strVBIOSVersion =
                        VBIOSInfo.ulMajorVersion.ToString(CultureInfo.InvariantCulture) + "." + VBIOSInfo.ulMinorVersion.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    strVBIOSVersion =
                        VBIOSInfo.ulMajorVersion.ToString(CultureInfo.InvariantCulture) + "." + VBIOSInfo.ulMinorVersion.ToString(CultureInfo.InvariantCulture) + "." + VBIOSInfo.ulBuildNum.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                strVBIOSVersion = "";
            }
            return strVBIOSVersion;
        }

        /// <summary>
        /// A zero major version means there is no Vulkan data and keeps strNotAvailable. Otherwise
        /// the result is major.minor.patch; for example, 1, 2, 3 gives "1.2.3".
        /// </summary>
        private string GetVulkanVersion(_CUI_VULKAN_VERSION cuiVulkanVersion)
        {
            string strVulkanVersion = strNotAvailable;
            try
            {
                if (cuiVulkanVersion.uMajor != 0)
                {
                    strVulkanVersion =  cuiVulkanVersion.uMajor.ToString(CultureInfo.InvariantCulture) + "."+
                                        cuiVulkanVersion.uMinor.ToString(CultureInfo.InvariantCulture) + "."+
                                        cuiVulkanVersion.uPatch.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                strVulkanVersion = "";
            }
            return strVulkanVersion;
        }
    };
}
