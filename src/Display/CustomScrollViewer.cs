using System.Windows.Controls;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Scroll viewer of the settings pages; the pages set its panning mode and boundary feedback.
    /// </summary>
    public class CustomScrollViewer : ScrollViewer
    {
    }
}
