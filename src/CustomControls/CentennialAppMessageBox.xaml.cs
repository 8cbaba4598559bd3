/*
 * Modal message window that shows one centred text, laying out the text and title bar
 * right-to-left when the thread's UI culture is ar-SA or he-IL and left-to-right otherwise. Its OK
 * button shuts down the whole application, not only this window.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Interaction logic for CentennialAppMessageBox.xaml
    /// </summary>
    public partial class CentennialAppMessageBox : Window
    {
        public CentennialAppMessageBox()
        {
            InitializeComponent();
          }

        public void ShowDialog(string messageBoxText)
        {
            if((Thread.CurrentThread.CurrentUICulture.Name == "ar-SA")||(Thread.CurrentThread.CurrentUICulture.Name == "he-IL"))
            {
                tbDesc.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                MessageBoxTitleBar.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                tbDesc.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                MessageBoxTitleBar.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            tbDesc.Text = messageBoxText;
            tbDesc.TextAlignment = TextAlignment.Center;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The parameterless call is Window.ShowDialog, so this overload blocks until the
            // window closes.
            ShowDialog();
        }       

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
