/*
 * Manages the display settings page by keeping two copies of the display topology: _selectedConfig
 * holds what the user is editing, and _currentConfig holds what was last applied. Most methods
 * copy, compare or push one of these through DataHandler.DisplayConfig. Apply writes the selection
 * and then shows a confirmation dialog. Accepting refreshes the backups for color, custom scaling,
 * advanced HDMI settings, profiles and wireless settings. Refusing restores those backups and
 * re-applies the snapshot taken before the write. Identify windows, the scaling preview, the
 * pinned-display bitmask and the Apply/Cancel/Save button states are all derived from how the two
 * configurations relate.
 */
#region Header includes

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using igfxDHNLib;
using MetroIntelGenericUIFramework;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.Common.Delegates;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using Microsoft.Win32;
using Debug = System.Diagnostics.Debug;
using Image = System.Drawing.Image;
using Screen = System.Windows.Forms.Screen;

#endregion Header includes

namespace GfxUI.Display
{
    /// <summary>
    ///     Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Pinning

        /// <summary>
        /// Refreshes the scaling preview for the display chosen in the UI, and does nothing while
        /// no display is selected (index -1). It reads device info for the selected path and for
        /// path 0. Under the conditions below it can swap the selected path's source size and set
        /// its rotation. That change is written into _selectedConfig itself, not into a copy, so
        /// later compares and Apply see it.
        /// </summary>
        private void UpdatePreview()
        {
            if (-1 == DisplaySelectedIndex)
            {
                return;
            }
            // GetDeviceInfo fills the struct passed by ref for this target id. The result is used
            // below for the native-mode orientation check and for the native mode handed to the
            // preview.
            uint uTargetID = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].dwTargetId;
            _CUI_DEVICE_INFO deviceInfo = new _CUI_DEVICE_INFO();
            DataHandler.DisplayConfig.GetDeviceInfo(uTargetID, ref deviceInfo);
            _CUI_DEVICE_INFO primarydeviceInfo = new _CUI_DEVICE_INFO();
            // Path 0 is queried separately because the swap below depends on whether path 0 is
            // MIPI, whichever display is selected.
            DataHandler.DisplayConfig.GetDeviceInfo(_selectedConfig.systemTopology.pathInfo[0].dwTargetId, ref primarydeviceInfo);

