using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.CustomControls
{
    /// <summary>
    /// Slider used by the settings pages; a click on the track moves the thumb to that point.
    /// </summary>
    public class IntelSlider : Slider
    {
        public IntelSlider()
        {
            IsMoveToPointEnabled = true;
        }
    }
}
