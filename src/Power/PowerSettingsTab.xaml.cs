/*
 * Shows and edits graphics power settings held in one PowerInfo object, for a battery entry and a
 * plugged-in entry, and pushes them to the system when Apply is confirmed. The constructor reads
 * the connected-standby state, builds the menu and prepares the feature controls;
 * PowerWindowLoaded then creates the app-bar buttons, fills the profile combo, places the
 * features, hooks the main window for power broadcasts and selects the first menu entry. User
 * edits in the radio groups, slider and combos write straight into instancePower and enable Apply
 * and Cancel. The isUILoaded flag is cleared around every programmatic refresh so that Select
 * calls are not taken as user edits. A window hook follows OS power scheme changes and mirrors the
 * graphics plan into the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using Win32API = GfxUI.HelperClasses.Win32API;
using igfxDHNLib;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using Resources;

namespace GfxUI.Power
{
    /// <summary>
    /// Interaction logic for PowerSettingsTab.xaml
    /// </summary>
    public partial class PowerSettingsTab
    {
        /// <summary>
        /// The single PowerInfo every handler reads and writes; it holds the pending values and the
        /// backup that RestoreSettings returns to.
        /// </summary>
        private PowerInfo instancePower;
        /// <summary>
        /// Read once in the constructor, before CreateHeaderMenu and InitializeUIControls, which
        /// both branch on it; when true the page offers only the Balanced plan, no battery or
        /// plugged-in menu, and MessageProc leaves plans alone.
        /// </summary>
        private bool isConnectedStandbyEnabled;
        /// <summary>
        /// Main window whose HwndSource carries the message hook added in RegisterForDPPE.
        /// </summary>
        private Window wndParent; // registration
        private string mainWindowPower = Utils.LoadResource("MainWindowPower");
        /// <summary>
        /// Edit handlers act only while this is true; code that sets controls itself clears it
        /// first and sets it again afterwards, so its Select calls change nothing in instancePower.
        /// </summary>
        private bool isUILoaded;
        
        /// <summary>
        /// Menu entry texts; an empty resource drops the entry, and pluggedInText is compared with
        /// the selected entry to choose power state 2 instead of 1.
        /// </summary>
        private string pluggedInText = Utils.LoadResource("PowerPlanAC");
        private string onBatteryText = Utils.LoadResource("PowerPlanDC");
        /// <summary>
        /// Child counts of the two feature panels, captured before any feature is added;
        /// RemoveAllFeaturesFromStackPanel removes only the children past these counts.
        /// </summary>
        private int initFeaturesTiedToPowerPlanChildrenCount;
        private int initGlobalSettingsChilderenCount;
        /// <summary>
        /// Feature labels; an empty label keeps the matching control out of every panel and skips
        /// its setup.
        /// </summary>
        private string featureDPSTText = Utils.LoadResource("PowerFeatureDPST");
        private string featureDRRSText = Utils.LoadResource("PowerFeatureDRRS");
        private string featurePSRText = Utils.LoadResource("PowerFeaturePSR");
        /// <summary>
        /// Labels radioButtonDFPSControl, whose changes are sent through SetEBLGStatus.
        /// </summary>
        private string featureEBLGText = Utils.LoadResource("PowerFeatureDFPS");
        private string featureEPSMText = Utils.LoadResource("PowerFeatureEPSM");

        /// <summary>
        /// Plan names serve both as combo items and as the targets when a CUI_POWER_PLAN_ENUM value
        /// is turned back into a selection.
        /// </summary>
        private string powerPlanMaxBatteryText = Utils.LoadResource("PowerPlanMaxBattery");
        private string powerPlanBalancedText = Utils.LoadResource("PowerPlanBalanced");
        private string powerPlanMaxPerfText = Utils.LoadResource("PowerPlanMaxPerf");

        /// <summary>
        /// The two options of every feature radio group; handlers compare the selection with
        /// enableText, so anything else counts as disabled.
        /// </summary>
        private string enableText = Utils.LoadResource("Enable");
        private string disableText = Utils.LoadResource("Disable");

        /// <summary>
        /// Handle from RegisterPowerSettingNotification, handed back in UnregisterFromDPPE.
        /// </summary>
        private IntPtr hDPPEHandle;
        /// <summary>
        /// Filled in MessageProc with the active OS scheme and passed by reference to the
        /// value-index reads.
        /// </summary>
        private Guid GuidOSPowerPlan;
        /// <summary>
        /// Stays null until RegisterForDPPE runs; UnregisterFromDPPE checks for that before
        /// removing the hook.
        /// </summary>
        private HwndSource hWndSource;

        /// <summary>
        /// Created in PowerWindowLoaded, so UpdateApplyCancelSaveButtons, PageHasUnsavedSettings
        /// and HomePageClicked need the page to have loaded first.
        /// </summary>
        private AppBarButton applyButton;
        private AppBarButton cancelButton;
        private AppBarButton saveButton;
        private AppBarButton ResDefBtn;

        /// <summary>
        /// Battery and plugged-in entries, battery first; it stays empty when connected standby is
        /// enabled.
        /// </summary>
        public ObservableCollection<string> menuoptions;
        
        /// <summary>
        /// The order matters: the connected-standby state must be known before the menu and
        /// controls are built, and the Unloaded handler releases the notification and hook set up
        /// at load time.
        /// </summary>
        public PowerSettingsTab() : base()
        {
            InitializeComponent();
            // Restricts touch panning of these combos' drop-downs to the vertical direction.
            ComboDRRS.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxSelectPowerPlan.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxChangeSettingsFor.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            instancePower = new PowerInfo();
            isConnectedStandbyEnabled = instancePower.IsConnectedStandbyEnabled();
            CreateHeaderMenu(isConnectedStandbyEnabled);

            InitializeUIControls();
            Unloaded += (s, e) => UnregisterFromDPPE();
        }

        /// <summary>
        /// With connected standby the header gets the still-empty list and powerMenuList is never
        /// initialised. Otherwise the battery then plugged-in texts are added; in landscape the
        /// side list is shown and the header menu is empty, in portrait the header drop-down drives
        /// MenuSelectionChanged and the side list is hidden. Example: both resources non-empty
        /// gives [battery, plugged-in], and the side list starts on battery.
        /// </summary>
        private void CreateHeaderMenu(bool isConnectedStandbyEnabled)
        {
            menuoptions = new ObservableCollection<string>();
            headergrid.PageTitle = Settings.GetAppName();
            if (isConnectedStandbyEnabled)
            {
                // menuoptions is still empty here, so the header shows no entries.
                headergrid.AddMenu(menuoptions, mainWindowPower);
            }
            else
            {
            if ("" != onBatteryText)
            {
                menuoptions.Add(onBatteryText);
            }
            if ("" != pluggedInText)
            {
                menuoptions.Add(pluggedInText);
            }

            // The header menu and the side list are never active together; RotationChanged swaps
            // them the same way later.
            if (MainWindow.IsLandscape)
            {
                    headergrid.AddMenu(new ObservableCollection<string>(), mainWindowPower);
                    menuListControls.Visibility = Visibility.Visible;
                }
                else
                {
                    headergrid.AddMenu(menuoptions, mainWindowPower, MenuSelectionChanged);
                    menuListControls.Visibility = Visibility.Collapsed;
                }
            }

            // Only initialised when there is at least one entry; the value 6 is passed through as
            // is.
            if (menuoptions.Count > 0)
            {
                powerMenuList.Init(menuoptions, menuoptions[0], MenuListSelectionChanged, 6);
            }
        }

        /// <summary>
        /// Called by the side list: the plugged-in entry sets UI power state 2, any other entry
        /// state 1. Before the page is loaded it returns true without refreshing, since the app-bar
        /// buttons do not exist yet.
        /// </summary>
        public bool MenuListSelectionChanged(string selectedMenuItem)
        {
            if (pluggedInText.Equals(selectedMenuItem))
            {
                PowerInfo.SetUICurrentPowerState(2);
            }
            else
            {
                PowerInfo.SetUICurrentPowerState(1);
            }
            return !IsLoaded || UpdatePage(selectedMenuItem);
        }

        /// <summary>
        /// Called by the portrait header drop-down: it moves the side list to the same entry by
        /// index, then refreshes from the side list's selection so both stay in step; selectedIndex
        /// must be within menuoptions.
        /// </summary>
        public bool MenuSelectionChanged(int selectedIndex)
        {
            powerMenuList.Select(menuoptions[selectedIndex]);
            return UpdatePage(powerMenuList.CurrentSelected());
        }
        
        /// <summary>
        /// Acts only when the UI is loaded and connected standby is off, and returns true in every
        /// case. It re-lays the feature panels for the chosen power state, reloads all controls and
        /// then puts the previous Apply state and change-settings choice back.
        /// </summary>
        private bool UpdatePage(string selectedMenuItem)
        {
            var ret = true;
            if (isUILoaded && !isConnectedStandbyEnabled)
            {
                // Cleared so that the Select calls made during the refresh are not recorded as
                // edits.
                isUILoaded = false;
                // Sets the same mapping as MenuListSelectionChanged, so either caller leaves the
                // state matching the selected entry.
                if (pluggedInText.Equals(selectedMenuItem))
                {
                    PowerInfo.SetUICurrentPowerState(2);
                }
                else
                {
                    PowerInfo.SetUICurrentPowerState(1);
                }

                UpdateUIFeatureControls();
                // Read before UpdateCurrentSettingsToUI reselects the combos from instancePower;
                // the saved text is reselected afterwards unless it is empty.
                var comboboxChangeSettingsForSelection = instancePower.GetStringPowerPlan(instancePower.GetUIChangeSettingsPowerPlan());

                // Captured before the refresh so that an unapplied edit made under the other entry
                // keeps Apply enabled after switching.
                bool wasApplyButtonEnabled = PageHasUnsavedSettings();
                UpdateCurrentSettingsToUI();

                if ("" != comboboxChangeSettingsForSelection)
                {
                    comboBoxChangeSettingsFor.Select(comboboxChangeSettingsForSelection);
                }

                UpdateApplyCancelSaveButtons(wasApplyButtonEnabled);
                isUILoaded = true;
            }
            return ret;
        }

        /// <summary>
        /// Marking the event handled stops the window from being moved when panning reaches the end
        /// of the content.
        /// </summary>
        private void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Resets only the profile combo; the power values and controls are left as they are.
        /// </summary>
        public void Reload()
        {
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref comboBoxProfile);
        }
        /// <summary>
        /// The enabled Apply button is the page's only record of pending edits.
        /// </summary>
        public bool PageHasUnsavedSettings()
        {
            return applyButton.IsEnabled;
        }
        /// <summary>
        /// Copies the profile's power values into instancePower as pending values; nothing reaches
        /// the system until Apply.
        /// </summary>
        private void LoadAndShowProfileSettings(ref _CUI_PROFILE_DATA profileData)
        {
            instancePower.UpdateProfileDataToPowerSettings(profileData.PowerInfo);
            UpdateCurrentSettingsToUI();
        }

        /// <summary>
        /// Rereads the settings into instancePower, dropping pending edits, then refreshes every
        /// control.
        /// </summary>
        private void LoadAndShowCurrentSettings()
        {
            instancePower.InitializePowerSettings();
            UpdateCurrentSettingsToUI();
        }

        /// <summary>
        /// The steps run in a fixed order: buttons exist before anything updates them, the profile
        /// combo is filled before its selection is set, the panels are laid out before the first
        /// entry is shown, and registration needs the main window's presentation source.
        /// </summary>
        private void PowerWindowLoaded(object sender, RoutedEventArgs e)
        {
            imgPower.Source = GfxImages.GetImageSource("Power_icon");
            landscapeNavEffect.Source = GfxImages.GetImageSource("Navigation_Menu_effect");
            // Enable Pan On scroll Viewer
            scrollViewer.PanningMode = PanningMode.Both;
            // Event Handler to Prevent Scroll Viewer From Panning When At Boundry.
            scrollViewer.ManipulationBoundaryFeedback += scrollViewer_ManipulationBoundaryFeedback;

            //create app bar buttons
            applyButton = new AppBarButton(Utils.LoadResource("Apply"), MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.OnFlyApply);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.OnFlyCancel);
            saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.OnFlySaveProfile);
            ResDefBtn = new AppBarButton(Utils.LoadResource("RestoreDefault"), MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.OnFlyResDef);
            appBar.ClearAppBar();
            //for status bar add button .
            appBar.AddButtons(new ObservableCollection<MetroIntelGenericUIFramework.UserControls.AppBarButton> { applyButton, cancelButton, saveButton , ResDefBtn});
            //control availiablity of resetdefault button
            ResDefBtn.Visibility = Visibility.Collapsed;

            ProfileUtils.InitializeProfileCombobox(ref comboBoxProfile, false);
            // Places the feature controls for the power state current at load, before any menu
            // entry is chosen.
            UpdateUIFeatureControls();
            RegisterForDPPE();

            txtProfile.Text = Utils.LoadResource("ProfileSelect");

            // If this changes the selection, ProfileSelectionChanged runs and loads the matching
            // settings into the controls.
            comboBoxProfile.SelectedItem = Utils.LoadResource("ProfileComboDefault");

            // With connected standby the menu is empty, and UpdatePage would not act anyway.
            if (menuoptions.Count > 0)
            {
                MenuSelectionChanged(0);
            }
            // The page starts with Apply and Cancel off, whatever the earlier steps enabled.
            UpdateApplyCancelSaveButtons(false);
            RotationChanged(MainWindow.IsLandscape);
        }

        /// <summary>
        /// Current settings and presets reload from the system with Apply off. A user profile is
        /// read; if CanProceedWithApproximatedData refuses, the combo moves back to current
        /// settings, which reenters this handler through the first branch. A profile lacking the
        /// feature data shows current settings, otherwise its values are loaded; Apply and Cancel
        /// are then on only when the profile differs from current settings.
        /// </summary>
        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxProfile.SelectedItem != null)
            {
                if (ProfileUtils.IsCurrentSettings(comboBoxProfile.SelectedItem.ToString()) || ProfileUtils.IsPresetProfile(comboBoxProfile.SelectedItem.ToString()))
                {
                    LoadAndShowCurrentSettings();
                    UpdateApplyCancelSaveButtons(false);
                }
                else
                {
                    _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                    DataHandler.Profiles.GetProfileData(comboBoxProfile.SelectedItem.ToString(), ref profileData);

                    // 16 is the same feature argument passed to every profile call on this page.
                    if (!ProfileUtils.CanProceedWithApproximatedData(ref profileData.Settings, 16, this))
                    {
                        comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;
                        return;
                    }

                    if (false == ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, 16))
                    {
                        LoadAndShowCurrentSettings();
                    }
                    else
                    {
                        LoadAndShowProfileSettings(ref profileData);
                    }

                    // Compared after loading, so Apply is offered only when applying the profile
                    // would change something.
                    var profileSettingsSame = instancePower.IsProfileSettingsSameAsCurrentSettings(ref profileData);

                    if (profileSettingsSame)
                        UpdateApplyCancelSaveButtons(false);
                    else
                        UpdateApplyCancelSaveButtons(true);
                }

            }

        }

       
        /// <summary>
        /// Apply and Cancel follow bShow. For current settings or any non-user profile, Save is the
        /// inverse of bShow; for a user profile, Save is on only when the pending values differ
        /// from the stored profile. Example: user profile selected, slider moved, so bShow is true;
        /// the pending data no longer matches the stored copy and Save is enabled. comboBoxProfile
        /// must have a selection.
        /// </summary>
        public void UpdateApplyCancelSaveButtons(bool bShow)
        {
            applyButton.IsEnabled = bShow;
            cancelButton.IsEnabled = bShow;

            if (ProfileUtils.IsCurrentSettings(comboBoxProfile.SelectedItem.ToString()) || (!ProfileUtils.IsUserProfile(comboBoxProfile.SelectedItem.ToString())))
            {
                saveButton.IsEnabled = !bShow;
            }
            else
            {
                _CUI_PROFILE_DATA currentProfileData = new _CUI_PROFILE_DATA();
                // The pending values are packed into a fresh profile structure so they can be
                // compared with the stored one.
                instancePower.UpdatePowerSettingsToProfile(ref currentProfileData);
                _CUI_PROFILE_DATA userProfileData = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(comboBoxProfile.SelectedItem.ToString(), ref userProfileData);
                bool same = DataHandler.Profiles.CompareProfileData(ref currentProfileData, ref userProfileData, 16);
                if (same)
                {
                    saveButton.IsEnabled = false;
                }
                else
                {
                    saveButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Removes only the children added after the counts captured in InitializeUIControls,
        /// leaving the XAML children. A WPF element can have one parent, so each control must be
        /// detached here before AddFeaturesToStackPanel adds it again.
        /// </summary>
        private void RemoveAllFeaturesFromStackPanel()
        {
            spFeaturesTiedToPowerPlan.Children.RemoveRange(initFeaturesTiedToPowerPlanChildrenCount, spFeaturesTiedToPowerPlan.Children.Count - initFeaturesTiedToPowerPlanChildrenCount);
            spGlobalSettings.Children.RemoveRange(initGlobalSettingsChilderenCount, spGlobalSettings.Children.Count - initGlobalSettingsChilderenCount);
        }

        /// <summary>
        /// For the current UI power state, each feature with a label goes into the plan-tied panel
        /// if IsPowerPlanFeature reports it, and into the global panel if IsGlobalFeature does;
        /// DRRS brings ComboDRRS along and DPST brings dpstFeatures. The numeric arguments are
        /// passed through as is.
        /// </summary>
        private void AddFeaturesToStackPanel()
        {
            var currPowerState = instancePower.GetUICurrentPowerState();
            if (instancePower.IsPowerPlanFeature(64, currPowerState) && !featureDRRSText.Equals(""))
            {
                spFeaturesTiedToPowerPlan.Children.Add(radioButtonDRRSControl);
                spFeaturesTiedToPowerPlan.Children.Add(ComboDRRS);
            }
            if (instancePower.IsPowerPlanFeature(32, currPowerState) && !featurePSRText.Equals(""))
            {
                spFeaturesTiedToPowerPlan.Children.Add(radioButtonPSRControl);
            }
            if (instancePower.IsPowerPlanFeature(8, currPowerState) && !featureDPSTText.Equals(""))
            {
                spFeaturesTiedToPowerPlan.Children.Add(radioButtonDPSTControl);
                spFeaturesTiedToPowerPlan.Children.Add(dpstFeatures);
            }
            if (instancePower.IsPowerPlanFeature(256, currPowerState) && !featureEBLGText.Equals(""))
            {
                spFeaturesTiedToPowerPlan.Children.Add(radioButtonDFPSControl);
            }
            if (instancePower.IsGlobalFeature(64, currPowerState) && !featureDRRSText.Equals(""))
            {
                spGlobalSettings.Children.Add(radioButtonDRRSControl);
                spGlobalSettings.Children.Add(ComboDRRS);
            }
            if (instancePower.IsGlobalFeature(32, currPowerState) && !featurePSRText.Equals(""))
            {
                spGlobalSettings.Children.Add(radioButtonPSRControl);
            }
            if (instancePower.IsGlobalFeature(8, currPowerState) && !featureDPSTText.Equals(""))
            {
                spGlobalSettings.Children.Add(radioButtonDPSTControl);
                spGlobalSettings.Children.Add(dpstFeatures);
            }
            if (instancePower.IsGlobalFeature(256, currPowerState) && !featureEBLGText.Equals(""))
            {
                spGlobalSettings.Children.Add(radioButtonDFPSControl);
            }

            // A panel and its border are shown only when at least one child was added past the
            // captured count; the change-settings combo is shown with the plan-tied panel and is
            // left alone otherwise.
            if (spFeaturesTiedToPowerPlan.Children.Count > initFeaturesTiedToPowerPlanChildrenCount)
            {
                spFeaturesTiedToPowerPlan.Visibility = Visibility.Visible;
                comboBoxChangeSettingsFor.Visibility = Visibility.Visible;
                borderFeatureTiedToPowerPlan.Visibility = Visibility.Visible;
            }
            else
            {
                spFeaturesTiedToPowerPlan.Visibility = Visibility.Collapsed;
                borderFeatureTiedToPowerPlan.Visibility = Visibility.Collapsed;
            }

            if (spGlobalSettings.Children.Count > initGlobalSettingsChilderenCount)
            {
                txtGlobalSettings.Visibility = Visibility.Visible;
                spGlobalSettings.Visibility = Visibility.Visible;
                borderGlobalSettings.Visibility = Visibility.Visible;
            }
            else
            {
                spGlobalSettings.Visibility = Visibility.Collapsed;
                borderGlobalSettings.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Removal has to come first, or adding a control that still sits in a panel would fail.
        /// </summary>
        private void UpdateUIFeatureControls()
        {
            RemoveAllFeaturesFromStackPanel();
            AddFeaturesToStackPanel();
        }

        /// <summary>
        /// Runs from the constructor, before load. It records the panels' initial child counts,
        /// fills the plan lists, sets up each labelled feature's Enable/Disable group with Disable
        /// preselected, and detaches those controls from spPowerSettings so they can later go into
        /// either panel. It ends with everything hidden until a power state is chosen.
        /// </summary>
        private void InitializeUIControls()
        {
            isUILoaded = false;

            // Taken before any control is moved, so the counts cover only the XAML children.
            initFeaturesTiedToPowerPlanChildrenCount = spFeaturesTiedToPowerPlan.Children.Count;
            initGlobalSettingsChilderenCount = spGlobalSettings.Children.Count;

            var powerPlanMenuList = new ObservableCollection<string> ();
            // Connected standby offers Balanced alone; otherwise three plans in the order max
            // battery, balanced, max performance.
            if (isConnectedStandbyEnabled)
            {
                powerPlanMenuList.Add(powerPlanBalancedText);
            }
            else
            {
                powerPlanMenuList.Add(powerPlanMaxBatteryText);
                powerPlanMenuList.Add(powerPlanBalancedText);
                powerPlanMenuList.Add(powerPlanMaxPerfText);
            }

            if (isConnectedStandbyEnabled)
            {
                // Under connected standby the plan selector is hidden and only the change-settings
                // combo remains.
                spSelectPowerPlan.Visibility = Visibility.Collapsed;

                comboBoxChangeSettingsFor.Init(Utils.LoadResource("ChangePlanSettings"), powerPlanMenuList, "", comboBoxChangeSettingsForValueChanged);

                comboBoxChangeSettingsFor.ToolTipEnabled = true;
                var powerBalancedTooltip = Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu1") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu2") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu3") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu4");

                ToolTipManager.SetToolTip(comboBoxChangeSettingsFor, powerBalancedTooltip);
            }
            else
            {
                spSelectPowerPlan.Visibility = Visibility.Visible;
                comboBoxSelectPowerPlan.Init(Utils.LoadResource("SelectPowerPlans"), powerPlanMenuList, "", comboBoxSelectPowerPlanValueChanged);
                comboBoxChangeSettingsFor.Init(Utils.LoadResource("ChangePlanSettings"), powerPlanMenuList, "", comboBoxChangeSettingsForValueChanged);

                txtGlobalSettings.Text = Utils.LoadResource("PowerGlobalSettings");

                var powerBalancedTooltip = Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu1") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu2") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu3") +
                                                            Utils.LoadResource("TT_PowerMgt_Plans_Graphics_BatteryPlugged_Menu4");

                ToolTipManager.SetToolTip(comboBoxSelectPowerPlan, powerBalancedTooltip);
                comboBoxSelectPowerPlan.Visibility = Visibility.Visible;
                comboBoxChangeSettingsFor.Visibility = Visibility.Visible;
            }

            if (!featureDRRSText.Equals(""))
            {
                var DRRSOptions = new ObservableCollection<string>() { enableText, disableText };
                // DRRSOptions[1] is disableText, so the group starts on Disable; 4 is passed
                // through as is.
                radioButtonDRRSControl.Init(featureDRRSText, DRRSOptions, 4, DRRSOptions[1], RadioButtonDRRSControl_ValueChanged);
                var toolTip = Utils.LoadResource("TT_PowerMgt_Advanced_DRRS_CheckBox") + Utils.LoadResource("OffDisableMsg");
                radioButtonDRRSControl.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonDRRSControl, toolTip);
                // Detaching here frees the controls' parent so AddFeaturesToStackPanel can add
                // them to a feature panel.
                spPowerSettings.Children.Remove(radioButtonDRRSControl);
                spPowerSettings.Children.Remove(ComboDRRS);                
            }

            if (!featureDPSTText.Equals(""))
            {
                var DPSTOptions = new ObservableCollection<string>() { enableText, disableText };
                radioButtonDPSTControl.Init(featureDPSTText, DPSTOptions, 4, DPSTOptions[1], RadioButtonDPSTControl_ValueChanged);
                var toolTip = Utils.LoadResource("TT_PowerMgt_Advanced_DisplaySaving_CheckBox") + Utils.LoadResource("OffDisableMsg");
                radioButtonDPSTControl.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonDPSTControl, toolTip);


                DPSTSliderTextLeft.Text = Utils.LoadResource("PowerFeatureMaxQuality");
                DPSTSliderTextRight.Text = Utils.LoadResource("PowerFeatureMaxBattery");
                // EPSM is set up only inside the DPST block, so with an empty DPST label the EPSM
                // control is never initialised.
                if (!featureEPSMText.Equals(""))
                {
                    var EPSMOptions = new ObservableCollection<string>() { enableText, disableText };
                    radioButtonEPSMControl.Init(featureEPSMText, EPSMOptions, 4, EPSMOptions[1], RadioButtonEPSMControl_ValueChanged);
                    toolTip = Utils.LoadResource("TT_PowerMgt_Advanced_EPSM_CheckBox") + Utils.LoadResource("OffDisableMsg");
                    radioButtonEPSMControl.ResizeToColumnWidth();
                    ToolTipManager.SetToolTip(radioButtonEPSMControl, toolTip);
                }

                // dpstFeatures leaves with the DPST group because the two are always placed
                // together.
                spPowerSettings.Children.Remove(radioButtonDPSTControl);
                spPowerSettings.Children.Remove(dpstFeatures);
                
            }

            if (!featurePSRText.Equals(""))
            {
                var PSROptions = new ObservableCollection<string>() { enableText, disableText };
                radioButtonPSRControl.Init(featurePSRText, PSROptions, 4, PSROptions[1], RadioButtonPSRControl_ValueChanged);
                var toolTip = Utils.LoadResource("TT_PowerMgt_Advanced_DisplaySaving_PSR_CheckBox") + Utils.LoadResource("OffDisableMsg");
                radioButtonPSRControl.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonPSRControl, toolTip);
                spPowerSettings.Children.Remove(radioButtonPSRControl);                
            }

            if (!featureEBLGText.Equals(""))
            {
                var EBLGOptions = new ObservableCollection<string>() { enableText, disableText };
                radioButtonDFPSControl.Init(featureEBLGText, EBLGOptions, 4, EBLGOptions[1], RadioButtonDFPSControl_ValueChanged);

                radioButtonDFPSControl.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonDFPSControl, Utils.LoadResource("TT_PowerMgt_PlansTab_DFPS") + Utils.LoadResource("OffDisableMsg"));
                spPowerSettings.Children.Remove(radioButtonDFPSControl);
            }

            //hide Feature and global settings UI for the first launch of Power Page as there is no power plan selected by default
            spFeaturesTiedToPowerPlan.Visibility = Visibility.Collapsed;
            borderFeatureTiedToPowerPlan.Visibility = Visibility.Collapsed;
            spGlobalSettings.Visibility = Visibility.Collapsed;
            borderGlobalSettings.Visibility = Visibility.Collapsed;

            //hide features in global and power plan settings by default
            radioButtonDRRSControl.Visibility = Visibility.Collapsed;
            ComboDRRS.Visibility = Visibility.Collapsed;
            radioButtonDPSTControl.Visibility = Visibility.Collapsed;
            dpstFeatures.Visibility = Visibility.Collapsed;
            radioButtonPSRControl.Visibility = Visibility.Collapsed;
            radioButtonDFPSControl.Visibility = Visibility.Collapsed;

            // Setting the flag after all Init calls keeps those initial selections from being
            // treated as edits.
            isUILoaded = true;
        }

        /// <summary>
        /// Maps the plan values in instancePower back to combo texts. Under connected standby only
        /// the change-settings combo is set, to Balanced; any enum value not listed selects nothing
        /// and leaves the combo as it was.
        /// </summary>
        private void UpdatePowerPlanSettingsToUI()
        {
            if (isConnectedStandbyEnabled)
            {
                comboBoxChangeSettingsFor.Select(powerPlanBalancedText);
            }
            else
            {
                switch (instancePower.GetUICurrentPowerPlan())
                {
                    case CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN:
                        comboBoxSelectPowerPlan.Select(powerPlanMaxBatteryText);
                        break;
                    case CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN:
                        comboBoxSelectPowerPlan.Select(powerPlanBalancedText);
                        break;
                    case CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN:
                        comboBoxSelectPowerPlan.Select(powerPlanMaxPerfText);
                        break;
                }

                // The change-settings plan is kept apart from the active plan, so the page can
                // edit one plan while another is selected.
                switch (instancePower.GetUIChangeSettingsPowerPlan())
                {
                    case CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN:
                        comboBoxChangeSettingsFor.Select(powerPlanMaxBatteryText);
                        break;
                    case CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN:
                        comboBoxChangeSettingsFor.Select(powerPlanBalancedText);
                        break;
                    case CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN:
                        comboBoxChangeSettingsFor.Select(powerPlanMaxPerfText);
                        break;
                }
            }
        }

        /// <summary>
        /// PSR is shown and set from IsPSREnabled when supported and labelled, hidden otherwise.
        /// DPST, when supported and labelled, takes its slider range and value from instancePower;
        /// enabled shows the slider, its texts and EPSM if supported, disabled hides dpstFeatures.
        /// The EPSM selection is set whenever EPSM is supported, so it is already right if DPST is
        /// enabled later.
        /// </summary>
        private void UpdatePowerPlanFeatureSettingsToUI()
        {
            if (instancePower.IsPSRSupported() && !featurePSRText.Equals(""))
            {
                radioButtonPSRControl.Visibility = Visibility.Visible;
                if (instancePower.IsPSREnabled())
                {
                    radioButtonPSRControl.Select(enableText);
                }
                else
                {
                    radioButtonPSRControl.Select(disableText);
                }
            }
            else
            {
                radioButtonPSRControl.Visibility = Visibility.Collapsed;
            }

            if (instancePower.IsDPSTSupported() && !featureDPSTText.Equals(""))
            {
                // TickFrequency 1 gives one tick per whole level between the reported minimum and
                // maximum.
                sliderPowerDPST.Maximum = instancePower.GetDPSTMaxValue();
                sliderPowerDPST.Minimum = instancePower.GetDPSTMinValue();
                sliderPowerDPST.Value = instancePower.GetDPSTCurrValue();
                sliderPowerDPST.TickFrequency = 1;
                DPSTSliderTextLeft.Text = Utils.LoadResource("PowerFeatureMaxQuality");
                DPSTSliderTextRight.Text = Utils.LoadResource("PowerFeatureMaxBattery");
                radioButtonDPSTControl.Visibility = Visibility.Visible;
                if (instancePower.IsDPSTEnabled())
                {
                    radioButtonDPSTControl.Visibility = Visibility.Visible;
                    radioButtonDPSTControl.Select(enableText);
                    dpstFeatures.Visibility = Visibility.Visible;
                    sliderPowerDPST.Visibility = Visibility.Visible;
                    DPSTSliderTextLeft.Visibility = Visibility.Visible;
                    DPSTSliderTextRight.Visibility = Visibility.Visible;
                    if (instancePower.IsEPSMSupported() && !featureEPSMText.Equals(""))
                    {
                        radioButtonEPSMControl.Visibility = Visibility.Visible;                        
                    }
                    else
                    {
                        radioButtonEPSMControl.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    radioButtonDPSTControl.Select(disableText);
                    dpstFeatures.Visibility = Visibility.Collapsed;
                }

                // This runs whether DPST is enabled or not, so the hidden EPSM group still carries
                // the current value.
                if (instancePower.IsEPSMSupported() && !featureEPSMText.Equals(""))
                {
                    if (instancePower.IsEPSMEnabled())
                    {
                        radioButtonEPSMControl.Select(enableText);
                    }
                    else
                    {
                        radioButtonEPSMControl.Select(disableText);
                    }
                }
            }
            else
            {
                radioButtonDPSTControl.Visibility = Visibility.Collapsed;
                dpstFeatures.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateGlobalFeatureSettingsToUI()
        {
            // AddFeaturesToStackPanel has placed each feature control in the plan-tied or the
            // global panel; only their state and visibility are set here.
            // DRRS is offered only when it is supported, at least one refresh rate is reported and
            // static DRRS is available.
            if (!featureDRRSText.Equals("") && instancePower.IsDRRSSupported() && instancePower.GetNumberOfDrrsRR() > 0 && instancePower.IsStaticDRRSSupported())
            {
                radioButtonDRRSControl.Visibility = Visibility.Visible;
                if (instancePower.IsDRRSEnabled())
                {
                    radioButtonDRRSControl.Select(enableText);
                    ComboDRRS.IsEnabled = true;
                }
                else
                {
                    radioButtonDRRSControl.Select(disableText);
                    ComboDRRS.IsEnabled = false;
                }

                // If Multi display is present , uset not allow user to change the refrseh rate
                if (!instancePower.IsMFDSupported())
                {
                    // InitDRRSRR rebuilds the rate list on each refresh; the combo is visible only
                    // while the group shows Enable.
                    InitDRRSRR();
                    if (radioButtonDRRSControl.CurrentSelected().Equals(enableText))
                    {
                        ComboDRRS.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ComboDRRS.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    radioButtonDRRSControl.Visibility = Visibility.Collapsed;
                    ComboDRRS.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Unsupported or unlabelled: the group is set to Disable unless IsMFDSupported
                // reports true, and both controls are hidden.
                if (!instancePower.IsMFDSupported())
                {
                    radioButtonDRRSControl.Select(disableText);
                }
                radioButtonDRRSControl.Visibility = Visibility.Collapsed;
                ComboDRRS.Visibility = Visibility.Collapsed;
            }


            // The DFPS group reflects the EBLG calls: visible and set from IsEBLGEnabled when
            // supported and labelled.
            if (instancePower.IsEBLGSupported() && !featureEBLGText.Equals(""))
            {
                radioButtonDFPSControl.Visibility = Visibility.Visible;
                if (instancePower.IsEBLGEnabled())
                {
                    radioButtonDFPSControl.Select(enableText);
                }
                else
                {
                    radioButtonDFPSControl.Select(disableText);
                }
            }
            else
            {
                radioButtonDFPSControl.Visibility = Visibility.Collapsed;
            }
            // Checks all four groups wherever they are placed; the global border and panel are
            // shown only when at least one is visible and connected standby is off.
            if ((radioButtonDFPSControl.Visibility == Visibility.Collapsed) && (radioButtonDRRSControl.Visibility == Visibility.Collapsed)
                && (radioButtonPSRControl.Visibility == Visibility.Collapsed) && (radioButtonDPSTControl.Visibility == Visibility.Collapsed))
            {
                borderGlobalSettings.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (!instancePower.IsConnectedStandbyEnabled())
                {
                    borderGlobalSettings.Visibility = Visibility.Visible;
                    spGlobalSettings.Visibility = Visibility.Visible;
                    txtGlobalSettings.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Refreshes the plan combos, then plan features, then global features with isUILoaded
        /// cleared. The flag goes back to true only when all three complete; an exception skips the
        /// remaining steps and leaves it false.
        /// </summary>
        private void UpdateCurrentSettingsToUI()
        {
            try
            {
                isUILoaded = false;
                UpdatePowerPlanSettingsToUI();
                UpdatePowerPlanFeatureSettingsToUI();
                UpdateGlobalFeatureSettingsToUI();

                isUILoaded = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lists each reported rate as the number, a space and the Hz resource text, and selects
        /// the one equal to GetLowDrrsRR, or index 0 if none matches. Example: rates 40 and 60 with
        /// a low rate of 60 give two items and select index 1. The loop count comes from
        /// GetNumberOfDrrsRR, so the list must hold at least that many entries.
        /// </summary>
        private void InitDRRSRR()
        {
            ComboDRRS.Items.Clear();
            int CurrentSelected = 0;
            int count = (int)instancePower.GetNumberOfDrrsRR();
            
            UInt32[] drrslist = instancePower.GetDrrsRRList();

            for (int i = 0; i < count; i++)
            {
                string refreshRateText = "";
                refreshRateText = string.Format("{0} ", drrslist[i]);
                refreshRateText = refreshRateText.Insert(refreshRateText.Length, Utils.LoadResource("InformationModeInfoHz"));

                ComboDRRS.Items.Add(refreshRateText);
                if (instancePower.GetLowDrrsRR() == drrslist[i])
                {
                    // Index to selected value
                    CurrentSelected = i;
                }
            }
            // When a rate matched, the selection handler finds the value equal to GetLowDrrsRR and
            // records no edit.
            ComboDRRS.SelectedIndex = CurrentSelected;
        }

        /// <summary>
        /// Used by Cancel, by any answer other than Yes after Apply, and by leaving the page with
        /// Yes; it returns instancePower to its backup, refreshes the controls and resets the
        /// profile combo.
        /// </summary>
        public void RestoreSettings()
        {
            instancePower.RestoreCurrentSettingsFromBackup();
            UpdateCurrentSettingsToUI();

            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref comboBoxProfile);
        }

        /// <summary>
        /// Runs after the user confirms Apply; it reloads instancePower through
        /// InitializePowerSettings, the same call LoadAndShowCurrentSettings uses.
        /// </summary>
        public void UpdateBackupSettings()
        {
            instancePower.InitializePowerSettings();
        }

        /// <summary>
        /// Buttons are told apart by comparing their Tag with the same resource strings used to
        /// create them. Cancel restores and switches the buttons off; Save packs the pending values
        /// into a profile and saves it.
        /// </summary>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton pageButton = e.OriginalSource as AppBarButton;
            if (null != pageButton)
            {
                if (pageButton.Tag.Equals(Utils.LoadResource("Apply")))
                {
                    Apply();
                }
                else if (pageButton.Tag.Equals(Utils.LoadResource("Cancel")))
                {
                    RestoreSettings();
                    UpdateApplyCancelSaveButtons(false);
                }
                else if (null != pageButton && pageButton.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
                {
                    _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                    instancePower.UpdatePowerSettingsToProfile(ref profileData);
                    string profile = ProfileUtils.Save(ref comboBoxProfile, ref profileData, this, 16, true, false);

                    // An empty name means nothing was saved and the page is left unchanged;
                    // otherwise the list is rebuilt and the new profile selected, which runs
                    // ProfileSelectionChanged.
                    if (string.Empty != profile)
                    {
                        ProfileUtils.InitializeProfileCombobox(ref comboBoxProfile, false);
                        comboBoxProfile.SelectedItem = profile;
                        DisableSaveButton(profile);
                    }
                }
            }
        }

        /// <summary>
        /// Affects only names that are neither current settings nor a preset.
        /// </summary>
        private void DisableSaveButton(string profileName)
        {
            if (false == ProfileUtils.IsCurrentSettings(profileName) && false == ProfileUtils.IsPresetProfile(profileName))
            {
                saveButton.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// The settings are applied before the question appears. Yes keeps them; No, a closed
        /// dialog or the 15-second timeout, after which the revert text is shown, goes through
        /// RestoreSettings. Either way Apply and Cancel end up off and the profile combo shows
        /// current settings.
        /// </summary>
        private void Apply()
        {
            OnApply();
            var ConfirmationText = Utils.LoadResource("ApplyButtonConfirmationMessage1") + Utils.LoadResource("ApplyButtonConfirmationMessage2");
            var caption = Settings.GetAppName();
            var textToBeDisplayedAfterTimeout = Utils.LoadResource("ApplyButtonRevertMessage");
            GfxMessageBoxResult messageBoxResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, ConfirmationText, caption, GfxMessageBoxImage.Question,
                                                                                     GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                                                                     true, 15, textToBeDisplayedAfterTimeout);
            if (messageBoxResult == GfxMessageBoxResult.Yes) //Yes
            {
                UpdateBackupSettings();
            }
            else
            {
                RestoreSettings();
            }

            UpdateApplyCancelSaveButtons(false);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref comboBoxProfile);
        }

        /// <summary>
        /// Applies the pending values with no confirmation step; Apply wraps it with the dialog.
        /// </summary>
        public void OnApply()
        {
            instancePower.ApplyPowerSettings();
        }
        /// <summary>
        /// Ignored while isUILoaded is false. It writes the status, shows and enables ComboDRRS
        /// only for Enable, and turns Apply on even when the same option is chosen again.
        /// </summary>
        private void RadioButtonDRRSControl_ValueChanged(string selectedPowerOption)
        {
            if (isUILoaded)
            {
                if (selectedPowerOption.Equals(enableText))
                {
                    instancePower.SetDRRSStatus(true);

                    ComboDRRS.IsEnabled = true;
                    ComboDRRS.Visibility = Visibility.Visible;
                }
                else
                {
                    instancePower.SetDRRSStatus(false);

                    ComboDRRS.IsEnabled = false;
                    ComboDRRS.Visibility = Visibility.Collapsed;
                }
                UpdateApplyCancelSaveButtons(true);
            }
        }
        /// <summary>
        /// Not gated by isUILoaded; the equality check keeps refreshes from recording an edit. The
        /// rate is the text before the first space: "60 Hz" splits to "60", which becomes 60. A
        /// parse failure is ignored and nothing changes.
        /// </summary>
        private void comboDRRSSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            uint drrsRefreshRate = 0;
            try
            {
                if (null != ComboDRRS.SelectedItem)
                {
                    string tmp = (string)ComboDRRS.SelectedItem;
                    string[] tmpsplit = tmp.Split(Convert.ToChar(" "));
                    drrsRefreshRate = Convert.ToUInt32(tmpsplit[0]);
                    if (drrsRefreshRate != instancePower.GetLowDrrsRR())
                    {
                        instancePower.SetLowDrrsRR(drrsRefreshRate);
                        UpdateApplyCancelSaveButtons(true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enable reveals the DPST detail controls and EPSM when supported; Disable hides the whole
        /// detail panel. Either way the status goes to instancePower and Apply turns on.
        /// </summary>
        private void RadioButtonDPSTControl_ValueChanged(string selectedPowerOption)
        {
            if (isUILoaded)
            {
                if (selectedPowerOption.Equals(enableText))
                {
                    dpstFeatures.Visibility = Visibility.Visible;
                    sliderPowerDPST.Visibility = Visibility.Visible;
                    DPSTSliderTextLeft.Visibility = Visibility.Visible;
                    DPSTSliderTextRight.Visibility = Visibility.Visible;
                    if (instancePower.IsEPSMSupported())
                    {
                        radioButtonEPSMControl.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        radioButtonEPSMControl.Visibility = Visibility.Collapsed;
                    }
                    instancePower.SetDPSTStatus(true);
                }
                else
                {
                    dpstFeatures.Visibility = Visibility.Collapsed;
                    instancePower.SetDPSTStatus(false);
                }
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Writes the EPSM status and turns Apply on; the group is reachable only while DPST is
        /// enabled.
        /// </summary>
        private void RadioButtonEPSMControl_ValueChanged(string selectedPowerOption)
        {
            if (isUILoaded)
            {
                if (selectedPowerOption.Equals(enableText))
                {
                    instancePower.SetEPSMStatus(true);
                }
                else
                {
                    instancePower.SetEPSMStatus(false);
                }
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// The slider value is truncated to a whole level: 3.7 becomes 3.
        /// </summary>
        private void SliderDPST_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (isUILoaded)
            {
                instancePower.SetDPSTLevel((uint)sliderPowerDPST.Value);
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Writes the PSR status and turns Apply on.
        /// </summary>
        private void RadioButtonPSRControl_ValueChanged(string selectedPowerOption)
        {
            if (isUILoaded)
            {
                if (selectedPowerOption.Equals(enableText))
                {
                    instancePower.SetPSRStatus(true);
                }
                else
                {
                    instancePower.SetPSRStatus(false);
                }

                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// The DFPS group's choice is sent through SetEBLGStatus.
        /// </summary>
        private void RadioButtonDFPSControl_ValueChanged(string selectedPowerOption)
        {
            if (isUILoaded)
            {
                if (selectedPowerOption.Equals(enableText))
                {
                    instancePower.SetEBLGStatus(true);
                }
                else
                {
                    instancePower.SetEBLGStatus(false);
                }
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Returns whether navigation away from the page may go ahead.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool bClicked = true;
            var ConfirmationText = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("HomePageConfirmation");
            var caption = Settings.GetAppName();

            // Starts as Yes so that, with no pending edits, the method returns true without
            // asking.
            GfxMessageBoxResult messageBoxResult = GfxMessageBoxResult.Yes;

            // The prompt appears only when Apply is enabled. No, or a dismissed dialog (Cancel or
            // None), keeps the user on the page. Without unapplied edits, navigation proceeds without
            // unregistering from notifications.
            if (applyButton.IsEnabled)
            {
                messageBoxResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, ConfirmationText, caption,
                                                    GfxMessageBoxImage.Question, GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                                    false, 0, string.Empty);
                // pop-up close via X on associated window, task bar or task manager           : GfxMessageBoxResult.Cancel
                // pop-up close via X on same graphics window as parent popup, i.e. Apply? X  : GfxMessageBoxResult.None
                if (GfxMessageBoxResult.No == messageBoxResult || GfxMessageBoxResult.Cancel == messageBoxResult || GfxMessageBoxResult.None == messageBoxResult)
                {
                    bClicked = false;
                }
                else
                {
                    // Yes restores the backup before leaving.
                    RestoreSettings();
                    UnregisterFromDPPE();
                    bClicked = true;
                }
            }

            return bClicked;
        }

        /// <summary>
        /// Main-window hook that looks only at WM_POWERBROADCAST; it always returns zero and never
        /// sets handled, so the window and other hooks still see the message. isUILoaded is cleared
        /// while it runs and set to true at the end in every case, including after an exception.
        /// </summary>
        private IntPtr MessageProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Win32API.DPPE.WM_POWERBROADCAST)
            {
                isUILoaded = false;
                if (Win32API.DPPE.PBT_POWERSETTINGCHANGE == wParam.ToInt32() || Win32API.DPPE.PBT_POWERSETTINGCHANGE == wParam.ToInt32())
                {
                    Win32API.DPPE.POWERBROADCAST_SETTING ps = new Win32API.DPPE.POWERBROADCAST_SETTING();
                    Win32API.DPPE.my_POWERBROADCAST_SETTING msg2 = new Win32API.DPPE.my_POWERBROADCAST_SETTING();
                    try
                    {
                        // The payload is read from lParam; a GUID-sized DataLength is taken as a
                        // scheme change.
                        ps = (Win32API.DPPE.POWERBROADCAST_SETTING)Marshal.PtrToStructure(lParam, typeof(Win32API.DPPE.POWERBROADCAST_SETTING));
                        msg2.wParam = wParam;
                        msg2.PowerSetting = ps.PowerSetting;
                        // test if OS power plan has changed
                        if (ps.DataLength == Marshal.SizeOf(typeof(Guid)))
                        {
                            IntPtr intPtr = IntPtr.Zero;
                            // Gets the active scheme GUID, copies it into GuidOSPowerPlan and then
                            // frees the buffer.
                            Win32API.DPPE.PowerGetActiveScheme(IntPtr.Zero, ref intPtr);
                            GuidOSPowerPlan = (Guid)Marshal.PtrToStructure(intPtr, typeof(Guid));
                            Marshal.FreeHGlobal(intPtr);

                            uint plan = 0;
                            var index = 0u;
                            // Saved so that Apply keeps its earlier state even when a Select below
                            // fires the plan combo's handler, which turns Apply on.
                            var applyButtonState = applyButton.IsEnabled;
                            // The DC value is read only on mobile chipsets; the AC value is read
                            // on every chipset.
                            if (instancePower.IsChipsetMobile())
                            {
                                // A return of 0 means success; the stored index is then raised by
                                // one before it is compared with CUI_POWER_PLAN_ENUM values, so 1
                                // becomes 2.
                                index = Win32API.DPPE.PowerReadDCValueIndex(IntPtr.Zero, ref GuidOSPowerPlan,
                                                        ref Win32API.DPPE.GUID_SUBGROUP_GFX_SETTINGS, ref Win32API.DPPE.GUID_POWERPLAN, ref plan);
                                if (index == 0u)
                                {
                                    plan++;
                                }
                                // Acts only without connected standby and when the value differs
                                // from instancePower's DC plan. In UI state 1 the plan combo is
                                // selected and its handler records the plan; otherwise the DC plan
                                // and DC change-settings plan are written to instancePower
                                // directly. Unknown values are ignored.
                                if (!isConnectedStandbyEnabled && plan != instancePower.GetDCPowerPlan())
                                {
                                    switch (plan)
                                    {
                                        case (uint)CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN:
                                            {
                                                if (1 == instancePower.GetUICurrentPowerState())
                                                {
                                                    comboBoxSelectPowerPlan.Select(powerPlanMaxBatteryText);
                                                }
                                                else
                                                {
                                                    instancePower.SetDCPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN);
                                                    instancePower.SetDCChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN);
                                                }
                                                break;
                                            }
                                        case (uint)CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN:
                                            {
                                                if (1 == instancePower.GetUICurrentPowerState())
                                                {
                                                    comboBoxSelectPowerPlan.Select(powerPlanBalancedText);
                                                }
                                                else
                                                {
                                                    instancePower.SetDCPowerPlan(CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN);
                                                    instancePower.SetDCChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN);
                                                }
                                                break;
                                            }
                                        case (uint)CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN:
                                            {
                                                if (1 == instancePower.GetUICurrentPowerState())
                                                {
                                                    comboBoxSelectPowerPlan.Select(powerPlanMaxPerfText);
                                                }
                                                else
                                                {
                                                    instancePower.SetDCPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN);
                                                    instancePower.SetDCChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN);
                                                }
                                                break;
                                            }
                                        default:
                                            break;
                                    }

                                }

                            }

                            // plan is shared with the DC step; if this read fails it keeps what
                            // the DC step left, or 0 on non-mobile chipsets.
                            index = Win32API.DPPE.PowerReadACValueIndex(IntPtr.Zero, ref GuidOSPowerPlan,
                                                        ref Win32API.DPPE.GUID_SUBGROUP_GFX_SETTINGS, ref Win32API.DPPE.GUID_POWERPLAN, ref plan);
                            if (index == 0u)
                            {
                                plan++;
                            }
                            // Same as the DC step but tied to UI state 2 and the AC plans.
                            if (!isConnectedStandbyEnabled && plan != instancePower.GetACPowerPlan())
                            {
                                switch (plan)
                                {
                                    case (uint)CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN:
                                        {
                                            if (2 == instancePower.GetUICurrentPowerState())
                                            {
                                                comboBoxSelectPowerPlan.Select(powerPlanMaxBatteryText);
                                            }
                                            else
                                            {
                                                instancePower.SetACPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN);
                                                instancePower.SetACChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_BATTERY_PLAN);
                                            }
                                            break;
                                        }
                                    case (uint)CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN:
                                        {
                                            if (2 == instancePower.GetUICurrentPowerState())
                                            {
                                                comboBoxSelectPowerPlan.Select(powerPlanBalancedText);
                                            }
                                            else
                                            {
                                                instancePower.SetACPowerPlan(CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN);
                                                instancePower.SetACChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_BALANCED_PLAN);
                                            }
                                            break;
                                        }
                                    case (uint)CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN:
                                        {
                                            if (2 == instancePower.GetUICurrentPowerState())
                                            {
                                                comboBoxSelectPowerPlan.Select(powerPlanMaxPerfText);
                                            }
                                            else
                                            {
                                                instancePower.SetACPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN);
                                                instancePower.SetACChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM.CUI_MAX_PERF_PLAN);
                                            }
                                            break;
                                        }
                                    default:
                                        break;
                                }

                            }

                            // Puts back the state saved before the plan updates.
                            UpdateApplyCancelSaveButtons(applyButtonState);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                isUILoaded = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The hook needs the main window to have a presentation source; FromVisual returns null
        /// otherwise. GUID_POWERSCHEME_PERSONALITY notifications carry a GUID, which is what the
        /// DataLength check in MessageProc expects; the flag 0 sends them to the window handle.
        /// </summary>
        private void RegisterForDPPE()
        {
            // register to get message for power setting change
            wndParent = System.Windows.Application.Current.MainWindow;
            hWndSource = PresentationSource.FromVisual(wndParent) as HwndSource;
            hWndSource.AddHook(MessageProc);

            try
            {
                // A failure here is ignored; the hook stays in place and the handle keeps its
                // default value.
                hDPPEHandle = Win32API.DPPE.RegisterPowerSettingNotification(hWndSource.Handle, ref Win32API.DPPE.GUID_POWERSCHEME_PERSONALITY, 0);
            }
            catch (Exception)
            {
            }
        }

        public void UnregisterFromDPPE()
        {
            // This releases the notification registration and the window hook added in
            // RegisterForDPPE.
            if (hWndSource != null)
            {
                hWndSource.RemoveHook(MessageProc);
            }
            // Reached from Unloaded and from HomePageClicked; the hook removal is guarded, while
            // the unregistration call runs each time.
            Win32API.DPPE.UnregisterPowerSettingNotification(hDPPEHandle);
        }

        /// <summary>
        /// Landscape shows the image column at 0.4* and the side list. With menu entries the
        /// column-0 controls move to row 1 and rows weigh 4.5*, 3* and 2.5*; without, they stay in
        /// row 0 with 3*, 4.5* and 2.5*. Portrait hides the image column and uses 0.5*, 1.5* and
        /// 1*, so row 1 gets half the height.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            if (isLandscape)
            {
                gridImage.Visibility = Visibility.Visible;
                contentGrid.ColumnDefinitions[2].Width = new GridLength(0.4, GridUnitType.Star);
                menuListControls.Visibility = Visibility.Visible;

                if (menuoptions.Count > 0)
                {
                    Grid.SetRow(spColumn0Controls, 1);
                    contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
                    contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
                }
                else
                {
                    Grid.SetRow(spColumn0Controls, 0);
                    contentGrid.RowDefinitions[0].Height = new GridLength(3, GridUnitType.Star);
                    contentGrid.RowDefinitions[1].Height = new GridLength(4.5, GridUnitType.Star);
                }
                contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);
            }
            else
            {
                gridImage.Visibility = Visibility.Collapsed;
                menuListControls.Visibility = Visibility.Collapsed;
                contentGrid.ColumnDefinitions[2].Width = new GridLength(0);
                contentGrid.RowDefinitions[0].Height = new GridLength(0.5, GridUnitType.Star);
                contentGrid.RowDefinitions[1].Height = new GridLength(1.5, GridUnitType.Star);
                contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

                Grid.SetRow(spColumn0Controls, 0);
            }

            // Under connected standby the header menu is left as built. Otherwise landscape
            // empties the header menu; portrait gives it the entries and the side list's current
            // index, so both show the same entry.
            if (!isConnectedStandbyEnabled)
            {
                if (isLandscape)
                {
                    headergrid.AddMenu(new ObservableCollection<string>(), mainWindowPower);
                    menuListControls.Visibility = Visibility.Visible;
                }
                else
                {
                    var selectedMenuItem = powerMenuList.CurrentSelected();
                    var indexOfselectedMenuItem = menuoptions.IndexOf(selectedMenuItem);
                    headergrid.AddMenu(menuoptions, mainWindowPower, MenuSelectionChanged, indexOfselectedMenuItem);
                    menuListControls.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Tab, or Escape while the drop-down is open, closes it; Escape also moves focus to the
        /// next control and is consumed, while Tab is left for normal navigation. A system key
        /// (Alt) is consumed: with the drop-down open it stays open, otherwise focus is cleared
        /// from the main window.
        /// </summary>
        private void ComboDrrsPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || (e.Key == Key.Escape && ComboDRRS.IsDropDownOpen))
            {
                ComboDRRS.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
	            {
                    ComboDRRS.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
	            }
            }
            else if (e.Key == Key.System)
            {
                if (ComboDRRS.IsDropDownOpen)
                {
                    ComboDRRS.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);               
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Keeps the root grid the same size as the page.
        /// </summary>
        private void PowerWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            rootGrid.Height = e.NewSize.Height;
            rootGrid.Width = e.NewSize.Width;
        }

        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Records the plan by its text, then mirrors it into the change-settings combo (only while
        /// the plan-tied panel is shown) and refreshes the global features with edit handlers
        /// suppressed. The earlier flag value is put back rather than true, so a call made during a
        /// refresh stays suppressed. Apply and Cancel are then turned on.
        /// </summary>
        private void comboBoxSelectPowerPlanValueChanged(string selectedPowerPlan)
        {
            instancePower.SetUICurrentPowerPlan(selectedPowerPlan);
            var isUILoadedValue = isUILoaded;
            isUILoaded = false;

            if (spFeaturesTiedToPowerPlan.Visibility == Visibility.Visible)
            {
                comboBoxChangeSettingsFor.Select(selectedPowerPlan);
            }
            UpdateGlobalFeatureSettingsToUI();
            isUILoaded = isUILoadedValue;
            UpdateApplyCancelSaveButtons(true);
            
        }
 
        /// <summary>
        /// Switches which plan's feature values are shown and refreshes them with handlers
        /// suppressed. If Apply was already on it stays on; otherwise it turns on only when
        /// IsPoweFeatureDataModified reports changes for the current power state and plan. Example:
        /// Apply off, Balanced chosen with unchanged data, and Apply stays off.
        /// </summary>
        private void comboBoxChangeSettingsForValueChanged(string selectedPowerPlan)
        {
            instancePower.SetUIChangeSettingsPowerPlan(selectedPowerPlan);
            var applyButtonState = applyButton.IsEnabled;
            var isUILoadedValue = isUILoaded;
            isUILoaded = false;
            UpdatePowerPlanFeatureSettingsToUI();
            isUILoaded = isUILoadedValue;
            if (!applyButtonState)
            {
                if (instancePower.IsPoweFeatureDataModified(instancePower.GetUICurrentPowerState(), instancePower.GetUIChangeSettingsPowerPlan()))
                {
                    UpdateApplyCancelSaveButtons(true);
                }
                else
                {
                    UpdateApplyCancelSaveButtons(false);
                }
            }
        }
    }
}
