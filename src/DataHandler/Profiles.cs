/*
 * Wraps the driver data handler for profile work: reading, caching, saving, renaming, deleting,
 * comparing, applying, importing and exporting profiles, and collecting installed applications
 * from the registry. GetProfileData serves user profiles from profileCache, a dictionary capped at
 * ten clones, and each write, delete or rename updates or drops the matching cache entry so the
 * next read goes back to the driver. ProfileNames is built on the first GetProfileNames call and
 * kept sorted by SortProfileNames, with the default entry and preset names held at the front.
 * Later operations edit that list in place. Most methods catch driver exceptions and report them
 * through a Boolean result.
 */
using igfxDHNLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows;

namespace GfxUI.DataHandler
{
    class Profiles
    {
        /// <summary>
        /// Shared list of names behind the profile combo. It is empty until the first
        /// GetProfileNames call, and index 0 then holds the default combo entry loaded from
        /// resources.
        /// </summary>
        private static List<string> ProfileNames = new List<string>();
        /// <summary>
        /// Keyed by profile name. In this class, entries are added only as clones made by
        /// CloneProfileData, and GetProfileData caps the count at MaxProfileCacheCount.
        /// </summary>
        public static Dictionary<String, _CUI_PROFILE_DATA> profileCache =
            new Dictionary<string, _CUI_PROFILE_DATA>();

        /// <summary>
        /// Cast to uint and passed to set_ProfileData as its write mode, so the default
        /// OVERWRITE_PROFILE goes to the driver as 0.
        /// </summary>
        public enum PROFILE_WRITE_TYPE {OVERWRITE_PROFILE, CURRENT_SETTINGS_PROFILE};                
        
        /// <summary>
        /// Lower-case file names to skip; each one is compared with the lower-cased file name of an
        /// App Paths executable.
        /// </summary>
        public static List<string> FilteredApps = new List<string>();

        private const string ExeExtension = ".exe";
        private const string Percentage = "%";
        private const string AppsPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";        
        
        // we keep upto 10 profile specific profile data in cache and manage it as a queue
        const int MaxProfileCacheCount = 10;
        // defined in gfxui_common.h
        const int CmdResetAutomaticProfiles = 4;
        const int MinimumDuration = 900; // in secs

        public Profiles()
        {
        }

        /// <summary>
        /// On a cache hit, returns a clone of the cached data, refreshed when the feature mask has
        /// bit 0x40 set. On a miss, reads from the driver and caches a clone unless the name is
        /// current settings or a preset. Returns false only when an exception reaches the outer
        /// catch.
        /// </summary>
        public static Boolean GetProfileData(String profileName, ref _CUI_PROFILE_DATA profileData)
        {
            Boolean status = true;

            try
            {
                if (profileCache.ContainsKey(profileName))
                {
                    // this is a user profile and lets get it from cache
                    CloneProfileData(profileCache[profileName], ref profileData);
                    // For these profiles, the trigger and lock preferences and the time range can
                    // change in the driver, so they are copied over the cached values. A failure
                    // in this refresh is ignored, and the cached values are returned.
                    if ((profileData.Settings.AvailableFeatureMask & 0x00000040) != 0)
                    {
                        //update the fields which dynamically changed in the driver.
                        try
                        {
                            _CUI_PREFERENCES preferences = new _CUI_PREFERENCES();
                            IgfxDH.DataHandler.get_Preferences(ref preferences);
                            profileData.OptionsInfo.Preferences.bEnableProfileAutomaticTriggers = preferences.bEnableProfileAutomaticTriggers;
                            profileData.OptionsInfo.Preferences.lockDisplayConfigDetails.bEnable = preferences.lockDisplayConfigDetails.bEnable;
                            profileData.OptionsInfo.Preferences.lockDisplayConfigDetails.bSupported = preferences.lockDisplayConfigDetails.bSupported;

                            // The time range is taken from the current settings profile and copied
                            // only when this profile has a trigger.
                            if (_CUI_PROFILE_TRIGGER.CUI_TRIGGER_NONE != profileData.Settings.Trigger)
                            {
                                _CUI_PROFILE_SETTINGS profileSettings = new _CUI_PROFILE_SETTINGS();
                                GetProfileSettings(ProfileUtils.CurrentSettingsName, ref profileSettings);
                                profileData.Settings.TimeRange.dwDuration = profileSettings.TimeRange.dwDuration;
                                profileData.Settings.TimeRange.StartTime.DD = profileSettings.TimeRange.StartTime.DD;
                                profileData.Settings.TimeRange.StartTime.HH = profileSettings.TimeRange.StartTime.HH;
                                profileData.Settings.TimeRange.StartTime.MM = profileSettings.TimeRange.StartTime.MM;
                            }
                        }
                        catch { }   
                     }
                    return status;
                }

                // first time we are pulling the profile data
                IgfxDH.DataHandler.get_Profile(profileName, ref profileData);

                // do not save the data for converted and current settings profile
                // no need to save data for currentsetttings as we fetch the latest info from driver
                if (!ProfileUtils.IsCurrentSettings(profileName) && !ProfileUtils.IsPresetProfile(profileName))
                {
                    // Keeps the cache at ten entries. Before the eleventh is added, the first key
                    // in the dictionary's enumeration order is removed.
                    if (profileCache.Count == MaxProfileCacheCount)
                    {
                        // remove first entry as that is the oldest one we added
                        String removeEntry = profileCache.Keys.First<String>();
                        profileCache.Remove(removeEntry);
                    }

                    // The cache stores its own clone rather than the profileData handed back to
                    // the caller.
                    _CUI_PROFILE_DATA clone = new _CUI_PROFILE_DATA();
                    CloneProfileData(profileData, ref clone);
                    profileCache.Add(profileName, clone);
                }
            }
            catch (Exception ex)
            {
                status = false;
            }

            return status;
        }

