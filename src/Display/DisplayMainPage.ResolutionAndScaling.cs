/*
 * Handles the display page's reaction to picking the second or third display, and rebuilds the
 * resolution list and scaling controls for the display being edited. The selection handlers write
 * a target id, ordinal and source id into a path entry of _selectedConfig. They then go through
 * HandleDisplayTopologySelectionChange, which refreshes the path's mode data, repopulates the
 * display combo and redraws the monitor layout. Resolution setup runs InitResolutionControls, then
 * PopulateSettings, GetGraphicsModeList, PopulateAndSelectResolutionList and PopulateResolution,
 * with _graphicsModes shared between them. Scaling setup runs InitScaling, then
 * GetSupportedScalings, then GetCompensation, and keeps a three-slot backupCustomScalingData array
 * of custom-scaling snapshots indexed by path position. Most methods read and write the shared
 * _selectedConfig and compare it against _currentConfig.
 */
using igfxDHNLib;
using GfxUI.DataHandler;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Controls.Primitives;

namespace GfxUI.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        /// <summary>
        /// Runs when the second display combo changes, and does nothing unless the topology has at
        /// least two paths and the combo has a selection. It validates first, then writes path 1.
        /// During a reset or a running validation pass it stops after writing the path entry, so
        /// the topology refresh and button update happen only for a direct user change.
        /// </summary>
        private void SecondaryDisplaySelectionChanged()
        {
            if (_selectedConfig.systemTopology.dwNumOfPaths < 2 ||
               -1 == _deviceCombos[1].SelectedIndex)
            {
                return;
            }

            // Stays false when validation is skipped, so HandleDisplayTopologySelectionChange then
            // updates only path 1 rather than every path.
            bool conflictFound = false;
            // A validation pass that is already running is not started again; the path entry below
            // is still written.
            if (!_isDisplaySelValInProgress)
            {
                conflictFound = MakeDisplaySelectionValid(1);

                // Validation can clear the combo's selection, and indexing _deviceOptions[1] with
                // -1 would fail, so the check is repeated here.
                if (-1 == _deviceCombos[1].SelectedIndex)
                {
                    return;
                }
            }

            // _deviceOptions[1] is parallel to the combo's items, so the selected index maps
            // straight to a target id.
            _selectedConfig.systemTopology.pathInfo[1].dwTargetId = _deviceOptions[1][_deviceCombos[1].SelectedIndex];
            _selectedConfig.systemTopology.pathInfo[1].eImpOrdinal = CUI_IMP_ORDINAL.IGFX_IMP_ORDINAL_SECONDARY;
            UpdatePinnedState(_selectedConfig.systemTopology.dwNumOfPaths, false);

            // In clone mode each path gets a source id equal to its path index (1 here, 2 for the
            // third display); in other modes every path shares source 0.
            if (CurrentSelectedOpMode() == OPMODE.IGFX_CLONE)
            {
                _selectedConfig.systemTopology.pathInfo[1].dwSourceId = 1;
            }
            else
            {
                _selectedConfig.systemTopology.pathInfo[1].dwSourceId = 0;
            }

            if (_isResetModeInProgress || _isDisplaySelValInProgress)
            {
                return;
            }

            HandleDisplayTopologySelectionChange(1, conflictFound);

            UpdateApplyCancelSaveButtons(true);
        }

        /// <summary>
        /// Runs when the third display combo changes. Unlike the secondary handler, it first
        /// resizes the selected config to the active-display count from the multiple-displays
        /// window. It then recomputes the collage layout and op mode before handling path 2 itself.
        /// </summary>
        private void ThirdDisplaySelectionChanged()
        {
            if (-1 == _deviceCombos[2].SelectedIndex)
            {
                return;
            }

            // Must run before the path-count checks below, because it can change dwNumOfPaths,
            // which those checks read.
            AddOrRemoveDisplayInfoInSelConfig((uint)MultipleDisplaysWindowInstance.NumActiveDevices);

            if (_selectedConfig.systemTopology.dwNumOfPaths < 2)
            {
                return;
            }

            SetCollageLayout(CurrentSelectedOpMode());

            lastSelectedNumPaths = _selectedConfig.systemTopology.dwNumOfPaths;
            // The op mode is derived from the UI op mode, the number of selected displays and the
            // collage layout just set. SetCollageLayout must therefore run before this line.
            _selectedConfig.systemTopology.dwOpMode = (uint)(int)
                                                      IgfxDH.DataHandler.get_ModeTypeFromOpmode(CurrentSelectedOpMode(),
                                                                                     GetSelectedNumberOfDisplays(),
                                                                                     (CUI_COLLAGE_TYPE)_selectedConfig.systemTopology.collageConfig.dwCollageLayout);
            UpdatePinnedState(_selectedConfig.systemTopology.dwNumOfPaths, false);

            // With fewer than three paths there is no path 2 to write. Every path's config is
            // refreshed instead (third argument true), and the method returns before touching
            // pathInfo[2].
            if (_selectedConfig.systemTopology.dwNumOfPaths < 3)
            {
                HandleDisplayTopologySelectionChange(2, false, true);
                UpdateMonitorLayout();
                UpdateApplyCancelSaveButtons(true);
                return;
            }

            bool conflictFound = false;
            if (!_isDisplaySelValInProgress)
            {
                conflictFound = MakeDisplaySelectionValid(2);
                // As in the secondary handler, validation may leave no selection, so the index is
                // re-checked before it is used.
                if (-1 == _deviceCombos[2].SelectedIndex)
                {
                    return;
                }
            }

            _selectedConfig.systemTopology.pathInfo[2].dwTargetId = _deviceOptions[2][_deviceCombos[2].SelectedIndex];
            _selectedConfig.systemTopology.pathInfo[2].eImpOrdinal = CUI_IMP_ORDINAL.IGFX_IMP_ORDINAL_TERTIARY;

            if (CurrentSelectedOpMode() == OPMODE.IGFX_CLONE)
            {
                _selectedConfig.systemTopology.pathInfo[2].dwSourceId = 2;
            }
            else
            {
                _selectedConfig.systemTopology.pathInfo[2].dwSourceId = 0;
            }

            // Reset and validation passes stop here, after the path entry has been updated but
            // before any refresh.
            if (_isResetModeInProgress || _isDisplaySelValInProgress)
            {
                return;
            }

            HandleDisplayTopologySelectionChange(2, conflictFound);

            UpdateMonitorLayout();
            UpdateApplyCancelSaveButtons(true);
        }

        /// <summary>
        /// Refreshes derived state after a path entry changed. If the config has no mode list, it
        /// only repopulates the display combo; in multi-tile mode it also reloads bezel values and
        /// notifies the multiple-displays window. Otherwise, unless an op-mode change is in
        /// progress, it updates path configs, resets advanced settings and backup scaling, and
        /// redraws the layout.
        /// </summary>
        private void HandleDisplayTopologySelectionChange(uint displayIndex, bool conflictFound, bool updateSelectedConfigForAllDisplays = false)
        {
            CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(CurrentSelectedDisplayID());
            // In extended mode the advanced settings are reset for any selected display that is
            // not eDP. This happens before the mode-list check and regardless of its outcome.
            if (OPMODE.IGFX_EXTENDED == CurrentSelectedOpMode() && displayType != CUI_DISPLAY_TYPE.IGFX_eDP)
            {
                ResetAdvancedDisplaySettings();
            }

            if (!DisplayConfig.IsModeListAvailableForConfig(ref _selectedConfig))
            {
                PopulateAndSelectDisplaySelectionCombo();

                if (OPMODE.IGFX_MULTITILE == CurrentSelectedOpMode())
                {
                    // Bezel values are fetched into _selectedConfig before listeners are told the
                    // configuration changed.
                    IgfxDH.DataHandler.get_bezelValues(ref _selectedConfig);
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();
                }
                return;
            }


            // While an op-mode change is running, the whole refresh below is skipped, including
            // the combo and layout updates.
            if (!_isOpModeChangeInProgress)
            {
                // When mIgnoreDisplaySwitching is set, path configs are left as they are, but the
                // combo, advanced settings, backup scaling and layout are still refreshed.
                if (!mIgnoreDisplaySwitching)
                {
                    if (updateSelectedConfigForAllDisplays)
                    {
                        UpdateSelectedConfigForAllDisplays();
                    }
                    else
                    {
                        UpdateSelectedConfigForDisplay(conflictFound, displayIndex);
                    }
                }

                // Advanced settings are kept while an apply is in progress.
                if (!bApplyInProgress)
                {
                    ResetAdvancedDisplaySettings();
                }
                PopulateAndSelectDisplaySelectionCombo();
                MultipleDisplaysWindowInstance.OnConfigurationChanged();
                // Passing true forces every backup slot to be cleared and refilled from the new
                // config, but only when no profile or the default profile entry is selected.
                ResetBackupCustomScalingData(true);

                UpdateMonitorLayout();
            }
        }

        /// <summary>
        /// Refreshes every path when a conflict was found or the op mode is collage or multi-tile;
        /// otherwise it refreshes only the path at deviceIndex.
        /// </summary>
        private void UpdateSelectedConfigForDisplay(bool conflictFound, uint deviceIndex)
        {
            if (conflictFound ||
                CurrentSelectedOpMode() == OPMODE.CUI_COLLAGE ||
                CurrentSelectedOpMode() == OPMODE.IGFX_MULTITILE)
            {
                UpdateSelectedConfigForAllDisplays();
            }
            else
            {
                DisplayConfig.UpdateSelectedConfig(deviceIndex,
                                                   ref _selectedConfig,
                                                   31u);
            }
        }

        /// <summary>
        /// Returns false as soon as any active path has target id 0. With zero paths the loop never
        /// runs and the result is true.
        /// </summary>
        private bool IsSelectedConfigValid()
        {
            for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
            {
                if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId == 0)
                {
                    return false;
                }
            }

            return true;
        }

        private static _CUI_SCAN_LINE_ORDER GetScanLineOrder(bool isInterlaced)
        {
            return isInterlaced ? _CUI_SCAN_LINE_ORDER.CUI_INTERLACED : _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE;
        }

        /// <summary>
        /// Refreshes paths 0 through dwNumOfPaths minus one in order, each call receiving the same
        /// _selectedConfig by reference.
        /// </summary>
        private void UpdateSelectedConfigForAllDisplays()
        {
            for (uint i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; ++i)
            {
                DisplayConfig.UpdateSelectedConfig(i,
                                                   ref _selectedConfig,
                                                   31u);
            }
        }

        /// <summary>
        /// Writes the device id, op mode and mode fields into scalingOptions, then asks the data
        /// handler to fill in the scaling data for that mode against _selectedConfig. Any other
        /// fields keep what the caller set. An exception from the data handler is caught and
        /// reported as false; true means the call returned normally.
        /// </summary>
        private bool GetCompensation(uint deviceID, ushort hzRes, ushort vtRes, ushort refreshRate, ushort bPP, _CUI_SCAN_LINE_ORDER scanLineOrder, uint opMode, ref _CUI_ASPECT_OPTIONS scalingOptions, int displayIndex)
        {
            scalingOptions.dwDeviceID = deviceID;
            scalingOptions.dwOperatingMode = opMode;

            scalingOptions.mode.vmHzRes = hzRes;
            scalingOptions.mode.vmVtRes = vtRes;
            scalingOptions.mode.vmRefreshRate = refreshRate;
            scalingOptions.mode.vmPixelDepth = bPP;
            // InterlaceFlag is 1 only for an interlaced scan order; any other value is sent as 0.
            scalingOptions.mode.InterlaceFlag = (ushort)(scanLineOrder == _CUI_SCAN_LINE_ORDER.CUI_INTERLACED ? 1 : 0);

            bool result = false;
            try
            {
                IgfxDH.DataHandler.get_GetScalingWithGivenConfig(
                    ref scalingOptions,
                    ref _selectedConfig
                    );
                result = true;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Queries scaling for a path using the mode already stored in its entry rather than the UI
        /// selection. The colour depth is shifted right by two before it is passed, so a stored 128
        /// is sent as 32. The boolean result is discarded, so callers cannot tell whether the query
        /// succeeded.
        /// </summary>
        private void GetSelectedDisplayCompensation(int displayIndex, ref _CUI_ASPECT_OPTIONS scalingOptions)
        {
            GetCompensation(_selectedConfig.systemTopology.pathInfo[displayIndex].dwTargetId,
                            _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceX,
                            _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wSourceY,
                            _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wRefreshRate,
                            (ushort)(_selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.wColorBPP >> 2),
                            _selectedConfig.systemTopology.pathInfo[displayIndex].modeInfo.bIsProgressive,
                            _selectedConfig.systemTopology.dwOpMode,
                            ref scalingOptions,
                            displayIndex);
        }

        /// <summary>
        /// A DevId of 0 does nothing. Otherwise the path whose target id equals DevId is looked up;
        /// if none matches, deviceIndex stays 0 and path 0 is populated. Exceptions are written to
        /// debug output only when Utils.bShowExceptoin is set, and otherwise dropped.
        /// </summary>
        public void InitResolutionControls(int DevId)
        {
            if (0 != DevId)
            {
                int deviceIndex = 0;
                try
                {
                    for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                    {
                        if (DevId == _selectedConfig.systemTopology.pathInfo[i].dwTargetId)
                        {
                            deviceIndex = i;
                            break;
                        }
                    }

                    PopulateSettings(deviceIndex);
                }
                catch (Exception genexc)
                {
                    if (Utils.bShowExceptoin)
                    {
                        Debug.WriteLine("InitResolutionControls: " + genexc.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The mode list has to be loaded first because the resolution list reads _graphicsModes.
        /// If loading fails, nothing else is refreshed and the controls keep their previous
        /// content.
        /// </summary>
        private void PopulateSettings(int deviceIndex)
        {
            if (!GetGraphicsModeList(deviceIndex))
            {
                return;
            }

            SetBandwidthRestrictionMsgInTooltip();
            PopulateAndSelectResolutionList(deviceIndex);

            PopulateAdvancedOptions();
        }

        /**
         * @brief Get GraphicsMode list for specific display.
         * @param deviceIndex display index.
         * @return false is there no available graphic mode for this display.
         */
        private bool GetGraphicsModeList(int deviceIndex)
        {
            // When an inactive configuration profile is shown, the mode list is built from the
            // stored config instead of being queried for the display.
            if (DisplayConfig.IsInactiveConfigProfileShownInWinT())
            {
                return _graphicsModes.CreateGraphicsModeListFromConfig(deviceIndex,
                                                                       ref _selectedConfig);
            }

            // A selected topology that differs from the current one gets no mode list, so
            // PopulateSettings stops.
            if (IsInactiveConfigurationSelectedInWinT())
            {
                return false;
            }

            return _graphicsModes.GetGraphicsModeList(deviceIndex,
                                                      ref _selectedConfig);
        }

        /// <summary>
        /// True when the selected topology is not the same as the current topology.
        /// </summary>
        public bool IsInactiveConfigurationSelectedInWinT()
        {
            return !DisplayConfig.IsConfigTopologySameAsCurrentTopology(ref _selectedConfig);
        }

        /// <summary>
        /// With zero paths it returns without touching the control. Otherwise it disables the
        /// control while the list is rebuilt, selects the entry matching the path's stored source
        /// size and re-enables the control. bInternalUpdate is always false on a normal return.
        /// </summary>
        private void PopulateAndSelectResolutionList(int selectedDeviceIndex)
        {
            if (0 == _selectedConfig.systemTopology.dwNumOfPaths)
            {
                return;
            }

            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.IsEnabled = false;

            ResolutionViewModel.CurrentSelectedIndex = -1;
            ResolutionViewModel.Items.Clear();
            PopulateResolution(selectedDeviceIndex);

            // For a profile that is neither the current settings nor a preset, bInternalUpdate is
            // set for the selections made below and cleared at the end.
            if (!ProfileUtils.IsCurrentSettings(GetCurrentSelectedDisplayProfileName()) &&
                !ProfileUtils.IsPresetProfile(GetCurrentSelectedDisplayProfileName()))
            {
                bInternalUpdate = true;
            }

            // When a swap is required, the lookup text is built with wSourceY as the first format
            // argument and wSourceX as the second, the reverse of the branch below.
            if (DisplayConfig.IsResolutionSwapRequired(selectedDeviceIndex,
                                                       ref _selectedConfig,
                                                       ref _currentConfig))
            {
                ResolutionViewModel.Select(string.Format(CultureInfo.CurrentUICulture,
                                                       Utils.LoadResource("ResolutionFormat"),
                                                       _selectedConfig.systemTopology.pathInfo[selectedDeviceIndex].modeInfo.wSourceY,
                                                       _selectedConfig.systemTopology.pathInfo[selectedDeviceIndex].modeInfo.wSourceX));
            }
            else
            {
                ResolutionViewModel.Select(string.Format(CultureInfo.CurrentUICulture,
                                                   Utils.LoadResource("ResolutionFormat"),
                                                   _selectedConfig.systemTopology.pathInfo[selectedDeviceIndex].modeInfo.wSourceX,
                                                   _selectedConfig.systemTopology.pathInfo[selectedDeviceIndex].modeInfo.wSourceY));
            }

            // If no entry matched the stored size and the list is not empty, the last entry in the
            // list is selected.
            if (-1 == ResolutionViewModel.CurrentSelectedIndex &&
                0 < ResolutionViewModel.Items.Count)
            {
                ResolutionViewModel.Select(ResolutionViewModel.Items[ResolutionViewModel.Items.Count - 1]);
            }

            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.IsEnabled = true;

            bInternalUpdate = false;
        }

        /// <summary>
        /// Builds one text per graphics mode and drops repeats, so modes that format to the same
        /// text appear once, in the order first seen. The rotation check uses the selected path's
        /// display in the current config. In clone or collage mode it uses path 0's display
        /// instead, and in clone mode it is forced to path 0 of the current config.
        /// </summary>
        private void PopulateResolution(int selectedDeviceIndex)
        {
            List<string> resolutionsList = new List<string>();

            // The index is reset to -1 here and is not set again in this method.
            _currentResolutionIndex = -1;

            for (int i = 0; i < _graphicsModes.GraphicsModeList.Count; ++i)
            {
                string resolutionText;
                int displayIndexInCurrentConfig = -1;

                if (!Utils.IsCloneOrCollageMode(_selectedConfig.systemTopology.dwOpMode))
                {
                    displayIndexInCurrentConfig =
                        Utils.GetDisplayIndexInCurrentConfig(_selectedConfig.systemTopology.pathInfo[selectedDeviceIndex].dwTargetId,
                                                             _currentConfig);
                }
                else
                {
                    displayIndexInCurrentConfig =
                        Utils.GetDisplayIndexInCurrentConfig(_selectedConfig.systemTopology.pathInfo[0].dwTargetId,
                                                             _currentConfig);
                }

                if (Utils.IsCloneMode(_selectedConfig.systemTopology.dwOpMode))
                {
                    displayIndexInCurrentConfig = 0;
                }

                // An index of -1 means the display is not in the current config, so no swap is
                // applied. Otherwise, if the rotation value ANDed with 5 is non-zero, vertical
                // resolution becomes the first format argument.
                if (displayIndexInCurrentConfig != -1 &&
                    0 != (_currentConfig.systemTopology.pathInfo[displayIndexInCurrentConfig].modeInfo.wRotation &
                          5))
                {
                    resolutionText = string.Format(CultureInfo.CurrentUICulture,
                                                 Utils.LoadResource("ResolutionFormat"),
                                                 _graphicsModes.GraphicsModeList[i].U16VtRes,
                                                 _graphicsModes.GraphicsModeList[i].U16HzRes);
                }
                else
                {
                    resolutionText = string.Format(CultureInfo.CurrentUICulture,
                                                       Utils.LoadResource("ResolutionFormat"),
                                                       _graphicsModes.GraphicsModeList[i].U16HzRes,
                                                       _graphicsModes.GraphicsModeList[i].U16VtRes);
                }

                if (resolutionsList.IndexOf(resolutionText) == -1)
                {
                    resolutionsList.Add(resolutionText);
                }
            }

            // The items are replaced with a new collection rather than updated in place.
            ResolutionViewModel.Items = new ObservableCollection<string>(resolutionsList);
        }

        /// <summary>
        /// Returns null if the control's DataContext is not a CommonViewModel.
        /// </summary>
        private CommonViewModel ResolutionViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.DataContext as CommonViewModel;
            }
        }

        private CommonViewModel RefreshRateViewModel
        {
            get
            {
                return
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.refreshRateControl.DataContext as CommonViewModel;
            }
        }

        /// <summary>
        /// The scaling methods below use this combo index directly as the index into
        /// _selectedConfig's pathInfo.
        /// </summary>
        public int DisplaySelectedIndex
        {
            get
            {
                return DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex;
            }
            set
            {
                DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Rebuilds the scaling list for the selected resolution and refresh rate. It keeps each
        /// supported option and selects the stored compensation if it is listed, otherwise the
        /// preferred option, otherwise the first entry. It then sets up the custom sliders and
        /// shows the override checkbox only when that applies.
        /// </summary>
        private void InitScaling()
        {
            _CUI_ASPECT_OPTIONS scalingOptions = new _CUI_ASPECT_OPTIONS();

            // The scan order comes from the interlaced flag of the currently selected refresh-rate
            // entry.
            _CUI_SCAN_LINE_ORDER scanLineOrder =
                RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex] ? _CUI_SCAN_LINE_ORDER.CUI_INTERLACED : _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE;

            // If the query fails, the method returns before the list is cleared, so the previous
            // scaling list and control remain.
            if (!GetSupportedScalings(ref scalingOptions, scanLineOrder))
            {
                return;
            }

            string currentScaling = "";

            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Clear();
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.Content = Utils.LoadResource("OverrideApplicationSettings");

            foreach (Utils.CIntStringPair mp in ScalingStrings)
            {
                // An option is listed when IsSupported accepts the supported-aspect mask. The
                // option whose value equals the stored compensation becomes the initial selection.
                if (mp.IsSupported(scalingOptions.dwSupportedAspectOption))
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Add(mp.ToString());

                    if (_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation ==
                        Utils.GetScalingValue(mp.ToString()))
                    {
                        currentScaling = mp.ToString();
                    }
                }
            }

            // Computed here because IsOverrideScalingApplicable, called below, reads this field.
            isOnlyOneGPUScalingSupported = IsOnlyOneGPUScalingSupported(scalingOptions);
            if (DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Count > 0)
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Init(Utils.LoadResource("DisplayScaling"),
                                                                                                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList,
                                                                                                        currentScaling,
                                                                                                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingSelectionChanged);
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.SetMaxItems(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Count);

                // The stored compensation was not in the list, so the preferred option is selected
                // and written back into the config. The loop does not break, so if several entries
                // match, the last one wins.
                if (DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected() == null)
                {
                    foreach (string scalingValue in DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList)
                    {
                        if (Utils.GetScalingValue(scalingValue) == scalingOptions.dwPreferredAspectOption)
                        {
                            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation =
                                Utils.GetScalingValue(scalingValue);
                            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Select(scalingValue);
                        }
                    }
                }

                // Still nothing selected: the first list entry is used and written into the
                // config, so the config and the control agree.
                if (DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected() == null)
                {
                    _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation =
                        Utils.GetScalingValue(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList[0]);

                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Select(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList[0]);
                }
            }

            // For custom compensation the sliders are loaded from wCustomX and wCustomY and given
            // a range of 0 to 100 in steps of 1.
            if ((uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM ==
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Minimum = 0;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Maximum = 100;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.TickFrequency = 1;

                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Minimum = 0;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Maximum = 100;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.TickFrequency = 1;
            }

            if (IsOverrideScalingApplicable(scalingOptions))
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingGrid.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.IsChecked =
                    (_OVERRIDE_SCALING.OVERRIDE_SCALING_ON ==
                     _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].overrideScaling);
            }
            else
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.Visibility = Visibility.Collapsed;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingGrid.Visibility = Visibility.Collapsed;
            }

            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.UpdateScalingControlHeight();
        }

        /// <summary>
        /// With an inactive profile shown there is no query: the current, preferred and supported
        /// options are all set to the stored compensation. Otherwise the query uses the resolution
        /// from the mode list and the selected refresh rate. The pixel depth comes from the first
        /// mode entry whose refresh rate and interlace flag match the selected refresh-rate entry.
        /// It returns false only when GetCompensation fails.
        /// </summary>
        private bool GetSupportedScalings(ref _CUI_ASPECT_OPTIONS scalingOptions,
                                          _CUI_SCAN_LINE_ORDER scanLineOrder)
        {
            if (DisplayConfig.IsInactiveConfigProfileShownInWinT())
            {
                scalingOptions.dwCurrentAspectOption =
                    scalingOptions.dwPreferredAspectOption =
                        scalingOptions.dwSupportedAspectOption =
                            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation;
            }
            else if (!GetCompensation(CurrentSelectedDisplayID(),
                      _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16HzRes,
                      _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16VtRes,
                      RefreshRateViewModel.RRValue[RefreshRateViewModel.CurrentSelectedIndex],
                      _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.Find(m => m.SupportedRefreshRate.U16RefreshRate == RefreshRateViewModel.RRValue[RefreshRateViewModel.CurrentSelectedIndex] && m.BIsInterlaced == RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex]).U16PixelDepth,
                      scanLineOrder,
                      _selectedConfig.systemTopology.dwOpMode,
                      ref scalingOptions,
                      DisplaySelectedIndex)
            )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the platform supports override scaling, the current compensation is
        /// neither custom nor centered MDS, and more than one ordinary GPU scaling is supported.
        /// </summary>
        private bool IsOverrideScalingApplicable(_CUI_ASPECT_OPTIONS scalingOptions)
        {
            bool isAvail = false;
            if (Utils.isOverrideScalingSupported())
            {
                if (!IsCustomOrMDSSelected())
                {
                    if (!isOnlyOneGPUScalingSupported)
                    {
                        isAvail = true;
                    }
                }
            }
            return isAvail;
        }

        private bool IsCustomOrMDSSelected()
        {
            return
                (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation ||
                (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CENTERED_MDS == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation;
        }

        /// <summary>
        /// Counts the supported options other than centered MDS and custom, and stops once the
        /// count passes 1. For example, if custom and one other option are supported, the count is
        /// 1 and the result is true; with no ordinary option, the count is 0 and the result is also
        /// true.
        /// </summary>
        private bool IsOnlyOneGPUScalingSupported(_CUI_ASPECT_OPTIONS scalingOptions)
        {
            int numScaling = 0;
            bool ret = false;

            foreach (Utils.CIntStringPair mp in ScalingStrings)
            {
                if ((uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CENTERED_MDS != mp.u32Value &&
                    (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM != mp.u32Value &&
                    mp.IsSupported(scalingOptions.dwSupportedAspectOption))
                {
                    numScaling++;
                    if (numScaling > 1)
                    {
                        break;
                    }
                }
            }

            if (numScaling <= 1)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// A slot counts as empty when its device id is 0, which ClearBackupCustomScalingData sets.
        /// </summary>
        private bool IsBackupCustomScalingDataEmpty(int displayIndex)
        {
            return (backupCustomScalingData[displayIndex].dwDeviceID == 0);
        }

        /// <summary>
        /// Snapshots the mode of path displayIndex from topology into the backup slot with the same
        /// index and marks it as custom. It copies the current custom X and Y actions from
        /// scalingOptions, and records the target id and op mode that identify the slot as filled.
        /// </summary>
        private void FillBackupCustomScalingData(int displayIndex,
                                                 CUI_GET_CURRCONFIG_ARGS topology,
                                                 _CUI_ASPECT_OPTIONS scalingOptions)
        {
            backupCustomScalingData[displayIndex].mode.vmHzRes = topology.systemTopology.pathInfo[displayIndex].modeInfo.wSourceX;
            backupCustomScalingData[displayIndex].mode.vmVtRes = topology.systemTopology.pathInfo[displayIndex].modeInfo.wSourceY;
            backupCustomScalingData[displayIndex].mode.vmPixelDepth = topology.systemTopology.pathInfo[displayIndex].modeInfo.wColorBPP;
            backupCustomScalingData[displayIndex].mode.vmRefreshRate = topology.systemTopology.pathInfo[displayIndex].modeInfo.wRefreshRate;
            // InterlaceFlag is 0 only for a progressive scan order and 1 for anything else.
            backupCustomScalingData[displayIndex].mode.InterlaceFlag = (ushort)
                                                                       (topology.systemTopology.pathInfo[displayIndex].modeInfo.bIsProgressive == _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE ? 0 : 1);
            backupCustomScalingData[displayIndex].dwCurrentAspectOption = (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM;
            backupCustomScalingData[displayIndex].customScalingX.dwCustomActionCurrent = scalingOptions.customScalingX.dwCustomActionCurrent;
            backupCustomScalingData[displayIndex].customScalingY.dwCustomActionCurrent = scalingOptions.customScalingY.dwCustomActionCurrent;
            backupCustomScalingData[displayIndex].dwDeviceID = topology.systemTopology.pathInfo[displayIndex].dwTargetId;
            backupCustomScalingData[displayIndex].dwOperatingMode = topology.systemTopology.dwOpMode;
        }

        /// <summary>
        /// Zeroes the slot. A device id of 0 marks it empty, and an op mode of 0 makes
        /// ResetBackupCustomScalingData refill it. The aspect option is left set to custom.
        /// </summary>
        private void ClearBackupCustomScalingData(int displayIndex)
        {
            backupCustomScalingData[displayIndex].mode.vmHzRes = 0;
            backupCustomScalingData[displayIndex].mode.vmVtRes = 0;
            backupCustomScalingData[displayIndex].mode.vmPixelDepth = 0;
            backupCustomScalingData[displayIndex].mode.vmRefreshRate = 0;
            backupCustomScalingData[displayIndex].mode.InterlaceFlag = 0;
            backupCustomScalingData[displayIndex].dwDeviceID = 0;
            backupCustomScalingData[displayIndex].dwCurrentAspectOption = (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM;
            backupCustomScalingData[displayIndex].customScalingX.dwCustomActionCurrent = 0;
            backupCustomScalingData[displayIndex].customScalingY.dwCustomActionCurrent = 0;
            backupCustomScalingData[displayIndex].dwOperatingMode = 0;
        }

        /// <summary>
        /// Copies the same fields for slots 0, 1 and 2, so both arrays need at least three entries.
        /// Other fields of the destination entries are left unchanged.
        /// </summary>
        private void CloneCustomScalingData(_CUI_ASPECT_OPTIONS[] source, ref _CUI_ASPECT_OPTIONS[] destination)
        {
            for (int i = 0; i < 3; i++)
            {
                destination[i].mode.vmHzRes = source[i].mode.vmHzRes;
                destination[i].mode.vmVtRes = source[i].mode.vmVtRes;
                destination[i].mode.vmPixelDepth = source[i].mode.vmPixelDepth;
                destination[i].mode.vmRefreshRate = source[i].mode.vmRefreshRate;
                destination[i].mode.InterlaceFlag = source[i].mode.InterlaceFlag;
                destination[i].dwDeviceID = source[i].dwDeviceID;
                destination[i].dwCurrentAspectOption = source[i].dwCurrentAspectOption;
                destination[i].customScalingX.dwCustomActionCurrent = source[i].customScalingX.dwCustomActionCurrent;
                destination[i].customScalingY.dwCustomActionCurrent = source[i].customScalingY.dwCustomActionCurrent;
                destination[i].dwOperatingMode = source[i].dwOperatingMode;
            }
        }

        /// <summary>
        /// Each source slot is written to the backup slot at the position its device now holds in
        /// _currentConfig, so a snapshot follows its display when the path order changes. Slots
        /// whose device is not found (index -1) are skipped, and the device id stored is the
        /// current config's target id.
        /// </summary>
        private void RestoreBackupCustomScalingData(_CUI_ASPECT_OPTIONS[] source)
        {
            for (int i = 0; i < 3; i++)
            {
                int displayIndex =
                    Utils.GetDisplayIndexInCurrentConfig(source[i].dwDeviceID, _currentConfig);

                if (displayIndex != -1)
                {
                    backupCustomScalingData[displayIndex].mode.vmHzRes = source[i].mode.vmHzRes;
                    backupCustomScalingData[displayIndex].mode.vmVtRes = source[i].mode.vmVtRes;
                    backupCustomScalingData[displayIndex].mode.vmPixelDepth = source[i].mode.vmPixelDepth;
                    backupCustomScalingData[displayIndex].mode.vmRefreshRate = source[i].mode.vmRefreshRate;
                    backupCustomScalingData[displayIndex].mode.InterlaceFlag = source[i].mode.InterlaceFlag;
                    backupCustomScalingData[displayIndex].dwDeviceID = _currentConfig.systemTopology.pathInfo[displayIndex].dwTargetId;
                    backupCustomScalingData[displayIndex].dwCurrentAspectOption = source[i].dwCurrentAspectOption;
                    backupCustomScalingData[displayIndex].customScalingX.dwCustomActionCurrent = source[i].customScalingX.dwCustomActionCurrent;
                    backupCustomScalingData[displayIndex].customScalingY.dwCustomActionCurrent = source[i].customScalingY.dwCustomActionCurrent;
                    backupCustomScalingData[displayIndex].dwOperatingMode = source[i].dwOperatingMode;
                }
            }
        }

        /// <summary>
        /// Acts only when no profile name or the default profile entry is selected. A slot is
        /// refilled when it has never been filled (op mode 0), when isForceReset is true, or when
        /// its path currently uses custom compensation. A refill clears the slot, then queries
        /// scaling for the path and snapshots it. Paths with target id 0 stay cleared.
        /// </summary>
        private void ResetBackupCustomScalingData(bool isForceReset)
        {
            string selectedProfile = GetCurrentSelectedDisplayProfileName();
            if (string.Empty == selectedProfile || Utils.LoadResource("ProfileComboDefault") == selectedProfile)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (0 == backupCustomScalingData[i].dwOperatingMode || isForceReset ||
                        (uint)_CUI_OVERSCANNING_OPTIONS.IGFX_OVERSCANNING_TYPE_CUSTOM ==
                        _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
                    {
                        ClearBackupCustomScalingData(i);
                        if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId != 0)
                        {
                            _CUI_ASPECT_OPTIONS scalingOptions = new _CUI_ASPECT_OPTIONS();

                            int displayIndexInCurrentConfig =
                            Utils.GetDisplayIndexInCurrentConfig(_selectedConfig.systemTopology.pathInfo[i].dwTargetId,
                                                                 _currentConfig);
                            // The options are given the display's index in the current config
                            // before the query, which can be -1 when the display is not active
                            // there.
                            Utils.FillAspectOptionsDisplayIndex(displayIndexInCurrentConfig, ref scalingOptions);
                            GetSelectedDisplayCompensation(i, ref scalingOptions);
                            FillBackupCustomScalingData(i, _selectedConfig, scalingOptions);
                        }
                    }
                }
            }
        }
    }
}
