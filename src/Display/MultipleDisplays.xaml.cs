namespace GfxUI.Display
{
    using GfxUI.Common;
    using GfxUI.CustomControls;
    using GfxUI.DataHandler;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Resources;
    using igfxDHNLib;
    using MetroIntelGenericUIFramework.Common;
    using MetroIntelGenericUIFramework.CustomControls;
    using MetroIntelGenericUIFramework.ViewModels;
    using Utils = GfxUI.Utils;

    /// <summary>
    /// Interaction logic for MultipleDisplays.xaml
    /// </summary>
    public partial class MultipleDisplays : UserControl
    {
        /// <summary>
        /// This is to show the number of connected display devices.
        /// </summary>
        public int NumConnectedDevices;

        /// <summary>
        /// This is the count for the number of devices which are active - it will vary with Op. Modes.
        /// </summary>
        private int _numActiveDevices;

        // ID window
        private const double IdWindowSizeDefault = 0.5;
        private const double IdWindowSizeOnRequest = 0.5;
        private const uint IdWindowDurationDefault = 5000;

        /// <summary>
        /// Number of display paths searched when matching the selected and current topology.
        /// </summary>
        private const int MaxDisplayDevices = 3;

        /// <summary>
        /// Rotation bits for which the collage layout is treated as landscape.
        /// </summary>
        private const uint LandscapeRotationMask = 5;

        /// <summary>
        /// This is the Microsoft taskbar current size, default is 40 (might not change after 10.4).
        /// Since this is an applet, so assume this value is fixed.
        /// </summary>
        private const uint DefaultTaskBarSize = 40;

        /// <summary>
        /// Used to restore the topology if there is any change in the multiple controls for different modes 
        /// (also saved seperately, since there was no backup for source, target and primary information)
        /// </summary>
        CUI_GET_CURRCONFIG_ARGS _backupSelectedConfig;

        DisplayMainPage _displayMainPageInstance;

        double dpiX = 0.0, dpiY = 0.0;
        private bool showIDWindows = false; /* This is to show id windows based on press of identify button*/

        /// <summary>
        /// This is the number of active devices; changing it refreshes the images and options for the selected op mode.
        /// </summary>
        public int NumActiveDevices
        {
            get
            {
                return _numActiveDevices;
            }
            set
            {
                // Setting this property always re-runs UpdateImagesAndOptions for the current op
                // mode, so the count has to be assigned before callers rely on the refreshed
                // images. Any exception from the refresh is discarded here.
                _numActiveDevices = value;
                try
                {
                    UpdateImagesAndOptions(opModeList.CurrentSelected());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// This is the observable Collection of the main Options for monitors (where One is Single display and rest CDS)
        /// </summary>
        public readonly ObservableCollection<string> OpModeCollection = new ObservableCollection<string>();

        Collection<IdentityWindow> IdWindows = new Collection<IdentityWindow>();

        /// <summary>
        /// This was to resolve infinite loop that has been observed due to sync of main and light colored combobox.
        /// </summary>
        bool _internalUpdate = false;
        string identifyButtonString = Utils.LoadResource("Identify");
        string arrangeDisplaysDescString = Utils.LoadResource("ArrangeDisplayDesc");
        string arrangeDisplaysString = Utils.LoadResource("ArrangeDisplays");
        string detectButtonString = Utils.LoadResource("DetectDisplays");

        public MultipleDisplays()
        {
            /* Initialize the XAML    */
            InitializeComponent();

            /* Disable the VerticalScroll bars maneuvering in drop down for combo boxes*/
            comboBoxPrimary.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxSecondary.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxThird.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            /*Added changes to set Multidisplay.Xaml.Cs as datacontext for Common files*/
            this.DataContext = this;

            _displayMainPageInstance = Utils.DisplayMainPageInstance();
        }//eof constructor

        public GfxUtils.SelectionChangedDelegate OpModeSelectionChangedCallBack
        { get; set; }

        public GfxUtils.SelectionChangedDelegate PrimaryDisplaySelectionChangedCallBack
        { get; set; }

        public GfxUtils.SelectionChangedDelegate SecondaryDisplaySelectionChangedCallBack
        { get; set; }

        public GfxUtils.SelectionChangedDelegate ThirdDisplaySelectionChangedCallBack
        { get; set; }

        /// <summary>
        /// This method is called on load of Display Main Page and initializes its components like binding of its data, 
        /// setting of the Image source, layout of book displays or single perspective display, setting string from multiple language, width/length settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultipleDisplaysWindowLoaded(object sender, RoutedEventArgs e)
        {
            // object to call static methods from gfxUtils to load various common images
            imgDisplay.Source = GfxImages.GetImageSource("Displays_icon");
            primaryImage.Source = GfxImages.GetImageSource("lightBlueCircle");
            secondaryImage.Source = GfxImages.GetImageSource("lightBlueCircle");
            thirdImage.Source = GfxImages.GetImageSource("lightBlueCircle");
            
            // The Restore Defaults button is hidden while this tab is loaded and shown again on
            // unload.
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Collapsed;

            if (MainWindow.IsLandscape)
                LandscapeUI();
            else
                PortraitUI();
            txtProfile.Text = Utils.LoadResource("ProfileSelect");


            // set the tooltiip strings
            string bottomToolTip = GetOpModeToolTipString();
            // add the tool tip strings for next step, native resolution etc              
            var intelLabelControlViewModel = new IntelLabelControlViewModel(Utils.LoadResource("SelectDisplayMode"));
            lblDisplayMode.DataContext = intelLabelControlViewModel;
            ToolTipManager.SetToolTip(lblDisplayMode, bottomToolTip);
            txtPrimaryDisplay.Text = Utils.LoadResource("DisplayPrimaryDevice");
            intelLabelControlViewModel = new IntelLabelControlViewModel(Utils.LoadResource("SelectActiveDisplays"));
            lblActiveDisplays.DataContext = intelLabelControlViewModel;
            intelLabelControlViewModel = new IntelLabelControlViewModel(arrangeDisplaysString);
            lblArrangeDisplays.DataContext = intelLabelControlViewModel;
            identifyButton.Content = identifyButtonString;
            detectButton.Content = detectButtonString;

            // An empty localized label is how a platform turns a feature off: here the Detect
            // button, below the arrange area and the Identify button.
            if (detectButtonString.Equals("")) //This is for non cark platforms
            { detectButton.Visibility = Visibility.Collapsed; }

            // Only extended mode reads these labels at load. Other modes set visibility later
            // through UpdateImagesAndOptions.
            if (Utils.IsExtendedMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
            {
                if (arrangeDisplaysString.Equals("") || arrangeDisplaysDescString.Equals(""))
                {
                    lblArrangeDisplays.Visibility = Visibility.Collapsed;
                    canvasMonitorLayout.Visibility = Visibility.Collapsed;
                }
                else if (identifyButtonString.Equals(""))
                {
                    identifyButton.Visibility = Visibility.Collapsed;
                }
            }
            if (Utils.IsHybridMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
            {
                ShowOnlyHybridRelatedControls();
            }
        }

        public void ShowOnlyHybridRelatedControls()
        {
            txtWarning.Text = Utils.LoadResource("HybridWarning");
            DisplayPage.DisplaySettingsWindowInstance.HideDisplaySettingsControl(
                Utils.LoadResource("HybridWarning"), true);
            txtWarning.Visibility = Visibility.Visible;
            spColumn2.Visibility = Visibility.Collapsed;
            lblActiveDisplays.Visibility = Visibility.Collapsed;
            primaryDisplayGrid.Visibility = Visibility.Collapsed;
            secondaryDisplayGrid.Visibility = Visibility.Collapsed;
            thirdDisplayGrid.Visibility = Visibility.Collapsed;
        }

        public void SetIDWindowsVisibility(bool showIdWindows)
        {
            this.showIDWindows = showIdWindows;
        }

        public bool GetIDWindowsVisibility()
        {
            return this.showIDWindows;
        }

        /* This is to generate needed Tool Tip String based on the Op Modes..*/
        private string GetOpModeToolTipString()
        {
            string bottomToolTip = "";
            if (OpModeCollection.Contains(Utils.LoadResource("SingleDisplayMode")))
                bottomToolTip += Utils.LoadResource("TT_Single_Display");

            if (OpModeCollection.Contains(Utils.LoadResource("CloneDisplayMode")))
                bottomToolTip += Utils.LoadResource("TT_Clone_Display");

            if (OpModeCollection.Contains(Utils.LoadResource("ExtendedDisplayMode")))
                bottomToolTip += Utils.LoadResource("TT_Extended_Display");

            if (OpModeCollection.Contains(Utils.LoadResource("HybridDisplayMode")))
                bottomToolTip += Utils.LoadResource("TT_Hybrid_Display");
            return bottomToolTip;
        }

        /// <summary>
        /// This method hides any control if Edge Display , Collage controls are not on visible mode
        /// </summary>
        private void HideEDandCollageOptions()
        {
            CollapseEDPositionBox();
            lblArrangeDisplays.Visibility = Visibility.Collapsed;
            identifyButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This method shows the Position Window and Edge Display related controls
        /// </summary>
        private void ShowEDOptions()
        {
            lblArrangeDisplays.Visibility = Visibility.Visible;
            canvasMonitorLayout.Visibility = Visibility.Visible;
            opModeImage.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This method shows the single display image and controls when single device is selected.
        /// </summary>
        private void ShowOptionsForSingleDisplay()
        {
            DisplayPage.DisplaySettingsWindowInstance.ShowDisplaySettingsControl(false);
            opModeImage.Visibility = Visibility.Visible;
            opModeImage.Source = GfxImages.GetImageSource("single");
            this.comboBoxPrimary.Visibility = Visibility.Visible;
            this.comboBoxSecondary.Visibility = Visibility.Hidden;
            this.comboBoxThird.Visibility = Visibility.Hidden;

            HideEDandCollageOptions();

            CollapseMonitorNumbers();
        }

        /// <summary>
        /// This method collapses serial number of control.
        /// </summary>
        private void CollapseMonitorNumbers()
        {
            txtPrimaryDisplay.Visibility = primaryImage.Visibility = Visibility.Collapsed;

            secondaryImage.Visibility = Visibility.Collapsed;
            thirdImage.Visibility = Visibility.Collapsed;
            primaryImageContent.Visibility = Visibility.Collapsed;
            secondaryImageContent.Visibility = Visibility.Collapsed;
            thirdImageContent.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This method makes serial numbers visible.
        /// </summary>
        private void ShowMonitorNumbers()
        {
            txtPrimaryDisplay.Visibility = primaryImage.Visibility =
                                  Visibility.Visible;
            secondaryImage.Visibility = Visibility.Visible;
            // The third badge appears only when at least three displays are connected.
            thirdImage.Visibility = (NumConnectedDevices >= 3) ?
                                 Visibility.Visible : Visibility.Collapsed;

            primaryImageContent.Visibility = Visibility.Visible;
            secondaryImageContent.Visibility = Visibility.Visible;
            thirdImageContent.Visibility = (NumConnectedDevices >= 3) ?
                                 Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// This method invokes vertical list control event handler of OpModeSelectionChanged
        /// </summary>
        /// <param name="selection"></param>
        public void OpModeChanged(string selection)
        {
            lblActiveDisplays.Visibility = Visibility.Visible;
            txtWarning.Visibility = Visibility.Collapsed;
            if (OpModeSelectionChangedCallBack != null)
                OpModeSelectionChangedCallBack();
            UpdateImagesAndOptions(selection);
        }

        private void UpdateImagesAndOptions(string selection)
        {
            if (selection == null)
                return;

            spColumn2.Visibility = Visibility.Visible;

            if (selection.Equals(Utils.LoadResource("SingleDisplayMode")))
            {
                ShowOptionsForSingleDisplay();
            }//eOf single mode

            else if (selection.Equals(Utils.LoadResource("CloneDisplayMode")))
            {
                opModeImage.Visibility = Visibility.Visible;
                DisplayPage.DisplaySettingsWindowInstance.ShowDisplaySettingsControl(false);
                comboBoxSecondary.Visibility = Visibility.Visible;

                // The clone picture depends on NumActiveDevices, while whether the third combo
                // shows depends on NumConnectedDevices.
                opModeImage.Source = (NumActiveDevices >= 3) ?
                                     GfxImages.GetImageSource("triClone") :
                                     GfxImages.GetImageSource("dualClone");
                //Show/Hide combo based on the connected device
                comboBoxThird.Visibility = (NumConnectedDevices >= 3) ? Visibility.Visible : Visibility.Collapsed;
                this.comboBoxPrimary.Visibility = Visibility.Visible;

                // hide the numbers
                CollapseMonitorNumbers();

                // hide the ED options at this point
                HideEDandCollageOptions();

                // collapse the hidden items when the content becomes visible because of PC change
                CheckForThirdDisplayComboBox();

            }//eOf Clone mode
            else if (selection.Equals(Utils.LoadResource("ExtendedDisplayMode")))
            {
                opModeImage.Visibility = Visibility.Collapsed;
                ShowOptionsForExtended();
            }//eOf Extended mode
            else if (selection.Equals(Utils.LoadResource("HybridDisplayMode")))
            {
                //Show only Options related to Hybrid mode.
                ShowOnlyHybridRelatedControls();
            }//eOf Hybrid mode

            /* Lets switch gridSpan on OpModeList for Height Alignment..*/
            if (1 == OpModeCollection.Count)
            {  //set height only for Opmode list
                Grid.SetRowSpan(opModeList, 1);
            }
            else
            {//restore for rest of pieces
                Grid.SetRowSpan(opModeList, 2);
            }
        }

        /// <summary>
        /// This method shows Extended option related controls
        /// </summary>
        public void ShowOptionsForExtended()
        {
            DisplayPage.DisplaySettingsWindowInstance.ShowDisplaySettingsControl(false);
            // set the tooltip for Arrange Display
            ToolTipManager.SetToolTip(lblArrangeDisplays, arrangeDisplaysDescString);
            ShowEDOptions();
            this.comboBoxPrimary.Visibility = Visibility.Visible;
            this.comboBoxSecondary.Visibility = Visibility.Visible;
            //Show/Hide combo based on the connected device
            comboBoxThird.Visibility = (NumConnectedDevices >= 3) ? Visibility.Visible : Visibility.Collapsed;

            ShowMonitorNumbers();

            /* Verify for the Third and AutoHide if issue with Connection. This has been ignored in Hybrid Display.*/
            CheckForThirdDisplayComboBox();
        }

        private void CheckForThirdDisplayComboBox()
        {
            // A third combo whose only entry is "None" offers no real display, so it is hidden
            // along with its number badge. Hidden rather than collapsed keeps the rows aligned.
            if (this.comboBoxThird.Visibility == Visibility.Visible &&
                    this.comboBoxThird.Items.Count == 1 &&
                    this.comboBoxThird.Items[0].Equals(Utils.LoadResource("NoneDisplay")))
            {
                this.comboBoxThird.Visibility = Visibility.Hidden;
                this.thirdImage.Visibility = Visibility.Hidden;
                this.thirdImageContent.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// This method shows Edge Display related controls and grid to position the display.
        /// </summary>
        private void ShowEDPositionBox()
        {
            /* set the tooltip for Arrange Display */
            if (arrangeDisplaysString.Equals("") || arrangeDisplaysDescString.Equals(""))
            {
                canvasMonitorLayout.Visibility = Visibility.Collapsed;
            }
            else
            {
                canvasMonitorLayout.Visibility = Visibility.Visible;
            }
            UpdateIdentifyButtonStatus();
        }

        /// <summary>
        /// This method collapses Edge Display controls and position box
        /// </summary>
        private void CollapseEDPositionBox()
        {
            canvasMonitorLayout.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This method changes current orientation into Landscape UI
        /// </summary>
        public void LandscapeUI()
        {
            gridImage.Visibility = Visibility.Visible;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            // Landscape gives three columns in a 1 : 1.5 : 1.5 ratio. Portrait folds column 2 to
            // zero width and moves spColumn2 into column 1.
            contentGrid.ColumnDefinitions[1].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);

            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);

            Grid.SetRow(spColumn0Controls, 1);
            Grid.SetColumn(spColumn2, 2);

            Grid.SetRow(spColumn1, 0);
            Grid.SetColumn(spColumn1, 1);
            Grid.SetRow(spColumn1, 0);
            Grid.SetRowSpan(spColumn1, 3);
        }

        /// <summary>
        /// This method changes current orientation into Potrait UI
        /// </summary>
        public void PortraitUI()
        {
            gridImage.Visibility = Visibility.Collapsed;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[1].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0);

            contentGrid.RowDefinitions[0].Height = new GridLength(0.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.5, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

            Grid.SetRow(spColumn0Controls, 0);
            Grid.SetColumn(spColumn2, 1);

            Grid.SetRow(spColumn1, 1);
            Grid.SetColumn(spColumn1, 0);
            Grid.SetRow(spColumn1, 1);
            Grid.SetRowSpan(spColumn1, 2);
        }

        /// <summary>
        /// This method collapses window to position displays.
        /// </summary>
        public void CollapsePositionWindow()
        {
            CollapseEDPositionBox();
        }

        /// <summary>
        /// This method is event capturing mechanism for control PrimaryDisplay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrimaryDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PrimaryDisplaySelectionChangedCallBack != null)
                PrimaryDisplaySelectionChangedCallBack();
        }

        /// <summary>
        /// This method is event capturing mechanism for control Secondary Display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SecondaryDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SecondaryDisplaySelectionChangedCallBack != null)
                SecondaryDisplaySelectionChangedCallBack();
        }

        private void ComboBoxThirdPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab always closes the drop-down and lets focus move normally. Escape only acts when
            // the list is open, and it moves focus onward itself.
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape && comboBoxThird.IsDropDownOpen))
            {
                comboBoxThird.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    comboBoxThird.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                if (comboBoxThird.IsDropDownOpen)
                {
                    // Alt (Key.System) with the drop-down open keeps it open and swallows the key.
                    // With it closed, focus is cleared from the main window so menu access does
                    // not land in the combo.
                    comboBoxThird.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        private void ComboBoxSecondaryPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape && comboBoxSecondary.IsDropDownOpen))
            {
                comboBoxSecondary.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    comboBoxSecondary.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                if (comboBoxSecondary.IsDropDownOpen)
                {
                    comboBoxSecondary.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        private void ComboBoxPrimaryPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape && comboBoxPrimary.IsDropDownOpen))
            {
                comboBoxPrimary.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    comboBoxPrimary.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                if (comboBoxPrimary.IsDropDownOpen)
                {
                    comboBoxPrimary.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape && comboBoxProfile.IsDropDownOpen))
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
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// This method is event capturing mechanism for control Third Display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThirdDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox ThirdDisplay = sender as ComboBox;
            if (ThirdDisplay != null && ThirdDisplay.SelectedItem != null)
                SetIsThirdDisplayNone(ThirdDisplay.SelectedItem.Equals(Utils.LoadResource("NoneDisplay")),
                                        ThirdDisplay.SelectedItem as String);
        }
        public bool SetIsThirdDisplayNone(bool value, string temp)
        {
            bool status = false;
            if (!value)
            {
                // Single display mode always counts as one active device, whatever the third combo
                // shows. Otherwise a real third selection means three devices and "None" means
                // two.
                if (this.opModeList.CurrentSelected().Equals
                   (Utils.LoadResource("SingleDisplayMode")))
                    NumActiveDevices = 1;
                else
                    NumActiveDevices = 3;
                // Re-applies the chosen item to comboBoxThird after the NumActiveDevices refresh
                // has changed visibility and options.
                comboBoxThird.SelectedItem = temp;
            }
            else
            {
                if (this.opModeList.CurrentSelected().Equals
                   (Utils.LoadResource("SingleDisplayMode")))
                    NumActiveDevices = 1;
                else
                    NumActiveDevices = 2;
                // Returns true only when "None" was chosen for the third display.
                status = true;
            }
            if (ThirdDisplaySelectionChangedCallBack != null)
                ThirdDisplaySelectionChangedCallBack();
            return status;
        }

        /// <summary>
        /// This method will handle the click event on identify button.
        /// The id window task handles the identification of active displays
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IdentifyButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes any windows still open from an earlier click first, so repeated clicks never
            // stack duplicate ID windows.
            CloseIdWindows();
            ShowIdWindows(IdWindowSizeDefault, IdWindowDurationDefault);
        }

        #region User Control Properties
        public GfxUtils.SelectionChangedDelegate RemoveRestoreDefaultOption
        { get; set; }

        public void SelectOpmode(string item)
        {
            this.opModeList.Select(item);
        }
        /// <summary>
        /// This method initializes vertical list control containing opmodes 
        /// </summary>
        public void InitOpmodeList()
        {

            this.opModeList.Init(null, OpModeCollection, "", OpModeChanged);
            opModeList.ResizeToColumnWidth();
        }
        /// <summary>
        /// This method handles the event for Opmode selection- when it is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpmodeSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // OpModeList.Select can raise selection events back into this handler. The flag stops
            // that loop while the flag is set.
            if (_internalUpdate == true)
                return;

            System.Windows.Controls.ComboBox OpModeComboBox = sender as System.Windows.Controls.ComboBox;
            _internalUpdate = true;
            if (OpModeComboBox != null)
            {
                this.opModeList.Select(OpModeComboBox.SelectedItem as string);
            }
            _internalUpdate = false;
        }
        #endregion

        /// <summary>
        /// This method will handle the unloading of the display tab. This will show the restore defaults button again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultipleDisplaysWindowUnLoaded(object sender, RoutedEventArgs e)
        {
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Visible;
        }

        private void CalculateAvailableResolution(bool bIsSelectedTopology, ref uint HzRes, ref uint VtRes, int iDeviceIndex = 0)
        {
            CUI_GET_CURRCONFIG_ARGS tempConfigArgs = bIsSelectedTopology == true ?
                _displayMainPageInstance._selectedConfig : _displayMainPageInstance._currentConfig;

            // iDeviceIndex must be a valid index into pathInfo for the chosen config.
            // ShowIdWindows passes the matching current slot j.
            HzRes = tempConfigArgs.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceX;
            VtRes = tempConfigArgs.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceY;

            // The collage and bezel checks read the current config even when the selected config
            // supplied the source size. A selected topology in collage mode is only adjusted if
            // the current one is also collage.
            if (Utils.IsCollageMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
            {
                if (Utils.IsHorizontalCollage(tempConfigArgs.systemTopology.dwOpMode))
                {
                    // Removes the dwNumOfPaths - 1 bezels that lie between the tiles, then splits
                    // what is left evenly. For example, 5780 wide over 3 paths with bezels of 10
                    // and 10 gives (5780 - 20) / 3 = 1920. The values are unsigned, so bezels
                    // larger than the source size, or dwNumOfPaths of 0, leave nothing meaningful
                    // to compare here.
                    for (uint i = 0; i < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths - 1; i++)
                        HzRes -= Convert.ToUInt32(_displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[(int)i].lBezelX);
                    HzRes = HzRes / tempConfigArgs.systemTopology.dwNumOfPaths;
                }
                else if (Utils.IsVerticalCollage(tempConfigArgs.systemTopology.dwOpMode))
                {
                    for (uint i = 0; i < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths - 1; i++)
                        VtRes -= Convert.ToUInt32(_displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[(int)i].lBezelY);
                    VtRes = VtRes / tempConfigArgs.systemTopology.dwNumOfPaths;
                }
            }
        }


        /// <summary>
        /// This method is used to close all id windows
        /// </summary>
        public void CloseIdWindows()
        {
            // Closes only windows that are still loaded, then drops every entry, so the next
            // Identify starts with an empty list.
            foreach (IdentityWindow iw in IdWindows)
            {
                if (iw.IsLoaded)
                    iw.Close();
            }
            IdWindows.Clear();
        }

        public void CloseIdWindow(int index)
        {

            foreach (IdentityWindow iw in IdWindows)
            {
                // Identity holds the one-based label set in ShowIdWindows, so index 2 closes the
                // window labelled "3". The window stays in IdWindows after closing, and
                // CloseIdWindows later skips it because it is no longer loaded.
                if (iw.IsLoaded && index == Convert.ToInt32(iw.Identity) - 1)
                    iw.Close();
            }
        }

        /// <summary>
        /// This method will create and show an ID window for each display of the selected topology.
        /// </summary>
        public void ShowIdWindows(double winSizeFactor, uint duration)
        {
            try
            {
                for (int i = 0; i < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths; i++)
                {

                    double width = 0, height = 0, posX = 0, posY = 0;

                    IdentityWindow iw = new IdentityWindow();

                    // Finds the slot in the current topology whose target id matches selected path
                    // i, searching only the first MaxDisplayDevices slots. If no slot matches, j
                    // ends at MaxDisplayDevices and no ID window is created for that display.
                    int j = 0;
                    for (; j < MaxDisplayDevices; j++)
                    {
                        if (_displayMainPageInstance._selectedConfig.systemTopology.pathInfo[i].dwTargetId ==
                            _displayMainPageInstance._currentConfig.systemTopology.pathInfo[j].dwTargetId)
                            break;
                    }

                    if (j < MaxDisplayDevices)
                    {
                        uint DisplayWidth = 0, DisplayHeight = 0, BezelSizeX = 0;
                        uint currentRotation = _displayMainPageInstance._currentConfig.systemTopology.pathInfo[j].modeInfo.wRotation;
                        width = 300;
                        height = 300;
                        if (Utils.IsExtendedMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                        {

                            /* Calculate the position of the Identity Window.*/
                            Utils.GetXYForDisplay(_displayMainPageInstance._currentConfig.systemTopology.pathInfo[j].iLeft,
                                    _displayMainPageInstance._currentConfig.systemTopology.pathInfo[j].iTop, ref posX, ref posY);
                        }
                        else
                        {
                            /* Calculate the position of the Identity Window.*/
                            CalculateAvailableResolution(false, ref DisplayWidth, ref DisplayHeight, j);
                            Point StartPosition = GetIntelDisplaysStartPosition();
                            if (Utils.IsHorizontalCollage(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                            {
                                // Sums the horizontal bezels of displays 0 to j-1 only; the bezel
                                // after display j has no effect on where display j starts.
                                for (int k = 0; k < j; k++)
                                {
                                    BezelSizeX += Convert.ToUInt32(_displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[k].lBezelX);
                                }
                                // A rotation with none of the LandscapeRotationMask bits set keeps
                                // the collage on its main axis. Any other rotation moves the
                                // offset to the other axis, so a horizontal collage steps down in
                                // Y instead of across in X.
                                if ((currentRotation & LandscapeRotationMask) == 0)
                                {
                                    // Offset of display j is j full display widths plus the bezels
                                    // of every display before it, measured from the start position
                                    // of the first path. For example, width 1920, j = 2 and bezels
                                    // 10 + 10 give an X of 3860 plus StartPosition.X.
                                    posX = (DisplayWidth * j) + BezelSizeX + StartPosition.X;
                                    posY = StartPosition.Y;
                                }
                                else
                                {
                                    posY = (DisplayWidth * j) + BezelSizeX + StartPosition.Y;
                                    posX = StartPosition.X;
                                }
                            }
                            else if (Utils.IsVerticalCollage(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                            {
                                for (int k = 0; k < j; k++)
                                {
                                    // In vertical collage, BezelSizeX accumulates the vertical
                                    // (lBezelY) bezels despite its name.
                                    BezelSizeX += Convert.ToUInt32(_displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[k].lBezelY);
                                }
                                if ((currentRotation & LandscapeRotationMask) == 0)
                                {
                                    posX = StartPosition.X;
                                    posY = (DisplayHeight * j) + BezelSizeX + StartPosition.Y;
                                }
                                else
                                {
                                    posX = (DisplayHeight * j) + BezelSizeX + StartPosition.X;
                                    posY = StartPosition.Y;
                                }
                            }
                        }

                        iw.SetDimension(height, width);
                        iw.SetPosition(posX, posY);
                        // The window label is the one-based position in the selected topology (i +
                        // 1), while the geometry comes from the matching current slot j.
                        // CloseIdWindow relies on this label when it maps an index back to a
                        // window.
                        iw.Identity = (i + 1).ToString();
                        
                        if (Utils.IsRTL())
                        {
                            iw.Direction = System.Windows.FlowDirection.RightToLeft;
                        }

                        iw.Title = "IDWindow" + (i + 1).ToString();

                        iw.SetDuration(duration);
                        iw.PreviewId();
                        IdWindows.Add(iw);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        private System.Windows.Point GetIntelDisplaysStartPosition()
        {
            System.Windows.Point StartPosition = new System.Windows.Point(0, 0);
            // With no paths, the origin (0, 0) is used. Otherwise the start position is the
            // reported position of the first current path.
            if (_displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths > 0)
            {
                _CUI_INTEL_DISPLAYS_POSITION IntelDisplaysStartPosiotion = new _CUI_INTEL_DISPLAYS_POSITION();
                IntelDisplaysStartPosiotion.dwDisplayUID = _displayMainPageInstance._currentConfig.systemTopology.pathInfo[0].dwTargetId;
                Utils.GetIntelDisplaysPosition(ref IntelDisplaysStartPosiotion);
                StartPosition.X = IntelDisplaysStartPosiotion.Left;
                StartPosition.Y = IntelDisplaysStartPosiotion.Top;
            }
            return StartPosition;
        }

        /// <summary>
        /// This checks if the current selected topology have been initialized in the 
        /// current detected topology
        /// </summary>
        /// <returns></returns>
        private bool AreSelectedDevicesActive()
        {
            bool configInitalized = true;
            // Every one of the first NumActiveDevices selected paths must have a non-zero target
            // id present in the current topology. A zero id counts as not found, so an unset
            // selected path hides the Identify button.
            for (int j = 0; j < NumActiveDevices; j++)
            {
                bool found = false;
                for (int i = 0; i < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths; i++)
                {
                    if (_displayMainPageInstance._selectedConfig.systemTopology.pathInfo[j].dwTargetId != 0
                        && _displayMainPageInstance._selectedConfig.systemTopology.pathInfo[j].dwTargetId ==
                            _displayMainPageInstance._currentConfig.systemTopology.pathInfo[i].dwTargetId)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    configInitalized = false;
                    break;
                }
            }
            return configInitalized;
        }

        private Display.DisplayMainPage DisplayPage
        {
            get
            {
                return ((MainWindow)Application.Current.MainWindow).DisplayPage;
            }
        }


        /// <summary>
        /// This method hides or unhides identify depending upon current configuration.
        /// </summary>
        private void UpdateIdentifyButtonStatus()
        {
            // The Identify button shows only when all selected displays are active, the current
            // mode is extended or collage, and a localized label exists.
            if (AreSelectedDevicesActive())
            {
                if (Utils.IsExtendedMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode) ||
                  Utils.IsCollageMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                {
                    /* In case ID String is available then only Identify button to be seen. This is relevant in cark skus for identify button*/
                    if (identifyButtonString.Equals(""))
                    { identifyButton.Visibility = Visibility.Collapsed; }
                    else
                    { identifyButton.Visibility = Visibility.Visible; }
                }
                else
                    this.identifyButton.Visibility = Visibility.Collapsed;
            }
            else
                this.identifyButton.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// This method checks for topology changes in one of the config args updated in backup.
        /// </summary>
        /// <returns></returns>
        private bool CompareConfigurationWithBackup()
        {
            return (Utils.CompareConfigs(_displayMainPageInstance._selectedConfig, _backupSelectedConfig, true));
        }

        /// <summary>
        /// This method resets config variables to their default states.
        /// </summary>
        private void ClearBackupTopology()
        {
            // Resets the backup to an empty config, so the next comparison treats any selected
            // config as changed.
            _backupSelectedConfig = new igfxDHNLib.CUI_GET_CURRCONFIG_ARGS();
        }

        /// <summary>
        /// This method will update the display tab in multiple display mode if it has been modified
        /// </summary>
        public void OnConfigurationChanged()
        {
            // A selected config that differs from the backup is re-evaluated by mode. Only collage
            // mode refreshes the backup, so other modes keep comparing against the last collage
            // snapshot.
            if (!CompareConfigurationWithBackup())
            {
                if (Utils.IsHybridMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
                {
                    //Show only Options related to Hybrid mode.
                    ShowOnlyHybridRelatedControls();
                }

                if (Utils.IsCollageMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
                {
                    igfxDHNLib.CUI_AVAILABLE_DISPLAYS availabeDisplays = new igfxDHNLib.CUI_AVAILABLE_DISPLAYS();
                    DataHandler.DisplayConfig.GetAvailableDevices(ref availabeDisplays);
                    NumConnectedDevices = (int)availabeDisplays.dwTotalDisplays;
                    CollapseEDPositionBox();
                    showIDWindows = true;
                    // Stores the selected collage config as the new backup, so later calls with an
                    // unchanged collage take the else branch.
                    Utils.CloneConfig(_displayMainPageInstance._selectedConfig, ref _backupSelectedConfig);
                }
                else
                    if (Utils.IsExtendedMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
                {
                    // Fewer than three paths means no third display, so only the window labelled
                    // "3" is closed.
                    if (_displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths < 3)
                        CloseIdWindow(2);

                    UpdateIdentifyButtonStatus();
                }
                else
                {
                    CloseIdWindows();
                }
            }
            else
            {
                if (_displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths < 3)
                    CloseIdWindow(2);

                UpdateIdentifyButtonStatus();
            }

            // Runs after both branches, so in extended mode the third-window close and the
            // Identify refresh can happen twice in one call.
            if (Utils.IsExtendedMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
            {
                if (_displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths < 3)
                    CloseIdWindow(2);

                UpdateIdentifyButtonStatus();
            }
        }

        /// <summary>
        /// This method handles the event for Collage status selection- when it is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollageStatusChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_internalUpdate == true)
                return;

            System.Windows.Controls.ComboBox CollageStatusComboBox = sender as System.Windows.Controls.ComboBox;
        }


        /// <summary>
        /// Handles the window resize.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultipleDisplaysWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            contentGrid.Width = e.NewSize.Width;
            contentGrid.Height = e.NewSize.Height;
        }

        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void positionWindowED_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            positionWindowED.Width = e.NewSize.Width;
            positionWindowED.Height = e.NewSize.Height;
        }

        private void detectButton_Click(object sender, RoutedEventArgs e)
        {
            bool bDDStatus = false;
            string msg = string.Empty;

            // bDDStatus reports whether detection succeeded and chooses between the failure text
            // and the success text. Both are shown in the same OK-only dialog.
            DisplayConfig.ForceDetectDisplay(ref bDDStatus);

            if (!bDDStatus)
            {
                msg = Utils.LoadResource("DetectFailPopup1")+ Utils.LoadResource("DetectFailPopup2");
                
            }
            else
            {
                msg = Utils.LoadResource("DetectSuccessPopup");
            }

            string topText = Settings.GetAppName();
            GfxMessageBoxResult r = default(GfxMessageBoxResult); //set to default
            r = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, msg, topText, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") }, false, 0, string.Empty);
        }

        private void contentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the position box at 40% of the grid height and 34% of its width; for example,
            // a 500 by 600 grid gives 200 high by 204 wide.
            positionWindowED.Height = 0.4 * e.NewSize.Height;
            positionWindowED.Width = 0.34 * e.NewSize.Width;
        }
    }
}