        public static void ClearProfileCache()
        {
            profileCache.Clear();
        }

        public static void ClearDisplayDependentProfilesInCache()
        {
            // Keys are copied first because removing from a Dictionary while enumerating it throws
            // InvalidOperationException.
            List<string> keys = new List<string>(profileCache.Keys);
            foreach (string profilename in keys) 
            {
                //if it is adaptive or triple display profiles remove from cache.
                _CUI_PROFILE_SETTINGS settings = new _CUI_PROFILE_SETTINGS();
                settings = profileCache[profilename].Settings;
                if (((settings.AvailableFeatureMask & 0x1) != 0) || ((settings.AvailableFeatureMask & 0x2) != 0))
                {
                    profileCache.Remove(profilename);
                }
            }
        }
        /// <summary>
        /// Returns true only when the driver returns 1. If the call throws, status keeps its
        /// initial true.
        /// </summary>
        public static Boolean GetProfileSettings(String profileName, ref _CUI_PROFILE_SETTINGS profileSettings)
        {
            Boolean status = true;
            try
            {
                status = (1 == IgfxDH.DataHandler.get_profileSettings(profileName, ref profileSettings));
            }
            catch (Exception ex)
            {
            }
            return status;
        }

        /// <summary>
        /// After the driver write, the cached entry is dropped so the next GetProfileData reads the
        /// saved data back from the driver. A name that is not yet listed is added to ProfileNames,
        /// and the list is sorted again.
        /// </summary>
        public static Boolean SetProfileData(String profileName, ref _CUI_PROFILE_DATA profileData, PROFILE_WRITE_TYPE type = PROFILE_WRITE_TYPE.OVERWRITE_PROFILE)
        {
            Boolean status = true;
            try
            {
                IgfxDH.DataHandler.set_ProfileData(profileName, ref profileData, (uint)type);

                profileCache.Remove(profileName);

                if (!ProfileNames.Contains(profileName))
                {
                    ProfileNames.Add(profileName);
                    SortProfileNames(ref ProfileNames);
                }
            }
            catch (Exception ex)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// The driver delete runs first. The cache entry and the name are removed only if that call
        /// returns without throwing.
        /// </summary>
        public static Boolean DeleteProfile(String profileName)
        {
            Boolean status = true;
            try
            {
                IgfxDH.DataHandler.set_DeleteProfile(profileName, 0);

                profileCache.Remove(profileName);

                if (ProfileNames.Contains(profileName))
                    ProfileNames.Remove(profileName);
            }
            catch (Exception ex)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// A cached entry moves to the new name; an uncached profile (for example after a display
        /// change cleared the cache) is read afresh under its new name.
        /// </summary>
        public static Boolean RenameProfile(String currentName, String newName)
        {
            Boolean status = true;
            try
            {
                // rename if new name if different from current name
                if (currentName != newName)
                {
                    IgfxDH.DataHandler.set_RenameProfile(currentName, newName, 0);

                    if (profileCache.ContainsKey(currentName))
                    {
                        _CUI_PROFILE_DATA clone = new _CUI_PROFILE_DATA();
                        CloneProfileData(profileCache[currentName], ref clone);

                        profileCache.Remove(currentName);
                        profileCache.Add(newName, clone);
                    }

                    // Removing newName first keeps the list free of a duplicate when the new name
                    // was already present.
                    if (ProfileNames.Contains(newName))
                        ProfileNames.Remove(newName);

                    ProfileNames.Remove(currentName);
                    ProfileNames.Add(newName);

                    SortProfileNames(ref ProfileNames);
                }
            }
            catch (Exception ex)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Keeps the first entry and the next PresetProfiles.Count entries in their current order
        /// and sorts only the rest. When the list has more than one entry, it must hold at least
        /// PresetProfiles.Count + 1 entries. With two presets, [Default, P1, P2, zeta, alpha]
        /// becomes [Default, P1, P2, alpha, zeta].
        /// </summary>
        private static void SortProfileNames(ref List<string> profileNames)
        {
            if (profileNames.Count > 1)
            {
                List<string> oPresetProfiles = new List<string>();
                oPresetProfiles.Add(profileNames[0]);

                for (int i = 1; i <= ProfileUtils.PresetProfiles.Count; i++)
                    oPresetProfiles.Add(profileNames[i]);

                for (int i = 0; i < ProfileUtils.PresetProfiles.Count + 1; i++)
                    profileNames.RemoveAt(0);

                profileNames.Sort();

                for (int i = 0; i < ProfileUtils.PresetProfiles.Count + 1; i++)
                    profileNames.Insert(i, oPresetProfiles[i]);
            }
        }

        /// <summary>
        /// Appends to the caller's collection without clearing it. The first call builds
        /// ProfileNames from the default combo entry plus the driver's names of all profile types;
        /// later calls copy the stored list. If the driver call throws, ProfileNames keeps what was
        /// added so far, and later calls copy that.
        /// </summary>
        public static Boolean GetProfileNames(ref ObservableCollection<string> profileNames)
        {
            Boolean status = true;

            if (ProfileNames.Count == 0)
            {
                try
                {
                    ProfileNames.Add(Utils.LoadResource("ProfileComboDefault"));

                    string[] profilesArray = IgfxDH.DataHandler.get_ProfileNames(igfxDHNLib.CUI_PROFILE_TYPE.CUI_PROFILE_ALL);

                    foreach (string profileName in profilesArray)
                    {
                        ProfileNames.Add(profileName);
                    }

                    SortProfileNames(ref ProfileNames);

                    foreach (string profileName in ProfileNames)
                        profileNames.Add(profileName);
                }
                catch (Exception ex)
                {
                    status = false;
                }
            }
            else
            {
                foreach (string profileName in ProfileNames)
                    profileNames.Add(profileName);
            }

            return status;
        }

        /// <summary>
        /// The driver fills destination from source. Returns false if the call throws.
        /// </summary>
        public static Boolean CloneProfileData(_CUI_PROFILE_DATA source, ref _CUI_PROFILE_DATA destination)
        {
            Boolean status = true;
            try
            {
                IgfxDH.DataHandler.set_CloneProfileData(ref source, ref destination, 0);
            }
            catch (Exception ex)
            {
                status = false;
            }
            return status;
        }

        public static Boolean ApplyProfileData(ref _CUI_PROFILE_DATA profileData)
        {
            Boolean status = true;
            try
            {
                IgfxDH.DataHandler.set_ApplyProfileData(ref profileData, 0);
            }
            catch (Exception ex)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Returns true only when the driver returns 1 for the subset chosen by profileSubsetMask;
        /// an exception gives false.
        /// </summary>
        public static Boolean CompareProfileData(ref _CUI_PROFILE_DATA profile1, ref _CUI_PROFILE_DATA profile2, UInt32 profileSubsetMask)
        {
            Boolean status = false;
            try
            {
                if (1 == IgfxDH.DataHandler.get_CompareProfileData(ref profile1, ref profile2, profileSubsetMask))
                {
                    status = true;
                }
            }
            catch (Exception ex)
            {
            }
            return status;
        }

        /// <summary>
        /// Asks the driver to check profileData against featureMask. Only a result of 1 gives true,
        /// and an exception gives false.
        /// </summary>
        public static Boolean IsInvalidProfile(ref _CUI_PROFILE_DATA profileData, UInt32 featureMask)
        {
            Boolean status = false;
            try
            {
                status = (1 == (IgfxDH.DataHandler.get_IsInvalidProfile(ref profileData, featureMask)) ? true : false);
            }
            catch (Exception ex)
            {
            }
            return status;
        }

        public static void FillFilteredApps()
        {
            FilteredApps.Clear();
        }

        /// <summary>
        /// Collects description and path pairs in two parallel lists with matching indexes. Sources
        /// are read in order: the App Paths key under LocalMachine, then under CurrentUser, then
        /// installed Store packages. Returns false if any step throws, and entries added before the
        /// throw stay in the lists.
        /// </summary>
        public static Boolean GetApplicationNames(ref List<string> applicationDescriptions, ref List<string> applicationPaths)
        {
            Boolean status = true;

            if (FilteredApps.Count == 0)
            {
                FillFilteredApps();
            }

            try
            {
                // key_hkcu opens the LocalMachine key and key_hklm opens the CurrentUser key.
                // LocalMachine entries are therefore added first and win the description
                // de-duplication.
                RegistryKey key_hkcu = Registry.LocalMachine.OpenSubKey(AppsPath);
                RegistryKey key_hklm = Registry.CurrentUser.OpenSubKey(AppsPath);

                if (key_hkcu != null)
                    GetApplicationNamesFromRegistry(ref key_hkcu, ref applicationDescriptions, ref applicationPaths);

                if (key_hklm != null)
                    GetApplicationNamesFromRegistry(ref key_hklm, ref applicationDescriptions, ref applicationPaths);

                GetMetroPackageNamesFromRegistry(ref applicationDescriptions, ref applicationPaths);
            }
            catch (Exception ex)
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Lower-cases the path, strips surrounding quotes, then expands one leading %VAR% token.
        /// Example: %windir%\notepad.exe gives a first index of 0 and a last index of 7, so
        /// replaceString is %windir% and the variable name is windir; the value of that variable
        /// replaces the token.
        /// </summary>
        public static void FormatExePath(ref string exePath)
        {
            exePath = exePath.ToLower();
            exePath = exePath.Trim(new char[] { '"' });

            // in Windows 8.1 some paths are under %EnvVariables%. convert into full path
            if (exePath != null && exePath.EndsWith(Profiles.ExeExtension) && exePath.StartsWith(Profiles.Percentage))
            {
                string retString = exePath;
                int firstTokenIndex = retString.IndexOf(Profiles.Percentage);
                int secondTokenIndex = retString.LastIndexOf(Profiles.Percentage);

                string replaceString = retString.Substring(firstTokenIndex, secondTokenIndex - firstTokenIndex + 1);
                retString = retString.Substring(firstTokenIndex + 1, secondTokenIndex - (firstTokenIndex + 1));
                retString = Environment.GetEnvironmentVariable(retString);
                exePath = exePath.Replace(replaceString, retString);
            }
        }

        /// <summary>
        /// Reads each subkey's default value as the executable path. It is kept only if the file
        /// exists, its file name is not in FilteredApps, and its description is non-empty and not
        /// already listed. The path and description are added together so both lists stay
        /// index-aligned. Always returns true.
        /// </summary>
        public static Boolean GetApplicationNamesFromRegistry(ref RegistryKey key, ref List<string> applicationDescriptions, ref List<string> applicationPaths)
        {
            Boolean status = true;

            // get all the subkey names from the key
            String[] subKeys = key.GetSubKeyNames();

            foreach (String subKeyName in subKeys)
            {
                RegistryKey subKey = key.OpenSubKey(subKeyName);

                // if the retrieved subKey pointer is not null
                if (subKey != null)
                {
                    // get the value from the registry. no subkey name to return the default value
                    string exePath = (string)subKey.GetValue("");

                    // format
                    if (exePath != null)
                        FormatExePath(ref exePath);

                    if (exePath != null
                       && File.Exists(exePath)
                       && !FilteredApps.Contains((Path.GetFileName(exePath)).ToLower()))
                    {
                        String appDescription = ProfileUtils.FileDescriptionFromAppPath(exePath);

                        // duplicates are removed
                        if (appDescription != null && String.Empty != appDescription && !applicationDescriptions.Contains(appDescription))
                        {
                            applicationDescriptions.Add(appDescription);
                            applicationPaths.Add(exePath);
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Adds Store app entries from the CurrentUser package key, then from the LocalMachine one.
        /// Descriptions go to the first list and executable names to the second; exceptions are
        /// swallowed.
        /// </summary>
        public static void GetMetroPackageNamesFromRegistry(ref List<string> applicationDescriptions, ref List<string> applicationPaths)
        {
            try
            {
                MetroAppsDetails.GetMetroAppList(ref applicationDescriptions, ref applicationPaths, true);
                MetroAppsDetails.GetMetroAppList(ref applicationDescriptions, ref applicationPaths, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A profile without a trigger gives false without asking the driver. Otherwise the driver
        /// is asked, with excludeProfile passed along, and only a result of 1 counts as a conflict.
        /// </summary>
        public static Boolean IsConflictingProfile(_CUI_PROFILE_SETTINGS profileSettings, string excludeProfile)
        {
            Boolean status = false;

            if (profileSettings.Trigger != _CUI_PROFILE_TRIGGER.CUI_TRIGGER_NONE)
            {
                status = (1 == IgfxDH.DataHandler.get_IsConflictingProfile(ref profileSettings, excludeProfile, 1))
                                ? true
                                : false;
            }
            return status;            
        }

        public static void ExportProfiles(string filePath, string[] profiles, uint numOfProfiles)
        {
           try
           {
               IgfxDH.DataHandler.set_ExportProfiles(filePath, profiles,numOfProfiles);
           }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The result arrays go to the driver in the order imported, nameConflicts,
        /// triggerConflicts, invalid. Whether or not the import throws, ProfileNames is cleared and
        /// rebuilt through GetProfileNames so the imported names appear; the temporary collection
        /// it fills is discarded.
        /// </summary>
        public static void ImportProfiles(string filePath, ref string[] imported, ref string[] invalid, ref string[] triggerConflicts, ref string[] nameConflicts, ref _PROFILES_IMPORT_OPERATION_RESULT result, uint skipCategory)
        {
            try
            {
                IgfxDH.DataHandler.set_ImportProfiles(filePath, ref imported, ref nameConflicts, ref triggerConflicts, ref invalid, ref result, skipCategory);
            }
            catch (Exception ex)
            {
            }
            ProfileNames.Clear();
            ObservableCollection<string> profileNames = new ObservableCollection<string>();
            GetProfileNames(ref profileNames);
        }

        /// <summary>
        /// If the driver call throws, numberOfAppTriggers keeps the value the caller passed in.
        /// </summary>
        public static void AppTriggerStatsFromProfileFile(string filePath, ref uint numberOfAppTriggers)
        {    
            try
            {
                numberOfAppTriggers = IgfxDH.DataHandler.get_NumberOfApplicationTriggersInProfileFile(filePath);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns 0 if reading the driver's count throws.
        /// </summary>
        public static uint NumberOfApplicationTriggers()
        {   
            UInt32 numAppTriggers = 0;
            try
            {
                numAppTriggers = IgfxDH.DataHandler.NumberOfAppTriggers;
            }
            catch (Exception ex)
            {
            }
            return numAppTriggers;
        }
    }
}
