/*
 * Builds, from a description of the available devices and a list of unsupported arrangements, a
 * map from operating-mode codes to every device arrangement that passes its checks. All the work
 * happens in the constructor. It enumerates single-device, two- and three-device clone, and two-
 * and three-device horizontal and vertical collage candidates. Each candidate is filtered through
 * IsValidConfig, through AreValidCollageDisplays for collages (which reads widthMap and heightMap,
 * so those are filled first), and through DisplayConfig.ValidateCollageConfiguration. Accepted
 * candidates are grouped through CreateOrAppendDeviceConfig, and the display-count flags and any
 * hybrid mode key are settled last.
 */
using System;
using System.Collections.Generic;
using igfxDHNLib;
using GfxUI.DataHandler;

namespace GfxUI.Display
{
    /// <summary>
    /// Callers read the public fields once the constructor returns; after construction nothing in
    /// the class changes them.
    /// </summary>
    public class SupportedConfigWrapper
    {
        /// <summary>
        /// Keyed by operating-mode code (1, 4, 8, 16, 32, 256, 512, 1024, 2048, or the current
        /// hybrid mode); each list holds accepted arrangements in the order the enumeration loops
        /// found them, and a hybrid key maps to an empty list.
        /// </summary>
        public Dictionary<uint, List<CUI_DEVICE_CONFIG>> OpModeDeviceConfigMap;
        /// <summary>
        /// Device id to width from DisplayConfig.GetDeviceDimensions; filled only when
        /// dwNumOfDisplaysPerConfig[2] &gt;= 2, the same condition that gates the collage passes
        /// reading it.
        /// </summary>
        private Dictionary<uint, double> widthMap;
        private Dictionary<uint, double> heightMap;
        /// <summary>
        /// Copied from the input near the end of the constructor.
        /// </summary>
        public uint dwAvailDev;
        public uint dwTotal;
        /// <summary>
        /// Starts true and is cleared when none of the three-display mode keys 16, 32, 1024 or 2048
        /// were produced.
        /// </summary>
        public bool ThreeDisplaysSupported = true;
        /// <summary>
        /// Starts true and is cleared when neither 64 nor 128 is a key of OpModeDeviceConfigMap.
        /// </summary>
        public bool FourDisplaysSupported = true;
        #region Constructor
        /// <summary>
        /// Expects dwDevices and dwTargetPipes to hold at least dwAvailDev entries and ConfigList
        /// at least dwNumOfInvalidConfigs entries, or the indexing below throws.
        /// </summary>
        public SupportedConfigWrapper(ref CUI_UNSUPPORTED_CONFIG unSupportedConfig)
        {
            OpModeDeviceConfigMap = new Dictionary<uint, List<CUI_DEVICE_CONFIG>>();
            widthMap = new Dictionary<uint, double>();
            heightMap = new Dictionary<uint, double>();
            // Index 1 of dwNumOfDisplaysPerConfig gates the clone passes and index 2 gates the
            // dimension lookup and collage passes; with three or more devices both become 3, with
            // two both become 2, and with 0 or 1 device the caller's values stay. The array is
            // written in place, so the caller sees the new values.
            if (unSupportedConfig.dwAvailDev >= 3)
            {
                unSupportedConfig.dwNumOfDisplaysPerConfig[1] = 3;
                unSupportedConfig.dwNumOfDisplaysPerConfig[2] = 3;
            }
            if (unSupportedConfig.dwAvailDev == 2)
            {
                unSupportedConfig.dwNumOfDisplaysPerConfig[1] = 2;
                unSupportedConfig.dwNumOfDisplaysPerConfig[2] = 2;
            }
            ulong dwSupportedConfigCounter = 0;
            // Single Display Config
            for (uint dwIndex = 0; dwIndex < unSupportedConfig.dwAvailDev; dwIndex++)
            {
                // Mode 1 fills only slot 0; slots 1 and 2 stay 0, and IsValidConfig compares those
                // zeros against zero slots in the unsupported entries.
                CUI_DEVICE_CONFIG deviceConfig = new CUI_DEVICE_CONFIG();
                deviceConfig.DispDev = new ushort[3];
                deviceConfig.dwOperatingMode = 1;
                deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[dwIndex];
                if (IsValidConfig(unSupportedConfig, deviceConfig))
                {
                    CreateOrAppendDeviceConfig(deviceConfig);
                    dwSupportedConfigCounter++;
                }
            }
            // Dual Display Clone..
            // used as 8 and 4
            if (unSupportedConfig.dwNumOfDisplaysPerConfig[1] >= 2)
            {
                // Pairs are ordered, so (A,B) and (B,A) are separate candidates; with three
                // devices six pairs are tried.
                for (uint dwIndex = 0; dwIndex < unSupportedConfig.dwAvailDev; dwIndex++)
                {
                    for (uint dwDev = 0; dwDev < unSupportedConfig.dwAvailDev; dwDev++)
                    {
                        if (dwIndex != dwDev)
                        {
                            int dwPipes = 0;
                            CUI_DEVICE_CONFIG deviceConfig = new CUI_DEVICE_CONFIG();
                            deviceConfig.DispDev = new ushort[3];
                            deviceConfig.dwOperatingMode = 8;
                            deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[dwIndex];
                            dwPipes = unSupportedConfig.dwTargetPipes[dwIndex];
                            deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dwDev];
                            dwPipes += unSupportedConfig.dwTargetPipes[dwDev];
                            // The pipe sum must be 2 or 3: pipes 1 and 1 give 2 and pass, 1 and 2
                            // give 3 and pass, 2 and 2 give 4 and are rejected. An accepted pair
                            // is stored under mode 8 and then, after its mode is changed, under
                            // mode 4.
                            if ((dwPipes <= 3) && (dwPipes >= 2) && IsValidConfig(unSupportedConfig, deviceConfig))
                            {
                                CreateOrAppendDeviceConfig(deviceConfig);
                                dwSupportedConfigCounter++;
                                deviceConfig.dwOperatingMode = 4;
                                CreateOrAppendDeviceConfig(deviceConfig);
                                dwSupportedConfigCounter++;
                            }
                        }
                    }
                }
            }
            // Triple Display Clone...
            // used as 16 and 32
            if (unSupportedConfig.dwNumOfDisplaysPerConfig[1] >= 3)
            {
                // All ordered triples of distinct indices; three devices give six permutations,
                // and with two devices no triple exists.
                for (uint dwIndex = 0; dwIndex < unSupportedConfig.dwAvailDev; dwIndex++)
                {
                    for (uint dwDev = 0; dwDev < unSupportedConfig.dwAvailDev; dwDev++)
                    {
                        for (uint dwDev1 = 0; dwDev1 < unSupportedConfig.dwAvailDev; dwDev1++)
                        {
                            if (((dwIndex != dwDev) && (dwIndex != dwDev1)) && (dwDev1 != dwDev))
                            {
                                int dwPipes = 0;
                                CUI_DEVICE_CONFIG deviceConfig = new CUI_DEVICE_CONFIG();
                                deviceConfig.DispDev = new ushort[3];
                                deviceConfig.dwOperatingMode = 16;
                                deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[dwIndex];
                                dwPipes = unSupportedConfig.dwTargetPipes[dwIndex];
                                deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dwDev];
                                dwPipes += unSupportedConfig.dwTargetPipes[dwDev];
                                deviceConfig.DispDev[2] = unSupportedConfig.dwDevices[dwDev1];
                                dwPipes += unSupportedConfig.dwTargetPipes[dwDev1];

                                // Exactly three pipes are required, for example 1 + 1 + 1.
                                if (dwPipes == 3 && IsValidConfig(unSupportedConfig, deviceConfig))
                                {
                                    CreateOrAppendDeviceConfig(deviceConfig);
                                    dwSupportedConfigCounter++;
                                    deviceConfig.dwOperatingMode = 32;
                                    CreateOrAppendDeviceConfig(deviceConfig);
                                    dwSupportedConfigCounter++;
                                }
                            }
                        }
                    }
                }
            }

