using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Gives a medium font size that grows with the main window's area. The bound values only
    /// trigger a new conversion when the layout changes.
    /// </summary>
    public class MediumFontSize : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            const double minFont = 12;
            const double maxFont = 20;
            const double scaleValue = 2;
            Window window = Application.Current != null ? Application.Current.MainWindow : null;
            if (window == null || window.ActualWidth <= 0 || window.ActualHeight <= 0)
            {
                return minFont;
            }
            // The area of an 800x600 window gives the minimum size; each further 480000 units adds
            // scaleValue, up to maxFont.
            double area = window.ActualWidth * window.ActualHeight;
            double fontSize = minFont + ((area - 480000) / 480000 * scaleValue);
            return Math.Max(minFont, Math.Min(maxFont, fontSize));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
