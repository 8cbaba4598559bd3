using GfxUI.Common;
using GfxUI.DataHandler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.System.Threading;
using System.Threading;
using System.Windows.Media.Effects;
using igfxDHNLib;
using igfxLHMLib;
using CustomControls = MetroIntelGenericUIFramework.CustomControls;
using GfxDisplayCollageModes = GfxUI.Common.Constants.GfxDisplayCollageModes;

namespace GfxUI.Display
{
    /// <summary>
    /// Collage settings page of Display control Panel
    /// </summary>
    public partial class Collagesettings : UserControl
    {
        #region Public Variables
        /// <summary>
        /// Stores the delegate for Primary display selection change
        /// </summary>
        public GfxUtils.SelectionChangedDelegate PrimaryDisplaySelectionChangedCallBack { get; set; }
        /// <summary>
        /// Stores the delegate for Secondary display selection change
        /// </summary>
        public GfxUtils.SelectionChangedDelegate SecondaryDisplaySelectionChangedCallBack { get; set; }
        /// <summary>
        /// Stores the delegate for Third display selection change
        /// </summary>
        public GfxUtils.SelectionChangedDelegate ThirdDisplaySelectionChangedCallBack { get; set; }
        /// <summary>
        /// The applied collage configuration read from the driver. Cancel restores the selection
        /// from this.
        /// </summary>
        public igfxDHNLib._CUI_COLLAGE_CONFIGURATION currentCollageconfig;
        /// <summary>
        /// The working copy edited by the UI. Apply writes it only when it differs from the applied
        /// configuration.
        /// </summary>
        public igfxDHNLib._CUI_COLLAGE_CONFIGURATION selectCollageconfig;

        /// <summary>
        /// Gets or sets the number of active devices
        /// </summary>
        public int NumActiveDevices
        {
            get
            {
                return _numActiveDevices;
            }
            set
            {
                _numActiveDevices = value;
            }
        }
        #endregion
        #region Private Variables
        /// <summary>
        /// Store reference to igfxDHNLib Collage configuration variable
        /// </summary>
        private igfxDHNLib.CUI_COLLAGE_CONFIG _collageConfig;
        /// <summary>
        /// Flag to store Initialization status of bezel correction
        /// </summary>
        private bool bIsBezelCorrectionCustomized;

        /// <summary>
        /// Flag to store Initialization status of display pattern  
        /// </summary>
        private bool bIsDisplayPatternsCustomized;

        /// <summary>
        /// Flag to store Initialization status of arrange display controls   
        /// </summary>
        private bool bIsArrangeDisplayControlsCustomized;


        /// <summary>
        /// To store supported collage modes
        /// </summary>
        private UInt32 SupportedCollageModes;

        /// <summary>
        /// Variable to store number of internal operation running.
        /// </summary>
        private int _internalOperationCount;

        /// <summary>
        /// Variable to store number of times caller does dont popup windows.
        /// </summary>
        private int _dontPopupIdWindowsCount;

        /// <summary>
        /// To Store Collage displays List
        /// </summary>
        ObservableCollection<string> CollageDisplaysList;


        /// <summary>
        /// Flag to rememebers if current setting is suitable for patterns
        /// </summary>
        private bool bIsSettingsSuitableForPatterns;


        /// <summary>
        /// No of pixel to be assigned to flaoting patterns on default border thickness.
        /// </summary>
        private const int BORDER_THICKNESS_DEFAULT = 1;

        /// <summary>
        /// No of pixel to be assigned to flaoting patterns on highlighting that border.
        /// </summary>
        private const int BORDER_THICKNESS_HIGHLIGHTED = 3;

        /// <summary>
        /// Reference to handle DisplayMainPage Instance
        /// </summary>
        private DisplayMainPage _displayMainPageInstance;

        /// <summary>
        /// To Store Collage Display mode for backup purpose
        /// </summary>
        private igfxDHNLib.CUI_GET_CURRCONFIG_ARGS _backupSelectedConfig;

        /// <summary>
        /// Variable to store the flag, that indicates if the updating of device type before rendering the UI has been successful or not
        /// </summary>
        private bool _internalUpdate;
        /// <summary>
        /// This is raised while select-displays is initialising, so its callback can tell internal
        /// changes from user changes.
        /// </summary>
        private bool _internalUpdateFlag;
        /// <summary>
        /// To Store the Number of COnnected Devices
        /// </summary>
        public int NumConnectedDevices;
        private int _numActiveDevices;

        /// <summary>
        /// Gets the display page of the main window
        /// </summary>
        private DisplayMainPage DisplayPage
        {
            get
            {
                // The cast assumes the application's main window is a MainWindow.
                return ((MainWindow)System.Windows.Application.Current.MainWindow).DisplayPage;
            }
        }
        #endregion //PrivateVariables

        #region DisplayPattern Customizable String Var
        // String of bezel correction control strings and tool tips tips

        /// <summary>
        /// Show collage identity windows flag
        /// </summary>
        private bool showIDWindows = false;

        /// <summary>
        /// Default identity window duration
        /// </summary>
        const uint IdWindowDurationDefault = 5000;

        /// <summary>
        /// Default task bar size
        /// </summary>
        private const uint DefaultTaskBarSize = 40;

        /// <summary>
        /// Identity window size factor default
        /// </summary>
        const double IdWindowSizeDefault = 0.5;

        /// <summary>
        /// Identity window size factor on request
        /// </summary>
        const double IdWindowSizeOnRequest = 0.5;

        /// <summary>
        /// Variable to store horizontal system dpi
        /// </summary>
        private double dpiX;
        /// <summary>
        /// Variable to store vertical system dpi
        /// </summary>
        private double dpiY;

        /// <summary>
        /// Display Patterns Customizable String
        /// </summary>
        private string displayPatternsString = Utils.LoadResource("DisplayPatterns");

        /// <summary>
        /// Hide Patterns Customizable String
        /// </summary>
        private string hidePatternsString = Utils.LoadResource("HidePatterns");

        /// <summary>
        /// Patterns Customizable String
        /// </summary>
        private string enableBezelCorrectionString = Utils.LoadResource("EnableBezelCorrection");

        /// <summary>
        /// Collage Display Position instruction string
        /// </summary>
        private string collageDisplayPositionInstructionString = Utils.LoadResource("CollageIdentify_2");

