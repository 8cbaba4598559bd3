using System.Windows;

namespace MetroIntelGenericUIFramework.CustomControls
{
    /// <summary>
    /// Application window. It keeps the standard window frame and title bar; pages provide the
    /// content.
    /// </summary>
    public class MetroStyledWindow : Window
    {
    }
}
