using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Minimise, maximise/restore and close buttons for a window's own title bar. The style is read
    /// from appliedStyle when an instance is created: GfxStyle shows all three buttons,
    /// GamingDialogTitleBar only the close button.
    /// </summary>
    public class UC_MinMaxClose : UserControl
    {
        public enum MinMaxButtonStyle
        {
            GfxStyle,
            GamingDialogTitleBar
        }

        /// <summary>
        /// Style of instances created afterwards.
        /// </summary>
        public static MinMaxButtonStyle appliedStyle;

        private readonly Button maximizeButton;

        public UC_MinMaxClose()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button minimizeButton = CreateButton("\uE921", "Minimize");
            maximizeButton = CreateButton("\uE922", "Maximize");
            Button closeButton = CreateButton("\uE8BB", "Close");
            minimizeButton.Click += (sender, e) => SetWindowState(WindowState.Minimized);
            maximizeButton.Click += OnMaximizeClick;
            closeButton.Click += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Close();
                }
            };
            if (appliedStyle == MinMaxButtonStyle.GfxStyle)
            {
                panel.Children.Add(minimizeButton);
                panel.Children.Add(maximizeButton);
            }
            panel.Children.Add(closeButton);
            Content = panel;
        }

        private static Button CreateButton(string glyph, string name)
        {
            Button button = new Button
            {
                Content = glyph,
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 10,
                Width = 46,
                Height = 30,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0)
            };
            AutomationProperties.SetName(button, name);
            return button;
        }

        private void OnMaximizeClick(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                SetWindowState(window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            }
        }

        private void SetWindowState(WindowState state)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.WindowState = state;
                maximizeButton.Content = state == WindowState.Maximized ? "\uE923" : "\uE922";
            }
        }
    }
}