            if (unSupportedConfig.dwNumOfDisplaysPerConfig[2] >= 2)
            {
                for (uint index = 0; index < unSupportedConfig.dwAvailDev; index++)
                {
                    // Device id 0 is skipped; Dictionary.Add throws if the same nonzero id appears
                    // twice within the first dwAvailDev entries of dwDevices.
                    if (unSupportedConfig.dwDevices[index] != 0)
                    {
                        double col_width = 0;
                        double col_height = 0;
                        DisplayConfig.GetDeviceDimensions(unSupportedConfig.dwDevices[index],
                            ref col_width, ref col_height);
                        widthMap.Add(unSupportedConfig.dwDevices[index], col_width);
                        heightMap.Add(unSupportedConfig.dwDevices[index], col_height);
                    }
                }
            }

            // Queried once; its bCollageSupport == 1 gates both collage passes below.
            _CUI_COLLAGE_CONFIGURATION collageConfig = new _CUI_COLLAGE_CONFIGURATION();
            DisplayConfig.GetCollageConfiguration(ref collageConfig);
            
            if (unSupportedConfig.dwNumOfDisplaysPerConfig[2] >= 2 && collageConfig.bCollageSupport == 1)
            {
                // One wrapper is reused for every pair; only slots 0 and 1 of its display array
                // are written in this pass, so slot 2 stays 0 and each validation describes two
                // displays.
                _CUI_COLLAGE_CONFIGURATION collageConfigWrapper = new _CUI_COLLAGE_CONFIGURATION();
                collageConfigWrapper.dwCollageDisplays = new uint[3];
                for (uint index = 0; index < unSupportedConfig.dwAvailDev; index++)
                {
                    //We can't have eDP as a part of Collage
                    if (!Utils.IsDeviceLFP(unSupportedConfig.dwDevices[index]))
                    {
                        for (uint dev1 = 0; dev1 < unSupportedConfig.dwAvailDev; dev1++)
                        {
                            if (!Utils.IsDeviceLFP(unSupportedConfig.dwDevices[dev1]))
                            {
                                if (index != dev1)
                                {
                                    //Horizontal Collage
                                    CUI_DEVICE_CONFIG deviceConfig = new CUI_DEVICE_CONFIG();
                                    deviceConfig.DispDev = new ushort[3];
                                    deviceConfig.dwOperatingMode = 256;
                                    // The chained assignment writes the same device id into the
                                    // candidate and the wrapper, so the arrangement being stored
                                    // is the one being validated.
                                    collageConfigWrapper.dwCollageDisplays[0] = deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[index];
                                    collageConfigWrapper.dwCollageDisplays[1] = deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dev1];

                                    if (IsValidConfig(unSupportedConfig, deviceConfig) && AreValidCollageDisplays(deviceConfig))
                                    {
                                        // Support flag and layout are set before every call; the
                                        // candidate is stored only if the call leaves bValidConfig
                                        // at 1.
                                        collageConfigWrapper.bCollageSupport = 0;
                                        collageConfigWrapper.dwCollageLayout = 1;//Horizontal
                                        DisplayConfig.ValidateCollageConfiguration(ref collageConfigWrapper);
                                        if (collageConfigWrapper.bValidConfig == 1)
                                        {
                                            CreateOrAppendDeviceConfig(deviceConfig);
                                            dwSupportedConfigCounter++;
                                        }
                                    }
                                    //Vertical Collage
                                    deviceConfig = new CUI_DEVICE_CONFIG();
                                    deviceConfig.DispDev = new ushort[3];
                                    deviceConfig.dwOperatingMode = 512;
                                    collageConfigWrapper.dwCollageDisplays[0] = deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[index];
                                    collageConfigWrapper.dwCollageDisplays[1] = deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dev1];
                                    if (IsValidConfig(unSupportedConfig, deviceConfig) && AreValidCollageDisplays(deviceConfig))
                                    {
                                        collageConfigWrapper.dwCollageLayout = 2; //Vertical
                                        collageConfigWrapper.bCollageSupport = 0;
                                        DisplayConfig.ValidateCollageConfiguration(ref collageConfigWrapper);
                                        if (collageConfigWrapper.bValidConfig == 1)    //collage configuration success.
                                        {
                                            CreateOrAppendDeviceConfig(deviceConfig);
                                            dwSupportedConfigCounter++;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            //3 displays
            if (unSupportedConfig.dwNumOfDisplaysPerConfig[2] >= 3 && collageConfig.bCollageSupport == 1)
            {
                // Requires at least three displays per collage; with fewer than three non-LFP
                // devices no triple passes the distinct-index test and nothing is added.
                _CUI_COLLAGE_CONFIGURATION collageConfigWrapper = new _CUI_COLLAGE_CONFIGURATION();
                collageConfigWrapper.dwCollageDisplays = new uint[3];
                for (uint index = 0; index < unSupportedConfig.dwAvailDev; index++)
                {
                    if (!Utils.IsDeviceLFP(unSupportedConfig.dwDevices[index]))
                    {
                        for (uint dev1 = 0; dev1 < unSupportedConfig.dwAvailDev; dev1++)
                        {
                            if (!Utils.IsDeviceLFP(unSupportedConfig.dwDevices[dev1]))
                            {
                                for (uint dev2 = 0; dev2 < unSupportedConfig.dwAvailDev; dev2++)
                                {
                                    if (!Utils.IsDeviceLFP(unSupportedConfig.dwDevices[dev2]))
                                    {
                                        if (((index != dev1) && (index != dev2)) && (dev2 != dev1))
                                        {
                                            //Horizontal Collage
                                            CUI_DEVICE_CONFIG deviceConfig = new CUI_DEVICE_CONFIG();
                                            deviceConfig.DispDev = new ushort[3];
                                            deviceConfig.dwOperatingMode = 1024;
                                            collageConfigWrapper.dwCollageDisplays[0] = deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[index];
                                            collageConfigWrapper.dwCollageDisplays[1] = deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dev1];
                                            collageConfigWrapper.dwCollageDisplays[2] = deviceConfig.DispDev[2] = unSupportedConfig.dwDevices[dev2];
                                            if (IsValidConfig(unSupportedConfig, deviceConfig) && AreValidCollageDisplays(deviceConfig))
                                            {
                                                collageConfigWrapper.bCollageSupport = 0;
                                                collageConfigWrapper.dwCollageLayout = 1; //Horizontal
                                                DisplayConfig.ValidateCollageConfiguration(ref collageConfigWrapper);
                                                if (collageConfigWrapper.bValidConfig == 1)    //collage configuration success.
                                                {
                                                    CreateOrAppendDeviceConfig(deviceConfig);
                                                    dwSupportedConfigCounter++;
                                                }
                                            }
                                            //Vertical Callage
                                            deviceConfig = new CUI_DEVICE_CONFIG();
                                            deviceConfig.DispDev = new ushort[3];
                                            deviceConfig.dwOperatingMode = 2048;
                                            collageConfigWrapper.dwCollageDisplays[0] = deviceConfig.DispDev[0] = unSupportedConfig.dwDevices[index];
                                            collageConfigWrapper.dwCollageDisplays[1] = deviceConfig.DispDev[1] = unSupportedConfig.dwDevices[dev1];
                                            collageConfigWrapper.dwCollageDisplays[2] = deviceConfig.DispDev[2] = unSupportedConfig.dwDevices[dev2];
                                            if (IsValidConfig(unSupportedConfig, deviceConfig) && AreValidCollageDisplays(deviceConfig))
                                            {
                                                collageConfigWrapper.dwCollageLayout = 2; //Vertical
                                                collageConfigWrapper.bCollageSupport = 0;
                                                DisplayConfig.ValidateCollageConfiguration(ref collageConfigWrapper);
                                                if (collageConfigWrapper.bValidConfig == 1)    //collage configuration success.
                                                {
                                                    CreateOrAppendDeviceConfig(deviceConfig);
                                                    dwSupportedConfigCounter++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Stored after all enumeration so the field reflects the device count used by the
            // loops.
            dwAvailDev = unSupportedConfig.dwAvailDev;
            // Evaluated before the hybrid key is added below, so that key does not affect either
            // flag.
            if (!OpModeDeviceConfigMap.ContainsKey(16u)   &&
                !OpModeDeviceConfigMap.ContainsKey(32u)   &&
                !OpModeDeviceConfigMap.ContainsKey(1024u) &&
                !OpModeDeviceConfigMap.ContainsKey(2048u))
            {
                ThreeDisplaysSupported = false;
            }
            if (!OpModeDeviceConfigMap.ContainsKey(64u) &&
                !OpModeDeviceConfigMap.ContainsKey(128u))
            {
                FourDisplaysSupported = false;
            }
            // Hybrid config
            // get current config to check
            CUI_GET_CURRCONFIG_ARGS cur_cfg = new CUI_GET_CURRCONFIG_ARGS();
            // The current topology is read after enumeration; when Utils.IsHybridMode reports its
            // mode as hybrid, that mode becomes a key with an empty list, so ContainsKey finds it
            // but it lists no arrangements.
            DisplayConfig.GetCurrentConfig(ref cur_cfg);
            if (Utils.IsHybridMode(cur_cfg.systemTopology.dwOpMode))
            {
                OpModeDeviceConfigMap.Add(cur_cfg.systemTopology.dwOpMode, new List<CUI_DEVICE_CONFIG>());
                dwSupportedConfigCounter++;
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Returns false when some unsupported entry has the same operating mode and contains all
        /// three of its device slots somewhere in dcdata.DispDev, regardless of order. Only the
        /// first dwNumOfInvalidConfigs entries of ConfigList are checked, and with none the result
        /// is true.
        /// </summary>
        private bool IsValidConfig(CUI_UNSUPPORTED_CONFIG unSupportedConfig, CUI_DEVICE_CONFIG dcdata)
        {
            bool valid = true;
            for (int i = 0; i < unSupportedConfig.dwNumOfInvalidConfigs; i++)
            {
                if (dcdata.dwOperatingMode == unSupportedConfig.ConfigList[i].dwOperatingMode)
                {
                    int support = 0;
                    // For candidate {A, B, 0} in mode 8 and unsupported entry {B, A, 0} in mode 8,
                    // B, A and 0 are each found in the candidate, so support reaches 3 and the
                    // candidate is rejected.
                    for (int j = 0; j < 3; j++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            if (dcdata.DispDev[k] == unSupportedConfig.ConfigList[i].DispDev[j])
                            {
                                support++;
                                // Stops at the first matching slot so each slot of the unsupported
                                // entry adds at most one to support.
                                break;
                            }
                        }
                    }
                    // Any matching entry makes the result false; later entries cannot make it true
                    // again.
                    if (support == 3)
                    {
                        valid = false;
                    }
                }

            }
            return valid;
        }

        /// <summary>
        /// Accepts a collage only when every nonzero device slot has the same width and height as
        /// slot 0. For example, 1920x1080 with 1920x1080 passes, and 1920x1080 with 2560x1440
        /// fails. Ids absent from the maps read as 0 through TryGetValue, so two unmeasured devices
        /// compare equal.
        /// </summary>
        private bool AreValidCollageDisplays(CUI_DEVICE_CONFIG dcdata)
        {
            bool isValid = true;
            double col_width = 0;
            double col_height = 0;
            widthMap.TryGetValue(dcdata.DispDev[0], out col_width);
            heightMap.TryGetValue(dcdata.DispDev[0], out col_height);
            for (int i = 0; i < 3; i++)
            {
                // Zero slots are unused positions, as in two-device collages, and are left out of
                // the comparison.
                if (dcdata.DispDev[i] != 0)
                {
                    double col_width1 = 0;
                    double col_height1 = 0;
                    widthMap.TryGetValue(dcdata.DispDev[i], out col_width1);
                    heightMap.TryGetValue(dcdata.DispDev[i], out col_height1);
                    // Exact equality on doubles; slot 0 always matches itself, so only the other
                    // slots can fail the test.
                    if (!(col_width.Equals(col_width1) && col_height.Equals(col_height1)))
                    {
                        isValid = false;
                        break;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Groups the candidate under its operating mode, creating the list on first use; the
        /// argument is returned unchanged and the constructor ignores it.
        /// </summary>
        private CUI_DEVICE_CONFIG CreateOrAppendDeviceConfig(CUI_DEVICE_CONFIG deviceConfig)
        {
            if (OpModeDeviceConfigMap.ContainsKey(deviceConfig.dwOperatingMode))
            {
                OpModeDeviceConfigMap[deviceConfig.dwOperatingMode].Add(deviceConfig);
            }
            else
            {
                List<CUI_DEVICE_CONFIG> deviceConfigs = new List<CUI_DEVICE_CONFIG>();
                deviceConfigs.Add(deviceConfig);
                OpModeDeviceConfigMap.Add(deviceConfig.dwOperatingMode, deviceConfigs);
            }
            return deviceConfig;
        }
        #endregion
    }
}