            // The adjustment applies only when path 0 reports bIsMIPI == 1 and the op mode shares
            // at least one bit with the mask 164.
            if ((1 == primarydeviceInfo.bIsMIPI) && (164u & _selectedConfig.systemTopology.dwOpMode) != 0)
            {
                // Continues only when the selected display's native mode is wider than it is tall.
                if (deviceInfo.NativeMode.vmHzRes > deviceInfo.NativeMode.vmVtRes)
                {
                    // Only rotation values 1 and 4 on path 0 lead to the swap.
                    if (((1 == _selectedConfig.systemTopology.pathInfo[0].modeInfo.wRotation) ||
                        (4 == _selectedConfig.systemTopology.pathInfo[0].modeInfo.wRotation)))
                    {
                        // When the source is narrower than it is tall, width and height are
                        // exchanged and the rotation is set to 8. For example, 1080x1920 becomes
                        // 1920x1080; a source that is already wider than tall is left as it is.
                        if (_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceX < _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceY)
                        {
                            ushort temp = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceX;
                            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceX = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceY;
                            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wSourceY = temp;
                            _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.wRotation = 8;
                        }
                    }
                }
            }
            // Passes the selected path, the native mode and the rotation currently applied to this
            // target in _currentConfig, not the edited one. The last argument is true only when
            // the selected op mode maps to OPMODE_DUAL_DECK.
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.UpdatePreviewForScaling(_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex], deviceInfo.NativeMode, true, GetCurrentAppliedRotationFor(uTargetID), (DataHandler.DisplayConfig.OpmodeFromModeType(_selectedConfig.systemTopology.dwOpMode) == OPMODE.OPMODE_DUAL_DECK));
        }

        /// <summary>
        /// Looks up the rotation applied to a target in _currentConfig. The loop does not break, so
        /// if two paths share the id, the last one wins. If no path matches, the default of 8 is
        /// returned.
        /// </summary>
        private ushort GetCurrentAppliedRotationFor(uint u32DeviceId)
        {
            ushort wapplicationRotation = 8;
            foreach (CUI_PATH_INFO pathInfo in _currentConfig.systemTopology.pathInfo)
            {
                if (u32DeviceId == pathInfo.dwTargetId)
                {
                    wapplicationRotation = pathInfo.modeInfo.wRotation;
                }
            }
            return wapplicationRotation;
        }

        #endregion

        #region Identification

        /// <summary>
        /// Closes every identify window that is still loaded, then empties the list even for
        /// entries that were never loaded or are already closed. The next identify pass therefore
        /// starts from an empty list.
        /// </summary>
        private void CloseIdWindows()
        {
            foreach (IdentityWindow w in IdWindows)
            {
                if (w.IsLoaded)
                {
                    w.Close();
                }
            }
            IdWindows.Clear();
        }

        /// <summary>
        /// Shows numbered overlay windows on the active displays, sized and placed from the applied
        /// configuration (_currentConfig), while the slots to show are taken from _selectedConfig.
        /// Old windows are closed first. Any exception ends the pass silently: windows already
        /// added stay open and listed, and the one being built is dropped.
        /// </summary>
        private void OnIdentifyButtonClick() //call when clicked on identify button
        {
            try
            {
                CloseIdWindows();

                // Exactly three path slots are visited whatever dwNumOfPaths says. Slots whose
                // target id is 0 are skipped.
                for (int i = 0; i < 3; ++i)
                {
                    /* skip all tragetId = 0*/
                    if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId != 0)
                    {
                        IdentityWindow identifyWindow = new IdentityWindow();

                        // A Graphics for the screen (hwnd zero) supplies the DPI used to convert
                        // pixels into WPF's 96-per-inch units. For example, 1920 px at 144 dpi
                        // gives 1920 / 144 * 96 = 1280, rounded to one decimal.
                        using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            // Rotation values 8 and 2 keep the source width and height. Every
                            // other rotation value swaps them, so the window matches the rotated
                            // desktop area.
                            if ((_currentConfig.systemTopology.pathInfo[i].modeInfo.wRotation == 8) || (_currentConfig.systemTopology.pathInfo[i].modeInfo.wRotation == 2))
                            {
                                identifyWindow.Height = Math.Round(_currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceY / graphics.DpiX * 96f, 1);
                                identifyWindow.Width = Math.Round(_currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceX / graphics.DpiY * 96f, 1);
                            }
                            else
                            {
                                identifyWindow.Width = Math.Round(_currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceY / graphics.DpiX * 96f, 1);
                                identifyWindow.Height = Math.Round(_currentConfig.systemTopology.pathInfo[i].modeInfo.wSourceX / graphics.DpiY * 96f, 1);
                            }

                            // The window is placed at the path's desktop origin using the same
                            // conversion. At 96 dpi, for example, iLeft 1920 stays 1920.
                            identifyWindow.Left = Math.Round(_currentConfig.systemTopology.pathInfo[i].iLeft / graphics.DpiX * 96f, 1);
                            identifyWindow.Top = Math.Round(_currentConfig.systemTopology.pathInfo[i].iTop / graphics.DpiY * 96f, 1);
                            // The label is the 1-based slot number, not a count of the windows
                            // shown. If slot 0 is empty and slot 1 is active, that window shows
                            // "2".
                            identifyWindow.Identity = (i + 1).ToString();

                            if (Utils.IsRTL())
                            {
                                identifyWindow.Direction = FlowDirection.RightToLeft;
                            }

                            identifyWindow.Title = "IDWindow" + (i + 1);
                            identifyWindow.SetPosition();
                            identifyWindow.SetDuration(IdWindowDurationDefault);
                            identifyWindow.PreviewId();
                        }
                        // Keeping the window in IdWindows lets the next click, or CloseIdWindows,
                        // close it.
                        IdWindows.Add(identifyWindow);
                    }
                }
            }
            catch (Exception )
            {
                return;
            }
        }

        /// <summary>
        /// Shows the Identify button only in extended mode, and only when the selected and applied
        /// topologies have the same path count and the same target id in every path. It does
        /// nothing while a mode reset is in progress. If anything throws, the button's visibility
        /// stays as it was.
        /// </summary>
        public void UpdateIdentifyButtonStatus()
        {
            if (_isResetModeInProgress) return;

            try
            {
                OPMODE opMode = DataHandler.DisplayConfig.OpmodeFromModeType(_currentConfig.systemTopology.dwOpMode);
                bool ShowButton = (OPMODE.OPMODE_EXTENDED == opMode);

                // A different number of paths means the selection is not yet applied, so the
                // numbers shown would not match.
                if (_selectedConfig.systemTopology.dwNumOfPaths != _currentConfig.systemTopology.dwNumOfPaths)
                {
                    ShowButton = false;
                }
                else
                {
                    // Any single mismatch hides the button. The loop does not stop early, but the
                    // result is the same.
                    for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                    {
                        if (_selectedConfig.systemTopology.pathInfo[i].dwTargetId != _currentConfig.systemTopology.pathInfo[i].dwTargetId)
                        {
                            ShowButton = false;
                        }
                    }
                }
                MultipleDisplaysWindowInstance.identifyButton.Visibility = ShowButton ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception )
            {
            }
        }

        #endregion Identification

        #region Apply/Cancel/Restore

        /// <summary>
        /// Routes app-bar clicks by comparing the button's Tag with localized resource strings, so
        /// the tags must be set from the same resources. Clicks that do not originate from an
        /// AppBarButton are ignored. Both custom-mode actions are forwarded to customResInstance
        /// with the tag unchanged, which tells them apart.
        /// </summary>
        private void appBar_AppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton appbtn = e.OriginalSource as AppBarButton;
            if (appbtn != null)
            {
                if (appbtn.Tag.Equals(Utils.LoadResource("Apply")))
                {
                    OnApplyClicked();
                }
                else if (appbtn.Tag.Equals(Utils.LoadResource("RestoreDefault")))
                {
                    OnRestoreDefaultsClicked();
                }
                else if (appbtn.Tag.Equals(Utils.LoadResource("Cancel")))
                {
                    OnCancelClicked();
                }
                else if (appbtn.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
                {
                    SaveDisplayProfile_Clicked();
                }
                else if (appbtn.Tag.Equals(Utils.LoadResource("CustomModeLabelRemove")))
                {
                    customResInstance.appBar_AppButtonClick(appbtn.Tag);
                }
                else if (appbtn.Tag.Equals(Utils.LoadResource("CustomModeAdd")))
                {
                    customResInstance.appBar_AppButtonClick(appbtn.Tag);
                }
            }
        }

        /// <summary>
        /// Returns every settings area to its backup: custom scaling, advanced settings, color,
        /// device controls, profiles, wireless and collage. An exception stops the remaining steps
        /// but is swallowed. The Identify button and the Apply/Cancel/Save buttons are refreshed
        /// afterwards in either case.
        /// </summary>
        public void OnCancelClicked()
        {
            try
            {
                CancelCustomScaling();
                CancelAdvancedDisplaySettings();
                DisplaySettingsWindowInstance.DisplayColorControlInstance.OnCancelClicked();
                InitDeviceControls(0, false);
                OnDisplayProfilesCancel();
                if (WirelessDisplaySettingsTab != null)
                    WirelessDisplaySettingsTabInstance.OnCancel();
                // IsCollageClose is set to false just before the collage UI is cancelled and back
                // to true right after.
                IsCollageClose = false;
                if (CollageSettingsWindowInstance.IsLoaded)
                {
                    CloseOrCancelCollageUI();
                }
                IsCollageClose = true;
            }
            catch (Exception )
            { }
            UpdateIdentifyButtonStatus();
            UpdateApplyCancelSaveButtons(false);
        }

        /// <summary>
        /// Closes the collage page's identify windows before cancelling its pending collage
        /// changes.
        /// </summary>
        public void CloseOrCancelCollageUI()
        {
            CollageSettingsWindowInstance.CloseIdWindows();
            CollageSettingsWindowInstance.OnCollageCancel();
        }

        /// <summary>
        /// True when the edited configuration differs from the applied one, using CompareConfigs
        /// with its third argument set to true.
        /// </summary>
        public bool IsDisplayParameterChanged()
        {
            return !Utils.CompareConfigs(_selectedConfig, _currentConfig, true);
        }

        /// <summary>
        /// Applies the edited configuration, then asks the user to keep it. Snapshots of the
        /// applied config, the collage config and the custom-scaling backup are taken before
        /// anything is written, so the refuse path can restore them. Accepting refreshes the
        /// backups to the new values. Refusing, or a timeout on the Yes/No dialog, restores them,
        /// re-applies the old configuration and reloads the controls.
        /// </summary>
        public void OnApplyClicked()
        {
            CUI_GET_CURRCONFIG_ARGS previousDHNparams = new CUI_GET_CURRCONFIG_ARGS();
            _CUI_COLLAGE_CONFIGURATION previousCollageconfig = new _CUI_COLLAGE_CONFIGURATION();
            Utils.CloneConfig(_currentConfig, ref previousDHNparams);
            // Three entries, matching the three path slots used elsewhere on this page.
            _CUI_ASPECT_OPTIONS[] previousCustomScalingData = new _CUI_ASPECT_OPTIONS[3];
            CloneCustomScalingData(backupCustomScalingData, ref previousCustomScalingData);
            // Stays true for the whole apply. The final button update at the end runs only once it
            // has been cleared.
            bApplyInProgress = true;
            try
            {
                bCurrentSourceCUI = true;
                // The advanced HDMI values are written before the dialog, so they are already in
                // effect during confirmation. A refusal undoes them through
                // CancelAdvancedDisplaySettings.
                SetAdvancedDisplaySettings(_advancedHDMISettings);
                String MessageText = null;
                MessageText = Utils.LoadResource("ApplyButtonConfirmationMessage1") + Utils.LoadResource("ApplyButtonConfirmationMessage2");
                GfxMessageBoxButton gfxMessageBoxButton = GfxMessageBoxButton.YesNo;
                bool isCheckBoxVisible = true;
                List<string> buttonList = new List<String> { Utils.LoadResource("Yes"), Utils.LoadResource("No") };
                if (Utils.IsHybridMode(_currentConfig.systemTopology.dwOpMode) && !Utils.IsHybridMode(_selectedConfig.systemTopology.dwOpMode))
                {
                    MessageText = Utils.LoadResource("ApplyButtonConfirmationMessage1");
                    gfxMessageBoxButton = GfxMessageBoxButton.OK;
                    buttonList = new List<String> { Utils.LoadResource("OK") };
                    isCheckBoxVisible = false;
                }
                // The collage configuration is cloned before its own apply, so the refuse path has
                // the pre-apply value.
                if (CollageSettingsWindowInstance != null)
                {
                    Utils.CloneCollageConfiguration(CollageSettingsWindowInstance.currentCollageconfig, ref previousCollageconfig);
                    CollageSettingsWindowInstance.OnApply();
                }

                // SetConfig is called only when something changed. Copying the selection into
                // _currentConfig afterwards makes later compares treat it as applied.
                if (!Utils.CompareConfigs(_selectedConfig, _currentConfig, true))
                {
                    DataHandler.DisplayConfig.SetConfig(ref _selectedConfig, false);
                    Utils.CloneConfig(_selectedConfig, ref _currentConfig);
                }

                UpdateIdentifyButtonStatus();

                DisplaySettingsWindowInstance.DisplayColorControlInstance.OnApplyClicked();
                string sTitle = DataHandler.Settings.GetAppName();
                string secondsString = Utils.LoadResource("ApplyButtonRevertMessage");
                if (WirelessDisplaySettingsTab != null)
                    WirelessDisplaySettingsTabInstance.OnApply();

                GfxMessageBoxResult returnResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, MessageText, sTitle, GfxMessageBoxImage.Information, gfxMessageBoxButton, buttonList, isCheckBoxVisible, 15, secondsString);
                // The change is kept on Yes, on OK, or on a timeout when only OK was offered. No,
                // or a timeout on Yes/No, leads to the revert branch.
                if ((GfxMessageBoxResult.Yes == returnResult) || (returnResult == GfxMessageBoxResult.OK) || ((GfxMessageBoxResult.Timeout == returnResult) && (gfxMessageBoxButton == GfxMessageBoxButton.OK)))

                {
                    // New backups are taken from the values just applied, so a later Cancel
                    // returns to them and not to the values from before this apply.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.UpdateBackup();
                    ResetBackupCustomScalingData(true);
                    CloneAdvancedDisplaySettings(_advancedHDMISettings, ref _backupAdvancedHDMISettings);
                    OnDisplayProfilesApply();

                    if (WirelessDisplaySettingsTab != null)
                        WirelessDisplaySettingsTabInstance.UpdateBackupValue();
                }

                else
                {
                    // Color and advanced settings are reverted first. The custom-scaling backup is
                    // then restored from the snapshot before CancelCustomScaling copies it back
                    // into _selectedConfig.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.OnCancelClicked();
                    CancelAdvancedDisplaySettings();
                    RestoreBackupCustomScalingData(previousCustomScalingData);
                    CancelCustomScaling();
                    // For each path whose previous compensation value was 8, the backed-up custom
                    // X and Y are written into the snapshot when the device ids match. This way
                    // the re-applied configuration carries those custom values.
                    for (uint i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
                    {
                        if (8 == previousDHNparams.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
                        {
                            if (backupCustomScalingData[i].dwDeviceID == previousDHNparams.systemTopology.pathInfo[i].dwTargetId)
                            {
                                previousDHNparams.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = (ushort)backupCustomScalingData[i].customScalingX.dwCustomActionCurrent;
                                previousDHNparams.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = (ushort)backupCustomScalingData[i].customScalingY.dwCustomActionCurrent;
                            }
                        }
                    }
                    if (CollageSettingsWindowInstance != null)
                    {
                        // The collage selection is set back to its pre-apply state before the
                        // collage is applied again.
                        Utils.CloneCollageConfiguration(previousCollageconfig, ref CollageSettingsWindowInstance.selectCollageconfig);
                        // A collage enabled from an off state (op "get") is undone by a disable.
                        if (Utils.COLLAGE_OPERATION_GET == previousCollageconfig.dwCollageOp
                            && Utils.COLLAGE_OPERATION_GET != CollageSettingsWindowInstance.currentCollageconfig.dwCollageOp)
                        {
                            CollageSettingsWindowInstance.selectCollageconfig.dwCollageOp = Utils.COLLAGE_OPERATION_DISABLE;
                        }
                        CollageSettingsWindowInstance.OnApply();
                        // Enabling or disabling collage changes the applied configuration, so it is
                        // read again before the compare below.
                        DataHandler.DisplayConfig.GetCurrentConfig(ref _currentConfig);
                    }
                    if (!Utils.CompareConfigs(previousDHNparams, _currentConfig, true))
                    {
                        Utils.CloneConfig(previousDHNparams, ref _currentConfig);
                        DataHandler.DisplayConfig.SetConfig(ref _currentConfig, true);
                    }

                    UpdateIdentifyButtonStatus();

                    // The backup is reset to the snapshot, so later cancels use the values from
                    // before this apply.
                    CloneCustomScalingData(previousCustomScalingData, ref backupCustomScalingData);
                    InitDeviceControls(0, false);
                    OnDisplayProfilesCancel();
                    if (WirelessDisplaySettingsTab != null)
                        WirelessDisplaySettingsTabInstance.OnCancel();
                }
                // The color control's gamma flag is reset whether the change was kept or reverted.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ResetApplyGammaFlag();
                // These flags are cleared here, or in the catch block below if something throws,
                // so the buttons below are always updated.
                bCurrentSourceCUI = false;
                bApplyInProgress = false;
            }
            catch (Exception )
            {
                // On an exception the same flags are cleared, so the buttons are still disabled
                // below.
                bCurrentSourceCUI = false;
                bApplyInProgress = false;
            }
            if (!bApplyInProgress)
            {
                UpdateApplyCancelSaveButtons(false);
            }
        }
        /// <summary>
        /// Copies the backup into the working HDMI settings, applies the backup and repopulates the
        /// controls. After this the UI and the applied state both match the backup.
        /// </summary>
        private void CancelAdvancedDisplaySettings()
        {
            CloneAdvancedDisplaySettings(_backupAdvancedHDMISettings, ref _advancedHDMISettings);
            SetAdvancedDisplaySettings(_backupAdvancedHDMISettings);
            PopulateAdvancedOptions();
        }

        /// <summary>
        /// Restores color and profile defaults while profile selection is ignored. The flag is not
        /// cleared here. The Restore Defaults button is disabled afterwards even if a step threw.
        /// </summary>
        private void OnRestoreDefaultsClicked()
        {
            try
            {
                mIgnoreProfileSelection = true;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.OnRestoreDefaultsClicked();
                OnDisplayProfilesRestoreDefaults();
            }
            catch (Exception )
            {
            }
            UpdateButton(restoreDefaultsButton, false);
        }

        /// <summary>
        /// Copies the backed-up custom X/Y values into every selected path. They are pushed through
        /// FillAndSetCustomScaling only for paths whose applied compensation value is 8. The casts
        /// keep only the low 16 bits of each backup value.
        /// </summary>
        public void CancelCustomScaling()
        {
            for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
            {
                _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = (ushort)backupCustomScalingData[i].customScalingX.dwCustomActionCurrent;
                _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = (ushort)backupCustomScalingData[i].customScalingY.dwCustomActionCurrent;
                if ((8 == _currentConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCompensation))
                {
                    FillAndSetCustomScaling(i, backupCustomScalingData[i].customScalingX.dwCustomActionCurrent, backupCustomScalingData[i].customScalingY.dwCustomActionCurrent);
                }
            }
            // The sliders are moved to the selected display's values only when a display is
            // selected.
            if (-1 != DisplaySelectedIndex)
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].modeInfo.systemCompensation.stCurrentCompensation.wCustomY;
            }
            UpdateApplyCancelSaveButtons(false);
            // The preview is refreshed after the values are restored; it may also swap the
            // selected path's source size (see UpdatePreview).
            UpdatePreview();
        }

        /// <summary>
        /// Returns false to stay on the page and true to leave. A prompt appears only when Apply is
        /// enabled, meaning there are unapplied changes. No or a timeout keeps the page; Yes
        /// discards the changes through OnCancelClicked and leaves.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool retValue = true;

            string MessageText = Utils.LoadResource("SettingsNotApplied") +
                                   Utils.LoadResource("HomePageConfirmation");
            string ststusmessge = DataHandler.Settings.GetAppName();
            GfxMessageBoxResult dlgresult = GfxMessageBoxResult.OK;
            if (applyButton.IsEnabled)
            {
                dlgresult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, MessageText, ststusmessge, GfxMessageBoxImage.Information,
                                                                GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                if ((GfxMessageBoxResult.No == dlgresult) || (GfxMessageBoxResult.Timeout == dlgresult))
                {
                    retValue = false;
                }
                else
                {
                    OnCancelClicked();
                    retValue = true;
                }
            }
            return retValue;
        }

        private bool IscustomResInitialized()
        {
            return (customRes != null);
        }

        private bool IsWirelessDisplaySettingsInitialized()
        {
            return (WirelessDisplaySettingsTab != null);
        }

        /// <summary>
        /// Switches the child pages between layouts. In landscape the header gets an empty menu and
        /// the side menu list is shown. In portrait the header carries the menu options with the
        /// current choice, and the side list is collapsed. The collage page is switched only when
        /// _mcollagesettings is set.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            if (isLandscape)
            {
                headergrid.AddMenu(new ObservableCollection<string>(), Utils.LoadResource("MainWindowDisplay"));
                DisplaySettingsWindowInstance.LandscapeUI();
                MultipleDisplaysWindowInstance.LandscapeUI();
                if (_mcollagesettings != null)
                {
                    CollageSettingsWindowInstance.LandscapeUI();
                }
                if (IscustomResInitialized())
                {
                    customRes.LandscapeUI();
                }
                if (IsWirelessDisplaySettingsInitialized())
                    WirelessDisplaySettingsTab.LandscapeUI();
                menuListControls.Visibility = Visibility.Visible;
            }
            else
            {
                // IndexOf returns -1 when the current entry is not among menuoptions.
                string currentSelectedMenu = displayMenuList.CurrentSelected();
                int currentSelectedIndex = menuoptions.IndexOf(currentSelectedMenu);
                headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowDisplay"),
                                   MenuSelectionChanged, currentSelectedIndex);
                DisplaySettingsWindowInstance.PortraitUI();
                MultipleDisplaysWindowInstance.PortraitUI();
                if (_mcollagesettings != null)
                {
                    CollageSettingsWindowInstance.PortraitUI();
                }
                if (IscustomResInitialized())
                {
                    customRes.PortraitUI();
                }
                if (IsWirelessDisplaySettingsInitialized())
                    WirelessDisplaySettingsTab.PortraitUI();
                menuListControls.Visibility = Visibility.Collapsed;
            }
            // The preview is refreshed after the layout change.
            UpdatePreview();
        }

        /// <summary>
        /// A single helper for enabling or disabling an app-bar button.
        /// </summary>
        public static void UpdateButton(AppBarButton appBarButton, bool bShow)
        {
            appBarButton.IsEnabled = bShow;
        }

        public void UpdateApplyCancelSaveButtons(bool bShow)
        {
            UpdateApplyAndCancelButtons(bShow);
            UpdateSaveButton(bShow);
        }

        /// <summary>
        /// Apply and Cancel are always enabled or disabled together.
        /// </summary>
        public static void UpdateApplyAndCancelButtons(bool bShow)
        {
            UpdateButton(applyButton, bShow);
            UpdateButton(cancelButton, bShow);
        }

        /// <summary>
        /// Sets Save's enabled state. It is skipped while mIgnoreSaveButtonUpdate is set. For the
        /// current-settings entry or a non-user profile, Save is enabled only when bShow is false,
        /// meaning nothing is pending. For a named user profile, it is enabled when the live
        /// display data differs from the stored profile under DisplayFeaturesMask. Hybrid mode
        /// always disables it last.
        /// </summary>
        public void UpdateSaveButton(bool bShow)
        {
            if (mIgnoreSaveButtonUpdate)
                return;

            if (ProfileUtils.IsCurrentSettings(GetCurrentSelectedDisplayProfileName()) || (!ProfileUtils.IsUserProfile(GetCurrentSelectedDisplayProfileName())))
            {
                saveButton.IsEnabled = !bShow;
            }
            else if(!GetCurrentSelectedDisplayProfileName().Equals(""))
            {
                // The stored profile and a profile built from the current display state are
                // compared over only the display feature bits.
                _CUI_PROFILE_DATA sourcePData = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(GetCurrentSelectedDisplayProfileName(), ref sourcePData);
                _CUI_PROFILE_DATA destPData = new _CUI_PROFILE_DATA();
                UpdateDisplayInfoToProfile(ref destPData);
                bool IsEqual = DataHandler.Profiles.CompareProfileData(ref destPData, ref sourcePData, DisplayFeaturesMask());

                if (IsEqual)
                {
                    saveButton.IsEnabled = false;
                }
                else
                {
                    saveButton.IsEnabled = true;
                }

            }
            // This check runs after the others, so it overrides them.
            if (Utils.IsHybridMode(_selectedConfig.systemTopology.dwOpMode))
            {
                saveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clears initializedFlag when the page is unloaded.
        /// </summary>
        private void MainPage_Unloaded(object sender, RoutedEventArgs e)
        {
            initializedFlag = false;
        }

        /// <summary>
        /// Unpacks scaling with X in the low 16 bits and Y in the high 16 bits. For example,
        /// 0x00500064 gives X = 100 and Y = 80. Only the first path with a matching device id is
        /// updated. Its backup is updated too, so Cancel will not revert this value.
        /// </summary>
        public void UpdateCustomScalingSliders(int deviceID, int scaling)
        {
            for (int i = 0; i < _selectedConfig.systemTopology.dwNumOfPaths; i++)
            {
                if ((int)_selectedConfig.systemTopology.pathInfo[i].dwTargetId == deviceID)
                {
                    _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomX = (ushort)(scaling & 0xFFFF);
                    _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomY = (ushort)((scaling >> 16) & 0xFFFF);
                    backupCustomScalingData[i].customScalingX.dwCustomActionCurrent = _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
                    backupCustomScalingData[i].customScalingY.dwCustomActionCurrent = _selectedConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCustomY;
                    break;
                }
            }
            // IsCustomScalingUpdateInProgress is true only while the sliders are set, and only
            // when the matching display is the selected one.
            IsCustomScalingUpdateInProgress = true;
            if ((-1 != DisplaySelectedIndex) && (int)_selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].dwTargetId == deviceID)
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = scaling & 0xFFFF;
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = (scaling >> 16) & 0xFFFF;
            }

            IsCustomScalingUpdateInProgress = false;
        }

        /// <summary>
        /// Resets both path indices used by SetBandwidthRestrictionMsgInTooltip.
        /// </summary>
        private void ResetCurrAndPrevSelectedPaths()
        {
            _currentSelectedPath = 0;
            _previouseSelectedPath = 0;
        }

        /// <summary>
        /// A _graphicsModes.flags value of 2 appends the bandwidth restriction text to the
        /// resolution tooltip. The current path is then recorded as the previous one.
        /// </summary>
        private void SetBandwidthRestrictionMsgInTooltip()
        {
            if (2u == _graphicsModes.flags)
            {
                ToolTipManager.SetToolTip(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl, Utils.LoadResource("TT_Display_General_Resolution_Menu") + Utils.LoadResource("BandwidthRestrictionsMessage"));
            }
            else
            {
                ToolTipManager.SetToolTip(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl, Utils.LoadResource("TT_Display_General_Resolution_Menu"));
            }
            _previouseSelectedPath = _currentSelectedPath;
        }

        /// <summary>
        /// Copies mode fields from one applied path into one edited path; the two indices may
        /// differ. The compensation caps are copied field by field (compensation, X, Y), while the
        /// current and preferred compensation structs are copied whole.
        /// </summary>
        private void UpdateSelectedConfigwithCurrentConfig(int selectedindex, int currentindex)
        {
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.wSourceX = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.wSourceX;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.wSourceY = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.wSourceY;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.wColorBPP = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.wColorBPP;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.wRefreshRate = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.wRefreshRate;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.stPreferredCompensation = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.stPreferredCompensation;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.systemCompensation.stCompensationCaps.wCompensation = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.systemCompensation.stCompensationCaps.wCompensation;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.systemCompensation.stCompensationCaps.wCustomX = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.systemCompensation.stCompensationCaps.wCustomX;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.systemCompensation.stCompensationCaps.wCustomY = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.systemCompensation.stCompensationCaps.wCustomY;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.systemCompensation.stCurrentCompensation = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.systemCompensation.stCurrentCompensation;
            _selectedConfig.systemTopology.pathInfo[selectedindex].modeInfo.wRotation = _currentConfig.systemTopology.pathInfo[currentindex].modeInfo.wRotation;
        }

        /// <summary>
        /// For the first selectedNoOfDisplays slots, either sets pin bits for displays that are
        /// active with an unchanged mode, or clears their bits. It passes false, so bits are never
        /// cleared on the set path. It does nothing while a mode reset is in progress.
        /// </summary>
        public void UpdatePinnedState(uint selectedNoOfDisplays, bool bCheckMode = true)
        {
            if (_isResetModeInProgress) return;
            for (int i = 0; i < selectedNoOfDisplays; i++)
            {
                if (bCheckMode)
                {
                    PinSelectedDisplayIfActive(i, false);
                }
                else
                {
                    UnPinSelectedDisplay(i);
                }
            }
        }

        /// <summary>
        /// Slot index 2 maps to bit 4 of pinnedDisplayIndexMask. It finds the applied path whose
        /// target matches the device chosen in this slot's combo. If the mode is unchanged, the bit
        /// is set. If the mode differs or no path matches, the bit is cleared only when
        /// UnpinIfPinned is true. Nothing happens during an op-mode change.
        /// </summary>
        private void PinSelectedDisplayIfActive(int index, bool UnpinIfPinned = true)
        {
            int bitfield = 1 << index;
            if (!_isOpModeChangeInProgress)
            {
                int j = 0;
                for (; j < _currentConfig.systemTopology.dwNumOfPaths; j++)
                {
                    if (_deviceOptions[index][_deviceCombos[index].SelectedIndex] == _currentConfig.systemTopology.pathInfo[j].dwTargetId)
                    {
                        if (isModeInfoSame(_selectedConfig.systemTopology.pathInfo[index].modeInfo, _currentConfig.systemTopology.pathInfo[j].modeInfo))
                        {
                            _selectedConfig.systemTopology.pinnedDisplayIndexMask = (_selectedConfig.systemTopology.pinnedDisplayIndexMask | (uint)bitfield);
                            break;
                        }
                        else if (UnpinIfPinned)
                        {
                            _selectedConfig.systemTopology.pinnedDisplayIndexMask = (_selectedConfig.systemTopology.pinnedDisplayIndexMask & ~((uint)bitfield));
                        }
                        break;
                    }
                }
                // The loop ran to the end without a match, so this device is not active in the
                // applied configuration.
                if (j == _currentConfig.systemTopology.dwNumOfPaths)
                {
                    if (UnpinIfPinned)
                    {
                        _selectedConfig.systemTopology.pinnedDisplayIndexMask = (_selectedConfig.systemTopology.pinnedDisplayIndexMask & ~((uint)bitfield));
                    }
                }
            }
        }

        private void UnPinSelectedDisplay(int index)
        {
            // The mask keeps all bits except this slot's. For example, index 1 gives ~2, which
            // clears only bit value 2.
            int bitfield = ~(1 << index);
            _selectedConfig.systemTopology.pinnedDisplayIndexMask = (_selectedConfig.systemTopology.pinnedDisplayIndexMask & (uint)bitfield);
        }

        /// <summary>
        /// Rebuilds the device controls, reloads the color controls, resets the profile combos and
        /// disables Apply/Cancel/Save, in that order.
        /// </summary>
        public void Reload(int settingsBitMask = 0)
        {
            InitDeviceControls(settingsBitMask, false);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ReloadColorControls(true);
            ResetProfileComboBox();
            UpdateApplyCancelSaveButtons(false);
        }

        /// <summary>
        /// Unsaved settings are detected only through the Apply button's enabled state.
        /// </summary>
        public bool PageHasUnsavedSettings()
        {
            return applyButton.IsEnabled;
        }

        /// <summary>
        /// The first call wires the profile combo handlers and initializes device and color
        /// controls. Later calls only reset the combos, so the handlers are not added twice from
        /// here.
        /// </summary>
        public void InitDisplayProfiles()
        {
            if (mFirstUpdate)
            {
                UpdateEventHandlersForProfileCombos();
                InitDeviceControls(0, false);
                ResetProfileComboBox();
                DisplaySettingsWindowInstance.DisplayColorControlInstance.InitializeColorControls();
            }
            else
            {
                ResetProfileComboBox();
            }
            mFirstUpdate = false;
        }

        /// <summary>
        /// Each call adds the handler again. Here it is reached only on the first update.
        /// </summary>
        private void UpdateEventHandlersForProfileCombos()
        {
            DisplaySettingsWindowInstance.comboBoxProfile.SelectionChanged += displayProfileCombo_SelectionChanged;
            MultipleDisplaysWindowInstance.comboBoxProfile.SelectionChanged += displayProfileCombo_SelectionChanged;
            CollageSettingsWindowInstance.comboBoxProfile.SelectionChanged += displayProfileCombo_SelectionChanged;
        }

        /// <summary>
        /// Refilling a combo can raise SelectionChanged, which is wired to
        /// displayProfileCombo_SelectionChanged, so mIgnoreProfileSelection is held true while the
        /// three combos are filled.
        /// </summary>
        private void UpdateDisplayProfilesCombo()
        {
            mIgnoreProfileSelection = true;
            ProfileUtils.InitializeProfileCombobox(ref DisplaySettingsWindowInstance.comboBoxProfile, false);
            ProfileUtils.InitializeProfileCombobox(ref MultipleDisplaysWindowInstance.comboBoxProfile, false);
            ProfileUtils.InitializeProfileCombobox(ref CollageSettingsWindowInstance.comboBoxProfile, false);
            mIgnoreProfileSelection = false;
        }

        /// <summary>
        /// Refills the combos, then selects the current-settings entry, again with profile
        /// selection ignored.
        /// </summary>
        private void ResetProfileComboBox()
        {
            UpdateDisplayProfilesCombo();

            mIgnoreProfileSelection = true;
            UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
            mIgnoreProfileSelection = false;
        }

        #endregion
    }
}
