/*
 * Builds the display settings page: it loads its menu labels from resources, creates the shared
 * app bar buttons, and assembles a menu whose entries depend on what DisplayConfig and Utils
 * report, such as collage support, Miracast support and a single-display Miracast state. Tab
 * changes arrive through MenuListSelectionChanged (side list) and MenuSelectionChanged (header
 * menu). Both run guards for unsaved or protected changes before switching.
 * previousMenuSelectionIndex and previousMenuSelectionItem record the last accepted tab and are
 * used to restore it when navigation is refused or when entries are added or removed.
 * RegisterCallBacks wires the child settings windows' selection events to this page's handlers and
 * fills _deviceCombos and _deviceGroupBoxes, which stay null until it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MetroIntelGenericUIFramework;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;
using GfxUI.DataHandler;
using GfxUI.CustomControls;
using Resources;
using igfxDHNLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Automation;
namespace GfxUI.Display
{
    public partial class DisplayMainPage : MainPage
    {

        #region members
        /// <summary>
        /// Each label is loaded once per page instance. Menu entries are the label strings
        /// themselves: an entry is added only when its label is non-empty, and it is later found
        /// again by comparing text with these fields.
        /// </summary>
        string displaySettingsString = Utils.LoadResource("GeneralSettings");
        string colorSettingsString = Utils.LoadResource("ColorSettings");
        string collageSettingsString = Utils.LoadResource("CollageSettings");
        string multipleDisplaysString = Utils.LoadResource("MainWindowDisplayDevices");
        private string CustomResolutionsString = Utils.LoadResource("CustomResolutions");
        string wirelessDisplaySettingsString = Utils.LoadResource("WirelessDisplay");
        string hdmiITContentString = Utils.LoadResource("HDMIITContent");
        string hdmiPARString = Utils.LoadResource("HDMIPAR");
        string hdmiQRangeString = Utils.LoadResource("HDMIQRange");

        /// <summary>
        /// IsInternalUpdateInProgress ORs these three flags, so any one of them being set reports
        /// an update in progress.
        /// </summary>
        private bool _isResetModeInProgress = false;
        private bool _isOpModeChangeInProgress = false;
        private bool _isDisplaySelValInProgress = false;

        uint lastSelectedNumPaths = 0;

        #endregion

        #region public members


        /// <summary>
        /// These are static, so every page instance shares them. Each constructor call assigns new
        /// buttons, so building a second page replaces the buttons the first one refers to.
        /// </summary>
        public static MetroIntelGenericUIFramework.UserControls.AppBarButton applyButton;
        public static AppBarButton cancelButton;
        public static AppBarButton restoreDefaultsButton;
        public static AppBarButton deleteButton;
        public static AppBarButton renameButton;
        public static AppBarButton saveButton;
        public static AppBarButton addButton;
        public static AppBarButton removeButton;
        public static AppBarButton zoomInButton;
        public static AppBarButton zoomOutButton;
        public static AppBarButton getDisplayNamesButton;
        public static bool bApplyInProgress = false;
        public static bool bCurrentSourceCUI = false;

        /// <summary>
        /// The path count of _selectedConfig decides whether the navigation guard runs. The path
        /// count of _currentConfig decides whether a header menu update reselects the previous tab
        /// or closes owned windows and rebuilds the menu.
        /// </summary>
        public CUI_GET_CURRCONFIG_ARGS _currentConfig;
        public CUI_GET_CURRCONFIG_ARGS _selectedConfig;

        /// <summary>
        /// Sized 3, the same count as the three device option lists, device combo boxes, position
        /// rectangles and HDMI infoframe arrays.
        /// </summary>
        private _CUI_ASPECT_OPTIONS[] backupCustomScalingData = new _CUI_ASPECT_OPTIONS[3];
        public CUI_GET_CURRCONFIG_ARGS CurrentConfig() { return _currentConfig; }
        public CUI_GET_CURRCONFIG_ARGS SelectedConfig() { return _selectedConfig; }
        public igfxDHNLib._CUI_BEZEL_VALUES[] _backupCurrentConfigBezelValues = new igfxDHNLib._CUI_BEZEL_VALUES[2];

        public uint _backupCurrentConfigBezelEnabledStatus = 0;

        public bool IsCustomResolution = true;

        /// <summary>
        /// Plain wrappers: IsDeviceUpdate reads and writes the public field _isdeviceUpdate, so
        /// code using either one sees the same flag.
        /// </summary>
        public bool IsCustomScalingUpdateInProgress { get { return _isScalingUpdate; } set { _isScalingUpdate = value; } }

        public bool IsDeviceUpdate { get { return _isdeviceUpdate; } set { _isdeviceUpdate = value; } }

        /// <summary>
        /// Returns if Collage Targets are supported
        /// This is used to determine the menu option for Collage Settings
        /// </summary>
        /// <returns>true if the Collage Targets are supported, false otherwise</returns>
        public bool IsAnyCollageDeviceAttached()
        {
            bool IsCollageTargetAttached = false;

            // DisplayConfig fills the structure, and only the first dwTotalDisplays entries are
            // scanned. The loop stops at the first collage-type display; with zero displays the
            // method returns false.
            CUI_AVAILABLE_DISPLAYS availableDevices = new CUI_AVAILABLE_DISPLAYS();
            DisplayConfig.GetAvailableDevices(ref availableDevices);

            for (uint i = 0; i < availableDevices.dwTotalDisplays; i++)
            {
                if (availableDevices.DisplayDevices[i].ulDisplayType == CUI_DISPLAY_TYPE.CUI_DISPLAY_TYPE_COLLAGE)
                {
                    IsCollageTargetAttached = true;
                    break;
                }
            }
            return IsCollageTargetAttached;
        }

        /// <summary>
        /// Returns if the Collage is supported
        /// This is used to determine the menu option for Collage Settings
        /// </summary>
        /// <returns>true if the Collage is supported, false otherwise</returns>
        public bool IsCollageSupported()
        {
            bool bIsCollageSupported = false;

            // Collage capability is queried fresh on every call rather than cached.
            _CUI_COLLAGE_CONFIGURATION collageConfig = new _CUI_COLLAGE_CONFIGURATION();
            DisplayConfig.GetCollageConfiguration(ref collageConfig);

            // Two conditions must both hold: a SupportedConfig is loaded and bCollageSupport
            // equals 1. After that, any one of three things is enough: one of the four collage
            // topologies appears in OpModeDeviceConfigMap, the layout value is at least 1, or a
            // collage display is attached. The last check re-reads the device list and runs only
            // when the first two fail. Example: bCollageSupport 1, no collage op modes,
            // dwCollageLayout 0 and no collage display gives false.
            if ((SupportedConfig != null) && (1 == collageConfig.bCollageSupport))
            {
                if ((SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)CUI_DISPLAY_TOPOLOGY.CUI_OP_MODE_COLLAGE)) || (SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)CUI_DISPLAY_TOPOLOGY.CUI_OP_MODE_COLLAGE_CONFIG)) ||
                     (SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)CUI_DISPLAY_TOPOLOGY.CUI_OP_MODE_PCCOLLAGE)) || (SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)CUI_DISPLAY_TOPOLOGY.CUI_OP_MODE_HIDDENCOLLAGE)))
                {
                    bIsCollageSupported = true;
                }
                else if (collageConfig.dwCollageLayout >= 1)
                {
                    bIsCollageSupported = true;
                }
                else if (IsAnyCollageDeviceAttached())
                {
                    bIsCollageSupported = true;
                }
            }
            return bIsCollageSupported;
        }
        #endregion

        #region Member Variables

        private bool initializedFlag = false;
        //To check Valid configs
        public bool _isValidConfigs = true, isOnlyOneGPUScalingSupported = false;

        private readonly DisplayConfig.GraphicsModes _graphicsModes;
        private CUI_AVI_INFOFRAME[] _advancedHDMISettings;
        private CUI_AVI_INFOFRAME[] _backupAdvancedHDMISettings;

        public ObservableCollection<string> menuoptions;

        private ObservableCollection<ImageSource> _zoomInButtonImages;
        private ObservableCollection<ImageSource> _zoomOutButtonImages;
        private ObservableCollection<ImageSource> _GetDisplayNameButtonImages;

        private DisplaySettingsWindow _displaySettingsWindow;
        private MultipleDisplays _multipleDisplaysWindow;
        private Collagesettings _mcollagesettings;

        public bool _isdeviceUpdate = false;

        public CustomResolutions customRes;

        public WirelessDisplay WirelessDisplaySettingsTab;

        private ComboBox[] _deviceCombos;
        private Grid[] _deviceGroupBoxes;
        /// <summary>
        /// The three readonly lists are assigned only in the constructor and are bundled into
        /// _deviceOptions in the fixed order primary, secondary, third.
        /// </summary>
        private readonly List<uint> _primaryDeviceOptions;
        private readonly List<uint> _secondaryDeviceOptions;
        private readonly List<uint> _thirdDeviceOptions;
        private readonly List<uint>[] _deviceOptions;
        private readonly List<uint> _appliedDeviceOptions;

        public SupportedConfigWrapper SupportedConfig;
        private readonly List<ushort> _colorDepthOptions = new List<ushort>();

        private const uint IdWindowDurationDefault = 3000;
        private bool IsResolutionChange = false;

        private int _currentResolutionIndex = -1;
        private int _currentRefreshRateIndex = -1;

        private Rect[] _positionData = new Rect[3];
        private Collection<IdentityWindow> IdWindows = new Collection<IdentityWindow>();
        private List<MonitorControl> AttachedMonitorList = new List<MonitorControl>();
        private List<MonitorControl> AttachedLeftAlones = new List<MonitorControl>();

        private double ScaleFactor = 20;

        private bool IsCollageClose = true;

        private const int WM_CUI_CUSTOM_SCALING_MSG = 0x1982;

        private bool bIsMonitorControlInit = false;
        private MonitorControl[] adap1Monitors = null;
        private Point origin;
        #endregion

        #region Member Variables
        private bool mIgnoreProfileSelection = false;
        private bool mIgnoreDisplaySwitching = false;
        private bool mFirstUpdate;
        private bool mProfileLoad;
        private bool mIgnoreSaveButtonUpdate = false;
        /// <summary>
        /// -1 means no tab has been accepted yet. The menu handlers check both -1 and Count before
        /// indexing menuoptions with it. previousMenuSelectionItem starts as null.
        /// </summary>
        private int previousMenuSelectionIndex = -1;
        private string previousMenuSelectionItem;
        private bool _isScalingUpdate = false;
        private uint _currentSelectedPath;
        private uint _previouseSelectedPath;

        private bool bInternalUpdate = false;


        #endregion


        #region constructor
        public DisplayMainPage()
            : base()
        {
            InitializeComponent();

            _currentConfig = new CUI_GET_CURRCONFIG_ARGS();
            _selectedConfig = new CUI_GET_CURRCONFIG_ARGS();
            _primaryDeviceOptions = new List<uint>();
            _secondaryDeviceOptions = new List<uint>();
            _thirdDeviceOptions = new List<uint>();
            _appliedDeviceOptions = new List<uint>();
            _graphicsModes = new DisplayConfig.GraphicsModes();
            _advancedHDMISettings = new CUI_AVI_INFOFRAME[3];
            _backupAdvancedHDMISettings = new CUI_AVI_INFOFRAME[3];

            Utils.PopulateDeviceSerialList();
            // Index 0 is the primary list, 1 the secondary and 2 the third; _deviceCombos and
            // _deviceGroupBoxes use the same slot order.
            List<uint>[] lists = { (_primaryDeviceOptions), (_secondaryDeviceOptions), (_thirdDeviceOptions) };
            _deviceOptions = lists;



            #region Initialize Media Collections

            // Each button gets four images in the order rest, hover, pressed, disabled.
            _zoomInButtonImages =
                new ObservableCollection<ImageSource>
                {
                    GfxImages.GetImageSource("zoom_plus_rest"),
                    GfxImages.GetImageSource("zoom_plus_hover"),
                    GfxImages.GetImageSource("zoom_plus_pressed"),
                    GfxImages.GetImageSource("zoom_plus_disable")
                };

            _zoomOutButtonImages =
                new ObservableCollection<ImageSource>
                {
                    GfxImages.GetImageSource("zoom_minus_rest"),
                    GfxImages.GetImageSource("zoom_minus_hover"),
                    GfxImages.GetImageSource("zoom_minus_pressed"),
                    GfxImages.GetImageSource("zoom_minus_disable")
                };

            _GetDisplayNameButtonImages =
                new ObservableCollection<ImageSource>
                {
                    GfxImages.GetImageSource("launch_rest"),
                    GfxImages.GetImageSource("launch_hover"),
                    GfxImages.GetImageSource("launch_pressed"),
                    GfxImages.GetImageSource("launch_disable")
                };
            #endregion

            #region AppBarButtons

            // The buttons are created fresh for each page. addButton uses the same SaveProfile
            // button type as saveButton, so the UI Automation ItemStatus set below is what tells
            // the two apart to automation clients.
            applyButton = new AppBarButton(Utils.LoadResource("Apply"), AppBarButton.AppBarButtonType.Apply);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
            restoreDefaultsButton = new AppBarButton(Utils.LoadResource("RestoreDefault"), AppBarButton.AppBarButtonType.RestoreDefaults);
            saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), AppBarButton.AppBarButtonType.SaveProfile);
            addButton = new AppBarButton(Utils.LoadResource("CustomModeAdd"), AppBarButton.AppBarButtonType.SaveProfile);
            AutomationProperties.SetItemStatus(addButton, "CustomModeAdd");
            removeButton = new AppBarButton(Utils.LoadResource("CustomModeLabelRemove"), AppBarButton.AppBarButtonType.Remove);
            AutomationProperties.SetItemStatus(removeButton, "CustomModeRemove");

            #endregion

            mFirstUpdate = true;

        }
        #endregion

        #region Control Creation

        /// <summary>
        /// Adds menu options for the Display Settings
        /// </summary>
        public void CreateHeaderMenu()
        {
            // The previous selection is captured by text before the list is replaced, so it can be
            // found again in the rebuilt list.
            int selectedIndex = 0;
            if ((menuoptions != null) && (menuoptions.Count > 0))
            {
                selectedIndex = menuoptions.IndexOf(displayMenuList.CurrentSelected());
            }

            // Only the first build, while menuoptions is still null, queries the current
            // configuration. Later rebuilds reuse whatever bIsMiracastSingleDisplay already holds.
            if (menuoptions == null)
            {
                CUI_GET_CURRCONFIG_ARGS tempConfig = new CUI_GET_CURRCONFIG_ARGS();
                DisplayConfig.GetCurrentConfig(ref tempConfig);
                // Zero active paths together with a single-display Miracast op mode means only the
                // wireless entry may be offered.
                if (0 == tempConfig.systemTopology.dwNumOfPaths && Utils.IsSingleDisplayMiracastActive(tempConfig.systemTopology.dwOpMode))
                {
                    bIsMiracastSingleDisplay = true;
                }
                else
                {
                    bIsMiracastSingleDisplay = false;
                }
            }

            // A new collection is made on every call, so the header menu and side list are handed
            // the new instance again below through AddMenu and Init.
            menuoptions = new ObservableCollection<string>();

            // In single-display Miracast mode this whole block is skipped. The menu then holds at
            // most the wireless entry, and it is empty if Miracast is not supported.
            if (!bIsMiracastSingleDisplay)
            {
                if ("" != displaySettingsString)
                {
                    menuoptions.Add(displaySettingsString);
                }
                if ("" != colorSettingsString)
                {
                    menuoptions.Add(colorSettingsString);
                }
                if ("" != multipleDisplaysString)
                {
                    menuoptions.Add(multipleDisplaysString);
                }

                // Here the collage entry depends only on bCollageSupport, unlike
                // UpdateHeaderMenuforCollage, which uses the fuller IsCollageSupported test.
                _CUI_COLLAGE_CONFIGURATION collageConfig = new _CUI_COLLAGE_CONFIGURATION();
                DisplayConfig.GetCollageConfiguration(ref collageConfig);

                if ("" != collageSettingsString && 1 == collageConfig.bCollageSupport)
                {
                    menuoptions.Add(collageSettingsString);
                }

                // With every label present and collage unsupported, the order is general 0, color
                // 1, multiple displays 2, custom resolutions 3, wireless 4.
                if ("" != CustomResolutionsString)
                {
                    menuoptions.Add(CustomResolutionsString);
                }
            }

            if ((Utils.IsMiracastFeatureSupported()) && ("" != wirelessDisplaySettingsString))
            {
                menuoptions.Add(wirelessDisplaySettingsString);
            }
            
            headergrid.PageTitle = Settings.GetAppName();
            // In landscape the header gets an empty menu with no click handler and the side list
            // is shown. In portrait the header carries the full menu with MenuSelectionChanged as
            // its handler, and the side list is collapsed.
            if (MainWindow.IsLandscape)
            {
                headergrid.AddMenu(new ObservableCollection<string>(), Utils.LoadResource("MainWindowDisplay"), null, 0);
                menuListControls.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // When the wireless entry exists, the start index is recomputed against the new
                // list, because entries may have shifted since it was captured above.
                if (menuoptions.Contains(wirelessDisplaySettingsString))
                {
                    selectedIndex = menuoptions.IndexOf(displayMenuList.CurrentSelected());
                }
                headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowDisplay"), new MetroIntelGenericUIFramework.Common.Delegates.MenuItemClickDelegate(MenuSelectionChanged), selectedIndex);
                menuListControls.Visibility = System.Windows.Visibility.Collapsed;
            }

            // In multiple-displays-only mode the third entry is always selected and the method
            // returns. That entry is the multiple displays tab when the general and color labels
            // are both non-empty.
            if (MainWindow.bMultipledisplayonly)
            {
                displayMenuList.Init(menuoptions, menuoptions[2], MenuListSelectionChanged, 8);
                return;
            }

            // If the wireless tab is already loaded and still supported, it stays selected and its
            // own apply and cancel buttons are refreshed.
            if (WirelessDisplaySettingsTab != null && WirelessDisplaySettingsTab.IsLoaded && Utils.IsMiracastFeatureSupported())
            {
                displayMenuList.Init(menuoptions, menuoptions[menuoptions.IndexOf(wirelessDisplaySettingsString)], MenuListSelectionChanged, 8);
                WirelessDisplaySettingsTabInstance.UpdateApplyCancelButtons();
            }
            else
            {
                // Otherwise the side list's current item is found again by text. IndexOf returns
                // -1 for an item that is gone, and that case falls back to the first entry.
                int index = menuoptions.IndexOf(displayMenuList.CurrentSelected());

                if (index < 0 || index >= menuoptions.Count)
                {
                    index = 0;
                }
                displayMenuList.Init(menuoptions, menuoptions[index], MenuListSelectionChanged, 8);
            }          
        }

        /// <summary>
        /// Remove WD menu option if WD is not supported anymore
        /// Show the WD menu option when WD is detected
        /// </summary>
        public void UpdateHeaderMenuforWD()
        {
            int menuIndex = menuoptions.Count;
            // The wireless entry is added or removed to match current support. The Contains checks
            // keep it from being added twice or removed when it is absent.
            if (Utils.IsMiracastFeatureSupported())
            {
                if ("" != wirelessDisplaySettingsString && false == menuoptions.Contains(wirelessDisplaySettingsString))
                {
                    menuoptions.Add(wirelessDisplaySettingsString);
                }
            }
            else
            {
                if ("" != wirelessDisplaySettingsString && true == menuoptions.Contains(wirelessDisplaySettingsString))
                {
                    menuoptions.Remove(wirelessDisplaySettingsString);
                }
            }

            // While another tab with active paths is showing, reselection is queued at Background
            // priority, so it runs after the menu change is processed rather than inside this
            // call.
            if ((previousMenuSelectionItem.Equals(Utils.LoadResource("WirelessDisplay")) == false) && (_currentConfig.systemTopology.dwNumOfPaths > 0))
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate()
                {
                    MovetoPreferedSelection();
                }));
            }
            else
            {
                // Otherwise every window that has an owner is closed, such as open dialogs, and
                // the menu is rebuilt from scratch.
                if ((_currentConfig.systemTopology.dwNumOfPaths == 0) || previousMenuSelectionItem.Equals(Utils.LoadResource("WirelessDisplay")))
                {
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win.Owner != null)
                        {
                            win.Close();
                        }
                    }
                    CreateHeaderMenu();
                }
            }
        }

        /// <summary>
        /// Remove Collage menu option if Collage is not supported anymore
        /// Show the Collage menu option when Collage is detected
        /// </summary>
        public void UpdateHeaderMenuforCollage()
        {
            // Nothing happens until CreateHeaderMenu has built the menu at least once.
            if (menuoptions != null)
            {
                int menuIndex = menuoptions.Count;

                if (IsCollageSupported())
                {
                    if ("" != collageSettingsString)
                    {
                        // If the collage entry is already present, nothing changed and the method
                        // returns without reselecting. If the collage label is empty, control
                        // still falls through to the reselection below.
                        if (false == menuoptions.Contains(collageSettingsString))
                        {
                            menuoptions.Add(collageSettingsString);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if ("" != collageSettingsString && true == menuoptions.Contains(collageSettingsString))
                    {
                        menuoptions.Remove(collageSettingsString);
                    }
                }

                //Do not MLI change if collage change collage tab is being viewed
                if ((previousMenuSelectionItem.Equals(Utils.LoadResource("CollageSettings")) == false) && (_currentConfig.systemTopology.dwNumOfPaths > 0))
                {
                    // Queued like the wireless case, so the previous tab is reselected after the
                    // list change has been processed.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate()
                    {
                        MovetoPreferedSelection();
                    }));
                }
                else
                {
                    if ((_currentConfig.systemTopology.dwNumOfPaths == 0) || previousMenuSelectionItem.Equals(Utils.LoadResource("CollageSettings")) == true)
                    {
                        // Dialogs owned by another window are closed before the menu is rebuilt.
                        foreach (Window win in Application.Current.Windows)
                        {
                            if (win.Owner != null)
                            {
                                win.Close();
                            }
                        }
                        CreateHeaderMenu();
                    }
                }
            }
        }

        /// <summary>
        /// Move to prefered selection in case the last selected item is removed
        /// </summary>
        private void MovetoPreferedSelection()
        {
            // Runs deferred after a wireless or collage entry is added or removed, so the previous
            // tab is looked up by text in the changed list. Example: with collage at 3 and custom
            // resolutions at 4 selected, removing collage moves custom resolutions to 3. The index
            // 3 differs from the stored 4, so MenuSelectionChanged accepts it and stores 3.
            displayMenuList.Init(menuoptions, previousMenuSelectionItem, MenuListSelectionChanged,7);
            if (!MainWindow.IsLandscape)
            {
                headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowDisplay"), new MetroIntelGenericUIFramework.Common.Delegates.MenuItemClickDelegate(MenuSelectionChanged), menuoptions.IndexOf(previousMenuSelectionItem));
                MenuSelectionChanged(menuoptions.IndexOf(previousMenuSelectionItem));
            }
        }

        /// <summary>
        /// Registers the callback for each of the display setting window
        /// </summary>
        private void RegisterCallBacks()
        {
            // Every subscription here uses += and none is removed, so each call adds another copy
            // of every handler. Calling it once per page keeps each handler firing once.
            CanvasMonitorLayout.SizeChanged += new SizeChangedEventHandler(PositionWindow_SizeChanged);
           

            // The general settings control reports scaling, refresh rate, resolution, IT content,
            // PAR, quantization range and override scaling changes to this page's handlers.
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(ScalingSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.HScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(HorizontalScalingValueChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.VScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(VerticalScalingValueChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RefreshRateSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(RefreshRateSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ResolutionSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(ResolutionSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ITCheckedCallBack += new GfxUtils.SelectionChangedDelegate(ITCheckedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ITUncheckedCallBack += new GfxUtils.SelectionChangedDelegate(ITUncheckedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(PARSelectionChangedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.QRangeSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(QRangeSelectionChangedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.OverrideScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(OverrideScalingSelectionChanged);
            DisplaySettingsWindowInstance.DisplaySelectionChangedCallBack_ForGeneralSettings += new GfxUtils.SelectionChangedDelegate(DisplaySelectorSelectionChanged);


            // The multiple displays window reports op mode changes and the three display slot
            // selections.
            MultipleDisplaysWindowInstance.OpModeSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(OpModeSelectionChangedHandler);
            MultipleDisplaysWindowInstance.PrimaryDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(PrimaryDisplaySelectionChanged);
            MultipleDisplaysWindowInstance.SecondaryDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(SecondaryDisplaySelectionChanged);
            MultipleDisplaysWindowInstance.ThirdDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(ThirdDisplaySelectionChanged);

            // The combo boxes are stored in slot order, matching _deviceOptions: 0 primary, 1
            // secondary, 2 third.
            _deviceCombos = new ComboBox[]
            {
            MultipleDisplaysWindowInstance.comboBoxPrimary,
            MultipleDisplaysWindowInstance.comboBoxSecondary,
            MultipleDisplaysWindowInstance.comboBoxThird
            };

               // The group grids follow the same slot order as the combo boxes.
               _deviceGroupBoxes = new Grid[]
            {
            MultipleDisplaysWindowInstance.primaryDisplayGrid,
            MultipleDisplaysWindowInstance.secondaryDisplayGrid,
            MultipleDisplaysWindowInstance.thirdDisplayGrid
            };
        }

        #endregion

        #region Misc Control Logic/Button Click Handlers
        /// <summary>
        /// Clears all app bar buttons
        /// </summary>
        public void ClearAppBarButtons()
        {
            appBar.ClearAppBar();
        }

        /// <summary>
        /// Adds buttons to the app bar
        /// </summary>
        private void AddAppBarButtons()
        {
            // The bar is cleared first, so repeated calls don't stack buttons. Only apply, cancel,
            // save and restore defaults are added; add, remove and zoom are not.
            ClearAppBarButtons();
            appBar.AddButtons(new ObservableCollection<AppBarButton>() { applyButton, cancelButton, saveButton, restoreDefaultsButton });
        }

        /// <summary>
        /// Returns if multiple display window is loaded
        /// </summary>
        /// <returns>true if the multiple display window is loaded, false otherwise</returns>
        public bool IsMultipleDisplayPageLoaded
        {
            get
            {
                // Loaded here means the window instance is a direct child of contentGrid, not that
                // it is visible.
                return contentGrid.Children.Contains(MultipleDisplaysWindowInstance);
            }
        }

        /// <summary> 
        /// Returns if collage settings window is loaded
        /// </summary>
        /// <returns>true if the collage settings window is loaded, false otherwise</returns>
        public bool IsCollageSettingsPageLoaded
        {
            // Same test as above, applied to the collage settings window.
            get { return contentGrid.Children.Contains(CollageSettingsWindowInstance); }
        }

        /// <summary>
        /// Checks if there is any device operation in progress
        /// </summary>
        /// <returns>true if device operation is in progress, false otherwise</returns>

        public bool IsInternalUpdateInProgress
        {
            get { return _isResetModeInProgress || _isOpModeChangeInProgress || _isDisplaySelValInProgress; }
        }

        #region Display settings portion of the main menu

        /// <summary>
        /// Selection changed handler for the menu list
        /// </summary>
        /// <param name="menuItem">Current selected menu item</param>
        /// <returns>true if menu selection changed was successful, false otherwise</returns>
        public bool MenuListSelectionChanged(string menuItem)
        {

            // Reset before every switch. UpdatePage can clear it, and the check after UpdatePage
            // reads the result.
            IsCustomResolution = true;
            // Before the page is loaded, any selection is accepted without guards, and the
            // previous selection fields are left unchanged.
            if (IsLoaded)
            {
                if (IsNavigationToDisplaySettingsNotAllowed(menuItem))
                {
                    // The refusal happens inside the selection event, so restoring the previous
                    // tab is queued on the dispatcher instead of being done immediately.
                    Dispatcher.BeginInvoke(new MenuItemSelectionDelegate(MoveToPreviousMenuSelection));
                    return false;
                }
               

                // Leaving the visible collage tab with pending changes opens a confirmation
                // dialog. The && short-circuits, so the dialog appears only when the first three
                // conditions hold. Answering No keeps the user on the collage tab.
                if (CollageSettingsWindowInstance.IsVisible && applyButton.IsEnabled &&
                    IsCollageSupported() && HandleNavigationNotAllowedToOtherPages() == false)
                {
                    return false;
                }

                // Moving to wireless while custom resolution changes can still be applied is
                // refused with a message. previousMenuSelectionIndex is bounds-checked before
                // menuoptions is indexed with it.
                if (menuItem.Equals(Utils.LoadResource("WirelessDisplay")) && applyButton.IsEnabled && previousMenuSelectionIndex != -1
                    && previousMenuSelectionIndex < menuoptions.Count && menuoptions[previousMenuSelectionIndex].Equals(Utils.LoadResource("CustomResolutions")))
                {
                    ShowInactiveConfigurationMessage();
                    Dispatcher.BeginInvoke(new MenuItemSelectionDelegate(MoveToPreviousMenuSelection));
                    return false;
                }

                // UpdatePage performs the actual tab switch, and its result decides whether the
                // selection is recorded.
                bool finalresult = UpdatePage(menuItem);

                // If UpdatePage cleared IsCustomResolution while general settings was the previous
                // tab, general settings is recorded instead of the requested item.
                if (IsCustomResolution == false && previousMenuSelectionItem == displaySettingsString)
                {
                    menuItem = displaySettingsString;
                }

                // Only a successful switch updates the stored selection. IndexOf returns -1 for an
                // item that is not in the menu.
                if (true == finalresult)
                {
                    previousMenuSelectionIndex = menuoptions.IndexOf(menuItem);
                    previousMenuSelectionItem = menuItem;
                }
                return finalresult;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Selection changed handle for the menu option
        /// </summary>
        /// <param name="selectedIndex">Current selected menu option index</param>
        /// <returns>true if menu selection changed was successful, false otherwise</returns>
        public bool MenuSelectionChanged(int selectedIndex)
        {
            // selectedIndex must be a valid index into menuoptions, because it is used directly
            // here without a bounds check.
            if (IsNavigationToDisplaySettingsNotAllowed(menuoptions[selectedIndex]))
            {
                return false;
            }
            // Choosing the tab already stored is ignored and reported as false.
            if (previousMenuSelectionIndex == selectedIndex)
            {
                return false;
            }
            // Same wireless-from-custom-resolutions refusal as in MenuListSelectionChanged. Here
            // the previous index is bounds-checked before it is used.
            if (previousMenuSelectionIndex != -1 && previousMenuSelectionIndex < menuoptions.Count
                && menuoptions[selectedIndex].Equals(Utils.LoadResource("WirelessDisplay")) && applyButton.IsEnabled
                && menuoptions[previousMenuSelectionIndex].Equals(Utils.LoadResource("CustomResolutions")))
            {
                ShowInactiveConfigurationMessage();
                Dispatcher.BeginInvoke(new MenuItemSelectionDelegate(MoveToPreviousMenuSelection));
                return false;
            }
            // The index is stored before the selection is passed to displayMenuList, so a repeat
            // of this index is ignored by the check above even if Select returns false.
            previousMenuSelectionIndex = selectedIndex;
            return displayMenuList.Select(menuoptions[selectedIndex]);
        }

        /// <summary>
        /// Checks if the navigation to Display Settings is not allowed
        /// </summary>
        /// <param name="menuItem">Destination menu item</param>
        /// <returns>true if the navigation to Display settings is not allowed, false otherwise</returns>
        private bool IsNavigationToDisplaySettingsNotAllowed(string menuItem)
        {
            // The guard runs for every destination, not only general settings. It applies only
            // when the selected configuration has paths and the selected profile is the current
            // settings or a preset; otherwise navigation is allowed.
            if (_selectedConfig.systemTopology.dwNumOfPaths > 0)
            {
                if (ProfileUtils.IsCurrentSettings(GetCurrentSelectedDisplayProfileName()) || ProfileUtils.IsPresetProfile(GetCurrentSelectedDisplayProfileName()))
                {
                    return HandleInvalidNavigation(menuItem);
                }
            }
            return false;
        }

        /// <summary>
        /// Handles navigation to another tab when unsaved changes is present
        /// </summary>        
        /// <returns>true if handled successfully, false otherwise</returns>
        private bool HandleNavigationNotAllowedToOtherPages()
        {
            // The message joins two resource strings: the warning that settings are not applied
            // and the cancel confirmation question.
            string appName = Settings.GetAppName();
            string msg = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("CancelChangesConfirmation");
            GfxMessageBoxResult messageBoxResult = GfxMessageBoxControl.ShowDialogMe(this,
                                                                System.Windows.WindowStartupLocation.CenterOwner, msg, appName,
                                                                 GfxMessageBoxImage.Question, GfxMessageBoxButton.YesNo,
                                                                 new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                                                 false, 0, string.Empty
                );


            // Any answer other than Yes keeps the pending changes and refuses navigation. Yes
            // discards them through OnCancelClicked and then allows the move.
            if (messageBoxResult != GfxMessageBoxResult.Yes)
            {
                return false;
            }
            else
            {
                OnCancelClicked();
                return true;
            }
        }

        /// <summary>
        /// Move selection to last selected available menu option
        /// This method is invoked as result of navigation to another tab - which is not allowed
        /// </summary>
        public void MoveToPreviousMenuSelection()
        {
            // Relies on previousMenuSelectionIndex still pointing at a valid entry. The menu list
            // is selected directly, so the equal-index guard in MenuSelectionChanged is not hit.
            displayMenuList.Select(menuoptions[previousMenuSelectionIndex]);
        }

        #endregion

        #endregion
    }
}
