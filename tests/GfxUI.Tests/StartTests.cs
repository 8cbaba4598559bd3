using System.Collections.ObjectModel;
using GfxUI;
using Xunit;

namespace GfxUI.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstDriverAccessPutsPresetProfilesFirst()
        {
            Assert.NotNull(IgfxDH.DataHandler);
            ObservableCollection<string> names = new ObservableCollection<string>();
            Assert.True(GfxUI.DataHandler.Profiles.GetProfileNames(ref names));
            Assert.Equal(Utils.LoadResource("ProfileComboDefault"), names[0]);
            for (int i = 0; i < Utils.PRESET_PROFILES.Length; i++)
                Assert.Equal(Utils.LoadENUResource(Utils.PRESET_PROFILES[i]), names[i + 1]);
        }
    }
}
