/*
 * Keeps two copies of the 3D application settings and two of the global settings, read through the
 * library's D3D settings classes. The cur* objects hold the baseline last read from or restored to
 * the driver, and the Sel* objects hold the user's pending choices. The Is*Changed methods compare
 * the pairs, Set3DInfo writes the selected copies, and Backup3Dinfo and SetBackup3Dinfo re-read or
 * write back the baseline. The "NoGameAvailable" sentinel as exe name skips every per-application
 * read or write except in SetBackup3Dinfo, which has no check.
 */
using System;
using System.Collections.Generic;

namespace GfxUI.DataHandler
{
    class D3D
    {
        igfxDHNLib.D3DApplicationSettingsClass curAppSettings;
        public igfxDHNLib.D3DApplicationSettingsClass SelAppSettings;
        public igfxDHNLib.D3DGlobalSettingsClass curGlobalSettings;
        public igfxDHNLib.D3DGlobalSettingsClass SelectedGlobalSettings;

        private const string StrNoGame = "NoGameAvailable";
        /// <summary>
        /// Any name other than the sentinel reads app settings, including the empty string passed
        /// here, so both app objects always exist after construction.
        /// </summary>
        public D3D()
        {
            Get3DInfo(string.Empty);
        }
        public void Get3DInfo(String appExe)
        {
            // With the sentinel the existing app objects are kept, so IsAppSettingsChanged still
            // compares the last game read.
            if (StrNoGame != appExe)
            {
                curAppSettings = new igfxDHNLib.D3DApplicationSettingsClass();
                curAppSettings.Get(appExe);

                SelAppSettings = new igfxDHNLib.D3DApplicationSettingsClass();
                SelAppSettings.Get(appExe);
            }

            curGlobalSettings = new igfxDHNLib.D3DGlobalSettingsClass();
            curGlobalSettings.Get();

            SelectedGlobalSettings = new igfxDHNLib.D3DGlobalSettingsClass();
            SelectedGlobalSettings.Get();
        }

        public bool IsAppSettingsChanged()
        {
            return curAppSettings.AnisotropicFilteringValue != SelAppSettings.AnisotropicFilteringValue ||
                   curAppSettings.CMAAValue != SelAppSettings.CMAAValue ||
                   curAppSettings.MSAAValue != SelAppSettings.MSAAValue ||
                   curAppSettings.VerticalSyncValue != SelAppSettings.VerticalSyncValue;
        }

        public bool IsGlobalSettingsChanged()
        {
            return SelectedGlobalSettings.ApplicationOptimalModeEnable != curGlobalSettings.ApplicationOptimalModeEnable ||
                   SelectedGlobalSettings.AdaptiveTessellationValue != curGlobalSettings.AdaptiveTessellationValue ||
                   ((curGlobalSettings.IsAdaptiveSyncAvailable) && SelectedGlobalSettings.AdaptiveSyncStatus != curGlobalSettings.AdaptiveSyncStatus);
        }

        public void Backup3Dinfo(string appExe)
        {
            if (StrNoGame != appExe)
            {
                // Refreshes only the baseline, leaving pending selections untouched, so after a
                // successful Set the two pairs compare equal.
                curAppSettings.Get(appExe);
            }
            curGlobalSettings.Get();
        }

        public void Set3DInfo(string appExe)
        {
            if (StrNoGame != appExe)
            {
                SelAppSettings.Set(appExe);
            }
            SelectedGlobalSettings.Set();
        }

        public void Set3DInfo(string appName, string appExeName)
        {
            if (StrNoGame != appExeName)
            {
                // A profile is marked as existing when an exe name is given or at least one
                // profile already exists. A non-empty appName then overrides the selected
                // FormalAppName before the write.
                if (!string.IsNullOrEmpty(appExeName) || 1 <= GetApplicationExeListWithProfile().Count)
                {
                    SelectedGlobalSettings.ApplicationProfileExist = true;
                    if (!string.IsNullOrEmpty(appName))
                    {
                        SelAppSettings.FormalAppName = appName;
                    }
                }
                else
                {
                    SelectedGlobalSettings.ApplicationProfileExist = false;
                }
            }
            // The per-game set below is skipped for the sentinel; only the global settings are
            // written then.
            Set3DInfo(appExeName);
        }

        public void SetBackup3Dinfo(string appExe)
        {
            curAppSettings.Set(appExe);
            curGlobalSettings.Set();
        }

        /// <summary>
        /// Reads this exe's name into a copy of its own, so the baseline stays the selected game's.
        /// </summary>
        public String GetApplicationName(String appExe)
        {
            igfxDHNLib.D3DApplicationSettingsClass appSettings = new igfxDHNLib.D3DApplicationSettingsClass();
            appSettings.Get(appExe);
            return appSettings.FormalAppName;
        }

        /// <summary>
        /// Copies into a new list, so callers can change it without touching the library array. The
        /// count is read in Set3DInfo.
        /// </summary>
        public List<String> GetApplicationExeListWithProfile()
        {
            List<String> strList = new List<String>();
            strList.AddRange(curAppSettings.ListofAppProfileCreated);
            return strList;
        }

        public void ScanForApplications()
        {
            curAppSettings.ScanInstalledApplications();
        }

        public String[] GetApplicationList()
        {
            return curAppSettings.MasterGameExeList;
        }
    }
}
