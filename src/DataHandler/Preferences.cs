/*
 * Keeps one _CUI_PREFERENCES record and moves it between the driver data handler and profile data.
 * GetPreferences pulls the record from IgfxDH.DataHandler, UpdatePreferences can replace it, and
 * SetPreferences pushes it back to the driver. Driver exceptions are caught and leave the stored
 * record unchanged.
 */
using igfxDHNLib;
using System;

namespace GfxUI.DataHandler
{
    class Preferences
    {
        public _CUI_PREFERENCES PrefInfo;
        public Preferences()
        {
            PrefInfo = new _CUI_PREFERENCES();
        }

        /// <summary>
        /// Fills PrefInfo in place through the ref argument; the returned status is not checked,
        /// and an exception leaves PrefInfo as it was.
        /// </summary>
        public void GetPreferences()
        {
            try
            {
                // Get preferences information from DataHandler
                uint pullPrefsStatus = IgfxDH.DataHandler.get_Preferences(ref PrefInfo);
            }
            catch (Exception ex)
            {
            }
        }

        public void SetPreferences() 
        {
            try
            {
                IgfxDH.DataHandler.set_Preferences(ref PrefInfo, 0);
                // Updating Hint and status from 0 to LaunchTrayApp if required
                if (0 < IgfxDH.DataHandler.LaunchTrayExe) return;
            }
            catch (Exception ex)
            {
            }
        }

        public void UpdatePreferences(ref _CUI_PREFERENCES newPreferences)
        {
            PrefInfo = newPreferences;
        }

        public void UpdatePreferenceInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            profileData.OptionsInfo.Preferences = PrefInfo;
        }

        public bool IsOsWin8AndAbove()
        {
            return Convert.ToBoolean(IgfxDH.DataHandler.IsOSWin8andAbove);
        }
        /// <summary>
        /// Reads a fresh preferences record into a local rather than PrefInfo, so it needs no
        /// instance; if the driver call throws, the result stays true.
        /// </summary>
        public static bool IsProfileWarningMessageEnable()
        {
            bool bEnableProfilesWarningMsgs = true;
            try
            {
                _CUI_PREFERENCES PrefInfo = new _CUI_PREFERENCES();
                uint pullPrefsStatus = IgfxDH.DataHandler.get_Preferences(ref PrefInfo);
                bEnableProfilesWarningMsgs =  Convert.ToBoolean(PrefInfo.bEnableProfilesWarningMsgs);
            }
            catch (Exception ex)
            {
            }
            return bEnableProfilesWarningMsgs;
        }
    }
}
