using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using MetroIntelGenericUIFramework.Common;
using System.Collections.ObjectModel;
using igfxDHNLib;
using igfxLHMLib;

namespace GfxUI
{
    internal class ProfileUtils
    {
        private const int MAX_CUI_PROFILE_NAME_LENGTH = 32;
        private const uint GENERIC_lANGUAGE_IDENTIFIER = 1033;

        // Exported profiles settings
        public static string ExportedProfileFilter = "(*.igp)|*.igp";
        public static string ExportedFileExtension = ".igp";
        public static ObservableCollection<string> PresetProfiles = new ObservableCollection<string>();
        public static string CurrentSettingsName = Utils.LoadResource("ProfileComboDefault");
        public static int MaximumNumOfProfiles = 50;

        /// <summary>
        /// Appends each call, so calling it twice duplicates the entries.
        /// </summary>
        public static void InitializePresetProfileNames()
        {
            for (int i = 0; i < Utils.PRESET_PROFILES.Length; i++)
            {
                PresetProfiles.Add(Utils.LoadResource(Utils.PRESET_PROFILES[i]));
            }
        }

        /// <summary>
        /// Check if a given profile name is Current Settings profile.
        /// </summary>
        public static bool IsCurrentSettings(string strProfileName)
        {
            bool bIsCurrentSettings = false;
            // Matches both the localized and the English Current Settings name, ignoring case, so
            // neither can be used as a profile name.
            bIsCurrentSettings = (string.Equals(strProfileName, Utils.LoadResource("ProfileComboDefault"), StringComparison.CurrentCultureIgnoreCase) || string.Equals(strProfileName, Utils.LoadENUResource("ProfileComboDefault"), StringComparison.CurrentCultureIgnoreCase));
            return bIsCurrentSettings;
        }

        /// <summary>
        /// Check if a given profile name is the English name of one of the preset profiles.
        /// </summary>
        public static bool IsENUPresetProfile(string strProfileName)
        {
            bool isPreset = false;

            for (int i = 0; i < Utils.PRESET_PROFILES.Length; i++)
            {
                if (String.Compare(strProfileName, Utils.LoadENUResource(Utils.PRESET_PROFILES[i]), true) == 0)
                {
                    isPreset = true;
                    break;
                }
            }

            return isPreset;
        }

        /// <summary>
        /// Check if a given profile name is not one of the preset profiles
        /// </summary>
        public static bool IsUserProfile(string strProfileName)
        {
            bool bUserProfile = true;

            foreach (string profile in PresetProfiles)
            {
                // Compared ignoring case against the localized preset names, which are filled by
                // InitializePresetProfileNames; before that call every name counts as a user
                // profile.
                if (String.Compare(strProfileName, profile, true) == 0)
                {
                    bUserProfile = false;
                    break;
                }
            }

            return bUserProfile;
        }

        /// <summary>
        /// Check if a given profile name is one of the preset profiles
        /// </summary>
        public static bool IsPresetProfile(string strProfileName)
        {
            return (!IsUserProfile(strProfileName));
        }

