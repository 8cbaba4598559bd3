/*
 * Builds and keeps in step the multiple-display part of the page: the list of operating modes, the
 * three per-slot display combo boxes and the "choose display" combo, all driven by a
 * graphics-driver topology. InitDeviceControls reads the driver's configuration into
 * _currentConfig and SupportedConfig and copies it into _selectedConfig, the editable copy.
 * ResetMode then rebuilds the controls from _selectedConfig. User edits come back through
 * OpModeSelectionChangedHandler and PrimaryDisplaySelectionChanged, which rewrite _selectedConfig,
 * using MakeDisplaySelectionValid to steer the combos toward a device combination that
 * SupportedConfig lists. _deviceOptions[i] and _deviceCombos[i] are parallel per slot, so a
 * combo's SelectedIndex is also an index into its option list. The flags _isResetModeInProgress
 * and _isDisplaySelValInProgress make the change handlers skip their work while the code itself is
 * setting selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using GfxUI.DataHandler;
using System.Linq.Expressions;
using System.Runtime;
namespace GfxUI.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        /// <summary>
        /// Refreshes the topology controls and, unless a single Miracast display is active, also
        /// reloads colour controls (only when no apply is running) and re-initialises the custom
        /// resolution panel if it is showing. bIsMiracastSingleDisplay is read only after
        /// InitDeviceControls has set it from fresh driver data, so the call order matters.
        /// </summary>
        public void InitialiseDisplay(bool IsResumedFromS4orS3 = false)
        {
            // A zero bit mask means bit 0x01 is clear, so if settings were applied externally the
            // previous collage mode is restored rather than taken from the driver.
            InitDeviceControls(0 /*no bits passed, call is from outside*/, IsResumedFromS4orS3);
            if (bIsMiracastSingleDisplay == false)
            {
                if (bApplyInProgress == false)
                {
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.ReloadColorControls(true);
                }

                if (IscustomResInitialized() && customResInstance.IsVisible == true)
                {
                    customResInstance.Init();
                }
            }
        }
        /// <summary>
        /// Reads the driver configuration, recomputes the Miracast state, copies the configuration
        /// into _currentConfig and _selectedConfig, rebuilds the applied-device list and then calls
        /// ResetMode to redraw the controls. Any exception is caught and dropped, so a failure
        /// partway through leaves whatever state had already been updated.
        /// </summary>
        public void InitDeviceControls(int settingsBitMask = 0, bool IsResumedFromS4orS3 = false)
        {
            try
            {
                igfxDHNLib.CUI_GET_CURRCONFIG_ARGS cConfigFromGfxDriver = new igfxDHNLib.CUI_GET_CURRCONFIG_ARGS();
                DataHandler.DisplayConfig.GetCurrentConfig(ref cConfigFromGfxDriver);

                // A single Miracast display is recognised by the driver reporting zero paths while
                // its op mode says single-display Miracast is active.
                if (cConfigFromGfxDriver.systemTopology.dwNumOfPaths == 0 && Utils.IsSingleDisplayMiracastActive(cConfigFromGfxDriver.systemTopology.dwOpMode) == true)
                {
                    bIsMiracastSingleDisplay = true;
                }
                else
                {
                    bIsMiracastSingleDisplay = false;
                }

                //Miracast settings not available
                if (Utils.IsMiracastFeatureSupported() == false && WirelessDisplaySettingsTab != null)
                {
                    WirelessDisplaySettingsTabInstance.ValueChanged = false;
                }
                

                //------------+++Resetting Mode at Resume from S3/S4++-----------

                if (IsResumedFromS4orS3 && cConfigFromGfxDriver.systemTopology.dwNumOfPaths == 0)
                {
                    // After resume the driver may report no paths for a while, so it is polled
                    // once a second up to ten times. For example, if paths appear on the third
                    // re-read, WaitTime is 3 and about three seconds were spent. If paths are
                    // still zero after ten tries, execution continues and ResetMode later returns
                    // at once because _selectedConfig has no paths.
                    uint WaitTime = 0;
                    do
                    {
                        Thread.Sleep(1000);
                        DataHandler.DisplayConfig.GetCurrentConfig(ref cConfigFromGfxDriver);
                        WaitTime++;
                    } while ((0 == cConfigFromGfxDriver.systemTopology.dwNumOfPaths) && (10 > WaitTime));
                }

                //Ignore Display Refresh if only Miracast viewer is running
                if (WirelessDisplaySettingsTab != null && Utils.IsMiracastFeatureSupported() && WirelessDisplaySettingsTabInstance.ValueChanged)
                        return;
                

                // The collage mode of the previous _currentConfig is saved here because the clone
                // on the next line overwrites it.
                uint currentConfigCollageMode = _currentConfig.systemTopology.collageConfig.dwEnableCollageMode;

                Utils.CloneConfig(cConfigFromGfxDriver, ref _currentConfig);

                // This code reset collage mode, if dwEnableCollageMode is changed by user.
                if (settingsAppliedExternally)
                {
                    // Bit 0x01 of settingsBitMask says the collage change is part of the external
                    // update. When it is clear, the earlier collage mode is put back and sent to
                    // the driver. Any non-zero mode converts to true.
                    if ((settingsBitMask & 0x01) == 0)
                    {
                        _currentConfig.systemTopology.collageConfig.dwEnableCollageMode = currentConfigCollageMode;
                    }
                    bool bEnableCollage = Convert.ToBoolean(_currentConfig.systemTopology.collageConfig.dwEnableCollageMode);
                    DataHandler.DisplayConfig.SetCollageEnableStatus(ref bEnableCollage);
                }

                // SupportedConfig is refreshed before _selectedConfig is cloned, so ResetMode and
                // the combo builders always see the supported combinations that match the
                // configuration they display.
                DataHandler.DisplayConfig.GetSupportedConfig(ref SupportedConfig);
                Utils.CloneConfig(_currentConfig, ref _selectedConfig);
                // 0x07 sets the three low bits of the selected copy's pinned mask, one bit for
                // each of the three display slots.
                _selectedConfig.systemTopology.pinnedDisplayIndexMask = 0x07;

                // Keeps the bezel state as the driver reported it, separate from the editable
                // configuration.
                _backupCurrentConfigBezelEnabledStatus = _currentConfig.systemTopology.collageConfig.dwEnableBezelCorrection;
                _backupCurrentConfigBezelValues = _currentConfig.systemTopology.collageConfig.bezelValues;

                // Rebuilt in path order from the active paths. AddOrRemoveDisplayInfoInSelConfig
                // uses these IDs as the first candidates when the user raises the display count.
                _appliedDeviceOptions.Clear();

                for (Int32 i = 0; i < _currentConfig.systemTopology.dwNumOfPaths; i++)
                {
                    _appliedDeviceOptions.Add(_currentConfig.systemTopology.pathInfo[i].dwTargetId);
                }

                if (WirelessDisplaySettingsTab != null)
                {
                    WirelessDisplaySettingsTabInstance.InitializePictureSizeControl();
                }

                // Passing true sets _isResetModeInProgress for the whole rebuild, so
                // OpModeSelectionChangedHandler and PrimaryDisplaySelectionChanged ignore the
                // selection changes the rebuild makes.
                ResetMode(resetModeProgress: true);

                //Update Profile Combo Value to "Current Settings" if Settings were applied externally & current set of settings doesnt match any of the profile settings
                if (ProfileUtils.IsCurrentSettings(GetCurrentSelectedDisplayProfileName()) == false)
                {
                    UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Redraws the op-mode list, display combos, advanced settings and display chooser from
        /// _selectedConfig, in that order. The op modes must be listed before one is selected, and
        /// the device combos must be filled before MakeDisplaycomboBoxesSelection picks entries in
        /// them. With zero paths nothing is changed, and the progress flag is left as it was.
        /// </summary>
        private void ResetMode(bool resetModeProgress)
        {
            if (_selectedConfig.systemTopology.dwNumOfPaths == 0)
                return;

            _isResetModeInProgress = resetModeProgress;

            // dwAvailDev is the driver's count of available devices. The same count limits the
            // option search in MakeDisplaycomboBoxesSelection.
            MultipleDisplaysWindowInstance.NumConnectedDevices = (int)(SupportedConfig.dwAvailDev);

            PopulateOpModesList();
            // Remembers the real path count so that GetSelectedNumberOfDisplays can keep it when
            // the user moves between multi-display modes.
            lastSelectedNumPaths = _currentConfig.systemTopology.dwNumOfPaths;

            // The mode type is translated back to an op mode to find its entry in the list.
            // PopulateDisplayComboBoxes reads the mode type from _selectedConfig, not from this
            // list, so it does not depend on the list selection taking effect.
            SelectOpMode(DisplayConfig.OpmodeFromModeType(_selectedConfig.systemTopology.dwOpMode));
            PopulateDisplayComboBoxes();
            MultipleDisplaysWindowInstance.NumActiveDevices = (int)_selectedConfig.systemTopology.dwNumOfPaths;
            if (Utils.IsCollageMode(_selectedConfig.systemTopology.dwOpMode))
            {
                // In collage mode with collage turned off in the driver, the combos are filled but
                // nothing is selected in them. Control returns before the later steps, including
                // the Apply/Cancel/Save button update.
                bool bCollageEnabled = false;
                DisplayConfig.GetCollageEnableStatus(ref bCollageEnabled);
                // Collage mode with collage disabled in the driver stops here.
                if (bCollageEnabled == false)
                {
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();
                    _isResetModeInProgress = false;
                    return;
                }
            }

            MakeDisplaycomboBoxesSelection();

            if (igfxDHNLib.OPMODE.OPMODE_POSSIBLE_CLONE == CurrentSelectedOpMode())
            {
                InitMonitors(true);
            }
            // Only while an apply is running are the three slots' HDMI IT-content, quantisation
            // range and aspect ratio compared with their backups. One difference is enough to set
            // the flag.
            bool bResetAdvanceHDMISettings = false;

            if(bApplyInProgress)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (_advancedHDMISettings[i].bITContent != _backupAdvancedHDMISettings[i].bITContent ||
                        _advancedHDMISettings[i].dwQuantRange != _backupAdvancedHDMISettings[i].dwQuantRange ||
                        _advancedHDMISettings[i].dwAspectRatio != _backupAdvancedHDMISettings[i].dwAspectRatio)
                    {
                        bResetAdvanceHDMISettings = true;
                        break;
                    }
                }
            }

            uint displayId = CurrentSelectedDisplayID();

            // The display type is used only to decide, below, whether changed HDMI settings may be
            // reset.
            igfxDHNLib.CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(displayId);

            // If an apply changed HDMI settings, they are reset only in single mode on a non-DP
            // display. In every other case, including no change or no apply, advanced settings are
            // always reset.
            if(bResetAdvanceHDMISettings == true)
            {
                // Reset Advanced HDMI or DP controls only if we are in Single Mode
                if((igfxDHNLib.OPMODE.OPMODE_SINGLE == CurrentSelectedOpMode()) && (displayType != igfxDHNLib.CUI_DISPLAY_TYPE.CUI_DISPLAY_TYPE_DP))
                {
                    ResetAdvancedDisplaySettings();
                }
            }
            else
            {
                ResetAdvancedDisplaySettings();
            }

            // Runs after the path targets are final, because the chooser lists the targets of
            // _selectedConfig.
            PopulateAndSelectDisplaySelectionCombo();

            ResetBackupCustomScalingData(false);

            // When the collage window is open, the collage configuration is read again from the
            // driver and copied into that window's editable copy, so its controls follow the new
            // display set.
            if (CollageSettingsWindowInstance.IsVisible)
            {
                DisplayConfig.GetCollageConfiguration(ref CollageSettingsWindowInstance.currentCollageconfig);
                Utils.CloneCollageConfiguration(CollageSettingsWindowInstance.currentCollageconfig, ref CollageSettingsWindowInstance.selectCollageconfig);
                CollageSettingsWindowInstance.UpdateCollageControlsOnDisplayChange();
            }

            if (Utils.IsHybridMode(_selectedConfig.systemTopology.dwOpMode))
            {
                MultipleDisplaysWindowInstance.ShowOnlyHybridRelatedControls();
            }

            // The flag is cleared before the buttons are updated, so the update runs as a normal,
            // non-reset step. Passing false leaves Apply unflagged because nothing was changed by
            // the user.
            _isResetModeInProgress = false;
            UpdateApplyCancelSaveButtons(false);

        }

        /// <summary>
        /// Turns the supported mode types into a sorted list of distinct op modes and rebuilds
        /// OpModeCollection from their display strings. Several mode types can map to the same op
        /// mode, so duplicates are skipped, as are op modes 0 and 6. The list is disabled while it
        /// is rebuilt and stays disabled, with InitOpmodeList not called, when no op mode remains.
        /// </summary>
        private void PopulateOpModesList()
        {
            List<uint> opModesFromCurrConfig = new System.Collections.Generic.List<uint>();

            foreach (uint modeType in SupportedConfig.OpModeDeviceConfigMap.Keys)
            {
                uint opmode = (uint)DataHandler.DisplayConfig.OpmodeFromModeType(modeType);

                if (0 == opmode || opModesFromCurrConfig.IndexOf((uint)opmode) != -1 || opmode.Equals(6u) )
                    continue;

                opModesFromCurrConfig.Add(opmode);
            }
            // Sorting on the numeric op-mode values fixes the order of entries shown to the user.
            opModesFromCurrConfig.Sort();

            MultipleDisplaysWindowInstance.opModeList.IsEnabled = false;
            MultipleDisplaysWindowInstance.OpModeCollection.Clear();

            foreach (uint mode in opModesFromCurrConfig)
            {
                MultipleDisplaysWindowInstance.OpModeCollection.Add(Utils.GetOpModeDisplayString(mode));
            }

            if (MultipleDisplaysWindowInstance.OpModeCollection.Count <= 0)
                return;

            MultipleDisplaysWindowInstance.opModeList.IsEnabled = true;
            MultipleDisplaysWindowInstance.InitOpmodeList();
        }

        /// <summary>
        /// Maps each list string back to its op mode and selects the first one that matches. If
        /// none matches, the current selection is left unchanged.
        /// </summary>
        private void SelectOpMode(igfxDHNLib.OPMODE opmode)
        {
            foreach (string modeString in MultipleDisplaysWindowInstance.OpModeCollection)
            {
                if (opmode == Utils.GetOpModeValue(modeString))
                {
                    MultipleDisplaysWindowInstance.SelectOpmode(modeString);
                    break;
                }
            }
        }
        /// <summary>
        /// Rebuilds each slot's sorted, distinct device options from the supported device
        /// configurations of the selected mode type, then fills the combos in the same order. This
        /// keeps SelectedIndex valid as an index into _deviceOptions. Slot 2 also gets a trailing
        /// "None" item, which sits at index _deviceOptions[2].Count. If the mode type is not in the
        /// map, the combos end up empty except for that None item.
        /// </summary>
        private void PopulateDisplayComboBoxes()
        {
            //Clear Items on each Display ComboBox
            for (int comboIndex = 0; comboIndex < 3; comboIndex++)
            {
                _deviceOptions[comboIndex].Clear();
                _deviceCombos[comboIndex].Items.Clear();
                _deviceCombos[comboIndex].SelectedIndex = -1;
            }
            List<igfxDHNLib.CUI_DEVICE_CONFIG> cuiDevConfigList = new List<igfxDHNLib.CUI_DEVICE_CONFIG>();

            if (SupportedConfig.OpModeDeviceConfigMap.ContainsKey(_selectedConfig.systemTopology.dwOpMode))
            {
                cuiDevConfigList = SupportedConfig.OpModeDeviceConfigMap[_selectedConfig.systemTopology.dwOpMode];
                foreach (igfxDHNLib.CUI_DEVICE_CONFIG cuiDevConfig in cuiDevConfigList)
                {
                    // Each configuration is read until its first zero entry. For example, DispDev
                    // {A, B, 0} adds A to slot 0 and B to slot 1 and nothing to slot 2.
                    for (int displayIndex = 0; displayIndex < 3 && (cuiDevConfig.DispDev[displayIndex] != 0); displayIndex++)
                    {
                        if (_deviceOptions[displayIndex].Contains((uint)cuiDevConfig.DispDev[displayIndex]) == false)
                        {
                            _deviceOptions[displayIndex].Add((uint)cuiDevConfig.DispDev[displayIndex]);
                        }
                    }
                }

            }

            // With two paths, slot 2 also receives the devices from the three-display mode type of
            // the same op mode and collage layout. This lets the user pick a third display that
            // the two-display configurations never list.
            if (2 == _selectedConfig.systemTopology.dwNumOfPaths)
            {
                igfxDHNLib.OPMODE selectedOpmode = DataHandler.DisplayConfig.OpmodeFromModeType(_selectedConfig.systemTopology.dwOpMode);

                // In collage mode this makes the layout at least 1 before it is used to build the
                // three-display mode type.
                SetCollageLayout(selectedOpmode);

                uint subModeType = (uint)DataHandler.DisplayConfig.ModeTypeFromOpmode(selectedOpmode, 3, (igfxDHNLib.CUI_COLLAGE_TYPE)_selectedConfig.systemTopology.collageConfig.dwCollageLayout);

                if (SupportedConfig.OpModeDeviceConfigMap.ContainsKey(subModeType))
                {
                    List<igfxDHNLib.CUI_DEVICE_CONFIG> CUI_DeviceConfigList = SupportedConfig.OpModeDeviceConfigMap[subModeType];

                    foreach (igfxDHNLib.CUI_DEVICE_CONFIG cuiDevConfig in CUI_DeviceConfigList)
                    {
                        if (cuiDevConfig.DispDev[2] != 0)
                        {
                            if (_deviceOptions[2].Contains((uint)cuiDevConfig.DispDev[2]) == false)
                            {
                                _deviceOptions[2].Add((uint)cuiDevConfig.DispDev[2]);
                            }
                        }
                    }
                }
            }
            //Add Device IDs and Device Names to all ComboBox
            for (int comboIndex = 0; comboIndex < 3; comboIndex++)
            {
                // Sorting comes before the names are added, so combo item i always names
                // _deviceOptions[comboIndex][i].
                _deviceOptions[comboIndex].Sort();
                _deviceCombos[comboIndex].IsEnabled = false;
                for (int optionIndex = 0; optionIndex < _deviceOptions[comboIndex].Count; optionIndex++)
                {
                    //Get names and add to dropdown
                    _deviceCombos[comboIndex].Items.Add(Utils.GetDeviceDisplayStrings(_deviceOptions[comboIndex][optionIndex]));
                }

                //None display is considered for 3rd combo index only
                if (comboIndex == 2)
                {
                    _deviceCombos[comboIndex].Items.Add(Utils.LoadResource("NoneDisplay"));
                }

                _deviceCombos[comboIndex].IsEnabled = true;
            }
        }

        /// <summary>
        /// For each slot below the path count, selects the option equal to that path's target,
        /// scanning at most dwAvailDev options. Slots past the path count are set to the None item.
        /// Only slot 2's combo contains that item. The third group box is shown only when three
        /// displays are supported.
        /// </summary>
        private void MakeDisplaycomboBoxesSelection()
        {
            for (uint index = 0; index < 3; index++)
            {
                _deviceCombos[index].SelectedIndex = -1;

                if (index < _selectedConfig.systemTopology.dwNumOfPaths)
                {
                    for (int optionIndex = 0; (optionIndex < SupportedConfig.dwAvailDev) && (optionIndex < _deviceOptions[index].Count); optionIndex++)
                    {
                        if (_deviceOptions[index][optionIndex] == _selectedConfig.systemTopology.pathInfo[index].dwTargetId)
                        {
                            _deviceCombos[index].SelectedIndex = optionIndex;
                            break;
                        }
                    }

                    // If the path's target is not among this slot's options, a replacement is
                    // chosen from the current and available devices. The selection can still stay
                    // -1 if that device is not an option either.
                    if (-1 == _deviceCombos[index].SelectedIndex)
                    {
                        uint deviceID = GetAvailableDeviceIdFromCurrConfig(index, _selectedConfig.systemTopology.pathInfo[index].dwTargetId, _deviceOptions[index]);
                        _deviceCombos[index].SelectedIndex = DeviceIndexInDeviceIDList(deviceID, index);
                    }

                    switch (index)
                    {
                        case 0:
                            Utils.LoadResource("DisplayPrimaryDevice", _deviceGroupBoxes[index]);
                            break;
                        case 1:
                            Utils.LoadResource("Display2ndDevice", _deviceGroupBoxes[index]);
                            break;
                        case 2:
                            Utils.LoadResource("Display3rdDevice", _deviceGroupBoxes[index]);
                            break;
                    }
                }
                else
                {
                    if (_deviceCombos[index].Items.Count > 0)
                    {
                        _deviceCombos[index].SelectedItem = Utils.LoadResource("NoneDisplay");
                    }
                }
            }

            if (false == SupportedConfig.ThreeDisplaysSupported)
            {
                _deviceGroupBoxes[2].Visibility = Visibility.Collapsed;
            }
            else
            {
                _deviceGroupBoxes[2].Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Linear search of a slot's option list. It returns the position, which equals the combo
        /// index, or -1 when the ID is absent.
        /// </summary>
        private int DeviceIndexInDeviceIDList(uint deviceID, uint comboBoxIndex)
        {
            for (int deviceIndex = 0; deviceIndex < _deviceOptions[comboBoxIndex].Count; deviceIndex++)
            {
                if (_deviceOptions[comboBoxIndex][deviceIndex] == deviceID)
                {
                    return deviceIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds a candidate list without duplicates: first the current paths' targets in path
        /// order, then the driver's available displays, leaving out excludeDevId. Devices already
        /// selected in lower-numbered combos are then removed. It returns the first candidate found
        /// in ComboDevIds, or the first candidate if none is found there. For example, with current
        /// {A, B}, exclude A, available {A, B, C} and combo 0 on B, slot 1 gets {B, C}, then {C},
        /// and returns C. An empty candidate list makes the final indexing throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private uint GetAvailableDeviceIdFromCurrConfig(uint index, uint excludeDevId, List<uint> ComboDevIds)
        {
            List<uint> devIds = new List<uint>();

            for (int i = 0; i < _currentConfig.systemTopology.dwNumOfPaths; i++)
            {
                if (devIds.Contains(_currentConfig.systemTopology.pathInfo[i].dwTargetId) == false && excludeDevId != _currentConfig.systemTopology.pathInfo[i].dwTargetId)
                {
                    devIds.Add(_currentConfig.systemTopology.pathInfo[i].dwTargetId);
                }
            }

            igfxDHNLib.CUI_AVAILABLE_DISPLAYS availableDevices = new igfxDHNLib.CUI_AVAILABLE_DISPLAYS();

            DataHandler.DisplayConfig.GetAvailableDevices(ref availableDevices);

            for (int i = 0; i < availableDevices.dwTotalDisplays; i++)
            {
                if (devIds.Contains(availableDevices.DisplayDevices[i].ulCUIID) == false && excludeDevId != availableDevices.DisplayDevices[i].ulCUIID)
                {
                    devIds.Add(availableDevices.DisplayDevices[i].ulCUIID);
                }
            }

            for (int DevCount = 0; DevCount < index; DevCount++)
            {
                if (-1 == _deviceCombos[DevCount].SelectedIndex || _deviceCombos[DevCount].SelectedIndex >= _deviceOptions[DevCount].Count)
                    continue;
                devIds.Remove(_deviceOptions[DevCount][_deviceCombos[DevCount].SelectedIndex]);
            }

            int indexCount = 0;
            for (int deviceIndex = 0; deviceIndex < devIds.Count; deviceIndex++)
            {
                if (ComboDevIds.Contains(devIds[deviceIndex]))
                {
                    indexCount = deviceIndex;
                    break;
                }
            }
            return devIds[indexCount];
        }

        /// <summary>
        /// Remembers the display string chosen before, refills the chooser from the selected paths
        /// and selects that string again by value. If there was no earlier choice or the device is
        /// gone, it falls back to the first entry.
        /// </summary>
        private void PopulateAndSelectDisplaySelectionCombo()
        {
            string selectedDevice = string.Empty;

            if (-1 != DisplaySelectedIndex)
            {
                selectedDevice = DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedValue.ToString();
            }

            DisplaySettingsWindowInstance.comboBoxChooseDisplay.Items.Clear();
            // Listing stops at the first path with a zero target, so paths after a cleared slot
            // are not shown.
            for (uint index = 0; index < _selectedConfig.systemTopology.dwNumOfPaths && _selectedConfig.systemTopology.pathInfo[index].dwTargetId != 0; index++)
            {
                DisplaySettingsWindowInstance.comboBoxChooseDisplay.Items.Add(Utils.GetDeviceDisplayStrings(_selectedConfig.systemTopology.pathInfo[index].dwTargetId));
            }

            if (string.Empty == selectedDevice || -1 == DisplaySettingsWindowInstance.comboBoxChooseDisplay.Items.IndexOf(selectedDevice))
            {
                DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex = 0;
            }
            else
            {
                DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedValue = selectedDevice;
            }
        }

        /// <summary>
        /// Handles a user change of op mode. It derives the display count and mode type, resizes
        /// the selected paths, refills and selects the device combos, and then refreshes settings,
        /// layout and buttons. Calls made during ResetMode are ignored, and any exception is
        /// swallowed.
        /// </summary>
        private void OpModeSelectionChangedHandler()
        {
            if (_isResetModeInProgress == true)
            {
                return;
            }

            ResetCurrAndPrevSelectedPaths();

            igfxDHNLib.OPMODE opmode = CurrentSelectedOpMode();

            uint selectedNoOfDisplays = GetSelectedNumberOfDisplays();

            UpdatePinnedState(selectedNoOfDisplays, false);

            try
            {
                SetCollageLayout(opmode);
                // The mode type combines op mode, display count and collage layout, so
                // SetCollageLayout has to run first.
                _selectedConfig.systemTopology.dwOpMode = (UInt32)IgfxDH.DataHandler.get_ModeTypeFromOpmode(opmode, selectedNoOfDisplays, (igfxDHNLib.CUI_COLLAGE_TYPE)_selectedConfig.systemTopology.collageConfig.dwCollageLayout);

#region Hybrid Mode Handling
                // Hybrid mode shows a warning in place of the display settings and only the hybrid
                // controls. It returns without changing paths or enabling Apply.
                if (Utils.IsHybridMode(_selectedConfig.systemTopology.dwOpMode))
                {
                    DisplaySettingsWindowInstance.HideDisplaySettingsControl(Utils.LoadResource("HybridWarning"), true);
                    if (Utils.IsHybridMode(_selectedConfig.systemTopology.dwOpMode))
                    {
                        MultipleDisplaysWindowInstance.ShowOnlyHybridRelatedControls();
                    }
                    return;
                }
#endregion
                AddOrRemoveDisplayInfoInSelConfig(selectedNoOfDisplays);
                PopulateDisplayComboBoxes();
                if (Utils.IsCollageMode(_selectedConfig.systemTopology.dwOpMode))
                {
                    bool bCollageEnabled = false;
                    DisplayConfig.GetCollageEnableStatus(ref bCollageEnabled);

                    // As in ResetMode, collage with collage disabled in the driver stops once the
                    // combos are filled, before any selection is made.
                    if (bCollageEnabled == false)
                    {
                        MultipleDisplaysWindowInstance.OnConfigurationChanged();
                        return;
                    }
                }
                _isOpModeChangeInProgress = true;
                MakeDisplaycomboBoxesSelection();
                MultipleDisplaysWindowInstance.NumActiveDevices = (int)GetSelectedNumberOfDisplays();
                
                // When the new mode type is unsupported and is 1024 or 2048, but 256 or 512 is
                // supported, the active count is forced to 2. The block below then rebuilds the
                // configuration for two displays.
                if (false == SupportedConfig.OpModeDeviceConfigMap.ContainsKey(_selectedConfig.systemTopology.dwOpMode))
                {
                    if ((1024u == _selectedConfig.systemTopology.dwOpMode) || (2048u == _selectedConfig.systemTopology.dwOpMode))
                    {
                        if (SupportedConfig.OpModeDeviceConfigMap.ContainsKey(256u) || SupportedConfig.OpModeDeviceConfigMap.ContainsKey(512u))
                        {
                            MultipleDisplaysWindowInstance.NumActiveDevices = 2;
                        }
                    }
                }
                // A count that differs from the one used above, as after the two-display fallback,
                // means the mode type, paths and combos are recomputed for the new count.
                if (MultipleDisplaysWindowInstance.NumActiveDevices != selectedNoOfDisplays)
                {
                    selectedNoOfDisplays = (uint)MultipleDisplaysWindowInstance.NumActiveDevices;
                    _selectedConfig.systemTopology.dwOpMode = (UInt32)IgfxDH.DataHandler.get_ModeTypeFromOpmode(opmode, selectedNoOfDisplays, (igfxDHNLib.CUI_COLLAGE_TYPE)_selectedConfig.systemTopology.collageConfig.dwCollageLayout);
                    AddOrRemoveDisplayInfoInSelConfig(selectedNoOfDisplays);
                    PopulateDisplayComboBoxes();
                    MakeDisplaycomboBoxesSelection();
                }
                _isOpModeChangeInProgress = false;
                UpdateSelectedConfigForAllDisplays();
                ResetAdvancedDisplaySettings();
                PopulateAndSelectDisplaySelectionCombo();
                UpdateMonitorLayout();
                MultipleDisplaysWindowInstance.OnConfigurationChanged();
                // On entering a mode type with any bit in 0x0F00 set from one with none, the
                // rotation of all three selected paths is set to 8. The mode types 256, 512, 1024
                // and 2048 tested above all fall inside this mask.
                if ((_selectedConfig.systemTopology.dwOpMode & 0x0F00) != 0 && (_currentConfig.systemTopology.dwOpMode & 0x0F00) == 0)
                {
                    for (uint index = 0; index < 3; index++)
                    {
                        _selectedConfig.systemTopology.pathInfo[index].modeInfo.wRotation = 8;
                    }
                }
                UpdateApplyCancelSaveButtons(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Outside collage the layout is 0. In collage an unset layout becomes 1, and a non-zero
        /// layout is kept.
        /// </summary>
        private void SetCollageLayout(igfxDHNLib.OPMODE opmode)
        {
            if (Utils.IsCollageMode(opmode) == false)
            {
                _selectedConfig.systemTopology.collageConfig.dwCollageLayout = 0;
            }
            else
            {
                if (_selectedConfig.systemTopology.collageConfig.dwCollageLayout == 0)
                {
                    _selectedConfig.systemTopology.collageConfig.dwCollageLayout = 1;
                }
            }
        }
        /// <summary>
        /// Resizes _selectedConfig to the requested number of paths and always sets dwNumOfPaths to
        /// that number. When shrinking, it clears the targets of the dropped slots. When growing,
        /// it keeps the existing paths that have valid combo selections and fills new slots from a
        /// candidate list. Candidates that are active in _currentConfig come first, and their
        /// settings are copied from there.
        /// </summary>
        private void AddOrRemoveDisplayInfoInSelConfig(uint selectedNoOfDisplays)
        {
            if (selectedNoOfDisplays > _selectedConfig.systemTopology.dwNumOfPaths)
            {
                List<uint> availableDeviceIDs = new List<uint>();
                int ACount = 0;
                // Candidates start with up to three applied devices. Only if fewer than three were
                // applied are up to three options per slot added after them.
                for (ACount = 0; (ACount < 3) && (ACount < _appliedDeviceOptions.Count); ACount++)
                {
                    if (availableDeviceIDs.Contains(_appliedDeviceOptions[ACount]) == false)
                    {
                        availableDeviceIDs.Add(_appliedDeviceOptions[ACount]);
                    }
                }
                if (_appliedDeviceOptions.Count < 3)
                {
                    for (ACount = 0; ACount < 3; ACount++)
                    {
                        for (int i = 0; i < 3 && i < _deviceOptions[ACount].Count; i++)
                        {
                            if (availableDeviceIDs.Contains(_deviceOptions[ACount][i]) == false)
                            {
                                availableDeviceIDs.Add(_deviceOptions[ACount][i]);
                            }
                        }
                    }
                }

                ACount = 0;
                // Existing paths are kept while their combos hold valid selections. The first slot
                // without one ends this loop, and it and every later slot are refilled from
                // candidates.
                for (; (ACount < _selectedConfig.systemTopology.dwNumOfPaths) && (_deviceCombos[ACount].SelectedIndex < _deviceOptions[ACount].Count) && (_deviceCombos[ACount].SelectedIndex != -1); ACount++)
                {
                    _selectedConfig.systemTopology.pathInfo[ACount].dwTargetId = _deviceOptions[ACount][_deviceCombos[ACount].SelectedIndex];
                    availableDeviceIDs.Remove(_selectedConfig.systemTopology.pathInfo[ACount].dwTargetId);
                }

                int availableDevCount = availableDeviceIDs.Count;
                int tempCount = 0;

                // Removing an item shifts the next candidate into tempCount, so the index advances
                // only on a miss. For example, with candidates {C, D} where only D is active, C is
                // skipped (tempCount 1), then D is assigned and removed, and the count drops to 1,
                // ending the loop. The next loop then assigns C.
                while (ACount < selectedNoOfDisplays && tempCount < availableDevCount)
                {
                    if (Utils.GetDisplayIndexInCurrentConfig(availableDeviceIDs[tempCount], _currentConfig) != -1)
                    {
                        _selectedConfig.systemTopology.pathInfo[ACount].dwTargetId = availableDeviceIDs[tempCount];
                        UpdateSelectedConfigwithCurrentConfig((int)ACount, Utils.GetDisplayIndexInCurrentConfig(availableDeviceIDs[tempCount], _currentConfig));
                        availableDeviceIDs.Remove(availableDeviceIDs[tempCount]);
                        ACount++;
                        availableDevCount--;
                    }
                    else
                        tempCount++;
                }
                // The remaining candidates fill the slots in order. tempIndex, the candidate's
                // list position, is passed as the current-config index for copying settings.
                for (int tempIndex = 0; (ACount < selectedNoOfDisplays) && (tempIndex < availableDeviceIDs.Count); tempIndex++, ACount++)
                {
                    _selectedConfig.systemTopology.pathInfo[ACount].dwTargetId = availableDeviceIDs[tempIndex];
                    UpdateSelectedConfigwithCurrentConfig((int)ACount, tempIndex);
                }
            }
            else if (selectedNoOfDisplays < _selectedConfig.systemTopology.dwNumOfPaths)
            {
                for (uint index = selectedNoOfDisplays; index < _selectedConfig.systemTopology.dwNumOfPaths; index++)
                {
                    _selectedConfig.systemTopology.pathInfo[index].dwTargetId = 0;
                }
            }
            _selectedConfig.systemTopology.dwNumOfPaths = selectedNoOfDisplays;
        }

        /// <summary>
        /// Single mode means 1 display and OPMODE_NONE means 2. The multi-display modes reuse
        /// lastSelectedNumPaths, raising it to at least 2 and storing that value back. Any other op
        /// mode gives 0.
        /// </summary>
        private uint GetSelectedNumberOfDisplays()
        {
            uint selectedNoOfDisplays = 0;

            switch (CurrentSelectedOpMode())
            {
                case igfxDHNLib.OPMODE.OPMODE_SINGLE:
                    selectedNoOfDisplays = 1;
                    break;
                case igfxDHNLib.OPMODE.OPMODE_NONE:
                    selectedNoOfDisplays = 2;
                    break;
                case igfxDHNLib.OPMODE.OPMODE_COLLAGE:
                case igfxDHNLib.OPMODE.OPMODE_POSSIBLE_CLONE:
                case igfxDHNLib.OPMODE.OPMODE_EXTENDED:
                case igfxDHNLib.OPMODE.OPMODE_HYBRID_GRAPHICS:
                    if (2 > lastSelectedNumPaths)
                    {
                        lastSelectedNumPaths = 2;
                    }
                    selectedNoOfDisplays = lastSelectedNumPaths;
                    break;
            }

            return selectedNoOfDisplays;
        }

        /// <summary>
        /// After the user picks a device in combo comboBoxIndex, this adjusts the other combos so
        /// the selection stays a supported device configuration, and returns whether any combo was
        /// changed. In single mode it returns false without checking. When no configuration fits,
        /// it drops one path and calls itself again.
        /// </summary>
        private bool MakeDisplaySelectionValid(uint comboBoxIndex)
        {
            bool isSelctionModified = false;

            //Save the current selection in a list
            if (igfxDHNLib.OPMODE.OPMODE_SINGLE == CurrentSelectedOpMode())
            {
                return isSelctionModified;
            }

            uint[] comboSelectedDeviceIDs = new uint[3];
            int changedSelectionComboIndex = -1;
            int tempDevices = 0;
            // Slots with no valid selection, the None item or an index out of range count as
            // device 0. tempDevices counts the real selections. If several combos show the same
            // device as the changed combo, the last one found is recorded.
            for (int index = 0; index < 3; index++)
            {
                if (-1 == _deviceCombos[index].SelectedIndex || _deviceCombos[index].SelectedItem.Equals(Utils.LoadResource("NoneDisplay")) || _deviceCombos[index].SelectedIndex >= SupportedConfig.dwAvailDev || _deviceCombos[index].SelectedIndex >= _deviceOptions[index].Count)
                {
                    comboSelectedDeviceIDs[index] = 0;
                    continue;
                }
                comboSelectedDeviceIDs[index] = _deviceOptions[index][_deviceCombos[index].SelectedIndex];
                tempDevices++;

                if (index != comboBoxIndex && _deviceCombos[comboBoxIndex].SelectedIndex >= 0 && _deviceCombos[comboBoxIndex].SelectedIndex < _deviceOptions[comboBoxIndex].Count && comboSelectedDeviceIDs[index] == _deviceOptions[comboBoxIndex][_deviceCombos[comboBoxIndex].SelectedIndex])
                {
                    changedSelectionComboIndex = index;
                }
            }

            //If selected index is previously selected in other combos, then set the other combo to the saved selection in our list
            if (-1 != changedSelectionComboIndex)
            {
                _isDisplaySelValInProgress = true;
                _deviceCombos[changedSelectionComboIndex].SelectedIndex = _deviceOptions[changedSelectionComboIndex].IndexOf(_selectedConfig.systemTopology.pathInfo[(int)comboBoxIndex].dwTargetId);
                comboSelectedDeviceIDs[changedSelectionComboIndex] = _selectedConfig.systemTopology.pathInfo[(int)comboBoxIndex].dwTargetId;
                _isDisplaySelValInProgress = false;
                isSelctionModified = true;
            }

            // If the previous state was valid, no further checks are made when every ordering of
            // the available devices is supported (the configuration count equals the permutation
            // count). They are also skipped when the real selections do not match the path count.
            if (_isValidConfigs == true && SupportedConfig.OpModeDeviceConfigMap.ContainsKey(_selectedConfig.systemTopology.dwOpMode))
            {
                if (SupportedConfig.OpModeDeviceConfigMap[_selectedConfig.systemTopology.dwOpMode].Count == MathUtils.NumberOfPermutations(SupportedConfig.dwAvailDev, _selectedConfig.systemTopology.dwNumOfPaths))
                {
                    return isSelctionModified;
                }
                else if (tempDevices != _selectedConfig.systemTopology.dwNumOfPaths)
                {
                    return isSelctionModified;
                }
            }

            bool bCouldNotFindMatching = false;
            List<igfxDHNLib.CUI_DEVICE_CONFIG> matchingConfigs = SupportedConfig.OpModeDeviceConfigMap.ContainsKey(_selectedConfig.systemTopology.dwOpMode) ?
                new List<igfxDHNLib.CUI_DEVICE_CONFIG>(SupportedConfig.OpModeDeviceConfigMap[_selectedConfig.systemTopology.dwOpMode]) :
                new List<igfxDHNLib.CUI_DEVICE_CONFIG>();

            if (SupportedConfig.OpModeDeviceConfigMap.ContainsKey(_selectedConfig.systemTopology.dwOpMode))
            {
                // An exact match over all three slots sets bCouldNotFindMatching and makes the
                // method return. Otherwise, configurations whose device in the changed slot
                // differs are removed, and i steps back so the shifted entry is checked.
                for (int i = 0; i < matchingConfigs.Count; i++)
                {
                    int count = 0;
                    for (; count < 3; count++)
                    {
                        if (comboSelectedDeviceIDs[count] != matchingConfigs[i].DispDev[count])
                            break;
                    }

                    if (3 == count)
                    {
                        bCouldNotFindMatching = true;
                        break;
                    }
                    else if (matchingConfigs[i].DispDev[(int)comboBoxIndex] != comboSelectedDeviceIDs[comboBoxIndex])
                    {
                        matchingConfigs.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (bCouldNotFindMatching)
            {
                return isSelctionModified;
            }

            isSelctionModified = true;

            int displayIndexInDeviceConfig = 0;

            // After an invalid state, the scan looks for a configuration whose device in slot 0 or
            // 1, other than the changed slot, equals that path's current target. The scan position
            // carries over between the two slots.
            if (_isValidConfigs == false)
            {
                int deviceConfigCount = 0;
                for (int i = 0; i < 2; i++)
                {
                    if (i != comboBoxIndex)
                    {
                        for (; deviceConfigCount < matchingConfigs.Count; deviceConfigCount++)
                        {
                            if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId == matchingConfigs[deviceConfigCount].DispDev[i])
                            {
                                displayIndexInDeviceConfig = deviceConfigCount;
                                break;
                            }
                        }
                    }
                }
            }

            _isDisplaySelValInProgress = true;

            // A slot whose device from the first matching configuration is among its options gets
            // the chosen configuration's device. Otherwise its selection is set to index Count,
            // which in slot 2 is the None item.
            for (int dispIndex = 0; dispIndex < 3 && matchingConfigs.Count > 0; dispIndex++)
            {
                int changedDeviceIndex = _deviceOptions[dispIndex].IndexOf((uint)matchingConfigs[0].DispDev[dispIndex]);
                if (changedDeviceIndex != -1)
                {
                    _deviceCombos[dispIndex].SelectedIndex = _deviceOptions[dispIndex].IndexOf((uint)matchingConfigs[displayIndexInDeviceConfig].DispDev[dispIndex]);
                }
                else
                {
                    _deviceCombos[dispIndex].SelectedIndex = _deviceOptions[dispIndex].Count;
                }
            }

            //A flag for instance used in ondisplayswitch that when display count is 1.we are not inside mult config where two monitor opmodes need to be enabled back.
            if (_selectedConfig.systemTopology.dwNumOfPaths == 1.0 && !_isValidConfigs)
            {
                _selectedConfig.systemTopology.pathInfo[0].dwTargetId = _deviceOptions[0][_deviceCombos[0].SelectedIndex];
                SelectOpMode(igfxDHNLib.OPMODE.OPMODE_SINGLE);
            }

            // No configuration fits, so one path is dropped. Mode type 1 is used for a single
            // display, otherwise the mode type is rebuilt, and validation runs again with the
            // smaller topology. For example, three paths become two and the search repeats.
            if (0 == matchingConfigs.Count)
            {
                _isValidConfigs = false;
                _selectedConfig.systemTopology.dwNumOfPaths -= 1;

                if (_selectedConfig.systemTopology.dwNumOfPaths == 1)
                {
                    _selectedConfig.systemTopology.dwOpMode = 1;
                }
                else
                {
                    _selectedConfig.systemTopology.dwOpMode = (UInt32)IgfxDH.DataHandler.get_ModeTypeFromOpmode(CurrentSelectedOpMode(), _selectedConfig.systemTopology.dwNumOfPaths, (igfxDHNLib.CUI_COLLAGE_TYPE)_selectedConfig.systemTopology.collageConfig.dwCollageLayout);
                }

                MakeDisplaySelectionValid(comboBoxIndex);
            }
            else
            {
                _isValidConfigs = true;
            }

            _isDisplaySelValInProgress = false;

            return isSelctionModified;
        }

        /// <summary>
        /// Two modes count as equal when source width and height, refresh rate, rotation and
        /// progressive flag all match. No other field of the mode is compared.
        /// </summary>
        private bool isModeInfoSame(igfxDHNLib.CUI_MODE_INFO sourceMode , igfxDHNLib.CUI_MODE_INFO targetMode)
        {
            bool bRetVal = sourceMode.wSourceX == targetMode.wSourceX &&
                sourceMode.wSourceY == targetMode.wSourceY &&
                sourceMode.wRefreshRate == targetMode.wRefreshRate && 
                sourceMode.wRotation == targetMode.wRotation && 
                sourceMode.bIsProgressive == targetMode.bIsProgressive;
            return bRetVal;
        }       

        /// <summary>
        /// Applies a new primary-display choice. It is ignored with no paths or no selection.
        /// Unless a validation is already running, MakeDisplaySelectionValid(0) first adjusts the
        /// other combos, and the method stops if that leaves combo 0 without a selection.
        /// </summary>
        private void PrimaryDisplaySelectionChanged()
        {
            if (_selectedConfig.systemTopology.dwNumOfPaths < 1 || -1 == _deviceCombos[0].SelectedIndex)
            {
                return;
            }

            bool bSelModified = false;

            if (false == _isDisplaySelValInProgress)
            {
                bSelModified = MakeDisplaySelectionValid(0);

                if (-1 == _deviceCombos[0].SelectedIndex)
                    return;
            }

            // Path 0 always holds the primary display, with source 0.
            _selectedConfig.systemTopology.pathInfo[0].dwTargetId = _deviceOptions[0][_deviceCombos[0].SelectedIndex];
            _selectedConfig.systemTopology.pathInfo[0].eImpOrdinal = igfxDHNLib.CUI_IMP_ORDINAL.CUI_IMP_ORDINAL_PRIMARY;
            _selectedConfig.systemTopology.pathInfo[0].dwSourceId = 0;
            UpdatePinnedState(_selectedConfig.systemTopology.dwNumOfPaths, false);

            // During a reset or validation only the path data is updated. The portrait swap, the
            // topology handling and the button state are left to the code that started it.
            if (true == _isResetModeInProgress || true == _isDisplaySelValInProgress)
            {
                return;
            }

            // This must follow the write to path 0, because UpdateModeForPotraitClone compares the
            // new primary target with the driver's current one.
            if (Utils.IsCloneMode(_selectedConfig.systemTopology.dwOpMode))
            {
                UpdateModeForPotraitClone();
            }

            HandleDisplayTopologySelectionChange(0, bSelModified, false);

            UpdateApplyCancelSaveButtons(true);
        }

        /// <summary>
        /// If exactly one of the selected primary and the current primary is a portrait panel, the
        /// primary's rotation is set to 8. The source width and height of every selected path are
        /// then swapped, so 1920x1080 becomes 1080x1920.
        /// </summary>
        private void UpdateModeForPotraitClone()
        {
            bool isPortraitPanelPrev = DisplayConfig.IsPotraitPanel(_selectedConfig.systemTopology.pathInfo[0].dwTargetId);
            bool isPortraitPanelCurr = DisplayConfig.IsPotraitPanel(_currentConfig.systemTopology.pathInfo[0].dwTargetId);

            if ((isPortraitPanelPrev && !isPortraitPanelCurr) || (!isPortraitPanelPrev && isPortraitPanelCurr))
            {
                _selectedConfig.systemTopology.pathInfo[0].modeInfo.wRotation = 8;
                for (uint displayIndex = 0; displayIndex < _selectedConfig.systemTopology.dwNumOfPaths; displayIndex++)
                {
                    ushort width = _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceX;
                    _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceX = _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceY;
                    _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceY = width;
                }
            }
        }
    }
}
