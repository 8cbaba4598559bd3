namespace GfxUI.Tests
{
    // Inside the namespace, so Profiles names the data handler class, not the GfxUI.Profiles namespace.
    using System.Collections.ObjectModel;
    using System.IO;
    using GfxUI.DataHandler;
    using igfxDHNLib;
    using Xunit;

    [Collection("driver")]
    public class OptionsProfilesTests
    {
        /// <summary>
        /// These are bits of the profile feature masks (64 options, 2 colour, 4 video); the tests
        /// combine colour and video as 2 | 4 = 6.
        /// </summary>
        private const uint OptionsMask = 64, ColorMask = 2, VideoMask = 4;

        /// <summary>
        /// The list is rebuilt on each call, so every assertion sees the profile names as they
        /// stand at that moment.
        /// </summary>
        private static ObservableCollection<string> Names()
        {
            ObservableCollection<string> names = new ObservableCollection<string>();
            Profiles.GetProfileNames(ref names);
            return names;
        }

        /// <summary>
        /// The success of GetProfileData is asserted, so a missing profile fails the test here
        /// instead of yielding blank data.
        /// </summary>
        private static _CUI_PROFILE_DATA Read(string name)
        {
            _CUI_PROFILE_DATA data = new _CUI_PROFILE_DATA();
            Assert.True(Profiles.GetProfileData(name, ref data));
            return data;
        }

        // Profiles page save: the chosen content is made available and the live settings are
        // stored under it (HandleSaveProfile).
        private static void SaveFromCurrent(string name, uint content, _CUI_PROFILE_TRIGGER trigger)
        {
            _CUI_PROFILE_DATA data = Read(ProfileUtils.CurrentSettingsName);
            // Both masks are set to the chosen content. The profile then holds and offers the same
            // features; for example, 6 means colour and video.
            data.Settings.ValidFeatureMask = content;
            data.Settings.AvailableFeatureMask = data.Settings.ValidFeatureMask;
            data.Settings.Trigger = trigger;
            // The CURRENT_SETTINGS_PROFILE write type is used, as the profiles page uses it when
            // saving from the live settings.
            Assert.True(Profiles.SetProfileData(name, ref data, Profiles.PROFILE_WRITE_TYPE.CURRENT_SETTINGS_PROFILE));
        }

        [Fact]
        public void InformationNamesEachDisplayOfTheMachine()
        {
            // The data handler's own display list is the reference that CInformation must match.
            CUI_AVAILABLE_DISPLAYS available = new CUI_AVAILABLE_DISPLAYS();
            IgfxDH.DataHandler.get_AvailableDisplays(ref available);

            CInformation info = CInformation.ServiceInformation(Utils.ENU_LANG_ID);

            // The counts must agree, and the display ids must agree in the same order. Each id
            // must also map to a non-empty display string.
            Assert.Equal(available.dwTotalDisplays, info.nDisplays);
            for (int i = 0; i < info.nDisplays; i++)
            {
                Assert.Equal(available.DisplayDevices[i].ulCUIID, (uint)info.DisplayInfo[i].i32Device);
                Assert.NotEqual("", Utils.GetDeviceDisplayStrings((uint)info.DisplayInfo[i].i32Device));
            }
            Assert.False(string.IsNullOrEmpty(info.stradapterName));
        }

        [Fact]
        public void HotKeysDisabledReadBackDisabled()
        {
            HotKeySettings settings = new HotKeySettings();
            bool wasEnabled = settings.GetHotKeyStatusFromRegistry();
            try
            {
                // The hot key status is flipped. The new value must be reported by a fresh
                // HotKeySettings, which reads from the registry.
                Assert.True(settings.SaveHotKeyStatusToRegistry(!wasEnabled));
                Assert.Equal(!wasEnabled, new HotKeySettings().GetHotKeyStatusFromRegistry());
            }
            finally
            {
                settings.SaveHotKeyStatusToRegistry(wasEnabled);
            }
        }

        [Fact]
        public void NamedHotKeySlotsMapToTheSameActionAsTextAndAsNumber()
        {
            HotKeySettings settings = new HotKeySettings();
            // For each slot there must be a name. Mapping that name as text and mapping it as an
            // identifier must give the same result, compared through ToString.
            foreach (uint slot in new uint[] { 2, 4, 9 })
            {
                string name = settings.HotKeyStringName(slot);
                Assert.False(string.IsNullOrEmpty(name));
                Assert.NotNull(settings.MapToCustomizationSupportedStrings(name));
                Assert.Equal(settings.MapToCustomizationSupportedStrings(name),
                    settings.MapIdentifiersToCustomizationSupportedStrings(name).ToString());
            }
        }

        [Fact]
        public void SwitchedPreferenceIsReadBack()
        {
            Preferences prefs = new Preferences();
            prefs.GetPreferences();
            ushort tray = prefs.PrefInfo.bShowTrayIcon;
            try
            {
                // The flag is flipped between 0 and 1. Any nonzero value becomes 0.
                prefs.PrefInfo.bShowTrayIcon = (ushort)(tray == 0 ? 1 : 0);
                prefs.SetPreferences();

                Preferences read = new Preferences();
                read.GetPreferences();
                Assert.Equal(prefs.PrefInfo.bShowTrayIcon, read.PrefInfo.bShowTrayIcon);
            }
            finally
            {
                prefs.PrefInfo.bShowTrayIcon = tray;
                prefs.SetPreferences();
            }
        }

        [Fact]
        public void ProfileIsSavedWithItsTriggerRenamedAppliedAndDeleted()
        {
            const string name = "opt test profile", renamed = "opt test renamed";
            _CUI_PROFILE_DATA backup = new _CUI_PROFILE_DATA();
            // The live settings are copied before the test changes them. The finally block applies
            // the copy to undo ApplyProfileData.
            Profiles.CloneProfileData(Read(ProfileUtils.CurrentSettingsName), ref backup);
            try
            {
                SaveFromCurrent(name, ColorMask | VideoMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE);
                _CUI_PROFILE_DATA saved = Read(name);
                Assert.Equal(_CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE, saved.Settings.Trigger);
                Assert.Equal(ColorMask | VideoMask, saved.Settings.ValidFeatureMask);

                // Renaming must drop the old name from the list, list the new one, and keep the
                // stored trigger.
                Assert.True(Profiles.RenameProfile(name, renamed));
                Assert.DoesNotContain(name, Names());
                Assert.Contains(renamed, Names());
                Assert.Equal(_CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE, Read(renamed).Settings.Trigger);

                // Change the live video colour, then apply the saved profile.
                _CUI_PROFILE_DATA other = Read(renamed);
                // The edit goes into a copy read from the profile. Applying that copy makes the
                // live video colour differ from the stored profile.
                other.VideoInfo.color.Saturation.fValue += 0.5f;
                Profiles.ApplyProfileData(ref other);
                _CUI_PROFILE_DATA live = Read(ProfileUtils.CurrentSettingsName);
                _CUI_PROFILE_DATA stored = Read(renamed);
                // The comparison covers only the video part, which is where the two now differ.
                Assert.False(Profiles.CompareProfileData(ref live, ref stored, VideoMask));
                // Applying the stored profile must make the live video settings equal to it again.
                Assert.True(Profiles.ApplyProfileData(ref stored));
                live = Read(ProfileUtils.CurrentSettingsName);
                Assert.True(Profiles.CompareProfileData(ref live, ref stored, VideoMask));

                Assert.True(Profiles.DeleteProfile(renamed));
                Assert.DoesNotContain(renamed, Names());
            }
            finally
            {
                // Both names are deleted because a failure can occur before or after the rename.
                // Results are not checked, since one of the two will usually not exist.
                Profiles.DeleteProfile(name);
                Profiles.DeleteProfile(renamed);
                Profiles.ApplyProfileData(ref backup);
            }
        }

        [Fact]
        public void ProfileRenamedAfterADisplayChangeClearedTheCacheIsListedUnderItsNewName()
        {
            const string name = "opt test uncached", renamed = "opt test uncached renamed";
            try
            {
                SaveFromCurrent(name, VideoMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE);
                // The profile is read once and then the cache is cleared. This gives the case the
                // test names: a profile read before a cache clear and renamed after it.
                Read(name);
                // As the main window does on WM_DISPLAYCHANGE, e.g. after a previewed collage.
                Profiles.ClearProfileCache();

                Assert.True(Profiles.RenameProfile(name, renamed));
                Assert.DoesNotContain(name, Names());
                Assert.Contains(renamed, Names());
                Assert.Equal(VideoMask, Read(renamed).Settings.ValidFeatureMask);
            }
            finally
            {
                Profiles.DeleteProfile(name);
                Profiles.DeleteProfile(renamed);
            }
        }

        [Fact]
        public void ExportedProfilesImportBackByNameAndANameClashIsReported()
        {
            const string kept = "opt test kept", gone = "opt test gone";
            // A unique temporary file keeps runs from clashing. The finally block deletes it.
            string file = Path.Combine(Path.GetTempPath(), "opt-test-" + System.Guid.NewGuid() + ".igp");
            try
            {
                SaveFromCurrent(kept, VideoMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE);
                SaveFromCurrent(gone, VideoMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE);
                Profiles.ExportProfiles(file, new string[] { kept, gone }, 2);
                Assert.True(File.Exists(file));
                // Deleting one profile sets up the import. "gone" comes back cleanly, while "kept"
                // still exists and must be reported as a name clash.
                Profiles.DeleteProfile(gone);

                // The same arrays and order as ProfilesMainPage.HandleImportProfile.
                string[] imported = new string[ProfileUtils.MaximumNumOfProfiles];
                string[] invalid = new string[ProfileUtils.MaximumNumOfProfiles];
                string[] triggerConflicts = new string[ProfileUtils.MaximumNumOfProfiles];
                string[] nameConflicts = new string[ProfileUtils.MaximumNumOfProfiles];
                // The result is seeded and then set through ref by ImportProfiles.
                _PROFILES_IMPORT_OPERATION_RESULT result = _PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_SUCCESS;
                Profiles.ImportProfiles(file, ref imported, ref invalid, ref triggerConflicts, ref nameConflicts, ref result, 0);

                // The expectations are these: one profile imported, in the first slot, with the
                // next slot left null. "kept" is reported as the first name conflict, and no
                // profile is invalid.
                Assert.Equal(_PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_SUCCESS, result);
                Assert.Equal(gone, imported[0]);
                Assert.Null(imported[1]);
                Assert.Equal(kept, nameConflicts[0]);
                Assert.Null(invalid[0]);
                Assert.Contains(gone, Names());
            }
            finally
            {
                Profiles.DeleteProfile(kept);
                Profiles.DeleteProfile(gone);
                File.Delete(file);
            }
        }

        [Fact]
        public void OverwrittenProfileIsReadAfreshAndReadsAreCopies()
        {
            const string name = "opt test cache";
            try
            {
                SaveFromCurrent(name, VideoMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE);
                // The mask is changed on the returned data only. A later Read must still report
                // video, which shows that reads return copies.
                _CUI_PROFILE_DATA first = Read(name);
                first.Settings.ValidFeatureMask = ColorMask;
                Assert.Equal(VideoMask, Read(name).Settings.ValidFeatureMask);

                // Overwriting with colour content must show up on the next Read rather than the
                // earlier video mask.
                SaveFromCurrent(name, ColorMask, _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_NONE);
                Assert.Equal(ColorMask, Read(name).Settings.ValidFeatureMask);
            }
            finally
            {
                Profiles.DeleteProfile(name);
            }
        }
    }
}
