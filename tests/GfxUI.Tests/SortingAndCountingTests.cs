/*
 * Checks that AppInfo ordering ignores case in descriptions, and that
 * MathUtils.NumberOfPermutations counts ordered selections of displays.
 */
using GfxUI;
using Xunit;

namespace GfxUI.Tests
{
    public class SortingAndCountingTests
    {
        [Fact]
        public void ApplicationListOrdersByDescriptionThenPathIgnoringCase()
        {
            AppInfo named = new AppInfo { AppDescription = "beta game", AppPath = @"C:\a.exe" };
            AppInfo unnamed = new AppInfo { AppDescription = "", AppPath = @"Alpha\z.exe" };
            AppInfo upper = new AppInfo { AppDescription = "BETA GAME", AppPath = @"C:\b.exe" };

            // The unnamed entry, with path "Alpha\z.exe", sorts ahead of "beta game".
            Assert.True(unnamed.CompareTo(named) < 0);
            Assert.True(named.CompareTo(unnamed) > 0);
            // Descriptions differing only in case compare equal, even though the paths differ.
            Assert.Equal(0, named.CompareTo(upper));
        }

        [Fact]
        public void LayoutCountIsOrderedSelectionsOfDisplays()
        {
            // Ordered picks of 2 from 5 give 5 × 4 = 20, and picking 0 gives 1.
            Assert.Equal(20u, MathUtils.NumberOfPermutations(5, 2));
            Assert.Equal(6u, MathUtils.NumberOfPermutations(3, 3));
            Assert.Equal(1u, MathUtils.NumberOfPermutations(3, 0));
        }
    }
}
