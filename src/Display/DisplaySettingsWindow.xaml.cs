/*
 * A WPF user control with a display picker, a profile picker and a content area that switches
 * between a general-settings page and a color page. Each page is created once, on first use, and
 * reused after that. On load and on every resize, it lays out its grids for landscape or portrait
 * according to MainWindow.IsLandscape. It then arranges the warning area using the operating mode
 * of the configuration selected on the display main page. A change in the display picker is passed
 * to up to two callbacks that other code assigns. The show and hide methods switch the picker
 * controls and the warning panel, then run the arrangement again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using Resources;
using GfxUI;
using igfxDHNLib;
using igfxLHMLib;

namespace GfxUI.Display
{
    /// <summary>
    /// window class that holds display UI controls and DisplaySettingsWindow.xaml
    /// </summary>
    public partial class DisplaySettingsWindow : UserControl
    {
        public static uint uiDeviceID;
        public static uint uiDevices;
        public static uint uiActiveDevices;

        public DisplaySettingsWindow()
        {
            InitializeComponent();
            // Sets the first text. The Loaded handler reloads SelectDisplay through the overload
            // that also takes gridSelectDisplay.
            txtSelectDisplay.Text = Utils.LoadResource("SelectDisplay");
            txtProfile.Text = Utils.LoadResource("ProfileSelect");
        }

        public void LoadGeneralSettingsControls()
        {
            // Clearing first leaves exactly one page in contentGrid, which IsColorPageActive reads
            // as Children[0]. It also means the cached instance is never added a second time while
            // it is still a child.
            contentGrid.Children.Clear();
            contentGrid.Children.Add(DisplayGeneralSettingsControlInstance);
        }

        public void LoadColorSettingsControls()
        {
            contentGrid.Children.Clear();
            contentGrid.Children.Add(DisplayColorControlInstance);
        }

        private void DisplayWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Limits touch panning in both pickers' scroll viewers to vertical. SetCurrentValue
            // changes the value without replacing a binding or style setter.
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxChooseDisplay.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            imgDisplay.Source = GfxImages.GetImageSource("Displays_icon");
            string selectDisplayBoxContent = Utils.LoadResource("SelectDisplay", gridSelectDisplay);
            txtSelectDisplay.Text = selectDisplayBoxContent;

            // Check orientation and set whether landscape or portrait UI
            if (MainWindow.IsLandscape == true)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }
        }
        
        /// <summary>
        /// Built on first access by the ?? assignment and kept afterwards, so the page keeps its
        /// state across page switches.
        /// </summary>
        private DisplayGeneralSettingsControl _displayGeneralSettingsControl;
        public DisplayGeneralSettingsControl DisplayGeneralSettingsControlInstance
        {
            get
            {
                return _displayGeneralSettingsControl ?? (_displayGeneralSettingsControl = new DisplayGeneralSettingsControl());
            }
        }

        private DisplayColorControl _displayColorControl;
        public DisplayColorControl DisplayColorControlInstance
        {
            get
            {
                return _displayColorControl ?? (_displayColorControl = new DisplayColorControl());
            }
        }

        /// <summary>
        /// Called from the display picker's SelectionChanged handler. When it is null, nothing is
        /// notified.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate DisplaySelectionChangedCallBack_ForGeneralSettings
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate DisplaySelectionChangedCallBack_ForColor
        {
            get;
            set;
        }

        public bool IsColorPageActive()
        {
            // One of the Load methods must have run first: if contentGrid is empty, Children[0]
            // throws. Reading DisplayColorControlInstance creates the color page if it does not
            // exist yet.
            if (contentGrid.Children[0] == DisplayColorControlInstance)
                return true;
            return false;
        }

        private void ComboBoxChooseDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both callbacks run whichever page is showing, with the general-settings callback
            // first.
            if (this.DisplaySelectionChangedCallBack_ForGeneralSettings != null)
                this.DisplaySelectionChangedCallBack_ForGeneralSettings();

            if (this.DisplaySelectionChangedCallBack_ForColor != null)
                this.DisplaySelectionChangedCallBack_ForColor();
        }

        public void LandscapeUI()
        {
            gridImage.Visibility = Visibility.Visible;
            // Star widths of 1 and 3 give the image column a quarter of the width. Row stars of
            // 4.5, 3 and 2.5 add up to 10, so the rows get 45%, 30% and 25% of the height.
            displaySettingsGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            displaySettingsGrid.ColumnDefinitions[1].Width = new GridLength(3, GridUnitType.Star);
            gridColumn1.ColumnDefinitions[1].Width = new GridLength(11.8, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);
            Grid.SetRow(spColumn0ControlsRow1, 1);
            Grid.SetColumn(spColumn0ControlsRow1, 0);
            // In landscape, spColumn1 fills the whole right column across all three rows.
            Grid.SetRow(spColumn1, 0);
            Grid.SetColumn(spColumn1, 1);
            Grid.SetRowSpan(spColumn1, 3);
            Grid.SetColumnSpan(spColumn1, 1);
            selectDisplayGrid.ColumnDefinitions[0].Width = new GridLength(0.4, GridUnitType.Star);
            selectDisplayGrid.ColumnDefinitions[1].Width = new GridLength(6.3, GridUnitType.Star);
            selectDisplayGrid.ColumnDefinitions[2].Width = new GridLength(5.9, GridUnitType.Star);
            Grid.SetColumn(selectDisplayGrid, 1);

            // The warning layout is applied last because it changes rows, spans and visibility
            // that this method has just set.
            ArrangeDisplaySettingsControlsAndWarnMessage(true);
        }

        public void PortraitUI()
        {
            gridImage.Visibility = Visibility.Hidden;
            // Hides the image and splits the width 1.7 to 1.3, about 57% to 43%. Row stars of 0.6,
            // 1.5 and 1 add up to 3.1.
            displaySettingsGrid.ColumnDefinitions[0].Width = new GridLength(1.7, GridUnitType.Star);
            displaySettingsGrid.ColumnDefinitions[1].Width = new GridLength(1.3, GridUnitType.Star);
            gridColumn1.ColumnDefinitions[1].Width = new GridLength(10.8, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[1].Height = new GridLength(1.5, GridUnitType.Star);
            displaySettingsGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            Grid.SetRow(spColumn0ControlsRow1, 0);
            Grid.SetColumn(spColumn0ControlsRow1, 1);
            // The row of spColumn1 is not set here. The arrangement call below puts it in row 0 or
            // row 1, depending on whether the warning layout applies.
            Grid.SetColumn(spColumn1, 0);
            Grid.SetRowSpan(spColumn1, 2);
            selectDisplayGrid.ColumnDefinitions[0].Width = new GridLength(0.25, GridUnitType.Star);
            selectDisplayGrid.ColumnDefinitions[1].Width = new GridLength(3.7, GridUnitType.Star);
            selectDisplayGrid.ColumnDefinitions[2].Width = new GridLength(0.25, GridUnitType.Star);
            Grid.SetColumn(selectDisplayGrid, 0);
            spColumn1Margin.Visibility = Visibility.Hidden;

            ArrangeDisplaySettingsControlsAndWarnMessage(false);
        }

        private void ArrangeDisplaySettingsControlsAndWarnMessage(bool IsLandscape)
        {
            // The warning layout applies in hybrid mode, or in collage mode while collage is not
            // enabled (dwEnableCollageMode is 0). In every other case the normal layout is used.
            if (Utils.IsHybridMode(Utils.DisplayMainPageInstance().SelectedConfig().systemTopology.dwOpMode) ||
                (Utils.IsCollageMode(Utils.DisplayMainPageInstance().SelectedConfig().systemTopology.dwOpMode) &&
                Utils.DisplayMainPageInstance().SelectedConfig().systemTopology.collageConfig.dwEnableCollageMode == 0))
            {
                if (IsLandscape == true)
                {
                    spColumn1Margin.Visibility = Visibility.Hidden;
                    // The warning band is 1.5/20 of the grid height, for example 30 when the
                    // height is 400. The Height used here is set in the SizeChanged handler.
                    WarnMessageGrid.Height = 1.5 * displaySettingsGrid.Height / 20;
                    // With no row definitions, txtWarning fills the single implicit row. A
                    // Grid.Row of 1 left over from portrait is clamped to that row.
                    WarnMessageGrid.RowDefinitions.Clear();
                    txtWarning.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    txtWarning.Margin = new Thickness(0, 0, 0, 0);
                    spColumn0ControlsRow1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                }
                else
                {
                    // In portrait with a warning, spColumn1 stays in row 0 and one column, which
                    // leaves the lower area for the warning.
                    Grid.SetRow(spColumn1, 0);
                    Grid.SetColumnSpan(spColumn1, 1);
                    // Twice the landscape band, 3/20 of the height, for example 60 when the height
                    // is 400. The band is split into two equal rows with the text in the lower
                    // one.
                    WarnMessageGrid.Height = 3 * displaySettingsGrid.Height / 20;
                    WarnMessageGrid.RowDefinitions.Clear();
                    RowDefinition rdTop = new RowDefinition();
                    rdTop.Height = new GridLength(0.5, GridUnitType.Star);
                    RowDefinition rdBottom = new RowDefinition();
                    rdBottom.Height = new GridLength(0.5, GridUnitType.Star);
                    WarnMessageGrid.RowDefinitions.Add(rdTop);
                    WarnMessageGrid.RowDefinitions.Add(rdBottom);
                    Grid.SetRow(txtWarning, 1);
                    txtWarning.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    txtWarning.Margin = new Thickness(0, 5, 0, 0);
                    spColumn0ControlsRow1.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                }
            }
            else
            {
                if (IsLandscape == true)
                {
                    // In landscape without a warning, the right-column margin that PortraitUI and
                    // the warning branch hide is shown again.
                    spColumn1Margin.Visibility = Visibility.Visible;
                    spColumn0ControlsRow1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                }
                else
                {
                    // In portrait without a warning, spColumn1 moves to row 1 and spans both
                    // columns.
                    Grid.SetRow(spColumn1, 1);
                    Grid.SetColumnSpan(spColumn1, 2);
                    spColumn0ControlsRow1.VerticalAlignment = VerticalAlignment.Center;
                }
            }
            return;
        }

        public void ShowDisplaySettingsControl(bool bShowWarning = false)
        {
            txtSelectDisplay.Visibility = Visibility.Visible;
            comboBoxChooseDisplay.Visibility = Visibility.Visible;
            gridSelectDisplay.Visibility = Visibility.Visible;
            contentGrid.Visibility = Visibility.Visible;

            if (bShowWarning)
            {
                // The collage warning is built by joining two resource strings.
                txtWarning.Text = Utils.LoadResource("CollageWarning") + Utils.LoadResource("CollageSelectAfterApplyWarning");
                spCollageWarning.Visibility = Visibility.Visible;
            }
            else
            {
                spCollageWarning.Visibility = Visibility.Hidden;
            }

            // Run again because the visibility changes above can switch the layout between warning
            // and normal.
            ArrangeDisplaySettingsControlsAndWarnMessage(MainWindow.IsLandscape);
        }

        public void HideDisplaySettingsControl(string strWarningMessage, bool bShowWarning = false)
        {
            txtSelectDisplay.Visibility = Visibility.Hidden;
            comboBoxChooseDisplay.Visibility = Visibility.Hidden;
            gridSelectDisplay.Visibility = Visibility.Hidden;
            contentGrid.Visibility = Visibility.Hidden;

            // If bShowWarning is false, the panel keeps the visibility an earlier call gave it.
            if (bShowWarning)
            {
                txtWarning.Text = strWarningMessage;
                spCollageWarning.Visibility = Visibility.Visible;
            }

            ArrangeDisplaySettingsControlsAndWarnMessage(MainWindow.IsLandscape);
        }

        /// <summary>
        /// Activate Alt +F4 keyboard work on Profile Combobox while Alt is pressed by shift focus to window
        /// </summary>
        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab, or Escape while the list is open, closes the list. Escape also moves focus to
            // the next element and is marked handled so it goes no further.
            if (e.Key == Key.Tab || (e.Key == Key.Escape && comboBoxProfile.IsDropDownOpen == true))
            {
                comboBoxProfile.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    comboBoxProfile.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                if (comboBoxProfile.IsDropDownOpen)
                {
                    comboBoxProfile.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        private void DisplaySettingsPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
			// Copies the new size onto the grid so that its Height is a real number for the
			// twentieth-based sizes used below and in the warning layout.
			displaySettingsGrid.Width = e.NewSize.Width;
            displaySettingsGrid.Height = e.NewSize.Height;

            // adjust contentGrid height for the current orientation
            UpdateContentGridHeight();

            ArrangeDisplaySettingsControlsAndWarnMessage(MainWindow.IsLandscape);
        }

        private void UpdateContentGridHeight()
        {
            // The content area takes 16.8/20 of the height in landscape and 16.15/20 in portrait.
            // For a height of 400 that is 336 or 323.
            double ContentGridHeight = (MainWindow.IsLandscape ? (double)16.8 : (double)16.15);
            contentGrid.Height = ContentGridHeight * (displaySettingsGrid.Height / 20);
        }

        /// <summary>
        /// Activate Alt +F4 keyboard work on Select display while Alt is pressed by shift focus to window
        /// </summary>
        private void ComboBoxChooseDisplayPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles keys the same way as ComboBoxProfilePreviewKeyDown, but for the display
            // picker.
            if (e.Key == Key.Tab || (e.Key == Key.Escape && comboBoxChooseDisplay.IsDropDownOpen == true))
            {
                comboBoxChooseDisplay.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    comboBoxChooseDisplay.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                if (comboBoxChooseDisplay.IsDropDownOpen)
                {
                    comboBoxChooseDisplay.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
