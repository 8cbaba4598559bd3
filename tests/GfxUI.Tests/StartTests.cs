using System.Collections.ObjectModel;
using GfxUI;
using GfxUI.DataHandler;
using igfxDHNLib;
using Xunit;

namespace GfxUI.Tests
{
    [Collection("driver")]
    public class StartTests
    {
        [Fact]
        public void FirstDriverAccessPutsPresetProfilesFirst()
        {
            ObservableCollection<string> names = new ObservableCollection<string>();
            Assert.True(GfxUI.DataHandler.Profiles.GetProfileNames(ref names));
            Assert.Equal(Utils.LoadResource("ProfileComboDefault"), names[0]);
            for (int i = 0; i < Utils.PRESET_PROFILES.Length; i++)
                Assert.Equal(Utils.LoadENUResource(Utils.PRESET_PROFILES[i]), names[i + 1]);
        }

        /// <summary>
        /// A key the table lacks (e.g. an OEM pop-up, a blank tile) reads as "", also from the cache.
        /// </summary>
        [Fact]
        public void LoadResourceGivesEmptyForUnknownKey()
        {
            Assert.Equal("", Utils.LoadResource("TorritixPopupMessage1") + Utils.LoadResource("TorritixPopupMessage2"));
            Assert.Equal("", Utils.LoadResource("TorritixPopupMessage1"));
        }

        /// <summary>
        /// Profile name rules: Current Settings (either language, any case), a preset (any case,
        /// once LaunchApplication has listed the presets), and any other name as a user profile.
        /// </summary>
        [Fact]
        public void ProfileNameRulesTellTheThreeKindsApart()
        {
            int presetCount = ProfileUtils.PresetProfiles.Count;
            ProfileUtils.InitializePresetProfileNames();
            try
            {
                string current = Utils.LoadENUResource("ProfileComboDefault").ToUpper();
                string preset = Utils.LoadResource(Utils.PRESET_PROFILES[1]).ToLower();
                const string user = "My Games";

                Assert.True(ProfileUtils.IsCurrentSettings(current));
                Assert.False(ProfileUtils.IsPresetProfile(current));

                Assert.True(ProfileUtils.IsPresetProfile(preset));
                Assert.True(ProfileUtils.IsENUPresetProfile(preset));
                Assert.False(ProfileUtils.IsUserProfile(preset));
                Assert.False(ProfileUtils.IsCurrentSettings(preset));

                Assert.True(ProfileUtils.IsUserProfile(user));
                Assert.False(ProfileUtils.IsENUPresetProfile(user));
                Assert.False(ProfileUtils.IsCurrentSettings(user));
            }
            finally
            {
                while (ProfileUtils.PresetProfiles.Count > presetCount)
                    ProfileUtils.PresetProfiles.RemoveAt(ProfileUtils.PresetProfiles.Count - 1);
            }
        }

        /// <summary>
        /// The caption of the unsaved-settings prompts (closing, Home, import): a message box with
        /// an empty caption returns None, which would cancel every close. The UHD chipset SKU names it.
        /// </summary>
        [Fact]
        public void PromptCaptionIsTheApplicationNameOfTheChipsetSku()
        {
            Assert.Equal(Utils.LoadResource("ApplicationName_UHD"), Settings.GetAppName());
        }
    }
}
