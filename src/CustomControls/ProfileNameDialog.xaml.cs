/*
 * Owned, draggable dialog for naming a profile: either entering a name for a new one or, in rename
 * mode, showing the current name read-only beside a box for the new name. Each edit caps a box at
 * 32 characters and enables OK only when the trimmed text is non-empty. OK rejects names
 * containing a backslash, asterisk, slash, colon, angle bracket, question mark, pipe, double quote
 * or ampersand; it shows a warning, clears the offending box, and sets DialogResult only when
 * every checked name passes. Callers set ProfileName after construction and read ProfileName or
 * NewProfileName once the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GfxUI.DataHandler;
using MessageBox = GfxUI.CustomControls.GfxMessageBoxControl;
using MessageBoxButton = MetroIntelGenericUIFramework.Common.GfxMessageBoxButton;
using MessageBoxImage = MetroIntelGenericUIFramework.Common.GfxMessageBoxImage;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Interaction logic for ProfileNameDialog.xaml
    /// </summary>
    public partial class ProfileNameDialog : Window
    {
        /// <summary>
        /// Name of the existing profile; keeps the setter value in rename mode and is replaced by
        /// the typed text when OK accepts a name in create mode.
        /// </summary>
        private string _mSzProfileName;
        /// <summary>
        /// Stays null until OK accepts a new name in rename mode, so it is meaningful only after a
        /// true DialogResult in that mode.
        /// </summary>
        private string _mSzNewProfileName;
        /// <summary>
        /// True for rename mode; fixed in the constructor and used on load to choose which box gets
        /// focus.
        /// </summary>
        private readonly bool _mBRenameCtrl;
        /// <summary>
        /// The setter also fills the first text box, which exists only once InitializeComponent has
        /// run in the constructor.
        /// </summary>
        public string ProfileName
        {
            get
            {
                return _mSzProfileName;
            }
            set
            {
                _mSzProfileName = value;
                textBoxProfileName.Text = value; 
            }
        }

        public string NewProfileName
        {
            get
            {
                return _mSzNewProfileName;
            }
        }

        public ProfileNameDialog(FrameworkElement owner, bool bRenameCtrl)
        {  
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag.ToString());
            
            Owner = FrameworkElementExtension.GetParentWindow(owner);

            MinWidth = 350;
            if (Utils.IsWin8_1orAbove())
            {
                double scale = 1;
                double dpiChangeFactor = 1;
                MetroIntelGenericUIFramework.Common.Utils.getScaleFactor(out scale, out dpiChangeFactor);
                if (scale != 0 && dpiChangeFactor != 0)
                {
                    MinWidth = MinWidth * scale;
                }
            }

            // The width follows the owner's longer side: a 1600 by 900 owner gives about 390, and
            // MinWidth of 350, or 525 at scale 1.5, sets the floor.
            if (owner.ActualHeight < owner.ActualWidth)
            {
                Width = owner.ActualWidth / 4.1;
            }
            else
            {
                Width = owner.ActualHeight / 4.1;
            }
            InitializeComponent();
            _mBRenameCtrl = bRenameCtrl;
            MsgBoxTitle.Text = Settings.GetAppName();
            this.Title = Settings.GetAppName();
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

            lblProfileName.Text = Utils.LoadResource("ProfileName");
            lblNewProfileName.Text = Utils.LoadResource("NewProfileName");
            btnOK.Content = Utils.LoadResource("OK");
            btnCancel.Content = Utils.LoadResource("Cancel");

            // In create mode the name box is editable and the new-name row is hidden; in rename
            // mode only the new-name box is editable, which BtnOkClick uses to tell the modes
            // apart.
            if (!bRenameCtrl)
            {
                textBoxProfileName.IsReadOnly = false;
                lblNewProfileName.Visibility = Visibility.Hidden;
                textBoxNewProfileName.Visibility = Visibility.Hidden;
            }
            else
            {
                textBoxProfileName.IsReadOnly = true;
            }

            MouseLeftButtonDown += delegate { DragMove(); };
        }

        /// <summary>
        /// OK button clicked,set the output text, close the messagebox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            bool bIsNewProfileNameValid = true;

            // Part I for existing Profile
            string szTempExistingProfileName = textBoxProfileName.Text;
            // This runs in both modes, so a read-only current name with a forbidden character also
            // shows the warning and blocks acceptance.
            bool bIsExistingProfileNameValid = BValidProfileName(szTempExistingProfileName);
                
            if (!(textBoxProfileName.IsReadOnly == true))
            {
                if (bIsExistingProfileNameValid == false)
                {
                    // The flag stays false, so DialogResult is not set and the emptied box waits
                    // for a new entry.
                    textBoxProfileName.Text = "";
                    // do not do return here !! 
                    // let user to enter new 
                }
                else if (szTempExistingProfileName.Contains("\\"))
                {
                    string szMsg = Utils.LoadResource("ProfilesErrorInvalidData") + Utils.LoadResource("ProfileNameEnterAgain");
                    MessageBox.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szMsg, Settings.GetAppName(), MessageBoxImage.Warning, MessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                    textBoxProfileName.Text = "";
                    bIsExistingProfileNameValid = false;
                }
                else
                {
                    // Only an accepted name replaces the stored one, so a rejected attempt leaves
                    // ProfileName at its previous value.
                    _mSzProfileName = textBoxProfileName.Text;
                }
            }

            // Part II for NEW Profile
            string szTempNewProfileName = textBoxNewProfileName.Text;
            // A read-only current name means rename mode, the only mode where the new-name box is
            // checked; in create mode bIsNewProfileNameValid stays true.
            if (textBoxProfileName.IsReadOnly == true)
            {
                bIsNewProfileNameValid = BValidProfileName(szTempNewProfileName);
                if (bIsNewProfileNameValid == false)
                {
                    textBoxNewProfileName.Text = "";
                    // do not do return here !
                    // let user to enter new 
                }
                else if (szTempNewProfileName.Contains("\\"))
                {
                    string szMsg = Utils.LoadResource("ProfilesErrorInvalidData") + Utils.LoadResource("ProfileNameEnterAgain");
                    MessageBox.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szMsg, Settings.GetAppName(), MessageBoxImage.Warning, MessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                    textBoxNewProfileName.Text = "";
                    bIsNewProfileNameValid = false;
                }
                else
                {
                    _mSzNewProfileName = textBoxNewProfileName.Text;
                }
            }

            // Setting DialogResult closes a dialog shown with ShowDialog and makes it return true;
            // on failure the window stays open for another try.
            if (bIsExistingProfileNameValid && bIsNewProfileNameValid)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Shows the warning itself whenever it returns false. An empty string contains none of the
        /// characters and passes; OK is kept disabled for empty text by the change handlers
        /// instead.
        /// </summary>
        private bool BValidProfileName(string tempProfileName)
        {
            bool bResult = true;
            if (tempProfileName.Contains('\\') || tempProfileName.Contains('*')
                || tempProfileName.Contains('/') || tempProfileName.Contains(':')
                || tempProfileName.Contains('<') || tempProfileName.Contains('>')
                || tempProfileName.Contains('?') || tempProfileName.Contains('|')
                || tempProfileName.Contains('\"') || tempProfileName.Contains('&'))
            {
                string szMsg = Utils.LoadResource("ProfilesErrorInvalidData") + Utils.LoadResource("ProfileNameEnterAgain");
                MessageBox.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szMsg, Settings.GetAppName(), MessageBoxImage.Warning, MessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Cancel Button clicked,close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBoxProfileNameChanged(object sender, TextChangedEventArgs e)
        {
            TextBox boxProfileName = (TextBox)sender;
            // Deferring with BeginInvoke lets this change finish before the warning and truncation
            // run. Example: pasting 40 characters keeps the first 32; the truncation raises this
            // handler again, but 32 is not over the limit, so it does not repeat.
            if (boxProfileName.Text.Length > 32)
            {
                // defer the length check so the text box finishes its update before the message box is shown
                Dispatcher.BeginInvoke(new Action(() => {
                    ValidateAndUpdateProfileName(sender);
                }));
            }

            string szTempStringProfileName = boxProfileName.Text;
            szTempStringProfileName = szTempStringProfileName.Trim();
            // Whitespace-only text, such as three spaces, trims to length 0 and disables OK.
            btnOK.IsEnabled = (szTempStringProfileName.Length > 0);
        }

        private void TextBoxNewProfileNameChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBoxNewName = (TextBox)sender;
            if (textBoxNewName.Text.Length > 32)
            {
                // defer the length check so the text box finishes its update before the message box is shown
                Dispatcher.BeginInvoke(new Action(() => {
                    ValidateAndUpdateProfileName(sender);
                }));
            }

            string szTempStringProfileName = textBoxNewName.Text;
            szTempStringProfileName = szTempStringProfileName.Trim();
            btnOK.IsEnabled = (szTempStringProfileName.Length > 0);
        }

        private void ValidateAndUpdateProfileName(object sender)
        {
            TextBox changed = (TextBox)sender;
            if (changed != null)
            {
                string szMsg = Utils.LoadResource("ProfilesErrorNameLengthExceeded");
                MessageBox.ShowDialogMe(this, WindowStartupLocation.CenterOwner, szMsg, Settings.GetAppName(), MessageBoxImage.Warning, MessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                // Keeps the first 32 characters and puts the caret after them, so typing continues
                // at the end.
                changed.Text = changed.Text.Substring(0, 32);
                changed.CaretIndex = changed.Text.Length;
            }
        }

        private void ProfileNameDialogWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Utils.IsWin8_1orAbove())
            {
                Visual windowVisual = GetVisualChild(0);
                MetroIntelGenericUIFramework.Common.Utils.scaleUI(windowVisual);
            }           
            // Rename mode focuses the new-name box and takes the read-only box out of the tab
            // order; create mode does the reverse.
            if (_mBRenameCtrl)
            {
                Keyboard.Focus(textBoxNewProfileName);
                textBoxProfileName.IsTabStop = false;
            }
            else
            {
                Keyboard.Focus(textBoxProfileName);
                textBoxNewProfileName.IsTabStop = false;
            }
            // OK starts disabled even when ProfileName already filled a box; in this class only
            // the text-change handlers set it back to enabled.
            btnOK.IsEnabled = false;
        }

        private void MouseCaptureHandler(object sender, MouseEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Read-only boxes, such as the current name in rename mode, never open the virtual
            // keyboard.
            if (tb != null && !tb.IsReadOnly)
            {
                Preferences pref = new Preferences();
                pref.GetPreferences(); // this is REQUIRED

                // The keyboard opens only when the saved preference flag is true and
                // IsOsWin8AndAbove returns true.
                if (Convert.ToBoolean(pref.PrefInfo.bShowVirtualKeyBorad) && pref.IsOsWin8AndAbove())
                {
                    Utils.OpenVirtualKeyBoard();
                }
            }
        }

    }
}
