using Xunit;

namespace GfxUI.Tests
{
    /// <summary>
    /// The driver stand-in is one simulated machine shared by the process: tests that use it run one at a time.
    /// </summary>
    [CollectionDefinition("driver", DisableParallelization = true)]
    public class DriverCollection
    {
    }
}
