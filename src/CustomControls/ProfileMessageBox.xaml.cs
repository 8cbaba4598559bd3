/*
 * Owned, draggable dialog that shows either a list of profile names to pick from or read-only
 * result text, chosen by the content type fixed at construction. The constructor sizes the window
 * from its owner and the display scale, and applies localized captions and text direction. The
 * caller then calls the SetContent overload matching that type, since the other overload returns
 * without effect, and shows the window. On load, the list and text widths follow the window width,
 * and focus goes to the list or to OK. Cancel empties the list, while OK leaves its selection in
 * place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GfxUI.DataHandler;
using MessageBox = GfxUI.CustomControls.GfxMessageBoxControl;
using MessageBoxButton = MetroIntelGenericUIFramework.Common.GfxMessageBoxButton;
using MessageBoxImage = MetroIntelGenericUIFramework.Common.GfxMessageBoxImage;
using MessageBoxResult = MetroIntelGenericUIFramework.Common.GfxMessageBoxResult;
using System.Collections.ObjectModel;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Interaction logic for ProfileMessageBox.xaml
    /// </summary>
    public partial class ProfileMessageBox : Window
    {
        public ProfileMessageBox(FrameworkElement owner, ProfileMessageBoxContentType type)
        {
            // Uses the current culture's IETF tag so that formatting in bindings follows the
            // user's locale.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag.ToString());
            mType = type;
            // Both content views start collapsed; the SetContent overload for the window's type
            // makes one of them visible.
            ProfilesList = new ListView();
            TextView = new RichTextBox();
            ProfilesList.Visibility = Visibility.Collapsed;
            TextView.Visibility = Visibility.Collapsed;
            TextView.IsReadOnly = true;

            Owner = FrameworkElementExtension.GetParentWindow(owner);

            MinWidth = 300;
            MaxWidth = 540;
            if (Utils.IsWin8_1orAbove())
            {
                double scale = 1;
                double dpiChangeFactor = 1;
                MetroIntelGenericUIFramework.Common.Utils.getScaleFactor(out scale, out dpiChangeFactor);
                // A zero from getScaleFactor leaves the unscaled limits. At scale 1.5 the range
                // becomes 450 to 810.
                if (scale != 0 && dpiChangeFactor != 0)
                {
                    MinWidth = MinWidth * scale;
                    MaxWidth = MaxWidth * scale;
                }
            }
            // WPF clamps Width into MinWidth..MaxWidth: an owner 1400 wide gives 1000, which is
            // shown as 540 at scale 1.
            Width = owner.ActualWidth / 1.4;
            
            InitializeComponent();
            
            
            MsgBoxTitle.Text = Settings.GetAppName();

            if (GfxUI.Utils.IsRTL())
            {
                FlowDirection = FlowDirection.RightToLeft;
                MsgBoxTitle.FlowDirection = FlowDirection.RightToLeft;
                MessageBoxTitleBar.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
                MsgBoxTitle.FlowDirection = FlowDirection.LeftToRight;
                MessageBoxTitleBar.FlowDirection = FlowDirection.LeftToRight;
            }


            btnOK.Content = Utils.LoadResource("OK");
            btnCancel.Content = Utils.LoadResource("Cancel");

            // Pressing the left mouse button anywhere on the window drags it.
            MouseLeftButtonDown += delegate { DragMove(); };
        }

        /// <summary>
        /// Set content and visible status of the control.
        /// </summary>
        /// <param name="listContent">It should be profile list name.</param>
        public void SetContent(ObservableCollection<string> listContent)
        {
            // Only an import-type box takes a list; listContent must not be null, as the foreach
            // would throw.
            if (mType != ProfileMessageBoxContentType.PROFILE_IMPORT)
            {
                return;
            }
            ProfilesList.Visibility = Visibility.Visible;
            TextView.Visibility = Visibility.Collapsed;
            TextBoxDescription.Text = Utils.LoadResource("ProfileSelectToExport");
            // Clearing first means repeated calls replace the list rather than append to it.
            ProfilesList.Items.Clear();
            foreach (string item in listContent)
            {
                ProfilesList.Items.Add(item);
            }
        }

        public void SetContent(string content)
        {
            if (ProfileMessageBoxContentType.PROFILE_TEXT != mType)
            {
                return;
            }

            ProfilesList.Visibility = Visibility.Collapsed;
            TextView.Visibility = Visibility.Visible;
            TextBoxDescription.Text = Utils.LoadResource("ProfileImportResult");
            // AppendText adds to any existing text, so repeated calls accumulate content.
            TextView.AppendText(content);
            // Hidden keeps the Cancel button's layout space, so OK does not move.
            btnCancel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// ProfileMessageBox loaded event, sizes the list and text view, scales the UI and sets the keyboard focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProfileMessageBoxWindowLoaded(object sender, RoutedEventArgs e)
        {                    
            // Example: a 540-wide window gives 500-wide views; the scaled branch below may
            // overwrite these.
            ProfilesList.Width = ActualWidth - ListWidthOffset;
            TextView.Width = ActualWidth - ListWidthOffset;
            TextView.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextView.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextView.IsReadOnly = true;
                 
            if (Utils.IsWin8_1orAbove())
            {
                Visual windowVisual = GetVisualChild(0);
                MetroIntelGenericUIFramework.Common.Utils.scaleUI(windowVisual);

                //MonitorScaleFactor does not seem to work in notebook environment for scaling > 100%.
                //adding current scale factor programatically on the parameters.
                double scale = 1;
                double dpiChangeFactor = 1;
                MetroIntelGenericUIFramework.Common.Utils.getScaleFactor(out scale, out dpiChangeFactor);
                // Dividing by the scale converts the window width back to unscaled units: 810 at
                // scale 1.5 gives 540 - 40 = 500.
                if (scale != 0 && dpiChangeFactor != 0)
                {
                    ProfilesList.Width = (ActualWidth / scale) - ListWidthOffset;
                    TextView.Width = (ActualWidth / scale) - ListWidthOffset;
                }
            }
            
            TextView.IsReadOnly = true;
            if (mType == ProfileMessageBoxContentType.PROFILE_IMPORT)
            {
                // adding keyboard focus to the list. user can use arrow key and get the selection
                Keyboard.Focus(ProfilesList);
            }
            else
            {
                // setup the focus in OK button; so that pressing ENTER really close the window
                Keyboard.Focus(btnOK);
            }
        }

        /// <summary>
        /// OK Button clicked,close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            if (mType == ProfileMessageBoxContentType.PROFILE_TEXT)
            {
                TextBoxDescription.Text = string.Empty;
            }
            Close();
        }

        /// <summary>
        /// Cancel Button clicked,close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            if (mType == ProfileMessageBoxContentType.PROFILE_IMPORT)
            {
                // Clearing selection and items means nothing can be read from the list after a
                // cancel, whereas OK leaves the selection intact.
                ProfilesList.SelectedItems.Clear();
                ProfilesList.Items.Clear();
            }
            else
            {
                TextBoxDescription.Text = string.Empty;
            }
            Close(); 
        }

        /// <summary>
        /// Decides which SetContent overload takes effect, which view gets focus on load, and what
        /// the OK and Cancel buttons clear.
        /// </summary>
        public enum ProfileMessageBoxContentType
        {
            PROFILE_IMPORT = 0,
            PROFILE_TEXT = 1
        }

        private ProfileMessageBoxContentType mType;
        /// <summary>
        /// Horizontal margin, in unscaled units, subtracted from the window width to size both
        /// content views.
        /// </summary>
        private const int ListWidthOffset = 40;

    }
}
