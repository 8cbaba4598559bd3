/*
 * Hosts the media colour and image enhancement tabs behind a side menu in landscape and a header
 * menu in portrait, and routes the app bar buttons to the tab that is shown. The last constructed
 * page is kept in a static field, so the tabs can enable Apply, Cancel and Restore through static
 * methods without holding a reference to the page. Each tab has its own profile combo; both are
 * driven by one handler, and selections made in code are guarded by a flag so that they do not
 * apply a profile. Apply asks the user to confirm and then either commits both tabs to their
 * backups or cancels them. Save stores both tabs' values under the media profile mask. The last
 * preview video of the session is written to and read from the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using igfxDHNLib;
using Microsoft.Win32;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUI.Media
{
    /// <summary>
    /// Hosts the media colour and image enhancement tabs. Both tabs apply every change to the
    /// driver at once, so Apply only commits (takes a new backup) and Cancel returns to it.
    /// </summary>
    public partial class MediaMainPage : MainPage
    {
        /// <summary>
        /// Preview samples shared by both tabs: samplesList also holds browsed files, cuiList only
        /// the bundled samples. Both are built by the first tab that loads.
        /// </summary>
        public static ObservableCollection<string> samplesList;
        /// <summary>
        /// Filled by the first tab that loads.
        /// </summary>
        public static ObservableCollection<string> cuiList;
        public static string sampleFilesPath = string.Empty;
        /// <summary>
        /// Empty until a video is chosen in this session; UpdateLastVideoSelection writes nothing
        /// while it stays empty.
        /// </summary>
        public static string strLastSelectedVideo = string.Empty;
        /// <summary>
        /// Bundled sample names. Image enhancement shows index 1 for film-mode detection and
        /// index 2 for image stabilisation.
        /// </summary>
        public static string[] strCUIVideos = { "Sample.wmv", "FilmModeSample.wmv", "StabilizationSample.wmv" };

        /// <summary>
        /// Profile feature bit passed to every profile compare, save and approximation check on
        /// this page, so only the media part of a profile is looked at.
        /// </summary>
        private const uint MediaProfileMask = 4u;
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER, used by both UpdateLastVideoSelection and
        /// GetLastVideoSelectionPath.
        /// </summary>
        private const string strLastVideoReg = "Software\\Intel\\Display\\igfxcui\\Media";
        private const string strLastVideoValue = "LastVideo";

        /// <summary>
        /// Set by every constructor, so the static update methods reach the most recent page.
        /// Before any page exists those methods only store the restore flags.
        /// </summary>
        private static MediaMainPage mediaPage;
        /// <summary>
        /// Both flags are kept so that switching tabs can show the Restore state of the new tab at
        /// once, without asking it again.
        /// </summary>
        private static bool colorRestoreEnabled;
        private static bool imageRestoreEnabled;

        /// <summary>
        /// Created on first use through MediaColorTab and MediaImageEnhancementTab; IsColorTabShown
        /// reads the field so that asking does not create a tab.
        /// </summary>
        private MediaColor m_MediaColorTab;
        private MediaImageEnhancement m_MediaImageEnhancementTab;

        /// <summary>
        /// A title that loads as an empty string keeps its tab out of the menu.
        /// </summary>
        private string mediaColorString;
        private string mediaImageEnhancementString;
        public ObservableCollection<string> menuoptions;

        public AppBarButton applyButton;
        public AppBarButton cancelButton;
        public AppBarButton saveButton;
        public AppBarButton ResDefBtn;

        /// <summary>
        /// True while code changes a combo's selection, so ProfileSelectionChanged ignores those
        /// changes and only user choices apply a profile.
        /// </summary>
        private bool mIgnoreProfileSelection;

        public MediaMainPage()
        {
            this.InitializeComponent();
            mediaPage = this;

            mediaColorString = Utils.LoadResource("MediaColorEnhancement");
            mediaImageEnhancementString = Utils.LoadResource("MediaImageEnhancement");

            applyButton = new AppBarButton(Utils.LoadResource("Apply"), AppBarButton.AppBarButtonType.rightupwards);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.back);
            saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), AppBarButton.AppBarButtonType.save);
            ResDefBtn = new AppBarButton(Utils.LoadResource("RestoreDefault"), AppBarButton.AppBarButtonType.refresh);

            // All four buttons start disabled; the tabs and the profile handler enable them once
            // there are edits or the current tab reports its Restore state.
            applyButton.IsEnabled = false;
            cancelButton.IsEnabled = false;
            saveButton.IsEnabled = false;
            ResDefBtn.IsEnabled = false;

            menuoptions = new ObservableCollection<string>();
            // If the image enhancement title were blank, menuoptions would hold only the colour
            // title, at index 0.
            if (!mediaColorString.Equals(""))
            {
                menuoptions.Add(mediaColorString);
            }
            if (!mediaImageEnhancementString.Equals(""))
            {
                menuoptions.Add(mediaImageEnhancementString);
            }

            headergrid.PageTitle = Settings.GetAppName();

            if (menuoptions.Count > 0)
            {
                mediaMenuList.Init(menuoptions, menuoptions[0], MenuListSelectionChanged, 6u);
            }

            // Reading these properties creates both tabs, so their combos exist before the first
            // load fills them.
            MediaColorTab.comboBoxProfile.SelectionChanged += ProfileSelectionChanged;
            MediaImageEnhancementTab.comboBoxProfile.SelectionChanged += ProfileSelectionChanged;

            RotationChanged(MainWindow.IsLandscape);
        }

        public MediaColor MediaColorTab
        {
            get { return m_MediaColorTab ?? (m_MediaColorTab = new MediaColor()); }
        }

        public MediaImageEnhancement MediaImageEnhancementTab
        {
            get { return m_MediaImageEnhancementTab ?? (m_MediaImageEnhancementTab = new MediaImageEnhancement()); }
        }

        private void MediaWindowLoaded(object sender, RoutedEventArgs e)
        {
            landscapeNavEffect.Source = global::Resources.GfxImages.GetImageSource("Navigation_Menu_effect");
            // Both combos are rebuilt and reset to the current settings on every load, so a
            // profile selection does not survive leaving the page.
            UpdateProfilesCombo();

            if (menuoptions.Count > 0)
            {
                string selectedItem = mediaMenuList.CurrentSelected();
                int selectedIndex = menuoptions.IndexOf(selectedItem);
                // A menu selection that is not in menuoptions gives -1, and the first tab is shown
                // instead.
                UpdatePage(selectedIndex < 0 ? 0 : selectedIndex);
            }
            // Save is enabled only while Apply is disabled, because the page is on the current
            // settings at this point.
            UpdateSaveButton(PageHasUnsavedSettings());

            RotationChanged(MainWindow.IsLandscape);
        }

        private void LoadButtonsInAppBar()
        {
            appBar.ClearAppBar();
            appBar.AddButtons(new ObservableCollection<AppBarButton> { applyButton, cancelButton, saveButton, ResDefBtn });
        }

        public bool MenuListSelectionChanged(string menuItem)
        {
            // Clicks that arrive before the page has loaded are accepted; Loaded shows the page.
            if (this.IsLoaded)
            {
                // IndexOf gives -1 for an unknown item, which UpdatePage rejects by returning
                // false.
                return UpdatePage(menuoptions.IndexOf(menuItem));
            }
            return true;
        }

        /// <summary>
        /// Called from the portrait header menu; the side menu is set to the same item first so
        /// both menus agree after a rotation.
        /// </summary>
        public bool MediaMenuSelectionChanged(int selectedIndex)
        {
            mediaMenuList.Select(menuoptions[selectedIndex]);
            return UpdatePage(selectedIndex);
        }

        private bool UpdatePage(int selectedIndex)
        {
            if (selectedIndex < 0 || selectedIndex >= menuoptions.Count)
            {
                return false;
            }

            // The grid holds at most one tab at a time; the old one is removed before the new one
            // is added.
            contentGrid.Children.Clear();
            LoadButtonsInAppBar();
            string selectedPage = menuoptions[selectedIndex];
            // Tabs are matched by their localized title, not by index, because a blank title
            // removes an entry and moves the ones after it.
            if (selectedPage.Equals(mediaColorString))
            {
                contentGrid.Children.Add(MediaColorTab);
            }
            else if (selectedPage.Equals(mediaImageEnhancementString))
            {
                contentGrid.Children.Add(MediaImageEnhancementTab);
            }
            // The new tab's Restore state is taken from the stored flag for that tab.
            UpdateRestoreButton();
            return true;
        }

        private bool IsColorTabShown()
        {
            return null != m_MediaColorTab && contentGrid.Children.Contains(m_MediaColorTab);
        }

        /// <summary>
        /// Restore follows the state reported by the tab that is shown.
        /// </summary>
        private void UpdateRestoreButton()
        {
            ResDefBtn.IsEnabled = IsColorTabShown() ? colorRestoreEnabled : imageRestoreEnabled;
        }

        /// <summary>
        /// Static so the tabs can call it; both buttons always change together.
        /// </summary>
        public static void UpdateApplyAndCancelButtons(bool bShow)
        {
            if (null != mediaPage)
            {
                mediaPage.applyButton.IsEnabled = bShow;
                mediaPage.cancelButton.IsEnabled = bShow;
            }
        }

        public static void UpdateColorRestoreButton(bool bEnable)
        {
            colorRestoreEnabled = bEnable;
            if (null != mediaPage)
            {
                mediaPage.UpdateRestoreButton();
            }
        }

        public static void UpdateImageRestoreButton(bool bEnable)
        {
            imageRestoreEnabled = bEnable;
            if (null != mediaPage)
            {
                mediaPage.UpdateRestoreButton();
            }
        }

        /// <summary>
        /// For the current settings and for presets, Save is the opposite of Apply. For a user
        /// profile, Save is enabled only when the media values differ from the stored profile.
        /// </summary>
        public void UpdateSaveButton(bool bShow)
        {
            string profileName = GetCurrentSelectedProfileName();
            // Worked case: on the current settings with pending edits, bShow is true and Save is
            // disabled; once the edits are applied or cancelled, bShow is false and Save is
            // enabled.
            if (ProfileUtils.IsCurrentSettings(profileName) || !ProfileUtils.IsUserProfile(profileName))
            {
                saveButton.IsEnabled = !bShow;
            }
            else
            {
                _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(profileName, ref profileData);
                _CUI_PROFILE_DATA currentProfileData = new _CUI_PROFILE_DATA();
                // Builds a profile from both tabs' present values and compares only the media bit
                // with the stored profile; Save is enabled when they differ.
                UpdateMediaInfoToProfile(ref currentProfileData);
                saveButton.IsEnabled = !DataHandler.Profiles.CompareProfileData(ref currentProfileData, ref profileData, MediaProfileMask);
            }
        }

        public void EnableRestoreDefaultButton(bool bEnable)
        {
            ResDefBtn.IsEnabled = bEnable;
        }

        /// <summary>
        /// The Apply button's state serves as the page's flag for pending edits.
        /// </summary>
        public bool PageHasUnsavedSettings()
        {
            return applyButton.IsEnabled;
        }

        private void UpdateMediaInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            MediaColorTab.UpdateMediaColorInfoToProfile(ref profileData);
            MediaImageEnhancementTab.UpdateMediaImageInfoToProfile(ref profileData);
        }

        public string GetCurrentSelectedProfileName()
        {
            ComboBox combo = GetVisibleProfileCombo();
            if (null != combo.SelectedItem)
            {
                return combo.SelectedItem.ToString();
            }
            // A combo with nothing selected is treated as the current settings.
            return ProfileUtils.CurrentSettingsName;
        }

        private ComboBox GetVisibleProfileCombo()
        {
            // The image enhancement combo is also used when no tab is shown.
            return IsColorTabShown() ? MediaColorTab.comboBoxProfile : MediaImageEnhancementTab.comboBoxProfile;
        }

        private void UpdateProfilesCombo()
        {
            // The flag covers all four calls, since filling and resetting the combos raise
            // SelectionChanged.
            mIgnoreProfileSelection = true;
            ProfileUtils.InitializeProfileCombobox(ref MediaColorTab.comboBoxProfile, false);
            ProfileUtils.InitializeProfileCombobox(ref MediaImageEnhancementTab.comboBoxProfile, false);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref MediaColorTab.comboBoxProfile);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref MediaImageEnhancementTab.comboBoxProfile);
            mIgnoreProfileSelection = false;
        }

        /// <summary>
        /// Selects the name in both combos without running the profile handler.
        /// </summary>
        private void SelectProfileInCombos(string profileName)
        {
            mIgnoreProfileSelection = true;
            MediaColorTab.comboBoxProfile.SelectedItem = profileName;
            MediaImageEnhancementTab.comboBoxProfile.SelectedItem = profileName;
            mIgnoreProfileSelection = false;
        }

        /// <summary>
        /// A user profile is applied to the driver at once, as every media change is. The current
        /// settings entry returns to the last committed values.
        /// </summary>
        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (mIgnoreProfileSelection || null == combo || null == combo.SelectedItem)
            {
                return;
            }

            string profileName = combo.SelectedItem.ToString();
            if (ProfileUtils.IsCurrentSettings(profileName))
            {
                // Choosing the current settings drops the pending edits and returns both tabs to
                // their backups.
                CancelTabs();
                UpdateApplyAndCancelButtons(false);
            }
            else
            {
                _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(profileName, ref profileData);
                // If the user declines a profile whose data can only be approximated, the combos
                // go back to the current settings and nothing is applied.
                if (!ProfileUtils.CanProceedWithApproximatedData(ref profileData.Settings, MediaProfileMask, this))
                {
                    SelectProfileInCombos(ProfileUtils.CurrentSettingsName);
                    return;
                }

                // A profile without media data applies nothing, so both tabs return to their
                // backups instead.
                if (ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, MediaProfileMask))
                {
                    // The second argument refreshes the controls only on a tab that is shown.
                    MediaColorTab.UpdateColorEnhancementPage(ref profileData.VideoInfo.color, MediaColorTab.IsVisible);
                    MediaImageEnhancementTab.UpdateImageEnhancementPage(ref profileData.VideoInfo.quality, MediaImageEnhancementTab.IsVisible);
                }
                else
                {
                    CancelTabs();
                }

                // A profile that matches the committed values on both tabs leaves Apply and Cancel
                // disabled, since there is nothing to commit or undo.
                bool same = MediaColorTab.CompareWithBackup(ref profileData.VideoInfo.color) &&
                            MediaImageEnhancementTab.CompareWithBackup(ref profileData.VideoInfo.quality);
                UpdateApplyAndCancelButtons(!same);
            }

            // Copies the chosen name to the other tab's combo, so both show the same profile.
            SelectProfileInCombos(profileName);
            UpdateSaveButton(applyButton.IsEnabled);
        }

        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton clickedbutton = e.OriginalSource as AppBarButton;
            if (null == clickedbutton)
            {
                return;
            }

            // Buttons are told apart by comparing their Tag with the localized texts; a click
            // whose Tag matches none of them is ignored.
            if (clickedbutton.Tag.Equals(Utils.LoadResource("Apply")))
            {
                HandleApplyButtonClick();
            }
            else if (clickedbutton.Tag.Equals(Utils.LoadResource("Cancel")))
            {
                OnCancel();
            }
            else if (clickedbutton.Tag.Equals(Utils.LoadResource("RestoreDefault")))
            {
                HandleRestoreButtonClick();
            }
            else if (clickedbutton.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
            {
                HandleSaveButtonClick();
            }
        }

        /// <summary>
        /// The values are already in the driver. Yes keeps them as the new backup; any other
        /// answer, including the 15 second timeout, returns to the backup.
        /// </summary>
        private void HandleApplyButtonClick()
        {
            String message = Utils.LoadResource("ApplyButtonConfirmationMessage1") + Utils.LoadResource("ApplyButtonConfirmationMessage2");
            String caption = Settings.GetAppName();
            String notifyMessage = Utils.LoadResource("ApplyButtonRevertMessage");

            GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, caption, GfxMessageBoxImage.Question,
                                                                            GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                                                            true, 15, notifyMessage);
            if (result == GfxMessageBoxResult.Yes)
            {
                // The values now in the driver become the backup that Cancel returns to.
                MediaColorTab.BackUpColorValues();
                MediaImageEnhancementTab.BackUpImageEnhancementValues();
            }
            else
            {
                CancelTabs();
            }

            // After a commit or a revert the driver holds the current settings again, so the
            // combos show that entry.
            SelectProfileInCombos(ProfileUtils.CurrentSettingsName);
            UpdateApplyAndCancelButtons(false);
            UpdateSaveButton(false);
        }

        private void HandleRestoreButtonClick()
        {
            SelectProfileInCombos(ProfileUtils.CurrentSettingsName);
            // Only the tab that is shown is restored; the other tab keeps its values.
            if (IsColorTabShown())
            {
                MediaColorTab.OnRestore();
            }
            else
            {
                MediaImageEnhancementTab.OnRestore();
            }
        }

        private void HandleSaveButtonClick()
        {
            ComboBox visibleCombo = GetVisibleProfileCombo();
            _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
            UpdateMediaInfoToProfile(ref profileData);
            // An empty name means nothing was saved, and the combos are left as they are.
            string profileName = ProfileUtils.Save(ref visibleCombo, ref profileData, this, MediaProfileMask, true, false);
            if ("" != profileName)
            {
                // The combos are rebuilt so the new profile name is in both lists before it is
                // selected.
                UpdateProfilesCombo();
                SelectProfileInCombos(profileName);
                UpdateSaveButton(applyButton.IsEnabled);
            }
        }

        /// <summary>
        /// Controls are refreshed only on a tab that is shown; a hidden tab rebuilds them from its
        /// values when it loads.
        /// </summary>
        private void CancelTabs()
        {
            MediaColorTab.OnCancel(MediaColorTab.IsVisible);
            MediaImageEnhancementTab.OnCancel(MediaImageEnhancementTab.IsVisible);
        }

        public void OnCancel()
        {
            CancelTabs();
            // Order matters: the tabs are reverted before the combos are reset and the buttons
            // disabled, so Save is evaluated against the reverted state.
            SelectProfileInCombos(ProfileUtils.CurrentSettingsName);
            UpdateApplyAndCancelButtons(false);
            UpdateSaveButton(false);
        }

        /// <summary>
        /// Settings changed outside this page: pending edits are dropped, the values are read
        /// again from the driver and the tab shown is rebuilt.
        /// </summary>
        public void Reload()
        {
            if (PageHasUnsavedSettings())
            {
                OnCancel();
            }

            // Both tabs read their values again from the driver, including a tab that is not
            // shown.
            MediaColorTab.ReloadColorValues();
            MediaImageEnhancementTab.ReloadImageEnhancementValues();
            SelectProfileInCombos(ProfileUtils.CurrentSettingsName);

            if (contentGrid.Children.Count > 0)
            {
                UIElement shown = contentGrid.Children[0];
                contentGrid.Children.Clear();
                // In WPF, removing the shown tab and adding it back raises its Unloaded and Loaded
                // events again.
                contentGrid.Children.Add(shown);
            }
            UpdateApplyAndCancelButtons(false);
            UpdateSaveButton(false);
        }

        /// <summary>
        /// Starts the preview of the shown tab again, for example after the system resumes.
        /// </summary>
        public void RestartPreview()
        {
            if (contentGrid.Children.Count > 0)
            {
                // Stop then Play starts the preview of the shown tab from the beginning.
                MediaElement player = IsColorTabShown() ? MediaColorTab.colorMP : MediaImageEnhancementTab.qualityMP;
                player.Stop();
                player.Play();
            }
        }

        /// <summary>
        /// Stores the last preview video of the session for the next start.
        /// </summary>
        public void UpdateLastVideoSelection()
        {
            if (string.Empty != strLastSelectedVideo)
            {
                // CreateSubKey opens the subkey or creates it if it does not exist.
                using (RegistryKey regSubKey = Registry.CurrentUser.CreateSubKey(strLastVideoReg))
                {
                    regSubKey.SetValue(strLastVideoValue, strLastSelectedVideo);
                }
            }
        }

        /// <summary>
        /// The video stored by UpdateLastVideoSelection, or "" when none is stored.
        /// </summary>
        public static string GetLastVideoSelectionPath()
        {
            using (RegistryKey regSubKey = Registry.CurrentUser.OpenSubKey(strLastVideoReg))
            {
                // A missing subkey, a missing value or a value that is not a string all give "".
                return (null != regSubKey) ? (regSubKey.GetValue(strLastVideoValue, string.Empty) as string ?? string.Empty) : string.Empty;
            }
        }

        public override void RotationChanged(bool isLandscape)
        {
            if (isLandscape)
            {
                // In landscape the header menu is emptied and the side menu takes over.
                headergrid.AddMenu(new ObservableCollection<string>(), Utils.LoadResource("MainWindowVideo"), null, 0);
                menuListControls.Visibility = Visibility.Visible;
                MediaColorTab.LandscapeUI();
                MediaImageEnhancementTab.LandscapeUI();
            }
            else
            {
                int selectedIndex = menuoptions.IndexOf(mediaMenuList.CurrentSelected());
                // In portrait the header menu gets the options with the side menu's current item
                // selected, or the first item if none matches.
                headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowVideo"), MediaMenuSelectionChanged, selectedIndex < 0 ? 0 : selectedIndex);
                menuListControls.Visibility = Visibility.Collapsed;
                MediaColorTab.PortraitUI();
                MediaImageEnhancementTab.PortraitUI();
            }
        }

        public override bool HomePageClicked()
        {
            // Returning true lets the main window go to the home page; false keeps the user here.
            bool isHome = true;
            if (applyButton.IsEnabled)
            {
                string message = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("HomePageConfirmation");
                GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, Settings.GetAppName(), GfxMessageBoxImage.Question,
                    GfxMessageBoxButton.YesNo, new List<String> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, string.Empty);

                // No or a closed dialog keeps the user on the page with the edits.
                if (result == GfxMessageBoxResult.No || result == GfxMessageBoxResult.Cancel || result == GfxMessageBoxResult.None)
                {
                    isHome = false;
                }
                else
                {
                    // Yes discards the pending edits by returning both tabs to their backups
                    // before leaving.
                    OnCancel();
                }
            }
            return isHome;
        }
    }
}
