using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using MetroIntelGenericUIFramework.Common;

namespace GfxUI.CustomControls
{
    public partial class GfxMessageBoxControl : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Only a public constant; nothing shown reads it, and it hides the inherited Margin
        /// property of the window.
        /// </summary>
        public const int Margin = 2;
        int nButtons;
        /// <summary>
        /// Scale captured at construction time; compared with the scale seen on later layout
        /// updates to detect a change.
        /// </summary>
        public double scaleOldX = 1.0;
        public double scaleOldY = 1.0;
        /// <summary>
        /// Composite format string where {0} receives the remaining seconds, e.g. "Closing in {0}
        /// s" shows "Closing in 5 s".
        /// </summary>
        public string SecondCounterFormat;

        /// <summary>
        /// Decides whether the countdown timer is created on load and stopped on close; timer stays
        /// null while this is false.
        /// </summary>
        private bool timerOn;
        /// <summary>
        /// Stays None unless a button handler or the countdown sets it, so closing by other means
        /// returns None.
        /// </summary>
        private GfxMessageBoxResult mSelectedOption = GfxMessageBoxResult.None;
        private DispatcherTimer timer;
        private int seconds;

        /// <summary>
        /// Gets or sets the buttons shown in the messagebox.
        /// </summary>
        public GfxMessageBoxButton Button { get; set; }

        /// <summary>
        /// Gets or sets the image of the messagebox.
        /// </summary>
        public GfxMessageBoxImage Image { get; set; }

