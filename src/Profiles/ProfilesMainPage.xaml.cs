/*
 * Runs the profiles page. The user picks a profile from a combo box, its data is loaded into
 * _selectedProfileData, and it is shown as a trigger choice plus feature checkboxes whose toggles
 * set and clear bits in ValidFeatureMask. _backupProfileData holds the data of the active
 * settings: comparing the two decides whether Apply/Cancel or Save is enabled, and Cancel or a
 * declined Apply restores from it. App bar clicks are routed by their tag to save, delete, rename,
 * apply, cancel, import and export handlers, each of which writes through DataHandler.Profiles and
 * then rebuilds the combo box. The grid layout switches between landscape and portrait on rotation
 * and on resize.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using igfxDHNLib;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.ViewModels;
using MetroIntelGenericUIFramework.Common;
using Resources;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using GfxUI.Options;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;

namespace GfxUI.Profiles
{
    // ProfilesMainPage
    //
    public partial class ProfilesMainPage : MainPage, IComponentConnector
    {
        // Primary Members
        //
        private bool _profilesTabLoaded;

        // Profile Members
        //
        public _CUI_PROFILE_DATA _selectedProfileData;
        /// <summary>
        /// Snapshot of the active settings. Reload fills it and Apply refreshes it; Cancel and a
        /// declined Apply copy it back into _selectedProfileData, and ProfileSelectionChanged
        /// compares against it to decide whether anything is waiting to be applied.
        /// </summary>
        public _CUI_PROFILE_DATA _backupProfileData;
        /// <summary>
        /// Static, so the last selected profile name is shared by every instance of the page.
        /// ProfileSelectionChanged sets it, and ValidateSettings and TriggerSelectionChanged read
        /// it.
        /// </summary>
        public static string SelectedProfileName;
        /// <summary>
        /// When true, toggling a feature checkbox while Apply is enabled shows a warning and undoes
        /// the toggle. PopulateAndSetProfileContentControl clears it while checkboxes are set from
        /// code, so those changes pass silently.
        /// </summary>
        public bool showCheckUncheckMsg;
        // Private Data Types
        //
        private class AppInfo : IComparable<ProfilesMainPage.AppInfo>
        {
            /// <summary>
            /// Orders apps by description, or by path when the description is empty, after lowering
            /// both names. For example, an entry described "Zeta" and an entry with no description
            /// and path "alpha.exe" compare "zeta" with "alpha.exe", so the second sorts first.
            /// </summary>
            public int CompareTo(ProfilesMainPage.AppInfo obj2)
            {
                string thisName;
                if (AppDescription.Equals(""))
                {
                    thisName = AppPath;
                }
                else
                {
                    thisName = AppDescription;
                }
                string otherName;
                if (obj2.AppDescription.Equals(""))
                {
                    otherName = obj2.AppPath;
                }
                else
                {
                    otherName = obj2.AppDescription;
                }
                // A negative result places this entry first. Names that differ only in letter case
                // compare as equal and give zero.
                return thisName.ToLower().CompareTo(otherName.ToLower());
            }

            public string AppPath;
            public string AppDescription;
        }
        //
        private delegate void ImportDelegate();
        // Private Members
        //

        private List<ProfilesMainPage.AppInfo> AppList = new List<ProfilesMainPage.AppInfo>();
        /// <summary>
        /// Count of application triggers across all profiles, and the number of apps in the
        /// selected profile; ProfileSelectionChanged refreshes both.
        /// </summary>
        private uint mTotalAppTriggers;
        private uint mSelectedAppsInProfile;

        private ObservableCollection<string> appPathList;

        // Public Members
        //
        public AppBarButton ApplyButton;
        public AppBarButton CancelButton;
        public AppBarButton ImportBtn;
        public AppBarButton ExportBtn;
        public AppBarButton DeleteButton;
        public AppBarButton RenameButton;
        public AppBarButton SaveButton;

        public OptionsMainPage OptionsMainpage;

        /// <summary>
        /// The page that owns the shared lower app bar. UpdateApplyCancelSaveButtons,
        /// UpdateSaveButton, ProfileSelectionChanged and EnableDisableExportButton change its
        /// buttons, so it must be set before any of them runs.
        /// </summary>
        public OptionsMainPage OptionsMainPage { get; set; }

        // Main Constructor / Destructor
        //
        public ProfilesMainPage(OptionsMainPage optionsMainPage) : base()
        {
            // _profilesTabLoaded is raised only at the end of this constructor, after the handlers
            // and buttons exist; the parameterless constructor never sets it.
            _profilesTabLoaded = false;

            this.OptionsMainPage = optionsMainPage;

            // InitializeComponent must come first, because every following line touches controls
            // created from the XAML, such as comboBoxProfile and the checkboxes.
            this.InitializeComponent();
            // Restricts touch panning of the profile combo box to the vertical direction.
            this.comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            this._selectedProfileData = default(_CUI_PROFILE_DATA);
            this._backupProfileData = default(_CUI_PROFILE_DATA);
            this.appPathList = new ObservableCollection<string>();
            // The handlers are attached before any profile is shown. From then on, every checkbox
            // toggle, whether from the user or from code, also reaches UpdateSaveButton.
            this.CreateHandlers();
            // Creates the page's own app bar buttons. ApplyButton must exist before
            // PageHasUnsavedSettings, UpdateSaveButton or HomePageClicked reads it.
            this.AddAppbarButtons();
            _profilesTabLoaded = true;
        }

        /// <summary>
        /// Builds the same page without an OptionsMainPage, so OptionsMainPage stays null and
        /// _profilesTabLoaded stays false. Code that reaches the shared app bar buttons needs the
        /// page built through the other constructor.
        /// </summary>
        public ProfilesMainPage() : base()
        {
            this.InitializeComponent();
            this.comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            this._selectedProfileData = default(_CUI_PROFILE_DATA);
            this._backupProfileData = default(_CUI_PROFILE_DATA);
            this.appPathList = new ObservableCollection<string>();
            this.CreateHandlers();
            this.AddAppbarButtons();
        }

        // Function:    Reload
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To retrieve and get set the Current Profiles data in the UI.
        // Notes:       
        //
        public void Reload()
        {
            // Loads the active settings into the working copy and then clones them into the
            // backup, so the two start out equal.
            DataHandler.Profiles.GetProfileData(ProfileUtils.CurrentSettingsName, ref this._selectedProfileData);
            DataHandler.Profiles.CloneProfileData(this._selectedProfileData, ref this._backupProfileData);
            // The selection is pointed back at the current settings entry only after the list has
            // been rebuilt, because the rebuild replaces the items it would select from.
            ProfileUtils.InitializeProfileCombobox(ref this.comboBoxProfile, true);
            ProfileUtils.ResetComboBoxSelectionToCurrentSettings(ref this.comboBoxProfile);
            // Export depends on whether any user-created profile exists, and that can change
            // whenever profiles are reloaded.
            this.EnableDisableExportButton();
        }

        // Function:    PageHasUnsavedSettings
        // Inputs:      None
        // Outputs:     True: Means there are settings which were changed in profiles that are not yet Saved.
        //              False: Otherwise
        //              
        //
        public bool PageHasUnsavedSettings()
        {
            // ApplyButton is created in the constructor.
            return this.ApplyButton != null && this.ApplyButton.IsEnabled;
        }

        // Function:    CreateHandlers
        // Inputs:      None
        // Outputs:     None
        // Purpose:     Initialises the Checkbox for Init Ui Events.
        // Notes:       This function should not be called once the _profilesTabLoaded is true as it might
        //              unnecessary warning dialogs upon click.
        //
        public void CreateHandlers()
        {
            // Checked and Unchecked on all five content boxes route to UpdateSaveButton. Any
            // toggle can therefore enable Save on the shared bar while nothing is waiting to be
            // applied. These handlers run in addition to any others attached to the same events.
            this.DisplaySettingsCheckBox.Checked += new RoutedEventHandler(this.UpdateSaveButton);
            this.DisplaySettingsCheckBox.Unchecked += new RoutedEventHandler(this.UpdateSaveButton);
            this.ColorSettingsCheckBox.Checked += new RoutedEventHandler(this.UpdateSaveButton);
            this.ColorSettingsCheckBox.Unchecked += new RoutedEventHandler(this.UpdateSaveButton);
            this.VideoSettingsCheckBox.Checked += new RoutedEventHandler(this.UpdateSaveButton);
            this.VideoSettingsCheckBox.Unchecked += new RoutedEventHandler(this.UpdateSaveButton);
            this.PowerSettingsCheckBox.Checked += new RoutedEventHandler(this.UpdateSaveButton);
            this.PowerSettingsCheckBox.Unchecked += new RoutedEventHandler(this.UpdateSaveButton);
            this.OptionsSettingsCheckBox.Checked += new RoutedEventHandler(this.UpdateSaveButton);
            this.OptionsSettingsCheckBox.Unchecked += new RoutedEventHandler(this.UpdateSaveButton);
        }

        // Function:    AddAppbarButtons
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To Add the AppBarButtons for the Profiles Page.
        // Notes:       None
        //
        private void AddAppbarButtons()
        {
            // Each button is labeled from a localized resource string. The buttons are kept in
            // fields and later turned on or off through UpdateButton and
            // UpdateApplyCancelSaveButtons.
            this.ApplyButton = new AppBarButton(Utils.LoadResource("Apply"),AppBarButton.AppBarButtonType.Apply);
            this.CancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
            this.SaveButton = new AppBarButton(Utils.LoadResource("InformationSave"), AppBarButton.AppBarButtonType.Save);
            this.DeleteButton = new AppBarButton(Utils.LoadResource("DeleteProfile"), AppBarButton.AppBarButtonType.Delete);
            this.RenameButton = new AppBarButton(Utils.LoadResource("RenameProfile"), AppBarButton.AppBarButtonType.Rename);
            this.ExportBtn = new AppBarButton(Utils.LoadResource("ExportProfile"), AppBarButton.AppBarButtonType.Export);
            this.ImportBtn = new AppBarButton(Utils.LoadResource("ImportProfile"), AppBarButton.AppBarButtonType.Import);
        }

        // Function:    GetProfileTriggers
        // Inputs:      None
        // Outputs:     Profile Triggers - Triggers available in Profiles.
        // Purpose:     To dynamically get available triggers in the Profiles.
        // Notes:       This function is used in InitTriggerControl to fill the trigger combobox.
        //
        private void GetProfileTriggers(ref ObservableCollection<string> triggers)
        {
            // TriggerToString and StringToTrigger map between these same three resource strings
            // and the trigger enum, so the texts must stay identical in all three places.
            triggers.Add(Utils.LoadResource("ProfileTriggerNone"));
            triggers.Add(Utils.LoadResource("ProfileTriggerApplicationSpecific"));
            triggers.Add(Utils.LoadResource("ProfileTriggerTimeRange"));
        }

        // Function:    LandscapeUI
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To adjust the UI positions in Landscape mode.
        // Notes:       This function adjusts the Rows and Column spans of stackpanels.
        //
        public void LandscapeUI()
        {
            // Landscape shows the side image, gives column 2 a width of 1.5 star against 1 star
            // for column 0, and splits the first two rows 4.5 to 3.
            this.gridImage.Visibility = Visibility.Visible;
            this.contentGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            this.contentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);
            this.contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            this.contentGrid.RowDefinitions[1].Height = new GridLength(3.0, GridUnitType.Star);
            // Both column-0 panels are placed in row 1, column 0. spColumn1 moves to column 1 and
            // spans three rows from the top.
            Grid.SetRow(this.spColumn0Row0, 1);
            Grid.SetColumn(this.spColumn0Row0, 0);
            Grid.SetRow(this.spColumn0Row1, 1);
            Grid.SetColumn(this.spColumn0Row1, 0);
            Grid.SetRow(this.spColumn1, 0);
            Grid.SetColumn(this.spColumn1, 1);
            Grid.SetRowSpan(this.spColumn1, 3);
            Grid.SetRowSpan(this.spColumn1, 3);
        }

        // Function:    PortraitUI
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To adjust the UI positions in Portrait mode.
        // Notes:       This function adjusts the Rows and Column spans of stackpanels.
        //
        public void PortraitUI()
        {
            // Portrait collapses the image and gives column 2 zero width, so the layout uses only
            // columns 0 and 1.
            this.gridImage.Visibility = Visibility.Collapsed;
            this.contentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            this.contentGrid.ColumnDefinitions[2].Width = new GridLength(0.0);
            this.contentGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
            this.contentGrid.RowDefinitions[1].Height = new GridLength(1.6, GridUnitType.Star);
            // spColumn0Row0 sits alone in row 0, spColumn0Row1 takes row 1 of column 1, and
            // spColumn1 spans rows 1 and 2 in column 0.
            Grid.SetRow(this.spColumn0Row0, 0);
            Grid.SetColumn(this.spColumn0Row0, 0);
            Grid.SetRow(this.spColumn0Row1, 1);
            Grid.SetColumn(this.spColumn0Row1, 1);
            Grid.SetRow(this.spColumn1, 1);
            Grid.SetColumn(this.spColumn1, 0);
            Grid.SetRowSpan(this.spColumn1, 2);
            Grid.SetRowSpan(this.spColumn1, 2);
        }

        // Function:    RotationChanged
        // Inputs:      isLandscape - True if Landscape, False otherwise.
        // Outputs:     None
        // Purpose:     To adjust the UI positions depending on the State[Rotated/Landscape/Porttrait].
        // Notes:       
        //
        public override void RotationChanged(bool isLandscape)
        {
            // ProfilePageLoaded and ProfilePageSizeChanged call this with MainWindow.IsLandscape,
            // so the layout is rebuilt on load and on every resize as well as on rotation.
            if (isLandscape)
            {
                this.LandscapeUI();
                return;
            }
            this.PortraitUI();
        }

        // Function:    OnAppBarAppButtonClick
        // Inputs:      object sender                                        - Reference to object that triggered the event.
        //              RoutedEventArgs                                      - This Message data for the routed event.
        // Outputs:     None
        // Purpose:     To handle the Events generated from the Oerations in Profiles tab.
        // Notes:       This function acts as the Event Routing Mechanism for Profiles.
        public void OnAppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            // Only AppBarButton sources are handled. A click from any other source falls through
            // and is ignored.
            AppBarButton appbarButton = e.OriginalSource as AppBarButton;
            if (appbarButton != null)
            {
                // Buttons are told apart by comparing their Tag with localized resource strings,
                // so a Tag must equal the resource text exactly. The first match runs its handler
                // and returns.
                if (appbarButton.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
                {
                    this.HandleSaveProfile();
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("DeleteProfile")))
                {
                    this.HandleDeleteProfile();
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("RenameProfile")))
                {
                    this.HandleRenameProfile();
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("Apply")))
                {
                    this.HandleApplyProfile();
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("Cancel")))
                {
                    this.HandleCancelProfile();
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("ImportProfile")))
                {
                    // Passing null makes HandleImportProfile ask for a file through the open
                    // dialog.
                    this.HandleImportProfile(null);
                    // The selected name is read before the combo is rebuilt and reassigned
                    // afterwards. The user therefore stays on the same profile once the imported
                    // names join the list.
                    string currentSelectedProfile = this.comboBoxProfile.SelectedItem.ToString();
                    ProfileUtils.InitializeProfileCombobox(ref this.comboBoxProfile, true);
                    this.comboBoxProfile.SelectedItem = currentSelectedProfile;
                    return;
                }
                if (appbarButton.Tag.Equals(Utils.LoadResource("ExportProfile")))
                {
                    HandleExport();
                    return;
                }
            }

        }

        private void HandleExport()
        {
            // The selection dialog is given the names that may be exported: every profile name
            // except the current settings entry and the preset profiles.
            ProfileMessageBox exportMessageBox = new ProfileMessageBox(this, ProfileMessageBox.ProfileMessageBoxContentType.PROFILE_IMPORT);
            ObservableCollection<string> allUserCreatedProfiles = new ObservableCollection<string>();

            DataHandler.Profiles.GetProfileNames(ref allUserCreatedProfiles);
            allUserCreatedProfiles.Remove(ProfileUtils.CurrentSettingsName);

            foreach (string presetProfile in ProfileUtils.PresetProfiles)
            {
                allUserCreatedProfiles.Remove(presetProfile);
            }
            exportMessageBox.SetContent(allUserCreatedProfiles);
            // ShowDialog blocks until the selection dialog closes. If no names were selected,
            // nothing further happens.
            exportMessageBox.ShowDialog();

            if (exportMessageBox.ProfilesList.SelectedItems.Count > 0)
            {
                using (System.Windows.Forms.SaveFileDialog fileBrowser = new System.Windows.Forms.SaveFileDialog())
                {
                    // The save dialog opens in the user's documents folder, filters to the
                    // exported-profile file type, and adds the extension if the user leaves it
                    // out.
                    fileBrowser.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    fileBrowser.FilterIndex = 1;
                    fileBrowser.RestoreDirectory = false;
                    fileBrowser.Filter = ProfileUtils.ExportedProfileFilter;
                    fileBrowser.AddExtension = true;
                    fileBrowser.ShowDialog();

                    // FileName stays empty when the save dialog is cancelled, in which case no
                    // export is attempted.
                    if (string.Empty != fileBrowser.FileName)
                    {
                        uint selectedProfilesCount = 0;
                        // The export call takes a fixed array of MaximumNumOfProfiles slots plus a
                        // count. With three selected profiles, slots 0 to 2 are filled, the rest
                        // stay null, and 3 is passed as the count.
                        string[] profiles = new string[ProfileUtils.MaximumNumOfProfiles];

                        foreach(string profile in exportMessageBox.ProfilesList.SelectedItems)
                        {
                            profiles[selectedProfilesCount++] = profile;
                        }

                        DataHandler.Profiles.ExportProfiles(fileBrowser.FileName, profiles, selectedProfilesCount);

                        string result = string.Empty;
                        // Success is judged by whether the chosen file exists after ExportProfiles
                        // returns. Either outcome is reported in an OK message box.
                        if (File.Exists(fileBrowser.FileName))
                        {
                            result = Utils.LoadResource("ProfileExportOperationSuccess");
                        }
                        else
                        {
                            result = Utils.LoadResource("ProfileExportOperationFailed");
                        }
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, result);
                    }
                }
            }
        }
        /// <summary>
        /// Imports profiles from importFile, or from a file picked through Browse when importFile
        /// is null or empty. It first checks that the app triggers in the file, added to those
        /// already in all profiles, stay within MAX_APPS_IN_PROFILES: with 8 apps in the file and
        /// 15 existing, 23 exceeds 20 and the import is refused. The four result arrays start with
        /// every slot null, and ImportProfiles fills them by ref.
        /// </summary>
        public void HandleImportProfile(string importFile = null)
        {
            string[] validProfiles = new string[ProfileUtils.MaximumNumOfProfiles];
            string[] invalidProfiles = new string[ProfileUtils.MaximumNumOfProfiles];
            string[] triggerConflictingProfiles = new string[ProfileUtils.MaximumNumOfProfiles];
            string[] nameConflictingProfiles = new string[ProfileUtils.MaximumNumOfProfiles];

            // importResult starts as success and is overwritten by ref inside ImportProfiles.
            igfxDHNLib._PROFILES_IMPORT_OPERATION_RESULT importResult = _PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_SUCCESS;
            string filePath = null;
            if (importFile == null || string.Empty == importFile)
            {
                filePath = Browse(ProfileUtils.ExportedProfileFilter);
            }
            else
            {
                filePath = importFile;
            }
            // Browse returns an empty string when its dialog is cancelled, which ends the method
            // without any message.
            if (filePath != null && string.Empty != filePath)
            {
                uint appsInFile = 0;
                    // Only the app count is read from the file here; no profile is imported until
                    // the limit check passes.
                    DataHandler.Profiles.AppTriggerStatsFromProfileFile(filePath, ref appsInFile);
                    uint existingAppTriggersInCurrentProfiles = DataHandler.Profiles.NumberOfApplicationTriggers();
                    if ((appsInFile + existingAppTriggersInCurrentProfiles) > MAX_APPS_IN_PROFILES)
                    {
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("ImportFailedDueToMaxAppsExceeded"));
                        return;
                    }
                DataHandler.Profiles.ImportProfiles(filePath,ref validProfiles,ref invalidProfiles,ref triggerConflictingProfiles,ref nameConflictingProfiles,ref importResult,0);
                // Two result codes end the import with a message of their own. Every other result
                // goes on to the summary of imported, invalid and name-conflicting profiles.
                if (_PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_ERROR_MAXIMUMPROFILECOUNT_REACHED == importResult)
                {
                    ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("ImportFailedDueToMaxProfiles"));
                    return;
                }

                if (_PROFILES_IMPORT_OPERATION_RESULT.PROFILE_IMPORT_INVALID_CONTENT == importResult)
                {
                    ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("InvalidFileFormat"));
                    return;
                }

                string importResults = GetImportMsgBoxContent(validProfiles, invalidProfiles, triggerConflictingProfiles, nameConflictingProfiles);
                ProfileMessageBox importMessageBox = new ProfileMessageBox(this, ProfileMessageBox.ProfileMessageBoxContentType.PROFILE_TEXT);
                importMessageBox.SetContent(importResults);
                importMessageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Builds the import summary text. The imported section is always present and shows a
        /// "none" line when it is empty; the invalid and name-conflict sections are added only when
        /// they list at least one profile. For imported {"Work", null} with the other arrays all
        /// null, the result is the imported heading, a newline, a tab, "Work", a newline, and one
        /// final newline.
        /// </summary>
        private static string GetImportMsgBoxContent(string[] imported,string[] invalid,string[] triggerConflicts,string[] nameConflicts)
        {
            string importedProfilesTitle = Utils.LoadResource("ImportedProfiles");
            string invalidProfilesTitle = Utils.LoadResource("InvalidProfiles");
            string nameConflictProfilesTitle = Utils.LoadResource("NameConflictsProfiles");

            string importResults = "* " + importedProfilesTitle + " *";
            importResults += "\n";
            FillDataForCategory(imported, ref importResults);

            // Each optional section is written into a scratch string first. That way the
            // placeholder line written for an empty category is dropped when FillDataForCategory
            // returns false.
            string data = string.Empty;
            if(FillDataForCategory(invalid,ref data))
            {
                importResults += "\n";
                importResults = importResults + "* " + invalidProfilesTitle + " *";
                importResults += "\n";
                importResults += data;
            }

            data = string.Empty;
            if (FillDataForCategory(nameConflicts, ref data))
            {
                importResults += "\n";
                importResults = importResults + "* " + nameConflictProfilesTitle + " *";
                importResults += "\n";
                importResults += data;
            }
            importResults += "\n";
            return importResults;
        }

        /// <summary>
        /// Appends one tab-indented line per non-null entry, because the import arrays have a fixed
        /// size and their unfilled slots are null. If nothing was appended, it writes a placeholder
        /// line instead and returns false, so the caller can tell whether the category had content.
        /// </summary>
        private static bool FillDataForCategory(string[] category, ref string strResult)
        {
            bool hasAnyProfile = false;
            foreach (string profile in category)
            {
                if (profile != null)
                {
                    hasAnyProfile = true;
                    strResult = strResult + "\t";
                    strResult = strResult + profile;
                    strResult = strResult + "\n";
                } 
            }

            if(!hasAnyProfile)
            {
                strResult = strResult + "\t";
                strResult = strResult + "- " + Utils.LoadResource("ProfileImportedNone") + " -";
                strResult = strResult + "\n";
            }
            return hasAnyProfile;
        }

        // Function:    HandleApplyProfile
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To apply the Selected Profile data across GfxUi.
        // Notes:       Shows a prompt with 15 sec timer (default reselect) to confirm the applying of new profile settings.
        //              If user does not reselect within 15 sec, then new profile data is automatically cancelled i.e., restored to original state.
        //
        public void HandleApplyProfile()
        {
            // A profile whose content mask is 0, or exactly 128, is refused before anything is
            // applied.
            if (!this.IsSelectedFeaturesValid())
            {
                string invalidFeatures = Utils.LoadResource("InvalidProfileSettings_1") + Utils.LoadResource("InvalidProfileSettings_2");
                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, invalidFeatures);
                return;
            }

            // A copy of the backup is taken before applying, because the revert path needs the
            // state that was active before this apply.
            _CUI_PROFILE_DATA orgProfileData = default(_CUI_PROFILE_DATA);
            DataHandler.Profiles.CloneProfileData(_backupProfileData, ref orgProfileData);
            // The new settings take effect at once. The confirmation dialog that follows only
            // decides whether they stay.
            DataHandler.Profiles.ApplyProfileData(ref this._selectedProfileData);

            string question = Utils.LoadResource("ApplyButtonConfirmationMessage1") + Utils.LoadResource("ApplyButtonConfirmationMessage2");
            string title = DataHandler.Settings.GetAppName();
            string revertMessage = Utils.LoadResource("ApplyButtonRevertMessage");

            // The true, 15 and revertMessage arguments give this dialog its countdown. A Timeout
            // result is then treated the same as No.
            GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(
                this, System.Windows.WindowStartupLocation.CenterOwner, question, title, GfxMessageBoxImage.Warning,
                GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, true, 15, revertMessage);

            // No, Cancel or Timeout reapplies the saved copy and refreshes the backup from it. Yes
            // keeps the new settings as they were applied.
            if ((result == GfxMessageBoxResult.Cancel) || (result == GfxMessageBoxResult.Timeout) || (result == GfxMessageBoxResult.No))
            {
                DataHandler.Profiles.CloneProfileData(orgProfileData, ref _selectedProfileData);
                DataHandler.Profiles.ApplyProfileData(ref this._selectedProfileData);
                DataHandler.Profiles.CloneProfileData(this._selectedProfileData, ref _backupProfileData);
            } 

            // On either path the backup is then reread from the active settings, so the next
            // comparison is made against what is really in effect.
            DataHandler.Profiles.GetProfileData(ProfileUtils.CurrentSettingsName, ref _backupProfileData);
            // Selecting the current settings entry and turning Apply/Cancel off leaves the page
            // showing the active state.
            this.comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;
            this.UpdateApplyCancelSaveButtons(false);
        }

        // Function:    HandleCancelProfile
        // Input:       None
        // Outputs:     None
        // Purpose:     To cancel the newly selected/modified profile settings in UI.
        // Notes:       
        public void HandleCancelProfile()
        {
            // Restores the working copy from the backup and applies it. This also undoes collage,
            // color and video changes that UpdateDynamicFeatures applied while the user was
            // browsing profiles.
            DataHandler.Profiles.CloneProfileData(this._backupProfileData, ref this._selectedProfileData);
            DataHandler.Profiles.ApplyProfileData(ref this._selectedProfileData);
            this.comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;
            this.UpdateApplyCancelSaveButtons(false);
        }

        // Function:    HandleSaveProfile
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To save the new/modified profile.
        // Notes:       
        public void HandleSaveProfile()
        {
            // ValidateSettings shows its own message when it fails, so this method simply returns.
            if (!this.ValidateSettings())   // Validate settings and give warnings to user appropriately.
            {
                return;
            }

            try
            {
                ObservableCollection<string> profileNames = this.GetProfileNamesFromProfileCombo();

                // Get valid profile name
                string resultProfileName = string.Empty;
                string errorInDialog = string.Empty;

                // ValidateAndCreateNewProfile asks for a name, starting from the selected entry,
                // and checks it against the names currently in the combo. The chosen name comes
                // back through resultProfileName.
                if (ProfileUtils.ValidateAndCreateNewProfile(this.comboBoxProfile.SelectedItem.ToString(), profileNames, this, ref resultProfileName, ref errorInDialog))
                {
                    // AvailableFeatureMask is overwritten with ValidFeatureMask before saving, so
                    // the stored profile carries the user's feature selection in both masks.
                    this._selectedProfileData.Settings.AvailableFeatureMask = this._selectedProfileData.Settings.ValidFeatureMask;

                    string newProfileName = string.Empty;
                    // If IsProfileNameCaseInverted reports a match against an existing name, the
                    // name it returns replaces the typed one before saving.
                    if (ProfileUtils.IsProfileNameCaseInverted(resultProfileName, profileNames, ref newProfileName))
                    {
                        resultProfileName = newProfileName;
                    }

                    bool isSaved = DataHandler.Profiles.SetProfileData(resultProfileName, ref _selectedProfileData, DataHandler.Profiles.PROFILE_WRITE_TYPE.CURRENT_SETTINGS_PROFILE);
                    // The combo is rebuilt whether or not the save worked. It is then pointed at
                    // the new profile on success, or back at current settings after the failure
                    // message.
                    ProfileUtils.InitializeProfileCombobox(ref this.comboBoxProfile, true);
                    if (isSaved)
                    {
                        this.comboBoxProfile.SelectedItem = resultProfileName;
                        EnableDisableExportButton();
                    }
                    else
                    {                    
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("UnableToSaveProfile"));
                        this.comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;
                    }                  
                }
                else if (!errorInDialog.Equals("Cancel Dialog"))
                {
                    // Any dialog error other than exactly "Cancel Dialog" restarts the whole save,
                    // which validates again and asks for a name once more. Only that string ends
                    // the retries.
                    HandleSaveProfile();
                }
            }
            catch (Exception ex)
            {
            }
            // Reached on every path that passed validation. If the selection ends on anything
            // other than the current settings entry, this page's own Save button is turned off.
            if (!ProfileUtils.IsCurrentSettings(this.comboBoxProfile.SelectedItem.ToString()))
            {
                this.UpdateButton(this.SaveButton, false);          // Disable the save button once the user creates a new profile
            }
        }

        // Function:    ValidateSettings
        // Inputs:      None
        // Outputs:     bool                    - True if Settings are Valid, False Otherwise.
        // Purpose:     To validate user profile initiations in the page.
        // Notes:       
        private bool ValidateSettings()
        {
            // Check for invalid Auto apply + Profile Content Settings.
            if (!IsSelectedProfileSettingsValid())
            {
                // Checks run in order: content and power rules first, then the profile count, then
                // trigger conflicts. The first failure shows its message and returns false.
                string invalidSettings = Utils.LoadResource("InvalidProfileSettings_1") + Utils.LoadResource("InvalidProfileSettings_2");
                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, invalidSettings);
                return false;
            }

            // A combo holding more items than MaximumNumOfProfiles blocks the save before the name
            // dialog opens.
            if (this.comboBoxProfile.Items.Count > ProfileUtils.MaximumNumOfProfiles)
            {
                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("MaximumProfileCountReached"));
                return false;
            }

            // Check for Conflicting profiles Application Description                
            if (_CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE != _selectedProfileData.Settings.Trigger)
            {
                // Profiles with no trigger skip the conflict check entirely. A saved profile is
                // checked together with SelectedProfileName, while current settings are checked
                // with an empty name.
                if (!ProfileUtils.IsCurrentSettings(this.comboBoxProfile.SelectedItem.ToString()))
                {
                    if (DataHandler.Profiles.IsConflictingProfile(this._selectedProfileData.Settings, SelectedProfileName))
                    {
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("ConflictingProfile"));
                        return false;
                    }
                }
                else
                {
                    if (DataHandler.Profiles.IsConflictingProfile(_selectedProfileData.Settings, ""))
                    {
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, Utils.LoadResource("ConflictingProfile"));
                        return false;
                    }
                }
            }
            return true;
        }

        // Function:    UpdateButton
        // Inputs:      AppBarButton button - The button that has to be updated.
        //              bool isEnabled      - true if enabled else false.
        // Outputs:     None
        // Purpose:     To enable/disable a given button in ui.
        // Notes:       None
        //
        public void UpdateButton(AppBarButton button, bool isEnabled)
        {
            button.IsEnabled = isEnabled;
        }

        // Function:    IsSelectedProfileSettingsValid
        // Inputs:      None
        // Outputs:     bool                    - True if Settings are Valid, False Otherwise.
        // Purpose:     To validate user profile initiations in the page.
        // Notes:       Other condition checks can be added here.
        //
        private bool IsSelectedProfileSettingsValid()
        {
            // Settings are invalid only when auto-apply is not customized and either the content
            // is invalid or a trigger is set together with the both-AC-and-DC power status. When
            // auto-apply is customized, every setting passes this check.
            bool isSettingsValid = true;

            // If one if the mandatory feature has been selected and Auto-Apply has been selected manual then invalid Settings, 
            // else valid profile.
            if (!Utils.IsProfileAutoApplyCustomized() && (!IsSelectedFeaturesValid() || ((this._selectedProfileData.Settings.Trigger != _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE)
                                                         && _CUI_PROFILE_POWER_STATUS._CUI_PROFILE_POWER_STATUS_BOTHAC_DC == this._selectedProfileData.Settings.PowerStatus)))
            {
                isSettingsValid = false;
            }
            return isSettingsValid;
        }

        // Function:    IsSelectedFeaturesValid
        // Inputs:      None
        // Outputs:     bool        - Validity status of Profile Content.
        // Purpose:     To validate the Profile Content in the UI.
        // Notes:       Invalid Profile Content - no feature or auto adjustment only.
        //
        private bool IsSelectedFeaturesValid()
        {
            // The test is for equality, not for single bits. A mask of 129 is valid, while 0, or
            // 128 on its own, is not.
            bool validContent = true;

            // Condition Checks 
            if ((_selectedProfileData.Settings.ValidFeatureMask == 0u) ||
                (_selectedProfileData.Settings.ValidFeatureMask == 128u))
            {
                validContent = false;
            }

            return validContent;
        }

        // Function:    GetProfileNamesFromProfileCombo
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To find the profiles that are potentially duplicate to the newly created profile.
        // Notes:       On basis of profileName, a profile is called duplicate.
        //
        private ObservableCollection<string> GetProfileNamesFromProfileCombo()
        {
            // Names are copied from the combo's items, so the list contains current settings and
            // presets exactly as they appear there.
            ObservableCollection<string> profileNames = new ObservableCollection<string>();
            for (int i = 0; i < this.comboBoxProfile.Items.Count; i++)
            {
                profileNames.Add(this.comboBoxProfile.Items.GetItemAt(i).ToString());
            }
            return profileNames;
        }

        // Function:    HandleDeleteProfile
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To handle the deletion of profiles
        // Notes:       The user is asked to confirm before the selected profile is deleted.
        public void HandleDeleteProfile()
        {
            // The name is read before the confirmation appears, so the profile deleted is the one
            // shown when Delete was pressed.
            string profileName = this.comboBoxProfile.SelectedItem.ToString();
            bool canDelete = true;
            // warnBeforeDelete is fixed to true, so every delete asks for confirmation, and any
            // answer other than Yes keeps the profile.
            bool warnBeforeDelete = true;

            if (warnBeforeDelete)
            {
                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_YesNo(this, Utils.LoadResource("ProfilesDeleteConfirmationMessage"));
                if (GfxMessageBoxResult.Yes != gfxMessageBoxResult)
                {
                    canDelete = false;
                }
            }

            if (canDelete)
            {
                try
                {
                    // After deleting, the combo is rebuilt and moved to current settings. The
                    // export button is refreshed because the deleted profile may have been the
                    // last user-created one.
                    DataHandler.Profiles.DeleteProfile(profileName);
                    ProfileUtils.InitializeProfileCombobox(ref this.comboBoxProfile, true);
                    this.comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;      
                    EnableDisableExportButton();
                }
                catch (Exception ex)
                {
                }
            }
        }

        // Function:    HandleRenameProfile
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To handle the rename operation of profiles
        // Notes:       This function handle cases where new profile name chosen should be unique and cannot 
        //              be default and current profiles.
        public void HandleRenameProfile()
        {
            try
            {
                string currentSelectedProfile = this.comboBoxProfile.SelectedItem.ToString();

                // Get valid profile name.
                string resultProfileName = string.Empty;
                string errorInDialog = string.Empty;

                ObservableCollection<string> profileNames = this.GetProfileNamesFromProfileCombo();
                // ValidateAndRenameProfile prompts for the new name and checks it against the
                // combo's names. On success the profile is renamed, the list is rebuilt, and the
                // profile is selected under its new name.
                if (ProfileUtils.ValidateAndRenameProfile(currentSelectedProfile, profileNames, this, ref resultProfileName, ref errorInDialog))
                {
                    DataHandler.Profiles.RenameProfile(currentSelectedProfile, resultProfileName);
                    ProfileUtils.InitializeProfileCombobox(ref this.comboBoxProfile, true);
                    this.comboBoxProfile.SelectedItem = resultProfileName;
                }
                else if (!errorInDialog.Equals("Cancel Dialog"))
                {
                    // As in HandleSaveProfile, any dialog error except "Cancel Dialog" restarts
                    // the rename from the beginning.
                    HandleRenameProfile();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {            

        }

        private void ComboBoxSelectApplicationPreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void DisplaySettingsCheckBoxChecked(object sender, RoutedEventArgs e)
        {                        
            // Bit 1 marks display content in the mask. The other pairs use 2 for color, 4 for
            // video, 16 for power and 64 for options.
            this._selectedProfileData.Settings.ValidFeatureMask |= 1U;
            // The false passed here is the state the box is set back to if the toggle has to be
            // undone.
            this.ShowCheckUncheckMsgIfRequired(ref this.DisplaySettingsCheckBox, false);
        }

        private void DisplaySettingsCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            // 4294967294 is ~1u as a 32-bit value, so the AND clears only the display bit and
            // keeps all other bits.
            this._selectedProfileData.Settings.ValidFeatureMask &= 4294967294U;
            this.ShowCheckUncheckMsgIfRequired(ref this.DisplaySettingsCheckBox, true);
        }

        private void ColorSettingsCheckBoxChecked(object sender, RoutedEventArgs e)
        {            
            this._selectedProfileData.Settings.ValidFeatureMask |= 2U;
            this.ShowCheckUncheckMsgIfRequired(ref this.ColorSettingsCheckBox, false);
        }

        private void ColorSettingsCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            // 4294967293 equals ~2u, so only the color bit is cleared.
            this._selectedProfileData.Settings.ValidFeatureMask &= 4294967293U;
            this.ShowCheckUncheckMsgIfRequired(ref this.ColorSettingsCheckBox, true);
        }

        private void VideoSettingsCheckBoxChecked(object sender, RoutedEventArgs e)
        {            
            this._selectedProfileData.Settings.ValidFeatureMask |= 4U;
            this.ShowCheckUncheckMsgIfRequired(ref this.VideoSettingsCheckBox, false);
        }

        private void VideoSettingsCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            // 4294967291 equals ~4u, so only the video bit is cleared.
            this._selectedProfileData.Settings.ValidFeatureMask &= 4294967291U;
            this.ShowCheckUncheckMsgIfRequired(ref this.VideoSettingsCheckBox, true);
        }

        private void PowerSettingsCheckBoxChecked(object sender, RoutedEventArgs e)
        {            
            this._selectedProfileData.Settings.ValidFeatureMask |= 16U;
            this.ShowCheckUncheckMsgIfRequired(ref this.PowerSettingsCheckBox, false);
        }

        private void PowerSettingsCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {                        
            // 4294967279 equals ~16u, so only the power bit is cleared.
            this._selectedProfileData.Settings.ValidFeatureMask &= 4294967279U;
            this.ShowCheckUncheckMsgIfRequired(ref this.PowerSettingsCheckBox, true);
        }

        private void OptionsSettingsCheckBoxChecked(object sender, RoutedEventArgs e)
        {            
            this._selectedProfileData.Settings.ValidFeatureMask |= 64U;
            this.ShowCheckUncheckMsgIfRequired(ref this.OptionsSettingsCheckBox, false);
        }

        private void OptionsSettingsCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            // 4294967231 equals ~64u, so only the options bit is cleared.
            this._selectedProfileData.Settings.ValidFeatureMask &= 4294967231U;
            this.ShowCheckUncheckMsgIfRequired(ref this.OptionsSettingsCheckBox, true);
        }

        private void ShowCheckUncheckMsgIfRequired(ref CheckBox checkbox, bool state)
        {
            // While Apply is pending, a toggle is not allowed: the message is shown and the box is
            // set back to state. The flag is off during that reset, so any handler that reacts to
            // the changed IsChecked and calls this method sees the flag off and does not prompt
            // again.
            if (this.showCheckUncheckMsg && this.PageHasUnsavedSettings())
            {
                string unsavedcontent = Utils.LoadResource("PageUnsavedSettingsApplyToEdit");
                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult gfxMessageBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(this, unsavedcontent);
                this.showCheckUncheckMsg = false;
                checkbox.IsChecked = new bool?(state);
                this.showCheckUncheckMsg = true;
            }
        }
        // Function:    ProfilePageLoaded
        // Inputs:      Standard Parameters for Event Handler
        // Outputs:     None
        // Purpose:     To handle the Page Load Event.
        // Notes:       
        private void ProfilePageLoaded(object sender, RoutedEventArgs e)
        {
            // The icon and label are set first. Reload must run before
            // PopulateAndSetProfileContentControl, because that step reads the backup's
            // AvailableFeatureMask to decide which checkboxes to show.
            imgProfiles.Source = (ImageSource)GfxImages.GetImageSource("Profiles_icon");
            imgProfiles.Margin = new Thickness(10, 0, 0, 50);
            txtProfile.Text = Utils.LoadResource("ProfileSelect");
            this.Reload();
            this.RotationChanged(MainWindow.IsLandscape);
            this.PopulateAndSetProfileContentControl();
        }
        
        // Function:    HomePageClicked
        // Inputs:      None
        // Outputs:     True if any further page switching is to be allowed, False Otherwise.
        // Purpose:     To handle home page click event.
        // Notes:       Called from MainWindow on click of Home button.
        public override bool HomePageClicked()
        {
           // True lets the home navigation go ahead. Without pending changes it stays true. With
           // pending changes, No or Cancel returns false and keeps this page, while Yes discards
           // the changes through HandleCancelProfile and lets the navigation proceed.
           bool cancelCurrentHomePageClickOperation = true;
            // ask confirmation if there are any changes in the page.
            string notAppliedQuestion = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("HomePageConfirmation");
            string notAppliedTitle = DataHandler.Settings.GetAppName();
            GfxMessageBoxResult result = GfxMessageBoxResult.None;

            if (this.ApplyButton.IsEnabled)
            {
                // Unlike the dialog in HandleApplyProfile, this one has no countdown: false, 0 and
                // an empty message are passed.
                result = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner,
                   notAppliedQuestion, notAppliedTitle, GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, string.Empty);

                if ((result == GfxMessageBoxResult.Cancel) || (result == GfxMessageBoxResult.No))
                {
                    cancelCurrentHomePageClickOperation = false;
                }
                else
                {
                    this.HandleCancelProfile();
                    cancelCurrentHomePageClickOperation = true;
                }
            }
            return cancelCurrentHomePageClickOperation;
        }

        // Function:    ProfileSelectionChanged
        // Inputs:
        // Outputs:     None
        // Purpose:     To retrive and set the selected profile features/trigger details upon the profile selection.
        // Notes:       
        public void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing happens while the combo has no selection.
            if (comboBoxProfile.SelectedItem != null)
            {
                // SelectedProfileName is static, so this also updates the name read by
                // ValidateSettings and TriggerSelectionChanged.
                SelectedProfileName = comboBoxProfile.SelectedItem.ToString();
                DataHandler.Profiles.GetProfileData(comboBoxProfile.SelectedItem.ToString(), ref _selectedProfileData);

                // If CanProceedWithApproximatedData returns false, the selection is sent back to
                // current settings instead of loading this profile.
                if (ProfileUtils.CanProceedWithApproximatedData(ref _selectedProfileData.Settings,_selectedProfileData.Settings.AvailableFeatureMask , this))
                {
                    // InitTriggerControl clears and refills the trigger combo, then selects the
                    // profile's own trigger.
                    InitTriggerControl(ref this._selectedProfileData);

                    mTotalAppTriggers = DataHandler.Profiles.NumberOfApplicationTriggers();
                    mSelectedAppsInProfile = _selectedProfileData.Settings.numApps;

                    // Delete and Rename on the shared app bar are updated for the newly selected
                    // name.
                    OptionsMainPage.UpdateDeleteRenameButtons(SelectedProfileName);

                    // Choosing a saved profile applies its collage, color and video parts
                    // immediately, which is why Cancel must later reapply the backup.
                    if (!ProfileUtils.IsCurrentSettings(SelectedProfileName))   // Do not call UpdateDynamicFeatures for current settings. Else collage settings will be auto applied (not expected behaviour.).
                    {
                        UpdateDynamicFeatures();
                    }

                    // IsPageInitialized keeps Apply off until the backup has been filled. After
                    // that, any difference between the backup and the loaded profile, within
                    // AvailableFeatureMask, turns Apply and Cancel on and Save off.
                    if (IsPageInitialized() && !DataHandler.Profiles.CompareProfileData(ref _backupProfileData, ref _selectedProfileData, this._selectedProfileData.Settings.AvailableFeatureMask))
                    {
                        UpdateApplyCancelSaveButtons(true);
                    }
                    else
                    {
                        // When nothing differs, Apply and Cancel are off and this call turns Save
                        // on. For a saved user profile, Save is then turned off again, so it stays
                        // enabled only for current settings and presets.
                        UpdateApplyCancelSaveButtons(false);

                        // Do not disable the save button while it is current settings or a preset profile
                        if (!ProfileUtils.IsCurrentSettings(this.comboBoxProfile.SelectedItem.ToString()) && !ProfileUtils.IsPresetProfile(this.comboBoxProfile.SelectedItem.ToString()))
                        {                            
                            this.UpdateButton(this.OptionsMainPage.saveButton, false);
                        }
                    }
                }
                else    // Quitting the profile loading on cancel.
                {
                    // Declining the approximated load falls back to the current settings entry.
                    comboBoxProfile.SelectedItem = ProfileUtils.CurrentSettingsName;
                }
            }
        }

        // Function:    IsPageInitialized
        // Inputs:      None
        // Outputs:     Page is initialized or Not.
        // Purpose:     To use it as a global page level validater for further UI operations.
        // Notes:       
        private bool IsPageInitialized()
        {
            // The backup starts out as a default value with a zero mask, so the page counts as not
            // initialized until Reload fills it. A loaded backup whose mask really is zero also
            // reads as not initialized.
            return _backupProfileData.Settings.ValidFeatureMask != 0u;
        }

        // Function:    IsInvalidProfile
        // Inputs:      _CUI_PROFILE_DATA _selectedProfileData
        // Outputs:     True if profile is invalid, False otherwise.
        // Purpose:     To handle profiles dynamically if a feature is disabled/enabled from settings.
        // Notes:       Current settings are never reported as invalid.
        private static bool IsInvalidProfile(ref _CUI_PROFILE_DATA _selectedProfileData,string profileName)
        {
            // Current settings return false at once, before the data handler is asked.
            if (ProfileUtils.IsCurrentSettings(profileName))
            {
                return false;
            }
            return DataHandler.Profiles.IsInvalidProfile(ref _selectedProfileData, _selectedProfileData.Settings.AvailableFeatureMask);
        }

        // Function:    UpdateDynamicFeatures
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To dynamically apply features while selecting the profile.
        // Notes:       Applies collage, color and video settings of the selected profile.
        private void UpdateDynamicFeatures()
        {
            // Collage, color and video are each applied only when their bit is set in
            // ValidFeatureMask.
            this.UpdateCollageStatus();
            this.UpdateColor();
            this.UpdateVideo();
        }

        // Function:    UpdateCollageStatus
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To update the Collage Enable status while choosing the profile.
        // Notes:       
        private void UpdateCollageStatus()
        {
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 1u) > 0u)
            {
                // Collage counts as enabled only when dwEnableCollageMode is exactly 1; any other
                // value passes false.
                bool isCollageEnabled = (1u == this._selectedProfileData.DisplayInfo.Topology.collageConfig.dwEnableCollageMode);
                DisplayConfig.SetCollageEnableStatus(ref isCollageEnabled);
            }
        }

        private void UpdateVideo()
        {
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 4u) > 0u)
            {
                // AvailableFeatureMask is narrowed to the video bit only for the ApplyProfileData
                // call and restored straight after. For example, a mask of 7 becomes 4 during the
                // call and is 7 again afterwards.
                uint orgFeaturesDetected = this._selectedProfileData.Settings.AvailableFeatureMask;
                this._selectedProfileData.Settings.AvailableFeatureMask = 4u;
                DataHandler.Profiles.ApplyProfileData(ref this._selectedProfileData);
                this._selectedProfileData.Settings.AvailableFeatureMask = orgFeaturesDetected;
            }
        }

        private void UpdateColor()
        {
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 2u) > 0u)
            {
                // Color data is sent straight to all displays, not through ApplyProfileData.
                DisplayColor.SetColorForAllDisplays(ref this._selectedProfileData.DisplayInfo.ColorInfo);
            }
        }

        // Function:    UpdateDeleteRenameButtons
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To update the Delete and Rename buttons.
        // Notes:       Preset profile and Current settings profiles cannot be deleted or renamed.
        private void UpdateDeleteRenameButtons(string profileName)
        {
            if (ProfileUtils.IsPresetProfile(profileName) || ProfileUtils.IsCurrentSettings(profileName))
            {
                this.UpdateButton(this.DeleteButton, false);
                this.UpdateButton(this.RenameButton, false);
            }
            else
            {
                this.UpdateButton(this.DeleteButton, true);
                this.UpdateButton(this.RenameButton, true);
            }
        }

        // Function:    UpdateApplyCancelSaveButtons
        // Inputs:      None
        // Outputs:     None
        // Purpose:     To update the Apply/Cancel/Save buttons.
        // Notes:       This function encapsulates updation of Lower AppBar and Profiles AppBar buttons.
        public void UpdateApplyCancelSaveButtons(bool applyEnabled)
        {
            // Apply and Cancel always move together, and Save takes the opposite state, on both
            // the shared lower bar and this page's bar. Passing true turns Apply and Cancel on and
            // Save off.
            this.UpdateButton(this.OptionsMainPage.applyButton, applyEnabled);
            this.UpdateButton(this.OptionsMainPage.cancelButton, applyEnabled);
            this.UpdateButton(this.OptionsMainPage.saveButton, !applyEnabled);
            this.UpdateButton(this.ApplyButton, applyEnabled);
            this.UpdateButton(this.CancelButton, applyEnabled);
            this.UpdateButton(this.SaveButton, !applyEnabled);
        }

        public void TriggerSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxProfileTrigger.SelectedItem != null)
            {
                // Only the trigger field changes here. For current settings, the feature and
                // auto-apply defaults are adjusted to the new trigger before the checkboxes are
                // redrawn.
                _selectedProfileData.Settings.Trigger = StringToTrigger(comboBoxProfileTrigger.SelectedItem.ToString());
                if (ProfileUtils.IsCurrentSettings(SelectedProfileName))
                {
                    SetDefaultTriggerSettings();
                }
                PopulateAndSetProfileContentControl();
            }
        }

        private void SetDefaultTriggerSettings()
        {
            SetDefaultFeatureSettings();
            SetDefaultAutoApplyUsageSettings();
        }

        private void SetDefaultFeatureSettings()
        {
            // A trigger other than none clears the display bit. Choosing none sets it again, but
            // only if display is in AvailableFeatureMask.
            if (!IsManualTriggerSelected())
            {
                _selectedProfileData.Settings.ValidFeatureMask &= 4294967294u;
            }
            else
            {
                if ((_selectedProfileData.Settings.AvailableFeatureMask & 1u) != 0u)
                {
                    _selectedProfileData.Settings.ValidFeatureMask |= 1u;
                }
            }
        }

        private void SetDefaultAutoApplyUsageSettings()
        {
            if (!IsManualTriggerSelected())
            {
                // bDisablePartialUpdate becomes 0 for any trigger and 1 when the trigger is none.
                _selectedProfileData.Settings.bDisablePartialUpdate = 0;
            }
            else
            {
                _selectedProfileData.Settings.bDisablePartialUpdate = 1;
            }
        }
        public void AutoAdjustmentChanged(string selectedValue)
        {
            // Only the exact "Enable" resource text maps to 0; every other value maps to 1.
            _selectedProfileData.Settings.bDisablePartialUpdate = selectedValue == Utils.LoadResource("Enable") ? 0 : 1;
            // Null sender and arguments are passed because UpdateSaveButton reads neither of them.
            UpdateSaveButton(null, null);
        }

        private void InitTriggerControl(ref _CUI_PROFILE_DATA profileData)
        {
            txtProfileTrigger.Text = Utils.LoadResource("ProfileTrigger");

            // The list is cleared first, so repeated selections do not add the three triggers a
            // second time.
            comboBoxProfileTrigger.Items.Clear();
            ObservableCollection<string> triggers = new ObservableCollection<string>();
            GetProfileTriggers(ref triggers);

            foreach (string triggerName in triggers)
            {
                comboBoxProfileTrigger.Items.Add(triggerName);
            }

            // The selection is matched by text, so TriggerToString must return the same strings
            // that GetProfileTriggers added.
            comboBoxProfileTrigger.SelectedItem = this.TriggerToString(profileData.Settings.Trigger);
        }

        private string TriggerToString(_CUI_PROFILE_TRIGGER trigger)
        {
            string triggerString;
            switch (trigger)
            {
                case _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE:
                    triggerString = Utils.LoadResource("ProfileTriggerNone");
                    break;

                case _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_APP_SPECIFIC:
                    triggerString = Utils.LoadResource("ProfileTriggerApplicationSpecific");
                    break;

                case _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE:
                    triggerString = Utils.LoadResource("ProfileTriggerTimeRange");
                    break;
                // Trigger values outside the three known ones map to an empty string.
                default:
                    triggerString = "";
                    break;
            }

            return triggerString;
        }

        private _CUI_PROFILE_TRIGGER StringToTrigger(string triggerString)
        {
            // Any text that matches neither resource, the "none" label included, gives the none
            // trigger.
            _CUI_PROFILE_TRIGGER trigger = _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE; 
            
            if (triggerString == Utils.LoadResource("ProfileTriggerApplicationSpecific"))
            {
                trigger = _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_APP_SPECIFIC;
            }
            else if (triggerString == Utils.LoadResource("ProfileTriggerTimeRange"))
            {
                trigger = _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE;
            }

            return trigger;
        }

        private void PopulateAndSetProfileContentControl()
        {
            // The flag is off while boxes are set from profile data, so those changes never raise
            // the warning or undo themselves.
            this.showCheckUncheckMsg = false;
            this.PopulateProfileContents();
            this.SetProfileContentsFromSelectedProfile();
            this.showCheckUncheckMsg = true;
        }

        /// <summary>
        /// Write-only property: true shows the box and sets its localized label, and false
        /// collapses it. The other Show...CheckBox setters follow the same pattern.
        /// </summary>
        private bool ShowDisplaySettingsCheckBox
        {
            set
            {
                if (value)
                {
                    this.DisplaySettingsCheckBox.Visibility = Visibility.Visible;
                    this.DisplaySettingsCheckBox.Content = Utils.LoadResource("MainWindowDisplay");
                    return;
                }
                this.DisplaySettingsCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private bool ShowColorSettingsCheckBox
        {
            set
            {
                if (value)
                {
                    this.ColorSettingsCheckBox.Visibility = Visibility.Visible;
                    this.ColorSettingsCheckBox.Content = Utils.LoadResource("ColorSelect");
                    return;
                }
                this.ColorSettingsCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private bool ShowVideoSettingsCheckBox
        {
            set
            {
                if (value)
                {
                    this.VideoSettingsCheckBox.Visibility = Visibility.Visible;
                    this.VideoSettingsCheckBox.Content = Utils.LoadResource("MainWindowVideo");
                    return;
                }
                this.VideoSettingsCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private bool ShowPowerSettingsCheckBox
        {
            set
            {
                if (value)
                {
                    this.PowerSettingsCheckBox.Visibility = Visibility.Visible;
                    this.PowerSettingsCheckBox.Content = Utils.LoadResource("MainWindowPower");
                    return;
                }
                this.PowerSettingsCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private bool ShowOptionsSettingsCheckBox
        {
            set
            {
                if (value)
                {
                    this.OptionsSettingsCheckBox.Visibility = Visibility.Visible;
                    this.OptionsSettingsCheckBox.Content = Utils.LoadResource("MainWindowOptionsAndSupport");
                    return;
                }
                this.OptionsSettingsCheckBox.Visibility = Visibility.Collapsed;
            }
        }

        private void PopulateProfileContents()
        {
            // An empty ProfileContents resource hides the whole section and zeroes the mask,
            // leaving the profile with no content.
            if (Utils.LoadResource("ProfileContents") == "")
            {
                this.spProfileContents.Visibility = Visibility.Hidden;
                this._selectedProfileData.Settings.ValidFeatureMask = 0u;
                return;
            }
            this.spProfileContents.Visibility = Visibility.Visible;
            // The section title gets a view model holding the localized heading, plus a tooltip.
            this.lblSelectProfileContentsTitle.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("ProfileContents"));

            string toolTipString = Utils.LoadResource("TT_Profile_Contents");
            ToolTipManager.SetToolTip(this.lblSelectProfileContentsTitle, toolTipString);

            // Display and color boxes appear only when their label resource is non-empty and the
            // backup's AvailableFeatureMask has their bit. Video and options depend only on their
            // label, and power also needs a mobile SKU. Each hidden box is unchecked.
            if (!Utils.LoadResource("MainWindowDisplay").Equals("") && (_backupProfileData.Settings.AvailableFeatureMask & 1u) != 0u)
            {
                this.ShowDisplaySettingsCheckBox = true;
            }
            else
            {
                this.ShowDisplaySettingsCheckBox = false;
                this.DisplaySettingsCheckBox.IsChecked = new bool?(false);
            }
            if (!Utils.LoadResource("ColorSelect").Equals("") && (_backupProfileData.Settings.AvailableFeatureMask & 2u) != 0u)
            {
                this.ShowColorSettingsCheckBox = true;
            }
            else
            {
                this.ShowColorSettingsCheckBox = false;
                this.ColorSettingsCheckBox.IsChecked = new bool?(false);
            }

            if (!Utils.LoadResource("MainWindowVideo").Equals(""))
            {
                this.ShowVideoSettingsCheckBox = true;
            }
            else
            {
                this.ShowVideoSettingsCheckBox = false;
                this.VideoSettingsCheckBox.IsChecked = new bool?(false);
            }

            if (Utils.IsMobileSKU() && !Utils.LoadResource("MainWindowPower").Equals(""))
            {
                this.ShowPowerSettingsCheckBox = true;
            }
            else
            {
                this.ShowPowerSettingsCheckBox = false;
                this.PowerSettingsCheckBox.IsChecked = new bool?(false);
            }

            if (!Utils.LoadResource("MainWindowOptionsAndSupport").Equals(""))
            {
                this.ShowOptionsSettingsCheckBox = true;
                return;
            }
            this.ShowOptionsSettingsCheckBox = false;
            this.OptionsSettingsCheckBox.IsChecked = new bool?(false);
        }

        private bool IsManualTriggerSelected()
        {
            return _selectedProfileData.Settings.Trigger == _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE;
        }

        private void SetProfileContentsFromSelectedProfile()
        {
            // Each box is checked exactly when its bit is set in ValidFeatureMask. A set bit also
            // makes the display, color, video or options box visible even if
            // PopulateProfileContents hid it, while power is checked only when its box is already
            // visible.
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 1u) != 0u)
            {
                this.ShowDisplaySettingsCheckBox = true;
                this.DisplaySettingsCheckBox.IsChecked = new bool?(true);
            }
            else
            {
                this.DisplaySettingsCheckBox.IsChecked = new bool?(false);
            }
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 2u) != 0u)
            {
                this.ShowColorSettingsCheckBox = true;
                this.ColorSettingsCheckBox.IsChecked = new bool?(true);
            }
            else
            {
                this.ColorSettingsCheckBox.IsChecked = new bool?(false);
            }
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 4u) != 0u)
            {
                this.ShowVideoSettingsCheckBox = true;
                this.VideoSettingsCheckBox.IsChecked = new bool?(true);
            }
            else
            {
                this.VideoSettingsCheckBox.IsChecked = new bool?(false);
            }
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 16u) != 0u)
            {
                if (this.PowerSettingsCheckBox.IsVisible)
                {
                    this.ShowPowerSettingsCheckBox = true;
                    this.PowerSettingsCheckBox.IsChecked = new bool?(true);
                }
            }
            else
            {
                this.PowerSettingsCheckBox.IsChecked = new bool?(false);
            }
            if ((this._selectedProfileData.Settings.ValidFeatureMask & 64u) != 0u)
            {
                this.ShowOptionsSettingsCheckBox = true;
                this.OptionsSettingsCheckBox.IsChecked = new bool?(true);
                return;
            }
            this.OptionsSettingsCheckBox.IsChecked = new bool?(false);
        }

        // Function:    ProfilePageSizeChanged
        // Inputs:      Standard params
        // Outputs:     None
        // Purpose:     To handle the resizing of the page corresponding to profiles page.
        // Notes:       
        private void ProfilePageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The grid is sized to the page before the rotation layout is reapplied.
            contentGrid.Height = e.NewSize.Height;
            contentGrid.Width = e.NewSize.Width;
            RotationChanged(MainWindow.IsLandscape);
        }

        // Function:    UpdateSaveButton
        // Inputs:      Standard Event Handler params
        // Outputs:     None
        // Purpose:     To update the save button based on change in trigger.
        // Notes:       Called if a profile content value changes in the UI.
        private void UpdateSaveButton(object sender, RoutedEventArgs e)
        {
            // Save is turned on only when nothing is waiting to be applied. While Apply is on,
            // Save is left as it is.
            if (!this.ApplyButton.IsEnabled)
            {
                this.UpdateButton(this.OptionsMainPage.saveButton, true);
            }
        }

        // Function:    Browse
        // Inputs:      string filter - Filter to filter the required file types to browse (in this source .gfxpack)
        // Outputs:     string - PAth of the file selected.
        // Purpose:     To provision UI file browsing.
        // Notes:       
        private string Browse(string filter)
        {
            // Returns an empty string when the dialog is cancelled.
            string fileName = string.Empty;
            using (System.Windows.Forms.OpenFileDialog fileBrowser = new System.Windows.Forms.OpenFileDialog())
            {
                fileBrowser.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                fileBrowser.Filter = filter;
                fileBrowser.FilterIndex = 1;
                fileBrowser.RestoreDirectory = false;
                fileBrowser.AddExtension = true;
                // The file is also opened once before its name is accepted.
                if (System.Windows.Forms.DialogResult.OK == fileBrowser.ShowDialog() && fileBrowser.OpenFile() != null)
                {
                    fileName = fileBrowser.FileName;
                }
            }
            return fileName;
        }
        public void EnableDisableExportButton()
        {
            ObservableCollection<string> allUserCreatedProfiles = new ObservableCollection<string>();
            DataHandler.Profiles.GetProfileNames(ref allUserCreatedProfiles);
            // The remaining list still contains the presets, so Export is enabled only when it has
            // more entries than PresetProfiles. With, say, three presets and four names left, one
            // user profile exists and Export turns on.
            allUserCreatedProfiles.Remove(ProfileUtils.CurrentSettingsName);

            
            if(allUserCreatedProfiles.Count > ProfileUtils.PresetProfiles.Count)
            {
                // This page's export button and the shared bar's export button are always set to
                // the same state.
                ExportBtn.IsEnabled = true;
                OptionsMainPage.ExportBtn.IsEnabled = true;
            }
            else
            {
                ExportBtn.IsEnabled = false;
                OptionsMainPage.ExportBtn.IsEnabled = false;
            }
        }

        // Limits
        //
        public static int MAX_HOUR = 24;
        public static int MIN_DURATION = 15;
        public static int MAX_MINUTES = 60;
        /// <summary>
        /// Cap on application triggers summed over all profiles; HandleImportProfile checks it
        /// before importing.
        /// </summary>
        public static int MAX_APPS_IN_PROFILES = 20;
    }
}
