/*
 * Keeps the display-profile combo boxes on the display settings, multiple displays and collage
 * windows in step, saves the selected topology and color into a profile, and loads a chosen
 * profile back into the selected configuration and the UI. The mIgnoreProfileSelection and
 * mProfileLoad flags are raised around programmatic selection changes, so
 * displayProfileCombo_SelectionChanged does not treat them as a user pick and reload. Profiles
 * lacking topology or color data are filled in from the current-settings profile before use.
 * Static tables pair rotation and scaling values with localized labels.
 */
using igfxDHNLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Windows.ApplicationModel.Resources;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using GfxUI.DataHandler;
using MetroIntelGenericUIFramework.UserControls;
using Microsoft.Win32;

namespace GfxUI.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Member Variables
        public delegate void MenuItemSelectionDelegate();
        /// <summary>
        /// Orders strings by length first and only then by string.CompareTo, so digit strings
        /// without leading zeros sort numerically: "9" against "10" compares lengths 1 and 2 and
        /// puts "9" first. A null sorts before any non-null string, and two nulls are equal.
        /// </summary>
        public class AlphaNumnericComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x == null)
                {
                    if (y == null)
                    {
                        // If x is null and y is null, they're equal. 
                        return 0;
                    }

                    // If x is null and y is not null, y is greater
                    return -1;
                }
                else
                {
                    // If x is not null and y is null, x is greater.
                    if (y == null)
                    {
                        return 1;
                    }
                    else
                    {
                        // Sort number smaller
                        int returnVal = x.Length.CompareTo(y.Length);
                        if (returnVal != 0)
                        {
                            return returnVal;
                        }
                        return x.CompareTo(y);
                    }
                }
            }

            /// <summary>
            /// Wraps Int32.TryParse, so result is 0 whenever false is returned.
            /// </summary>
            public bool IsItNumber(String value, out int result)
            {
                return Int32.TryParse(value, out result);
            }
        }

        public static bool bIsMiracastSingleDisplay = false;
        public static bool settingsAppliedExternally = false;
        #endregion
        /// <summary>
        /// Each entry pairs a value with a label read from resources when the type is first
        /// initialized, so the labels follow the language current at that moment.
        /// </summary>
        public static Utils.CIntStringPair[] RotationStrings = new Utils.CIntStringPair[] {
    #region Properties
            new Utils.CIntStringPair(8u, Utils.LoadResource("ZeroRotation")),
            new Utils.CIntStringPair(1u, Utils.LoadResource("90Rotation")),
            new Utils.CIntStringPair(2u, Utils.LoadResource("180Rotation")),
            new Utils.CIntStringPair(4u, Utils.LoadResource("270Rotation"))};

        public static Utils.CIntStringPair[] ScalingStrings = new Utils.CIntStringPair[] {
            new Utils.CIntStringPair(64u, Utils.LoadResource("MaintainDisplayScaling")),
            new Utils.CIntStringPair(4u, Utils.LoadResource("MaintainAspectRatio")),
            new Utils.CIntStringPair(2u, Utils.LoadResource("FullScreenScaling")),
            new Utils.CIntStringPair(1u, Utils.LoadResource("CenterImage")),
            new Utils.CIntStringPair(8u, Utils.LoadResource("CustomizeAspectRatio")),
        };
        #endregion

        /// <summary>
        /// An empty name is ignored. Otherwise the name is first set on the combo of the visible
        /// window, checked in the order multiple displays, custom resolution, collage and then
        /// display settings, and is then copied to all three combos while mIgnoreProfileSelection
        /// is set. The flag is cleared afterwards, not restored to what the caller had.
        /// </summary>
        private void UpdateProfileComboSelectedItem(string strProfileName)
        {
            if ("" != strProfileName)
            {
                if (MultipleDisplaysWindowInstance.IsVisible == true)
                {
                    MultipleDisplaysWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
                    mIgnoreProfileSelection = true;
                    SelectProfileInAllCombos(strProfileName);
                    mIgnoreProfileSelection = false;
                }
                else if (customRes != null && customResInstance.IsVisible == true)
                {
                    mIgnoreProfileSelection = true;
                    SelectProfileInAllCombos(strProfileName);
                    mIgnoreProfileSelection = false;
                }
                else if (CollageSettingsWindowInstance.IsVisible == true)
                {
                    CollageSettingsWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
                    mIgnoreProfileSelection = true;
                    SelectProfileInAllCombos(strProfileName);
                    mIgnoreProfileSelection = false;
                }
                else
                {
                    DisplaySettingsWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
                    mIgnoreProfileSelection = true;
                    SelectProfileInAllCombos(strProfileName);
                    mIgnoreProfileSelection = false;
                }
            }
        }

        /// <summary>
        /// Assigning all three combos keeps them agreeing whichever window is shown next.
        /// </summary>
        private void SelectProfileInAllCombos(string strProfileName)
        {
            DisplaySettingsWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
            MultipleDisplaysWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
            CollageSettingsWindowInstance.comboBoxProfile.SelectedItem = strProfileName;
        }

        /// <summary>
        /// Reads the first visible combo in the order display settings, multiple displays, collage;
        /// returns an empty string when none is visible or the visible one has nothing selected.
        /// </summary>
        public string GetCurrentSelectedDisplayProfileName()
        {
            string value = string.Empty;
            if (DisplaySettingsWindowInstance.comboBoxProfile.IsVisible)
            {
                if (DisplaySettingsWindowInstance.comboBoxProfile.SelectedItem != null)
                {
                    value = DisplaySettingsWindowInstance.comboBoxProfile.SelectedItem.ToString();
                }
            }
            else if (MultipleDisplaysWindowInstance.comboBoxProfile.IsVisible)
            {
                if (MultipleDisplaysWindowInstance.comboBoxProfile.SelectedItem != null)
                {
                    value = MultipleDisplaysWindowInstance.comboBoxProfile.SelectedItem.ToString();
                }
            }
            else if (CollageSettingsWindowInstance.comboBoxProfile.IsVisible)
            {
                if (CollageSettingsWindowInstance.comboBoxProfile.SelectedItem != null)
                {
                    value = CollageSettingsWindowInstance.comboBoxProfile.SelectedItem.ToString();
                }
            }
            return value;
        }


        /// <summary>
        /// The new ComboBox is only a placeholder: GetVisibleProfileCombo replaces it when a
        /// window's combo is visible and otherwise leaves it, so Save then receives a combo that is
        /// not on screen. The profile is built from the selected topology and the color controls,
        /// then saved with the topology and color feature mask.
        /// </summary>
        public void SaveDisplayProfile_Clicked()
        {
            ComboBox profileCombobox = new ComboBox();
            GetVisibleProfileCombo(ref profileCombobox);
            if (null == profileCombobox)
            {
                return;
            }
            _CUI_PROFILE_DATA profile = new _CUI_PROFILE_DATA();
            UpdateDisplayInfoToProfile(ref profile);
            string strProfileName = ProfileUtils.Save(ref profileCombobox, ref profile, this, DisplayFeaturesMask(), true, false);
            // An empty name from Save means nothing was saved, so the combos are left alone.
            if ("" != strProfileName)
            {
                // The combo lists are refreshed before selecting, so a newly created profile name
                // is present when it is selected.
                UpdateDisplayProfilesCombo();
                mIgnoreProfileSelection = true;
                UpdateProfileComboSelectedItem(strProfileName);
                mIgnoreProfileSelection = false;
                DisableSaveButton(strProfileName);
            }
        }
        /// <summary>
        /// When no window's combo is visible the reference is left as passed in.
        /// </summary>
        private void GetVisibleProfileCombo(ref ComboBox profileCombobox)
        {
            if (DisplaySettingsWindowInstance.comboBoxProfile.IsVisible)
            {
                profileCombobox = DisplaySettingsWindowInstance.comboBoxProfile;
            }
            else if (MultipleDisplaysWindowInstance.comboBoxProfile.IsVisible)
            {
                profileCombobox = MultipleDisplaysWindowInstance.comboBoxProfile;
            }
            else if (CollageSettingsWindowInstance.comboBoxProfile.IsVisible)
            {
                profileCombobox = CollageSettingsWindowInstance.comboBoxProfile;
            }
        }

        /// <summary>
        /// Only user profiles disable the button; the current-settings and preset entries leave it
        /// as it is.
        /// </summary>
        private void DisableSaveButton(string profileName)
        {
            if (!ProfileUtils.IsCurrentSettings(profileName) && !ProfileUtils.IsPresetProfile(profileName))
            {
                saveButton.IsEnabled = false;
            }
        }

        private UInt32 DisplayFeaturesMask()
        {
            // The mask is the sum of the two feature bit IDs; the selection handler builds the
            // same value inline.
            UInt32 mask = Convert.ToUInt32((UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY + (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_COLOR);
            return mask;
        }

        public void displayProfileCombo_SelectionChanged(object sender, RoutedEventArgs e)
        {
            string strProfileName = GetCurrentSelectedDisplayProfileName();
            // Selection changes made while a profile is loading or being synced across combos, or
            // with no name, are skipped.
            if (!mProfileLoad && !mIgnoreProfileSelection && (string.Empty != strProfileName))
            {
                _CUI_PROFILE_DATA profileData = new _CUI_PROFILE_DATA();
                GetProfileData(strProfileName, ref profileData);
                UInt32 featuresMask = Convert.ToUInt32((UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY + (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_COLOR);
                if (!ProfileUtils.IsCurrentSettings(strProfileName) && !ProfileUtils.IsPresetProfile(strProfileName))
                {
                    // For a user profile the user is asked, through ProfileUtils, whether to
                    // continue with approximated data; declining moves the combos back to the
                    // current-settings entry and loads nothing.
                    if (!ProfileUtils.CanProceedWithApproximatedData(ref profileData.Settings, featuresMask, this))
                    {
                        UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
                        return;
                    }
                }
                if (ProfileUtils.IsCurrentSettings(strProfileName) || ProfileUtils.IsPresetProfile(strProfileName))
                {
                    // Current-settings and preset entries are applied to the UI only after the
                    // first update has run.
                    if (!mFirstUpdate)
                    {
                        UpdateSystemProfileDataToUIElements(ref profileData);
                    }
                }
                else
                {
                    UpdateUserProfileDataToUIElements(ref profileData, strProfileName);
                }
                // mProfileLoad stays set while the name is pushed into every combo, so the
                // resulting selection events return at the first check instead of loading the
                // profile a second time.
                mProfileLoad = true;
                UpdateProfileComboSelectedItem(strProfileName);
                mProfileLoad = false;
                // By default set the pinned display index to 0x7, so the first rotation of display will retain the pin value
                // from previous rotation settings
                _selectedConfig.systemTopology.pinnedDisplayIndexMask = 0x7;
            }
        }


        private static void GetProfileData(string strProfileName, ref _CUI_PROFILE_DATA profileData)
        {
            //We need to get both color and topolgy info even if present in user profile.
            //If not present in selected profile(including the invalid case),
            //we will read from cached user settings and show in the UI that this can't be modified.
            DataHandler.Profiles.GetProfileData(strProfileName, ref profileData);
            // These two checks decide which parts are copied from the current-settings profile;
            // the current-settings profile itself is never patched, since it is the source.
            bool topologyPresentInProfile = ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY);
            bool colorPresentInProfile = ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_COLOR);
            if (!ProfileUtils.IsCurrentSettings(strProfileName) && (!topologyPresentInProfile || !colorPresentInProfile))
            {
                _CUI_PROFILE_DATA currentSettings = new _CUI_PROFILE_DATA();
                DataHandler.Profiles.GetProfileData(ProfileUtils.CurrentSettingsName, ref currentSettings);
                if (!topologyPresentInProfile)
                {
                    Utils.CloneTopology(currentSettings.DisplayInfo.Topology, ref profileData.DisplayInfo.Topology);
                }
                if (!colorPresentInProfile)
                {
                    // Color data is copied entry by entry for a fixed three entries, the same
                    // count GetColorInfoForDevice searches.
                    for (UInt32 i = 0; i < 3u; i++)
                    {
                        profileData.DisplayInfo.ColorInfo[i] = currentSettings.DisplayInfo.ColorInfo[i];
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the three color entries for the first with a matching device ID;
        /// colorInfo is left untouched and false returned when none matches.
        /// </summary>
        private static bool GetColorInfoForDevice(_CUI_PROFILE_DATA currrentSettings, ref _CUI_COLOR_INFO colorInfo, UInt32 deviceID)
        {
            for (int i = 0; i < 3; i++)
            {
                if (currrentSettings.DisplayInfo.ColorInfo[i].ulDeviceID == deviceID)
                {
                    colorInfo = currrentSettings.DisplayInfo.ColorInfo[i];
                    return true;
                }
            }
            return false;
        }

        public void OnDisplayProfilesApply()
        {
            // Apply, restore defaults and cancel all return every combo to the current-settings
            // entry.
            UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
        }

        public void OnDisplayProfilesRestoreDefaults()
        {
            UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
        }

        public void OnDisplayProfilesCancel()
        {
            UpdateProfileComboSelectedItem(ProfileUtils.CurrentSettingsName);
        }

        /// <summary>
        /// True only when the profile topology matches the current configuration topology and the
        /// backup color equals the current color; the color check is skipped when the topology
        /// differs.
        /// </summary>
        private bool IsProfileDataEqualToCurrentValues(ref _CUI_DISPLAY_PROFILE_INFO dispProfile)
        {
            bool currentSettingsProfile = false;
            if (Utils.CompareTopology(dispProfile.Topology, _currentConfig.systemTopology, true, false))
            {
                currentSettingsProfile = IsBackupColorAndCurrentColorSame();
            }
            return currentSettingsProfile;
        }

        private static bool IsBackupColorAndCurrentColorSame()
        {
            bool isColorInfoSame = false;
            try
            {
                // The data handler reports 1 for equal; any exception while reading it is treated
                // as not equal.
                isColorInfoSame = (IgfxDH.DataHandler.IsBackupColorSameAsCurrentColor == 1) ? true : false;
            }
            catch (System.Exception)
            {
            }
            return isColorInfoSame;
        }

        private bool UpdateUserProfileDataToUIElements(ref _CUI_PROFILE_DATA profileData, string strProfileName)
        {
            bool retVal = true;
            // mIgnoreDisplaySwitching is likewise raised around ResetMode, so the mode reset
            // caused by loading the profile is not handled as a user display switch.
            mIgnoreSaveButtonUpdate = true; // We do not want changing the values to enable/disable the save button
            // The profile topology replaces the selected topology before ResetMode(true) rebuilds
            // the mode controls from it, and the color controls are then loaded from the profile.
            Utils.CloneTopology(profileData.DisplayInfo.Topology, ref _selectedConfig.systemTopology);

            mIgnoreDisplaySwitching = true;
            ResetMode(true);
            mIgnoreDisplaySwitching = false;
            DisplaySettingsWindowInstance.DisplayColorControlInstance.UpdateColorControlsWithProfileData(profileData.DisplayInfo.ColorInfo);

            // Compared only after the UI is rebuilt; a difference enables apply, cancel and save,
            // a match disables them. The method returns true on every path.
            bool isSettingsSame = IsProfileDataEqualToCurrentValues(ref profileData.DisplayInfo);
            mIgnoreSaveButtonUpdate = false;
            if (false == isSettingsSame)
            {
                UpdateApplyCancelSaveButtons(true);
            }
            else
            {
                UpdateApplyCancelSaveButtons(false);
            }
            return retVal;
        }

        private static void DisableSaveBtnIfAllFeaturesArePresentInProfile(ref _CUI_PROFILE_DATA profileData)
        {
            // Save is disabled only when the profile holds both topology and color data; with
            // either missing it stays as it is.
            bool topologyPresentInProfile = ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_TOPOLOGY);
            bool colorPresentInProfile = ProfileUtils.IsFeatureDataPresentInProfile(ref profileData, (UInt32)_CUI_PROFILE_FEATURE_BIT_ID.DISPLAY_COLOR);
            if (topologyPresentInProfile && colorPresentInProfile)
            {
                UpdateButton(saveButton, false);
            }
        }

        /// <summary>
        /// Used by the save path: the topology comes from the selected configuration, not the
        /// current one, and the color data comes from the color controls.
        /// </summary>
        public void UpdateDisplayInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            profileData.DisplayInfo.Topology = _selectedConfig.systemTopology;
            DisplaySettingsWindowInstance.DisplayColorControlInstance.UpdateColorInfoToProfile(ref profileData);
        }

        private void SetBezelValuesFromCurrentConfig()
        {
            // Bezel values are pushed only in collage mode, and before the selected configuration
            // is overwritten from the current one.
            if (Utils.IsCollageMode(_currentConfig.systemTopology.dwOpMode))
            {
                IgfxDH.DataHandler.set_bezelValues(ref _currentConfig, 0);
            }
        }

        private void UpdateSystemProfileDataToUIElements(ref _CUI_PROFILE_DATA profileData)
        {
            mIgnoreSaveButtonUpdate = true; // We do not want changing the values to enable/disable the save button
            // Must be read before CloneConfig, which makes the selected collage setting equal the
            // current one.
            bool differentCollageMode = _currentConfig.systemTopology.collageConfig.dwEnableCollageMode != _selectedConfig.systemTopology.collageConfig.dwEnableCollageMode;
            SetBezelValuesFromCurrentConfig();
            // For current-settings and preset entries the selected configuration is taken from the
            // current configuration, so the profile's topology is not applied; only its color data
            // reaches the controls.
            Utils.CloneConfig(_currentConfig, ref _selectedConfig);
            mIgnoreDisplaySwitching = true;
            MultipleDisplaysWindowInstance.SetIDWindowsVisibility(false);
            ResetMode(false);
            mIgnoreDisplaySwitching = false;
            DisplaySettingsWindowInstance.DisplayColorControlInstance.UpdateColorControlsWithProfileData(profileData.DisplayInfo.ColorInfo);
            mIgnoreSaveButtonUpdate = false;
            // Buttons are enabled when the backup color differs from the current color.
            if (IsBackupColorAndCurrentColorSame())
            {
                UpdateApplyCancelSaveButtons(false);
            }
            else
            {
                UpdateApplyCancelSaveButtons(true);
            }
            // A collage mode change forces apply, cancel and save on even when the colors match.
            if (differentCollageMode)
            {
                UpdateApplyCancelSaveButtons(true);
            }
        }
    }
}
