/*
 * Hosts an options page that swaps a content area between up to five tabs (information, hotkeys,
 * preferences, profiles, support). Each tab is created lazily the first time it is read, and the
 * menu is built from localized labels. Landscape clicks arrive through the side list and portrait
 * clicks through the header menu; both end in UpdatePage, which swaps the tab and rebuilds one
 * shared app bar. The hotkey and preferences tabs share a profile choice: picking a profile in
 * either combo reloads both tabs, copies the name into the other combo and recomputes the Apply,
 * Cancel and Save states. Two flags are raised around combo changes made in code so the selection
 * handler ignores them. Apply, Cancel and Restore clicks are passed to the tabs, and leaving for
 * home with pending changes asks first and then rolls them back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using GfxUI.Profiles;
using igfxDHNLib;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;
using static MetroIntelGenericUIFramework.Common.Utils;

namespace GfxUI.Options
{
    /// <summary>
    /// Interaction logic for OptionsMainPage.xaml
    /// </summary>
    public partial class OptionsMainPage : MainPage
    {
        /// <summary>
        /// Backing fields for the tab properties further down, null until the property is first
        /// read. Several handlers test these fields rather than the properties so they never create
        /// a tab just to act on it.
        /// </summary>
        private HotkeyManagerTab m_HotkeyManagerTab;
        public InformationTab m_InformationTab;
        private PreferencesTab m_PreferencesTab;
        private SupportTab m_SupportMainPage;
        private ProfilesMainPage profilesTab;

        /// <summary>
        /// Localized menu labels. An empty label keeps its entry out of menuoptions, and menu
        /// selections and app bar setup compare against these strings to pick a tab.
        /// </summary>
        private string mainWindowToolsHotkeysString;
        private string mainWindowToolsInformationCenterString;
        private string mainWindowToolsPreferencesString;
        private string mainWindowToolsSupportString;
        private string mainWindowToolsProfilesString;
        /// <summary>
        /// Menu labels in display order (information, hotkeys, preferences, profiles, support,
        /// minus any with empty labels); an index into this list is what the header menu passes
        /// back.
        /// </summary>
        public ObservableCollection<String> menuoptions;

        /// <summary>
        /// Buttons are built once and reused; LoadButtonsInAppBar only regroups them, so their
        /// enabled state carries over when the user switches tabs.
        /// </summary>
        public AppBarButton applyButton;
        public AppBarButton cancelButton;
        public AppBarButton saveButton;
        public AppBarButton ResDefBtn;
        public AppBarButton btnSaveToFile;
        public AppBarButton Renambtn;
        public AppBarButton ExportBtn;
        public AppBarButton ImportBtn;
        public AppBarButton DeletBtn;

        /// <summary>
        /// Raised while ProfileSelectionChanged copies the chosen name into the combos, so the
        /// SelectionChanged events this raises are ignored.
        /// </summary>
        private bool mProfileLoad;
        /// <summary>
        /// Raised while combos are refilled or mirrored in code, so the fills do not reload the
        /// tabs.
        /// </summary>
        private bool mIgnoreProfileSelection;
        /// <summary>
        /// If set before the page loads, OptionsWindowLoaded opens the Profiles entry instead of
        /// the first one and then clears the flag.
        /// </summary>
        public bool mProfilePageAsMainPage;

        /// <summary>
        /// Loads labels, creates the buttons, builds the menu for the current orientation and shows
        /// the first entry. It then hooks both profile combos, which creates the hotkey and
        /// preferences tabs even if they are not shown.
        /// </summary>
        public OptionsMainPage()
        {
            this.InitializeComponent();

            //Initialize string variables
            mainWindowToolsHotkeysString = Utils.LoadResource("MainWindowToolsHotkeys");
            mainWindowToolsInformationCenterString = Utils.LoadResource("MainWindowToolsInformationCenter");
            mainWindowToolsPreferencesString = Utils.LoadResource("MainWindowToolsPreferences");
            mainWindowToolsSupportString = Utils.LoadResource("MainWindowSupport");
            mainWindowToolsProfilesString = Utils.LoadResource("MainWindowProfiles");

            applyButton = new AppBarButton(Utils.LoadResource("Apply"), AppBarButton.AppBarButtonType.rightupwards);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.back);
            saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), AppBarButton.AppBarButtonType.save);
            ResDefBtn = new AppBarButton(Utils.LoadResource("RestoreDefault"), AppBarButton.AppBarButtonType.refresh);
            btnSaveToFile = new AppBarButton(Utils.LoadResource("InformationSave"), AppBarButton.AppBarButtonType.saveas);
            Renambtn = new AppBarButton(Utils.LoadResource("RenameProfile"), AppBarButton.AppBarButtonType.edit);
            ExportBtn = new AppBarButton(Utils.LoadResource("ExportProfile"), AppBarButton.AppBarButtonType.share);
            ImportBtn = new AppBarButton(Utils.LoadResource("ImportProfile"), AppBarButton.AppBarButtonType.openfile);
            DeletBtn = new AppBarButton(Utils.LoadResource("DeleteProfile"), AppBarButton.AppBarButtonType.cancel);

            // Nothing is pending yet, so only Import, which needs no selected profile, starts
            // enabled.
            applyButton.IsEnabled = false;
            cancelButton.IsEnabled = false;
            saveButton.IsEnabled = false;
            ResDefBtn.IsEnabled = false;
            btnSaveToFile.IsEnabled = false;
            ExportBtn.IsEnabled = false;

            ImportBtn.IsEnabled = true;
            Renambtn.IsEnabled = false;
            DeletBtn.IsEnabled = false;

            //Add menuoptions
            menuoptions = new ObservableCollection<string>();
            // For example, if "MainWindowToolsHotkeys" resolves to an empty string, menuoptions
            // holds four entries and the hotkey tab cannot be reached from the menu.
            if (!mainWindowToolsInformationCenterString.Equals(""))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsInformationCenter"));
            }
            if (!mainWindowToolsHotkeysString.Equals(""))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsHotkeys"));
            }
            if (!mainWindowToolsPreferencesString.Equals(""))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsPreferences"));
            }
            if (!mainWindowToolsProfilesString.Equals(""))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowProfiles"));
            }
            if (!mainWindowToolsSupportString.Equals(""))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowSupport"));
            }

            headergrid.PageTitle = Settings.GetAppName();

            // With every label empty, the header keeps only its title, and the side list and
            // content area stay empty.
            if (menuoptions.Count > 0)
            {
                //Create the menu
                if(MainWindow.IsLandscape)
                {
                    // Landscape gives the header an empty menu with no handler and shows the side
                    // list. Portrait puts the menu in the header and hides the side list.
                    // RotationChanged repeats this switch on later turns.
                    headergrid.AddMenu(new ObservableCollection<String>(), Utils.LoadResource("MainWindowOptionsAndSupport"), null, 0);
                    menuListControls.Visibility = Visibility.Visible;
                }
                else
                {
                    headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowOptionsAndSupport"), OptinsMenuSelectionChanged, 0);
                    menuListControls.Visibility = Visibility.Collapsed;
                }
                // The side list starts on the first entry, and its clicks go to
                // MenuListSelectionChanged.
                optionsMenuList.Init(menuoptions, menuoptions[0], new MenuItemClickDelegate(MenuListSelectionChanged), 6);

                //Load first page in the list
                contentGrid.Children.Clear();
                // These are separate ifs, not else-if; since the labels are distinct, only one of
                // them matches.
                if (menuoptions[0].Equals(mainWindowToolsHotkeysString))
                    contentGrid.Children.Add(HotkeyManagerTab);
                if (menuoptions[0].Equals(mainWindowToolsInformationCenterString))
                    contentGrid.Children.Add(InformationTab);
                if (menuoptions[0].Equals(mainWindowToolsPreferencesString))
                    contentGrid.Children.Add(PreferencesTab);
                if (menuoptions[0].Equals(mainWindowToolsSupportString))
                    contentGrid.Children.Add(SupportTab);
                if (menuoptions[0].Equals(mainWindowToolsProfilesString))
                    contentGrid.Children.Add(ProfilesTab);
            }

            // Both combos share one handler, which works out which combo is live from tab
            // visibility.
            HotkeyManagerTab.comboBoxProfile.SelectionChanged += ProfileSelectionChanged;
            PreferencesTab.comboBoxProfile.SelectionChanged += ProfileSelectionChanged;
            RotationChanged(MainWindow.IsLandscape);
        }

        /// <summary>
        /// Preset profiles and the current-settings entry cannot be deleted or renamed; for any
        /// other name both buttons are enabled through the profiles tab.
        /// </summary>
        public void UpdateDeleteRenameButtons(string profileName)
        {
            if (ProfileUtils.IsPresetProfile(profileName) || ProfileUtils.IsCurrentSettings(profileName))
            {
                ProfilesTab.UpdateButton(DeletBtn, false);
                ProfilesTab.UpdateButton(Renambtn, false);
            }
            else
            {
                ProfilesTab.UpdateButton(DeletBtn, true);
                ProfilesTab.UpdateButton(Renambtn, true);
            }
        }

        /// <summary>
        /// Pending hotkey or preference edits are rolled back first. Then both combos return to the
        /// current-settings entry and Apply and Cancel are disabled.
        /// </summary>
        public void Reload()
        {
            if (IsSettingsChanged())
            {
                HandleCancelButtonClick();
            }

            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref HotkeyManagerTab.comboBoxProfile);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref PreferencesTab.comboBoxProfile);
            UpdateApplyCancelSaveButtonStatus(false);
        }

        /// <summary>
        /// An enabled Apply button is the marker of unapplied changes;
        /// UpdateApplyCancelSaveButtonStatus sets it and the Cancel button together.
        /// </summary>
        public bool PageHasUnsavedSettings()
        {
            return this.applyButton.IsEnabled;
        }

        /// <summary>
        /// Only the preferences and hotkey tabs are asked; the profiles tab is not part of this
        /// check.
        /// </summary>
        public bool IsSettingsChanged()
        {
            return PreferencesTab.IsPreferencesUpdated() || HotkeyManagerTab.IsHotKeySettingsChanged();
        }

        /// <summary>
        /// Runs on load. It fills the three profile combos, sets the app bar and content for the
        /// first entry, then selects a page through OptinsMenuSelectionChanged, which sets both
        /// again and moves the side list.
        /// </summary>
        private void OptionsWindowLoaded(object sender, RoutedEventArgs e)
        {
            landscapeNavEffect.Source = global::Resources.GfxImages.GetImageSource("Navigation_Menu_effect");
            // The combos are filled with mIgnoreProfileSelection raised, so the fill does not
            // reload any tab.
            UpdateProfilesCombo();

            //Update the AppBar
            LoadButtonsInAppBar(menuoptions[0]);

            //Load first page in the list
            contentGrid.Children.Clear();
            if (menuoptions[0].Equals(mainWindowToolsHotkeysString))
                contentGrid.Children.Add(HotkeyManagerTab);
            if (menuoptions[0].Equals(mainWindowToolsInformationCenterString))
                contentGrid.Children.Add(InformationTab);
            if (menuoptions[0].Equals(mainWindowToolsPreferencesString))
                contentGrid.Children.Add(PreferencesTab);
            if (menuoptions[0].Equals(mainWindowToolsSupportString))
                contentGrid.Children.Add(SupportTab);
            if (menuoptions[0].Equals(mainWindowToolsProfilesString))
                contentGrid.Children.Add(ProfilesTab);

            // OptinsMenuSelectionChanged also moves the side list selection, so the list, header
            // and content stay in step.
            if (!mProfilePageAsMainPage)
            {
                OptinsMenuSelectionChanged(0);
            }
            else
            {
                mProfilePageAsMainPage = false;
                // The Profiles entry is looked up, as entries with empty labels are left out of the
                // menu. The flag is cleared so later loads open the first page again.
                OptinsMenuSelectionChanged(menuoptions.IndexOf(mainWindowToolsProfilesString));
            }

            // Repeated here so that in portrait the header menu opens at the entry that is now
            // selected rather than at 0.
            RotationChanged(MainWindow.IsLandscape);
        }

        /// <summary>
        /// Rebuilds the bar from scratch for a page label. Hotkeys and preferences share Apply,
        /// Cancel, Save and Restore Default, with Restore hidden on preferences. Information gets
        /// only Save to File, enabled each time. Profiles gets Apply, Cancel, Save, Delete, Rename,
        /// Export and Import. Support, or a label that matches none of these, leaves the bar empty.
        /// </summary>
        private void LoadButtonsInAppBar(string pageName)
        {
            //Delete all the current buttons
            appBar.ClearAppBar();

            if (pageName == mainWindowToolsHotkeysString)
            {
                //Add appbar buttons
                appBar.AddButtons(new ObservableCollection<AppBarButton> { applyButton, cancelButton, saveButton, ResDefBtn });

                //Set visibility of appbar buttons
                ResDefBtn.Visibility = Visibility.Visible;
            }
            else if (pageName == mainWindowToolsInformationCenterString)
            {
                btnSaveToFile.IsEnabled = true;
                appBar.AddButtons(new ObservableCollection<AppBarButton> { btnSaveToFile });
            }

            if (pageName == mainWindowToolsPreferencesString)
            {
                //Add appbar buttons
                appBar.AddButtons(new ObservableCollection<AppBarButton> { applyButton, cancelButton, saveButton, ResDefBtn });

                //Set visibility of appbar buttons
                ResDefBtn.Visibility = Visibility.Collapsed;
            }

            if (pageName == mainWindowToolsProfilesString)
            {
                appBar.AddButtons(new ObservableCollection<AppBarButton> { applyButton, cancelButton, saveButton, DeletBtn, Renambtn, ExportBtn, ImportBtn });
            }
        }

        /// <summary>
        /// Handles the hotkey and preferences combos. It skips work while either flag is up or the
        /// name is empty. Otherwise both tabs reload for the chosen profile, the buttons follow
        /// whether anything now differs, Restore is refreshed, and the name is copied into the
        /// other combo.
        /// </summary>
        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string profileName = GetCurrentSelectedProfileName();
            if (!mProfileLoad && String.Empty != profileName && !mIgnoreProfileSelection)
            {
                //Initialiase controls
                InitialiseControls();

                //Update buttons
                if (!IsSettingsChanged())
                {
                    UpdateApplyCancelSaveButtonStatus(false);
                }
                else
                {
                    UpdateApplyCancelSaveButtonStatus(true);
                }

                HotkeyManagerTab.UpdateRestoreButton();

                //Update combo box
                mProfileLoad = true;
                // Copying the name raises SelectionChanged on the other combo; because
                // mProfileLoad is up, that nested call returns at once instead of reloading the
                // tabs a second time.
                UpdateProfileComboSelectedItem(profileName);
                mProfileLoad = false;
            }
        }

        private void InitialiseControls()
        {
            HotkeyManagerTab.InitialiseControls();
            PreferencesTab.InitialiseControls();
        }

        /// <summary>
        /// Refills all three combos under mIgnoreProfileSelection so each refill's selection change
        /// is ignored.
        /// </summary>
        private void UpdateProfilesCombo()
        {
            mIgnoreProfileSelection = true;
            ProfileUtils.InitializeProfileCombobox(ref HotkeyManagerTab.comboBoxProfile, false);
            ProfileUtils.InitializeProfileCombobox(ref PreferencesTab.comboBoxProfile, false);
            ProfileUtils.InitializeProfileCombobox(ref ProfilesTab.comboBoxProfile, false);
            mIgnoreProfileSelection = false;
        }

        /// <summary>
        /// Reloads the profiles tab on the current settings. It fetches their data into the tab's
        /// selected record, clones it as the backup, refills the combo, selects current settings
        /// and refreshes the Export button.
        /// </summary>
        public void ProfileTabReload()
        {
            DataHandler.Profiles.GetProfileData(ProfileUtils.CurrentSettingsName, ref ProfilesTab._selectedProfileData);
            DataHandler.Profiles.CloneProfileData(ProfilesTab._selectedProfileData, ref ProfilesTab._backupProfileData);
            ProfileUtils.InitializeProfileCombobox(ref ProfilesTab.comboBoxProfile, true);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref ProfilesTab.comboBoxProfile);
            ProfilesTab.EnableDisableExportButton();
        }

        /// <summary>
        /// Reads the combo of whichever tab is visible, checking hotkeys, then preferences, then
        /// profiles. If no tab is visible or nothing is selected, it returns the
        /// "ProfileComboDefault" label; with the support tab shown, for example, the result is that
        /// label.
        /// </summary>
        public string GetCurrentSelectedProfileName()
        {
            string profileName = Utils.LoadResource("ProfileComboDefault");
            if (HotkeyManagerTab.IsVisible)
            {
                if (HotkeyManagerTab.comboBoxProfile.SelectedItem != null)
                {
                    profileName = HotkeyManagerTab.comboBoxProfile.SelectedItem.ToString();
                }
            }
            else if (PreferencesTab.IsVisible)
            {
                if (PreferencesTab.comboBoxProfile.SelectedItem != null)
                {
                    profileName = PreferencesTab.comboBoxProfile.SelectedItem.ToString();
                }
            }
            else if (profilesTab.IsVisible)
            {
                if (ProfilesTab.comboBoxProfile.SelectedItem != null)
                {
                    profileName = ProfilesTab.comboBoxProfile.SelectedItem.ToString();
                }
            }

            return profileName;
        }

        /// <summary>
        /// Landscape shows the side list and gives the header an empty menu. Portrait gives the
        /// header the full menu, starting at the side list's current entry so both point to the
        /// same page. Every tab is told the orientation, which creates any tab not made yet.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            if (isLandscape)
            {
                this.headergrid.AddMenu(new ObservableCollection<string>(), Utils.LoadResource("MainWindowOptionsAndSupport"),null,0);
                this.menuListControls.Visibility = Visibility.Visible;
                HotkeyManagerTab.LandscapeUI();
                InformationTab.LandscapeUI();
                PreferencesTab.LandscapeUI();
                SupportTab.LandscapeUI();
                ProfilesTab.LandscapeUI();
            }
            else
            {
                string selectedItem = optionsMenuList.CurrentSelected();
                // If the side list's current item is not in menuoptions, IndexOf gives -1 and that
                // value is passed on unchanged.
                int selectedIndex = menuoptions.IndexOf(selectedItem);
                this.headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowOptionsAndSupport"), this.OptinsMenuSelectionChanged, selectedIndex);
                this.menuListControls.Visibility = Visibility.Collapsed;

                HotkeyManagerTab.PortraitUI();
                InformationTab.PortraitUI();
                PreferencesTab.PortraitUI();
                SupportTab.PortraitUI();
                ProfilesTab.PortraitUI();
            }
        }

        /// <summary>
        /// Goes through the field, not the property, so the hotkey tab must already exist when this
        /// is called.
        /// </summary>
        public void UpdateHotKeyList()
        {
            m_HotkeyManagerTab.ShowHotkeyList(false, m_HotkeyManagerTab.hkSettings);
        }

        /// <summary>
        /// While the profiles tab is in the content area, every app bar click goes to it. Otherwise
        /// the clicked button's Tag is compared with the localized labels to find the action, and a
        /// source that is not an AppBarButton does nothing.
        /// </summary>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton clickedbutton = e.OriginalSource as AppBarButton;

            if (contentGrid.Children.Contains(ProfilesTab))
            {
                ProfilesTab.OnAppBarAppButtonClick(clickedbutton, e);
            }

            else if (clickedbutton != null && clickedbutton.Tag.Equals(Utils.LoadResource("Apply")))
            {
                HandleApplyButtonClick();
                // After Apply, the applied values are the current settings, so the combos move to
                // that entry.
                UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
            }

            else if (clickedbutton != null && clickedbutton.Tag.Equals(Utils.LoadResource("RestoreDefault")))
            {
                // For Restore, the combo moves to the current-settings entry before the hotkey tab
                // restores its defaults.
                UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
                HandleRestoreButtonClick();
            }

            else if (clickedbutton != null && clickedbutton.Tag.Equals(Utils.LoadResource("Cancel")))
            {
                HandleCancelButtonClick();
                UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
            }

            else if (clickedbutton != null && clickedbutton.Tag.Equals(Utils.LoadResource("InformationSave")))
            {
                HandleInformationPageSave();
            }

            else if (clickedbutton != null && clickedbutton.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
            {
                HandleSaveButtonClick();
            }
        }

        /// <summary>
        /// Asks for confirmation. Yes commits: hotkeys are applied, the preferences backup is
        /// updated and its combo reset. Any other answer rolls both tabs back. Either way the
        /// hotkey tab stores its present settings as its backup and Apply and Cancel are disabled.
        /// Tabs never created are skipped.
        /// </summary>
        private void HandleApplyButtonClick()
        {
            String message = Utils.LoadResource("ApplyButtonConfirmationMessage1") + Utils.LoadResource("ApplyButtonConfirmationMessage2");
            String caption = Settings.GetAppName();
            String notifyMessage = Utils.LoadResource("ApplyButtonRevertMessage");

            GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this,WindowStartupLocation.CenterOwner,message, caption, GfxMessageBoxImage.Question,
                                                                            GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                                                            true, 15, notifyMessage);
            if (result == GfxMessageBoxResult.Yes)
            {
                if (m_HotkeyManagerTab != null)
                {
                    m_HotkeyManagerTab.OnHotKeysApply();
                }

                if (m_PreferencesTab != null)
                {
                    m_PreferencesTab.UpdateBackupPreferences();
                    ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref m_PreferencesTab.comboBoxProfile);
                }

            }
            else
            {
                if (m_HotkeyManagerTab != null)
                {
                    m_HotkeyManagerTab.OnHotKeysCancel(true);
                }

                if (m_PreferencesTab != null)
                {
                    m_PreferencesTab.OnPreferencesCancel(true);
                }
            }
            if (m_HotkeyManagerTab != null)
            {
                m_HotkeyManagerTab.BackupCurrentSettings();
            }
            DisableApplyCancelButton();
        }

        /// <summary>
        /// Only the hotkey tab has defaults to restore, and nothing happens if it was never
        /// created.
        /// </summary>
        private void HandleRestoreButtonClick()
        {
            if (m_HotkeyManagerTab != null)
            {
                m_HotkeyManagerTab.OnRestore();
            }
        }

        /// <summary>
        /// Saves only when the information tab exists and is on screen.
        /// </summary>
        private void HandleInformationPageSave()
        {
            if (m_InformationTab != null && m_InformationTab.IsVisible)
            {
                m_InformationTab.btnSaveToFile_Click();
            }
        }

        /// <summary>
        /// Rolls back every created tab. The profiles tab is rolled back only while visible (see
        /// the comment below), and Apply and Cancel are disabled at the end.
        /// </summary>
        private void HandleCancelButtonClick()
        {
            if (m_HotkeyManagerTab != null)
            {
                m_HotkeyManagerTab.OnHotKeysCancel(true);
            }

            if (m_PreferencesTab != null)
            {
                m_PreferencesTab.OnPreferencesCancel(true);
            }

            // A profile previewed on the Profiles tab is live, so it is undone as well.
            if (profilesTab != null && profilesTab.IsVisible)
            {
                profilesTab.HandleCancelProfile();
            }

            DisableApplyCancelButton();
        }

        /// <summary>
        /// Checks hotkeys, then profiles; in any other case, including no visible tab, it returns
        /// the preferences combo.
        /// </summary>
        void GetVisibleProfileCombo(ref ComboBox profileCombobox)
        {
            if (HotkeyManagerTab.IsVisible)
            {
                profileCombobox = HotkeyManagerTab.comboBoxProfile;
            }
            else if (profilesTab.IsVisible)
            {
                profileCombobox = profilesTab.comboBoxProfile;
            }
            else
            {
                profileCombobox = PreferencesTab.comboBoxProfile;
            }
        }

        /// <summary>
        /// Gathers the current preference and hotkey values into a new profile record and hands it
        /// to ProfileUtils.Save with the visible combo. An empty returned name counts as nothing
        /// saved; otherwise the combos are refilled and the saved name is selected.
        /// </summary>
        private void HandleSaveButtonClick()
        {
            ComboBox visibleCombo = new ComboBox();
            GetVisibleProfileCombo(ref visibleCombo);
            _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
            UpdateOptionsInfoToProfile(ref profileData);
            string profileName = ProfileUtils.Save(ref visibleCombo, ref profileData, this, 64u, true, false);
            if ("" != profileName)
            {
                UpdateProfilesCombo();
                UpdateProfileComboSelectedItem(profileName);
            }
        }

        /// <summary>
        /// Sets the visible tab's combo first, so its SelectionChanged runs normally, then copies
        /// the name into the hidden combo with the flag up. If neither tab is visible, nothing
        /// changes.
        /// </summary>
        public void UpdateProfileComboSelectedItem(string profileName)
        {
            if (HotkeyManagerTab.IsVisible)
            {
                HotkeyManagerTab.comboBoxProfile.SelectedItem = profileName;
                mIgnoreProfileSelection = true;
                PreferencesTab.comboBoxProfile.SelectedItem = profileName;
                mIgnoreProfileSelection = false;
            }
            else if (PreferencesTab.IsVisible)
            {
                PreferencesTab.comboBoxProfile.SelectedItem = profileName;
                mIgnoreProfileSelection = true;
                HotkeyManagerTab.comboBoxProfile.SelectedItem = profileName;
                mIgnoreProfileSelection = false;
            }
        }

        public void UpdateRestoreDefaultStatus(bool isEnabled)
        {
            ResDefBtn.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Apply and Cancel follow bShow. For the current-settings entry, or any name that is not a
        /// user profile, Save is the opposite of bShow. For a user profile, Save is enabled only
        /// when the on-screen values differ from the stored profile. For example, after editing a
        /// value while user profile "A" is selected, all three buttons turn on.
        /// </summary>
        public void UpdateApplyCancelSaveButtonStatus(bool bShow)
        {
            applyButton.IsEnabled = bShow;
            cancelButton.IsEnabled = bShow;
            if (ProfileUtils.IsCurrentSettings(GetCurrentSelectedProfileName()) || (!ProfileUtils.IsUserProfile(GetCurrentSelectedProfileName())))
            {
                saveButton.IsEnabled = !bShow;
            }
            else
            {
                _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(GetCurrentSelectedProfileName(), ref profileData);

                _CUI_PROFILE_DATA currentProfileData = new _CUI_PROFILE_DATA();
                UpdateOptionsInfoToProfile(ref currentProfileData);

                // The 64u argument matches the one HandleSaveButtonClick passes to
                // ProfileUtils.Save.
                bool isMatch = DataHandler.Profiles.CompareProfileData(ref currentProfileData,
                                            ref profileData, 64u);
                if (isMatch)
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
        /// Preferences fill the record first, then hotkeys. Both go through fields, so both tabs
        /// must already exist; the constructor creates them.
        /// </summary>
        public void UpdateOptionsInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            m_PreferencesTab.UpdatePreferenceInfoToProfile(ref profileData);
            m_HotkeyManagerTab.UpdateHotkeyInfoToProfile(ref profileData);
        }

        public void UpdateSaveButtonStatus(bool isEnabled)
        {
            saveButton.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Before the page is loaded, a selection is reported as handled without changing the page;
        /// after load, the label is turned into its index.
        /// </summary>
        public bool MenuListSelectionChanged(string menuItem)
        {
            if (this.IsLoaded)
            {
                int selectedIndex = menuoptions.IndexOf(menuItem);
                return UpdatePage(selectedIndex);
            }

            return true;
        }

        /// <summary>
        /// The index comes from the header menu; the side list is moved to the same entry so the
        /// two agree.
        /// </summary>
        public bool OptinsMenuSelectionChanged(int selectedIndex)
        {
            optionsMenuList.Select(menuoptions[selectedIndex]);
            return UpdatePage(selectedIndex);
        }

        /// <summary>
        /// Always clears the content area, then rebuilds the app bar and adds the tab whose label
        /// matches the selected entry.
        /// </summary>
        bool UpdatePage(int selectedIndex)
        {
            //Update the page based on selection
            contentGrid.Children.Clear();
            string selectedPage = menuoptions[selectedIndex];
            LoadButtonsInAppBar(selectedPage);
            if (selectedPage.Equals(mainWindowToolsHotkeysString))
                contentGrid.Children.Add(HotkeyManagerTab);
            else if (selectedPage.Equals(mainWindowToolsInformationCenterString))
                contentGrid.Children.Add(InformationTab);
            else if (selectedPage.Equals(mainWindowToolsPreferencesString))
                contentGrid.Children.Add(PreferencesTab);
            else if (selectedPage.Equals(mainWindowToolsSupportString))
                contentGrid.Children.Add(SupportTab);
            else if (selectedPage.Equals(mainWindowToolsProfilesString))
                contentGrid.Children.Add(ProfilesTab);

            // Always true for options mainpage
            return true;
        }
        /// <summary>
        /// Each tab property creates its tab on first read and keeps it. Every tab except support
        /// is given this page when it is created.
        /// </summary>
        public HotkeyManagerTab HotkeyManagerTab
        {
            get
            {
                return m_HotkeyManagerTab ?? (m_HotkeyManagerTab = new HotkeyManagerTab(this));
            }
        }

        InformationTab InformationTab
        {
            get
            {
                return m_InformationTab ?? (m_InformationTab = new InformationTab(this));
            }
        }

        public PreferencesTab PreferencesTab
        {
            get { return m_PreferencesTab ?? (m_PreferencesTab = new PreferencesTab(this)); }
        }

        public SupportTab SupportTab
        {
            get { return m_SupportMainPage ?? (m_SupportMainPage = new SupportTab()); }
        }


        public ProfilesMainPage ProfilesTab
        {
            get { return profilesTab ?? (profilesTab = new ProfilesMainPage(this)); }
        }
		
        /// <summary>
        /// Forwards only to a tab that already exists, so an outside call never creates the tab.
        /// </summary>
        public void UpdatePreferences()
        {
            if (m_PreferencesTab != null)
            {
                m_PreferencesTab.UpdatePreferenceOptions();
            }
        }

        /// <summary>
        /// Forwards only if the hotkey tab exists.
        /// </summary>
        public void UpdateHotkeysValueFromDTCMTray()
        {
            if (m_HotkeyManagerTab != null)
            {
                m_HotkeyManagerTab.UpdateDTCMValue();
            }
        }

        /// <summary>
        /// Hands the two message parameters unchanged to the hotkey tab, if it exists.
        /// </summary>
        public void UpdateHotKeyRegistrationHandling(IntPtr wParam, IntPtr lParam)
        {
            if (m_HotkeyManagerTab != null)
            {
                m_HotkeyManagerTab.HotKeyRegistrationHandling(wParam, lParam);
            }
        }

        public void EnableApplyCancelButton()
        {
            UpdateApplyCancelSaveButtonStatus(true);
        }

        public void DisableApplyCancelButton()
        {
            UpdateApplyCancelSaveButtonStatus(false);
        }

        /// <summary>
        /// Unlike UpdateHotkeysValueFromDTCMTray, this makes no null check, so the hotkey tab must
        /// already exist.
        /// </summary>
        public void UpdateDTCHValueforHotkey()
        {
            m_HotkeyManagerTab.UpdateDTCMValue();
        }

        /// <summary>
        /// Returns whether navigation home may go ahead. With Apply disabled it returns true
        /// without asking. With pending changes a Yes/No dialog is shown: No, or closing it, keeps
        /// the user on the page; Yes rolls back the changes through the cancel path and returns
        /// true.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool isHome = true;
            string message1 = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("HomePageConfirmation");
            String caption = Settings.GetAppName();
            GfxMessageBoxResult result = GfxMessageBoxResult.Cancel;

            if (applyButton.IsEnabled == true)
            {
                result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message1, caption, GfxMessageBoxImage.Question,
                    GfxMessageBoxButton.YesNo, new List<String> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, string.Empty);

                if (result == GfxMessageBoxResult.No || result == GfxMessageBoxResult.Cancel)
                {
                    isHome = false;
                }
                else
                {
                    HandleCancelButtonClick();
                    isHome = true;
                }

            }
            return isHome;
        }
    }
}