        /// <summary>
        /// Pattern Display Dragging Instruction String
        /// </summary>
        private string patternDisplayAndDraggingInstructionString = Utils.LoadResource("PatternDisplayAndDraggingInstruction") + Utils.LoadResource("FineTuneDisplays");

        /// <summary>
        /// Pattern Dragging Instruction String
        /// </summary>
        private string patternDraggingInstructionString = Utils.LoadResource("PatternDraggingInstruction") + Utils.LoadResource("FineTuneDisplays");

        /// <summary>
        /// Pattern Window Instance
        /// </summary>
        private PatternWindowPair[] patternWindowPair = new PatternWindowPair[2];
        #endregion //DisplayPattern Customizable String Var

        #region Customizable String
        /// <summary>
        /// String of Identy Collage Display Buttton
        /// </summary>
        private string identifyButtonString = Utils.LoadResource("Identify");

        /// <summary>
        /// String of Arrange Displays
        /// </summary>
        private string arrangeDisplaysString = Utils.LoadResource("ArrangeDisplays");

        /// <summary>
        /// String of Arrange Displays
        /// </summary>
        private string arrangeDisplaysDescString = Utils.LoadResource("ArrangeDisplayDesc");

        #endregion //Customizable String

        /// <summary>
        /// Originally supported options for primary display.
        /// </summary>
        private readonly List<uint> _primaryDeviceOptions;

        /// <summary>
        /// Originally supported options for secondary display.
        /// </summary>
        private readonly List<uint> _secondaryDeviceOptions;

        /// <summary>
        /// Originally supported options for third/ODE display.
        /// </summary>
        private readonly List<uint> _thirdDeviceOptions;

        /// <summary>
        /// Collection of Arrays to support generic code and loop for display combo box.
        /// </summary>
        private readonly List<uint>[] _deviceOptions;

        /// <summary>
        /// //Stores Device Combos
        /// </summary>
        private ComboBox[] _deviceCombos;

        /// <summary>
        /// Stores Device Names/Numbers
        /// </summary>
        private Grid[] _deviceGroupBoxes;

        /// <summary>
        /// Variable to see if there is a call for Internal Update
        /// </summary>
        private bool _isDisplaySelValInProgress;
       
        #region Id Window Instance Collection
        /// <summary>
        /// Store a collection of Id windows.
        /// </summary>
        private System.Collections.ObjectModel.Collection<IdentityWindow> IdWindows = new System.Collections.ObjectModel.Collection<IdentityWindow>();
        #endregion //Id Window Instance Collection

        /// <summary>
        /// Used to identify if invalid configs exist in the system.
        /// </summary>
        public bool _isValidConfigs = true;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="Collagesettings"/> class.
        /// </summary>
        public Collagesettings()
        {
            // InitializeComponent must run first, because every named control used below is
            // created by it.
            InitializeComponent();

            /*Disable Panning in combobox to avoid scrolling of combo box while scrollling combo box item */
            comboBoxPrimary.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxSecondary.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxThird.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);

            //Initialise Collage Configs
            currentCollageconfig = default(igfxDHNLib._CUI_COLLAGE_CONFIGURATION);
            // Both configurations start zeroed, with layout 0, meaning no collage, until the
            // Loaded handler reads the driver.
            selectCollageconfig = default(igfxDHNLib._CUI_COLLAGE_CONFIGURATION);

            /* Initialising the DisplayMainPage Instance object*/
            _displayMainPageInstance = (DisplayMainPage)Utils.DisplayMainPageInstance();

            /* Intialize Bezel Support*/
            _collageConfig.bezelValues = new igfxDHNLib._CUI_BEZEL_VALUES[(uint)(igfxDHNLib.GfxHorizontalCollageConfig.GfxHorizontalCollageLayoutMaxMonitors)];

            /* Collage Display arranger*/
            _primaryDeviceOptions = new List<uint>();
            _secondaryDeviceOptions = new List<uint>();
            _thirdDeviceOptions = new List<uint>();

            /* Initialie Arrays to suppot generic code and loops effectively */
            _deviceOptions = new List<uint>[] { _primaryDeviceOptions, _secondaryDeviceOptions, _thirdDeviceOptions };
            _deviceGroupBoxes = new Grid[] { primaryDisplayGrid, secondaryDisplayGrid, thirdDisplayGrid };
            _deviceCombos = new ComboBox[] { comboBoxPrimary, comboBoxSecondary, comboBoxThird };
        }

        #endregion // Constructors

        /// <summary>
        /// Displays page loaded Event.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CollageSettingsWindowLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //Initialize controls icons/images 
            this.imgDisplay.Source = global::Resources.GfxImages.GetImageSource(@"Displays_icon");

            this.primaryImage.Source = global::Resources.GfxImages.GetImageSource(@"lightBlueCircle");
            this.secondaryImage.Source = global::Resources.GfxImages.GetImageSource(@"lightBlueCircle");
            this.thirdImage.Source = global::Resources.GfxImages.GetImageSource(@"lightBlueCircle");

            BezelMinus.Source = global::Resources.GfxImages.GetImageSource(@"BezelMinus");
            BezelPlus.Source = global::Resources.GfxImages.GetImageSource(@"BezelPlus");
            BezelPlusVer.Source = global::Resources.GfxImages.GetImageSource(@"BezelPlus");
            BezelMinusVer.Source = global::Resources.GfxImages.GetImageSource(@"BezelMinus");


            // Restore to default button gone.
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Collapsed;