        /// <summary>
        /// This event handler is used for the countdown, depending on how many seconds were set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This property is for the current countdown time.
        /// </summary>
        public int SecondCounter
        {
            get
            {
                return seconds;
            }
            // Raises PropertyChanged on every set, even when the value does not change.
            set
            {
                seconds = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SecondCounter"));
                }
            }
        }

        /// <summary>
        /// Creates as many columns for gridView as used in the messagebox.
        /// </summary>
        /// <param name="nColumn">Number of columns that should be created.</param>
        public void CreateColumnDefinition(int nColumn)
        {
            // Zero or negative nColumn adds nothing; columns are appended, so calling twice
            // doubles the grid.
            for (int i = 0; i < nColumn; i++)
            {
                ColumnDefinition columnDef = new ColumnDefinition();
                columnDef.Width = new GridLength(1, GridUnitType.Star);
                ContentGrid.ColumnDefinitions.Add(columnDef);
            }
        }

        /// <summary>
        /// Creates a button and links the passed event handler.
        /// </summary>
        /// <param name="eh">The event handler that handles the clicking of the button.</param>
        /// <param name="text">The name/title that is displayed on the button.</param>
        /// <param name="column">The column where the button is inserted at.</param>
        /// <param name="isDefault">States if the passed button should be default button or flyout button.</param>
        private void CreateMessageBoxButton(RoutedEventHandler eh, string text, int column, bool isDefault)
        {
            // Button goes in row 1 of ContentGrid; row 0 holds the text and row 2 the countdown
            // label.
            Button b = new Button();
            // Only one button per layout is passed as default, so Enter triggers that button and
            // it gets focus on load.
            if (isDefault)
            {
                b.Style = (Style)this.TryFindResource("DefaultFlyoutPushButtonStyle");
                b.IsDefault = true;
            }
            else
            {
                b.Style = (Style)this.TryFindResource("FlyoutPushButtonStyle");
            }
            b.Margin = new Thickness(15, 12, 15, 11);

            // ContentGrid direction is reset for every button; ShowDialog sets it again
            // afterwards, so the last write wins.
            if (Utils.IsRTL())
            {
                this.ContentGrid.FlowDirection = FlowDirection.RightToLeft;
                b.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.ContentGrid.FlowDirection = FlowDirection.LeftToRight;
                b.FlowDirection = FlowDirection.LeftToRight;
            }

            b.Content = text;
            b.Click += new RoutedEventHandler(eh);
            Grid.SetRow(b, 1);
            Grid.SetColumn(b, column);
            this.ContentGrid.Children.Add(b);
        }

        /// <summary>
        /// Shows Dialog in Startuplocation, with displayed text, caption and buttons. 
        /// Needs list of names that is shown on the buttons. Starts a timer according to predefined values.
        /// </summary>
        /// <param name="loc">Starts The Dialog in the same location the user opened the messagebox from. 
        /// OwnerCenter = the center of the parent window. 
        /// CenterScreen = center of the screen. </param>
        /// <param name="messageBoxText">The displayed message box text.</param>
        /// <param name="caption">Caption that is shown in the upper left corner.</param>
        /// <param name="img">The messagebox image.</param>
        /// <param name="button">All buttons that should be displayed in the Messagebox.</param>
        /// <param name="buttontitle">The names of buttons in the correct order.</param>
        /// <param name="timerOn">If true, countdown will be started.</param>
        /// <param name="seconds">The time in seconds for which the Messagebox exists.</param>
        /// <param name="inputLabelText">Format of the countdown text.</param>
        public void ShowDialog(WindowStartupLocation loc, string messageBoxText, string caption, GfxMessageBoxImage img, GfxMessageBoxButton button, List<string> buttontitle, bool timerOn, int seconds, string inputLabelText)
        {
            // set private variables
            this.Button = button;
            this.Image = img;
            // Must be set before the label and load handler read it, since both branch on it.
            this.timerOn = timerOn;
            // set public variables
            this.Title = "  " + caption + "  ";
            // set public text
            this.MsgBoxTitle.Text = "  " + caption + "  ";
            this.SecondCounter = seconds;
            this.SecondCounterFormat = inputLabelText;

            // With a null or empty format the label keeps its XAML content; TimerTick still
            // formats it, which would throw there and be swallowed.
            if (!string.IsNullOrEmpty(this.SecondCounterFormat))
            {
                this.labelSeconds.Content = String.Format(SecondCounterFormat, SecondCounter.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }

            // if timer is off, collapse label
            if (!this.timerOn)
            {
                this.labelSeconds.Visibility = Visibility.Collapsed;
            }

            // OK layout drops the third row; the countdown label is still assigned to row 2, and a
            // grid clamps an out-of-range row to the last one.
            if (Button == GfxMessageBoxButton.OK)
            {
                // if only button is OK, get rid off empty third row.
                ContentGrid.RowDefinitions.RemoveAt(2);
            }

            // create the correct message buttons and depending on how many,
            // create a grid that has as many columns as there are buttons to set.
            switch (Button)
            {
                // Layouts with an outer padding column use nButtons + 2 columns and place buttons
                // from column 1, e.g. OKCancel gives 4 columns with buttons in 1 and 2, centring
                // the pair.
                case GfxMessageBoxButton.OK:
                    this.nButtons = 1;
                    this.CreateColumnDefinition(this.nButtons + 2);
                    // buttontitle must hold at least as many entries as the layout needs, else
                    // indexing throws ArgumentOutOfRangeException.
                    this.CreateMessageBoxButton(this.BtnOkClick, buttontitle[0], 1, true);
                    break;
                case GfxMessageBoxButton.OKCancel:
                    this.nButtons = 2;
                    this.CreateColumnDefinition(this.nButtons + 2);
                    this.CreateMessageBoxButton(this.BtnOkClick, buttontitle[0], 1, true);
                    this.CreateMessageBoxButton(this.BtnCancelClick, buttontitle[1], 2, false);
                    break;
                case GfxMessageBoxButton.YesNo:
                    this.nButtons = 2;
                    this.CreateColumnDefinition(this.nButtons + 2);
                    this.CreateMessageBoxButton(this.BtnYesClick, buttontitle[0], 1, true);
                    this.CreateMessageBoxButton(this.BtnNoClick, buttontitle[1], 2, false);
                    break;
                case GfxMessageBoxButton.YesNoCancel:
                    this.nButtons = 3;
                    this.CreateColumnDefinition(this.nButtons + 2);
                    this.CreateMessageBoxButton(this.BtnYesClick, buttontitle[0], 1, true);
                    this.CreateMessageBoxButton(this.BtnNoClick, buttontitle[1], 2, false);
                    this.CreateMessageBoxButton(this.BtnCancelClick, buttontitle[2], 3, false);
                    break;
                // Four buttons fill the width with no padding columns, starting at column 0.
                case GfxMessageBoxButton.YesNoYestoAllNoToAll:
                    this.nButtons = 4;
                    this.CreateColumnDefinition(this.nButtons);
                    this.CreateMessageBoxButton(this.BtnYesClick, buttontitle[0], 0, true);
                    this.CreateMessageBoxButton(this.BtnNoClick, buttontitle[1], 1, false);
                    this.CreateMessageBoxButton(this.BtnYesToAllClick, buttontitle[2], 2, false);
                    this.CreateMessageBoxButton(this.BtnNoToAllClick, buttontitle[3], 3, false);
                    break;
                // No buttons and no columns are created; the dialog can then only close through
                // the countdown or the window itself.
                case GfxMessageBoxButton.CustomUnzip:
                    break;
                default:
                    break;
            }

            if (Utils.IsRTL())
            {
                ContentGrid.FlowDirection = FlowDirection.RightToLeft;
                tbDesc.FlowDirection = FlowDirection.RightToLeft;
                labelSeconds.FlowDirection = FlowDirection.RightToLeft;
                MessageBoxTitleBar.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                ContentGrid.FlowDirection = FlowDirection.LeftToRight;
                tbDesc.FlowDirection = FlowDirection.LeftToRight;
                labelSeconds.FlowDirection = FlowDirection.LeftToRight;
                MessageBoxTitleBar.FlowDirection = FlowDirection.LeftToRight;
            }

            // Set TextDescription
            tbDesc.Text = messageBoxText;
            tbDesc.TextAlignment = TextAlignment.Center;
            // Span is nButtons + 2 even for the four-button layout that has only 4 columns; a grid
            // clamps an overlong span to the columns present.
            tbDesc.SetValue(Grid.ColumnSpanProperty, (this.nButtons + 2));
            //set label
            labelSeconds.SetValue(Grid.ColumnSpanProperty, (this.nButtons + 2));
            

            // Shows the newly created messagebox window with all its properties.
            this.WindowStartupLocation = loc;
            // Blocks until the window closes; mSelectedOption is final after this returns.
            this.ShowDialog();
        }

        /// <summary>
        /// Shows the messagebox with passed parameters.
        /// </summary>
        /// <param name="owner">The owner of the messagebox, is needed for the parent of the dispatcher timer and for handling the location it should be opening at.</param>
        /// <param name="loc">Startup location.</param>
        /// <param name="messageBoxText">Text displayed in the messagebox.</param>
        /// <param name="caption">Caption of messagebox.</param>
        /// <param name="img">The messagebox image.</param>
        /// <param name="button">All buttons that should be displayed in messagebox.</param>
        /// <param name="buttontitle">List of the titles of the buttons.</param>
        /// <param name="timerOn">States if timer is on.</param>
        /// <param name="seconds">States the time in seconds that the messagebox should be displayed for.</param>
        /// <param name="inputLabelText">The text to be displayed in Label.</param>
        /// <returns>Returns the result of the button the user pressed.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We need to catch generic exception.")]
        public static GfxMessageBoxResult ShowDialogMe(FrameworkElement owner, WindowStartupLocation loc, string messageBoxText, string caption, GfxMessageBoxImage img, GfxMessageBoxButton button, List<string> buttontitle = null, bool timerOn = false, int seconds = 0, string inputLabelText = "")
        {
            // Without a title list, an OK box gets its plain title.
            if (buttontitle == null)
            {
                buttontitle = (GfxMessageBoxButton.OK == button) ? new List<string> { Utils.LoadResource("OK") } : new List<string>();
            }
            // Empty text, caption or title list returns None without showing a window.
            if (string.IsNullOrEmpty(messageBoxText) || string.IsNullOrEmpty(caption) || buttontitle.Count == 0)
            {
                return GfxMessageBoxResult.None;
            }
            // create messagebox control and dispatcher timer
            GfxMessageBoxControl ucIML = new GfxMessageBoxControl(owner);
            // Shows the newly created instance with its properties.
            ucIML.ShowDialog(loc, messageBoxText, caption, img, button, buttontitle, timerOn, seconds, inputLabelText);

            // Read after the modal loop ends, so it holds the choice or Cancel from the countdown.
            return ucIML.mSelectedOption;
        }

        /// <summary>
        /// Adjusts Size of MessageBoxControl/ContentControl according to the owner they are 
        /// assigned to, and if the device is in landscape or portrait mode (calculates sizes by using the ratio from width divided by height)
        /// </summary>
        /// <param name="owner">The parent that opens the messagebox. Use the onwer framework element. </param>
        public GfxMessageBoxControl(FrameworkElement owner)
        {
            //Gets current language of the OS.
            this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag.ToString());
            // Make sure that the owner window is set as owner window of this messagebox.
            this.Owner = owner.GetParentWindow();

            // Resizing messagebox depending on the height and the height of the owner framework element.
            if (owner.ActualHeight < owner.ActualWidth)
            {
                // Landscape owner: the shorter side drives height. E.g. a 1920x1080 owner gives
                // 1080/3.02 ≈ 358 high and 1920/1.85 ≈ 1038 wide, then clamped by MaxWidth to 580.
                this.Height = owner.ActualHeight / 3.0200;
                this.Width = owner.ActualWidth / 1.85;
            }
            else
            {
                // Portrait owner swaps the sides so the box keeps a landscape shape.
                this.Height = owner.ActualWidth / 3.0200;
                this.Width = owner.ActualHeight / 1.85;
            }
            // Setting MinSizes
            this.MinHeight = 160;
            // Min and max limits override the computed size, so width always ends between 400 and
            // 580.
            this.MinWidth = 400;
            this.MaxWidth = 580;
            // Called before InitializeComponent with false, so it only records the current scale
            // and touches no visual.
            UpdateUILayout(false);
            InitializeComponent();

            // Functionality to be able to drag Messageboxes
            this.MouseLeftButtonDown +=
            delegate
            {
                // Any left press on the window that is not handled, such as by a button, starts a
                // drag, since WindowStyle None leaves no system title bar.
                this.DragMove();
            };

            // Creates the window and sets the scale accordingly
            this.Loaded += new RoutedEventHandler(this.IntelMessageBoxLoaded);

            //closing stops the timer
            this.Closing += new System.ComponentModel.CancelEventHandler(IntelMessageBoxClosing);
        }

        /// <summary>
        /// Sets messagebox result to OK and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the OK Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.OK;
            // Clearing focus before Close moves focus away from the pressed button; the same
            // sequence is repeated in every result handler.
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }

        /// <summary>
        /// Sets messagebox result to Cancel and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the Cancel Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.Cancel;
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }

        /// <summary>
        /// Sets messagebox result to YES and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the YES Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnYesClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.Yes;
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }

        /// <summary>
        /// Sets messagebox result to No and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the No Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnNoClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.No;
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }

        /// <summary>
        /// Sets messagebox result to YES to all and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the YES to all Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnYesToAllClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.YesToAll;
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }
        /// <summary>
        /// Sets messagebox result to NO to all and closes the messagebox.
        /// </summary>
        /// <param name="sender">Handles the event where the user clicked the NO to all Button.</param>
        /// <param name="e">Event argument.</param>
        private void BtnNoToAllClick(object sender, RoutedEventArgs e)
        {
            this.mSelectedOption = GfxMessageBoxResult.NoToAll;
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
            Close();
        }

        /// <summary>
        /// Event handler for the timer created inside of the messagebox. 
        /// If time is over, the messagebox closes and cancels. 
        /// If there are still seconds left, decrease current value by one and update the text.
        /// </summary>
        /// <param name="sender">Handles the timer ticks.</param>
        /// <param name="e">Event argument.</param>
        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                UpdateUILayout(true);
                // Counts down to 1 and closes on the next tick, so a value of 5 shows 5,4,3,2,1
                // and closes about 5 s after load; 0 or 1 closes on the first tick.
                if (this.seconds > 1)
                {
                    this.SecondCounter = this.SecondCounter - 1;
                    labelSeconds.Content = String.Format(SecondCounterFormat, SecondCounter.ToString(System.Globalization.CultureInfo.CurrentCulture));
                }
                else
                {
                    // Stopped before closing so no further tick runs while the window is closing.
                    timer.Stop();
                    // Expiry reports Cancel; null sender and args are fine since the handler
                    // ignores them.
                    BtnCancelClick(null, null);
                }
            }
            catch (Exception)
            {
                //empty
            }
        }

        /// <summary>
        /// This method is handling the closing of the messagebox window. If the timer has been turned on and messagebox has now closed stop the timer.
        /// </summary>
        /// <param name="sender">Handles the event where the user closes the messagebox by hand.</param>
        /// <param name="e">Event argument (here: CancelEventHandler Type).</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Explanation: We do not expect anything to catch here. This is just done in case something unexpected happens, so that the program does not crash.")]
        private void IntelMessageBoxClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Guarded by timerOn because timer is only created when the countdown is on.
                if (timerOn)
                {
                    timer.Stop();
                }
            }
            catch (Exception)
            {
                //empty
            }
        }

        /// <summary>
        /// Updates the Messagebox content so that it follows the very same scaling as the owner.
        /// </summary>
        /// <param name="bNotInit">True, if the this method is supposed to actually update size.</param>
        private void UpdateUILayout(bool bNotInit = false)
        {
            double scaleX = 1.0;
            double scaleY = 1.0;
            Utils.GetDPI(ref scaleX, ref scaleY);

            // A zero scale from GetDPI would give an infinite factor below, so such a result is
            // ignored.
            if (scaleX != 0.0 && scaleY != 0.0)
            {
                if (bNotInit)
                {
                    // Visual child 0 is the window's root content, which carries the layout
                    // transform.
                    Visual child = GetVisualChild(0);
                    ScaleTransform st = new ScaleTransform(scaleX, scaleY);
                    // Only acts when both axes changed; a change in one axis alone removes any
                    // transform.
                    if (scaleOldX != scaleX && scaleOldY != scaleY)
                    {
                        // Inverse of the starting scale, e.g. started at 1.25 gives 0.8; any
                        // factor under 1 is then replaced by a fixed 0.9.
                        scaleX = 1.0 / scaleOldX;
                        scaleY = 1.0 / scaleOldY;
                        if (1.0 > scaleX || 1.0 > scaleY)
                        {
                            scaleX = scaleY = 0.9;
                        }
                        st = new ScaleTransform(scaleX, scaleY);

                        //Work around the unknown child types 
                        child.SetValue(FrameworkElement.LayoutTransformProperty, st);

                        this.FontSize = GfxUI.Converters.FontSizeCalculator.GetDynamicFontSize(scaleX, GfxUI.Converters.DefaultTextFontSize.MinFont, GfxUI.Converters.DefaultTextFontSize.MaxFont);
                    }
                    else
                    {
                        child.SetValue(FrameworkElement.LayoutTransformProperty, null);
                    }
                }
                else
                {
                    scaleOldX = scaleX;
                    scaleOldY = scaleY;
                }
            }
        }

        private void IntelMessageBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Runs the scaling check once the visual tree exists, unlike the constructor call.
            UpdateUILayout(true);

            // Sets the focus on the first default button added.
            foreach (Button button in this.ContentGrid.Children.OfType<Button>().Where(button => button.IsDefault.Equals(true)))
            {
                button.Focus();
            }

            //starting the timer if turned on.
            if (!timerOn)
            {
                return;
            }

            //make it visible
            this.labelSeconds.Visibility = Visibility.Visible;
            //timer
            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(TimerTick);
            // One-second interval; the dispatcher runs ticks on the UI thread, so they may fire
            // late but never concurrently.
            timer.Interval = new TimeSpan(0, 0, 1); // one second
            timer.Start();
        }
    }
}
