/*
 * Shows a dialog window owned by the caller's parent window, hosting a browser control that loads
 * the given URI, with a loading image until the page finishes. The constructor sets the title,
 * close label, text direction and dragging, then starts navigation. LoadCompleted swaps the
 * loading image for the browser, and SizeChanged sizes the border from the application's main
 * window.
 */
namespace GfxUI.Gaming
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using GfxUI.CustomControls;
    using GfxUI.DataHandler;
    using MetroIntelGenericUIFramework.UserControls;

    public partial class ViewSettingDialog : Window
    {
        List<System.Windows.Media.Imaging.BitmapImage> GamesettingImgs = new List<System.Windows.Media.Imaging.BitmapImage>();

        public ViewSettingDialog(FrameworkElement owner, string uri)
        {
            // The owner is set before InitializeComponent, from the window that contains the given
            // element.
            this.Owner = owner.GetParentWindow();
            this.InitializeComponent();

            // The style is assigned through the type rather than an instance, so it is shared
            // state and not limited to this dialog.
            UC_MinMaxClose.appliedStyle = UC_MinMaxClose.MinMaxButtonStyle.GamingDialogTitleBar;

            string gamesstnguri = uri;

            this.MsgBoxTitle.Text = Settings.GetAppName();
            this.Title = Settings.GetAppName();

            this.closeBtn.Content = Utils.LoadResource("ViewstngsClosestrng");

            if (Utils.IsRTL())
            {
                this.FlowDirection = FlowDirection.RightToLeft;
                this.MsgBoxTitle.FlowDirection = FlowDirection.RightToLeft;
                this.MessageBoxTitleBar.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
                this.MsgBoxTitle.FlowDirection = FlowDirection.LeftToRight;
                this.MessageBoxTitleBar.FlowDirection = FlowDirection.LeftToRight;
            }

            // Pressing the left button anywhere on the window drags it.
            this.MouseLeftButtonDown += (a, e) => { this.DragMove(); };
            // new Uri throws if the string is not an absolute URI; navigation starts here, and the
            // browser remains hidden until LoadCompleted.
            this.Gamestngbrsr.Source = new Uri(gamesstnguri);
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Gamestngbrsr_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            this.loadingImgGrid.Visibility = Visibility.Hidden;
            this.Gamestngbrsr.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The width follows the main window, and the height is the smaller of its width and
        /// height: for example, 800 wide by 1280 tall gives an 800 by 800 border.
        /// </summary>
        private void ViewSettings_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.borderViewSettings.Width = Application.Current.MainWindow.Width;

            if (Application.Current.MainWindow.Width > Application.Current.MainWindow.Height)
            {
                this.borderViewSettings.Height = Application.Current.MainWindow.Height;
            }
            else
            {
                this.borderViewSettings.Height = Application.Current.MainWindow.Width;
            }
        }
    }
}
