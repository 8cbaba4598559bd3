/*
 * Exercises the display page's jobs through the DataHandler calls the page makes: general mode
 * settings, colour, custom resolutions, multiple displays, collage and profiles. Four static
 * helpers read the applied configuration, find a device ID by display type, build a topology from
 * the current configuration, and read colour for the panel, HDMI and DP devices at once. The tests
 * that apply settings take a snapshot first and restore it in a finally block, so the next test
 * starts from the same driver state. Sharing the xUnit "driver" collection keeps these tests from
 * running in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using GfxUI;
using GfxUI.DataHandler;
using GfxUI.Display;
using igfxDHNLib;
using Xunit;

namespace GfxUI.Tests
{
    /// <summary>
    /// Display page jobs, through the DataHandler layer the page calls, on the driver stand-in.
    /// Topology changes are applied with SetConfig(…, true): with false, a new topology makes
    /// SetConfig ask the display page (a WPF object) whether an inactive profile is shown.
    /// </summary>
    [Collection("driver")]
    public class DisplayTests
    {
        /// <summary>
        /// Returns the configuration the driver has applied; tests call it both to snapshot state
        /// and to read back what a SetConfig actually did.
        /// </summary>
        private static CUI_GET_CURRCONFIG_ARGS Current()
        {
            CUI_GET_CURRCONFIG_ARGS config = new CUI_GET_CURRCONFIG_ARGS();
            DisplayConfig.GetCurrentConfig(ref config);
            return config;
        }

        /// <summary>
        /// Returns the CUI ID of the first available device of the given type, scanning only the
        /// first dwTotalDisplays entries; gives 0 when no device matches.
        /// </summary>
        private static uint DeviceOfType(CUI_DISPLAY_TYPE type)
        {
            CUI_AVAILABLE_DISPLAYS displays = new CUI_AVAILABLE_DISPLAYS();
            DisplayConfig.GetAvailableDevices(ref displays);
            for (int i = 0; i < displays.dwTotalDisplays; i++)
            {
                if (displays.DisplayDevices[i].ulDisplayType == type)
                {
                    return displays.DisplayDevices[i].ulCUIID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds a configuration from the current one, so fields outside the topology are kept,
        /// then replaces the mode type and path list. The path array always has three entries, so
        /// at most three targets fit; unused entries stay default with target ID 0. Targets keep
        /// their order, so the first argument lands in pathInfo[0].
        /// </summary>
        private static CUI_GET_CURRCONFIG_ARGS Topology(uint modeType, params uint[] targets)
        {
            CUI_GET_CURRCONFIG_ARGS config = Current();
            config.systemTopology.dwOpMode = modeType;
            config.systemTopology.dwNumOfPaths = (uint)targets.Length;
            config.systemTopology.pathInfo = new CUI_PATH_INFO[3];
            for (int i = 0; i < targets.Length; i++)
            {
                config.systemTopology.pathInfo[i].dwTargetId = targets[i];
            }
            return config;
        }

        /// <summary>
        /// Reads colour for the panel, HDMI and DP devices in one call by OR-ing their IDs into
        /// ulDevices. A missing type contributes 0 and drops out of the mask; with IDs 1, 2 and 4
        /// the mask would be 7.
        /// </summary>
        private static _CUI_COLOR_INFO[] ReadColor()
        {
            _CUI_COLOR_DEVICES devices = new _CUI_COLOR_DEVICES();
            devices.ulDevices = DeviceOfType(CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY) | DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY) | DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY);
            IgfxDH.DataHandler.get_color(0, ref devices);
            return devices.Device;
        }

        // Job 1: general settings -----------------------------------------------------------

        [Fact]
        public void GeneralSettings_StagedResolutionRateAndScalingApplyAndReadBack()
        {
            // The snapshot is taken outside try so the finally block can always put it back, and
            // SetConfig there passes true because the restore may be a topology change.
            CUI_GET_CURRCONFIG_ARGS original = Current();
            // Index of the HDMI path within the current configuration, used to address pathInfo in
            // every following step.
            int hdmi = Utils.GetDisplayIndexInCurrentConfig(DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), original);
            try
            {
                CUI_GET_CURRCONFIG_ARGS selected = Current();
                DisplayConfig.GraphicsModes modes = new DisplayConfig.GraphicsModes();
                Assert.True(modes.GetGraphicsModeList(hdmi, ref selected));
                // The staged mode is taken from the HDMI mode list, so width, height and rate are
                // a combination the display reports.
                DisplayConfig.SortedMode mode = modes.GraphicsModeList.Find(m => m.U16HzRes == 1280 && m.U16VtRes == 720);
                selected.systemTopology.pathInfo[hdmi].modeInfo.wSourceX = mode.U16HzRes;
                selected.systemTopology.pathInfo[hdmi].modeInfo.wSourceY = mode.U16VtRes;
                // Takes the first rate listed under 1280x720; the readback below expects it to be
                // 60.
                selected.systemTopology.pathInfo[hdmi].modeInfo.wRefreshRate = mode.ModeInfo[0].SupportedRefreshRate.U16RefreshRate;
                selected.systemTopology.pathInfo[hdmi].modeInfo.systemCompensation.stCurrentCompensation.wCompensation = 2;
                // Checks that the staged configuration really differs from the applied one, so the
                // readback can't pass merely because nothing changed.
                Assert.False(Utils.CompareConfigs(selected, original, true));

                // Passes false because only mode and scaling change, not the topology, so
                // SetConfig does not consult the display page.
                DisplayConfig.SetConfig(ref selected, false);

                CUI_MODE_INFO applied = Current().systemTopology.pathInfo[hdmi].modeInfo;
                // Compares all four fields in one array, so a failure shows every value read back
                // at once.
                Assert.Equal(new ushort[] { 1280, 720, 60, 2 }, new ushort[] { applied.wSourceX, applied.wSourceY, applied.wRefreshRate, applied.systemCompensation.stCurrentCompensation.wCompensation });
            }
            finally
            {
                DisplayConfig.SetConfig(ref original, true);
            }
        }

        /// <summary>
        /// Checks that the HDMI mode list holds each resolution once, in ascending order, with its
        /// refresh rates grouped beneath it.
        /// </summary>
        [Fact]
        public void ModeList_GroupsRatesUnderEachResolution_AndRateTextsTellInterlacedFromProgressive()
        {
            CUI_GET_CURRCONFIG_ARGS selected = Current();
            int hdmi = Utils.GetDisplayIndexInCurrentConfig(DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), selected);
            DisplayConfig.GraphicsModes modes = new DisplayConfig.GraphicsModes();
            Assert.True(modes.GetGraphicsModeList(hdmi, ref selected));

            // Packs width into the high 16 bits and height into the low 16, so sorting the keys
            // orders by width then height; 1280x720 gives 1280 << 16 | 720 = 83886800. The cast
            // binds before the shift and the shift before the OR.
            List<uint> sizes = modes.GraphicsModeList.ConvertAll(m => (uint)m.U16HzRes << 16 | m.U16VtRes);
            List<uint> sorted = new List<uint>(sizes);
            sorted.Sort();
            Assert.Equal(sorted, sizes);
            // A set drops duplicate keys, so equal counts mean no resolution appears twice.
            Assert.Equal(sizes.Count, new HashSet<uint>(sizes).Count);

            DisplayConfig.SortedMode native = modes.GraphicsModeList.Find(m => m.U16HzRes == 1920 && m.U16VtRes == 1080);
            List<ushort> rates = native.ModeInfo.ConvertAll(d => d.SupportedRefreshRate.U16RefreshRate);
            rates.Sort();
            // 1920x1080 is expected to carry four rate entries, two of them at 60 Hz.
            Assert.Equal(new ushort[] { 30, 50, 60, 60 }, rates);
            // InitRefreshRate tells the two 60 Hz entries apart by a 'p' in the text.
            foreach (DisplayConfig.SortedModeDetails d in native.ModeInfo)
            {
                // Text containing 'p' must mean progressive and text without it interlaced, for
                // each entry.
                Assert.Equal(!d.SupportedRefreshRate.IsInterlaced, d.SupportedRefreshRate.ToString().Contains('p'));
            }
            // Exactly one of the entries is interlaced, which tells the two 60 Hz entries apart.
            Assert.Single(native.ModeInfo, d => d.SupportedRefreshRate.IsInterlaced);
        }

        /// <summary>
        /// After rotating the HDMI display, its mode list must be ordered by height first, then
        /// width.
        /// </summary>
        [Fact]
        public void ModeList_OfARotatedDisplay_IsOrderedByHeightFirst()
        {
            CUI_GET_CURRCONFIG_ARGS original = Current();
            int hdmi = Utils.GetDisplayIndexInCurrentConfig(DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), original);
            try
            {
                CUI_GET_CURRCONFIG_ARGS rotated = Current();
                // Stages rotation value 1; the next readback confirms the driver applied it before
                // the list is built.
                rotated.systemTopology.pathInfo[hdmi].modeInfo.wRotation = 1;
                // False is enough here because only the rotation changes, not the topology.
                DisplayConfig.SetConfig(ref rotated, false);
                CUI_GET_CURRCONFIG_ARGS selected = Current();
                Assert.Equal(1, selected.systemTopology.pathInfo[hdmi].modeInfo.wRotation);
                DisplayConfig.GraphicsModes modes = new DisplayConfig.GraphicsModes();
                Assert.True(modes.GetGraphicsModeList(hdmi, ref selected));
                // Same packing as the unrotated test but with height in the high bits, so the sort
                // check verifies height-first order.
                List<uint> sizes = modes.GraphicsModeList.ConvertAll(m => (uint)m.U16VtRes << 16 | m.U16HzRes);
                List<uint> sorted = new List<uint>(sizes);
                sorted.Sort();
                Assert.Equal(sorted, sizes);
            }
            finally
            {
                DisplayConfig.SetConfig(ref original, true);
            }
        }

        /// <summary>
        /// Checks that advanced HDMI settings written for the HDMI device read back unchanged, and
        /// that a DP device reports no HDMI settings.
        /// </summary>
        [Fact]
        public void AdvancedHdmi_SetReadsBackOnHdmi_AndOtherDisplaysAreLeftAlone()
        {
            uint hdmi = DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY);
            CUI_AVI_INFOFRAME original = new CUI_AVI_INFOFRAME();
            DisplayConfig.AdvancedHDMISettings.GetAdvancedHDMISettings(hdmi, ref original);
            try
            {
                // Copies the original infoframe, so fields the test does not touch go back to the
                // driver unchanged.
                CUI_AVI_INFOFRAME staged = original;
                // Flips 0 and 1; aspect ratio maps 1 to 2 and 2 to 1; quant range steps through 0,
                // 1, 2 and wraps, 2 giving 0. Each in-range field therefore differs from its
                // original value.
                staged.bITContent = 1 - original.bITContent;
                staged.dwAspectRatio = 3 - original.dwAspectRatio;
                staged.dwQuantRange = (original.dwQuantRange + 1) % 3;
                DisplayConfig.AdvancedHDMISettings.SetAdvancedHDMISettings(staged);

                CUI_AVI_INFOFRAME read = new CUI_AVI_INFOFRAME();
                DisplayConfig.AdvancedHDMISettings.GetAdvancedHDMISettings(hdmi, ref read);
                Assert.Equal(new uint[] { staged.bITContent, staged.dwAspectRatio, staged.dwQuantRange }, new uint[] { read.bITContent, read.dwAspectRatio, read.dwQuantRange });

                CUI_AVI_INFOFRAME dp = new CUI_AVI_INFOFRAME();
                DisplayConfig.AdvancedHDMISettings.GetAdvancedHDMISettings(DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY), ref dp);
                // Device ID 0 in the DP readback shows the getter returned no HDMI data for that
                // device.
                Assert.Equal(0u, dp.dwDeviceID);
            }
            finally
            {
                // Writes the untouched snapshot back whether or not the assertions passed.
                DisplayConfig.AdvancedHDMISettings.SetAdvancedHDMISettings(original);
            }
        }

        // Job 2: colour ---------------------------------------------------------------------

        [Fact]
        public void Colour_ProfileColourIsAppliedLive_AndDiffersFromTheBackupUntilRestored()
        {
            // The sliders, Cancel and Restore defaults go through DisplayColor's instance methods,
            // which read the chosen display from DisplaySettingsWindow (WPF); profile colour is static.
            _CUI_COLOR_INFO[] original = ReadColor();
            // Position of the HDMI entry in the colour array; both reads return the devices in the
            // same order, so the same index serves original, changed and applied.
            int slot = Array.FindIndex(original, c => c.ulDeviceID == DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY));
            // Read again rather than copying original, so changing it can't alter the baseline
            // values.
            _CUI_COLOR_INFO[] changed = ReadColor();
            changed[slot].Brightness.values.fCurrent = original[slot].Brightness.values.fCurrent + 10;
            changed[slot].Saturation.fCurrent = original[slot].Saturation.fCurrent - 10;
            try
            {
                DisplayColor.SetColorForAllDisplays(ref changed);
                // Cloning gives ReloadColor an array of the right length to refill, while original
                // keeps the pre-change values.
                _CUI_COLOR_INFO[] applied = (_CUI_COLOR_INFO[])original.Clone();
                DisplayColor.ReloadColor(ref applied);
                Assert.Equal(original[slot].Brightness.values.fCurrent + 10, applied[slot].Brightness.values.fCurrent);
                Assert.Equal(original[slot].Saturation.fCurrent - 10, applied[slot].Saturation.fCurrent);
                // The panel's brightness must stay unchanged, showing the change reached only the
                // HDMI slot.
                int panel = Array.FindIndex(original, c => c.ulDeviceID == DeviceOfType(CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY));
                Assert.Equal(original[panel].Brightness.values.fCurrent, applied[panel].Brightness.values.fCurrent);
                // 0 means the applied colour no longer matches the backup taken before the change.
                Assert.Equal(0, IgfxDH.DataHandler.IsBackupColorSameAsCurrentColor);

                // Cancel goes back to the backup; an updated backup holds the applied colour.
                DisplayColor.CancelColor(ref changed);
                // After Cancel, a fresh read shows HDMI brightness back at its original value, and
                // the flag below confirms current and backup agree again.
                Assert.Equal(original[slot].Brightness.values.fCurrent, ReadColor()[slot].Brightness.values.fCurrent);
                Assert.Equal(1, IgfxDH.DataHandler.IsBackupColorSameAsCurrentColor);
                DisplayColor.SetColorForAllDisplays(ref changed);
                // Applying the change again and then updating the backup makes the backup equal to
                // the current colour, which the flag confirms.
                DisplayColor.UpdateBackupColor();
                Assert.Equal(1, IgfxDH.DataHandler.IsBackupColorSameAsCurrentColor);
            }
            finally
            {
                // Restore applies the original colour and then makes it the backup, so current and
                // backup agree once the test ends, as the last assertion checks.
                DisplayColor.SetColorForAllDisplays(ref original);
                DisplayColor.UpdateBackupColor();
            }
            Assert.Equal(1, IgfxDH.DataHandler.IsBackupColorSameAsCurrentColor);
        }

        [Fact]
        public void Colour_ProfileLoad_KeepsTheUsersPendingColorimetryChoice()
        {
            // Uses a DisplayColor instance without a window; SetColorData and the colorimetry
            // methods called here read no display choice from the page.
            DisplayColor colour = new DisplayColor();
            colour.SetColorData(new _CUI_COLOR_DEVICES { Device = ReadColor() });
            // Stages a colorimetry choice with both flags set, ahead of the profile load below.
            colour.SetColorimetry(true, true);
            _CUI_COLOR_DEVICES profile = new _CUI_COLOR_DEVICES { Device = ReadColor() };
            // The profile clears both colorimetry flags on device 0, so if loading it replaced the
            // staged choice, the readback would show 0.
            profile.Device[0].Colorimetry.bEnablePreference = 0;
            profile.Device[0].Colorimetry.bSetColorimetry = 0;
            colour.SetColorData(profile);
            Assert.Equal(1, colour.GetColorimetry().bEnablePreference);
            Assert.Equal(1, colour.GetColorimetry().bSetColorimetry);
        }

        // Job 3: custom resolutions ---------------------------------------------------------

        [Fact]
        public void CustomMode_AddedAppearsInTheDisplaysLists_AndIsGoneAfterRemoval()
        {
            // Adds 1152x864 to the DP display, checks it shows up as a custom mode and in the mode
            // list, then removes it.
            uint dp = DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY);
            _CUI_BASIC_MODE asked = new _CUI_BASIC_MODE();
            asked.dwHActive = 1152;
            asked.dwVActive = 864;
            _CUI_ADD_CUSTOM_MODE add = new _CUI_ADD_CUSTOM_MODE();
            add.dwFlag = Utils.CUI_FLAG_BASIC_MODE;
            // GetBasicMode completes the requested width and height for the DP device; only a
            // result marked valid is added.
            add.BasicMode = CCustomModeApp.GetBasicMode(asked, dp);
            Assert.Equal(1, add.BasicMode.bIsValid);
            Assert.True(CCustomModeApp.AddCustomMode(ref add, dp));
            // The list is fetched before try so the finally block has it to pass to the removal
            // call.
            _CUI_CUSTOM_MODE_LIST list = CCustomModeApp.GetCustomModeList(dp, Utils.CUI_FLAG_BASIC_MODE);
            try
            {
                // One entry is expected, so the DP display must start with no custom modes.
                Assert.Equal(1u, list.dwTotalModes);
                Assert.Equal(864u, list.Modelist[0].dwVActive);
                CUI_GET_CURRCONFIG_ARGS selected = Current();
                DisplayConfig.GraphicsModes modes = new DisplayConfig.GraphicsModes();
                modes.GetGraphicsModeList(Utils.GetDisplayIndexInCurrentConfig(dp, selected), ref selected);
                // The added mode must also appear among the resolutions offered for the DP path.
                Assert.Contains(modes.GraphicsModeList, m => m.U16HzRes == 1152 && m.U16VtRes == 864);
            }
            finally
            {
                // Removal combines the basic-mode flag with the remove flag by OR and must
                // succeed.
                Assert.True(CCustomModeApp.RemoveCustomModeList(list, dp, Utils.CUI_FLAG_BASIC_MODE | Utils.CUI_FLAG_REMOVE_MODE));
            }
            // After removal, a fresh query reports no custom modes for DP.
            Assert.Equal(0u, CCustomModeApp.GetCustomModeList(dp, Utils.CUI_FLAG_BASIC_MODE).dwTotalModes);
        }

        [Fact]
        public void CustomModeDevices_AreFoundByTheirDistinctNames()
        {
            // The custom-resolution page finds the device of its combo entry by this name.
            CUI_AVAILABLE_DISPLAYS displays = new CUI_AVAILABLE_DISPLAYS();
            DisplayConfig.GetAvailableDevices(ref displays);
            HashSet<string> names = new HashSet<string>();
            for (int i = 0; i < displays.dwTotalDisplays; i++)
            {
                // HashSet.Add returns false for a repeat, so two devices sharing a name fail the
                // test right here.
                Assert.True(names.Add(Utils.GetDeviceDisplayStrings(displays.DisplayDevices[i].ulCUIID)));
            }
            Assert.Equal(3, names.Count);
            // The built-in panel is named by the table's text alone, with no index.
            Assert.Contains(Utils.LoadResource("DeviceNameNotebook"), names);
        }

        // Job 4: multiple displays ----------------------------------------------------------

        [Fact]
        public void MultipleDisplays_SingleCloneExtendedAndArrangementApplyAndReadBack()
        {
            // Applies single, clone and extended topologies in turn, then moves HDMI below DP,
            // reading each result back.
            CUI_GET_CURRCONFIG_ARGS original = Current();
            uint hdmi = DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), dp = DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY);
            try
            {
                foreach (OPMODE opmode in new[] { OPMODE.OPM_SINGLE_ONLY, OPMODE.OPM_CLONE, OPMODE.OPM_EXTENDED })
                {
                    // Single mode uses one path; clone and extended use two.
                    uint count = opmode == OPMODE.OPM_SINGLE_ONLY ? 1u : 2u;
                    // The mode type comes from the opmode, the path count and collage type 0;
                    // OpmodeFromModeType must map the applied mode type back to the same opmode.
                    uint modeType = (uint)DisplayConfig.ModeTypeFromOpmode(opmode, count, (CUI_COLLAGE_TYPE)0);
                    // DP is listed first, so the check on pathInfo[0] confirms the driver kept the
                    // staged path order.
                    CUI_GET_CURRCONFIG_ARGS staged = Topology(modeType, count == 1 ? new[] { dp } : new[] { dp, hdmi });
                    DisplayConfig.SetConfig(ref staged, true);
                    CUI_GET_CURRCONFIG_ARGS applied = Current();
                    Assert.Equal(opmode, DisplayConfig.OpmodeFromModeType(applied.systemTopology.dwOpMode));
                    Assert.Equal(count, applied.systemTopology.dwNumOfPaths);
                    Assert.Equal(dp, applied.systemTopology.pathInfo[0].dwTargetId);
                }

                // Dragging HDMI below DP: the new positions are staged and applied.
                CUI_GET_CURRCONFIG_ARGS arranged = Current();
                // After the extended pass, pathInfo[1] is HDMI; putting its left edge at 0 and its
                // top at DP's bottom edge places it directly under DP.
                arranged.systemTopology.pathInfo[1].iLeft = 0;
                arranged.systemTopology.pathInfo[1].iTop = arranged.systemTopology.pathInfo[0].iBottom;
                // Only positions change, not the topology, so false does not consult the display
                // page.
                DisplayConfig.SetConfig(ref arranged, false);
                CUI_PATH_INFO moved = Current().systemTopology.pathInfo[1];
                Assert.Equal(new[] { 0, arranged.systemTopology.pathInfo[0].iBottom }, new[] { moved.iLeft, moved.iTop });
            }
            finally
            {
                DisplayConfig.SetConfig(ref original, true);
            }
        }

        /// <summary>
        /// Checks how many device combinations the supported configuration offers under each
        /// mode-type key.
        /// </summary>
        [Fact]
        public void SupportedConfig_OffersTheCombinationsTheDisplaysAllow()
        {
            // Starts as null; GetSupportedConfig supplies the wrapper through the ref argument.
            SupportedConfigWrapper supported = null;
            DisplayConfig.GetSupportedConfig(ref supported);
            uint panel = DeviceOfType(CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY);

            Assert.Equal(3, supported.OpModeDeviceConfigMap[1].Count);
            Assert.Equal(6, supported.OpModeDeviceConfigMap[4].Count);
            Assert.Equal(6, supported.OpModeDeviceConfigMap[8].Count);
            Assert.Equal(6, supported.OpModeDeviceConfigMap[32].Count);
            Assert.True(supported.ThreeDisplaysSupported);
            // Collage: the two external displays, both ways round and both layouts; never the panel, and no
            // three-display collage with one panel among three displays.
            foreach (uint collage in new uint[] { 256, 512 })
            {
                Assert.Equal(2, supported.OpModeDeviceConfigMap[collage].Count);
                // DispDev holds 16-bit IDs, so the panel ID is cast to ushort before the search.
                Assert.DoesNotContain(supported.OpModeDeviceConfigMap[collage], c => Array.IndexOf(c.DispDev, (ushort)panel) >= 0);
            }
            // These two keys must be missing, not merely empty.
            Assert.False(supported.OpModeDeviceConfigMap.ContainsKey(1024));
            Assert.False(supported.OpModeDeviceConfigMap.ContainsKey(2048));
        }

        // Job 5: collage --------------------------------------------------------------------

        [Fact]
        public void Collage_EnableMakesTheDisplaysOneDesktop_AndDisableUndoesIt()
        {
            // Enables a collage of HDMI and DP, checks the resulting topology, then disables it;
            // both the configuration and the collage enable status are restored.
            CUI_GET_CURRCONFIG_ARGS original = Current();
            bool originalStatus = false;
            DisplayConfig.GetCollageEnableStatus(ref originalStatus);
            uint hdmi = DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), dp = DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY);
            try
            {
                _CUI_COLLAGE_CONFIGURATION applied = new _CUI_COLLAGE_CONFIGURATION();
                DisplayConfig.GetCollageConfiguration(ref applied);
                _CUI_COLLAGE_CONFIGURATION selected = new _CUI_COLLAGE_CONFIGURATION();
                // Works on a copy, so applied stays the baseline for the change check below.
                Utils.CloneCollageConfiguration(applied, ref selected);
                // The third slot is 0, leaving two displays in the collage, which the path count
                // below confirms.
                selected.dwCollageDisplays = new uint[] { hdmi, dp, 0 };
                selected.dwCollageLayout = 2;
                selected.dwCollageOp = (uint)Utils.COLLAGE_OPERATION_ENABLE;
                Assert.True(Utils.IsCollageConfigurationChanged(applied, selected));
                DisplayConfig.SetCollageConfiguration(ref selected);

                CUI_TOPOLOGY collage = Current().systemTopology;
                Assert.True(Utils.IsCollageMode(collage.dwOpMode));
                // The test expects layout 2 to come back as a vertical collage.
                Assert.True(Utils.IsVerticalCollage(collage.dwOpMode));
                Assert.Equal(2u, collage.dwNumOfPaths);

                selected.dwCollageOp = (uint)Utils.COLLAGE_OPERATION_DISABLE;
                DisplayConfig.SetCollageConfiguration(ref selected);
                Assert.False(Utils.IsCollageMode(Current().systemTopology.dwOpMode));
            }
            finally
            {
                // The configuration is reapplied before the enable status is written back.
                DisplayConfig.SetConfig(ref original, true);
                DisplayConfig.SetCollageEnableStatus(ref originalStatus);
            }
        }

        // Job 6: display profiles -----------------------------------------------------------

        [Fact]
        public void DisplayProfile_SavedThenLoaded_GivesTheSameConfiguration()
        {
            // Saves the extended HDMI and DP topology into a named profile, switches to DP alone,
            // loads the profile and checks the saved configuration comes back.
            const string name = "Display test profile";
            CUI_GET_CURRCONFIG_ARGS original = Current();
            uint hdmi = DeviceOfType(CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY), dp = DeviceOfType(CUI_DISPLAY_TYPE.CUI_DP_DISPLAY);
            try
            {
                CUI_GET_CURRCONFIG_ARGS saved = Topology(4, hdmi, dp);
                DisplayConfig.SetConfig(ref saved, true);
                // Re-reads after applying, so saved holds what the driver set, including
                // positions, not only what was staged.
                saved = Current();
                _CUI_PROFILE_DATA profile = new _CUI_PROFILE_DATA();
                // Starts from the current-settings profile, so fields the test does not set hold
                // valid data.
                GfxUI.DataHandler.Profiles.GetProfileData(ProfileUtils.CurrentSettingsName, ref profile);
                profile.DisplayInfo.Topology = saved.systemTopology;
                // The mask marks topology and colour as present; loading later checks the topology
                // bit.
                profile.Settings.AvailableFeatureMask = (uint)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY + (uint)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_COLOR;
                Assert.True(GfxUI.DataHandler.Profiles.SetProfileData(name, ref profile));

                // Switching to a different topology means loading the profile has something to
                // change back.
                CUI_GET_CURRCONFIG_ARGS other = Topology(1, dp);
                DisplayConfig.SetConfig(ref other, true);

                _CUI_PROFILE_DATA loaded = new _CUI_PROFILE_DATA();
                Assert.True(GfxUI.DataHandler.Profiles.GetProfileData(name, ref loaded));
                Assert.True(ProfileUtils.IsFeatureDataPresentInProfile(ref loaded, (uint)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY));
                CUI_GET_CURRCONFIG_ARGS selected = Current();
                // Copies only the profile's topology into the current configuration before
                // applying it.
                Utils.CloneTopology(loaded.DisplayInfo.Topology, ref selected.systemTopology);
                DisplayConfig.SetConfig(ref selected, true);
                Assert.True(Utils.CompareConfigs(saved, Current(), true));
            }
            finally
            {
                // Deletes the test profile before restoring the original configuration.
                GfxUI.DataHandler.Profiles.DeleteProfile(name);
                DisplayConfig.SetConfig(ref original, true);
            }
        }
    }
}