        /// <summary>
        /// Check if a given profile name is longer than the maximum allowed length of 32.
        /// </summary>
        private static bool IsProfileLengthInvalid(string profileName)
        {
            bool retVal = false;

            // Names of exactly 32 characters are allowed. A null name throws
            // NullReferenceException.
            if (MAX_CUI_PROFILE_NAME_LENGTH < profileName.Length)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Launches the Profile Naming Dialog to let the user enter the new Profile name, if its a new profile.
        /// </summary>
        private static string LaunchProfileNameDialog()
        {
            OpenOSKIfSupported();
            string strNewProfileName = string.Empty;
            ProfileNameDialog profileNameDlg = new ProfileNameDialog(MainWindow.myP, false);

            // ShowDialog returns bool?, so only an explicit true counts; a closed or cancelled
            // dialog yields an empty name.
            if (true == profileNameDlg.ShowDialog())
            {
                strNewProfileName = profileNameDlg.ProfileName;
            }

            return strNewProfileName;
        }

        /// <summary>
        /// Launches the Profile Renaming Dialog to let the user enter the new Profile name, if it requests to rename an existing one.
        /// </summary>
        /// <param name="oldProfileName"></param>
        private static string LaunchProfileRenameDialog(string oldProfileName)
        {
            OpenOSKIfSupported();
            string strNewProfileName = string.Empty;
            ProfileNameDialog profileNameDlg = new ProfileNameDialog(MainWindow.myP, true);
            profileNameDlg.ProfileName = oldProfileName;

            if (true == profileNameDlg.ShowDialog())
            {
                // The edited name comes from NewProfileName; ProfileName keeps the old name given
                // above.
                strNewProfileName = profileNameDlg.NewProfileName;
            }

            return strNewProfileName;
        }

        /// <summary>
        /// Displays the Message box with an OK button.
        /// </summary>
        public static GfxMessageBoxResult DisplayProfileMessageBox_OK(FrameworkElement fwElement, string szDisplayMessage)
        {
            GfxMessageBoxResult retVal = GfxMessageBoxControl.ShowDialogMe(fwElement, System.Windows.WindowStartupLocation.CenterOwner, szDisplayMessage, DataHandler.Settings.GetAppName(),
                                                        GfxMessageBoxImage.Exclamation, GfxMessageBoxButton.OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") }, false, 0, string.Empty);
            return retVal;
        }

        /// <summary>
        /// Displays the MessageBox with Yes and No buttons.
        /// </summary>
        public static GfxMessageBoxResult DisplayProfileMessageBox_YesNo(FrameworkElement fwElement, string szDisplayMessage)
        {
            GfxMessageBoxResult retVal = GfxMessageBoxControl.ShowDialogMe(fwElement, System.Windows.WindowStartupLocation.CenterOwner, szDisplayMessage, DataHandler.Settings.GetAppName(),
                                                         GfxMessageBoxImage.Exclamation, GfxMessageBoxButton.YESNO, new System.Collections.Generic.List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, string.Empty);
            return retVal;
        }

        /// <summary>
        /// Displays the message box with OK and Cancel buttons.
        /// </summary>
        public static GfxMessageBoxResult DisplayProfileMessageBox_OKCancel(FrameworkElement fwElement, string szDisplayMessage)
        {
            GfxMessageBoxResult retVal = GfxMessageBoxControl.ShowDialogMe(fwElement, System.Windows.WindowStartupLocation.CenterOwner, szDisplayMessage, DataHandler.Settings.GetAppName(),
                                                        GfxMessageBoxImage.Exclamation, GfxMessageBoxButton.OKCANCEL, new System.Collections.Generic.List<string> { Utils.LoadResource("OK"), Utils.LoadResource("Cancel") }, false, 0, string.Empty);
            return retVal;
        }

        /// <summary>
        /// Checks if the given profile exists in given list of existing profiles.
        /// </summary>
        private static bool IsExistingProfile(string strProfileName, ObservableCollection<string> strProfileNames)
        {
            bool retVal = false;

            foreach (string strExistingProfileName in strProfileNames)
            {
                // Exact, case-sensitive match.
                if (strProfileName.Equals(strExistingProfileName))
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks if the given app is a windows store app
        /// </summary>
        public static bool IsWindowStoreApp(string path)
        {
            bool isApp = false;

            // Anything not ending in ".exe", in any case, counts as a store app, and so does
            // wwahost.exe.
            if (path.ToLower().EndsWith("wwahost.exe") || !path.ToLower().EndsWith(".exe"))
            {
                isApp = true;
            }

            return isApp;
        }

        /// <summary>
        /// Returns the application description from its path
        /// </summary>
        public static string FileDescriptionFromAppPath(string appPath)
        {
            string fileDescription = string.Empty;
            //checks if it is a windows store app
            if (IsWindowStoreApp(appPath))
            {
                // Splits on every dot and joins the first two parts, so "a.b.c" becomes "a b". A
                // path without a dot throws IndexOutOfRangeException.
                string[] tokenizer = Regex.Split(appPath, @"[.]");
                fileDescription = tokenizer[0] + " " + tokenizer[1];
            }
            else
            {
                // A missing desktop executable gives an empty description.
                if (File.Exists(appPath))
                {
                    //gets the FileDescription property which is equivalent to the displayname in programs and features
                    System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(appPath);
                    if (myFileVersionInfo.FileDescription != null && string.Empty != myFileVersionInfo.FileDescription)
                    {
                        fileDescription = myFileVersionInfo.FileDescription;
                    }
                    else
                    {
                        fileDescription = System.IO.Path.GetFileNameWithoutExtension(appPath);
                    }
                }
            }
            return fileDescription;
        }

        /// <summary>
        /// Checks if new profile name is the same as the existing one, but with the different case. EG: default, Default.
        /// </summary>
        private static bool IsProfileNameCaseInverted(string strOldName, string strNewName)
        {
            bool retVal = false;

            if (String.Compare(strOldName, strNewName, true) == 0)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Checks for given profile if it matches, ignoring case, a profile already existing in the given list of profiles.
        /// </summary>
        private static bool IsProfileNameCaseInverted(string strProfileName, ObservableCollection<string> strProfileNames)
        {
            bool isCaseInverted = false;

            if (strProfileNames != null)
            {
                foreach (string existingProfileName in strProfileNames)
                {
                    isCaseInverted = IsProfileNameCaseInverted(strProfileName, existingProfileName);
                    if (isCaseInverted)
                    {
                        break;
                    }
                }
            }

            return isCaseInverted;
        }

        /// <summary>
        /// Like the overload above, but also returns the stored spelling of the first match.
        /// actualProfileName is left untouched when there is no match.
        /// </summary>
        public static bool IsProfileNameCaseInverted(string strProfileName, ObservableCollection<string> strProfileNames, ref string actualProfileName)
        {
            bool isCaseInverted = false;

            if (strProfileNames != null)
            {
                foreach (string existingProfileName in strProfileNames)
                {
                    isCaseInverted = IsProfileNameCaseInverted(strProfileName, existingProfileName);
                    if (isCaseInverted)
                    {
                        actualProfileName = existingProfileName;
                        break;
                    }
                }
            }

            return isCaseInverted;
        }

        /// <summary>
        /// Check if a given profile name is invalid
        /// </summary>
        private static bool IsProfileNameInvalid(string strProfileName, ObservableCollection<string> mProfileNames)
        {
            bool bisInvalid = false;

            if (IsCurrentSettings(strProfileName) || IsProfileLengthInvalid(strProfileName))
            {
                bisInvalid = true;
            }

            return bisInvalid;
        }

        /// <summary>
        /// Validates the new profile name input from the Profile Name dialog.
        /// </summary>
        private static bool ValidateProfile(string strProfileName, string strSelectedProfileName, ObservableCollection<string> mProfileNames, ref string strErrorMsg, bool bRename)
        {
            bool bSuccess = false;

            uint language_identifier = 0;
            // Only language_identifier is used from this call; the returned value is not checked.
            uint loaded = IgfxLHM.CUIString.get_LanguageLoaded(ref language_identifier);
            // 0x409 == English (United States)
            // If profile name is invalid
            if (IsProfileNameInvalid(strProfileName, mProfileNames))
            {
                strErrorMsg = Utils.LoadResource("ProfilesErrorInvalidData") + Utils.LoadResource("ProfileNameEnterAgain");
            }
            // If valid profile but its a reserved profile
            else if ((IsPresetProfile(strProfileName)) || ((language_identifier != GENERIC_lANGUAGE_IDENTIFIER) && (IsENUPresetProfile(strProfileName))))
            {
                strErrorMsg = Utils.LoadResource("ProfilesErrorInvalidOperation") + Utils.LoadResource("ProfileNameEnterAgain");
            }
            // If a valid profile that is not a predefined profile, but its case inverted name
            else if (IsProfileNameCaseInverted(strProfileName, mProfileNames))
            {
                // A name that matches the selected profile exactly, while creating, is an
                // overwrite of that profile and needs no confirmation. The same name in a
                // different case falls to the Overwrite? prompt below.
                if (!bRename && strProfileName.Equals(strSelectedProfileName))
                {
                    strErrorMsg = "Overwrite without message";
                    bSuccess = true;
                }
                else if (bRename) //prompts for new profile name if name case is shifted while renaming
                {
                    strErrorMsg = Utils.LoadResource("ProfilesErrorAlreadyExists") + Utils.LoadResource("ProfileNameEnterAgain");
                }
                else
                {
                    strErrorMsg = Utils.LoadResource("ProfilesErrorAlreadyExists") + Utils.LoadResource("Overwrite?");
                    bSuccess = true;
                }
            }
            // If a valid profile ...
            else
            {
                if (!bRename)
                    strErrorMsg = "Create New Profile";
                else
                    strErrorMsg = "Overwrite without message";
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns the validation status after processing, after returning from Profile Name dialog.
        /// </summary>
        private static bool ReturnStatusAfterValidation(bool bCheck, FrameworkElement fwElement, ref string strErrorMsg)
        {
            bool bProceedOrNot = false;

            if (bCheck)
            {
                // These two strings are markers set by ValidateProfile rather than text for the
                // user, so a match skips the Yes/No box and the save goes ahead silently. Changing
                // either literal in one place only would route it into a message box.
                if (strErrorMsg.Equals("Create New Profile") || strErrorMsg.Equals("Overwrite without message")) // Use this to break the message box confirmations
                    bProceedOrNot = true;
                else
                {
                    GfxMessageBoxResult msgBoxResult = DisplayProfileMessageBox_YesNo(fwElement, strErrorMsg);
                    if (GfxMessageBoxResult.YES == msgBoxResult)
                    {
                        bProceedOrNot = true;
                    }
                }
            }
            else
            {
                // On an invalid name, OK returns false with the error message kept, so Save asks
                // for a name again; Cancel swaps in the "Cancel Dialog" marker, which ends the
                // retry loop.
                GfxMessageBoxResult msgBoxResult = DisplayProfileMessageBox_OKCancel(fwElement, strErrorMsg);
                if (GfxMessageBoxResult.OK == msgBoxResult)
                {
                    bProceedOrNot = false;
                }
                else
                {
                    //select previously selected profile
                    strErrorMsg = "Cancel Dialog";
                }
            }

            return bProceedOrNot;
        }

        /// <summary>
        /// Launches the Profile Name dialog, validates the profile name under certain conditions, sets new profileName and returns the status.
        /// </summary>
        public static bool ValidateAndCreateNewProfile(string strSelectedProfileName, ObservableCollection<string> mProfileNames, FrameworkElement fwElement, ref string strProfileName, ref string strErrorMsg)
        {
            bool bProceedWithSave = false;

            // A new name is asked for only when the selection is Current Settings or a preset. A
            // selected user profile is saved over under its own name.
            if (IsCurrentSettings(strSelectedProfileName) || IsPresetProfile(strSelectedProfileName))
            {
                strProfileName = LaunchProfileNameDialog();
            }
            else
            {
                strProfileName = strSelectedProfileName;
            }

            // An empty name means the dialog was closed without OK.
            if (string.Empty != strProfileName)
            {
                bool bCheck = ValidateProfile(strProfileName, strSelectedProfileName, mProfileNames, ref strErrorMsg, false);
                bProceedWithSave = ReturnStatusAfterValidation(bCheck, fwElement, ref strErrorMsg);
            }
            else
            {
                //select previously selected profile
                strErrorMsg = "Cancel Dialog";
                bProceedWithSave = false;
            }

            return bProceedWithSave;
        }

        /// <summary>
        /// Launches the Profile Rename dialog for the selected profile, validates the new name and returns the status.
        /// </summary>
        public static bool ValidateAndRenameProfile(string strSelectedProfileName, ObservableCollection<string> mProfileNames, FrameworkElement fwElement, ref string strProfileName, ref string strErrorMsg)
        {
            bool bProceedWithSave = false;

            strProfileName = LaunchProfileRenameDialog(strSelectedProfileName);
           
            if (string.Empty != strProfileName)
            {
                bool bCheck = ValidateProfile(strProfileName, strSelectedProfileName, mProfileNames, ref strErrorMsg, true);
                bProceedWithSave = ReturnStatusAfterValidation(bCheck, fwElement, ref strErrorMsg);
            }
            else
            {
                strErrorMsg = "Cancel Dialog";
            }

            return bProceedWithSave;
        }

        /// <summary>
        /// Opens On Screen Keyboard if the configuration allows and current OS supports it
        /// </summary>
        public static void OpenOSKIfSupported()
        {
            Preferences preferences = new Preferences();
            preferences.GetPreferences();
            // The virtual keyboard opens only when the preference is set and the OS is Windows 8
            // or later.
            if (Convert.ToBoolean(preferences.PrefInfo.bShowVirtualKeyBorad) && preferences.IsOsWin8AndAbove())
            {
                Utils.OpenVirtualKeyBoard();
            }
        }

        /// <summary>
        /// Performs all operations to Save a profile.
        /// </summary>
        public static string Save(ref ComboBox comboBoxSelectProfile, ref igfxDHNLib._CUI_PROFILE_DATA profileData, FrameworkElement fwElement, uint profileSubsetMask, bool selectNewProfileAfterSave = true, bool getPresetProfilesAfterSave = false)
        {
            string strRetProfileName = string.Empty;

            if (comboBoxSelectProfile.SelectedItem != null)
            {
                // The count includes every combo item, so with 50 as the limit a save is refused
                // only once 51 or more entries are listed.
                if (comboBoxSelectProfile.Items.Count > MaximumNumOfProfiles)
                {
                    GfxMessageBoxResult msgBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(fwElement, Utils.LoadResource("MaximumProfileCountReached"));
                    strRetProfileName = CurrentSettingsName;
                }
                else
                {
                    try
                    {
                        string strErrorMsg = string.Empty;
                        ObservableCollection<string> mProfileNames = new ObservableCollection<string>();
                        mProfileNames = GetProfileNamesFromProfileCombo(ref comboBoxSelectProfile);

                        if (ValidateAndCreateNewProfile(comboBoxSelectProfile.SelectedItem.ToString(), mProfileNames, fwElement, ref strRetProfileName, ref strErrorMsg))
                        {
                            // Condition to change case of profiles, i.e. from 'a' to 'A'.
                            string actualProfileName = string.Empty;
                            // The save must use the stored spelling of a name that differs only in
                            // case, such as "game" for an existing "Game". Otherwise a second
                            // profile would be written. The stored settings are reloaded under
                            // that spelling before the mask below is applied.
                            if (IsProfileNameCaseInverted(strRetProfileName, mProfileNames, ref actualProfileName))
                            {
                                strRetProfileName = actualProfileName;
                                DataHandler.Profiles.GetProfileSettings(strRetProfileName, ref profileData.Settings);
                            }
                            // Add the AvailableMask information back to the profileData.Settings.
                            profileData.Settings.AvailableFeatureMask = profileSubsetMask;
                            // Save the Profile.
                            if (!DataHandler.Profiles.SetProfileData(strRetProfileName, ref profileData, DataHandler.Profiles.PROFILE_WRITE_TYPE.OVERWRITE_PROFILE))
                            {
                                GfxMessageBoxResult msgBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(fwElement, Utils.LoadResource("UnableToSaveProfile"));
                                strRetProfileName = CurrentSettingsName;
                            }

                            if (selectNewProfileAfterSave)
                            {
                                // Update the ComboBox
                                InitializeProfileCombobox(ref comboBoxSelectProfile, getPresetProfilesAfterSave);
                                // Select the current profile.
                                comboBoxSelectProfile.SelectedItem = strRetProfileName;
                            }
                        }
                        else
                        {
                            strRetProfileName = string.Empty;

                            // To break recursion loop
                            if (!strErrorMsg.Equals("Cancel Dialog"))
                            {
                                strRetProfileName = Save(ref comboBoxSelectProfile, ref profileData, fwElement, profileSubsetMask, selectNewProfileAfterSave, getPresetProfilesAfterSave);
                            }
                        }
                    }
                    catch
                    {
                        strRetProfileName = CurrentSettingsName;
                    }
                }
            }

            return strRetProfileName;
        }

        /// <summary>
        /// Checks if a given profile already exists in the databse of profiles.
        /// </summary>
        private static bool IsProfileExists(string strNewProfileName)
        {
            bool retVal = false;

            if (!IsCurrentSettings(strNewProfileName))
            {
                ObservableCollection<string> existingProfiles = new ObservableCollection<string>();
                // GetProfileNames fills a fresh list here; the match is case-sensitive, so a name
                // differing only in case counts as absent.
                DataHandler.Profiles.GetProfileNames(ref existingProfiles);
                if (existingProfiles.Contains(strNewProfileName))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Initializes Profile comobobox, parameter send "true" also gets presets profiles as well.
        /// </summary>
        public static void InitializeProfileCombobox(ref ComboBox comboBox, bool getPresetProfiles = false)
        {
            comboBox.Items.Clear();

            ObservableCollection<string> profileNames = new ObservableCollection<string>();

            DataHandler.Profiles.GetProfileNames(ref profileNames);

            // The combo is cleared first, so an empty store leaves it empty.
            if (profileNames.Count < 1)
                return;

            foreach (string strProfileName in profileNames)
            {
                // When presets are excluded, the three media colour presets are left out. The
                // comparison ignores case in the current culture.
                if (getPresetProfiles ||
                    (!strProfileName.Equals(Utils.LoadResource("MediaColorProfileBrightenMovie"), StringComparison.CurrentCultureIgnoreCase) &&
                     !strProfileName.Equals(Utils.LoadResource("MediaColorProfileDarkenMovie"), StringComparison.CurrentCultureIgnoreCase) &&
                    !strProfileName.Equals(Utils.LoadResource("MediaColorProfileVividColors"), StringComparison.CurrentCultureIgnoreCase)))
                {
                    comboBox.Items.Add(strProfileName);
                }
            }
        }

        /// <summary>
        /// gets the existing profile names from the profile combobox.
        /// </summary>
        private static ObservableCollection<string> GetProfileNamesFromProfileCombo(ref ComboBox comboBoxSelectProfile)
        {
            ObservableCollection<string> mProfileNames = new ObservableCollection<string>();
            for (int i = 0; i < comboBoxSelectProfile.Items.Count; i++)
            {
                mProfileNames.Add(comboBoxSelectProfile.Items.GetItemAt(i).ToString());
            }
            return mProfileNames;
        }

        public static bool IsFeatureDataPresentInProfile(ref igfxDHNLib._CUI_PROFILE_DATA profileData, uint profileFeatureMask)
        {
            // True if any bit of the given mask holds valid data, not all of them.
            bool retVal = ((profileData.Settings.ValidFeatureMask & profileFeatureMask) != 0);
            return retVal;
        }

        public static void ResetComboBoxSelectionToCurrentSettings(ref ComboBox comboBox)
        {
            // Clearing the index first makes the following assignment take effect even if that
            // item is already selected; it selects nothing if the name is not in the list.
            comboBox.SelectedIndex = -1;
            comboBox.SelectedItem = Utils.LoadResource("ProfileComboDefault");
        }

        /// <summary>
        /// Checks if Available and Valid Feature Masks match, and if it doesn't, whether its worth proceeding with an approximated profile.
        /// </summary>
        public static bool CanProceedWithApproximatedData(ref igfxDHNLib._CUI_PROFILE_SETTINGS profileSettings, uint featureChkMask, FrameworkElement frameworkElement)
        {
            bool retVal = true;

            // An available mask of zero is treated as a file that is not in this panel's profile
            // format.
            if (0 != profileSettings.AvailableFeatureMask)
            {
                uint profileAvailableFeatures = profileSettings.AvailableFeatureMask & featureChkMask;
                uint profileValidFeatures = profileSettings.ValidFeatureMask & featureChkMask;
                uint profileApproximateFeatures = profileSettings.ApproximatedFeatureMask & featureChkMask;

                // Profiles with no available features in the checked mask, or with the power or
                // GOGLE trigger, are accepted without any further check.
                if ((0 == profileAvailableFeatures) || (_CUI_PROFILE_TRIGGER.CUI_PROFILE_TRIGGER_POWER == profileSettings.Trigger) || (_CUI_PROFILE_TRIGGER.CUI_PROFILE_TRIGGER_GOGLE == profileSettings.Trigger))  // Typically, the loaded profile only containts Display features, is a Display profile - and hence do not demand the more strict check to validate proceeding. 
                {
                    //Not an error
                    retVal = true;
                }
                // Check if there is Data present at all in the profile or not.
                else if (0 == profileValidFeatures)
                {
                    string strErrorMsg = Utils.LoadResource("ProfilesErrorInvalidProfile1");
                    GfxMessageBoxResult msgBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(frameworkElement, strErrorMsg);
                    retVal = false;
                }
                // It means that the Valid Feature Masks matches the user proceed request
                else if ((profileAvailableFeatures == profileValidFeatures) && (0 == profileApproximateFeatures))
                {
                    retVal = true;
                }
                else
                {
                    // Warn the user about loading an approximated settings profile.
                    string strErrorMsg = Utils.LoadResource("ProfilesErrorInvalidProfile1") + Utils.LoadResource("ProfileApproximateMessage2");
                    GfxMessageBoxResult msgBoxResult = ProfileUtils.DisplayProfileMessageBox_YesNo(frameworkElement, strErrorMsg);
                    if (GfxMessageBoxResult.YES == msgBoxResult)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }

            }
            else
            {
                // It is a non - igfx type profile, error message out - saying that its not a valid file format for CUI.
                string strErrorMsg = Utils.LoadResource("InvalidFileFormat");
                GfxMessageBoxResult msgBoxResult = ProfileUtils.DisplayProfileMessageBox_OK(frameworkElement, strErrorMsg);
                retVal = false;
            }

            return retVal;
        }
    }
}