            // For No Rotate only. After Landscape/Portrait.
            // Update UI orientation based on current landscape/portrait mode
            if (true == MainWindow.IsLandscape)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }
            //Initialise profile listing controls
            /*Intialise Profile controls*/
            this.txtProfile.Text = Utils.LoadResource("ProfileSelect");
            this.lblActiveDisplays.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("SelectCollageDisplays"));
            this.lblArrangeDisplays.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(arrangeDisplaysString);
            identifyButton.Content = identifyButtonString;

            /*Set tool tip content for Arrange displays label*/
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.arrangeDisplaysDescString);

            //Initialize collage layout controls
            for (int i = 0; i < (int)GfxDisplayCollageModes.NumberOfDevicesForExtended; i++)
            {
                // The pickers are reset before the configuration is read, so entries from an
                // earlier load do not remain.
                _deviceOptions[i].Clear();
                _deviceCombos[i].Items.Clear();
                _deviceCombos[i].SelectedIndex = -1;
            }
            DataHandler.DisplayConfig.GetCollageConfiguration(ref this.currentCollageconfig);
            // The selection starts as a copy of the applied configuration. With no edits, Apply
            // then writes nothing.
            Utils.CloneCollageConfiguration(this.currentCollageconfig, ref this.selectCollageconfig);

            /* Update collage warning text */
            if (0 == currentCollageconfig.dwCollageLayout)
            {
                this.txtWarning.Text = Utils.LoadResource("CollageWarning") +
                    Utils.LoadResource("CollageSelectAfterApplyWarning");
            }
            else
            {
                this.txtWarning.Text = Utils.LoadResource("CollageEditandEnableWarning") +
                    Utils.LoadResource("CollageSelectAfterApplyWarning");
            }

            //Add new listeners.
            PrimaryDisplaySelectionChangedCallBack = PrimaryDisplaySelectionChanged;
            SecondaryDisplaySelectionChangedCallBack = SecondaryDisplaySelectionChanged;
            ThirdDisplaySelectionChangedCallBack = ThirdDisplaySelectionChanged;

            // This runs before HideOptionsForCollage, which closes any patterns it may have
            // opened.
            ShowCollageRelatedPopupWindows();
           

            // Update warning message.
            this.ShowCollageWarning();

            /* Hide all patterns on first load */
            this.HideOptionsForCollage(false);

            //Update collage controls

            UpdateCollageControlsOnDisplayChange();

            //Update Apply,Cancel before Restore button on Intialization
            _displayMainPageInstance.UpdateApplyCancelSaveButtons(false);
        }
        //Populate combo boxes
        private void PopulateDisplayComboBoxes()
        {
            for (int i = 0; i < (int)GfxDisplayCollageModes.NumberOfDevicesForExtended; i++)
            {
                _deviceOptions[i].Clear();
                _deviceCombos[i].Items.Clear();
                _deviceCombos[i].SelectedIndex = -1;
            }
            List<igfxDHNLib.CUI_DEVICE_CONFIG> appliedConfigs = new List<igfxDHNLib.CUI_DEVICE_CONFIG>();
            // The op mode is read before the map lookup. An op mode of 0, or one the map lacks,
            // fills no options.
            uint selectedOpMode = this.GetSelectedCollageOpMode();

            // Repopulate the display options for collage displays.
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeCollageDualExternal) &&
                _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(selectedOpMode))
            {
                // The presence check tests the dual key and the selected op mode, and the list is
                // read with the selected op mode.
                appliedConfigs = _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[selectedOpMode];

                foreach (igfxDHNLib.CUI_DEVICE_CONFIG config in appliedConfigs)
                {
                    // Device slots are filled until a zero entry is reached. A zero marks the end
                    // of a configuration's devices.
                    for (int i = 0; i < (int)Constants.GfxDisplayCollageModes.NumberOfDevicesForExtended && 0 != config.DispDev[i]; i++)
                    {
                        if (false == _deviceOptions[i].Contains((uint)config.DispDev[i]))
                        {
                            _deviceOptions[i].Add((uint)config.DispDev[i]);
                        }
                    }
                }
            }
            // With only two displays chosen, the third list is still filled from the chosen mode,
            // so the third picker has items.
            if (((int)GfxDisplayCollageModes.NumberOfDevicesForCollage == NumConnectedDevices) && _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal) &&
                _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(selectedOpMode))
            {
                List<igfxDHNLib.CUI_DEVICE_CONFIG> appliedConfigsExtended = _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[selectedOpMode];

                foreach (igfxDHNLib.CUI_DEVICE_CONFIG config in appliedConfigsExtended)
                {
                    if (0 != config.DispDev[(uint)Constants.GfxDisplayCollageModes.ThirdDisplay] && 
                        false == _deviceOptions[((uint)Constants.GfxDisplayCollageModes.ThirdDisplay)].Contains((uint)config.DispDev[((uint)Constants.GfxDisplayCollageModes.ThirdDisplay)]))
                    {
                        _deviceOptions[((uint)Constants.GfxDisplayCollageModes.ThirdDisplay)].Add((uint)config.DispDev[((uint)Constants.GfxDisplayCollageModes.ThirdDisplay)]);
                    }
                }
            }
            for (int i = 0; i < (int)Constants.GfxDisplayCollageModes.NumberOfDevicesForExtended; i++)
            {
                // The options are sorted, so a combo box's index and _deviceOptions[i] stay
                // aligned. Selection handlers rely on that.
                _deviceOptions[i].Sort();
                // The combo box is disabled while its items are refilled, then enabled again.
                _deviceCombos[i].IsEnabled = false;
                for (int j = 0; j < _deviceOptions[i].Count; j++)
                {
                    _deviceCombos[i].Items.Add(Utils.GetDeviceDisplayStrings(_deviceOptions[i][j]));
                }
                _deviceCombos[i].IsEnabled = true;
            }
        }
        //Make combo box selection as per collage settings
        private void MakeCollageDisplaycomboBoxesSelection()
        {
            /*Make default selections/values for collage */
            for (UInt32 i = 0; i < (UInt32)GfxDisplayCollageModes.NumberOfDevicesForExtended; i++)
            {
                _deviceCombos[(int)i].SelectedIndex = -1;
                List<igfxDHNLib.CUI_DEVICE_CONFIG> appliedConfigs = new List<igfxDHNLib.CUI_DEVICE_CONFIG>();
                if ((UInt32)Constants.GfxDisplayCollageModes.NumberOfDevicesForCollage == this.NumConnectedDevices)
                {
                    // The preselection comes from the first configuration in the dual or
                    // three-display horizontal list. Any other count leaves the list empty, and
                    // indexing it fails.
                    appliedConfigs = _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[(uint)GfxDisplayCollageModes.OpModeCollageDualExternal];
                }
                else if (this.NumConnectedDevices == (int)GfxDisplayCollageModes.NumberOfDevicesForExtended)
                {
                    appliedConfigs = _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[(uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal];
                }
                // A slot index equal to the count still enters this branch. With two displays,
                // slot 2 is visited here.
                if (i <= this.NumConnectedDevices)
                {

                    for (int j = 0; j < _displayMainPageInstance.SupportedConfig.dwAvailDev && j < _deviceOptions[i].Count; j++)
                    {
                        // The slot is preselected to the device in the first valid configuration.
                        // If there is no match, it stays at -1.
                        if (_deviceOptions[i][j] == appliedConfigs[0].DispDev[i])
                        {
                            _deviceCombos[i].SelectedIndex = j;
                            break;
                        }
                    }
                    switch (i)
                    {
                        case 0:
                            Utils.LoadResource("DisplayPrimaryDevice", this._deviceGroupBoxes[i]);
                            break;
                        case 1:
                            Utils.LoadResource("Display2ndDevice", this._deviceGroupBoxes[i]);
                            break;
                        case 2:
                            Utils.LoadResource("Display3rdDevice", this._deviceGroupBoxes[i]);
                            break;
                    }
                }
                else
                {
                    if (0 < _deviceCombos[i].Items.Count)
                    {
                        _deviceCombos[i].SelectedItem = Utils.LoadResource("NoneDisplay");
                    }
                }
            }
            // The third group box is hidden only when the count is exactly 2.
            if (this.NumConnectedDevices == 2)
            {
                _deviceGroupBoxes[2].Visibility = Visibility.Collapsed;
            }
            else
            {
                _deviceGroupBoxes[2].Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Called on Change of Primary Monitor Selection
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void PrimaryDisplaySelectionChanged()
        {
            // An empty selection, as happens during repopulation, is ignored.
            if (-1 == _deviceCombos[0].SelectedIndex)
            {
                return;
            }

            bool bSelectionChanged = false;
            if (false == _isDisplaySelValInProgress)
            {
                // Validation may move other combo boxes or clear this one. The selection is read
                // again afterwards.
                bSelectionChanged = this.MakeDisplaySelectionValid((uint)GfxDisplayCollageModes.PrimaryDisplay);
                if (-1 == _deviceCombos[0].SelectedIndex)
                {
                    return;
                }
            }

            // The combo box index maps straight into _deviceOptions, because both were filled in
            // the same sorted order.
            selectCollageconfig.dwCollageDisplays[(int)GfxDisplayCollageModes.PrimaryDisplay] = _deviceOptions[(int)GfxDisplayCollageModes.PrimaryDisplay][_deviceCombos[0].SelectedIndex];

            // Changes made during validation are recorded but do not turn on Apply.
            if (true == this._isDisplaySelValInProgress)
            {
                return;
            }
            _displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
        }
        /// <summary>
        /// Called on Change of Secondary Monitor Selection
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void SecondaryDisplaySelectionChanged()
        {
            //From NumConnectedDevice and SelectedIndex,Validate secondary monitor does exist or not.
            if ((UInt32)Constants.GfxDisplayCollageModes.NumberOfDevicesForCollage > this.NumConnectedDevices ||
                (-1 == _deviceCombos[1].SelectedIndex))
            {
                return;
            }

            bool bSelectionChanged = false;
            if (false == this._isDisplaySelValInProgress)
            {
                bSelectionChanged = this.MakeDisplaySelectionValid((uint)GfxDisplayCollageModes.FirstSubDevice);
                if (-1 == _deviceCombos[1].SelectedIndex)
                {
                    return;
                }
            }

            selectCollageconfig.dwCollageDisplays[(int)GfxDisplayCollageModes.FirstSubDevice] = _deviceOptions[(int)GfxDisplayCollageModes.FirstSubDevice][_deviceCombos[1].SelectedIndex];

            if (true == this._isDisplaySelValInProgress)
            {
                return;
            }
            _displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
        }
        /// <summary>
        /// Called on Change of Third/Secondary Monitor Selection
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void ThirdDisplaySelectionChanged()
        {
            //From NumConnectedDevice and SelectedIndex, validate third monitor waheter exist or not.
            if (((UInt32)GfxDisplayCollageModes.NumberOfDevicesForExtended > this.NumConnectedDevices) ||
                (-1 == _deviceCombos[2].SelectedIndex))
            {
                selectCollageconfig.dwCollageDisplays[(UInt32)Constants.GfxDisplayCollageModes.ThirdDisplay] = 0;
                return;
            }

            bool bSelectionChanged = false;
            if (false == this._isDisplaySelValInProgress)
            {
                bSelectionChanged = this.MakeDisplaySelectionValid((UInt32)Constants.GfxDisplayCollageModes.ThirdDisplay);
                if (-1 == _deviceCombos[2].SelectedIndex)
                {
                    return;
                }
            }

            selectCollageconfig.dwCollageDisplays[(UInt32)Constants.GfxDisplayCollageModes.ThirdDisplay] = _deviceOptions[(UInt32)Constants.GfxDisplayCollageModes.ThirdDisplay][_deviceCombos[2].SelectedIndex];

            if (true == this._isDisplaySelValInProgress)
            {
                return;
            }
            _displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
        }
        /// <summary>
        /// Validates Display Selections before OPModes are generated.
        /// </summary>
        /// <param name="comboBoxIndex">Combo Box Index</param>
        /// <returns>True if src Combo updates to meet validity.. else false... </returns>
        private bool MakeDisplaySelectionValid(uint comboBoxIndex)
        {
            bool bRetVal = false;

            // Three slots hold the device id chosen in each combo box. A slot left at 0 means
            // nothing is chosen there.
            uint[] selectedVals = new uint[3];
            int currIndex = -1;              //Added the count to ensure we are not picking upon initial display change
            int deviceCount = 0;
            // Get Selected Device Index
            for (uint i = 0; i < (uint)GfxDisplayCollageModes.NumberOfDevicesForExtended; i++)
            {
                // Slots that are unset, set to "none", or out of range count as empty, and the
                // device count leaves them out.
                if (-1 == this._deviceCombos[i].SelectedIndex ||
                    this._deviceCombos[i].SelectedItem.Equals(Utils.LoadResource("NoneDisplay")) ||
                    this._deviceCombos[i].SelectedIndex >= (_displayMainPageInstance.SupportedConfig.dwAvailDev) ||
                    this._deviceCombos[i].SelectedIndex >= _deviceOptions[(int)i].Count)
                {
                    selectedVals[i] = 0;
                }
                else
                {
                    selectedVals[i] = this._deviceOptions[i][this._deviceCombos[i].SelectedIndex];
                    deviceCount++;
                    // Do not check for currently selected combo box, as we would like to make it as final valid selection.
                    if (i != comboBoxIndex && -1 != _deviceCombos[(int)comboBoxIndex].SelectedIndex
                        && _deviceCombos[(int)comboBoxIndex].SelectedIndex >= 0 && _deviceCombos[(int)comboBoxIndex].SelectedIndex < _deviceOptions[(int)comboBoxIndex].Count
                        && selectedVals[i] == _deviceOptions[(int)comboBoxIndex][_deviceCombos[(int)comboBoxIndex].SelectedIndex])
                    {
                        currIndex = (int)i;
                    }
                }
            }

            //Check if more then one src combos are showing the same device info.
            if (-1 != currIndex)
            {
                this._isDisplaySelValInProgress = true;

                // A duplicate is resolved by giving the other box the value this box held before.
                // The two boxes swap their devices.
                _deviceCombos[currIndex].SelectedIndex = this._deviceOptions[currIndex].IndexOf(this.selectCollageconfig.dwCollageDisplays[(int)comboBoxIndex]);
                selectedVals[currIndex] = this.selectCollageconfig.dwCollageDisplays[(int)comboBoxIndex];

                this._isDisplaySelValInProgress = false;

                bRetVal = true;
            }

            // Check If Combination is valid
            uint selectedOpMode = this.GetSelectedCollageOpMode();

            if (this._isValidConfigs && _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(selectedOpMode))
            {
                // If every permutation of the available devices is valid, any choice is accepted
                // without further checks.
                if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[selectedOpMode].Count ==
                     MathUtils.NumberOfPermutations(_displayMainPageInstance.SupportedConfig.dwAvailDev, (uint)this.NumConnectedDevices))
                {
                    return bRetVal;
                }
                else if (deviceCount != this.NumConnectedDevices)
                {

                    return bRetVal;
                }
            }

            bool bSelectionOK = false;
            // The copy lets configurations that do not match this box's choice be dropped without
            // touching the driver's map.
            List<igfxDHNLib.CUI_DEVICE_CONFIG> validConfigs = _displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(selectedOpMode) ?
                new List<igfxDHNLib.CUI_DEVICE_CONFIG>(_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap[selectedOpMode]) :
                new List<igfxDHNLib.CUI_DEVICE_CONFIG>();
            
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(selectedOpMode))
            {
                for (int i = 0; i < validConfigs.Count; i++)
                {
                    int j = 0;
                    // The configuration matches only when all three slots are equal, with unused
                    // slots set to 0.
                    for (; j < (uint)GfxDisplayCollageModes.NumberOfDevicesForExtended; j++)
                    {
                        if (selectedVals[j] != validConfigs[i].DispDev[j])
                            break;
                    }
                    if (j == (uint)GfxDisplayCollageModes.NumberOfDevicesForExtended)
                    {
                        bSelectionOK = true;
                        break;
                    } 
                    else if (validConfigs[i].DispDev[comboBoxIndex] != selectedVals[comboBoxIndex])
                    {
                        validConfigs.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (bSelectionOK)
            {
                return bRetVal;
            }

            bRetVal = true;
            int index = 0;
            // This path looks for a configuration that keeps the other boxes' existing choices. If
            // none is found, index 0 is used.
            if (!_isValidConfigs)
            {
                int configIndex = 0;
                for (int i = 0; i < (uint)GfxDisplayCollageModes.NumberOfDevicesForCollage; i++)
                {
                    if ((UInt32)i != comboBoxIndex)
                    {
                        for (; configIndex < validConfigs.Count; configIndex++)
                        {
                            if (this.selectCollageconfig.dwCollageDisplays[(UInt32)i] == validConfigs[configIndex].DispDev[(UInt32)i])
                            {
                                index = configIndex;
                                break;
                            }
                        }
                    }
                }
            }

            // Update the possible selections and
            this._isDisplaySelValInProgress = true;
            // All boxes are moved to one remaining valid configuration. The progress flag keeps
            // their handlers from running validation again.
            for (int i = 0; i < (int)Constants.GfxDisplayCollageModes.NumberOfDevicesForExtended && validConfigs.Count > 0; i++)
            {
                // A device missing from the first configuration sets the index to Count, which WPF
                // rejects, so the box shows nothing.
                int selIndx = this._deviceOptions[i].IndexOf((uint)validConfigs[0].DispDev[i]);
                if (-1 != selIndx)
                    _deviceCombos[i].SelectedIndex = this._deviceOptions[i].IndexOf((uint)validConfigs[index].DispDev[i]);
                else
                    _deviceCombos[i].SelectedIndex = this._deviceOptions[i].Count; // It will fail, but no monitor would be selected.
            }
            this._isDisplaySelValInProgress = false;

            return bRetVal;
        }
        /// <summary>
        /// Gets Selected collages Opmode
        /// </summary>
        /// <returns>void</returns>
        private uint GetSelectedCollageOpMode()
        {
            uint selectedOpMode = 0;
            // Any count other than 2 or 3, or an unknown layout, returns 0, and no op mode
            // matches.
            if ((uint)GfxDisplayCollageModes.NumberOfDevicesForCollage == this.NumConnectedDevices)
            {
                if (Utils.IsHorizontalCollage(selectCollageconfig))
                {
                    selectedOpMode = (uint)GfxDisplayCollageModes.OpModeCollageDualExternal;
                }
                else if (Utils.IsVerticalCollage(selectCollageconfig))
                {
                    selectedOpMode = (uint)GfxDisplayCollageModes.OpModeCollageDualExternalVertical;
                }
            }
            else if ((uint)GfxDisplayCollageModes.NumberOfDevicesForExtended == this.NumConnectedDevices)
            {
                if (Utils.IsHorizontalCollage(selectCollageconfig))
                {
                    selectedOpMode = (uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal;
                }
                else if (Utils.IsVerticalCollage(selectCollageconfig))
                {
                    selectedOpMode = (uint)GfxDisplayCollageModes.OpModeExtendedVerticalExternal;
                }
            }
            return selectedOpMode;
        }
        /// <summary>
        /// LandscapeUI. Called only when the apply/cancel button not visible..  Only for No Rotate screen.
        /// </summary>
        /// <returns>void</returns>
        public void LandscapeUI()
        {
            // Spread out all controls.
            gridImage.Visibility = System.Windows.Visibility.Visible;
            // Adjust column and row widths for landscape mode
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[1].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);

            // Set control positions
            Grid.SetRow(this.spColumn0Controls, 1);
            // Landscape uses three columns, with the arrange column on the right and the device
            // pickers spanning all rows.
            Grid.SetColumn(this.spColumn2, 2);

            Grid.SetRow(this.spColumn1, 0);
            Grid.SetColumn(this.spColumn1, 1);
            Grid.SetRow(this.spColumn1, 0);
            Grid.SetRowSpan(this.spColumn1, 3);
        }
        /// <summary>
        /// PortraitUI.. Called only when the apply/cancel button is visible.. Rotate screen since no rotation not reported.
        /// </summary>
        /// <returns>void</returns>
        public void PortraitUI()
        {
            // Diasable image.
            gridImage.Visibility = System.Windows.Visibility.Collapsed;
            // Adjust column and row widths for portrait mode
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
            contentGrid.ColumnDefinitions[1].Width = new GridLength(1.5, GridUnitType.Star);
            // Portrait collapses the third column to zero width and moves the arrange panel into
            // column 1.
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0);
            contentGrid.RowDefinitions[0].Height = new GridLength(0.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.5, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

            Grid.SetRow(this.spColumn0Controls, 0);
            Grid.SetColumn(this.spColumn2, 1);

            Grid.SetRow(this.spColumn1, 1);
            Grid.SetColumn(this.spColumn1, 0);
            Grid.SetRow(this.spColumn1, 1);
            Grid.SetRowSpan(this.spColumn1, 2);
        }
        /// <summary>
        /// Displays page Unloaded Event.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CollageSettingsWindowUnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This restores the button that the Loaded handler hid.
            DisplayMainPage.restoreDefaultsButton.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Resizes the content grid to the new size of the page
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        private void CollageSettingsWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            contentGrid.Width = e.NewSize.Width;
            contentGrid.Height = e.NewSize.Height;
        }

        /// <summary>
        /// Sets the size of the Placeholder UI on the Grid based on the size of the contentgrid
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        private void contentGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The placeholder takes 40% of the height and 34% of the width. For example, a 1000 by
            // 600 grid gives 340 by 240.
            positionWindowED.Height = 0.4 * e.NewSize.Height;
            positionWindowED.Width = 0.34 * e.NewSize.Width;
        }

        /// <summary>
        /// Sets the size of the Placeholder UI
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        private void positionWindowED_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            positionWindowED.Width = e.NewSize.Width;
            positionWindowED.Height = e.NewSize.Height;
        }

        /// <summary>
        /// Profiles the selection changed.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Callback to Handle the spinner combobox open/close focus events
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || ((e.Key == Key.Escape) && (comboBoxProfile.IsDropDownOpen)))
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
                if (comboBoxProfile.IsDropDownOpen == true)
                {
                    // Alt with the list open keeps it open and consumes the key.
                    comboBoxProfile.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    // Set Keyboard focus to nothing which closes/deactivates the main Popover window.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Brings virtual keyboard if Touch feedback is enabled
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void BezelMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            //Get database instance to retrive touch feedback status
            Preferences Database = new Preferences();
            // Preferences are read again on every capture, so a change takes effect without
            // reloading the page.
            Database.GetPreferences();

            // Open virtual keyboard if textbox is not readonly and touch feedback enabled
            if (null != txtBox && false == txtBox.IsReadOnly && Convert.ToBoolean(Database.PrefInfo.bShowVirtualKeyBorad))
            {
                Utils.OpenVirtualKeyBoard();
            }
        }
        /// <summary>
        /// Called on Click of Identify Button
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        /// <returns>void</returns>
        private void IdentifyButtonClick(object sender, RoutedEventArgs e)
        {
            // Old identity windows are closed first, so repeated clicks do not stack them.
            this.CloseIdWindows();
            this.ShowIdWindows(IdWindowSizeDefault, IdWindowDurationDefault);
        }

        /// <summary>
        /// Callback to Handle the spinner combobox open/close focus events
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ComboBoxPrimaryPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || ((e.Key == Key.Escape) && (comboBoxPrimary.IsDropDownOpen)))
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
                if (comboBoxPrimary.IsDropDownOpen == true)
                {
                    comboBoxPrimary.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    // Set Keyboard focus to nothing which closes/deactivates the main Popover window.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Callback to Handle the spinner combobox open/close focus events
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ComboBoxSecondaryPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || ((e.Key == Key.Escape) && (comboBoxSecondary.IsDropDownOpen)))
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
                if (comboBoxSecondary.IsDropDownOpen == true)
                {
                    comboBoxSecondary.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    // Set Keyboard focus to nothing which closes/deactivates the main Popover window.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Callback to Handle the spinner combobox open/close focus events
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void ComboBoxThirdPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Tab) || ((e.Key == Key.Escape) && (comboBoxThird.IsDropDownOpen)))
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
                if (comboBoxThird.IsDropDownOpen == true)
                {
                    comboBoxThird.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    // Set Keyboard focus to nothing which closes/deactivates the main Popover window.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        // Function to update settings before hiting apply buttonn.
        /// <summary>
        /// Updates the settings before apply.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        public void UpdateSettingsBeforeApply()
        {
            // Close Id windows.
            CloseIdWindows();
        }

        /// <summary>
        /// Clears the backup topology.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void ClearBackupTopology()
        {
            // Clear backup settings.
            _backupSelectedConfig = new CUI_GET_CURRCONFIG_ARGS();
        }

        /// <summary>
        /// Compare configuration with backup
        /// </summary>
        /// <param name="None"></param>
        /// <returns>bool response value</returns>
        private bool CompareConfigurationWithBackup()
        {
            // Passes true, where the suitability check passes false, as the final argument.
            return Utils.CompareConfigs(_displayMainPageInstance._selectedConfig, _backupSelectedConfig, true);
        }

        /// <summary>
        /// To Respond to Configuration change.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        public void OnConfigurationChanged()
        {
            // Don't update configuration backup and popup pattern windows if this is not from user.
            if (false == IsInternalUpdateInProgress())
            {
                // Don't update in case of configuration change.
                if (false == CompareConfigurationWithBackup())
                {
                    /* Show popup windows wehn selected config is not matching with current state*/
                    if (Utils.IsCollageMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
                    {
                        showIDWindows = true;
                        // The backup is refreshed only when the selection is in collage mode.
                        // Other modes keep comparing against the last collage selection.
                        Utils.CloneConfig(_displayMainPageInstance._selectedConfig, ref this._backupSelectedConfig);
                    }

                    /* Update display controls if configuration not matching with the current configuration */
                    else if (Utils.IsExtendedMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
                    {
                        //Close Id Window
                        if ((uint)GfxDisplayCollageModes.NumberOfDevicesForExtended > _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                        {
                            CloseIdWindow(2);
                        }
                        UpdateIdentifyButtonStatus();
                    }
                    else
                    {
                        this.CloseIdWindows();
                    }


                }
                else
                {
                    //Close Id Window
                    if ((uint)GfxDisplayCollageModes.NumberOfDevicesForExtended > _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                    {
                        CloseIdWindow(2);
                    }
                    UpdateIdentifyButtonStatus();
                }
            }

            /* Update the Apply screen ED icon after every selection change */
            if (Utils.IsExtendedMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
            {
                //Close Id Window
                if ((uint)GfxDisplayCollageModes.NumberOfDevicesForExtended > _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                {
                    CloseIdWindow(2);
                }
                UpdateIdentifyButtonStatus();
            }
        }
        /// <summary>
        /// Called when Primary Monitor is being changed.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void PrimaryDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null != PrimaryDisplaySelectionChangedCallBack)
            {
                PrimaryDisplaySelectionChangedCallBack();
            }
        }

        /// <summary>
        /// Called when Secondary Monitor is being changed.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void SecondaryDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null != SecondaryDisplaySelectionChangedCallBack)
            {
                SecondaryDisplaySelectionChangedCallBack();
            }
        }

        /// <summary>
        /// Called when Third Monitor is being changed.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ThirdDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null != ThirdDisplaySelectionChangedCallBack)
            {
                ThirdDisplaySelectionChangedCallBack();
            }
        }
        /// <summary>
        /// Method to get Available Resolutions.
        /// </summary>
        /// <param name="bIsSelectedTopology"></param>
        /// <param name="HzRes"></param>
        /// <param name="VtRes"></param>
        /// <param name="iDeviceIndex"></param>
        /// <returns>void</returns>
        private void CalculateAvailableResolution(bool bIsSelectedTopology, ref UInt32 HzRes, ref UInt32 VtRes, int iDeviceIndex = 0)
        {
            igfxDHNLib.CUI_GET_CURRCONFIG_ARGS collageConfigTopology = bIsSelectedTopology ? _displayMainPageInstance._selectedConfig : _displayMainPageInstance._currentConfig;
            // The source size of the chosen path is read first. Outside collage mode this raw size
            // is only scaled for DPI.
            HzRes = collageConfigTopology.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceX;
            VtRes = collageConfigTopology.systemTopology.pathInfo[iDeviceIndex].modeInfo.wSourceY;

            // Calculate total resolution in collage settings.
            if (Utils.IsCollageMode(this._displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
            {
                if (Utils.IsHorizontalCollage(collageConfigTopology.systemTopology.dwOpMode))
                {
                    // Calculate available resolution after bezel correction
                    for (UInt32 i = 0; i < this._displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths - 1; i++)
                    {
                        // Every bezel gap is subtracted from the whole width, and the rest is
                        // split evenly. For example, 3840 minus 40, divided across 2 paths, gives
                        // 1900 each.
                        HzRes = HzRes - Convert.ToUInt32(this._displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[i].lBezelX);
                    }
                    //Calculate each pattern resolution
                    HzRes = HzRes / collageConfigTopology.systemTopology.dwNumOfPaths;
                }
                else if (Utils.IsVerticalCollage(collageConfigTopology.systemTopology.dwOpMode))
                {
                    // Calculate available resolution after bezel correction
                    for (UInt32 i = 0; i < this._displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths - 1; i++)
                    {
                        VtRes = VtRes - Convert.ToUInt32(this._displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[i].lBezelY);
                    }
                    //Calculate each pattern resolution
                    VtRes = VtRes / collageConfigTopology.systemTopology.dwNumOfPaths;
                }
            }

            //Assuming DPI correction is off for surface/multimon+ devices  
            using (Graphics gfx = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Device pixels are converted to standard-DPI units. For example, 1900 at 144 DPI
                // against a standard 96 gives about 1267.
                HzRes = Convert.ToUInt32(Convert.ToDouble(HzRes) * ((double)Constants.StandardDPIX) / Convert.ToDouble(gfx.DpiX));
                VtRes = Convert.ToUInt32(Convert.ToDouble(VtRes) * ((double)Constants.StandardDPIY) / Convert.ToDouble(gfx.DpiY));
            }
        }
        /// <summary>
        /// Gets Display Start Postion
        /// </summary>
        /// <param name="None"></param>
        /// <returns>Point value</returns>
        private System.Windows.Point GetIntelDisplaysStartPosition()
        {
            // Calculate current display position
            System.Windows.Point startPosition = new System.Windows.Point(0, 0);
            // With no paths the origin (0, 0) is returned.
            if (0 < this._displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths)
            {
                igfxDHNLib._CUI_INTEL_DISPLAYS_POSITION intelDisplaysPosDW = new igfxDHNLib._CUI_INTEL_DISPLAYS_POSITION();

                intelDisplaysPosDW.dwDisplayUID = this._displayMainPageInstance._currentConfig.systemTopology.pathInfo[0].dwTargetId;

                Utils.GetIntelDisplaysPosition(ref intelDisplaysPosDW);
                startPosition.X = intelDisplaysPosDW.Left;
                startPosition.Y = intelDisplaysPosDW.Top;
            }
            return startPosition;
        }
        /// <summary>
        /// Shows Id Windows
        /// </summary>
        /// <param name="winSizeFactor">Id Window Size Factor</param>
        /// <param name="duration">The duration</param>
        /// <returns>void</returns>
        public void ShowIdWindows(double winSizeFactor, uint duration)
        {
            try
            {
                for (int i = 0; i < this.NumConnectedDevices; i++)
                {
                    double currWinWidth = 0;
                    double currWinHeight = 0;
                    double currWinLeftPosition = 0;
                    double currWinTopPosition = 0;

                    IdentityWindow IdWindow = new IdentityWindow();
                    int currIndex = 0;
                    // The chosen display's index in the current topology is looked up, so that the
                    // right size and rotation are used. No match skips that display.
                    for (; currIndex < (int)GfxUI.Common.Utils.GfxCollageConfig.MaxCollageDevices; currIndex++)  //Find teh match in the current topologu to get the right size information
                    {
                        if (this.selectCollageconfig.dwCollageDisplays[i] ==
                          this._displayMainPageInstance._currentConfig.systemTopology.pathInfo[currIndex].dwTargetId)
                        {
                            break;
                        }
                    }

                    if (currIndex < (int)GfxUI.Common.Utils.GfxCollageConfig.MaxCollageDevices)
                    { 
                        UInt32 HzRes = 0; 
                        UInt32 VtRes = 0;
                        UInt32 bezelWidth = 0;

                        //get the rotation
                        UInt32 dispOriention = this._displayMainPageInstance._currentConfig.systemTopology.pathInfo[currIndex].modeInfo.wRotation;

                        this.CalculateAvailableResolution(false, ref HzRes, ref VtRes, currIndex);

                        currWinHeight = VtRes * winSizeFactor;
                        currWinWidth = HzRes * winSizeFactor;

                        // Identity window should be square shaped
                        if (currWinWidth < currWinHeight)
                        {
                            // The window is made square using the shorter side. For example, 950
                            // by 540 becomes 540 by 540.
                            currWinHeight = currWinWidth;
                        }
                        else
                        {
                            currWinWidth = currWinHeight;
                        }

                        Utils.GetDPI(ref dpiX, ref dpiY);

                        //For Id window Position when Extended Mode.
                        if (Utils.IsExtendedMode(this._displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                        {
                            currWinLeftPosition = this._displayMainPageInstance._currentConfig.systemTopology.pathInfo[currIndex].iLeft / dpiX;
                            // In extended mode each window sits at the bottom-left of its own
                            // display.
                            currWinTopPosition = (this._displayMainPageInstance._currentConfig.systemTopology.pathInfo[currIndex].iBottom / dpiY) - currWinHeight;
                        }
                        //For Id window position when Collage Mode Enabled
                        else
                        {
                            // Calculate current display position                       
                            System.Windows.Point startPosition = GetIntelDisplaysStartPosition();
                            startPosition.X = (startPosition.X / dpiX);
                            startPosition.Y = (startPosition.Y / dpiY);

                            if (Utils.IsHorizontalCollage(this._displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                            {
                                // Add bezel width
                                for (int bIndex = 0; bIndex < currIndex; bIndex++)
                                {
                                    //Take sum of all bezel values from 0 to currIndex so that close give proper left position for id window appearing  
                                    bezelWidth += Convert.ToUInt32(this._displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[bIndex].lBezelX);
                                }
                                if (0 == (dispOriention & ((UInt32)GfxDisplayRotation.GfxDisplayRotation90 | (UInt32)GfxDisplayRotation.GfxDisplayRotation270)))
                                {
                                    // Landscape horizontal places windows left to right, each one
                                    // per-display width plus the gaps so far from the start.
                                    currWinLeftPosition = (currIndex * HzRes) + bezelWidth + startPosition.X;
                                    currWinTopPosition = (VtRes - currWinHeight) + startPosition.Y;
                                }
                                else
                                {
                                    currWinLeftPosition = startPosition.X;
                                    // Rotated horizontal screens stack down the page, so the
                                    // per-display width is used as the vertical step.
                                    currWinTopPosition = ((currIndex + 1) * HzRes) - currWinHeight + bezelWidth + startPosition.Y;
                                }
                            }
                            else if (Utils.IsVerticalCollage(this._displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
                            {
                                // Add bezel width
                                for (int bIndex = 0; bIndex < currIndex; bIndex++)
                                {
                                    //Take sum of all bezel values from 0 to currIndex so that close give proper left position for id window appearing  
                                    bezelWidth += Convert.ToUInt32(this._displayMainPageInstance._currentConfig.systemTopology.collageConfig.bezelValues[bIndex].lBezelY);
                                }
                                if (0 == (dispOriention & ((UInt32)GfxDisplayRotation.GfxDisplayRotation90 | (UInt32)GfxDisplayRotation.GfxDisplayRotation270)))
                                {
                                    currWinLeftPosition = startPosition.X;
                                    // Vertical layouts stack down the page. Each window sits at
                                    // the bottom of its display.
                                    currWinTopPosition = ((currIndex + 1) * VtRes) - currWinHeight + bezelWidth + startPosition.Y;
                                }
                                else
                                {
                                    currWinLeftPosition = (currIndex * VtRes) + bezelWidth + startPosition.X;
                                    currWinTopPosition = HzRes - currWinHeight + startPosition.Y;
                                }
                            }
                        }

                        // Set dimensions.
                        IdWindow.SetDimension(currWinWidth, currWinHeight);

                        // Set position.
                        IdWindow.SetPosition(currWinLeftPosition, currWinTopPosition - DefaultTaskBarSize);

                        // Set display number.
                        IdWindow.Identity = (i + 1).ToString();

                        if (Utils.IsRTL())
                        {
                            IdWindow.Direction = FlowDirection.RightToLeft;
                        }

                        // Set unique title.
                        IdWindow.Title = "IDWindow" + (i + 1).ToString();

                        // Set display duration
                        IdWindow.SetDuration(duration);

                        // Finally show id window.
                        IdWindow.PreviewId();

                        // Add id window to the collection.
                        IdWindows.Add(IdWindow);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Closes Id Windows
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        public void CloseIdWindows()
        {
            foreach (IdentityWindow window in IdWindows)
            {
                if (true == window.IsLoaded)
                {
                    window.Close();
                }
            }
            // The list is cleared even for windows that were never loaded, so no reference is
            // kept.
            IdWindows.Clear();
        }
        /// <summary>
        /// Closes Id Window
        /// </summary>
        /// <param name="index">The Index value</param>
        /// <returns>void</returns>
        public void CloseIdWindow(int index)
        {
            foreach (IdentityWindow window in IdWindows)
            {
                if (true == window.IsLoaded)
                {
                    // Identity holds the 1-based number as text. The index is 0-based, so 2 means
                    // the third window.
                    if (index == Convert.ToInt32(window.Identity) - 1)
                    {
                        window.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Applies all the Collage Display/Arrange Control Changes
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        public void OnApply()
        {

            // The selection is written only when it differs from the applied configuration.
            if (Utils.IsCollageConfigurationChanged(this.currentCollageconfig, this.selectCollageconfig))
            {
                DataHandler.DisplayConfig.SetCollageConfiguration(ref selectCollageconfig);
                this.currentCollageconfig.dwCollageOp = this.selectCollageconfig.dwCollageOp;
            }
        }
    }
}
