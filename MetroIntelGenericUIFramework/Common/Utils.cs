using System.Windows;
using System.Windows.Media;

namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Scaling helpers, the application title, and the callback types of the list controls.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Called with the chosen item of a list, combo box or tab strip.
        /// </summary>
        public delegate void MouseDownDelegate(string selection);

        /// <summary>
        /// Called with the chosen item of a side menu. Returns false to refuse the selection.
        /// </summary>
        public delegate bool MenuItemClickDelegate(string menuItem);

        /// <summary>
        /// Title recorded by setApp_Title. IntelHeader shows it while no page title is set.
        /// </summary>
        internal static string AppTitle { get; private set; }

        /// <summary>
        /// Records the application title.
        /// </summary>
        public static void setApp_Title(string title)
        {
            AppTitle = title;
        }

        /// <summary>
        /// Gives the scale the user interface needs beyond what WPF applies itself, and the DPI
        /// factor of the monitor that shows the main window (1 = 96 DPI). Both are 1 when there is
        /// no main window yet.
        /// </summary>
        public static void getScaleFactor(out double scale, out double dpiChangeFactor)
        {
            scale = 1;
            dpiChangeFactor = 1;
            Window window = Application.Current != null ? Application.Current.MainWindow : null;
            if (window == null)
            {
                return;
            }
            dpiChangeFactor = VisualTreeHelper.GetDpi(window).DpiScaleX;
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null && source.CompositionTarget != null)
            {
                double applied = source.CompositionTarget.TransformToDevice.M11;
                if (applied > 0)
                {
                    scale = dpiChangeFactor / applied;
                }
            }
        }

        /// <summary>
        /// Applies the scale from getScaleFactor to the given root element as a layout transform.
        /// </summary>
        public static void scaleUI(Visual visual)
        {
            FrameworkElement element = visual as FrameworkElement;
            if (element == null)
            {
                return;
            }
            double scale;
            double dpiChangeFactor;
            getScaleFactor(out scale, out dpiChangeFactor);
            if (scale > 0 && scale != 1)
            {
                element.LayoutTransform = new ScaleTransform(scale, scale);
            }
            else
            {
                element.LayoutTransform = Transform.Identity;
            }
        }
    }
}
