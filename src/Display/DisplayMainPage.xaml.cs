/*
 * Handles the display settings page's reactions to user choices: picking a display, resolution,
 * refresh rate, scaling, override scaling, and the HDMI aspect ratio, quantization range and IT
 * content options. Every edit is written into _selectedConfig, the pending topology, or into the
 * three-slot _advancedHDMISettings array; _currentConfig is only read to find where a target sits
 * in the active configuration, except that applied custom scaling is mirrored into it. Choosing a
 * display repopulates its settings, and changing resolution rewrites source sizes and then calls
 * InitRefreshRate to rebuild and preselect the refresh list. A DisplaySelectedIndex of -1 means no
 * display, and the cached _currentResolutionIndex and _currentRefreshRateIndex make repeated
 * selection events for the same index do nothing. Most handlers end with
 * UpdateApplyCancelSaveButtons so the page can tell pending edits from a clean state.
 */
using GfxUI.DataHandler;
using igfxDHNLib;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace GfxUI.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Private Member Methods

        /// <summary>
        /// Rebuilds the refresh rate list for the resolution at
        /// ResolutionViewModel.CurrentSelectedIndex and preselects one entry. That index must be
        /// valid (not -1), because it is used directly to index GraphicsModeList.
        /// </summary>
        private void InitRefreshRate()
        {
            //Preset this to invalid value as we will set later to a value that we choose
            RefreshRateViewModel.CurrentSelectedIndex = -1;
            // Resetting the cached index makes RefreshRateSelectionChanged treat the next
            // selection as new, even when it lands on the same index number as before.
            _currentRefreshRateIndex = -1;

            //Reset the refreshRate list contents for new resolution.
            RefreshRateViewModel.Items.Clear();
            // Items, RRValue and InterlacedFlag are parallel lists, and position i in each
            // describes the same entry. All three must be emptied together or stale entries from
            // the previous resolution would stay.
            RefreshRateViewModel.RRValue.Clear();
            RefreshRateViewModel.InterlacedFlag.Clear();

            //Get the Refresh Rate list and populate the refresh rate view model.
            for (int i = 0; i < _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.Count; i++)
            {
                // Modes are de-duplicated by their text form. When two modes produce the same
                // text, only the first one's interlaced flag and numeric rate are kept.
                string refresh_rate = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.ToString();
                if (!RefreshRateViewModel.Items.Contains(refresh_rate))
                {

                    RefreshRateViewModel.Items.Add(refresh_rate);
                    RefreshRateViewModel.InterlacedFlag.Add(_graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.IsInterlaced);
                    RefreshRateViewModel.RRValue.Add(_graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.U16RefreshRate);

                }
            }

            // The text list is sorted with AlphaNumnericComparer and the interlaced flags are
            // rebuilt from that sorted text. The numeric list is sorted separately below, and
            // RefreshRateSelectionChanged reads RRValue and InterlacedFlag at the same index as
            // the selected text.
            List<string> sortRefreshRateStringList = RefreshRateViewModel.Items.ToList();
            AlphaNumnericComparer ANCRR = new AlphaNumnericComparer();
            sortRefreshRateStringList.Sort(ANCRR);
            RefreshRateViewModel.Items.Clear();
            RefreshRateViewModel.InterlacedFlag.Clear();
            foreach (string refreshRate in sortRefreshRateStringList)
            {
                RefreshRateViewModel.Items.Add(refreshRate);
                // The flag comes only from the text: an entry whose text contains 'p' is stored as
                // not interlaced (false), and any other text is stored as interlaced (true).
                if (refreshRate.Contains('p'))
                {
                    RefreshRateViewModel.InterlacedFlag.Add(false);
                }
                else
                {
                    RefreshRateViewModel.InterlacedFlag.Add(true);
                }
            }
            // The numbers are sorted in ascending order on their own, so a list holding 60 and 30
            // becomes 30, 60.
            List<ushort> sortRefreshRateValueList = RefreshRateViewModel.RRValue.ToList();
            RefreshRateViewModel.RRValue.Clear();
            sortRefreshRateValueList.Sort();
            foreach (ushort refreshRateValue in sortRefreshRateValueList)
            {
                RefreshRateViewModel.RRValue.Add(refreshRateValue);
            }

            // Check if in current config refresh rate - display. Only populate the subset with the same refresh rate as current config.
            for (int i = 0; i < _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.Count; i++)
            {
                // Preselects the first mode whose numeric rate equals the display's pending
                // wRefreshRate and whose scan order, converted by GetScanLineOrder, equals the
                // pending bIsProgressive. The selection is made by the mode's text, so it finds
                // the matching entry in the sorted list.
                if ((_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wRefreshRate == _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.U16RefreshRate)
                    && (GetScanLineOrder(_graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].BIsInterlaced) == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.bIsProgressive))
                {
                    string refresh_rate = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.ToString();
                    RefreshRateViewModel.Select(refresh_rate);
                    break;
                }
            }

            // In case the current resolution change hasn't any value which current 
            // refresh rate has, we select the first one in the refresh rate list.
            if (RefreshRateViewModel.CurrentSelectedIndex == -1 && _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.Count > 0)
            {
                // Writes the rate and scan order of ModeInfo[0] into the pending config, so that
                // the config holds a rate this resolution offers. The scan order is set to
                // interlaced or progressive according to that mode's IsInterlaced.
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wRefreshRate = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[0].SupportedRefreshRate.U16RefreshRate;
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.bIsProgressive = (_graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[0].SupportedRefreshRate.IsInterlaced) ? _CUI_SCAN_LINE_ORDER.CUI_SCAN_LINE_ORDER_INTERLACED : _CUI_SCAN_LINE_ORDER.CUI_SCAN_LINE_ORDER_PROGRESSIVE;
                // Index 0 is the first entry of the sorted text list. The guard on ModeInfo.Count
                // keeps an empty mode list from reaching this point, so the selection stays -1 in
                // that case.
                RefreshRateViewModel.CurrentSelectedIndex = 0;
            }

        }
        /// <summary>
        /// convert the bit array in config colors into bit flags for pass to color class
        /// </summary>
        public void PopulateDevicesForColorBackup()
        {
            // Cleared first because the loop only ORs bits in; without the reset, bits from
            // earlier displays would remain. As an example, target ids 0x1 and 0x4 give 0x5, and
            // an empty slot with id 0 adds nothing.
            DisplaySettingsWindow.uiDevices = 0;
            // Walks the three fixed path slots, the same slot count used by the advanced HDMI
            // arrays below.
            for (uint i = 0; i < 3; i++)
            {
                DisplaySettingsWindow.uiDevices |= _selectedConfig.systemTopology.pathInfo[i].dwTargetId;
            }
        }
        /// <summary>
        /// Runs when the display selector changes. It does nothing while no display is selected
        /// (index -1).
        /// </summary>
        private void DisplaySelectorSelectionChanged()
        {

            if (DisplaySelectedIndex != -1)
            {
                // Sets the selected display's bit in the pinned mask; index 2 ORs in 4, for
                // example. This method only ever sets bits and never clears them.
                _selectedConfig.systemTopology.pinnedDisplayIndexMask |= (1u << DisplaySelectedIndex);
                // The Apply state is captured before PopulateSettings and the color reload run. If
                // Apply was disabled beforehand, the buttons are reset with false afterwards, so
                // switching displays alone does not count as a pending edit.
                bool oldApplyFlag = applyButton.IsEnabled;
                PopulateSettings(DisplaySelectedIndex);
                /*uiDeviceID needs to be assigned to selected device*/
                DisplaySettingsWindow.uiDeviceID = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].dwTargetId;
                // Call set color backup colors post significance of  PopulateDevices
                PopulateDevicesForColorBackup();
                DisplaySettingsWindowInstance.DisplayColorControlInstance.UpdateCurrentColor();
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ReloadColorControls(false);
                if (!oldApplyFlag)
                {
                    UpdateApplyCancelSaveButtons(false);
                }
                //fix issue where in winThreshold, inactive display, modify resolution/refreshrate, then changed active display, the wallpaper will be beyond the screen.
                if (!(Utils.IsWinTOrAbove() && IsInactiveConfigurationSelectedInWinT())){
                    UpdatePreview();
                }
            }
        }

        // This function will check if current selected resolution or refresh rate are 
        // the same as the source of current display
        private bool CheckForResolutionChange(int iDeviceIndex)
        {
            // Returns true, and sets IsResolutionChange to true, when the display's pending source
            // size differs from the mode at _currentResolutionIndex. For example, a pending size
            // of 1920x1080 against a mode of 1920x1080 returns false.
            bool bAllowUpdatesOfOtherDisplays = true;
            IsResolutionChange = true;
            // This compares against _currentResolutionIndex, so the caller must update that index
            // first and must still hold the old wSourceX/wSourceY values;
            // ResolutionSelectionChanged keeps that order.
            if ((_selectedConfig.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceX == _graphicsModes.GraphicsModeList[_currentResolutionIndex].U16HzRes)
                && (_selectedConfig.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceY == _graphicsModes.GraphicsModeList[_currentResolutionIndex].U16VtRes))
            {
                bAllowUpdatesOfOtherDisplays = false;
                IsResolutionChange = false;
            }
            return bAllowUpdatesOfOtherDisplays;
        }

        /// <summary>
        /// Applies a new resolution choice to the pending config, then rebuilds the refresh list,
        /// preview, layout and buttons.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // A cleared selection (-1) or a repeated event for the index already handled does
            // nothing.
            if ((ResolutionViewModel.CurrentSelectedIndex != -1) && (_currentResolutionIndex != ResolutionViewModel.CurrentSelectedIndex))
            {
                _currentResolutionIndex = ResolutionViewModel.CurrentSelectedIndex;

                // When the pending size already equals the chosen mode, bInternalUpdate is set,
                // which skips the topology update and the mode list reload below. This method only
                // sets the flag and never clears it.
                if (CheckForResolutionChange(DisplaySelectedIndex) == false)
                {
                    bInternalUpdate = true;
                }
                // In clone or collage mode every path shares one source size, so all paths up to
                // dwNumOfPaths are rewritten. Otherwise only the selected display changes.
                if (!(Utils.IsCloneOrCollageMode(CurrentSelectedOpMode())))
                {
                    _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceX = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16HzRes;
                    _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceY = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16VtRes;
                }
                else
                {
                    for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                    {
                        _selectedConfig.systemTopology.pathInfo[i].modeInfo.wSourceX = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16HzRes;
                        _selectedConfig.systemTopology.pathInfo[i].modeInfo.wSourceY = _graphicsModes.GraphicsModeList[ResolutionViewModel.CurrentSelectedIndex].U16VtRes;
                    }
                }

                if (!bInternalUpdate)
                {
                    // When the current mode is a collage mode and we are modifying the resolution, modify every displays in the topology.
                    if (Utils.IsCloneOrCollageMode(CurrentSelectedOpMode()))
                    {
                        for (uint i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                        {
                            // Each path of the topology is passed in turn through
                            // UpdateSelectedConfig, which receives _selectedConfig by reference.
                            DisplayConfig.UpdateSelectedConfig(i, ref _selectedConfig,
                                                               6);
                        }
                    }
                    else
                    {
                        DisplayConfig.UpdateSelectedConfig((uint)DisplaySelectedIndex, ref _selectedConfig,
                                                           6);
                    }

                    //After updating the display topology, refresh the graphics mode list of the selected display.
                    _graphicsModes.GetGraphicsModeList(DisplaySelectedIndex, ref _selectedConfig);
                }

                // The refresh list must be rebuilt after the source size and mode list change,
                // because InitRefreshRate reads both the mode list and the pending modeInfo.
                InitRefreshRate();
                UpdatePreview();
                UpdateMonitorLayout();
                // Passing true marks the page as having a pending edit.
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Applies the chosen refresh rate and scan order to the pending config, according to the
        /// current operating mode.
        /// </summary>
        private void RefreshRateSelectionChanged()
        {
            if ((RefreshRateViewModel.CurrentSelectedIndex == -1) || (_currentRefreshRateIndex == RefreshRateViewModel.CurrentSelectedIndex))
            {
                return;
            }
            _currentRefreshRateIndex = RefreshRateViewModel.CurrentSelectedIndex;

            // The numeric rate and interlaced flag are read at the same index as the selected
            // text, which relies on InitRefreshRate keeping the three lists aligned.
            DisplayConfig.ScanRate sr = new DisplayConfig.ScanRate(RefreshRateViewModel.RRValue[RefreshRateViewModel.CurrentSelectedIndex], RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex]);

            // Extended Mode - Set the value of refresh rate to display without any refresh rate assigned. This specifically helps when switching from collage to extended mode.
            if (CurrentSelectedOpMode() == OPMODE.CUI_OPMODE_EXTENDED)
            {
                // A rate of 0 marks a path that has no rate yet. Only those paths receive the
                // chosen rate, and paths that already have one keep it.
                for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                {
                    if (_selectedConfig.systemTopology.pathInfo[i].modeInfo.wRefreshRate == 0)
                    {
                        _selectedConfig.systemTopology.pathInfo[i].modeInfo.wRefreshRate = sr.U16RefreshRate;
                        _selectedConfig.systemTopology.pathInfo[i].modeInfo.bIsProgressive = GetScanLineOrder(sr.IsInterlaced);
                    }
                }
            }
            // In collage mode - set the refresh rate of all display to one refresh rate.
            if (Utils.IsCollageMode(_selectedConfig.systemTopology.dwOpMode))
            {
                // In collage mode every path gets the same rate and scan order.
                for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                {
                    _selectedConfig.systemTopology.pathInfo[i].modeInfo.wRefreshRate = sr.U16RefreshRate;
                    _selectedConfig.systemTopology.pathInfo[i].modeInfo.bIsProgressive = GetScanLineOrder(RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex]);
                }
            }

            // The selected display always receives the rate last, whatever the mode.
            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wRefreshRate = sr.U16RefreshRate;
            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.bIsProgressive = GetScanLineOrder(sr.IsInterlaced);
            InitScaling(); //fixed issues where scalling types wasn't refreshed for different refresh rates
            UpdateApplyCancelSaveButtons(true);
        }


        /// <summary>
        /// This function resets the advanced display settings to default values and queries DHL for the settings of every active display.
        /// 
        /// Note:-  This function should not be called too often as it queries DHL to find state of all monitors everytime its called.
        /// </summary>
        private void ResetAdvancedDisplaySettings()
        {
            // Zeroes all three slots, then fills only the slots whose target is non-zero and also
            // present in the current config. Every other slot stays zeroed, with a dwFlags of 0,
            // which later makes ResetAdvancedDisplayControls hide the controls for that display.
            for (int i = 0; i < 3; i++)
            {
                _advancedHDMISettings[i].dwDeviceID = 0;
                _advancedHDMISettings[i].bITContent = 0;
                _advancedHDMISettings[i].dwAspectRatio = 0;
                _advancedHDMISettings[i].dwQuantRange = 0;
                _advancedHDMISettings[i].dwFlags = 0;
                _advancedHDMISettings[i].dwSupportedAspectRatios = 0;
                // A fresh 8-byte barInfo is allocated for every slot on each reset.
                _advancedHDMISettings[i].barInfo = new byte[8];

                if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId != 0)
                {
                    //Ensure the active displays are available in current config. This will fail in the following scenario: Extended mode: disbled 2 displays with Disp1 being active; In Config tab uncheck Disp1 and enable back another disp. This makes an invalid path with target id which querying to DHL will fail.
                    if (Utils.GetDisplayIndexInCurrentConfig(_selectedConfig.systemTopology.pathInfo[i].dwTargetId, _currentConfig) != -1)
                    {
                        DisplayConfig.AdvancedHDMISettings.GetAdvancedHDMISettings(_selectedConfig.systemTopology.pathInfo[i].dwTargetId, ref _advancedHDMISettings[i]);
                    }
                }
            }

            // The backup receives the six scalar fields copied by CloneAdvancedDisplaySettings;
            // barInfo is not among them.
            CloneAdvancedDisplaySettings(_advancedHDMISettings, ref _backupAdvancedHDMISettings);
        }

        /// <summary>
        /// This function resets the advanced display settings post "Apply" action.
        /// </summary>
        private void SetAdvancedDisplaySettings(CUI_AVI_INFOFRAME[] advancedDisplaySettings)
        {
            // Sends all three slots as they are, including zeroed slots for empty paths.
            for (int i = 0; i < 3; i++)
            {
                DisplayConfig.AdvancedHDMISettings.SetAdvancedHDMISettings(advancedDisplaySettings[i]);
            }
        }

        /// <summary>
        /// Copies six fields element by element into dest. Both arrays must already hold at least
        /// three entries.
        /// </summary>
        private void CloneAdvancedDisplaySettings(CUI_AVI_INFOFRAME[] source, ref CUI_AVI_INFOFRAME[] dest)
        {
            for (int i = 0; i < 3; i++)
            {
                dest[i].dwFlags = source[i].dwFlags;
                dest[i].dwAspectRatio = source[i].dwAspectRatio;
                dest[i].bITContent = source[i].bITContent;
                dest[i].dwQuantRange = source[i].dwQuantRange;
                dest[i].dwDeviceID = source[i].dwDeviceID;
                dest[i].dwSupportedAspectRatios = source[i].dwSupportedAspectRatios;
            }
        }

        private void PopulateAdvancedOptions()
        {
            uint uiCurrentDeviceId = CurrentSelectedDisplayID();
            CUI_DISPLAY_TYPE displayType = IgfxDH.DataHandler.get_DisplayType(uiCurrentDeviceId);
            // Controls are hidden first so that ResetAdvancedDisplayControls shows only those the
            // display supports. The buttons are then restored to the Apply state seen before, so
            // populating controls does not count as an edit.
            bool oldApplyFlag = applyButton.IsEnabled;
            HideAdvancedDisplayControls();
            ResetAdvancedDisplayControls();
            UpdateApplyCancelSaveButtons(oldApplyFlag);
        }


        private void HideAdvancedDisplayControls()
        {
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Collapsed;
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Collapsed;
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Collapsed;
        }

        private void ResetAdvancedDisplayControls()
        {
            // Returns with every advanced control still hidden when no display is selected, the
            // index is beyond the path count, or the slot reports no flags.
            if (-1 == DisplaySelectedIndex || DisplaySelectedIndex >= _selectedConfig.systemTopology.dwNumOfPaths || 0 == _advancedHDMISettings[DisplaySelectedIndex].dwFlags)
            {
                return;
            }

            // Each control is shown only when its resource label is non-empty, its list exists,
            // and its support bit is set in dwFlags.
            if (!Utils.LoadResource("HDMIPAR").Equals("") && DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList != null
             && (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_ASPECT_RATIO == (_advancedHDMISettings[DisplaySelectedIndex].dwFlags & (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_ASPECT_RATIO))
            {
                if (0 != _advancedHDMISettings[DisplaySelectedIndex].dwSupportedAspectRatios)
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Visible;
                    // Only the low two bits of dwSupportedAspectRatios are compared, so higher
                    // bits do not affect which list is built.
                    if ((uint)ASPECT_RATIO_SUPPORT.CUI_HDMI_ASPECT_RATIO_BOTH == (3 & _advancedHDMISettings[DisplaySelectedIndex].dwSupportedAspectRatios))
                    {
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList.Clear();
                        // PARList is replaced with a new collection, and Init receives that new
                        // collection.
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList = new ObservableCollection<string> {
                        Utils.LoadResource("HDMIPAR43"),
                        Utils.LoadResource("HDMIPAR169"),
                        };
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Init(Utils.LoadResource("HDMIPAR"), DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList, 2, "",
                          DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.HDMI_PAR_SelectionChanged);
                        // dwAspectRatio must be 1 or 2 here. A value of 1 selects index 0 (the 4:3
                        // label) and 2 selects index 1, the same mapping
                        // PARSelectionChangedCallBack writes back.
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Select(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList[(int)_advancedHDMISettings[DisplaySelectedIndex].dwAspectRatio - 1]);
                    }
                    else if ((uint)ASPECT_RATIO_SUPPORT.CUI_HDMI_ASPECT_RATIO_4_3 == (3 & _advancedHDMISettings[DisplaySelectedIndex].dwSupportedAspectRatios))
                    {
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList.Clear();
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList = new ObservableCollection<string>
                        {
                        Utils.LoadResource("HDMIPAR43")
                        };
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Init(Utils.LoadResource("HDMIPAR"), DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList, 1, "",
                          DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.HDMI_PAR_SelectionChanged);
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Select(Utils.LoadResource("HDMIPAR43"));
                    }
                    else if ((uint)ASPECT_RATIO_SUPPORT.CUI_HDMI_ASPECT_RATIO_16_9 == (3 & _advancedHDMISettings[DisplaySelectedIndex].dwSupportedAspectRatios))
                    {
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList.Clear();
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList = new ObservableCollection<string>
                        {
                        Utils.LoadResource("HDMIPAR169")
                        };
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Init(Utils.LoadResource("HDMIPAR"), DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList, 1, "",
                          DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.HDMI_PAR_SelectionChanged);
                        DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Select(Utils.LoadResource("HDMIPAR169"));
                    }
                }
                else DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("HDMIQRange").Equals("") && DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.QRangeList != null
               && (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_Q_RANGE == (_advancedHDMISettings[DisplaySelectedIndex].dwFlags & (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_Q_RANGE))
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Visible;
                // dwQuantRange is used directly as a position in QRangeList, and
                // QRangeSelectionChangedCallBack stores that position back, so both sides agree on
                // the list order.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Select(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.QRangeList[(int)_advancedHDMISettings[DisplaySelectedIndex].dwQuantRange]);
            }
            else DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Collapsed;

            if (!Utils.LoadResource("HDMIITContent").Equals("") && DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ITContentList != null
             && (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_IT_CONTENT == (_advancedHDMISettings[DisplaySelectedIndex].dwFlags & (uint)DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_IT_CONTENT))
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Visible;
                // Only the value 1 shows as checked; any other value shows as unchecked.
                if (1 == _advancedHDMISettings[DisplaySelectedIndex].bITContent)
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.SetITContent(true);
                }
                else
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.SetITContent(false);
                }
            }
            else DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Collapsed;
        }

        private void ITCheckedCallBack()
        {
            if (-1 == DisplaySelectedIndex)
            {
                return;
            }

            // Changes only the in-memory slot. Nothing reaches the driver until
            // SetAdvancedDisplaySettings sends the array.
            _advancedHDMISettings[DisplaySelectedIndex].bITContent = 1;
            UpdateApplyCancelSaveButtons(true);
        }

        private void ITUncheckedCallBack()
        {
            if (-1 == DisplaySelectedIndex)
            {
                return;
            }
            // The counterpart of ITCheckedCallBack: it stores 0 and marks the page as edited.
            _advancedHDMISettings[DisplaySelectedIndex].bITContent = 0;
            UpdateApplyCancelSaveButtons(true);
        }

        private void PARSelectionChangedCallBack()
        {
            if (-1 == DisplaySelectedIndex)
            {
                return;
            }
            // Finds the selected label's position in PARList, then compares the label text rather
            // than the position, because the list may hold only one of the two labels.
            int ptrList = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList.IndexOf(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.CurrentSelected());
            if (ptrList != -1)
            {
                string PAR = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARList[ptrList].ToString();
                // The 4:3 label maps to 1 and the 16:9 label to 2. Any other text leaves the
                // stored ratio unchanged.
                if (PAR == Utils.LoadResource("HDMIPAR43"))
                {
                    _advancedHDMISettings[DisplaySelectedIndex].dwAspectRatio = 1;
                }
                else if (PAR == Utils.LoadResource("HDMIPAR169"))
                {
                    _advancedHDMISettings[DisplaySelectedIndex].dwAspectRatio = 2;
                }

                UpdateApplyCancelSaveButtons(true);
            }
            else
            {
                return;
            }
            UpdateApplyCancelSaveButtons(true);
        }

        private void QRangeSelectionChangedCallBack()
        {
            if (-1 == DisplaySelectedIndex)
            {
                return;
            }

            // If nothing is selected, IndexOf returns -1 and the stored range is left as it is.
            int qRangeIndex = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.QRangeList
                        .IndexOf(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.CurrentSelected());
            if (qRangeIndex == -1)
            {
                return;
            }
            // The list position itself is stored as the range value, so position 1 stores 1.
            _advancedHDMISettings[DisplaySelectedIndex].dwQuantRange = (uint)qRangeIndex;

            UpdateApplyCancelSaveButtons(true);
        }

        private void HorizontalScalingValueChanged()
        {

            // Returns when the slider already equals the stored wCustomX. This makes the event
            // raised when ScalingSelectionChanged sets the slider to the stored value do nothing.
            if (_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX ==
                Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value))
            {
                return;
            }

            // While IsCustomScalingUpdateInProgress is set, the value is not stored or applied,
            // but the preview is still refreshed.
            if (!IsCustomScalingUpdateInProgress)
            {
                // Both slider values are read so that applying one axis also sends the other
                // axis's current value.
                uint customX = (uint)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value;
                uint customY = (uint)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value;
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value);

                FillAndSetCustomScaling(DisplaySelectedIndex, customX, customY);
                UpdateApplyCancelSaveButtons(true);
            }

            UpdatePreview();
        }

        private void VerticalScalingValueChanged()
        {
            // The vertical counterpart of HorizontalScalingValueChanged, with the same early
            // return and in-progress guard.
            if (_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY ==
                Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value))
            {
                return;
            }

            if (!IsCustomScalingUpdateInProgress)
            {
                uint customX = (uint)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value;
                uint customY = (uint)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value;
                // Only wCustomY is stored in the pending config here, and the horizontal value is
                // passed along unchanged.
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value);

                FillAndSetCustomScaling(DisplaySelectedIndex, customX, customY);
                UpdateApplyCancelSaveButtons(true);
            }
            UpdatePreview();
        }

        /// <summary>
        /// Sends custom scaling immediately, but only when the target exists in the current config
        /// and its current compensation there is the custom aspect ratio value.
        /// </summary>
        private void FillAndSetCustomScaling(int displayIndex, uint customX, uint customY)
        {
            int currentIndex = Utils.GetDisplayIndexInCurrentConfig(_selectedConfig.systemTopology.pathInfo[displayIndex].dwTargetId, _currentConfig);
            if (-1 != currentIndex && (ushort)CUI_ASPECT_RATIO_CAPS.CUI_CUSTOM_ASPECT_RATIO_SUPPORTED == _currentConfig.systemTopology.pathInfo[currentIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation)//only if Custom-aspect-ratio is supported.
            {
                _CUI_ASPECT_OPTIONS AspectOptions = new _CUI_ASPECT_OPTIONS();
                AspectOptions.customScalingX.dwCustomActionCurrent = customX;
                AspectOptions.customScalingY.dwCustomActionCurrent = customY;
                Utils.FillAspectOptions(displayIndex, currentIndex, _selectedConfig, ref AspectOptions);
                // The current option is marked as custom after FillAspectOptions runs, so this
                // value is the one that gets sent.
                AspectOptions.dwCurrentAspectOption = (uint)CUI_ASPECT_RATIO_CAPS.CUI_CUSTOM_ASPECT_RATIO_CURRENT;
                try
                {
                    // The _currentConfig values are updated only after set_ScalingData returns, so
                    // an exception leaves them unchanged. The exception is then swallowed and the
                    // handler carries on.
                    IgfxDH.DataHandler.set_ScalingData(ref AspectOptions, 0);

                    // When modifying custom scaling in current configuration, update them also.
                    _currentConfig.systemTopology.pathInfo[currentIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = (ushort)customX;
                    _currentConfig.systemTopology.pathInfo[currentIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = (ushort)customY;
                }
                catch (Exception)
                {
                }
            }
        }

        private void ScalingSelectionChanged()
        {
            // A null selection, meaning nothing is chosen, leaves the config unchanged.
            string selected_Aspect_Ratio = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected();
            if (selected_Aspect_Ratio == null)
            {
                return;
            }

            // The compensation is derived from the selected label through Utils.GetScalingValue.
            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation = Utils.GetScalingValue(selected_Aspect_Ratio);
            /* If the scaling Selected is custom scaling then set the min and max values to the silder and update the slider */
            if ((ushort)CUI_ASPECT_RATIO_CAPS.CUI_CUSTOM_ASPECT_RATIO_SUPPORTED == Utils.GetScalingValue(selected_Aspect_Ratio))
            {
                /* Horizantal Aspect Ratio */
                IntelSlider hzSlider = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider;
                // The sliders are loaded from the stored custom values. Their value changed
                // handlers then find no difference and return without applying anything.
                hzSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
                hzSlider.Minimum = 0;
                hzSlider.Maximum = 100;
                hzSlider.TickFrequency = 1;

                /* Vertical Aspect Ratio */
                IntelSlider vtSlider = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider;
                vtSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY;
                vtSlider.Minimum = 0;
                vtSlider.Maximum = 100;
                vtSlider.TickFrequency = 1;
            }


            // The override controls are hidden when the compensation is the custom value or 64, or
            // when isOnlyOneGPUScalingSupported is set. Otherwise they are shown only if override
            // scaling is supported; if neither branch applies, their visibility stays as it was.
            if ((ushort)CUI_ASPECT_RATIO_CAPS.CUI_CUSTOM_ASPECT_RATIO_SUPPORTED == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation ||
                64 == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCompensation || isOnlyOneGPUScalingSupported)
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.Visibility = Visibility.Collapsed; //hide.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingGrid.Visibility = Visibility.Collapsed; //hide.
            }
            else if (Utils.isOverrideScalingSupported()) //Applies exclusively to only one gpu (i.e. DG discrete mode).
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingGrid.Visibility = Visibility.Visible; //show.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.Visibility = Visibility.Visible; //show.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.IsChecked = (_OVERRIDE_SCALING.CUI_OVERRIDE_SCALING_ENABLE == _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].overrideScaling); //show current state (const as the scaling type isnt changed when actioned on the cb).
            }
            
            UpdatePreview();
            UpdateApplyCancelSaveButtons(true);
        }

        private void OverrideScalingSelectionChanged()
        {

            // IsChecked is a nullable bool, so only an explicit false disables the override; a
            // null (indeterminate) state enables it.
            if (false == DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingCheckBox.IsChecked)
            {
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].overrideScaling = _OVERRIDE_SCALING.CUI_OVERRIDE_SCALING_DISABLE;
            }
            else
            {
                _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].overrideScaling = _OVERRIDE_SCALING.CUI_OVERRIDE_SCALING_ENABLE;
            }
            
            UpdateApplyCancelSaveButtons(true);
        }

        /// <summary>
        /// The first load does the full setup, and every later load only refreshes profiles, colors
        /// and buttons.
        /// </summary>
        private void DisplayMainPageLoaded(object sender, RoutedEventArgs e)
        {
            landscapeNavEffect.Source = global::Resources.GfxImages.GetImageSource("Navigation_Menu_effect");
            // On a later load the buttons are reset with false, so any pending state shown before
            // is dropped from the buttons.
            if (initializedFlag)
            {
                // Repopulate connected paths even during lateral navigation
                InitDisplayProfiles();
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ReloadColorControls(false);
                UpdateApplyCancelSaveButtons(false);
                return;
            }
            // Exceptions from callback registration or profile loading are swallowed, so the
            // header menu, rotation and page selection still run.
            try
            {
                // The sub-windows outlive Unloaded, so their callbacks are registered only once.
                if (_deviceCombos == null)
                {
                    RegisterCallBacks();
                }
                InitDisplayProfiles();
            }
            catch (Exception)
            {
            }

            CreateHeaderMenu();
            RotationChanged(MainWindow.IsLandscape);
            // The flag picks which page index MenuSelectionChanged opens first: 2 when set, 0
            // otherwise.
            if (MainWindow.bMultipledisplayonly)//Solves issue when Actual modes < Minimum mode (cfb =2 but actual display = 1, such as WD 4K display connected to a laptop). Update in MenuSelectionChanged() wont be executed (outside double click window) which therefore looses  out.
            {
                MenuSelectionChanged(2);
            }
            else
            {
                MenuSelectionChanged(0);
            }

            // Starts with Apply/Cancel/Save in the no-edit state while restore defaults is enabled
            // through the app bar.
            UpdateApplyCancelSaveButtons(false);
            appBar.EnableButton(restoreDefaultsButton);
            UpdateButton(restoreDefaultsButton, false);
            // Set only at the end, so if anything after the try block throws, the next load runs
            // the full setup again.
            initializedFlag = true;

        }
        #endregion
    }
}
