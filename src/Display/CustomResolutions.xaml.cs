/*
 * Lets the user pick a display, see its custom resolutions, add one from a typed width and height,
 * or remove one. On load the control sets its layout and then fills the display combo from the
 * devices that DisplayConfig and CCustomModeApp report. Selecting a display stores its id in
 * customModesData.devID, which every later list, add and remove call uses. The sub-tab and app-bar
 * callbacks switch between the add, remove and help grids and the buttons on DisplayMainPage.
 * Every successful add or remove reloads the mode lists and then refreshes the resolution controls
 * of the display main page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using igfxDHNLib;
using GfxUI.DataHandler;
using Resources;
using GfxUI.CustomControls;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUI.Display
{
	/// <summary>
	///  This class implements custom display resoultions 
	/// </summary>
	public partial class CustomResolutions : UserControl
    {
        #region "Variables"

        /// <summary>
        /// Data initialized at the beginning
        /// </summary>
        private CCustomModes customModesData = new CCustomModes();

        /// <summary>
        /// Tab captions in the order add, remove, help; the first one is the tab selected at start,
        /// and handlers compare selections against freshly loaded copies of these same strings.
        /// </summary>
        private readonly ObservableCollection<string> customModeFeaturesList;
        /// <summary>
        /// Filled by GetCustomModeDeviceList with the mode list of each device whose Modelist is
        /// not null.
        /// </summary>
        private List<_CUI_CUSTOM_MODE_LIST> customModesList = new List<_CUI_CUSTOM_MODE_LIST>();
        /// <summary>
        /// One formatted "width x height" string per mode returned by GetCustomModes, in the same
        /// order as BasicMode.AddedModes and including repeats, so an index found here is also an
        /// index into AddedModes.
        /// </summary>
        private List<string> basicadvModesList = new List<string>();
        /// <summary>
        /// Filled by DisplayConfig.GetAvailableDevices; dwTotalDisplays bounds the loop over
        /// DisplayDevices.
        /// </summary>
        private CUI_AVAILABLE_DISPLAYS dispDevList = new CUI_AVAILABLE_DISPLAYS();
        /// <summary>
        /// Request passed by ref to AddCustomMode; the outcome is read back from its
        /// ErrorInfo.extendedError.
        /// </summary>
        private _CUI_ADD_CUSTOM_MODE addBasicMode = new _CUI_ADD_CUSTOM_MODE();
        /// <summary>
        /// Re-read through the data handler after each removal.
        /// </summary>
        private CUI_GET_CURRCONFIG_ARGS currConfig = new CUI_GET_CURRCONFIG_ARGS();

        /// <summary>
        /// Flag to defined which mode is selected for add or remove
        /// </summary>
        private int tabSelection = 0;

        /// <summary>
        /// Static, so it is shared by every instance: set to true when the selected display reports
        /// no custom mode support, and cleared when a supported display is selected afterwards,
        /// which is the only time the not-supported message is hidden again.
        /// </summary>
        public static bool BIsWidi = false;

        private const int CUSTOM_RES_SUPPORT = 1;

        #endregion "Variables"

        #region "Constructor"
        /// <summary>
        /// Constructor for the UserControl CustomRes
		/// </summary>		
        public CustomResolutions()
        {
            // Must run first so that the named XAML controls used below exist.
            InitializeComponent();
            // SetCurrentValue sets the attached panning mode without replacing any binding or
            // style value on the combo.
            comboCustomMode.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            imageSelectedDisplay.Source = GfxImages.GetImageSource("Displays_icon");
            // XAML bindings on this control resolve against its own properties.
            this.DataContext = this;

            currConfig = new CUI_GET_CURRCONFIG_ARGS();

            customModeFeaturesList = new ObservableCollection<string> {
                                                                            Utils.LoadResource("CustomModeAdd"),
                                                                            Utils.LoadResource("CustomModeLabelRemove"),
                                                                            Utils.LoadResource("CustomModeHelp")
                                                                        };
            // Gives the tab control the number of tabs, their captions, the add tab as the initial
            // selection and the callback that handles tab changes.
            CustomModeFeaturesTabControl.Init(customModeFeaturesList.Count, customModeFeaturesList, customModeFeaturesList[0],
                                              CustomModeFeaturesTabChanged);

            helpAddCustomMode.Header = Utils.LoadResource("CustomModeAdd");
            lblCustomModeDevice.Text = Utils.LoadResource("SelectDisplay");
            labelCustomModeRemoveText.Text = Utils.LoadResource("CustomModeRemoveText");
            labelCustomModeListBasic.Text = Utils.LoadResource("CustomResolutionsList");
        }
        #endregion "Constructor"

        #region "Event_Handlers"

        /// <summary>
        /// Click event for the sub tab user controls
        /// </summary>
        /// <param name="selection"></param>
        private void CustomModeFeaturesTabChanged(string selection)
        {
            // An unrecognised caption leaves tabSelection at 0 and changes no grids.
            tabSelection = 0;

            // The tab is chosen by its localized caption text, not by position, so a caption must
            // match the string loaded for it in the constructor.
            if (selection.Equals(Utils.LoadResource("CustomModeAdd")))
            {
                tabSelection = 0;
                AddTabSelected();
            }
            if (selection.Equals(Utils.LoadResource("CustomModeLabelRemove")))
            {
                tabSelection = 1;
                RemoveTabSelected();
            }
            if (selection.Equals(Utils.LoadResource("CustomModeHelp")))
            {
                tabSelection = 2;
                HelpTabSelected();
            }
        }

        /// <summary>
        /// Click event for the app bar buttons
        /// </summary>
        /// <param name="selection"></param>
        public void appBar_AppButtonClick(object selection)
        {
            // The button is identified by the same localized captions as the tabs; after a removal
            // the remove button is re-evaluated because the list may now be empty.
            if (selection.Equals(Utils.LoadResource("CustomModeAdd")))
            {
                AddBasicMode();
            }
            else if (selection.Equals(Utils.LoadResource("CustomModeLabelRemove")))
            {
                RemoveCustomMode();
                EnableOrDisableRemoveButton();
            }
        }

        /// <summary>
        /// Function which makes visible the add custom mode controls and hides remove and tooltip controls. 
        /// </summary>
        private void AddTabSelected()
        {
            //add mode controls
            contentGridAdd.Visibility = Visibility.Visible;

            //remove mode controls
            contentGridRemove.Visibility = Visibility.Collapsed;

            //help mode controls
            contentGridHelp.Visibility = Visibility.Collapsed;

            //enable the appbar buttons
            DisplayMainPage.addButton.Visibility = Visibility.Visible;
            // On the add tab only the add button is shown.
            DisplayMainPage.removeButton.Visibility = Visibility.Collapsed;

            // The add tab lists basic modes only, while the remove tab asks for all modes.
            ShowAllCustomModes(Utils.CUI_FLAG_BASIC_MODE);
        }

        /// <summary>
        /// Function which makes visible the remove custom mode controls and hides add and tooltip controls.
        /// </summary>
        private void RemoveTabSelected()
        {
            //add mode controls
            contentGridAdd.Visibility = Visibility.Collapsed;

            //remove mode controls
            contentGridRemove.Visibility = Visibility.Visible;

            //tooltip controls
            contentGridHelp.Visibility = Visibility.Collapsed;

            // GetCustomModes stores the result in BasicMode.AddedModes whatever flag is passed, so
            // the remove path always works on that list.
            ShowAllCustomModes(Utils.CUI_FLAG_ALL_MODE);

            // Runs after the list is refilled, so the enabled state matches the new item count.
            EnableOrDisableRemoveButton();
        }

        /// <summary>
        /// Acts only on the remove tab (tabSelection 1); there the remove button is shown and
        /// enabled only when comboRemoveMode has at least one item.
        /// </summary>
        private void EnableOrDisableRemoveButton()
        {
            if (1 == tabSelection)
            {
                DisplayMainPage.addButton.Visibility = Visibility.Collapsed;
                DisplayMainPage.removeButton.Visibility = Visibility.Visible;

                if (IsEmptyCustomModeList)
                {
                    DisplayMainPage.UpdateButton(DisplayMainPage.removeButton, false);
                }
                else
                {
                    DisplayMainPage.UpdateButton(DisplayMainPage.removeButton, true);
                }
            }
        }

        /// <summary>
        /// Function which makes visible the tooltip controls and hides add and remove custom mode controls
        /// </summary>
        private void HelpTabSelected()
        {
            // hide the appbar buttons
            DisplayMainPage.addButton.Visibility = Visibility.Collapsed;
            // The help tab shows neither app-bar button.
            DisplayMainPage.removeButton.Visibility = Visibility.Collapsed;

            //add mode controls
            contentGridAdd.Visibility = Visibility.Collapsed;

            //remove mode controls
            contentGridRemove.Visibility = Visibility.Collapsed;

            //tooltip controls
            contentGridHelp.Visibility = Visibility.Visible;
            // Help texts are reloaded each time the help tab opens.
            FillHelpText();
        }

        /// <summary>
        /// Finds the device by its display string rather than by combo index, because
        /// InitCustomMode leaves collage entries out of the combo.
        /// </summary>
        private void BasicSelected()
        {
            if (-1 != comboCustomMode.SelectedIndex)
            {
                _CUI_CUSTOM_MODE_DEVICE info = customModesData.DevList.Find(d => Utils.GetDeviceDisplayStrings(d.devId).Equals(comboCustomMode.SelectedItem));
                // A devId of 0 is treated as no matching device.
                if (0 != info.devId)
                {

                    // Lists basic modes for the device stored in customModesData.devID.
                    InitBasicCustomMode(info);
                }
            }
        }

        /// <summary>
        /// Load event for the Customres form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomResLoaded(object sender, RoutedEventArgs e)
        {
            // Arabic (Saudi Arabia) and Hebrew (Israel) UI cultures get a right-to-left layout for
            // the control and its settings grid.
            if (Thread.CurrentThread.CurrentUICulture.Name == "ar-SA" ||
                Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
            {
                FlowDirection = FlowDirection.RightToLeft;
                this.displaySettingsGrid.FlowDirection = FlowDirection.RightToLeft;
            }

            // The orientation layout is chosen once, when the control loads.
            if (MainWindow.IsLandscape)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }

            scrollViewer.PanningMode = PanningMode.Both;
            // Marking boundary feedback as handled stops the window from bouncing when touch
            // panning reaches the end of the scroll area.
            scrollViewer.ManipulationBoundaryFeedback += scrollViewer_ManipulationBoundaryFeedback;
            // Labels are set before Init so that the resulting-mode label already shows the format
            // filled with 0 and 0.
            InitBasicControls();
            Init();
        }


        /// <summary>
        /// Marking the event handled suppresses the window bounce at the edge of a touch pan.
        /// </summary>
        void scrollViewerAdv_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Initializes the labels of the basic mode controls
        /// </summary>
        private void InitBasicControls()
        {
            // The chained assignment gives the help label and the entry label the same text.
            this.helpLabelWidth.Text = this.lblBasicActiveWidth.Text = Utils.LoadResource("CustomModeHPixels");
            this.helpLabelHeight.Text = this.lblBasicActiveHeight.Text = Utils.LoadResource("CustomModeVLines");
            // Starts as the list format filled with 0 and 0 until the user types values.
            this.labelResultingMode.Text = String.Format(Utils.LoadResource("NewCustomSourceModeListFormat"), 0, 0);
            this.labelResultingModeText.Text = Utils.LoadResource("CustomModeResultingResolution") + " ";
        }

        /// <summary>
        /// initializes the controls for the Custom Resolution screen
        /// </summary>
        public void Init()
        {
            // Text boxes are cleared before the device list is rebuilt.
            ClearBasicCustomModeDetails();
            InitDeviceControls();
        }

        /// <summary>
        /// To get the device details
        /// </summary>
        private void GetCustomModeDeviceList()
        {
            // DevList is rebuilt from scratch on every call.
            customModesData.DevList.Clear();
            DisplayConfig.GetAvailableDevices(ref dispDevList);

            // One DevList entry is added per reported display, in order, so DevList[nCounter] is
            // the entry just added.
            for (int nCounter = 0; nCounter < dispDevList.dwTotalDisplays; nCounter++)
            {
                _CUI_CUSTOM_MODE_DEVICE modes = CCustomModeApp.GetCustomModeDevice(
                    dispDevList.DisplayDevices[nCounter].ulCUIID);
                // The returned struct's devId is overwritten with the display's CUI id, so later
                // lookups by devId match this display.
                modes.devId = dispDevList.DisplayDevices[nCounter].ulCUIID;
                customModesData.DevList.Add(modes);

                _CUI_CUSTOM_MODE_LIST info = CCustomModeApp.GetCustomModeList(customModesData.DevList[nCounter].devId,
                                                                              Utils.CUI_FLAG_ALL_MODE);
                // Only lists with a non-null Modelist are kept.
                if (null != info.Modelist)
                {
                    customModesList.Add(info);
                }
            }
        }

        /// <summary>
        /// To bind the Custom Modes
        /// </summary>
        private void InitCustomMode()
        {
            // The combo is disabled while it is being refilled.
            int nCounter = 0;
            comboCustomMode.IsEnabled = false;

            //clear the existing resolution items
            comboCustomMode.SelectedIndex = -1;
            // SelectedIndex is reset before Clear so the combo holds no selection into the removed
            // items.
            comboCustomMode.Items.Clear();
            String collageDisplayString = Utils.LoadResource("DeviceNameCollageDisplay");

            for (nCounter = 0; nCounter < customModesData.DevList.Count; nCounter++)
            {
                String modeString = Utils.GetDeviceDisplayStrings(customModesData.DevList[nCounter].devId);
                // Collage display entries are skipped, so combo positions do not line up with
                // DevList; this is why handlers look devices up by name.
                if (modeString.Equals(collageDisplayString) == false)
                {
                    comboCustomMode.Items.Add(Utils.GetDeviceDisplayStrings(customModesData.DevList[nCounter].devId));
                }
            }
            comboCustomMode.IsEnabled = true;
            // Selecting the first display raises SelectionChanged, which stores that display's
            // devID and sets up the current tab.
            comboCustomMode.SelectedIndex = 0;
            
            // On the add tab, the basic mode list is loaded again for the display just selected.
            if ((CustomModeFeaturesTabControl.CurrentSelected().Equals(Utils.LoadResource("CustomModeAdd"))))
            {
                BasicSelected();
            }
        }

        private void InitDeviceControls()
        {
            GetCustomModeDeviceList();
            // The device list has to be fetched before the combo can be filled from it.
            InitCustomMode();
        }

        /// <summary>
        /// Function to clear the basic mode data
        /// </summary>
        private void ClearBasicCustomModeDetails()
        {
            textboxCustomModeBasicActiveHorizontalPixels.Text = string.Empty;
            textboxCustomModeBasicActiveVerticalLines.Text = string.Empty;
        }

        /// <summary>
        /// method to set the UI for Portrait mode
        /// </summary>
        public void PortraitUI()
        {
            //hide the image grid
            displayImageGrid.Visibility = Visibility.Collapsed;

            // Portrait: two equal columns, the image grid hidden, the content in column 0 across
            // rows 1 and 2, and the not-supported message spanning both columns of row 1.
            this.displaySettingsGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            this.displaySettingsGrid.ColumnDefinitions[1].Width = new GridLength(1.5, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[1].Height = new GridLength(1.5, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            Grid.SetColumn(this.customModeContents, 0);
            Grid.SetRow(this.customModeContents, 1);
            Grid.SetRowSpan(this.customModeContents, 2);
            Grid.SetRow(this.LandscapeColumnOne, 0);
            Grid.SetRow(this.NoCustomResSupportMessage, 1);
            Grid.SetColumn(this.NoCustomResSupportMessage, 0);
            Grid.SetColumnSpan(this.NoCustomResSupportMessage, 2);
        }

        /// <summary>
        /// method to set the UI for Landscape mode
        /// </summary>
        public void LandscapeUI()
        {
            //show the image grid
            displayImageGrid.Visibility = Visibility.Visible;

            // Landscape: column 1 is three times as wide as column 0, the image grid is shown and
            // the content spans all three rows of column 1.
            this.displaySettingsGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            this.displaySettingsGrid.ColumnDefinitions[1].Width = new GridLength(3, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            this.displaySettingsGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);
            Grid.SetColumn(this.customModeContents, 1);
            Grid.SetRow(this.customModeContents, 0);
            Grid.SetRowSpan(this.customModeContents, 3);
            Grid.SetRow(this.LandscapeColumnOne, 1);
            Grid.SetRow(this.NoCustomResSupportMessage, 0);
            Grid.SetColumn(this.NoCustomResSupportMessage, 1);
        }

        /// <summary>
        /// Unloaded event for the CustomRes form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomResUnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Event handler for Layout re-alignment on resize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomResSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The settings grid is sized to match the control's new size.
            displaySettingsGrid.Width = e.NewSize.Width;
            displaySettingsGrid.Height = e.NewSize.Height;
        }


        #region "Basic Mode"
        /// <summary>
        /// Function to initialize the Basic Mode data in the Screen
        /// </summary>
        private void InitBasicCustomMode(_CUI_CUSTOM_MODE_DEVICE device)
        {
            // Reloads only the basic mode list.
            ShowAllCustomModes(Utils.CUI_FLAG_BASIC_MODE);
        }
        #endregion

        /// <summary>
        /// Function for getting all the basic and advanced custommode list for different custom mode types
        /// </summary>
        private void ShowAllCustomModes(uint flag)
        {
            // ClearData must run first because GetCustomModes only appends to the lists.
            ClearData();
            GetCustomModes(flag);

            // Visibility depends on comboRemoveMode, which holds only distinct strings; it has
            // items exactly when at least one mode was returned.
            if (comboRemoveMode.Items.Count > 0)
            {
                MakeModeListControlsVisible();
            }
            else
                MakeModeListControlsCollapsed();

        }

        /// <summary>
        /// Helper function that shows the custom mode list controls and hides the no custom modes message
        /// </summary>
        private void MakeModeListControlsVisible()
        {
            this.lblNoCustomModesMessage.Visibility = Visibility.Collapsed;
            this.labelCustomModeRemoveText.Visibility = Visibility.Visible;
            this.comboRemoveMode.Visibility = Visibility.Visible;
            this.labelCustomModeListBasic.Visibility = Visibility.Visible;
            this.listModesBasic.Visibility = Visibility.Visible;
            this.CustomModeListGroupBoxBasic.Visibility = Visibility.Visible;

            // On the remove tab the first mode is preselected, so Remove has a target.
            if (CustomModeFeaturesTabControl.CurrentSelected().ToString().Equals(Utils.LoadResource("CustomModeLabelRemove")))
                comboRemoveMode.SelectedIndex = 0;
        }

        /// <summary>
        /// Helper function for collapse the controls which has custom modes controls.
        /// </summary>
        private void MakeModeListControlsCollapsed()
        {
            // Shows the "no custom modes" message in place of the list controls.
            this.lblNoCustomModesMessage.Visibility = Visibility.Visible;
            this.labelCustomModeRemoveText.Visibility = Visibility.Collapsed;
            this.comboRemoveMode.Visibility = Visibility.Collapsed;
            this.labelCustomModeListBasic.Visibility = Visibility.Collapsed;
            this.listModesBasic.Visibility = Visibility.Collapsed;
            this.CustomModeListGroupBoxBasic.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// function for clear the entire data in Advanced and Basic data structure
        /// </summary>
        private void ClearData()
        {
            // AddedModes, comboRemoveMode, basicadvModesList and the text list are rebuilt
            // together, and they must all start empty so that their positions keep lining up.
            customModesData.BasicMode.AddedModes.Clear();
            customModesData.AdvMode.AddedModes.Clear();
            comboRemoveMode.Items.Clear();
            basicadvModesList.Clear();
            listModesBasic.Text = string.Empty;
            customModesData.AdvMode.AddedModes.Clear();
            customModesData.AdvMode.AddedModes.Clear();
        }

        /// <summary>
        /// Function to get all the custom modes added by user
        /// </summary>
        private void GetCustomModes(uint flag)
        {
            int nCounter;
            string strMode = "";
            // The query flag is recorded here; RemoveAdvorBasicMode sets dwFlag again before it
            // builds a removal list.
            customModesData.dwFlag = flag;
            // An exception while reading modes ends the loop, leaving whatever entries were added
            // before it.
            try
            {
                // Queries the display stored in customModesData.devID, which is set when a display
                // is selected in the combo.
                _CUI_CUSTOM_MODE_LIST custMode = CCustomModeApp.GetCustomModeList(customModesData.devID, flag);

                // With zero modes all lists stay empty and ShowAllCustomModes shows the "no custom
                // modes" message.
                if (0 != custMode.dwTotalModes)
                {

                    listModesBasic.Visibility = Visibility.Visible;
                    // The loop is bounded by dwTotalModes and reads Modelist by the same index.
                    for (nCounter = 0; nCounter < custMode.dwTotalModes; nCounter++)
                    {
                        //basic modes
                        customModesData.BasicMode.AddedModes.Add(custMode.Modelist[nCounter]);
                        // Each entry is replaced by what GetBasicMode returns for it and the
                        // device; the width and height formatted next come from that result.
                        customModesData.BasicMode.AddedModes[nCounter] =CCustomModeApp.GetBasicMode(customModesData.BasicMode.AddedModes[nCounter], customModesData.devID);
                        // For example, width 1920 and height 1080 are passed to the
                        // NewCustomSourceModeListFormat resource to make the display string.
                        strMode = String.Format(Utils.LoadResource("NewCustomSourceModeListFormat"),
                                                customModesData.BasicMode.AddedModes[nCounter].dwHActive,
                                                customModesData.BasicMode.AddedModes[nCounter].dwVActive);
                        // The combo and the text list keep one copy of each distinct string, while
                        // basicadvModesList keeps every entry; modes A, A, B give 2 combo items
                        // but 3 list and AddedModes entries.
                        if (false == (comboRemoveMode.Items.Contains(strMode)))
                        {
                            comboRemoveMode.Items.Add(strMode);
                            listModesBasic.Text += (strMode + "\n");
                        }
                        basicadvModesList.Add(strMode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// To show the modes for the selected device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboCustomModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (-1 != comboCustomMode.SelectedIndex)
            {
                // The device is found by its name, since InitCustomMode leaves collage entries of
                // DevList out of the combo.
                _CUI_CUSTOM_MODE_DEVICE info = customModesData.DevList.Find(d => Utils.GetDeviceDisplayStrings(d.devId).Equals(comboCustomMode.SelectedItem));
                if (0 != info.devId)
                {
                    // This devID is what all later list, add and remove calls use.
                    customModesData.devID = info.devId;

                    // The current tab is re-applied so its grids, buttons and lists reflect the
                    // new display.
                    string selection = CustomModeFeaturesTabControl.CurrentSelected();
                    if (selection.Equals(Utils.LoadResource("CustomModeAdd")))
                    {
                        tabSelection = 0;
                        AddTabSelected();
                        InitBasicCustomMode(info);
                    }
                    else if (selection.Equals(Utils.LoadResource("CustomModeLabelRemove")))
                    {
                        tabSelection = 1;
                        RemoveTabSelected();
                    }
                    else if (selection.Equals(Utils.LoadResource("CustomModeHelp")))
                    {
                        tabSelection = 2;
                        HelpTabSelected();
                    }

                    // Updates the remove button for the list just loaded; this has an effect only
                    // on the remove tab.
                    EnableOrDisableRemoveButton();
                    // The device is queried again to read its bSupported value.
                    info = CCustomModeApp.GetCustomModeDevice(info.devId);
                    // Any value other than 1 hides the tabs, all three grids and both app-bar
                    // buttons and shows the not-supported message instead.
                    if (1 != info.bSupported)
                    {
                        NoCustomResSupportMessage.Visibility = Visibility.Visible;
                        this.txtNoCustomResSupportMessage.Text = Utils.LoadResource("CustomResolutionNotSupported");
                        CustomModeFeaturesTabControl.Visibility = Visibility.Collapsed;
                        contentGridAdd.Visibility = Visibility.Collapsed;
                        contentGridRemove.Visibility = Visibility.Collapsed;
                        contentGridHelp.Visibility = Visibility.Collapsed;
                        DisplayMainPage.addButton.Visibility = Visibility.Collapsed;
                        DisplayMainPage.removeButton.Visibility = Visibility.Collapsed;
                        BIsWidi = true;
                    }
                    else
                    {
                        // The tabs are restored only if the previous display was unsupported; the
                        // grids were already set by the tab method above.
                        if (BIsWidi == true)
                        {
                            NoCustomResSupportMessage.Visibility = Visibility.Collapsed;
                            this.txtNoCustomResSupportMessage.Text = "";
                            CustomModeFeaturesTabControl.Visibility = Visibility.Visible;
                            BIsWidi = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function to validate the user entered data
        /// </summary>
        private void BasicTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any parse error is swallowed; because the two boxes are parsed in order, a bad
            // height can still leave the new width stored in Mode.
            try
            {
                // Parsed with the invariant culture; an empty box counts as 0, and text that is
                // not a number or is too large for UInt32 throws.
                if (textboxCustomModeBasicActiveHorizontalPixels.Text != string.Empty)
                    customModesData.BasicMode.Mode.dwHActive = Convert.ToUInt32(textboxCustomModeBasicActiveHorizontalPixels.Text, CultureInfo.InvariantCulture);
                else
                    customModesData.BasicMode.Mode.dwHActive = 0;

                if (textboxCustomModeBasicActiveVerticalLines.Text != string.Empty)
                    customModesData.BasicMode.Mode.dwVActive = Convert.ToUInt32(textboxCustomModeBasicActiveVerticalLines.Text, CultureInfo.InvariantCulture);
                else
                    customModesData.BasicMode.Mode.dwVActive = 0;

                string modestr = "";
                // For example, 1600 and 900 give the list format filled with those two numbers,
                // which is shown as the resulting resolution.
                modestr = String.Format(Utils.LoadResource("NewCustomSourceModeListFormat"), customModesData.BasicMode.Mode.dwHActive, customModesData.BasicMode.Mode.dwVActive);
                labelResultingMode.Text = modestr;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Preferences are read on every call; the on-screen keyboard opens only for an editable
        /// text box when the keyboard preference is set and the OS is Windows 8 or later.
        /// </summary>
        private void MouseCaptureHandler(object sender, MouseEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Preferences pref = new Preferences();
            pref.GetPreferences();

            if (null != textBox && textBox.IsReadOnly != true && Convert.ToBoolean(pref.PrefInfo.bShowVirtualKeyBorad) && pref.IsOsWin8AndAbove())
            {
                //open the on-screen keyboard
                Utils.OpenVirtualKeyBoard();
            }
        }

        /// <summary>
        ///  To check for removing the mode
        /// </summary>
        private bool IsEmptyCustomModeList
        {
            get
            {
                // The list counts as empty when the remove combo has no items.
                return comboRemoveMode.Items.Count > 0 ? false : true;
            }
        }

        /// <summary>
        /// Function to add the Basic mode
        /// </summary>
        private void AddBasicMode()
        {
            // Any exception from the driver calls or the dialogs is swallowed.
            try
            {
                // The Mode filled in by BasicTextChanged is checked through GetBasicMode for the
                // current display; its bIsValid then picks one of three outcomes: empty box
                // warning, confirmation, or the error message.
                customModesData.BasicMode.Mode = CCustomModeApp.GetBasicMode(customModesData.BasicMode.Mode, customModesData.devID);

                // An empty box takes priority over the validity result, even though GetBasicMode
                // has already run.
                if (textboxCustomModeBasicActiveHorizontalPixels.Text == string.Empty ||
                    textboxCustomModeBasicActiveVerticalLines.Text == string.Empty)
                {
                    string strMessage;
                    strMessage = Utils.LoadResource("CustomModeErrorMessage");
                    GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this,WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(),
                                                                                   GfxMessageBoxImage.Warning,
                                                                                   GfxMessageBoxButton.OK,
                                                                                   new List<string>
                                                                                           {
                                                                                               Utils.LoadResource("OK")
                                                                                           });
                }
                else if (1 == customModesData.BasicMode.Mode.bIsValid)
                {
                    string strMessage;
                    // The suffix resource is joined onto the height string before formatting, so
                    // it appears inside the height placeholder; for example 1600 and "900" plus
                    // the suffix.
                    strMessage = Utils.LoadResource("CustomModeConfirmationMessage") +

                    String.Format(Utils.LoadResource("NewCustomSourceModeListFormat"),
                                    customModesData.BasicMode.Mode.dwHActive, customModesData.BasicMode.Mode.dwVActive.ToString( )+ Utils.LoadResource( "ApplyButtonConfirmationMessageCollage3" )) ;

                    GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this,WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(),
                                                                                    GfxMessageBoxImage.Warning,
                                                                                    GfxMessageBoxButton.YesNo,
                                                                                    new List<string>
                                                                                            { Utils.LoadResource("Yes"),
                                                                                                Utils.LoadResource("No")
                                                                                            });

                    // Only Yes adds the mode; No just closes the dialog.
                    if (GfxMessageBoxResult.Yes == result)
                    {                        
                        AddBasicModeAndPostMsg();
                    }

                }
                else
                {
                    string strMessage;
                    // Shown when bIsValid is not 1; the same text is used by GetErrorMessage for
                    // rejected or unsupported modes.
                    strMessage = Utils.LoadResource("CustomModeWarningMfr_1") + Utils.LoadResource("CustomModeWarningMfr_2");
                    GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(),
                                                                                   GfxMessageBoxImage.Error,
                                                                                   GfxMessageBoxButton.OK,
                                                                                   new List<string>
                                                                                           {
                                                                                               Utils.LoadResource("OK")
                                                                                           });
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        ///  Add the basic mode and post msg to CUI 
        /// </summary>
        private void AddBasicModeAndPostMsg()
        {
            // Marks the shared data as a basic-mode operation before the add request is sent.
            customModesData.dwFlag = Utils.CUI_FLAG_BASIC_MODE;

            addBasicMode.dwFlag = Utils.CUI_FLAG_BASIC_MODE;
            addBasicMode.BasicMode = customModesData.BasicMode.Mode;
            // ErrorInfo is reset to Success so that the check after the call does not read the
            // code left by a previous attempt.
            addBasicMode.bForceModeAddition = 0;
            addBasicMode.ErrorInfo.extendedError = CUIErrorCode.Success;

            // Passed by ref; the driver's result is read from addBasicMode.ErrorInfo afterwards.
            CCustomModeApp.AddCustomMode(ref addBasicMode, customModesData.devID);

            // Any of the three "mode exists" codes shows a warning and is then treated as success,
            // so the list and main page still refresh.
            if ((CUIErrorCode.ModeAlreadyExists == addBasicMode.ErrorInfo.extendedError)
                || (CUIErrorCode.ModeAlreadyExistsInAdvancedModeList == addBasicMode.ErrorInfo.extendedError)
                || (CUIErrorCode.ModeExists == addBasicMode.ErrorInfo.extendedError))
            {
                var result = GetExistingModeErrorMsgResult(addBasicMode.ErrorInfo.extendedError);
                addBasicMode.ErrorInfo.extendedError = CUIErrorCode.Success;
            }

            if (addBasicMode.ErrorInfo.extendedError == CUIErrorCode.Success)
            {
                try
                {
                    // Reloads the basic list, then refreshes the main page; exceptions from either
                    // call are swallowed.
                    ShowAllCustomModes(Utils.CUI_FLAG_BASIC_MODE);
                    PostMsgToCUI();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Every other error code is mapped to a message box by GetErrorMessage.
                GetErrorMessage(addBasicMode.ErrorInfo.extendedError);
            }
        }

        /// <summary>
        /// Refreshes the resolution controls of the display main page
        /// </summary>
        private void PostMsgToCUI()
        {
            // Nothing is refreshed when no main page instance is found.
            DisplayMainPage displayMainPage = Utils.DisplayMainPageInstance();
            if (displayMainPage != null)
            {
                // The main page reloads its resolution controls for the same display, with devID
                // cast to int, and UpdateApplyCancelSaveButtons is passed false.
                displayMainPage.InitResolutionControls((int)customModesData.devID);
                displayMainPage.UpdateApplyCancelSaveButtons(false);
            }
        }

        /// <summary>
        /// Function to popup the error message for already existing modes 
        /// </summary>
        /// <param name="errorCode">Error Code</param>
        /// <returns>Result of the Message</returns>
        private GfxMessageBoxResult GetExistingModeErrorMsgResult(CUIErrorCode errorCode)
        {
            string strMessage = "";
            // ModeExists and ModeAlreadyExists map to the same message text.
            if (CUIErrorCode.ModeExists == errorCode)
            {
                strMessage = Utils.LoadResource("CustomModeWarningBasicMsg");
            }
            else if (CUIErrorCode.ModeAlreadyExists == errorCode)
            {
                strMessage = Utils.LoadResource("CustomModeWarningBasicMsg");
            }

            GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(),
                                                                           GfxMessageBoxImage.Warning,
                                                                        GfxMessageBoxButton.OK,
                                                                        new List<string>
                                                                            {
                                                                                Utils.LoadResource("OK")
                                                                            });
            // Returns the button the user pressed.
            return result;
        }

        /// <summary>
        /// Function to get the error message 
        /// </summary>
        /// <param name="errorInfo">Error Code</param>
        private void GetErrorMessage(CUIErrorCode errorInfo)
        {
            string strMessage = "";
            // Driver rejection and unsupported mode share the manufacturer warning; bandwidth and
            // memory have their own texts; any other code gets the generic error text.
            if (CUIErrorCode.DriverRejected == errorInfo || CUIErrorCode.ModeNotSupported == errorInfo)
            {
                strMessage = Utils.LoadResource("CustomModeWarningMfr_1") + Utils.LoadResource("CustomModeWarningMfr_2");
            }
            else if (CUIErrorCode.InsufficientBandwidth == errorInfo)
            {
                strMessage = Utils.LoadResource("CustomModeWarningBW");
            }
            else if (CUIErrorCode.InsufficientMemory == errorInfo)
            {
                strMessage = Utils.LoadResource("CustomModeWarningMem");
            }
            else
            {
                strMessage = Utils.LoadResource("CustomModeErrorMsgTitle");
            }

            GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this,WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(), GfxMessageBoxImage.Error,
                                                                     GfxMessageBoxButton.OK,
                                                                     new List<string>
                                                                         {
                                                                             Utils.LoadResource("OK")
                                                                         });
        }

        /// <summary>
        /// Remove the custom mode
        /// </summary>
        private void RemoveCustomMode()
        {
            string strMessage = "";
            // The remove flow needs the remove combo; without it nothing happens.
            if (null != comboRemoveMode)
            {
                bool bPromptToUser = true;
                int nModeIndex = 0;
                // The selected text is captured once because every removal refills the combo
                // through ClearData, which drops the selection; a null selection matches nothing
                // and removes nothing.
                string strSelectedItem = comboRemoveMode.SelectedItem as string;

                // Loops until GetBasicAdvModeIndex returns -1, the list is empty or a pass removes
                // nothing. Only the first match asks for confirmation, so after one "Yes", every
                // later entry with the same text is removed without asking. A "No" sets the index
                // to -1 and ends the loop.
                while (-1 != nModeIndex)
                {
                    if (comboRemoveMode.Items.Count != 0)
                    {
                        // The count before this pass lets the check below tell whether anything
                        // was removed.
                        int nModesBefore = basicadvModesList.Count;
                        // An index into basicadvModesList is also an index into
                        // BasicMode.AddedModes.
                        nModeIndex = GetBasicAdvModeIndex(strSelectedItem);

                        if (-1 != nModeIndex)
                        {
                            if (bPromptToUser)
                            {
                                // The prompt shows the width and height of the first matching
                                // entry.
                                strMessage = Utils.LoadResource("CustomModeDeleteWarningMsg") +
                                             String.Format(Utils.LoadResource("NewCustomSourceModeListFormat"),
                                                            customModesData.BasicMode.AddedModes[nModeIndex].dwHActive,
                                                            customModesData.BasicMode.AddedModes[nModeIndex].dwVActive)+ Utils.LoadResource( "ApplyButtonConfirmationMessageCollage3" );

                                GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessage, Settings.GetAppName(),
                                                                                               GfxMessageBoxImage.Warning,
                                                                                               GfxMessageBoxButton.YesNo,
                                                                                               new List<string>
                                                                        { Utils.LoadResource("Yes"),
                                                                            Utils.LoadResource("No")
                                                                        });

                                if (GfxMessageBoxResult.Yes == result)
                                {
                                    // Each removal request carries exactly one index.
                                    customModesData.BasicMode.RemoveModes.Clear();
                                    customModesData.BasicMode.RemoveModes.Add(nModeIndex);

                                    // The removal refreshes the lists with all modes, so indexes
                                    // are looked up again on the next pass.
                                    RemoveAdvorBasicMode(nModeIndex, Utils.CUI_FLAG_BASIC_MODE);
                                }
                                else
                                {
                                    //indicate no mode has been removed
                                    nModeIndex = -1;
                                }
                                // After the first match the user is never asked again during this
                                // call.
                                bPromptToUser = false;
                            }
                            else
                            {
                                customModesData.BasicMode.RemoveModes.Clear();
                                customModesData.BasicMode.RemoveModes.Add(nModeIndex);

                                // A later match with the same text is removed without asking.
                                RemoveAdvorBasicMode(nModeIndex, Utils.CUI_FLAG_BASIC_MODE);
                            }
                        }
                        // A mode the driver kept, or a refresh that failed, leaves the list as it
                        // was; looking again would find the same entry forever.
                        if (basicadvModesList.Count == nModesBefore)
                        {
                            nModeIndex = -1;
                        }
                    }

                    else
                    {
                        // An empty combo ends the loop.
                        nModeIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// To get the index of the selected mode in the mode list
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        private int GetBasicAdvModeIndex(string selectedItem)
        {
            // Returns the first position whose string equals the one selected, or -1 when none
            // does; a null argument never matches.
            int index = -1;

            for (int nCounter = 0; nCounter < basicadvModesList.Count; nCounter++)
            {
                if (basicadvModesList[nCounter].Equals(selectedItem))
                {
                    index = nCounter;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Function to remove the advanced or basic mode
        /// </summary>
        /// <param name="nModeIndex">Selected mode</param>
        /// <param name="flag">Mode type should be passed as a flag</param>
        private void RemoveAdvorBasicMode(int nModeIndex, uint flag)
        {
            // The remove bit is combined with the mode type; CustomModeListToRemove tests the
            // basic bit of this stored flag.
            customModesData.dwFlag = flag | Utils.CUI_FLAG_REMOVE_MODE;
            _CUI_CUSTOM_MODE_LIST modeList = CustomModeListToRemove();
            // The removal is sent for the display in customModesData.devID with the same combined
            // flag.
            CCustomModeApp.RemoveCustomModeList(modeList, customModesData.devID,
                                                flag | Utils.CUI_FLAG_REMOVE_MODE);
            try
            {
                // The current configuration is re-read into currConfig, then the list is reloaded
                // with all modes and the main page is refreshed; exceptions here are swallowed.
                var cuiCurrConfigErrorCode = IgfxDH.DataHandler.get_CurrentConfig(ref currConfig);
                ShowAllCustomModes(Utils.CUI_FLAG_ALL_MODE);
                PostMsgToCUI();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This function gets the removed-mode from the customModesData and create a list of removed-mode 
        /// This list is then used to call RemoveCustomMode
        /// </summary>  
        private _CUI_CUSTOM_MODE_LIST CustomModeListToRemove()
        {
            // The list has a fixed array of 1000 slots; only the first dwTotalModes of them are
            // filled.
            _CUI_CUSTOM_MODE_LIST customModesList = new _CUI_CUSTOM_MODE_LIST();
            customModesList.Modelist = new _CUI_BASIC_MODE[1000];
            int customModesCount = 0;

            // Entries are copied only when the stored flag has the basic bit; otherwise the count
            // stays 0.
            if ((customModesData.dwFlag & Utils.CUI_FLAG_BASIC_MODE) != 0)
            {
                foreach (int index in customModesData.BasicMode.RemoveModes)
                {
                    // Indexes outside AddedModes are skipped; with 5 added modes and RemoveModes
                    // {2}, Modelist[0] is AddedModes[2] and the total is 1.
                    if (index >= 0 && index < customModesData.BasicMode.AddedModes.Count)
                    {
                        customModesList.Modelist[customModesCount] = customModesData.BasicMode.AddedModes[index];
                        customModesCount++;
                    }
                }
            }

            customModesList.dwTotalModes = (uint)customModesCount;
            return customModesList;
        }

        /// <summary>
        /// Selection change handler for the remove mode list
        /// </summary>
        private void ComboRemoveModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Function which fills the help text for the Custom Modes creation
        /// </summary>
        private void FillHelpText()
        {
            string sHorizontal = Utils.LoadResource("Horizontal");
            string sVertical = Utils.LoadResource("Vertical");

            // Tooltip texts for the width and height help entries.
            this.helpLabelWidthTooltip.Text = Utils.LoadResource("TT_Display_Custom_Resolutions_Width_TextBox");
            this.helpLabelHeightTooltip.Text = Utils.LoadResource("TT_Display_Custom_Resolutions_Height_TextBox");
        }

        /// <summary>
        /// Runs in the preview stage, before the typed text reaches the box.
        /// </summary>
        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char[] textInputCharacters = e.Text.ToCharArray();

            // Only the first character of the composed text is checked; a digit is let through and
            // anything else is blocked.
            if (textInputCharacters[0] >= '0' && textInputCharacters[0] <= '9')
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

            // When the caret is not at the start, leading zeros are trimmed from the current text,
            // before the new character is inserted; for example "007" becomes "7".
            if (((TextBox)e.Source).CaretIndex != 0)
            {
                ((TextBox)e.Source).Text = ((TextBox)e.Source).Text.TrimStart(new char[] { '0' });
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters other than 0 to 9.
            Regex regex = new Regex("[^0-9]+", RegexOptions.CultureInvariant);
            // Input is rejected when it contains any non-digit; "12a" matches and is blocked,
            // while "12" is let through.
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion "Event_Handlers"
	}
}
