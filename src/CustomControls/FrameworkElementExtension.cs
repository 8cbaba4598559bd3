using System.Windows;
using System.Windows.Media;

namespace GfxUI.CustomControls
{
    public static class FrameworkElementExtension
    {
        /// <summary>
        /// Extension to the framework element, used to find the window that holds the element.
        /// </summary>
        /// <param name="f">Framework element that is checked.</param>
        /// <returns>Returns the parent window, or null if none was found.</returns>
        public static Window GetParentWindow(this FrameworkElement f)
        {
            // Walks only the visual tree and stops at the first non-FrameworkElement parent,
            // returning null then; a null owner window leaves the dialog unowned.
            for (FrameworkElement child = f; child != null; child = VisualTreeHelper.GetParent(child) as FrameworkElement)
            {
                Window window = child as Window;
                if (window != null)
                {
                    return window;
                }
            }
            return null;
        }
    }
}
