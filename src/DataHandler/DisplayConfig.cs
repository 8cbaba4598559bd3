/*
 * Wraps the display data handler calls made through IgfxDH.DataHandler to read and apply display
 * configurations, collage settings, device details and HDMI info frames, and turns the raw mode
 * enumeration into per-resolution lists the UI can query. Most static methods make one handler get
 * or set call inside a try block that discards exceptions, so on failure their ref arguments keep
 * what was passed in and result variables keep their defaults. SetConfig and UpdateSelectedConfig
 * first compare the candidate topology with the live one read through GetCurrentConfig.
 * GraphicsModes fills GraphicsModeList with SortedMode groups holding SortedModeDetails, ScanRate
 * and AspectOptions, which its Find and IsSupported methods then search. CCollageConfig holds
 * collage layout and bezel values and converts them to and from the COM collage struct.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using igfxDHNLib;

namespace GfxUI.DataHandler
{
    public class DisplayConfig
    {
        /// <summary>
        /// Compared with ScanRate.ULangId in ToString to choose the ENU format strings over the
        /// localized ones.
        /// </summary>
        private const uint LanguageCode_ENU = 1033;

        /// <summary>
        /// Collage capability bits tested against a device config's dwOperatingMode and used as
        /// keys into SupportedConfig.OpModeDeviceConfigMap; the LEFT bits map to the horizontal
        /// layout and the CENTER bits to the vertical one through the two masks below.
        /// </summary>
        private const uint OPMODE_CAPS_COLLAGE_LEFT_T1 = 0x0100;
        private const uint OPMODE_CAPS_COLLAGE_CENTER_T1 = 0x0200;
        private const uint OPMODE_CAPS_COLLAGE_LEFT_T2 = 0x0400;
        private const uint OPMODE_CAPS_COLLAGE_CENTER_T2 = 0x0800;
        /// <summary>
        /// Each mask joins the T1 and T2 bits of one kind, so either tier counts: the horizontal
        /// mask is 0x0500, and 0x0400 &amp; 0x0500 is nonzero, giving horizontal; the vertical mask
        /// is 0x0A00.
        /// </summary>
        private const uint OPMODE_CAPS_COLLAGE_HORZ_CONFIG_MASK = OPMODE_CAPS_COLLAGE_LEFT_T1 | OPMODE_CAPS_COLLAGE_LEFT_T2;
        private const uint OPMODE_CAPS_COLLAGE_VERT_CONFIG_MASK = OPMODE_CAPS_COLLAGE_CENTER_T1 | OPMODE_CAPS_COLLAGE_CENTER_T2;
        /// <summary>
        /// ANDed with the current path's wRotation in IsResolutionSwapRequired; any nonzero result
        /// makes that method return true.
        /// </summary>
        private const ushort CUI_ROTATION_MASK = 5;
        
        /// <summary>
        /// Fills currConfig from the handler; the status code is ignored and exceptions are
        /// discarded, so a caller that passes a new struct gets its default values back on failure.
        /// </summary>
        public static void GetCurrentConfig(ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS currConfig)
        {
            try
            {
                uint ret = IgfxDH.DataHandler.get_CurrentConfig(ref currConfig);
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Reads the live configuration and asks the handler whether its topology matches config's;
        /// only a return value of exactly 1 counts as the same, and any exception from the read or
        /// the comparison yields false.
        /// </summary>
        public static bool IsConfigTopologySameAsCurrentTopology(ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config)
        {
            bool isSame = false;
            try
            {
                //get current config
                igfxDHNLib.CUI_GET_CURRCONFIG_ARGS currConfigArgs = new igfxDHNLib.CUI_GET_CURRCONFIG_ARGS();
                GetCurrentConfig(ref currConfigArgs);
                isSame = (1 == IgfxDH.DataHandler.get_AreTopologiesSame(ref config.systemTopology, ref currConfigArgs.systemTopology));
            }
            catch (System.Exception e)
            {
            }

            return isSame;
        }

        /// <summary>
        /// Wraps a bare topology in an otherwise default args struct so the overload above can
        /// compare it; that overload reads only systemTopology from it.
        /// </summary>
        public static bool IsConfigTopologySameAsCurrentTopology(ref igfxDHNLib.CUI_TOPOLOGY topology)
        {
            igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config = new igfxDHNLib.CUI_GET_CURRCONFIG_ARGS();
            config.systemTopology = topology;

            return IsConfigTopologySameAsCurrentTopology(ref config);
        }

        /// <summary>
        /// The answer is exactly the topology check: a mode list counts as available only when the
        /// config's topology matches the live one.
        /// </summary>
        public static bool IsModeListAvailableForConfig(ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config)
        {
            if (false == IsConfigTopologySameAsCurrentTopology(ref config))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a raw mode type value to an OPMODE through the handler; returns the zero OPMODE
        /// when the call throws.
        /// </summary>
        public static igfxDHNLib.OPMODE OpmodeFromModeType(uint dwOpmode)
        {
            igfxDHNLib.OPMODE opMode = (igfxDHNLib.OPMODE)0;

            try
            {
                opMode = IgfxDH.DataHandler.get_OpmodeFromModeType((igfxDHNLib.OPMODE_TYPE)dwOpmode);
            }
            catch (System.Exception e)
            {
            }
            return opMode;
        }

        /// <summary>
        /// Asks the handler for the mode type matching an opmode, display count and collage type;
        /// falls back to the zero mode type on exception.
        /// </summary>
        public static igfxDHNLib.OPMODE_TYPE ModeTypeFromOpmode(igfxDHNLib.OPMODE opmode, uint numOfDisplays, igfxDHNLib.CUI_COLLAGE_TYPE collageType)
        {
            igfxDHNLib.OPMODE_TYPE opModeType = (igfxDHNLib.OPMODE_TYPE)0;

            try
            {
                opModeType = IgfxDH.DataHandler.get_ModeTypeFromOpmode(opmode, numOfDisplays, collageType);
            }
            catch (System.Exception e)
            {
            }
            return opModeType;
        }

        /// <summary>
        /// Maps a mode type to the number of displays it involves, e.g. CUI_HDCLONE_MODE gives 2
        /// and CUI_CLONE_FILL_LVDS_MODE gives 3. Types not listed fall through the switch and
        /// return 0.
        /// </summary>
        public static uint NumberOfDisplaysFromOpmodeType(igfxDHNLib.OPMODE_TYPE modeType)
        {
            uint noOfDisplays = 0;
            switch (modeType)
            {
                case igfxDHNLib.OPMODE_TYPE.CUI_STD_MODE:
                    noOfDisplays = 1;
                    break;
                case igfxDHNLib.OPMODE_TYPE.CUI_SDVO_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_HDCLONE_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_CLONE_FCLIP_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_SDVO_LVDS_FCLONE_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_FILL_LVDS_FCLONE_MODE:
                    noOfDisplays = 2;
                    break;
                case igfxDHNLib.OPMODE_TYPE.CUI_CLONE_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_DEEPCLONE_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_CLONE_FILL_LVDS_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_CLONE_FILL_SDVO_MODE:
                    noOfDisplays = 3;
                    break;
                case igfxDHNLib.OPMODE_TYPE.CUI_CLONE_FILL_SDVO_FILL_LVDS_MODE:
                case igfxDHNLib.OPMODE_TYPE.CUI_FILL_SDVO_FILL_LVDS_MODE:
                    noOfDisplays = 4;
                    break;
            }
            return noOfDisplays;
        }

        /// <summary>
        /// True only when the main page reports an inactive configuration selected and the selected
        /// profile name is non-empty and is neither the current settings nor a preset profile.
        /// There is no try block, so exceptions from the page or profile calls reach the caller.
        /// </summary>
        public static bool IsInactiveConfigProfileShownInWinT()
        {
            if (Utils.DisplayMainPageInstance().IsInactiveConfigurationSelectedInWinT())
            {
                string profileName = Utils.DisplayMainPageInstance().GetCurrentSelectedDisplayProfileName();
                if (string.Empty != profileName && !ProfileUtils.IsCurrentSettings(profileName) && !ProfileUtils.IsPresetProfile(profileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether SetConfig adds SDCUseTopologyOnly. All four tests must hold: not forced,
        /// topology differs from the live one, no inactive user profile shown, and the opmode is
        /// not collage. Because &amp;&amp; short-circuits, forceConfig true returns false without
        /// reading the live config.
        /// </summary>
        public static bool IsUseTopologyOnlyFlag(ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config, bool forceConfig)
        {
            bool isUseTopologyOnly = false;
            //If collage mode, dont set flag.
            if (!forceConfig && !IsConfigTopologySameAsCurrentTopology(ref config) && !IsInactiveConfigProfileShownInWinT() && !Utils.IsCollageMode(config.systemTopology.dwOpMode))
            {
                isUseTopologyOnly = true;
            }
            return isUseTopologyOnly; 
        }

        /// <summary>
        /// Flag bit ORed into the word passed to set_CurrentConfig when IsUseTopologyOnlyFlag
        /// returns true; it is a public static field, so other code can change the value sent.
        /// </summary>
        public static uint SDCUseTopologyOnly = 0x00000010;
        /// <summary>
        /// Applies config through the handler after choosing the flag word, which is either 0 or
        /// SDCUseTopologyOnly. forceConfig defaults to false, so a plain call asks for
        /// topology-only whenever the topology changes outside collage mode. Exceptions from the
        /// flag check or the set call are discarded.
        /// </summary>
        public static void SetConfig(ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS config, bool forceConfig = false)
        {
            try
            {
                uint setDisplayConfigFlags = 0;
                //If collage mode, dont set flag.
                if (IsUseTopologyOnlyFlag(ref config, forceConfig))
                {
                    setDisplayConfigFlags |= SDCUseTopologyOnly;
                }
                IgfxDH.DataHandler.set_CurrentConfig(ref config, setDisplayConfigFlags);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Fills the caller's available-displays struct; the status code is ignored and exceptions
        /// are discarded.
        /// </summary>
        public static void GetAvailableDevices(ref igfxDHNLib.CUI_AVAILABLE_DISPLAYS availbleDisplays)
        {
            try
            {
                uint ret = IgfxDH.DataHandler.get_AvailableDisplays(ref availbleDisplays);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Reads the unsupported-configuration data and replaces config with a new wrapper built
        /// from it. If either step throws, config keeps whatever reference the caller passed.
        /// </summary>
        public static void GetSupportedConfig(ref GfxUI.Display.SupportedConfigWrapper config)
        {
            try
            {
                igfxDHNLib.CUI_UNSUPPORTED_CONFIG configArgs = new igfxDHNLib.CUI_UNSUPPORTED_CONFIG();
                uint ret = IgfxDH.DataHandler.get_UnSupportedConfig(ref configArgs);
                config = new GfxUI.Display.SupportedConfigWrapper(ref configArgs);
            }
            catch (System.Exception e)
            {
            }
            return ;

        }

        /// <summary>
        /// Pushes a selection index and mask to the handler, but only for a config whose topology
        /// matches the live one; otherwise it returns without calling.
        /// </summary>
        public static void UpdateSelectedConfig(uint selectedIndex, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selectedConfig, uint dwConfigMask)
        {
            if (!IsConfigTopologySameAsCurrentTopology(ref selectedConfig))
            {
                return;
            }
            try
            {
                IgfxDH.DataHandler.set_UpdateSelectedConfig(selectedIndex, ref selectedConfig, dwConfigMask);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// A device config matches when the selection is in collage mode, the device config carries
        /// any collage capability bit, and each path's target id equals the DispDev entry at the
        /// same position. Order matters: the same ids in another order fail. With zero paths the
        /// loop does not run and the result stays true.
        /// </summary>
        public static bool IsRequestedConfig(igfxDHNLib.CUI_DEVICE_CONFIG devCfg, igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selConfig)
        {
            bool requestedConfig = ((Utils.IsCollageMode(selConfig.systemTopology.dwOpMode))
                                && ((devCfg.dwOperatingMode & (OPMODE_CAPS_COLLAGE_CENTER_T1 | OPMODE_CAPS_COLLAGE_CENTER_T2 | OPMODE_CAPS_COLLAGE_LEFT_T1 | OPMODE_CAPS_COLLAGE_LEFT_T2)) != 0));    //Collage Config

            if (requestedConfig)
            {
                // DispDev is indexed by path position, so it must have at least dwNumOfPaths
                // entries.
                for (int i = 0; i < selConfig.systemTopology.dwNumOfPaths; i++)
                {
                    if (selConfig.systemTopology.pathInfo[i].dwTargetId != devCfg.DispDev[i])
                    {
                        requestedConfig = false;
                        break;
                    }
                }
            }
            return requestedConfig;

        }

        /// <summary>
        /// Builds a mask of collage layouts available for the selection. For each of the four
        /// collage bits present in the supported-config map, any device config matching the
        /// selection adds HORIZTONTAL for a LEFT bit or VERTICAL for a CENTER bit; e.g. matches
        /// under LEFT_T2 and CENTER_T1 give both flags. Returns 0 when there is no main page
        /// instance or nothing matches.
        /// </summary>
        public static uint GetSupportedCollageModes(igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selConfig)
        {
            uint supportedCollageModes = 0;

            if (null != Utils.DisplayMainPageInstance())
            {
                List<uint> AllCollageConfigs = new List<uint>();
                //horz config
                AllCollageConfigs.Add(OPMODE_CAPS_COLLAGE_LEFT_T1);
                AllCollageConfigs.Add(OPMODE_CAPS_COLLAGE_LEFT_T2);
                //Vert config
                AllCollageConfigs.Add(OPMODE_CAPS_COLLAGE_CENTER_T1);
                AllCollageConfigs.Add(OPMODE_CAPS_COLLAGE_CENTER_T2);

                // Only bits present as keys in the map are visited; since the result is an OR, the
                // order of the four bits does not change it.
                foreach (uint opmode in AllCollageConfigs)
                {
                    if (Utils.DisplayMainPageInstance().SupportedConfig.OpModeDeviceConfigMap.ContainsKey(opmode))
                    {
                        List<igfxDHNLib.CUI_DEVICE_CONFIG> deviceConfigs = Utils.DisplayMainPageInstance().SupportedConfig.OpModeDeviceConfigMap[opmode];
                        foreach (igfxDHNLib.CUI_DEVICE_CONFIG deviceConfig in deviceConfigs)
                        {
                            if (IsRequestedConfig(deviceConfig, selConfig))
                            {

                                // Each bit belongs to exactly one mask, so one opmode adds one
                                // layout flag; repeated matches set the same bit again.
                                if ((opmode & OPMODE_CAPS_COLLAGE_HORZ_CONFIG_MASK) != 0)
                                {
                                    supportedCollageModes |= (uint)DisplayUtils.AllowedCollageLayout.HORIZTONTAL;
                                }

                                if ((opmode & OPMODE_CAPS_COLLAGE_VERT_CONFIG_MASK) != 0)
                                {
                                    supportedCollageModes |= (uint)DisplayUtils.AllowedCollageLayout.VERTICAL;
                                }

                            }
                        }
                    }
                }
            }

            return supportedCollageModes;
        }

        /// <summary>
        /// Fills deviceInfo for devID; the status code is ignored and exceptions are discarded.
        /// </summary>
        public static void GetDeviceInfo(uint devID, ref igfxDHNLib._CUI_DEVICE_INFO deviceInfo)
        {
            try
            {
                uint ret = IgfxDH.DataHandler.get_DeviceInfo(devID, ref deviceInfo);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Writes width and height only when EDID data for devID is found; otherwise, or on
        /// exception, both keep the caller's values.
        /// </summary>
        public static void GetDeviceDimensions(uint devID, ref Double width, ref Double height)
        {
            try
            {
                CInformation cInformation = new CInformation();
                bool IsDisplayData = false;
                // GetEdidInfo reports through IsDisplayData whether data came back; GetDisplaySize
                // runs only in that case.
                cInformation.EdidData = cInformation.GetEdidInfo(devID, ref IsDisplayData);
                if (IsDisplayData == true)
                {
                    cInformation.GetDisplaySize(cInformation.EdidData, ref width, ref height);
                }
            }
            catch (System.Exception e)
            {
            }

        }


        /// <summary>
        /// Reads the collage enable word; any nonzero dwEnableCollage gives true. On exception the
        /// caller's bool is left unchanged.
        /// </summary>
        public static void GetCollageEnableStatus(ref bool bcollageEnableStatus)
        {
            igfxDHNLib.CUI_ENABLE_COLLAGE pStatus = new igfxDHNLib.CUI_ENABLE_COLLAGE();

            try
            {
                uint ret = IgfxDH.DataHandler.get_CollageStatus(ref pStatus);
                bcollageEnableStatus = Convert.ToBoolean(pStatus.dwEnableCollage);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Writes 1 for true and 0 for false into dwEnableCollage and sends it with flag word 0;
        /// the ref parameter is only read.
        /// </summary>
        public static void SetCollageEnableStatus(ref bool bcollageEnableStatus)
        {
            igfxDHNLib.CUI_ENABLE_COLLAGE pStatus = new igfxDHNLib.CUI_ENABLE_COLLAGE();

            try
            {
                pStatus.dwEnableCollage = Convert.ToUInt32(bcollageEnableStatus);
                IgfxDH.DataHandler.set_CollageStatus(ref pStatus, 0);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Sets the operation field to COLLAGE_OPERATION_GET before the read, overwriting whatever
        /// the caller put there; the handler then fills collageConfig.
        /// </summary>
        public static void GetCollageConfiguration(ref igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {

            try
            {
                collageConfig.dwCollageOp = (uint)Utils.COLLAGE_OPERATION_GET;
                uint ret = IgfxDH.DataHandler.get_CollageConfiguration(ref collageConfig);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Sets dwCollageOp to COLLAGE_OPERATION_VALIDATE and submits the struct through the same
        /// setter SetCollageConfiguration uses, so only the operation field distinguishes the two
        /// calls.
        /// </summary>
        public static void ValidateCollageConfiguration(ref igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            try
            {
                collageConfig.dwCollageOp = (uint)Utils.COLLAGE_OPERATION_VALIDATE;
                IgfxDH.DataHandler.set_CollageConfiguration(ref collageConfig, 0);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Unlike the Get and Validate wrappers, leaves dwCollageOp as the caller set it.
        /// </summary>
        public static void SetCollageConfiguration(ref igfxDHNLib._CUI_COLLAGE_CONFIGURATION collageConfig)
        {
            try
            {
                IgfxDH.DataHandler.set_CollageConfiguration(ref collageConfig, 0);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Fills displayInfo for devID; the status code is ignored and exceptions are discarded.
        /// </summary>
        public static void GetDisplayInfo(uint devID, ref igfxDHNLib.CUI_DISPLAY_INFO displayInfo)
        {

            try
            {
                uint ret = IgfxDH.DataHandler.get_DisplayInfo(devID, ref displayInfo);
            }
            catch (System.Exception e)
            {
            }

        }

        /// <summary>
        /// Sets pVal true only when the handler property reads exactly 1. There is no try block, so
        /// handler exceptions reach the caller.
        /// </summary>
        public static void ForceDetectDisplay(ref bool pVal)
        {
            pVal = ((IgfxDH.DataHandler.ForceDetectDisplay == 1) ? (true) : (false));
        }

        /// <summary>
        /// Any nonzero handler result counts as portrait; like ForceDetectDisplay it lets
        /// exceptions propagate.
        /// </summary>
        public static bool IsPotraitPanel(uint deviceId)
        {
            bool isPotraitPanel = false ;
            isPotraitPanel = (IgfxDH.DataHandler.get_IsPotraitPanel(deviceId) == 0) ? (false) :(true);
            return isPotraitPanel;
        }

        /// <summary>
        /// Finds where the chosen display sits in the live config and reports whether that path's
        /// rotation shares a bit with CUI_ROTATION_MASK. Outside clone and collage the lookup uses
        /// the target at deviceIndex; in clone or collage it uses path 0's target. Example: a
        /// non-clone selection whose target is absent from the live config gives -1, so the result
        /// is false without reading any rotation.
        /// </summary>
        public static bool IsResolutionSwapRequired(int deviceIndex, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selectedConfig, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS currentConfig)
        {
            int devIndexInCurrConfg = -1;

            if (false == Utils.IsCloneOrCollageMode(selectedConfig.systemTopology.dwOpMode))
            {
                devIndexInCurrConfg = Utils.GetDisplayIndexInCurrentConfig(selectedConfig.systemTopology.pathInfo[deviceIndex].dwTargetId, currentConfig);
            }
            else
            {
                devIndexInCurrConfg = Utils.GetDisplayIndexInCurrentConfig(selectedConfig.systemTopology.pathInfo[0].dwTargetId, currentConfig);
            }

            // Clone overrides the lookup even when it returned -1, so clone mode always reads path
            // 0 of the current config.
            if (Utils.IsCloneMode(selectedConfig.systemTopology.dwOpMode))
            {
                devIndexInCurrConfg = 0;
            }

            // The -1 test comes first so the && skips indexing pathInfo with -1.
            return (-1 != devIndexInCurrConfg) && (0 != (CUI_ROTATION_MASK & currentConfig.systemTopology.pathInfo[devIndexInCurrConfg].modeInfo.wRotation));

        }


        /// <summary>
        /// Class to get available graphics modes
        /// </summary>
        public class GraphicsModes
        {

            /// <summary>
            /// Optimal mode from the last enumeration, copied field by field;
            /// CreateGraphicsModeListFromConfig instead replaces it with the path's current mode.
            /// </summary>
            public igfxDHNLib.CUI_MODE_INFO OptimalModeData;
            /// <summary>
            /// dwFlags from the last enumeration; CreateGraphicsModeListFromConfig does not set it.
            /// </summary>
            public uint flags;

            /// <summary>
            /// Enumerates modes for the path at deviceIndex, groups consecutive entries of equal
            /// resolution into SortedMode objects in GraphicsModeList, then sorts by width then
            /// height, or by height then width when IsResolutionSwapRequired reports the live path
            /// rotated. Returns false only when an exception occurs, and GraphicsModeList may then
            /// hold a partial result.
            /// </summary>
            public bool GetGraphicsModeList(int deviceIndex, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selectedConfig)
            {
                bool retVal = true;
                SortedMode tempMode;
                try
                {
                    igfxDHNLib.CUI_MODE_ENUM_ARGS modeEnumArgs = new igfxDHNLib.CUI_MODE_ENUM_ARGS();
                    //Get all modes from Display Handler
                    IgfxDH.DataHandler.get_GraphicsModeList(ref modeEnumArgs, selectedConfig.systemTopology.pathInfo[deviceIndex].dwTargetId, ref selectedConfig.systemTopology);

                    // The live config is read here and used only for the swap check after
                    // grouping.
                    CUI_GET_CURRCONFIG_ARGS currentArgs = new CUI_GET_CURRCONFIG_ARGS();
                    DisplayConfig.GetCurrentConfig(ref currentArgs);

                    IgfxDH.DataHandler.get_bezelValues(ref selectedConfig); // TO reload bezel values based on display config after Mode change call

                    // Only the listed fields of the optimal mode are copied; other members of
                    // OptimalModeData keep their earlier values.
                    OptimalModeData.wSourceX = modeEnumArgs.optimalMode.wSourceX;
                    OptimalModeData.wSourceY = modeEnumArgs.optimalMode.wSourceY;
                    OptimalModeData.wRefreshRate = modeEnumArgs.optimalMode.wRefreshRate;
                    OptimalModeData.bIsProgressive = modeEnumArgs.optimalMode.bIsProgressive;
                    OptimalModeData.wColorBPP = modeEnumArgs.optimalMode.wColorBPP;
                    OptimalModeData.wRotation = modeEnumArgs.optimalMode.wRotation;
                    OptimalModeData.systemCompensation.stCurrentCompensation.wCompensation = modeEnumArgs.optimalMode.systemCompensation.stCurrentCompensation.wCompensation;
                    OptimalModeData.systemCompensation.stCurrentCompensation.wCustomX = modeEnumArgs.optimalMode.systemCompensation.stCurrentCompensation.wCustomX;
                    OptimalModeData.systemCompensation.stCurrentCompensation.wCustomY = modeEnumArgs.optimalMode.systemCompensation.stCurrentCompensation.wCustomY;
                    flags = modeEnumArgs.dwFlags;
                    // Cleared before grouping, so the list reflects only this enumeration.
                    GraphicsModeList.Clear();

                    //Group modes by resolution
                    tempMode = new SortedMode();
                    // Grouping relies on equal resolutions arriving next to each other. Example:
                    // 1024x768@60, 1024x768@75, 800x600@60 yields a 1024x768 group with 60 and 75
                    // Hz and an 800x600 group. When the resolution changes and a group of the
                    // closing resolution already exists, the open group's details are cleared and
                    // not merged into that group.
                    for (int loopCount = 0; loopCount < modeEnumArgs.dwNumOfModes; loopCount++)
                    {
                        if (loopCount != 0)
                        {
                            if (tempMode.U16HzRes != modeEnumArgs.modeInfo[loopCount].wSourceX || tempMode.U16VtRes != modeEnumArgs.modeInfo[loopCount].wSourceY)
                            {
                                // Contains goes through the typed SortedMode.Equals, so it matches
                                // by width and height, not by object.
                                if (GraphicsModeList.Contains(tempMode) == false)
                                {
                                    // A fresh object is started because the added one now lives in
                                    // the list and must not be changed.
                                    GraphicsModeList.Add(tempMode);
                                    tempMode = new SortedMode();
                                    tempMode.U16HzRes = modeEnumArgs.modeInfo[loopCount].wSourceX;
                                    tempMode.U16VtRes = modeEnumArgs.modeInfo[loopCount].wSourceY;
                                }
                                else// - Reset the ModeInfo list ,if mode already exists
                                {
                                    // The object being reused had not been added yet, so clearing
                                    // it leaves the existing group in the list untouched.
                                    tempMode.ModeInfo.Clear();
                                    tempMode.U16HzRes = modeEnumArgs.modeInfo[loopCount].wSourceX;
                                    tempMode.U16VtRes = modeEnumArgs.modeInfo[loopCount].wSourceY;
                                }
                            }
                        }
                        else
                        {
                            tempMode = new SortedMode();
                            tempMode.U16HzRes = modeEnumArgs.modeInfo[loopCount].wSourceX;
                            tempMode.U16VtRes = modeEnumArgs.modeInfo[loopCount].wSourceY;
                        }
                        // One details record per enumerated mode, holding refresh rate, scan
                        // order, depth, and supported and preferred compensation.
                        SortedModeDetails sortedModeDetails = new SortedModeDetails();
                        sortedModeDetails.SupportedRefreshRate.U16RefreshRate = Convert.ToUInt16(modeEnumArgs.modeInfo[loopCount].wRefreshRate);
                        // Only CUI_INTERLACED_SCANLINE counts as interlaced; any other scan order
                        // value is stored as progressive.
                        if (igfxDHNLib._CUI_SCAN_LINE_ORDER.CUI_INTERLACED_SCANLINE == modeEnumArgs.modeInfo[loopCount].bIsProgressive)
                        {
                            sortedModeDetails.SupportedRefreshRate.IsInterlaced = true;
                            sortedModeDetails.BIsInterlaced = true;
                        }
                        else
                        {
                            sortedModeDetails.SupportedRefreshRate.IsInterlaced = false;
                            sortedModeDetails.BIsInterlaced = false;
                        }
                        // Stored as reported; IsBPPSupported treats this value as a bit mask.
                        sortedModeDetails.U16PixelDepth = modeEnumArgs.modeInfo[loopCount].wColorBPP;
                        sortedModeDetails.SupportedAspectOptions.U16Compensation = modeEnumArgs.modeInfo[loopCount].systemCompensation.stCompensationCaps.wCompensation;
                        sortedModeDetails.SupportedAspectOptions.U16CustomX = modeEnumArgs.modeInfo[loopCount].systemCompensation.stCompensationCaps.wCustomX;
                        sortedModeDetails.SupportedAspectOptions.U16CustomY = modeEnumArgs.modeInfo[loopCount].systemCompensation.stCompensationCaps.wCustomY;
                        sortedModeDetails.PreferredAspectOptions.U16Compensation = modeEnumArgs.modeInfo[loopCount].stPreferredCompensation.wCompensation;
                        sortedModeDetails.PreferredAspectOptions.U16CustomX = modeEnumArgs.modeInfo[loopCount].stPreferredCompensation.wCustomX;
                        sortedModeDetails.PreferredAspectOptions.U16CustomY = modeEnumArgs.modeInfo[loopCount].stPreferredCompensation.wCustomY;
                        tempMode.ModeInfo.Add(sortedModeDetails);
                    }
                    // The last open group is added without the Contains check. With zero modes the
                    // loop never runs and the list ends up holding one empty 0x0 group.
                    GraphicsModeList.Add(tempMode);

                    // Both comparers sort ascending. Example with 1280x720 and 1024x768: the
                    // standard order puts 1024x768 first by width, while the swapped order puts
                    // 1280x720 first because its height 720 is below 768.
                    if (DisplayConfig.IsResolutionSwapRequired(deviceIndex, ref selectedConfig, ref currentArgs)) //Do Hz-Vt resolution sorting if swap required
                    {
                        //use sort method to sort the collection
                        GraphicsModeList.Sort(
                            delegate(SortedMode mode1, SortedMode mode2)
                            {

                                if (mode1.U16VtRes != mode2.U16VtRes)  //Check Vt Res different 
                                {
                                    return mode1.U16VtRes.CompareTo(mode2.U16VtRes);  //Sort based on the Height Value
                                }
                                return mode1.U16HzRes.CompareTo(mode2.U16HzRes);  //Sort based on the Width value
                            }
                            );
                    }
                    else  //Standard Hz-Vt resolution sorting
                    {
                        //use sort method to sort the collection
                        GraphicsModeList.Sort(
                            delegate(SortedMode mode1, SortedMode mode2)
                            {

                                if (mode1.U16HzRes != mode2.U16HzRes)  //Check Hz Res different 
                                {
                                    return mode1.U16HzRes.CompareTo(mode2.U16HzRes);  //Sort based on the Width value
                                }
                                return mode1.U16VtRes.CompareTo(mode2.U16VtRes);  //Sort based on the Height Value
                            }
                            );
                    }

                }
                catch (System.Exception e)
                {
                    retVal = false;
                }
                return retVal;

            }

            /// <summary>
            /// Builds a one-entry mode list holding only the path's current mode, with no
            /// enumeration. The depth goes through PixelDepthToBitMask so IsBPPSupported can test
            /// it like enumerated masks: 32 becomes 8. Always returns true, and aspect options keep
            /// their defaults.
            /// </summary>
            public bool CreateGraphicsModeListFromConfig(int deviceIndex, ref igfxDHNLib.CUI_GET_CURRCONFIG_ARGS selectedConfig)
            {
                bool retVal = true;
                SortedMode tempMode;

                tempMode = new SortedMode(selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo.wSourceX, selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo.wSourceY);
                SortedModeDetails sortedModeDetails = new SortedModeDetails();
                // Any scan order other than CUI_PROGRESSIVE_SCANLINE is marked interlaced here.
                sortedModeDetails.BIsInterlaced = (selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo.bIsProgressive == _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE_SCANLINE) ? false : true;
                // Replaces the ScanRate made by the SortedModeDetails constructor; each such
                // construction reloads the shared format strings.
                sortedModeDetails.SupportedRefreshRate = new ScanRate();
                sortedModeDetails.SupportedRefreshRate.U16RefreshRate = selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo.wRefreshRate;
                sortedModeDetails.U16PixelDepth = PixelDepthToBitMask(selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo.wColorBPP);
                tempMode.ModeInfo = new List<SortedModeDetails>();
                tempMode.ModeInfo.Add(sortedModeDetails);

                GraphicsModeList.Clear();
                GraphicsModeList.Add(tempMode);

                OptimalModeData = default(igfxDHNLib.CUI_MODE_INFO);
                OptimalModeData = selectedConfig.systemTopology.pathInfo[deviceIndex].modeInfo;

                return retVal;

            }
            /// <summary>
            /// Function to find a specific graphics mode
            /// </summary>
            public SortedMode FindXYResolution(ushort xRes, ushort yres)
            {
                // Returns the first group with exactly this width and height, or null; unlike
                // FindXYResolutionIndex it does not accept the swapped orientation.
                SortedMode foundMode = null;
                try
                {
                    foreach (SortedMode item in GraphicsModeList)
                    {
                        if (xRes == item.U16HzRes && yres == item.U16VtRes)
                        {
                            foundMode = item;
                            break;
                        }
                    }
                }
                catch (System.Exception e)
                {

                }
                return foundMode;
            }

            /// <summary>
            /// Returns the position of the first group matching xRes by yres or the swapped yres by
            /// xRes, or -1. Example: with only 1080x1920 in the list, a query for 1920x1080 returns
            /// that group's index. The index holds only until GraphicsModeList is cleared or sorted
            /// again.
            /// </summary>
            public int FindXYResolutionIndex(ushort xRes, ushort yres)
            {
                int index = -1;
                int count = 0;
                try
                {
                    foreach (SortedMode item in GraphicsModeList)
                    {
                        if (xRes == item.U16HzRes && yres == item.U16VtRes)
                        {
                            index = count ;
                            break;
                        }
                        // Checked per item right after the exact test, so an earlier rotated match
                        // wins over a later exact one.
                        if (yres == item.U16HzRes && xRes == item.U16VtRes)
                        {
                            index = count;
                            break;
                        }
                        count++;
                    }
                }
                catch (System.Exception e)
                {

                }
                return index;
            }

            /// <summary>
            /// True when a group exists in either orientation of the resolution.
            /// </summary>
            public bool IsResolutionSupported(ushort hzRes, ushort vtRes)
            {
                return !(-1 == FindXYResolutionIndex(hzRes, vtRes));
            }

            /// <summary>
            /// Function to check if a specific Refresh rate is available for a given Resolution
            /// </summary>
            public bool IsRefreshRateSupported(ushort refreshRate, ushort hzResolution, ushort vtResolution, bool interlaced)
            {
                // Only the first group found is searched, and both rate and interlace flag must
                // match.
                int index = this.FindXYResolutionIndex(hzResolution, vtResolution);

                if (-1 == index)
                {
                    return false;
                }

                for (int count = 0; count < GraphicsModeList[index].ModeInfo.Count; count++)
                {
                    if (GraphicsModeList[index].ModeInfo[count].SupportedRefreshRate.U16RefreshRate == refreshRate &&
                        GraphicsModeList[index].ModeInfo[count].SupportedRefreshRate.IsInterlaced == interlaced)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Function to check if a specific Pixel depth is available for given Resolution and RefreshRate
            /// </summary>
            public bool IsBPPSupported(ushort hzRes, ushort vtRes, ushort pixelDepth, ushort refreshRate, bool interlaceFlag)
            {
                int index = this.FindXYResolutionIndex(hzRes, vtRes);

                if (-1 == index)
                {
                    return false;
                }

                // Only the first details entry with the matching rate and scan order is checked
                // for depth; a later entry with the same rate is not considered.
                int refreshIndex = -1;

                for (int count = 0; count < GraphicsModeList[index].ModeInfo.Count; count++)
                {
                    if (GraphicsModeList[index].ModeInfo[count].SupportedRefreshRate.U16RefreshRate == refreshRate &&
                        GraphicsModeList[index].ModeInfo[count].SupportedRefreshRate.IsInterlaced == interlaceFlag)
                    {
                        refreshIndex = count;
                        break;
                    }
                }

                if (-1 == refreshIndex)
                {
                    return false;
                }

                // Example: pixelDepth 32 gives mask 8, so the mode supports it when the 8 bit is
                // set in its stored depth.
                return ((PixelDepthToBitMask(pixelDepth) & GraphicsModeList[index].ModeInfo[refreshIndex].U16PixelDepth) != 0);

            }

            /// <summary>
            /// Divides by four with a right shift: 8 becomes 2, 16 becomes 4, 32 becomes 8; the low
            /// two bits are dropped, so 33 also gives 8.
            /// </summary>
            private static UInt16 PixelDepthToBitMask(UInt16 pixelDepth)
            {
                return (UInt16)(pixelDepth >> 2);
            }

            /// <summary>
            /// Filled by GetGraphicsModeList or CreateGraphicsModeListFromConfig and searched by
            /// the Find and IsSupported methods; indices from FindXYResolutionIndex refer to it.
            /// </summary>
            public List<SortedMode> GraphicsModeList = new List<SortedMode>();

        }

        /// <summary>
        /// Sorted mode class
        /// </summary>
        public class SortedMode : IEquatable<SortedMode>
        {
            /// <summary>
            /// One entry per refresh, scan and depth combination at this resolution, appended
            /// during grouping.
            /// </summary>
            public List<SortedModeDetails> ModeInfo = new List<SortedModeDetails>();

            public SortedMode()
            {

            }
            public SortedMode(ushort u16HzResolution, ushort u16VtResolution)
            {
                this.U16HzRes = u16HzResolution;
                this.U16VtRes = u16VtResolution;
            }

            public ushort U16HzRes
            {
                get;
                set;
            }

            public ushort U16VtRes
            {
                get;
                set;
            }

            /// <summary>
            /// Resets to an empty 0x0 group; GetGraphicsModeList clears ModeInfo directly when it
            /// reuses an object.
            /// </summary>
            public void Clear()
            {
                U16HzRes = 0;
                U16VtRes = 0;
                ModeInfo.Clear();
            }

            /// <summary>
            /// Hash code and Equals(object) defer to object identity; the typed Equals below
            /// compares resolution, and List&lt;SortedMode&gt;.Contains uses that typed overload.
            /// </summary>
            public override int GetHashCode()
            {
               return  base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                SortedMode objMode = obj as SortedMode;
                if (objMode == null)
                {
                    return false;
                }
                return base.Equals(objMode);
            }

            /// <summary>
            /// Two groups are equal when width and height match; their ModeInfo lists are ignored.
            /// Null gives false.
            /// </summary>
            public bool Equals(SortedMode other)
            {
                if (null == other)
                {
                    return false;
                }
                if (U16HzRes.Equals(other.U16HzRes))
                {
                    return (U16VtRes.Equals(other.U16VtRes));
                }
                return false;
            }
            /// <summary>
            /// Function to compare sorted Modes
            /// Returns 0 - Equal,-ve - targetMode greater,+ve - Target mode smaller
            /// </summary>
            public int CompareTo(SortedMode targetMode)
            {
                // Orders by width, then height: (1024,768) against (1280,720) gives a negative
                // value. A null target returns 0, the same as equal.
                int comparedResolution = 0;
                if (null == targetMode)
                {
                    return comparedResolution;
                }
                if (U16HzRes == targetMode.U16HzRes)
                {
                    comparedResolution = U16VtRes.CompareTo(targetMode.U16VtRes);
                }
                else
                {
                    comparedResolution = U16HzRes.CompareTo(targetMode.U16HzRes);
                }
                return comparedResolution;
            }
        }

        /// <summary>
        /// Sorted extended mode class
        /// </summary>
        public class SortedModeDetails
        {
            /// <summary>
            /// Creates all three option objects so callers can set their fields directly; the
            /// ScanRate() used here reloads the shared localized format strings.
            /// </summary>
            public SortedModeDetails()
            {
                this.SupportedRefreshRate = new ScanRate();
                this.SupportedAspectOptions = new AspectOptions();
                this.PreferredAspectOptions = new AspectOptions();
            }
            public ScanRate SupportedRefreshRate;
            public AspectOptions SupportedAspectOptions;
            public AspectOptions PreferredAspectOptions;

            public bool BIsInterlaced
            {
                get;
                set;
            }
            public UInt16 U16PixelDepth
            {
                get;
                set;
            }
        }

        /// <summary>
        /// class to hold Scanrate info
        /// </summary>
        public class ScanRate
        {
            /// <summary>
            /// Format strings shared by every instance; the parameterless constructor reloads the
            /// localized set and the langId constructor reloads the ENU set each time one is built.
            /// </summary>
            static String _rrFormatString = string.Empty;
            static String _interFormatString = string.Empty;
            static String _progrFormatString = string.Empty;

            static String _rrFormatStringENU = string.Empty;
            static String _interFormatStringENU = string.Empty;
            static String _progrFormatStringENU = string.Empty;


            public UInt16 U16RefreshRate;
            /// <summary>
            /// 0 unless set by the langId constructor; ToString picks the ENU strings only when it
            /// equals LanguageCode_ENU.
            /// </summary>
            UInt32 ULangId;

            public bool IsInterlaced;

            /// <summary>
            /// Leaves the refresh rate at 0 and the interlace flag false; its effect beyond that is
            /// reloading the localized strings.
            /// </summary>
            public ScanRate()
            {
                ULangId = 0;
                RRFormatString = Utils.LoadResource("Hertz");
                InterFormatString = Utils.LoadResource("Interlaced");
                ProgrFormatString = Utils.LoadResource("Progressive");
                return;
            }

            /// <summary>
            /// Sets the language id and loads the ENU strings; the localized set keeps its last
            /// loaded values.
            /// </summary>
            public ScanRate(UInt32 langId)
            {
                ULangId = langId;
                RRFormatStringENU = Utils.LoadENUResource("Hertz");
                InterFormatStringENU = Utils.LoadENUResource("Interlaced");
                ProgrFormatStringENU = Utils.LoadENUResource("Progressive");
                return;
            }

            /// <summary>
            /// These two constructors load no strings and leave ULangId at 0, so their ToString
            /// output uses whatever localized format strings are already loaded.
            /// </summary>
            public ScanRate(ushort u16RR)
            {
                U16RefreshRate = u16RR;
                IsInterlaced = false;
            }

            public ScanRate(ushort u16RR, bool bInterlaced)
            {
                U16RefreshRate = u16RR;
                IsInterlaced = bInterlaced;
            }

            public void Clear()
            {
                U16RefreshRate = 0;
                IsInterlaced = false;
            }

            public static string RRFormatString
            {
                get
                {
                    return _rrFormatString;
                }
                set
                {
                    _rrFormatString = value;
                }
            }
            public static string InterFormatString
            {
                get
                {
                    return _interFormatString;
                }
                set
                {
                    _interFormatString = value;
                }
            }
            public static string ProgrFormatString
            {
                get
                {
                    return _progrFormatString;
                }
                set
                {
                    _progrFormatString = value;
                }
            }

            public static string RRFormatStringENU
            {
                get
                {
                    return _rrFormatStringENU;
                }
                set
                {
                    _rrFormatStringENU = value;
                }
            }
            public static string InterFormatStringENU
            {
                get
                {
                    return _interFormatStringENU;
                }
                set
                {
                    _interFormatStringENU = value;
                }
            }
            public static string ProgrFormatStringENU
            {
                get
                {
                    return _progrFormatStringENU;
                }
                set
                {
                    _progrFormatStringENU = value;
                }
            }

            /// <summary>
            /// Formats the rate and the interlaced or progressive word, passed as arguments 0 and
            /// 1, with the shared format string. Non-ENU instances use the localized set when its
            /// rate format is loaded; ENU instances use the ENU set. If the needed format is empty,
            /// only the number comes back, e.g. 60 gives "60".
            /// </summary>
            public override string ToString()
            {
                string scanStr = "";
                ushort dispRR = 0;


                dispRR = U16RefreshRate;

                // A non-ENU instance with no localized format falls to the last branch, not the
                // ENU one, because the second test also requires ENU.
                if (string.Empty != _rrFormatString && ULangId != LanguageCode_ENU)
                {

                    string p_ScanStr = "";
                    if (IsInterlaced)
                    {
                        p_ScanStr = _interFormatString;
                    }
                    else
                    {
                        p_ScanStr = _progrFormatString;
                    }
                    scanStr = String.Format(_rrFormatString, dispRR, p_ScanStr);
                }
                else if (string.Empty != _rrFormatStringENU && ULangId == LanguageCode_ENU)
                {
                    string p_ScanStr = "";
                    if (IsInterlaced)
                    {
                        p_ScanStr = _interFormatStringENU;
                    }
                    else
                    {
                        p_ScanStr = _progrFormatStringENU;
                    }
                    scanStr = String.Format(_rrFormatStringENU, dispRR, p_ScanStr);
                }
                else
                {
                    scanStr = dispRR.ToString();
                }


                return scanStr;

            }
        }



        /// <summary>
        /// class to hold Compensation args
        /// </summary>
        public class AspectOptions
        {
            /// <summary>
            /// Compensation value whose custom X and Y sizes also take part in comparisons.
            /// </summary>
            private const ushort CUI_COMP_CUSTOM = 8;

            /// <summary>
            /// Flags indicating Compensation setting
            /// CUI_COMP_CENTERED | CUI_COMP_CUSTOM | CUI_COMP_CENTERED_MAINTAIN_AR 
            /// </summary>
            public UInt16 U16Compensation { get; set; }
            public UInt16 U16CustomX { get; set; }
            public UInt16 U16CustomY { get; set; }

            /// <summary>
            /// Equal when compensation values match; only when the other's value is exactly
            /// CUI_COMP_CUSTOM are custom X and Y compared too. Example: both 8 with X 100 against
            /// 120 gives false, while both at any other equal value ignore X and Y.
            /// compareCompensation is dereferenced, so it must not be null.
            /// </summary>
            public bool CompareCompensationArgs(ref AspectOptions compareCompensation)
            {
                bool retVal = true;
                if (compareCompensation.U16Compensation != this.U16Compensation)
                {
                    retVal = false;
                }
                if (retVal && CUI_COMP_CUSTOM == compareCompensation.U16Compensation)
                {
                    if (compareCompensation.U16CustomX != this.U16CustomX)
                    {
                        retVal = false;
                    }
                    if (compareCompensation.U16CustomY != this.U16CustomY)
                    {
                        retVal = false;
                    }

                }
                return retVal;
            }

        }

        /// <summary>
        /// Reads and writes the HDMI AVI info frame, doing nothing for devices whose display type
        /// is not HDMI.
        /// </summary>
        public class AdvancedHDMISettings
        {
            /// <summary>
            /// Copies six fields from a fresh handler read into the caller's frame and stamps the
            /// device id. For a non-HDMI device the frame is returned untouched; on exception
            /// ErrorInfo.bErrorOccured is set to 1, and fields may already be partly copied.
            /// </summary>
            public static void GetAdvancedHDMISettings(uint deviceId, ref CUI_AVI_INFOFRAME aviInfoFrame)
            {
                try
                {
                    if (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_DISPLAY_TYPE_HDMI != IgfxDH.DataHandler.get_DisplayType(deviceId))
                    {
                        return;
                    }

                    igfxDHNLib.CUI_AVI_INFOFRAME CUI_AVIInfoFrame = new igfxDHNLib.CUI_AVI_INFOFRAME();
                    uint ret = IgfxDH.DataHandler.get_AVIInfoFrame(deviceId, ref CUI_AVIInfoFrame);

                    aviInfoFrame.dwDeviceID = deviceId;
                    aviInfoFrame.bITContent = CUI_AVIInfoFrame.bITContent;
                    aviInfoFrame.dwAspectRatio = CUI_AVIInfoFrame.dwAspectRatio;
                    aviInfoFrame.dwQuantRange = CUI_AVIInfoFrame.dwQuantRange;
                    aviInfoFrame.dwFlags = CUI_AVIInfoFrame.dwFlags;
                    aviInfoFrame.dwSupportedAspectRatios = CUI_AVIInfoFrame.dwSupportedAspectRatios;
                }
                catch (System.Exception e)
                {
                    aviInfoFrame.ErrorInfo.bErrorOccured = 1;
                }

            }

            /// <summary>
            /// Sends the frame with flag word 0 only when its dwDeviceID is an HDMI display;
            /// exceptions are discarded.
            /// </summary>
            public static void SetAdvancedHDMISettings(CUI_AVI_INFOFRAME aviInfoFrame)
            {

                try
                {
                    if (igfxDHNLib.CUI_DISPLAY_TYPE.CUI_DISPLAY_TYPE_HDMI != IgfxDH.DataHandler.get_DisplayType(aviInfoFrame.dwDeviceID))
                    {
                        return;
                    }
                    uint deviceId = aviInfoFrame.dwDeviceID;
                    IgfxDH.DataHandler.set_AVIInfoFrame(deviceId, ref aviInfoFrame, 0);
                }
                catch (System.Exception e)
                {
                }

            }
        }

        /// <summary>
        /// Class to hold collage config zone
        /// </summary>
        public class CCollageConfig
        {
            /// <summary>
            /// Class to hold Bezel values
            /// </summary>
            public class cBezelValues
            {
                /// <summary>
                /// Current bezel offsets and their maximums, all starting at 0; the Convert methods
                /// mirror them to and from the COM bezel entries.
                /// </summary>
                int _iBezelX = 0;
                int _iBezelY = 0;
                int _iMaxBezelX = 0;
                int _iMaxBezelY = 0;

                public int IBezelX
                {
                    get { return _iBezelX; }
                    set { _iBezelX = value; }
                }
                public int IBezelY
                {
                    get { return _iBezelY; }
                    set { _iBezelY = value; }
                }
                public int IMaxBezelX
                {
                    get { return _iMaxBezelX; }
                    set { _iMaxBezelX = value; }
                }
                public int IMaxBezelY
                {
                    get { return _iMaxBezelY; }
                    set { _iMaxBezelY = value; }
                }
            }
            /// <summary>
            /// Layout value compared with DisplayUtils.AllowedCollageLayout; IsUnknown reports 0 as
            /// unknown.
            /// </summary>
            uint _u32CollageLayout;
            bool _isEnableBezelCorrection;
            public uint U32CollageLayout
            {
                get { return _u32CollageLayout; }
                set { _u32CollageLayout = value; }
            }


            public bool IsEnableBezelCorrection
            {
                get { return _isEnableBezelCorrection; }
                set { _isEnableBezelCorrection = value; }
            }
            /// <summary>
            /// Always two entries, created in the constructor; the loops below run to
            /// DisplayUtils.MAX_COLLAGE_DIRECTION and go out of range if that exceeds 2.
            /// </summary>
            public cBezelValues[] BezelValues = new cBezelValues[2];

            public CCollageConfig()
            {
                for (uint i = 0; i < 2; i++)
                {
                    BezelValues[i] = new cBezelValues() as cBezelValues;
                }
            }

            /// <summary>
            /// Function to compare only layout of two collage config
            /// </summary>
            public bool CompareLayout(CCollageConfig cCfg)
            {
                // Reads cCfg's field directly, so cCfg must not be null.
                bool isMatch = true;
                if ((_u32CollageLayout != cCfg._u32CollageLayout))
                {
                    isMatch = false;
                }

                return isMatch;
            }

            /// <summary>
            /// Function to compare two collage configs
            /// </summary>
            public bool CompareConfig(CCollageConfig cCfg)
            {
                // Equal only when layout, bezel correction flag and each direction's bezel X and Y
                // match; maximum bezel values are not compared.
                bool isMatch = true;

                if ((cCfg.U32CollageLayout == U32CollageLayout) && (cCfg.IsEnableBezelCorrection == IsEnableBezelCorrection))
                {
                    for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                    {
                        if ((cCfg.BezelValues[i].IBezelX != BezelValues[i].IBezelX) || (cCfg.BezelValues[i].IBezelY != BezelValues[i].IBezelY))
                        {
                            isMatch = false;
                            break;
                        }
                    }
                }
                else
                {
                    isMatch = false;
                }

                return isMatch;
            }

            /// <summary>
            /// Function to copy all values of Collage Config
            /// </summary>
            public void Copy(ref CCollageConfig newCfg)
            {

                // Copies into newCfg's existing bezel objects rather than replacing them, so
                // newCfg must already hold constructed BezelValues.
                newCfg.U32CollageLayout = U32CollageLayout;
                newCfg.IsEnableBezelCorrection = IsEnableBezelCorrection;
                for (uint i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    newCfg.BezelValues[i].IBezelX = BezelValues[i].IBezelX;
                    newCfg.BezelValues[i].IBezelY = BezelValues[i].IBezelY;
                    newCfg.BezelValues[i].IMaxBezelX = BezelValues[i].IMaxBezelX;
                    newCfg.BezelValues[i].IMaxBezelY = BezelValues[i].IMaxBezelY;
                }
            }
            /// <summary>
            /// Convert to COM Collage config from .Net Collage config
            /// </summary>
            public void ConvertToComCollageConfig(ref igfxDHNLib.CUI_COLLAGE_CONFIG comCfg)
            {
                // Fills the COM struct's existing bezelValues array element by element, so it
                // needs at least MAX_COLLAGE_DIRECTION entries; true becomes 1 and false 0.
                comCfg.dwCollageLayout = (uint)U32CollageLayout;
                comCfg.dwEnableBezelCorrection = Convert.ToUInt32(IsEnableBezelCorrection);
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    comCfg.bezelValues[i].lBezelX = BezelValues[i].IBezelX;
                    comCfg.bezelValues[i].lBezelY = BezelValues[i].IBezelY;
                    comCfg.bezelValues[i].lMaxBezelX = BezelValues[i].IMaxBezelX;
                    comCfg.bezelValues[i].lMaxBezelY = BezelValues[i].IMaxBezelY;
                }

            }

            /// <summary>
            /// Convert from COM Collage config to .Net Collage Config with Collage op
            /// </summary>
            public void ConvertFromComCollageConfig(igfxDHNLib.CUI_COLLAGE_CONFIG comCfg)
            {
                // Inverse of ConvertToComCollageConfig: any nonzero dwEnableBezelCorrection gives
                // true.
                IsEnableBezelCorrection = Convert.ToBoolean(comCfg.dwEnableBezelCorrection);
                U32CollageLayout = comCfg.dwCollageLayout;
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    BezelValues[i].IBezelX = comCfg.bezelValues[i].lBezelX;
                    BezelValues[i].IBezelY = comCfg.bezelValues[i].lBezelY;
                    BezelValues[i].IMaxBezelX = comCfg.bezelValues[i].lMaxBezelX;
                    BezelValues[i].IMaxBezelY = comCfg.bezelValues[i].lMaxBezelY;
                }
            }

            /// <summary>
            /// Function to copy only bezel values
            /// </summary>
            public void CopyBezelValues(ref cBezelValues[] newBezelValues)
            {
                // Writes into the caller's existing elements; the array reference itself is not
                // replaced.
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    newBezelValues[i].IBezelX = BezelValues[i].IBezelX;
                    newBezelValues[i].IBezelY = BezelValues[i].IBezelY;
                    newBezelValues[i].IMaxBezelX = BezelValues[i].IMaxBezelX;
                    newBezelValues[i].IMaxBezelY = BezelValues[i].IMaxBezelY;
                }
            }

            /// <summary>
            /// Function to compare bezel values
            /// </summary>
            public bool CompareBezelValues(cBezelValues[] newBezelValues)
            {
                bool isMatch = true;

                // Like CompareConfig, only current bezel X and Y count; maximums are ignored.
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    if ((BezelValues[i].IBezelX != newBezelValues[i].IBezelX) || (BezelValues[i].IBezelY != newBezelValues[i].IBezelY))
                    {
                        isMatch = false;
                        break;
                    }
                }

                return isMatch;
            }

            /// <summary>
            /// Function to reset bezel values
            /// </summary>
            public void ResetBezelValues()
            {
                // Maximum bezel values are kept.
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    BezelValues[i].IBezelX = 0;
                    BezelValues[i].IBezelY = 0;
                }
            }

            /// <summary>
            /// Function to check if the collage config is horizaontal
            /// </summary>
            public bool IsHorizontal()
            {
                bool isHorizontal = false;

                if ((uint)DisplayUtils.AllowedCollageLayout.HORIZTONTAL == U32CollageLayout)
                {
                    isHorizontal = true;
                }

                return isHorizontal;
            }

            /// <summary>
            /// Function to check if the collage config is vertical
            /// </summary>
            public bool IsVertical()
            {
                bool isVertical = false;
                if ((uint)DisplayUtils.AllowedCollageLayout.VERTICAL == U32CollageLayout)
                {
                    isVertical = true;
                }
                return isVertical;
            }
            /// <summary>
            /// Function to check if the collage config is unknown
            /// </summary>
            public bool IsUnknown()
            {
                bool isUnknown = false;
                // Any nonzero layout is not unknown, even one that is neither horizontal nor
                // vertical.
                if (U32CollageLayout == 0)
                {
                    isUnknown = true;
                }

                return isUnknown;
            }
            /// <summary>
            /// Swaps X with Y for both current and maximum values in each direction; Swaplayout
            /// calls it on every flip.
            /// </summary>
            public void SwapXYBezelValues()
            {
                int tempMem = 0;
                for (int i = 0; i < DisplayUtils.MAX_COLLAGE_DIRECTION; i++)
                {
                    tempMem = BezelValues[i].IBezelX;
                    BezelValues[i].IBezelX = BezelValues[i].IBezelY;
                    BezelValues[i].IBezelY = tempMem;

                    tempMem = BezelValues[i].IMaxBezelX;
                    BezelValues[i].IMaxBezelX = BezelValues[i].IMaxBezelY;
                    BezelValues[i].IMaxBezelY = tempMem;
                }
            }
            /// <summary>
            /// Flips horizontal and vertical, leaving any other layout value as it is, but swaps
            /// bezel X and Y in every case. Example: a vertical config with bezel X 10 and Y 0
            /// becomes horizontal with X 0 and Y 10.
            /// </summary>
            public void Swaplayout()
            {
                if ((uint)DisplayUtils.AllowedCollageLayout.HORIZTONTAL == U32CollageLayout)
                {
                    U32CollageLayout = (uint)DisplayUtils.AllowedCollageLayout.VERTICAL;
                }
                else if ((uint)DisplayUtils.AllowedCollageLayout.VERTICAL == U32CollageLayout)
                {
                    U32CollageLayout = (uint)DisplayUtils.AllowedCollageLayout.HORIZTONTAL;
                }
                SwapXYBezelValues();

            }
            /// <summary>
            /// function to get rotated collage config's layout.
            /// rotated = 90/180 rotation wrt desktop.
            /// </summary>
            public uint RotatedLayout
            {
                // Reports the flipped layout without changing state; a layout that is neither
                // horizontal nor vertical maps to UNKNOWN.
                get
                {
                    if (IsHorizontal())
                    {
                        return (uint)DisplayUtils.AllowedCollageLayout.VERTICAL;
                    }
                    else if (IsVertical())
                    {
                        return (uint)DisplayUtils.AllowedCollageLayout.HORIZTONTAL;
                    }

                    return (uint)DisplayUtils.AllowedCollageLayout.UNKNOWN;
                }
            }
        }
    }
}
