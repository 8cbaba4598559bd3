/*
 * Drives a WPF options tab of Enable/Disable preference controls (tray icon, balloon
 * notifications, on-screen keyboard, game promotions, gaming, display config lock) and
 * notification checkboxes, over two Preferences objects: _preferences is the working copy the
 * handlers edit and _backup_prefinfo is the snapshot it is compared against. The constructor
 * builds each control from a localized label and collapses any control whose label loads as empty.
 * InitialiseControls, LoadData and UpdatePreferenceOptions fill the copies from current settings
 * or the selected profile, and UpdatePreferences pushes _preferences into the controls.
 * IsPreferencesUpdated compares the copies, UpdateBackupPreferences copies working into backup,
 * and OnPreferencesCancel restores working from backup. The _preferenceLoaded and
 * bEnableBalloonNotify flags stop handlers from reacting while code itself sets the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using GfxUI.DataHandler;
using Resources;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using System.Windows.Threading;
using GfxUI.CustomControls;

namespace GfxUI.Options
{
    public partial class PreferencesTab : UserControl
    {
        /// <summary>
        /// Owning options page, set before InitializeComponent. It supplies the selected profile
        /// name, keeps the profile combo in step and turns on the Apply/Cancel buttons whenever a
        /// handler records a change.
        /// </summary>
        public OptionsMainPage OptionsMainPage
        {
            get; set;
        }

        /// <summary>
        /// False while code fills the controls. The dropdown handlers then ignore their callbacks
        /// entirely. The checkbox handlers and ProfileTriggerSelectionChanged still write the value
        /// and only skip enabling Apply/Cancel.
        /// </summary>
        private bool _preferenceLoaded;
        /// <summary>
        /// Working copy. Every handler writes here, and UpdatePreferenceInfoToProfile hands these
        /// values on.
        /// </summary>
        private Preferences _preferences;
        /// <summary>
        /// Snapshot used by IsPreferencesUpdated to detect edits and by OnPreferencesCancel to
        /// restore them. UpdateBackupPreferences refreshes it from the working copy.
        /// </summary>
        private Preferences _backup_prefinfo;
        /// <summary>
        /// Localized labels, loaded once in the constructor. Where a label comes back empty the
        /// matching control is collapsed, and UpdatePreferences checks the same strings again
        /// before showing a control.
        /// </summary>
        private string profileTriggerEnableString;
        private string preferencesTrayIconString;
        private string preferecesBallonString;
        private string graphicsBalloonNotificationString;
        private string optimalBalloonNotificationString;
        private string preferenceSupportOnScreenKeyboardString;
        private string preferenceGamePromotionsString;
        private string preferenceGamingTileString;
        private string preferenceLockDisplayConfigString;
        private string promotionsNotificationString;
        /// <summary>
        /// Inverted sense: while true, EnableBallonNotificationChecked ignores its callback. It is
        /// raised around the Init and Select calls on hlBalloonNotifications so those calls do not
        /// change bGlobalNotification.
        /// </summary>
        bool bEnableBalloonNotify = false;
        private string gamingNotificationString;

        /// <summary>
        /// The constructor leaves _preferenceLoaded false until its last line, so callbacks raised
        /// by the Init calls are ignored.
        /// </summary>
        public PreferencesTab(OptionsMainPage optionsMainPage)
        {
            this._preferenceLoaded = false;
           

            // Two separate instances are needed so the backup keeps its values while the working
            // copy is edited.
            _preferences = new Preferences();
            _backup_prefinfo = new Preferences();
            this.OptionsMainPage = optionsMainPage;
            // Named controls such as comboBoxProfile exist only after InitializeComponent, so they
            // are touched only after this call.
            InitializeComponent();
            //Disabling horizontal Scrolling in for the Profile Selection Box
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            profileTriggerEnableString = Utils.LoadResource("PreferencesProfileTriggerEnable");
            preferencesTrayIconString = Utils.LoadResource("PreferencesTrayIcon");
            preferecesBallonString = Utils.LoadResource("PreferencesBalloonNotifications");
            graphicsBalloonNotificationString = Utils.LoadResource("GraphicsPropertiesNotification");
            optimalBalloonNotificationString = Utils.LoadResource("OptimalResolutionNotifications");
            preferenceSupportOnScreenKeyboardString = Utils.LoadResource("PreferenceSupportOnScreenKeyboard");
            preferenceGamePromotionsString = Utils.LoadResource("Promotions");
            promotionsNotificationString = Utils.LoadResource("PreferencePromotionsNotification");
            preferenceLockDisplayConfigString = Utils.LoadResource("PreferenceLockDisplayConfig");
            preferenceGamingTileString = Utils.LoadResource("MainWindowGaming");
            gamingNotificationString = Utils.LoadResource("PreferenceGamingNotification");

            // Each notification checkbox is labelled from its resource string, or collapsed when
            // that string is empty, so it takes no space in the layout.
            if (!graphicsBalloonNotificationString.Equals(""))
            {
                CheckBoxGraphicsNotification.Content = graphicsBalloonNotificationString;
            }
            else
            {
                CheckBoxGraphicsNotification.Visibility = Visibility.Collapsed;
            }

            if (!optimalBalloonNotificationString.Equals(""))
            {
                CheckBoxOptimalResNotification.Content = optimalBalloonNotificationString;
            }
            else
            {
                CheckBoxOptimalResNotification.Visibility = Visibility.Collapsed;
            }

            if (!promotionsNotificationString.Equals(""))
            {
                CheckBoxPromotionsNotification.Content = promotionsNotificationString;
            }
            else
            {
                CheckBoxPromotionsNotification.Visibility = Visibility.Collapsed;
            }

            if (!gamingNotificationString.Equals(""))
            {
                CheckBoxGamingNotification.Content = gamingNotificationString;
            }
            else
            {
                CheckBoxGamingNotification.Visibility = Visibility.Collapsed;
            }

            
            // One shared option list for every dropdown, with Enable at index 0 and Disable at
            // index 1. Each Init receives list[1] as its fourth argument. The handlers compare the
            // chosen text only against Enable, so any other text maps to 0.
            ObservableCollection<string> list = new ObservableCollection<string>() { 
                Utils.LoadResource("Enable"),
                Utils.LoadResource("Disable")};

            // When Settings.IsCentennialApp() is true, the tray icon, balloon and on-screen
            // keyboard controls and gridNotifications are all collapsed, and later code skips them
            // under the same test.
            if (!Settings.IsCentennialApp())
            {
                if (!preferencesTrayIconString.Equals(""))
                {
                    hlTrayIcon.Init(preferencesTrayIconString, list, list.Count, list[1], EnableShowTrayIconChecked);
                    igfxDHNLib._CUI_CHIPSET_INFO chipseInfo = new igfxDHNLib._CUI_CHIPSET_INFO();
                    Settings.GetChipsetInfo(ref chipseInfo);
                    string toolTip = null;
                    // The tooltip depends on the chipset SKU. UHD gets its own text, and IRIS_R1,
                    // IRIS_R2 and IRIS_PRO share one text. Every other SKU falls to the default
                    // text.
                    switch (chipseInfo.skuName)
                    {
                        case igfxDHNLib._CHIPSET_SKU_NAME.UHD:
                            toolTip = Utils.ReplaceSpecialSymbols( Utils.LoadResource("TT_Options_Prefer_ShowTrayIcon_CheckBox_UHD"));
                            break;
                        case igfxDHNLib._CHIPSET_SKU_NAME.IRIS_R1:
                        case igfxDHNLib._CHIPSET_SKU_NAME.IRIS_R2:
                        case igfxDHNLib._CHIPSET_SKU_NAME.IRIS_PRO:
                            toolTip = Utils.ReplaceSpecialSymbols(Utils.LoadResource("TT_Options_Prefer_ShowTrayIcon_CheckBox_IRIS_R"));
                            break;
                        default:
                            toolTip = Utils.ReplaceSpecialSymbols(Utils.LoadResource("TT_Options_Prefer_ShowTrayIcon_CheckBox"));
                            break;
                    }
                    // The OffHideIconMsg text is appended after whichever SKU text was chosen.
                    string ttStr = toolTip + Utils.LoadResource("OffHideIconMsg");
                    hlTrayIcon.ResizeToColumnWidth();
                    ToolTipManager.SetToolTip(hlTrayIcon, ttStr);
                    hlTrayIcon.Visibility = Visibility.Visible;
                }
                else
                {
                    hlTrayIcon.Visibility = Visibility.Collapsed;
                }

                if (!preferecesBallonString.Equals(""))
                {
                    // Raised so any callback from Init is ignored, then lowered at 146 so later
                    // user selections are handled.
                    bEnableBalloonNotify = true;
                    hlBalloonNotifications.Init(preferecesBallonString, list, list.Count, list[1], EnableBallonNotificationChecked);
                    String ttStr = Utils.LoadResource("TT_Options_Prefer_ShowBalloonNotification_CheckBox1") + Utils.LoadResource("TT_Options_Prefer_ShowBalloonNotification_CheckBox2");
                    hlBalloonNotifications.ResizeToColumnWidth();
                    ToolTipManager.SetToolTip(hlBalloonNotifications, ttStr);
                    bEnableBalloonNotify = false;

                }
                else
                {
                    hlBalloonNotifications.Visibility = Visibility.Collapsed;
                }

                // The on-screen keyboard control is offered only when
                // _preferences.IsOsWin8AndAbove() is true. UpdateBackupPreferences applies the
                // same test before it copies that field.
                if (_preferences.IsOsWin8AndAbove())
                {
                    if (!preferenceSupportOnScreenKeyboardString.Equals(""))
                    {
                        hlOSK.Init
                        (
                            preferenceSupportOnScreenKeyboardString,
                            list, list.Count, list[1],
                            EnableOnScreenKeyboardChecked
                        );
                        hlOSK.ResizeToColumnWidth();
                        ToolTipManager.SetToolTip(hlOSK, Utils.LoadResource("TT_PreferenceSupportOnScreenKeyboard"));
                        hlOSK.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        hlOSK.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    hlOSK.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                hlTrayIcon.Visibility = Visibility.Collapsed;
                hlBalloonNotifications.Visibility = Visibility.Collapsed;
                hlOSK.Visibility = Visibility.Collapsed;
                gridNotifications.Visibility = Visibility.Collapsed;
            }

            /** Game Promotions Opt In**/
            if (!preferenceGamePromotionsString.Equals(""))
            {

                hlGamePromo.Init
                (
                    preferenceGamePromotionsString,
                    list, list.Count, list[1],
                    GamePromotionsChecked
                );

                hlGamePromo.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(hlGamePromo, Utils.LoadResource("TT_PreferenceGamePromotions_1") +
                                                       Utils.LoadResource("TT_PreferenceGamePromotions_2") +
                                                       Utils.LoadResource("OffDisableMsg"));
                hlGamePromo.Visibility = Visibility.Visible;
            }
            else
            {
                hlGamePromo.Visibility = Visibility.Collapsed;
            }

            /** Gaming Opt In**/
            if (!preferenceGamingTileString.Equals(""))
            {

                hlGaming.Init
                (
                    preferenceGamingTileString,
                    list, list.Count, list[1],
                    GamingChecked
                );


                hlGaming.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(hlGaming, Utils.LoadResource("TT_PreferenceGaming_1") +
                                                    Utils.LoadResource("OffDisableMsg"));
                hlGaming.Visibility = Visibility.Visible;
            }
            else
            {
                hlGaming.Visibility = Visibility.Collapsed;
            }

            // This control is shown here whenever its label loads. UpdatePreferences can collapse
            // it again when lockDisplayConfigDetails.bSupported is 0.
            if (!preferenceLockDisplayConfigString.Equals(""))
            {
                lockDisplayConfigControl.Init
                (
                    preferenceLockDisplayConfigString,
                    list, list.Count, list[1],
                    EnableDisplayLockConfigFeature
                );
                lockDisplayConfigControl.Visibility = Visibility.Visible;
                lockDisplayConfigControl.ResizeToColumnWidth();
                string ttStr = Utils.LoadResource("TT_Options_Prefer_LockDisplayConfig");
                ToolTipManager.SetToolTip(lockDisplayConfigControl, ttStr);
            }
            else
            {
                lockDisplayConfigControl.Visibility = Visibility.Collapsed;
            }

            
            txtProfile.Text = Utils.LoadResource("ProfileSelect");
            // Handlers respond from this point. PreferencesTabLoaded and UpdatePreferences clear
            // and restore the flag again around their own control updates.
            this._preferenceLoaded = true;

        }

        /// <summary>
        /// Runs on the Loaded event. It sets the icon, fills the profile combo, selects the current
        /// settings name and applies the layout for MainWindow.IsLandscape. _preferenceLoaded is
        /// held false throughout and set true at the end.
        /// </summary>
        private void PreferencesTabLoaded(object sender, RoutedEventArgs e)
        {  
            imgOptions.Source = GfxImages.GetImageSource("Options_icon"); 
            //
            // initial the profile combobox for Options window
            //
            ProfileUtils.InitializeProfileCombobox(ref comboBoxProfile, true);
            //  
            // update the profile combobox
            //
            OptionsMainPage.UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
            this._preferenceLoaded = false;
            
            if (MainWindow.IsLandscape == true)
            {
                this.LandscapeUI();
            }
            else
            {
                this.PortraitUI();
            }

            scrollViewer.PanningMode = PanningMode.Both;
            // Subscribed here rather than in the constructor, so it is attached each time Loaded
            // fires. The handler only marks the event handled, so repeated attachment changes
            // nothing.
            scrollViewer.ManipulationBoundaryFeedback += scrollViewer_ManipulationBoundaryFeedback;
            this._preferenceLoaded = true;
        }

        private void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled keeps boundary feedback from reaching the window, so touch
            // panning past the end of the scroll area does not move the window.
            e.Handled = true;
        }

        /// <summary>
        /// Initialise controls
        /// </summary>
        public void InitialiseControls()
        {
            // Chooses the source from the profile currently selected on the page: current settings
            // reload both copies, while a stored profile loads only the working copy. Both paths
            // end in UpdatePreferences.
            _preferenceLoaded = false;

            if (ProfileUtils.IsCurrentSettings(
                    OptionsMainPage.GetCurrentSelectedProfileName()
                )
            )
            {
                LoadAndShowCurrentSettings();
            }
            else
            {
                LoadAndShowProfileSettings();
            }

            _preferenceLoaded = true;
            
        }

        private void LoadAndShowCurrentSettings()
        {
            // Loads the data first, then refreshes the controls from _preferences.
            LoadCurrentSettings();
            UpdatePreferences();
            
        }

        private void LoadCurrentSettings()
        {
            // Both copies are read from the same source, so right after this call the compared
            // fields match and IsPreferencesUpdated returns false.
            _backup_prefinfo.GetPreferences();
            _preferences.GetPreferences();        
        }

        private void LoadProfileSettings(string profileName)
        {
            igfxDHNLib._CUI_PROFILE_DATA profileData = new igfxDHNLib._CUI_PROFILE_DATA();
            // Fills profileData for the named profile. Only the OptionsInfo.Preferences part of it
            // is used below.
            DataHandler.Profiles.GetProfileData(profileName, ref profileData);
            
            // When IsFeatureDataPresentInProfile reports no data for 64u, the profile has nothing
            // to use here and current settings are loaded instead.
            if (
                false == 
                ProfileUtils.IsFeatureDataPresentInProfile(
                    ref profileData, 
                    64u
                )
            )
            {
                LoadCurrentSettings();
                return;
            }
            // Only the working copy takes the profile values and the backup keeps its earlier
            // ones. Any field where the profile differs from the backup therefore counts as a
            // change in IsPreferencesUpdated.
            _preferences.UpdatePreferences(ref profileData.OptionsInfo.Preferences);
        }

        public void LoadData()
        {
            // Same source choice as InitialiseControls, but it only loads data and leaves the
            // controls as they are.
            string profileName = OptionsMainPage.GetCurrentSelectedProfileName();
            if (ProfileUtils.IsCurrentSettings(profileName))
            {
                LoadCurrentSettings();
            }
            else
            {
                LoadProfileSettings(profileName);
            }
        }

        private void LoadAndShowProfileSettings()
        {
            //Load and List the preferences information from profile
            string profileName = OptionsMainPage.GetCurrentSelectedProfileName();
            // Loads the profile (or the current-settings fallback) into the working copy, then
            // refreshes the controls.
            LoadProfileSettings(profileName);
            UpdatePreferences();
        }

        // Code for UI conent managment

        /// <summary>
        /// Manage the LandScape Mode
        /// </summary>
        public void LandscapeUI()
        {
            // Landscape layout: the image is shown, columns 0 and 2 get equal star widths, and the
            // rows split 4.5:3:2.5. Out of 10 stars that is 45% for preferences, 30% for profile
            // selection and 25% left empty. gridColumn1 moves to row 0, column 1, and
            // spColumn0Controls to row 1.
            gridImage.Visibility = Visibility.Visible;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Star);
            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star); //preferences row            
            contentGrid.RowDefinitions[1].Height = new GridLength(3.0, GridUnitType.Star); //profileSelection row
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star); //empty row
            Grid.SetRow(gridColumn1, 0);
            Grid.SetColumn(gridColumn1, 1);
            Grid.SetRow(spColumn0Controls, 1);


        }

        /// <summary>
        /// Manage the Portait Mode
        /// </summary>
        public void PortraitUI()
        {

            // Portrait layout: the image is collapsed and column 2 is given zero width. The rows
            // split 0.4:1.6:1.0, which out of 3 stars is about 13%, 53% and 33%. The profile stack
            // moves to row 0, above gridColumn1 in row 1, column 0.
            gridImage.Visibility = Visibility.Collapsed;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(2.8, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0.0, GridUnitType.Star);
            contentGrid.RowDefinitions[0].Height = new GridLength(0.4, GridUnitType.Star); //profileSelection row
            contentGrid.RowDefinitions[1].Height = new GridLength(1.6, GridUnitType.Star); //preferences row

            contentGrid.RowDefinitions[2].Height = new GridLength(1.0, GridUnitType.Star); //empty row

            Grid.SetRow(gridColumn1, 1);
            Grid.SetColumn(gridColumn1, 0);
            Grid.SetRow(spColumn0Controls, 0);
        }

        // Handlers for the controls

        /// <summary>
        /// Profile automatic triggers checked action
        /// </summary>
        /// <param name="selectedOption">Selected option</param>
        private void ProfileTriggerSelectionChanged(String selectedOption)
        {
            // Convert.ToUInt16 of the comparison gives 1 for Enable and 0 for anything else. The
            // value is written even while loading, and only the Apply/Cancel call is gated.
            _preferences.PrefInfo.bEnableProfileAutomaticTriggers = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));
            if (_preferenceLoaded == true)
            {
                OptionsMainPage.EnableApplyCancelButton();
            }
        }

        /// <summary>
        /// Show tray icon checked action to display the drop the balloon notification checkbox
        /// </summary>
        /// <param name="selectedOption">Selected option</param>
        private void EnableShowTrayIconChecked(String selectedOption)
        {
            if (_preferenceLoaded == true)
            {
                // Written only after loading finishes, unlike the checkbox handlers.
                _preferences.PrefInfo.bShowTrayIcon = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));

                // A tray icon value of 0 hides both the balloon dropdown and the notification
                // checkboxes. A value of 1 shows the dropdown if its label exists, but shows the
                // checkboxes only when bGlobalNotification is exactly 1.
                if (_preferences.PrefInfo.bShowTrayIcon == 0)
                {
                    hlBalloonNotifications.Visibility = Visibility.Collapsed;
                    StkCheckBoxControls.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (!(Utils.LoadResource("PreferencesBalloonNotifications").Equals("")))
                    {
                        hlBalloonNotifications.Visibility = Visibility.Visible;
                        if (1 == _preferences.PrefInfo.bGlobalNotification)
                        {
                            StkCheckBoxControls.Visibility = Visibility.Visible;
                        }
                    }
                }
                OptionsMainPage.EnableApplyCancelButton();
            }
        }

        /// <summary>
        /// Balloon notifications checked action to display the drop down options and checkboxes
        /// </summary>
        /// <param name="selectedOption">Selected option</param>
        private void EnableBallonNotificationChecked(String selectedOption)
        {
            // Both flags must allow it. _preferenceLoaded blocks callbacks during loading, and
            // bEnableBalloonNotify blocks callbacks raised by Init or Select on this control.
            if (_preferenceLoaded == true && bEnableBalloonNotify == false)
            {
                if (selectedOption.Equals(Utils.LoadResource("Enable")))
                {
                    // bGlobalNotification uses 1 for enabled and 2 for disabled, not 0. Readers
                    // test for 1 == value, so 2 and 0 both count as off.
                    _preferences.PrefInfo.bGlobalNotification = (UInt16)1;
                }
                else
                {
                    _preferences.PrefInfo.bGlobalNotification = (UInt16)2;
                }

                if (selectedOption.Equals(Utils.LoadResource("Enable")))
                {
                    
                    // The checkbox stack follows this dropdown. Choosing Disable collapses the
                    // stack but leaves each checkbox value in _preferences unchanged.
                    StkCheckBoxControls.Visibility = Visibility.Visible;
                }
                else
                {
                    StkCheckBoxControls.Visibility = Visibility.Collapsed;
                }
                OptionsMainPage.EnableApplyCancelButton();
            }
        }

        /// <summary>
        /// Enable on screen keyboard checked action
        /// </summary>
        /// <param name="selectedOption">Selected option</param>
        private void EnableOnScreenKeyboardChecked(String selectedOption)
        {
            if (_preferenceLoaded == true)
            {
                // 1 for Enable, 0 otherwise, recorded only once loading is finished.
                _preferences.PrefInfo.bShowVirtualKeyBorad = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));
                OptionsMainPage.EnableApplyCancelButton();
            }
        }

        /// <summary>
        /// Sets bPromotions to 1 or 0 and shows the promotions notification checkbox only when it
        /// is 1. Hiding the checkbox leaves bPromotionsNotification as it was.
        /// </summary>
        private void GamePromotionsChecked(String selectedOption)
        {
            if (_preferenceLoaded == true)
            {
                _preferences.PrefInfo.bPromotions = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));
                if (1 == _preferences.PrefInfo.bPromotions )
                {
                    CheckBoxPromotionsNotification.Visibility = Visibility.Visible;
                }
                else
                {
                    CheckBoxPromotionsNotification.Visibility = Visibility.Collapsed;
                }
                OptionsMainPage.EnableApplyCancelButton();
            }
        }
        /**
         * Gaming Preference Handler
         * **/
        private void GamingChecked(String selectedOption)
        {
            // Same pattern as GamePromotionsChecked, for bGaming and CheckBoxGamingNotification.
            if (_preferenceLoaded == true)
            {
                _preferences.PrefInfo.bGaming = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));
                if (1 == _preferences.PrefInfo.bGaming)
                {
                    CheckBoxGamingNotification.Visibility = Visibility.Visible;
                }
                else
                {
                    CheckBoxGamingNotification.Visibility = Visibility.Collapsed;
                }
                OptionsMainPage.EnableApplyCancelButton();
            }
        }

        /// <summary>
        /// Writes only the nested lockDisplayConfigDetails.bEnable. bSupported is left as read from
        /// the preferences source.
        /// </summary>
        private void EnableDisplayLockConfigFeature(String selectedOption)
        {
            if (_preferenceLoaded == true)
            {
                _preferences.PrefInfo.lockDisplayConfigDetails.bEnable = Convert.ToUInt16(selectedOption.Equals(Utils.LoadResource("Enable")));

                OptionsMainPage.EnableApplyCancelButton();
            }
        }
        /// <summary>
        /// Cancel the preferences
        /// </summary>

        public void OnCancel()
        {
            // The current working values become the backup first, through UpdateBackupPreferences
            // and its SetPreferences call. The working copy is then reread with GetPreferences.
            UpdateBackupPreferences();
            _preferences.GetPreferences();
        }

        /// <summary>
        /// SetPreferences runs on the backup before any control is touched. The checkbox
        /// assignments below fire their Checked/Unchecked handlers, which write the backup values
        /// into _preferences.
        /// </summary>
        public void OnPreferencesCancel(bool bUpdateUiAfterCancel)
        {
            // Update the PreferenceInfo from the backup
            //
            _backup_prefinfo.SetPreferences();

            // Don't proceed with the notification checkbox toggle while we're updating the UI
            bEnableBalloonNotify = true;

            //
            //  Enable or disable the balloon notification checkboxes
            //
            CheckBoxGraphicsNotification.IsChecked = Convert.ToBoolean(_backup_prefinfo.PrefInfo.bGraphicsPropertiesNotification);
            CheckBoxOptimalResNotification.IsChecked = Convert.ToBoolean(_backup_prefinfo.PrefInfo.bEnableBalloonNotification);
            CheckBoxPromotionsNotification.IsChecked = Convert.ToBoolean(_backup_prefinfo.PrefInfo.bPromotionsNotification);
            CheckBoxGamingNotification.IsChecked = Convert.ToBoolean(_backup_prefinfo.PrefInfo.bGamingNotification);

            if (!Settings.IsCentennialApp())
            {
                if (!(Utils.LoadResource("PreferencesBalloonNotifications").Equals("")))
                {
                    // Enable is selected only when the backup bGlobalNotification is exactly 1.
                    // For example a backup value of 2 selects Disable and collapses the checkbox
                    // stack.
                    hlBalloonNotifications.Select(Convert.ToBoolean(1 == _backup_prefinfo.PrefInfo.bGlobalNotification) ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                    if (hlBalloonNotifications.CurrentSelected().Equals(Utils.LoadResource("Enable")))
                    {
                        StkCheckBoxControls.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _preferences.PrefInfo.bGlobalNotification = (UInt16)2;
                        StkCheckBoxControls.Visibility = Visibility.Collapsed;
                    }
                }

                //We are done with UI update. Enable the balloon notification checkbox toggle
                bEnableBalloonNotify = false;

                //
                //  Enable or disable the tray icon
                //
                hlTrayIcon.Select(Convert.ToBoolean(_backup_prefinfo.PrefInfo.bShowTrayIcon) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));

                //
                //  Enable or disable the on screen keyboard
                //
                hlOSK.Select(Convert.ToBoolean(_backup_prefinfo.PrefInfo.bShowVirtualKeyBorad) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            }

            //
            //  Enable or disable the game promotions
            //
            hlGamePromo.Select(Convert.ToBoolean(_backup_prefinfo.PrefInfo.bPromotions) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            //
            //  Enable or disable the gaming
            //
            hlGaming.Select(Convert.ToBoolean(_backup_prefinfo.PrefInfo.bGaming) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            // The lock control is reselected only if it is currently visible, meaning it was shown
            // earlier by the constructor or UpdatePreferences.
            if (Visibility.Visible == lockDisplayConfigControl.Visibility)
            {
                lockDisplayConfigControl.Select(Convert.ToBoolean(_backup_prefinfo.PrefInfo.lockDisplayConfigDetails.bEnable) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            }
            // These copies come after every Select call, so they overwrite whatever the triggered
            // handlers wrote. They cover the same ten fields IsPreferencesUpdated compares, so it
            // returns false afterwards.
            _preferences.PrefInfo.bEnableBalloonNotification = _backup_prefinfo.PrefInfo.bEnableBalloonNotification;
            _preferences.PrefInfo.bGlobalNotification = _backup_prefinfo.PrefInfo.bGlobalNotification;
            _preferences.PrefInfo.bGraphicsPropertiesNotification = _backup_prefinfo.PrefInfo.bGraphicsPropertiesNotification;
            _preferences.PrefInfo.bShowTrayIcon = _backup_prefinfo.PrefInfo.bShowTrayIcon;
            _preferences.PrefInfo.bShowVirtualKeyBorad = _backup_prefinfo.PrefInfo.bShowVirtualKeyBorad;
            _preferences.PrefInfo.bPromotions = _backup_prefinfo.PrefInfo.bPromotions;
            _preferences.PrefInfo.bPromotionsNotification = _backup_prefinfo.PrefInfo.bPromotionsNotification;
            _preferences.PrefInfo.bGamingNotification = _backup_prefinfo.PrefInfo.bGamingNotification;
            _preferences.PrefInfo.lockDisplayConfigDetails.bEnable = _backup_prefinfo.PrefInfo.lockDisplayConfigDetails.bEnable;
            _preferences.PrefInfo.bGaming = _backup_prefinfo.PrefInfo.bGaming;
        }

        /// <summary>
        /// Enable or disable the controls based on the preferences info
        /// </summary>
        /// 
        public void UpdatePreferences()
        {

            //Dont proceed with the notification checkbox toggle while we are updating the UI
            _preferenceLoaded = false;

            // Both guards go up together, so the dropdown handlers ignore the Select calls below.
            // Checkbox handlers still run when IsChecked actually changes, but they only write the
            // value they were given.
            bEnableBalloonNotify = true;

            //
            //  Enable or disable the balloon notification checkboxes
            //
            CheckBoxGraphicsNotification.IsChecked = Convert.ToBoolean(_preferences.PrefInfo.bGraphicsPropertiesNotification);
            // The optimal-resolution checkbox is backed by bEnableBalloonNotification.
            // Convert.ToBoolean treats any nonzero value as checked.
            CheckBoxOptimalResNotification.IsChecked = Convert.ToBoolean(_preferences.PrefInfo.bEnableBalloonNotification);
            CheckBoxPromotionsNotification.IsChecked = Convert.ToBoolean(_preferences.PrefInfo.bPromotionsNotification);
            CheckBoxGamingNotification.IsChecked = Convert.ToBoolean(_preferences.PrefInfo.bGamingNotification);


            if (!Settings.IsCentennialApp())
            {
                if (!(Utils.LoadResource("PreferencesBalloonNotifications").Equals("")))
                {
                    // Enable is selected only for bGlobalNotification == 1. The checkbox stack
                    // then follows the dropdown's resulting selection, and is collapsed outright
                    // when the balloon label is empty.
                    hlBalloonNotifications.Select(Convert.ToBoolean(1 == _preferences.PrefInfo.bGlobalNotification) ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                    if (hlBalloonNotifications.CurrentSelected().Equals(Utils.LoadResource("Enable")))
                    {
                        StkCheckBoxControls.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        StkCheckBoxControls.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    StkCheckBoxControls.Visibility = Visibility.Collapsed;
                }

                //We are done with UI update. Enable the balloon notification checkbox toggle
                bEnableBalloonNotify = false;

                //
                //  Enable or disable the tray icon
                //
                hlTrayIcon.Select(Convert.ToBoolean(_preferences.PrefInfo.bShowTrayIcon) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                // A disabled tray icon overrides the balloon result above. For example, with
                // bShowTrayIcon 0 and bGlobalNotification 1, the stack ends collapsed.
                if (Utils.LoadResource("Disable").Equals(hlTrayIcon.CurrentSelected()))
                {
                    StkCheckBoxControls.Visibility = Visibility.Collapsed;
                }

                //
                //  Enable or disable the on screen keyboard
                //
                hlOSK.Select(Convert.ToBoolean(_preferences.PrefInfo.bShowVirtualKeyBorad) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            }

            hlGamePromo.Select(Convert.ToBoolean(_preferences.PrefInfo.bPromotions) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            // Visibility follows only whether the label loaded, so a control hidden earlier can
            // reappear here when its label exists.
            if (Convert.ToBoolean(preferenceGamePromotionsString.Equals("")) == false)
            {
                hlGamePromo.Visibility = Visibility.Visible;
            }
            else
            {
                hlGamePromo.Visibility = Visibility.Collapsed;
            }

            // The promotions notification checkbox is shown only for bPromotions == 1, matching
            // GamePromotionsChecked.
            if (1 == _preferences.PrefInfo.bPromotions)
            {
                CheckBoxPromotionsNotification.Visibility = Visibility.Visible;
            }
            else
            {
                CheckBoxPromotionsNotification.Visibility = Visibility.Collapsed;
            }

            hlGaming.Select(Convert.ToBoolean(_preferences.PrefInfo.bGaming) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            if (Convert.ToBoolean(preferenceGamingTileString.Equals("")) == false)
            {
                hlGaming.Visibility = Visibility.Visible;
            }
            else
            {
                hlGaming.Visibility = Visibility.Collapsed;
            }
            // The gaming notification checkbox is shown only for bGaming == 1, matching
            // GamingChecked.
            if (1 == _preferences.PrefInfo.bGaming)
            {
                CheckBoxGamingNotification.Visibility = Visibility.Visible;
            }
            else
            {
                CheckBoxGamingNotification.Visibility = Visibility.Collapsed;
            }

            if (!Settings.IsCentennialApp())
            {
                // The balloon dropdown is shown only when bShowTrayIcon is exactly 1 and its label
                // exists. This runs after the Select calls, so it sets the final visibility.
                if (_preferences.PrefInfo.bShowTrayIcon == 1 && Convert.ToBoolean(preferecesBallonString.Equals("")) == false)
                {
                    hlBalloonNotifications.Visibility = Visibility.Visible;
                }
                else
                {
                    hlBalloonNotifications.Visibility = Visibility.Collapsed;
                }
            }
            // When bSupported is 0 the lock control is collapsed whatever its label, and its
            // selection is not updated.
            if (0 == _preferences.PrefInfo.lockDisplayConfigDetails.bSupported)
            {
                lockDisplayConfigControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (Convert.ToBoolean(preferenceLockDisplayConfigString.Equals("")) == false)
                {
                    lockDisplayConfigControl.Visibility = Visibility.Visible;
                    lockDisplayConfigControl.Select(Convert.ToBoolean(_preferences.PrefInfo.lockDisplayConfigDetails.bEnable) == true ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                }
                else
                {
                    lockDisplayConfigControl.Visibility = Visibility.Collapsed;
                }
            }

            // Handlers respond to user input again from here.
            _preferenceLoaded = true;
        }

        public void UpdatePreferenceInfoToProfile(ref igfxDHNLib._CUI_PROFILE_DATA profileData)
        {
            // Hands the working copy, with any unapplied edits, to
            // Preferences.UpdatePreferenceInfoToProfile to fill the caller's profile data.
            _preferences.UpdatePreferenceInfoToProfile(ref profileData);
        }

        /// <summary>
        /// Copies nine fields from the working copy into the backup. bShowVirtualKeyBorad is copied
        /// only when IsOsWin8AndAbove is true. The backup's SetPreferences is then called.
        /// </summary>
        public void UpdateBackupPreferences()
        {
            _backup_prefinfo.PrefInfo.bGlobalNotification = _preferences.PrefInfo.bGlobalNotification;
            _backup_prefinfo.PrefInfo.bGraphicsPropertiesNotification = _preferences.PrefInfo.bGraphicsPropertiesNotification;
            _backup_prefinfo.PrefInfo.bEnableBalloonNotification = _preferences.PrefInfo.bEnableBalloonNotification;
            _backup_prefinfo.PrefInfo.bShowTrayIcon = _preferences.PrefInfo.bShowTrayIcon;
            _backup_prefinfo.PrefInfo.lockDisplayConfigDetails.bEnable = _preferences.PrefInfo.lockDisplayConfigDetails.bEnable;
            _backup_prefinfo.PrefInfo.bPromotions = _preferences.PrefInfo.bPromotions;
            _backup_prefinfo.PrefInfo.bPromotionsNotification = _preferences.PrefInfo.bPromotionsNotification;
            _backup_prefinfo.PrefInfo.bGamingNotification = _preferences.PrefInfo.bGamingNotification;
            _backup_prefinfo.PrefInfo.bGaming = _preferences.PrefInfo.bGaming;

            if (_preferences.IsOsWin8AndAbove())
            {
                _backup_prefinfo.PrefInfo.bShowVirtualKeyBorad = _preferences.PrefInfo.bShowVirtualKeyBorad;
            }
            _backup_prefinfo.SetPreferences();
        }

        /// <summary>
        /// Compares the same ten fields that OnPreferencesCancel copies. For example, switching the
        /// tray icon from Enable to Disable changes bShowTrayIcon from 1 to 0 and makes the result
        /// true.
        /// </summary>
        public bool IsPreferencesUpdated()
        {
            bool result = false;
            // The checks stop at the first field that differs. Any difference among these ten
            // fields counts as a change.
            if (_backup_prefinfo.PrefInfo.bGlobalNotification != _preferences.PrefInfo.bGlobalNotification)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bGraphicsPropertiesNotification != _preferences.PrefInfo.bGraphicsPropertiesNotification)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bEnableBalloonNotification != _preferences.PrefInfo.bEnableBalloonNotification)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bShowTrayIcon != _preferences.PrefInfo.bShowTrayIcon)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bShowVirtualKeyBorad != _preferences.PrefInfo.bShowVirtualKeyBorad)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bPromotions != _preferences.PrefInfo.bPromotions)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bPromotionsNotification != _preferences.PrefInfo.bPromotionsNotification)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bGamingNotification != _preferences.PrefInfo.bGamingNotification)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.bGaming != _preferences.PrefInfo.bGaming)
            {
                result = true;
            }
            else if (_backup_prefinfo.PrefInfo.lockDisplayConfigDetails.bEnable != _preferences.PrefInfo.lockDisplayConfigDetails.bEnable)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Updating prefenece options
        /// When : on initial page load
        /// </summary>
        public void UpdatePreferenceOptions()
        {
            // Always reloads both copies from current settings, whatever profile is selected, then
            // refreshes the controls. UpdatePreferences handles the _preferenceLoaded flag itself.
            _backup_prefinfo.GetPreferences();
            _preferences.GetPreferences();
            UpdatePreferences();
        }

        private void PreferencesSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes contentGrid to the tab's new size, so the star rows and columns set by the
            // layout methods split the whole area.
            contentGrid.Width = e.NewSize.Width;
            contentGrid.Height = e.NewSize.Height;
        }

        // Handlers for the PreferencesTab
        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// These checkbox handlers also run when code sets IsChecked, for example in
        /// UpdatePreferences, so Apply/Cancel is turned on only once the preferences are loaded.
        /// </summary>
        private void GraphicsNotification_Checked(object sender, RoutedEventArgs e)
        {
            // Writes 1 even while loading. That keeps _preferences in step when
            // OnPreferencesCancel or UpdatePreferences assigns IsChecked.
            _preferences.PrefInfo.bGraphicsPropertiesNotification = Convert.ToUInt16(true);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }

        private void GraphicsNotification_UnChecked(object sender, RoutedEventArgs e)
        {
            // Writes 0. The Apply/Cancel call is still gated.
            _preferences.PrefInfo.bGraphicsPropertiesNotification = Convert.ToUInt16(false);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }

        private void OptimalResNotification_UnChecked(object sender, RoutedEventArgs e)
        {
            // The optimal-resolution checkbox stores into bEnableBalloonNotification, not a field
            // named after it. Unchecking writes 0.
            _preferences.PrefInfo.bEnableBalloonNotification = Convert.ToUInt16(false);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }

        private void OptimalResNotification_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the optimal-resolution checkbox writes 1 to bEnableBalloonNotification.
            _preferences.PrefInfo.bEnableBalloonNotification = Convert.ToUInt16(true);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }

        private void PromotionsNotification_Checked(object sender, RoutedEventArgs e)
        {
            // Writes 1. GamePromotionsChecked controls whether this checkbox is visible, not its
            // value.
            _preferences.PrefInfo.bPromotionsNotification = Convert.ToUInt16(true);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }
        private void GamingNotification_UnChecked(object sender, RoutedEventArgs e)
        {
            // Writes 0 to bGamingNotification, even when loading.
            _preferences.PrefInfo.bGamingNotification = Convert.ToUInt16(false);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }

        private void GamingNotification_Checked(object sender, RoutedEventArgs e)
        {
            // Writes 1. GamingChecked controls whether this checkbox is visible, not its value.
            _preferences.PrefInfo.bGamingNotification = Convert.ToUInt16(true);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }


        private void PromotionsNotification_UnChecked(object sender, RoutedEventArgs e)
        {
            // Writes 0 to bPromotionsNotification, even when loading.
            _preferences.PrefInfo.bPromotionsNotification = Convert.ToUInt16(false);
            if (_preferenceLoaded) OptionsMainPage.EnableApplyCancelButton();
        }
    }
}
