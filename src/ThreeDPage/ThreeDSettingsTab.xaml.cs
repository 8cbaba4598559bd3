/*
 * Drives a WPF page that edits per-application and global 3D driver settings through a D3D object,
 * which loads, backs up, compares and writes the values. A background worker lists installed
 * applications. EnumerateApplications merges them with browsed but unapplied entries, drops
 * duplicate descriptions and moves entries that already have a profile to the end of the bound,
 * grouped list. Selecting an application restarts a dispatcher timer whose tick reloads that
 * application's values into the radio-button controls while keeping pending global edits. Control
 * callbacks write choices into d3DInfo unless the static BInitialise flag is set during
 * programmatic updates, then recompute the app-bar buttons from d3DInfo's change checks; Apply
 * writes through Set3DInfo and takes a new backup, while Cancel reloads through Get3DInfo.
 */
using GfxUI.CustomControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Timers;
using igfxDHNLib;
using igfxLHMLib;
using MetroIntelGenericUIFramework;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.Common.Delegates;
using MetroIntelGenericUIFramework.UserControls;
using Resources;
using System.Windows.Data;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.ViewModels;
using GfxUI.DataHandler;

namespace GfxUI.ThreeDPage
{
    /// <summary>
    /// Interaction logic for ThreeDSettingsTab.xaml
    /// </summary>
    public partial class ThreeDSettingsTab : MainPage
    {
        /// <summary>
        /// Lists applications on a worker thread. StartListingGames wires its handlers and checks
        /// IsBusy, so only one scan runs at a time.
        /// </summary>
        private readonly BackgroundWorker backGroundAppSearcher = new BackgroundWorker();
        /// <summary>
        /// Debounces list selection: ApplicationList_SelectionChanged restarts it, and
        /// OnElapsed_RefreshTimer stops it before reloading the selected application's settings, so
        /// a burst of selection changes ends in one reload.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer refreshTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Set only while BtnThreedRestoreDefaultClick runs. The per-application value handlers
        /// check it, so restoring with no application selected writes the values instead of showing
        /// the "select an application" prompt and undoing them.
        /// </summary>
        private bool bIsRestoreClicked;

        /// <summary>
        /// Same role as bIsRestoreClicked, held true for the duration of OnCancel.
        /// </summary>
        private bool bIsCancelClicked;

        public object BckThreeD;

        /// <summary>
        /// Static, so shared by every instance. While true, each value-changed callback returns
        /// without touching d3DInfo, which lets Init and Select calls move the controls to loaded
        /// values without marking the page as changed. Code that raises it lowers it again
        /// afterwards.
        /// </summary>
        public static bool BInitialise;

        /// <summary>
        /// Its IsEnabled state doubles as the page's "unsaved changes" flag, which
        /// PageHasUnsavedSettings and HomePageClicked read.
        /// </summary>
        private readonly AppBarButton applyButton;
        private readonly AppBarButton cancelButton;
        private readonly AppBarButton restoreDefultButton;
        private readonly AppBarButton deleteButton;

        /// <summary>
        /// Filled by the background scan together with applicationPaths as parallel lists: entry i
        /// of one belongs to entry i of the other, and EnumerateApplications indexes both with the
        /// same i.
        /// </summary>
        private List<string> applicationDescriptions = new List<string>();

        private List<string> applicationPaths = new List<string>();

        /// <summary>
        /// Names from d3DInfo.GetApplicationList, handed by ref to the scan in the worker.
        /// </summary>
        private List<string> appsOfInterest = new List<string>();

        /// <summary>
        /// Scratch list. EnumerateApplications fills it with candidates before de-duplication, then
        /// ShotAppsWhichAlreadyHasProfile clears it and reuses it for the entries that have a
        /// profile, which is what it holds afterwards.
        /// </summary>
        private readonly ObservableCollection<AppInfo> tempAppList = new ObservableCollection<AppInfo>();

        /// <summary>
        /// Bound as the ItemsSource of ApplicationList and grouped by AppType; each
        /// EnumerateApplications call clears and rebuilds it.
        /// </summary>
        private readonly ObservableCollection<AppInfo> finalAppList = new ObservableCollection<AppInfo>();

        /// <summary>
        /// Applications added through Browse that have no saved profile yet. EnumerateApplications
        /// merges copies of them in so a rescan keeps them, and OnApply or OnDelete remove the
        /// entry that was applied or deleted.
        /// </summary>
        private ObservableCollection<AppInfo> unsavedAppList = new ObservableCollection<AppInfo>();

        /// <summary>
        /// Executable file name of the application whose settings are loaded. It stays empty until
        /// one is picked, and that empty value is what the constructor passes to Get3DInfo and
        /// Backup3Dinfo.
        /// </summary>
        private string strSelectedApplication =""; 

        /// <summary>
        /// Index in Menuoptions of the current view, set by UpdatePage. With both menu labels
        /// present, 0 is the per-application view and 1 the global view, and the restore-default
        /// checks test exactly those two values.
        /// </summary>
        private int iCurrentSelectedOption;
        
        //Application settings strings.
        private readonly string str3Dail =                      Utils.LoadResource("ThreeDBasicAIL");
        /// <summary>
        /// Each label here also acts as a switch: wherever a control's label resource is empty, the
        /// matching Load method or UpdatePage collapses that control.
        /// </summary>
        private readonly string str3DAdaptiveTess =             Utils.LoadResource("ThreeDAdaptiveTess");
        private readonly string strAdaptSync =                  Utils.LoadResource("ThreeDGlobalAsync");
        //Application Settings stirng
        private readonly string str3DEnable =                   Utils.LoadResource("Enable");
        private readonly string str3DDisable =                  Utils.LoadResource("Disable");
        /// <summary>
        /// Paired with str3DDisable as the two adaptive tessellation options; the selected text
        /// maps to CUI_D3D_AT_DEFAULT or CUI_D3D_AT_OFF.
        /// </summary>
        private readonly string str3DDriverOptimised =          Utils.LoadResource("Driver_Optimised");

        /// <summary>
        /// When empty, InitialiseControls collapses both the anisotropic filtering and vertical
        /// sync controls.
        /// </summary>
        private readonly string str3DGeneralSettings =          Utils.LoadResource("GeneralSettings");

        // perfromance setting string 
        private string str3DPerformance =                       Utils.LoadResource("ThreeDBasicPerf");
        private string str3DBalanced =                          Utils.LoadResource("ThreeDBasicBalanced");
        private string str3DQuality =                           Utils.LoadResource("ThreeDBasicQuality");

        //Advanced settings string.
        private readonly string str3DCustom =                   Utils.LoadResource("CustomSettings");

        /// <summary>
        /// The four strengths below follow "use application settings" in the option list, and
        /// handlers map the selected text back to the enum by string equality.
        /// </summary>
        private readonly string str3DAnisotropicFiltering =     Utils.LoadResource("ThreeDAppAnisotropicFiltering");
        private readonly string str3D2X =                       Utils.LoadResource("ThreeDApp2x");
        private readonly string str3D4X =                       Utils.LoadResource("ThreeDApp4x");
        private readonly string str3D8X =                       Utils.LoadResource("ThreeDApp8x");
        private readonly string str3D16X =                      Utils.LoadResource("ThreeDApp16x");
        
        private readonly string str3DvSync =                    Utils.LoadResource("ThreeDAppWaitForVSync");
        private readonly string str3DvSyncDriverSettings =      Utils.LoadResource("DriverSettings");

        /// <summary>
        /// MSAA offers only "use application settings" and strTurnOff.
        /// </summary>
        private readonly string strMsaa =                       Utils.LoadResource("ThreeDAppMSAA");
        private readonly string strTurnOff =                    Utils.LoadResource("ThreeDAppDisable");

        /// <summary>
        /// CMAA options are built from strOverrideApplication, strEnhanceApplication and
        /// strTurnOff, each included only if its text is non-empty.
        /// </summary>
        private readonly string strCmaa =                       Utils.LoadResource("ThreeDAppCMAA");
        private readonly string strEnhanceApplication =         Utils.LoadResource("ThreeDAppCMAAapplication");
        private readonly string strOverrideApplication =        Utils.LoadResource("ThreeDAppCMAAOverrideApplication");

        private readonly string str3D =                         Utils.LoadResource("MainWindowThreeD");
        private readonly string strBrowse =                     Utils.LoadResource("MediaBrowse");
        /// <summary>
        /// These two labels make up Menuoptions; UpdatePage switches views only when both are
        /// non-empty.
        /// </summary>
        private readonly string strPerAppSetting =              Utils.LoadResource("ThreeDAppAppSettings");
        private readonly string strGlobalSettings =             Utils.LoadResource("ThreeDAppGlobalSettings");
        //App Settings string.
        private readonly string strUseApplicationSettings =     Utils.LoadResource("ThreeDAppApplicationControlled");

        //Application seleciton string.
        private readonly string strSelectAnApplication =        Utils.LoadResource("ThreeDAppSelectAnApplication");
        private readonly string strSelectApplicationmsg =       Utils.LoadResource("ThreeDAppSelectAnApplicationMessageBox");
        /// <summary>
        /// The two group headers of the list: each entry's AppType holds one of these strings, and
        /// the view groups by it.
        /// </summary>
        private readonly string strApplicationWithout3Dsetings = Utils.LoadResource("ThreeDAppApplicationWithoutSettings");
        private readonly string strApplicationWith3Dsetings =   Utils.LoadResource("ThreeDAppApplicationWithSettings");
        
        /// <summary>
        /// Shown as the description of the placeholder entry that EnumerateApplications adds when
        /// nothing else is listed.
        /// </summary>
        private readonly string strNoApplicationAvailable =     Utils.LoadResource("ThreeDAppNoApplicationAvailable1") + Utils.LoadResource("ThreeDAppNoApplicationAvailable2");

        private readonly string strDeleteConfirmation =         Utils.LoadResource("ThreeDAppDeleteSettingsMessageBox");

        private readonly string strApplyMessage =               Utils.LoadResource("ThreeDAppApplySettingsMessageBox");
        private readonly string strApplyMessage2 =              Utils.LoadResource("ThreeDAppApplySettingsMessageBox2");
        private readonly string strScan =                       Utils.LoadResource("ThreeDScanApplications");
        

        /// <summary>
        /// Holds the loaded, selected and backed-up settings for the global scope and the current
        /// application; every read and write of driver values on this page goes through it.
        /// </summary>
        private readonly D3D d3DInfo;

        /// <summary>
        /// Path of the placeholder entry. OnElapsed_RefreshTimer and Browse_Click compare against
        /// it to treat that entry as "no application".
        /// </summary>
        private const string StrNoGame = "NoGameAvailable"; 
        /// <summary>
        /// Filled by CreateHeaderMenu; MenuSelectionChanged and RotationChanged index into it.
        /// </summary>
        public ObservableCollection<string> Menuoptions;

        /// <summary>
        /// Order matters here. d3DInfo must exist before AddApplicationsOfInterest reads its list,
        /// and that list must be filled before StartListingGames hands it to the worker. Settings
        /// are loaded for the empty selection before InitialiseControls pushes them into the
        /// controls.
        /// </summary>
        public ThreeDSettingsTab()
        {
            InitializeComponent();
            d3DInfo = new D3D();
            AddApplicationsOfInterest();
            StartListingGames();
            BackupCurrentSettings();
            // TimeSpan(long) counts 100-nanosecond ticks, so 2000 ticks is 0.2 milliseconds.
            refreshTimer.Interval = new TimeSpan(2000);
            refreshTimer.Tick += OnElapsed_RefreshTimer;

            applyButton = new AppBarButton(Utils.LoadResource("Apply"), AppBarButton.AppBarButtonType.APPLY);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"),AppBarButton.AppBarButtonType.CANCEL);
            restoreDefultButton = new AppBarButton(Utils.LoadResource("RestoreDefault"), AppBarButton.AppBarButtonType.RESTOREDEFAULT);
            deleteButton = new AppBarButton(Utils.LoadResource("DeleteProfile"), AppBarButton.AppBarButtonType.DELETEPROFILE);
            
            appBar.ClearAppBar();
            appBar.AddButtons(new ObservableCollection<AppBarButton> { applyButton,cancelButton,restoreDefultButton,deleteButton});
            // Apply, Cancel and Delete start disabled; the Restore Default state is settled by the
            // check at the end of the constructor.
            appBar.DisableButton(applyButton);
            appBar.DisableButton(cancelButton);
            appBar.DisableButton(deleteButton);
            
            d3DInfo.Get3DInfo(strSelectedApplication);
            d3DInfo.Backup3Dinfo(strSelectedApplication);           
            // InitialiseControls raises BInitialise itself, so the Init and Select calls inside it
            // do not count as user edits.
            InitialiseControls();
            CreateHeaderMenu();
            // iCurrentSelectedOption is still 0 here, so the per-application check runs.
            UpdateRestoreDefaultButtonForApplicationSettings();
        }


        /// <summary>
        /// Basic routine to Scan for games asynchronously
        /// </summary>
        public void StartListingGames()
        {
            // No need to wait here
            if (!backGroundAppSearcher.IsBusy)
            {
                // The wait cursor is cleared in BackGroundAppSearcher_Completed once the scan
                // finishes.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Each scan lists the applications afresh, so one that is gone leaves the list.
                applicationDescriptions.Clear();
                applicationPaths.Clear();
                // disable worker progress report as EA game list take few seconds to get loaded .. thats why. 
                backGroundAppSearcher.WorkerReportsProgress = false;
                // The DoWork handler checks CancellationPending once, before the scan starts.
                backGroundAppSearcher.WorkerSupportsCancellation = true;
                // Removing before adding keeps exactly one subscription of each handler, even
                // though this method can run more than once on the same worker.
                backGroundAppSearcher.DoWork -= BackGroundAppSearcher_DoWork;
                backGroundAppSearcher.RunWorkerCompleted -= BackGroundAppSearcher_Completed;
                backGroundAppSearcher.DoWork += BackGroundAppSearcher_DoWork;
                backGroundAppSearcher.RunWorkerCompleted += BackGroundAppSearcher_Completed;
                // Returns at once. GetApplicationNames fills the lists on a thread-pool thread,
                // and the completed handler runs on the UI thread that started the worker, so it
                // may touch the bound collections.
                backGroundAppSearcher.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Copies every name from d3DInfo.GetApplicationList into appsOfInterest as it comes,
        /// duplicates included.
        /// </summary>
        private void AddApplicationsOfInterest()
        {
            List<string> appOfInterestList = new List<string>(d3DInfo.GetApplicationList());
            foreach (string appName in appOfInterestList)
            {
                appsOfInterest.Add(appName);
            }
        }


        /// <summary>
        /// Background thread DoWork handler
        /// </summary>
        /// <param name="sender">Sender obj</param>
        /// <param name="e">Event arguments</param>
        private void BackGroundAppSearcher_DoWork(object sender, DoWorkEventArgs e)
        {
            // If cancellation is already pending, the work ends with e.Cancel set. The completed
            // handler still runs and enumerates from the lists as they stand, which
            // StartListingGames had cleared.
            var bgWorker = sender as BackgroundWorker;
            // check check whether a cancel has been pending
            if (bgWorker != null && bgWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            // The three lists are passed by ref, so the call may fill them in place or replace
            // them; EnumerateApplications then reads applicationDescriptions and applicationPaths
            // back from the fields.
            Settings.GetApplicationNames(ref applicationDescriptions, ref applicationPaths,ref appsOfInterest);
        }

        /// <summary>
        /// Background thread Completed Event handler.
        /// </summary>
        /// <param name="sender">Sender obj</param>
        /// <param name="e">Event arguments</param>
        private void BackGroundAppSearcher_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Rebuilds finalAppList whether the work finished, was cancelled or threw, because
            // e.Cancelled and e.Error are not read.
            EnumerateApplications();
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Builds Menuoptions from the two view labels, skipping empty ones, so index 0 is
        /// per-application and index 1 global only when both exist. In landscape the header gets an
        /// empty menu with no callback and the side list threeDMenuList navigates. In portrait the
        /// header menu carries the options and calls MenuSelectionChanged.
        /// </summary>
        private void CreateHeaderMenu()
        {
            Menuoptions = new ObservableCollection<string>();

            headergrid.PageTitle = Settings.GetAppName();

            if (strPerAppSetting != "")
            {
                Menuoptions.Add(strPerAppSetting);
            }
            if (strGlobalSettings != "")
            {
                Menuoptions.Add(strGlobalSettings);
            }
            if (MainWindow.IsLandscape)
            {
                headergrid.AddMenu(new ObservableCollection<string>(), str3D, null, 0);
                menuListControls.Visibility = Visibility.Visible;
            }
            else
            {
                headergrid.AddMenu(Menuoptions, str3D, MenuSelectionChanged, 0);
                menuListControls.Visibility = Visibility.Collapsed;
            }

            if (Menuoptions.Count > 0)
            {
                // The side list is initialised in both orientations with the first option
                // preselected; RotationChanged later shows or hides it.
                threeDMenuList.Init(Menuoptions, Menuoptions[0], MenuListSelectionChanged, 5);
            }
        }

        /// <summary>
        /// Callback from the side list. A selection made before the page's Loaded event is reported
        /// as handled without touching the page; Window3DLoaded then applies the first option.
        /// </summary>
        public bool MenuListSelectionChanged(string menuItem)
        {
            // Dont handle anything till the page is loaded!
            if (!IsLoaded)
            {
                return true;
            }
            return UpdatePage(menuItem);
        }

        /// <summary>
        /// Callback from the header menu. It moves the side list to the same option first, so
        /// threeDMenuList.CurrentSelected (read by UpdateAdaptiveSettings and RotationChanged)
        /// agrees before UpdatePage runs. The index must be within Menuoptions.
        /// </summary>
        public bool MenuSelectionChanged(int iSelectedIndex)
        {
            threeDMenuList.Select(Menuoptions[iSelectedIndex]);
            return UpdatePage(Menuoptions[iSelectedIndex]);
        }

        /// <summary>
        /// Handles the enable/disable of controls depending on the option chosen
        /// </summary>
        /// <param name="menuItem">The user choice</param>        
        private bool UpdatePage(string menuItem)
        {
            // Stored before any visibility changes because the restore-default checks called below
            // read it.
            iCurrentSelectedOption = Menuoptions.IndexOf(menuItem);
            // With either label missing there is only one view, and the controls keep the
            // visibility InitialiseControls gave them.
            if (strPerAppSetting != "" && strGlobalSettings != "")
            {
                if (menuItem.Equals(strGlobalSettings))
                {
                    radioButtonAIL.Visibility = Visibility.Visible;
                    if (d3DInfo.SelectedGlobalSettings.AdaptiveTessellationSupported)
                        radioButtonAdaptiveTess.Visibility = Visibility.Visible;
                    else
                        radioButtonAdaptiveTess.Visibility = Visibility.Collapsed;
                    // Adaptive sync is collapsed first; UpdateAdaptiveSettings shows it again only
                    // when IsAdaptiveSyncAvailable is true and the global option is the current
                    // one.
                    radioButtonAdaptiveSync.Visibility = Visibility.Collapsed;
                    UpdateAdaptiveSettings();
                    spApplicationControl.Visibility = Visibility.Collapsed;
                    radioButtonMSAA.Visibility = Visibility.Collapsed;
                    radioButtonCMAA.Visibility = Visibility.Collapsed;
                    radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                    radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
                    // Runs after the global controls are made visible, because its gate tests
                    // their IsVisible.
                    UpdateRestoreDefaultButtonForGloablSettings();
                    deleteButton.Visibility = Visibility.Collapsed;
                }
                if (menuItem.Equals(strPerAppSetting))
                {
                    radioButtonAIL.Visibility = Visibility.Collapsed;
                    radioButtonAdaptiveTess.Visibility = Visibility.Collapsed;
                    radioButtonAdaptiveSync.Visibility = Visibility.Collapsed;
                    spApplicationControl.Visibility = Visibility.Visible;

                    // Per-application controls reappear only if their label resource is non-empty,
                    // the same rule the Load methods use.
                    if (!strMsaa.Equals(""))
                        radioButtonMSAA.Visibility = Visibility.Visible;
                    else
                        radioButtonMSAA.Visibility = Visibility.Collapsed;

                    if (!strCmaa.Equals(""))
                        radioButtonCMAA.Visibility = Visibility.Visible;
                    else
                        radioButtonCMAA.Visibility = Visibility.Collapsed;

                    if (!str3DAnisotropicFiltering.Equals(""))
                        radioButton3dAnistropicFiltering.Visibility = Visibility.Visible;
                    else
                        radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                    if (!str3DvSync.Equals(""))
                        radioButton3dVerticalSync.Visibility = Visibility.Visible;
                    else
                        radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
                    // Runs after AIL is collapsed, which is one of the conditions that lets this
                    // check proceed.
                    UpdateRestoreDefaultButtonForApplicationSettings();
                    deleteButton.Visibility = Visibility.Visible;
                }
            }
            // The menu change is reported as handled in every case.
            return true;
        }
        /// <summary>
        /// Sets the scan and browse labels and the selection tooltip, binds finalAppList to
        /// ApplicationList, and groups its default view by AppType. Entries therefore fall under
        /// the "with settings" or "without settings" header according to that string. Because the
        /// binding is to the ObservableCollection itself, later Clear, Add, Remove and Insert calls
        /// on finalAppList reach the list.
        /// </summary>
        private void PopulateApplicationControl()
        {
            btnApplicationScan.Content = strScan;
            btnApplicationBrowse.Content = strBrowse;
            lblSelectAppTitle.DataContext = new IntelLabelControlViewModel(strSelectAnApplication);
            string strSelectAnApplicationTooltip = Utils.LoadResource("TT_3D_APPLICATION_SELECTION_1")
                                                   + Utils.LoadResource("TT_3D_APPLICATION_SELECTION_2")
                                                   + Utils.LoadResource("TT_3D_APPLICATION_SELECTION_3")
                                                   + Utils.LoadResource("TT_3D_APPLICATION_SELECTION_4");
            ToolTipManager.SetToolTip(lblSelectAppTitle, strSelectAnApplicationTooltip);
            ApplicationList.ItemsSource = finalAppList;
            ApplicationList.UpdateLayout();
            // Create a CollectionView from the items in the ListView
            CollectionView groupentries = (CollectionView)CollectionViewSource.GetDefaultView(ApplicationList.ItemsSource);

            /* Create a PropertyGroupDescription class with the property to group by */
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("AppType");

            /* Add the grouping definition to the CollectionView */
            if (groupentries.GroupDescriptions != null)
            {
                groupentries.GroupDescriptions.Add(groupDescription);
            }
        }

        /// <summary>
        /// This method sets the application select for the given text
        /// </summary>
        /// <param name="strItem"> String to look for match. </param>
        private void SelectItem(string strItem)
        {
            foreach (AppInfo appItem in finalAppList)
            {
                    if (appItem.AppDescription.Contains(strItem)) 
                    {
                        ApplicationList.Items[0] = true;
                    }
            }
           
        }
       
        /// <summary>
        /// This method shows the list of application available in the platform 
        /// </summary>
        private void EnumerateApplications()
        {
            
            // Rebuilds finalAppList in four steps. Scanned applications, then copies of unsaved
            // browsed ones, go into tempAppList. RemoveDuplicateItems copies the first entry of
            // each description across. ShotAppsWhichAlreadyHasProfile marks and moves profiled
            // applications, and SelectApplication reselects strSelectedApplication.
            tempAppList.Clear();
            finalAppList.Clear();

            // Add the application list to the control.
            for (int i = 0; i < applicationDescriptions.Count; i++)
            {
                // Every scanned entry starts as "without settings", and
                // ShotAppsWhichAlreadyHasProfile relabels those with a profile. applicationPaths
                // is read at each description index, so the two lists must have matching lengths.
                AppInfo appInfo = new AppInfo
                {
                    AppPath = applicationPaths[i],
                    AppDescription = applicationDescriptions[i],
                    AppType = strApplicationWithout3Dsetings
                };
                tempAppList.Add(appInfo);
            }
            
            // Unsaved entries come after scanned ones, so when a browsed application shares a
            // description with a scanned one, RemoveDuplicateItems keeps the scanned entry.
            for (int i = 0; i<unsavedAppList.Count; i++)
            {
                // A new AppInfo is built rather than reusing the unsaved object, so later changes
                // to list entries, such as AppType, do not reach unsavedAppList.
                AppInfo appInfo = new AppInfo
                {
                    AppPath = unsavedAppList[i].AppPath,
                    AppDescription = unsavedAppList[i].AppDescription,
                    AppType = unsavedAppList[i].AppType
                };
                tempAppList.Add(appInfo);
            }            
            
            RemoveDuplicateItems();            
            ShotAppsWhichAlreadyHasProfile();
            // Runs before the placeholder is added, so this call cannot select the placeholder.
            SelectApplication();            
            // if application not found take default application.
            if(finalAppList.Count == 0)
            {
                // Placeholder entry. Its path is StrNoGame, which OnElapsed_RefreshTimer treats as
                // "nothing selected" and which Browse_Click removes when a real application is
                // added.
                AppInfo appInfo = new AppInfo
                {
                    AppPath = StrNoGame,
                    AppType = strApplicationWithout3Dsetings,
                    AppDescription = strNoApplicationAvailable
                };
                finalAppList.Add(appInfo);
            }
        }

        /// <summary>
        /// This method selects the application passed to it.
        /// </summary>
        private void SelectApplication()
        {
            // Empty means no application has been chosen yet, so the selection is left alone.
            if (strSelectedApplication != "")
            {
                foreach (AppInfo appInfo in finalAppList)
                {
                    // Substring match on the path: the first entry whose path contains the stored
                    // file name wins, so "game.exe" also matches a path ending in "mygame.exe" if
                    // that entry comes first.
                    if (appInfo.AppPath.Contains(strSelectedApplication))
                    {
                        // IndexOf finds the entry because finalAppList is the ItemsSource and
                        // holds the same instance.
                        ApplicationList.SelectedIndex = ApplicationList.Items.IndexOf(appInfo);
                        break;
                    }
                }
            }            
        }       


        /// <summary>
        /// Appends to finalAppList, which the caller has just cleared, so duplicates are judged
        /// only against entries kept in this pass. Comparison is by exact, case-sensitive
        /// description; paths are not compared, so two executables with the same description
        /// collapse into one entry. Example: descriptions [A, B, A] keep [A, B].
        /// </summary>
        private void RemoveDuplicateItems()
        {
            
            // An entry whose description equals an already kept description is a duplicate, and
            // the first occurrence wins.
            foreach (AppInfo applicationPath in tempAppList)
            {
                // The first candidate is added without searching; after that each candidate is
                // searched against all kept entries, so the work grows with the square of the list
                // length.
                if(finalAppList.Count != 0)
                {
                    bool isAppInfoPresent = false;
                    foreach (AppInfo appInfo in finalAppList)
                    {
                        if (appInfo.AppDescription.Equals(applicationPath.AppDescription))
                        {
                            isAppInfoPresent = true;
                            break;
                        }
                    }
                    if (!isAppInfoPresent)
                    {
                        // The tempAppList object itself is added, so both lists share these
                        // instances until ShotAppsWhichAlreadyHasProfile clears tempAppList.
                        finalAppList.Add(applicationPath);
                    }
                }
                else if (finalAppList.Count == 0)
                {
                    finalAppList.Add(applicationPath);
                }
            }
        }



        /// <summary>
        /// This method gets the application which has 3d settings and makes them to display on the top of the list.
        /// </summary>
        private void ShotAppsWhichAlreadyHasProfile()
        {
            // get the list of application exist with profiles.
            List<string> appName3DList = d3DInfo.GetApplicationExeListWithProfile();

            
            // tempAppList is reused to collect the entries to move; its earlier contents are
            // already held in finalAppList.
            tempAppList.Clear();
            foreach (AppInfo appInfo in finalAppList)
            {
                // Each profile name matches at most one entry. It is removed once matched, and the
                // break leaves the inner loop straight away, before the removal could disturb that
                // enumeration.
                foreach (string appProfile in appName3DList)
                {
                    // A profile matches when its name is a substring of the entry's path, e.g.
                    // "game.exe" matches "c:\games\game.exe".
                    if (appInfo.AppPath.Contains(appProfile))
                    {
                        appInfo.AppType = strApplicationWith3Dsetings;
                        tempAppList.Add(appInfo);
                        appName3DList.Remove(appProfile);
                        break;
                    }
                }
                // Once every profile has found an entry, the remaining entries need no checking.
                if (appName3DList.Count == 0)
                {
                    break;
                }
            }

            // Profiles with no listed application still get an entry, described by whatever
            // d3DInfo.GetApplicationName returns for the executable name.
            foreach(string appProfile in appName3DList)
            {
                AppInfo appInfo = new AppInfo();
                appInfo.AppType = strApplicationWith3Dsetings;
                appInfo.AppDescription = d3DInfo.GetApplicationName(appProfile);
                appInfo.AppPath = appProfile;
                tempAppList.Add(appInfo);
            }

            // Remove then Add moves each matched entry to the end, in tempAppList order. New
            // entries are not yet in finalAppList, so Remove does nothing for them and they are
            // simply appended. Example: [A, B, C] with a profile for B ends as [A, C, B].
            foreach (AppInfo appInfo in tempAppList) 
            {
                finalAppList.Remove(appInfo);
                finalAppList.Add(appInfo);
            }
        }


        /// <summary>
        /// Window loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window3DLoaded(object sender, RoutedEventArgs e)
        {
            img3D.Source = GfxImages.GetImageSource(@"_3d_icon");
            landscapeNavEffect.Source = GfxImages.GetImageSource("Navigation_Menu_effect");
            // Shows the first view (per-application when both labels exist) once the page is
            // loaded; until then MenuListSelectionChanged ignores selections.
            MenuSelectionChanged(0);
            // Any exception from RotationChanged is swallowed so loading carries on.
            try
            {
                // We now need to sync the page state for a gen transition 
                // from Win10 desktop versions to Win8.1/non-Win10 versions
                RotationChanged(MainWindow.IsLandscape);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reports pending edits from the Apply button's enabled state, which
        /// UpdateApplyCancelSaveButtons keeps in line with d3DInfo's change checks.
        /// </summary>
        public bool PageHasUnsavedSettings()
        {
            if (applyButton.IsEnabled)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enables the apply and cancel buttons when any setting has changed.
        /// </summary>
        public void UpdateApplyCancelSaveButtons()
        {
            if (d3DInfo.IsAppSettingsChanged() || d3DInfo.IsGlobalSettingsChanged())
            {
                applyButton.IsEnabled = true;
                cancelButton.IsEnabled = true;
            }
            else
            {
                applyButton.IsEnabled = false;
                cancelButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// This method initialise ThreeDSettings Window components once it is launched
        /// </summary>
        private void InitialiseControls()
        {
            // Everything here runs with BInitialise true, so callbacks raised by Init or Select do
            // not write back into d3DInfo. An exception is swallowed and skips the steps that
            // follow it.
            try
            {
                
                // The list is bound before LoadData reads settings for the current, at first
                // empty, selection.
                PopulateApplicationControl();
                LoadData();
                BInitialise = true;
                // Anisotropic filtering and vertical sync need both the general and the custom
                // label; when the general label is empty, both controls are collapsed.
                if (str3DGeneralSettings != "")
                {
                    if (str3DAnisotropicFiltering != "" && str3DCustom != "")
                    {
                        LoadAnistropicFiltering();
                    }
                    else
                    {
                        radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                    }
                    if (str3DvSync != "" && str3DCustom != "")
                    {
                        LoadVSync();
                    }
                    else
                    {
                        radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                }

                // AIL is shown only when the global settings report optimal mode as supported, and
                // LoadAIL further requires a non-empty label.
                if (d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeSupported)
                    LoadAIL();
                else
                    radioButtonAIL.Visibility = Visibility.Collapsed;

                // Each Load call builds its control's options with a preselected default;
                // UpdateApplicationSettings and UpdateGlobalValues then select the stored values.
                LoadMSAA();
                LoadCMAA();
                LoadAdaptiveTess();
                LoadAdaptiveSyn();

                UpdateApplicationSettings();
                UpdateGlobalValues();
                BInitialise = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows adaptive sync only when available and the global option is current. It re-runs
        /// LoadAdaptiveSyn under BInitialise, so that method's preselected Enable is not recorded
        /// as an edit, then selects the stored AdaptiveSyncStatus. Called from UpdatePage, OnCancel
        /// and ResetAdaptiveSettings; it ends by recomputing the Apply, Cancel and Restore Default
        /// buttons.
        /// </summary>
        private void UpdateAdaptiveSettings()
        {
            if (d3DInfo.SelectedGlobalSettings.IsAdaptiveSyncAvailable &&
                threeDMenuList.CurrentSelected().Equals(strGlobalSettings))
            {
                radioButtonAdaptiveSync.Visibility = Visibility.Visible;
                BInitialise = true;
                LoadAdaptiveSyn();
                BInitialise = false;
            }
            else
            {
                radioButtonAdaptiveSync.Visibility = Visibility.Collapsed;
            }

            // IsVisible is WPF's computed visibility, true only when the control and all its
            // ancestors are shown and it is in the visual tree, so a hidden ancestor also skips
            // this block.
            if (radioButtonAdaptiveSync.IsVisible)
            {
                bool bAdaptiveSyncSettingEnabled = d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus;
                if (bAdaptiveSyncSettingEnabled)
                {
                    // Select runs outside BInitialise; if it raises the value callback, the same
                    // status is written back and the buttons are rechecked.
                    radioButtonAdaptiveSync.Select(str3DEnable);
                }
                else
                {
                    radioButtonAdaptiveSync.Select(str3DDisable);
                }
            }

            UpdateApplyCancelSaveButtons();
            UpdateRestoreDefaultButtonForGloablSettings();
        }

        /// <summary>
        /// Public wrapper that lets code outside the page re-run UpdateAdaptiveSettings.
        /// </summary>
        public void ResetAdaptiveSettings()
        {
            UpdateAdaptiveSettings();
        }

        /// <summary>
        /// Reads settings for strSelectedApplication without taking a backup, unlike
        /// GetCurrentSettings.
        /// </summary>
        private void LoadData()
        {
            d3DInfo.Get3DInfo(strSelectedApplication);
        }

        /// <summary>
        /// Reload and backup in one step, the same pair the constructor, OnCancel and
        /// OnElapsed_RefreshTimer run inline.
        /// </summary>
        private void GetCurrentSettings()
        {
            d3DInfo.Get3DInfo(strSelectedApplication);
            d3DInfo.Backup3Dinfo(strSelectedApplication);
        }
        #region load the Application controls

        /// <summary>
        /// Builds the five anisotropic filtering options with "use application settings" first and
        /// preselected; UpdateApplicationSettings later selects the stored value.
        /// </summary>
        private void LoadAnistropicFiltering()
        {
            ObservableCollection<string> anisotropicFilteringOptions = new ObservableCollection<string>
            {
                strUseApplicationSettings, str3D2X, str3D4X, str3D8X, str3D16X
            };
            radioButton3dAnistropicFiltering.Init(str3DAnisotropicFiltering, anisotropicFilteringOptions,
                anisotropicFilteringOptions[0], RadioButton3DAnistropicFilteringValueChanged);
            string radioButton3dAnistropicFilteringToolTip = Utils.LoadResource("TT_3D_Global_Anisotropic_Filter_Option_1")
                                           + Utils.LoadResource("TT_3D_Global_Anisotropic_Filter_Option_2")
                                           + Utils.LoadResource("TT_3D_Global_Anisotropic_Filter_Option_3");
            radioButton3dAnistropicFiltering.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(radioButton3dAnistropicFiltering, radioButton3dAnistropicFilteringToolTip);
        }

        /// <summary>
        /// Vertical sync offers two choices, "use application settings" and driver settings, with
        /// the first preselected.
        /// </summary>
        private void LoadVSync()
        {
            ObservableCollection<string> vSync = new ObservableCollection<string>()
            {
                strUseApplicationSettings,
                str3DvSyncDriverSettings
            };

            radioButton3dVerticalSync.Init(str3DvSync, vSync, vSync[0], RadioButton3DVerticalSyncValueChanged);
            string strThreeDvSyncTooltip = Utils.LoadResource("TT_3D_Global_V_Sync_Flip_1") +
                                           Utils.LoadResource("TT_3D_Global_V_Sync_Flip_2") +
                                           Utils.LoadResource("TT_3D_Global_V_Sync_Flip_3");
            
            radioButton3dVerticalSync.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(radioButton3dVerticalSync, strThreeDvSyncTooltip);
        }

        /// <summary>
        /// AIL offers Enable and Disable with Disable preselected, and is collapsed when its label
        /// is empty.
        /// </summary>
        private void LoadAIL() 
        {
            if (!str3Dail.Equals(""))
            {
                ObservableCollection<string> ailoptions = new ObservableCollection<string>
                {
                    str3DEnable,
                    str3DDisable
                };
                radioButtonAIL.Init(str3Dail, ailoptions, 4, ailoptions[1], RadioButtonAilValueChanged);
                string strCheckBoxAILToolTip = Utils.LoadResource("TT_3D_Global_Application_Optimal_Mode_CheckBox_IGX") + Utils.LoadResource("OffDisableMsg");
                radioButtonAIL.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonAIL, strCheckBoxAILToolTip);
                
            }
            else
            {
                radioButtonAIL.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Options are driver optimised and Disable, with Disable preselected; the list is built
        /// even when the control ends up collapsed.
        /// </summary>
        private void LoadAdaptiveTess()
        {
            var boxOptions = new ObservableCollection<string>()
            {
                str3DDriverOptimised,
                str3DDisable
            };

            if (!str3DAdaptiveTess.Equals(""))
            {
                radioButtonAdaptiveTess.Init(str3DAdaptiveTess, boxOptions, 4, boxOptions[1], RadioButtonAdaptiveTessValueChanged);
                string strCheckBoxAdaptiveToolTip = Utils.LoadResource("TT_3D_Global_Application_AdaptiveTess_CheckBox_IGX") + Utils.LoadResource("OffDisableMsg");
                radioButtonAdaptiveTess.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonAdaptiveTess, strCheckBoxAdaptiveToolTip);
            }
            else
            {
                radioButtonAdaptiveTess.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Enable and Disable, with Enable preselected. UpdateAdaptiveSettings calls this each time
        /// the global view shows adaptive sync, so the control is re-initialised on every such
        /// visit.
        /// </summary>
        private void LoadAdaptiveSyn()
        {
            var boxOtions = new ObservableCollection<string>()
            {
                str3DEnable,
                str3DDisable
            };
            
            if (!strAdaptSync.Equals(""))
            {
                radioButtonAdaptiveSync.Init(strAdaptSync, boxOtions, 4, boxOtions[0], RadioButtonAdaptiveSyncValueChanged);
                string strCheckBoxAdaptiveToolTip = Utils.LoadResource("TT_3D_Global_Application_AdaptiveSync_CheckBox_IGX") + Utils.LoadResource("OffDisableMsg");
                radioButtonAdaptiveSync.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonAdaptiveSync, strCheckBoxAdaptiveToolTip);
            }
            else
            {
                radioButtonAdaptiveSync.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the Enable text sets AdaptiveSyncStatus true; any other text sets it false. Ignored
        /// while BInitialise is set.
        /// </summary>
        private void RadioButtonAdaptiveSyncValueChanged(string selection)
        {
            if (!BInitialise)
            {
                if (selection.Equals(str3DEnable))
                {
                    d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus = true;
                }
                else
                {
                    d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus = false;
                }
                UpdateApplyCancelSaveButtons();
                UpdateRestoreDefaultButtonForGloablSettings();
            }
        }

        #endregion

        #region load Aplication-Specific 3D Settings

        /// <summary>
        /// MSAA depends only on its label, with no supported flag checked.
        /// </summary>
        private void LoadMSAA()
        {
            if (!strMsaa.Equals(""))
            {
                ObservableCollection<string> MSAA = new ObservableCollection<string>()
                {
                    strUseApplicationSettings,
                    strTurnOff
                };
                radioButtonMSAA.Init(strMsaa, MSAA, MSAA[0], RadioButtonMSAAValueChanged);
                string strMSAAradioButtonToolTip = Utils.LoadResource("TT_3D_MSAA_Settings_1")
                                               + Utils.LoadResource("TT_3D_MSAA_Settings_2")
                                               + Utils.LoadResource("TT_3D_MSAA_Settings_3")
                                               + Utils.LoadResource("TT_3D_Restart_Msg");
                radioButtonMSAA.ResizeToColumnWidth();
                ToolTipManager.SetToolTip(radioButtonMSAA, strMSAAradioButtonToolTip);
            }
            else
            {
                radioButtonMSAA.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Options are added in the order override, enhance, turn off, skipping any with an empty
        /// label, and the first present one is preselected. With all three empty, the control is
        /// collapsed. Example: an empty enhance label gives [override, turn off].
        /// </summary>
        private void LoadCMAA()
        {
            if (!strCmaa.Equals(""))
            {
                ObservableCollection<string> CMAA = new ObservableCollection<string>();
                if(!strOverrideApplication.Equals(""))
                    CMAA.Add(strOverrideApplication);
                if (!strEnhanceApplication.Equals(""))
                    CMAA.Add(strEnhanceApplication);
                if (!strTurnOff.Equals(""))
                    CMAA.Add(strTurnOff);
                if (CMAA.Count > 0)
                {
                    radioButtonCMAA.Init(strCmaa, CMAA, CMAA[0], RadioButtonCMAAValueChanged);
                    string strTurnOnCMAANToolTip = Utils.LoadResource("TT_3D_CMAA_Settings_1")
                                                    + Utils.LoadResource("TT_3D_CMAA_Settings_2")
                                                    + Utils.LoadResource("TT_3D_CMAA_Settings_3")
                                                    + Utils.LoadResource("TT_3D_CMAA_Settings_4")
                                                    + Utils.LoadResource("TT_3D_CMAA_Settings_5")
                                                    + Utils.LoadResource("TT_3D_CMAA_Settings_6")
                                                    + Utils.LoadResource("TT_3D_Restart_Msg");
                    radioButtonCMAA.ResizeToColumnWidth();
                    // When every tooltip resource is empty, no tooltip is set.
                    if (!strTurnOnCMAANToolTip.Equals(""))
                    {
                        ToolTipManager.SetToolTip(radioButtonCMAA, strTurnOnCMAANToolTip);
                    }
                    return;
                }
                else
                {
                    radioButtonCMAA.Visibility = Visibility.Collapsed;
                    return;
                }
                
            }
            else
            {
                radioButtonCMAA.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        
         /// <summary>
         /// Called after each per-application change, on entering the per-application view, after
         /// Cancel and Restore, and at the end of construction.
         /// </summary>
         private void UpdateRestoreDefaultButtonForApplicationSettings()
        {
            // Evaluated only in the per-application view. Any setting away from "use application
            // settings" enables Restore Default; for CMAA both USE_APP_SETTINGS and MIN show as
            // "turn off", the value Restore selects.
            if (!radioButtonAIL.IsVisible || iCurrentSelectedOption == 0)
            {
                // Example: MSAA OFF with the other three at their defaults enables the button;
                // switching MSAA back to use application settings disables it again.
                if (d3DInfo.SelAppSettings.MSAAValue != _CUI_D3D_MSAA.CUI_D3D_MSAA_USE_APP_SETTINGS ||
                    (d3DInfo.SelAppSettings.CMAAValue != _CUI_D3D_CMAA.CUI_D3D_CMAA_USE_APP_SETTINGS && d3DInfo.SelAppSettings.CMAAValue != _CUI_D3D_CMAA.CUI_D3D_CMAA_MIN) ||
                    d3DInfo.SelAppSettings.AnisotropicFilteringValue !=
                    _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_USE_APP_SETTINGS ||
                    d3DInfo.SelAppSettings.VerticalSyncValue != _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_APP_SETTINGS2
                    )
                {
                    appBar.EnableButton(restoreDefultButton);
                }
                else appBar.DisableButton(restoreDefultButton);              
            }
        }

        /// <summary>
        /// Enables Restore Default for the global scope when AIL is not ENABLE, tessellation is not
        /// OFF, or, with adaptive sync shown, its status differs from AdaptiveSyncDefault. The AIL
        /// and tessellation values match what BtnThreedRestoreDefaultClick selects. The gate lets
        /// the check run when any global control is shown or the global option (index 1) is
        /// current; otherwise the button keeps its state.
        /// </summary>
        private void UpdateRestoreDefaultButtonForGloablSettings()
        {
            if (radioButtonAIL.IsVisible || radioButtonAdaptiveTess.IsVisible || radioButtonAdaptiveSync.IsVisible || 1 == iCurrentSelectedOption)
            {
                // Example: AIL DISABLE with tessellation OFF and adaptive sync hidden enables the
                // button.
                if ((d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable != _CUI_D3D_AIL.CUI_D3D_AIL_ENABLE) || (_CUI_D3D_AT.CUI_D3D_AT_OFF != d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue) || (radioButtonAdaptiveSync.IsVisible && (d3DInfo.SelectedGlobalSettings.AdaptiveSyncDefault != d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus)))
				{
                    appBar.EnableButton(restoreDefultButton);
                }
                else appBar.DisableButton(restoreDefultButton);                
            }
            
        }

        /// <summary>
        /// Collapsing hides both custom controls without further checks. Showing them needs the
        /// general and custom labels plus each control's own label.
        /// </summary>
        private void ShowHideCustomSettingsControls(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                if (str3DGeneralSettings != "" && str3DCustom != "")
                {
                    if (!str3DAnisotropicFiltering.Equals(""))
                        radioButton3dAnistropicFiltering.Visibility = visibility;
                    else
                        radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                    if (!str3DvSync.Equals(""))
                        radioButton3dVerticalSync.Visibility = visibility;
                    else
                        radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
                }
                else
                {
                    radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                    radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                radioButton3dAnistropicFiltering.Visibility = Visibility.Collapsed;
                radioButton3dVerticalSync.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This method updates the Application Settings
        /// </summary>
        private void UpdateApplicationSettings()
        {
            // Pushes d3DInfo.SelAppSettings into the four per-application controls, skipping any
            // whose label is empty. Callers that must not have these Select calls counted as edits
            // raise BInitialise first.
            if (!strMsaa.Equals(""))
            {
                // Any MSAA value other than OFF shows as use application settings.
                switch (d3DInfo.SelAppSettings.MSAAValue)
                {                   
                    case _CUI_D3D_MSAA.CUI_D3D_MSAA_USE_APP_SETTINGS:
                        {
                            radioButtonMSAA.Select(strUseApplicationSettings);
                            break;
                        }
                    case _CUI_D3D_MSAA.CUI_D3D_MSAA_OFF:
                        {
                            radioButtonMSAA.Select(strTurnOff);
                            break;
                        }                    
                    default:
                        {
                            radioButtonMSAA.Select(strUseApplicationSettings);
                            break;
                        }
                }
            }

            if (!strCmaa.Equals(""))
            {
                // USE_APP_SETTINGS has no case of its own: it falls to default and shows as turn
                // off, the same as MIN.
                switch (d3DInfo.SelAppSettings.CMAAValue)
                {                    
                    case _CUI_D3D_CMAA.CUI_D3D_CMAA_MIN:
                        {
                            radioButtonCMAA.Select(strTurnOff);
                            break;
                        }
                    case _CUI_D3D_CMAA.CUI_D3D_CMAA_MED:
                        {
                            radioButtonCMAA.Select(strOverrideApplication);
                            break;
                        }
                    case _CUI_D3D_CMAA.CUI_D3D_CMAA_MAX:
                        {
                            radioButtonCMAA.Select(strEnhanceApplication);
                            break;
                        }                    
                    default:
                        {
                            radioButtonCMAA.Select(strTurnOff);
                            break;
                        }
                }
            }
            if (!str3DAnisotropicFiltering.Equals(""))
            {
                // There is no default here, so a value outside these five leaves the previous
                // selection on screen.
                switch (d3DInfo.SelAppSettings.AnisotropicFilteringValue)
                {
                    case _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_USE_APP_SETTINGS:
                        {
                            radioButton3dAnistropicFiltering.Select(strUseApplicationSettings);
                            break;
                        }
                    case _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_2X:
                        {
                            radioButton3dAnistropicFiltering.Select(str3D2X);
                            break;
                        }
                    case _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_4X:
                        {
                            radioButton3dAnistropicFiltering.Select(str3D4X);
                            break;
                        }
                    case _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_8X:
                        {
                            radioButton3dAnistropicFiltering.Select(str3D8X);
                            break;
                        }
                    case _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_16X:
                        {
                            radioButton3dAnistropicFiltering.Select(str3D16X);
                            break;
                        }                    
                }
            }
            if (!str3DvSync.Equals(""))
            {
                // Likewise, only the two listed vertical sync values change the selection.
                switch (d3DInfo.SelAppSettings.VerticalSyncValue)
                {
                    case _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_APP_SETTINGS2:
                        {
                            radioButton3dVerticalSync.Select(strUseApplicationSettings);
                            break;
                        }
                    case _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_DRIVER_SETTINGS:
                        {
                            radioButton3dVerticalSync.Select(str3DvSyncDriverSettings);
                            break;
                        }                
                }
            }
            UpdateRestoreDefaultButtonForApplicationSettings();

        }

        /// <summary>
        /// This method updates the Global Settings
        /// </summary>
        private void UpdateGlobalValues()
        {
            // AIL and tessellation values other than the two listed in each switch leave the
            // control as it was.
            switch (d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable)
            {
                case _CUI_D3D_AIL.CUI_D3D_AIL_ENABLE:
                    {
                        radioButtonAIL.Select(str3DEnable);
                        break;
                    }
                case _CUI_D3D_AIL.CUI_D3D_AIL_DISABLE:
                    {
                        radioButtonAIL.Select(str3DDisable);
                        break;
                    }                                    
            }

            switch (d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue)
            {
                case _CUI_D3D_AT.CUI_D3D_AT_DEFAULT:
                    {
                        radioButtonAdaptiveTess.Select(str3DDriverOptimised);
                        break;
                    }
                case _CUI_D3D_AT.CUI_D3D_AT_OFF:
                    {
                        radioButtonAdaptiveTess.Select(str3DDisable);
                        break;
                    }
            }
            
            // Adaptive sync is pushed only while its control is visible; a hidden control keeps
            // its last selection.
            if (radioButtonAdaptiveSync.IsVisible)
            {
                bool bAdaptiveSyncSettingEnabled = d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus;
                if (bAdaptiveSyncSettingEnabled)
                {
                    radioButtonAdaptiveSync.Select(str3DEnable);
                }
                else
                {
                    radioButtonAdaptiveSync.Select(str3DDisable);
                }
            }
            
            UpdateRestoreDefaultButtonForGloablSettings();
        }

        /// <summary>
        /// This method is called when Anistropic Filtering radio button is selected
        /// </summary>
        /// <param name="selectedAnistropicOption">This should be {"FOLLOWAPP","2x","4x","8x","16x"}</param>
        private void RadioButton3DAnistropicFilteringValueChanged(string selectedAnistropicOption)
        {
            if (!BInitialise)
            {
                // If ApplicationList is not selectd show the message until we are intializing the application list.
                if (null == ApplicationList.SelectedItem && !bIsRestoreClicked && !bIsCancelClicked)
                {
                    // Pushes the stored values back into the controls under BInitialise, undoing
                    // the user's click, then asks for an application; nothing is written.
                    BInitialise = true;
                    UpdateApplicationSettings();
                    ShowDialogApplicationNeeded();
                    BInitialise = false;
                    return;
                }

                // Update the selected settings
                try
                {
                    // Reads the control's current selection rather than the parameter. A text not
                    // matched here leaves the stored value unchanged, but the buttons are still
                    // refreshed.
                    if (radioButton3dAnistropicFiltering.CurrentSelected().Equals(strUseApplicationSettings))
                    {
                        d3DInfo.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_USE_APP_SETTINGS;
                    }
                    else if (radioButton3dAnistropicFiltering.CurrentSelected().Equals(str3D2X))
                    {
                        d3DInfo.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_2X;
                    }
                    else if (radioButton3dAnistropicFiltering.CurrentSelected().Equals(str3D4X))
                    {
                        d3DInfo.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_4X;
                    }
                    else if (radioButton3dAnistropicFiltering.CurrentSelected().Equals(str3D8X))
                    {
                        d3DInfo.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_8X;
                    }
                    else if (radioButton3dAnistropicFiltering.CurrentSelected().Equals(str3D16X))
                    {
                        d3DInfo.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_16X;
                    }
                    UpdateApplyCancelSaveButtons();
                    UpdateRestoreDefaultButtonForApplicationSettings();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// This method is called when Vertical V Sync radio button is selected
        /// </summary>
        /// <param name="selected3dOption">This should be {"FOLLOWAPP","DRIVER"}</param>
        private void RadioButton3DVerticalSyncValueChanged(string selected3dOption)
        {
            if (!BInitialise)
            {
                // If ApplicationList is not selectd show the message until we are intializing the application list.
                if (null == ApplicationList.SelectedItem && !bIsRestoreClicked && !bIsCancelClicked)
                {
                    // Same revert-and-prompt path as the anisotropic filtering handler.
                    BInitialise = true;
                    UpdateApplicationSettings();
                    ShowDialogApplicationNeeded();
                    BInitialise = false;
                    return;
                }
                // Update the selected settings
                try
                {
                    // Only these two texts are mapped; any other leaves VerticalSyncValue
                    // unchanged.
                    if (radioButton3dVerticalSync.CurrentSelected().Equals(strUseApplicationSettings))
                    {
                        d3DInfo.SelAppSettings.VerticalSyncValue = _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_APP_SETTINGS2;
                    }
                    else if (radioButton3dVerticalSync.CurrentSelected().Equals(str3DvSyncDriverSettings))
                    {
                        d3DInfo.SelAppSettings.VerticalSyncValue = _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_DRIVER_SETTINGS;
                    }
                    UpdateApplyCancelSaveButtons();
                    UpdateRestoreDefaultButtonForApplicationSettings();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// This method is called when AIL radio button is selected
        /// </summary>
        /// <param name="selected3dOption">This should be {"ENABLE","OFF"}</param>
        private void RadioButtonAilValueChanged(string selected3dOption)
        {
            if (!BInitialise)
            {
                // Only the Enable text yields ENABLE; any other counts as DISABLE. Global settings
                // need no selected application, so there is no prompt here.
                if (selected3dOption.Equals(str3DEnable))
                {
                    d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable = _CUI_D3D_AIL.CUI_D3D_AIL_ENABLE;
                }
                else
                {
                    d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable = _CUI_D3D_AIL.CUI_D3D_AIL_DISABLE;
                }
                UpdateApplyCancelSaveButtons();
                UpdateRestoreDefaultButtonForGloablSettings();
            }
        }

        /// <summary>
        /// This method is called when Adaptive Tess radio button is selected
        /// </summary>
        /// <param name="selected3dOption">This should be {"DRIVER","OFF"}</param>
        private void RadioButtonAdaptiveTessValueChanged(string selected3dOption)
        {
            if (!BInitialise)
            {
                // Driver optimised maps to CUI_D3D_AT_DEFAULT; any other text maps to OFF.
                if (selected3dOption.Equals(str3DDriverOptimised))
                {
                    d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue = _CUI_D3D_AT.CUI_D3D_AT_DEFAULT;
                }
                else
                {
                    d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue = _CUI_D3D_AT.CUI_D3D_AT_OFF;
                }
                UpdateApplyCancelSaveButtons();
                UpdateRestoreDefaultButtonForGloablSettings();
            }
        }        

        /// <summary>
        /// This method is called when MSAA radio button is selected
        /// </summary>
        /// <param name="selectedOption">This should be {"FOLLOWAPP","OFF"}</param>
        private void RadioButtonMSAAValueChanged(string selectedOption)
        {
            if (!BInitialise)
            {
                // If ApplicationList is not selectd show the message until we are intializing the application list.
                if (null == ApplicationList.SelectedItem && !bIsRestoreClicked && !bIsCancelClicked)
                {
                    // Same revert-and-prompt path as the other per-application handlers.
                    BInitialise = true;
                    UpdateApplicationSettings();
                    ShowDialogApplicationNeeded();
                    BInitialise = false;
                    return;
                }
                // Any choice other than use application settings is stored as OFF.
                if (selectedOption.Equals(strUseApplicationSettings))
                {
                    d3DInfo.SelAppSettings.MSAAValue = _CUI_D3D_MSAA.CUI_D3D_MSAA_USE_APP_SETTINGS;
                }
                else
                {
                    d3DInfo.SelAppSettings.MSAAValue = _CUI_D3D_MSAA.CUI_D3D_MSAA_OFF;
                }
                UpdateApplyCancelSaveButtons();
                UpdateRestoreDefaultButtonForApplicationSettings();
            }
        }


        /// <summary>
        /// This method is called when CMAA radio button is selected
        /// </summary>
        /// <param name="selectedOption">This should be {"OFF","FOLLOWAPP","ENHANCEAPP"}</param>
        private void RadioButtonCMAAValueChanged(string selectedOption)
        {
            if (!BInitialise)
            {
                // If ApplicationList is not selectd show the message until we are intializing the application list.
                if (null == ApplicationList.SelectedItem && !bIsRestoreClicked && !bIsCancelClicked)
                {
                    BInitialise = true;
                    UpdateApplicationSettings();
                    ShowDialogApplicationNeeded();
                    BInitialise = false;
                    return;
                }
                // Enhance maps to MAX, override to MED, and everything else, turn off included, to
                // MIN: the reverse of the mapping in UpdateApplicationSettings.
                if (selectedOption.Equals(strEnhanceApplication))
                {
                    d3DInfo.SelAppSettings.CMAAValue = _CUI_D3D_CMAA.CUI_D3D_CMAA_MAX;
                }
                else if (selectedOption.Equals(strOverrideApplication))
                {
                    d3DInfo.SelAppSettings.CMAAValue = _CUI_D3D_CMAA.CUI_D3D_CMAA_MED;
                }
                else
                {
                    d3DInfo.SelAppSettings.CMAAValue = _CUI_D3D_CMAA.CUI_D3D_CMAA_MIN;
                }
                UpdateApplyCancelSaveButtons();
                UpdateRestoreDefaultButtonForApplicationSettings();
            }
        }
        
        /// <summary>
       ///  This method shows application selected settings to default
       /// </summary>
        private void ShowDefaultSettings()
        {
            // Copies the per-application defaults held by d3DInfo into the current values and
            // shows them; Apply and Cancel are not recomputed here.
            d3DInfo.SelAppSettings.CMAAValue = d3DInfo.SelAppSettings.CMAADefault;
            d3DInfo.SelAppSettings.MSAAValue = d3DInfo.SelAppSettings.MSAADefault;
            d3DInfo.SelAppSettings.VerticalSyncValue = d3DInfo.SelAppSettings.VerticalSyncDefault;
            d3DInfo.SelAppSettings.AnisotropicFilteringValue = d3DInfo.SelAppSettings.AnisotropicFilteringDefault;

            UpdateApplicationSettings();
            UpdateRestoreDefaultButtonForApplicationSettings();
        }

        /// <summary>
        /// This method updates the changes made to the application. Called when Apply is clicked 
        /// </summary>
        public void UpdateThreeDSettings(string appName,string appExeName)
        {
            // When adaptive sync is unavailable, its pending value is reset to the current global
            // value, so the write does not carry a status the user could neither see nor change.
            if (!d3DInfo.SelectedGlobalSettings.IsAdaptiveSyncAvailable)
            {
                d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus = d3DInfo.curGlobalSettings.AdaptiveSyncStatus; 
            }
            // Writes the pending settings through d3DInfo for the given description and executable
            // name, both empty when no application is selected.
            d3DInfo.Set3DInfo(appName, appExeName);            
            UpdateApplyCancelSaveButtons();
           
        }

        /// <summary>
        /// handles the click event of the application restore default button.
        /// </summary>
        private void BtnThreedRestoreDefaultClick() 
        {
            // Raised for the duration so the per-application handlers do not prompt for an
            // application while Restore drives the controls.
            bIsRestoreClicked = true;
            // Takes the global branch when any global control has Visibility set to Visible, as
            // UpdatePage arranges for the global view; otherwise the per-application defaults are
            // selected.
            if (Visibility.Visible == radioButtonAIL.Visibility || 
                Visibility.Visible == radioButtonAdaptiveSync.Visibility || 
                Visibility.Visible == radioButtonAdaptiveTess.Visibility)
            {
                // These Select calls go through the controls with BInitialise lowered, so the
                // value handlers, if raised, write the defaults into d3DInfo.
                radioButtonAIL.Select(str3DEnable);
                radioButtonAdaptiveSync.Select(str3DEnable);
                radioButtonAdaptiveTess.Select(str3DDisable);
                UpdateRestoreDefaultButtonForGloablSettings();
            }
            else
            {
                radioButtonMSAA.Select(strUseApplicationSettings);
                // Turn off is the CMAA text that the handler stores as MIN, which the
                // restore-default check treats as default.
                radioButtonCMAA.Select(strTurnOff);
                radioButton3dAnistropicFiltering.Select(strUseApplicationSettings);
                radioButton3dVerticalSync.Select(strUseApplicationSettings);
                UpdateRestoreDefaultButtonForApplicationSettings();
            }
            UpdateApplyCancelSaveButtons();
            bIsRestoreClicked = false;
        }

        /// <summary>
        /// This method gets triggered when one of the application bar button is clicked.
        /// </summary>
        /// <param name="sender"> sender object </param>
        /// <param name="e">Event Arguments</param>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
           // Buttons are told apart by comparing Tag with the localised Apply, Restore Default,
           // Cancel and Delete Profile resource strings.
           AppBarButton clickedButton = e.OriginalSource as AppBarButton;

            if ((clickedButton != null) && (clickedButton.Tag.Equals(Utils.LoadResource("Apply"))))
            {
                Apply();
            }
            else if ((clickedButton != null) && (clickedButton.Tag.Equals(Utils.LoadResource("RestoreDefault"))))
            {
                BtnThreedRestoreDefaultClick();
            }
            else if ((clickedButton != null) && (clickedButton.Tag.Equals(Utils.LoadResource("Cancel"))))
            {
                // OnCancel reloads the values, and the buttons are then recomputed from the
                // reloaded state.
                OnCancel();
                UpdateApplyCancelSaveButtons();
            }
            else if ((clickedButton != null) && (clickedButton.Tag.Equals(Utils.LoadResource("DeleteProfile"))))
            {
                OnDelete();
            }
        }

        /// <summary>
        /// This method gets invoked when the delete button is clicked.
        /// </summary>
        private void OnDelete()
        {
            // Deletion proceeds only on an explicit Yes.
            GfxMessageBoxResult userResponse = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
               strDeleteConfirmation, Settings.GetAppName(), GfxMessageBoxImage.ERROR, GfxMessageBoxButton.YESNO, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, "");

            if (GfxMessageBoxResult.YES == userResponse)
            {
                AppInfo applicationSelected = (AppInfo)ApplicationList.SelectedItem;
                if (applicationSelected != null)
                {
                    // The profile is keyed by the executable file name, without its folder.
                    strSelectedApplication = System.IO.Path.GetFileName(applicationSelected.AppPath);
                    d3DInfo.SelAppSettings.DeleteAppProfile(strSelectedApplication);
                    // Once its profile is deleted, a browsed application is no longer kept across
                    // rescans.
                    RemoveItemFromUnsavedAppList(applicationSelected);
                    applicationSelected.AppPath = strApplicationWithout3Dsetings;
                    // Rebuilding re-reads the profile list, so the application is regrouped
                    // according to it.
                    EnumerateApplications();
                    appBar.DisableButton(deleteButton);
                    ApplicationList.SelectedIndex = 0;

                    // check if there are no game specific settings available. Then disable the Restore defaults button is required.
                    if (d3DInfo.GetApplicationExeListWithProfile().Count == 0)
                    {
                        appBar.DisableButton(restoreDefultButton);
                        // With no profiles left, only pending global edits keep Apply and Cancel
                        // enabled.
                        if (d3DInfo.IsGlobalSettingsChanged())
                        {
                            applyButton.IsEnabled = true;
                            cancelButton.IsEnabled = true;
                        }
                        else
                        {
                            applyButton.IsEnabled = false;
                            cancelButton.IsEnabled = false;
                        }
                    }
                }
            }
        }

        private void Apply()
        {
            // The confirmation text joins two apply messages with a third resource string.
            string strConfirmationMessage = strApplyMessage + strApplyMessage2 + Utils.LoadResource("ApplyButtonConfirmationMessage2");

            string strApplyTitle = Settings.GetAppName();
            string strMesageBoxRevertMessage = Utils.LoadResource("ApplyButtonRevertMessage"); ;
            GfxMessageBoxResult userResponse = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                        strConfirmationMessage, strApplyTitle, GfxMessageBoxImage.QUESTION, GfxMessageBoxButton.YESNO, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, true, 15, strMesageBoxRevertMessage);
            // Any answer other than Yes goes to OnCancel, which reloads and drops the pending
            // edits.
            if (GfxMessageBoxResult.YES == userResponse)
            {
                OnApply();                
                // Re-enumerating moves a newly profiled application into the "with settings"
                // group, and the backup makes the written values the new baseline.
                EnumerateApplications();
                BackupCurrentSettings();  
            }
            else
            {
                OnCancel();
            }
            // Both buttons end disabled whichever way the user answered.
            applyButton.IsEnabled = false;
            cancelButton.IsEnabled = false;
        }

        /// <summary>
        /// To get the exe name for existing applications. Otherwise empty string is retuned.
        /// </summary>
        /// <param name="appDesc"> Application description</param>
        /// <returns>Application exe path. </returns>
        private string GetApplicationExeName(string appDesc)
        {
            // Looks up tempAppList, which after EnumerateApplications holds only the entries that
            // have a profile. The first entry with exactly this description gives its stored path;
            // null, empty or unmatched input returns "".
            string applicationExeName = "";
            if (!string.IsNullOrEmpty(appDesc))
            {
                foreach (AppInfo applicationPath in tempAppList)
                {
                    if (appDesc == applicationPath.AppDescription)
                    {
                        applicationExeName = applicationPath.AppPath;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(applicationExeName))
                {
                    string strFileName = System.IO.Path.GetFileName(applicationExeName);
                }
            }
            return applicationExeName;
        }

        /// <summary>
        /// This method handles when the apply button on tree panel has been clicked
        /// </summary>
        public void OnApply()
        {
            // With an application selected, its description and executable file name pick the
            // profile to write, and it leaves unsavedAppList because it now has saved settings;
            // with none selected, two empty strings are passed.
            AppInfo appInfo = (AppInfo)ApplicationList.SelectedItem;
            if (appInfo != null)
            {
                UpdateThreeDSettings(appInfo.AppDescription, System.IO.Path.GetFileName(appInfo.AppPath));
                RemoveItemFromUnsavedAppList(appInfo);
                
            }
            else
            {
                UpdateThreeDSettings("","");
            }
            
        }
        private void RemoveItemFromUnsavedAppList(AppInfo appinfo)
        {
            // Removes only the first unsaved entry whose path and description both match; the
            // break ends the loop right after the removal, so the changed collection is not
            // enumerated again.
            foreach (AppInfo appInfoItem in unsavedAppList)
            {
                if(appInfoItem.AppPath.Equals(appinfo.AppPath) && appInfoItem.AppDescription.Equals(appinfo.AppDescription))
                {
                    unsavedAppList.Remove(appInfoItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Takes a new backup for the current application through d3DInfo; Apply calls it after
        /// writing.
        /// </summary>
        public void BackupCurrentSettings()
        {
            d3DInfo.Backup3Dinfo(strSelectedApplication);
        }

        public void OnCancel()
        {
            // Held true so handlers raised while the controls are reset do not prompt for an
            // application.
            bIsCancelClicked = true;
            // Reload and backup both use the current selection, so the reverted values become the
            // new baseline.
            d3DInfo.Get3DInfo(strSelectedApplication);
            d3DInfo.Backup3Dinfo(strSelectedApplication);
            UpdateApplicationSettings();
            UpdateGlobalValues();
            // Adaptive sync is re-evaluated last because it depends on the current view, and it
            // also recomputes the buttons.
            UpdateAdaptiveSettings();
            bIsCancelClicked = false;
        }

        /// <summary>
        /// Returns whether navigation to the home page may go ahead: true when nothing is pending
        /// or the user agreed to drop the changes.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool exitChangesMade = true;

            string strApplyMessage = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("HomePageConfirmation");
            string strApplyTitle = Settings.GetAppName();

            GfxMessageBoxResult userResponse = default(GfxMessageBoxResult);

                        
            // A prompt appears only while edits are pending. "No", or a dismissed dialog (Cancel or
            // None), keeps the page open, and "Yes" drops the edits through OnCancel before leaving.
            if (applyButton.IsEnabled)
            {
                userResponse = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                    strApplyMessage, strApplyTitle, GfxMessageBoxImage.QUESTION, GfxMessageBoxButton.YESNO,
                    new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0, "");
                if (GfxMessageBoxResult.NO == userResponse || GfxMessageBoxResult.Cancel == userResponse || GfxMessageBoxResult.None == userResponse)
                {
                    exitChangesMade = false;
                }
                else
                {
                    OnCancel();
                    exitChangesMade = true;
                    // Clears any override cursor still set on the page before leaving.
                    Mouse.OverrideCursor = null;
                }
            }
            else
            {
                Mouse.OverrideCursor = null;
            }
            return exitChangesMade;
        }

        /// <summary>
        /// Method that gets called when landscape and portrait modes are switched
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            // Landscape moves navigation to the side list and gives the first content column a
            // star width. Portrait hands the options to the header menu at the side list's current
            // index and shrinks that column to zero.
            if (isLandscape)
            {
                headergrid.AddMenu(new ObservableCollection<string>(), str3D, null, 0);
                menuListControls.Visibility = Visibility.Visible;                
                gridImage.Visibility = Visibility.Visible;
                landscapeNavEffect.Visibility = System.Windows.Visibility.Visible;
                threeDMenuList.Visibility = System.Windows.Visibility.Visible;
                contentGrid.ColumnDefinitions[0].Width = new GridLength(1d, GridUnitType.Star);
            }
            else
            {
                // The side list stays the source of the current option even while hidden, so the
                // header opens on the same view.
                string currentSettingsOption = threeDMenuList.CurrentSelected();
                int iCurrentSettingsOption = Menuoptions.IndexOf(currentSettingsOption);
                headergrid.AddMenu(Menuoptions, str3D, MenuSelectionChanged, iCurrentSettingsOption);
                gridImage.Visibility = System.Windows.Visibility.Collapsed;
                landscapeNavEffect.Visibility = Visibility.Collapsed;
                threeDMenuList.Visibility = Visibility.Collapsed;
                contentGrid.ColumnDefinitions[0].Width = new GridLength(0d);
            }
            
        }

        private void ThreeDWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The root grid follows the new window size exactly.
            rootGrid.Width = e.NewSize.Width;
            rootGrid.Height = e.NewSize.Height;
        }

        /// <summary>
        /// Open File dialog for selecting a new game to run
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
           // Browse returns an empty string when the dialog is cancelled.
           string filePath = Browse("Applications (*.exe)|*.exe");

            if (string.Empty == filePath)
            {
                return;
            }

            // Applications picked from the Windows folder are not accepted.
            string SysDirWindowsFolder = Utils.GetWindowsDirectory().ToLower();
            // An empty Windows folder name also stops the add. Lowercasing both sides makes the
            // folder test case-insensitive, so anything under the Windows folder is rejected
            // whatever its casing.
            if ((string.Empty == SysDirWindowsFolder) || filePath.ToLower().StartsWith(SysDirWindowsFolder))
            {
                return;
            }

            bool isAppAlreadyAvailable = false;

            // An application counts as listed when any entry's path contains the picked file name.
            foreach (AppInfo appInfo in finalAppList)
            {
                if(appInfo.AppPath.Contains(System.IO.Path.GetFileName(filePath)))
                {
                    isAppAlreadyAvailable = true;
                    break;
                }
            }

            if (isAppAlreadyAvailable)
            {
                return;
            }

            AppInfo newAppInfSelected = new AppInfo();
            // Only the file name is kept as the path, matching how profiles are keyed by
            // executable name.
            newAppInfSelected.AppPath = System.IO.Path.GetFileName(filePath);
            // The description comes from the file's metadata and falls back to the file name when
            // blank or whitespace.
            newAppInfSelected.AppDescription = Settings.FileDescriptionFromAppPath(filePath);

            if (Settings.IsNullOrWhiteSpace(newAppInfSelected.AppDescription))
            {
                newAppInfSelected.AppDescription = newAppInfSelected.AppPath;
            }
            newAppInfSelected.AppType = strApplicationWithout3Dsetings;
            // Stored before SelectApplication, which looks this name up to select the new entry.
            strSelectedApplication = newAppInfSelected.AppPath;
            // Internally added app which has no game.
            if (1 == finalAppList.Count)
            {
                // When the placeholder is the only entry, it is removed so the real application
                // takes its place.
                AppInfo appInfo = finalAppList[0];
                if (StrNoGame == appInfo.AppPath)
                {
                    finalAppList.Remove(appInfo);
                }
            }
            // New entries go to the top of the list, in the "without settings" group.
            finalAppList.Insert(0, newAppInfSelected);
            SelectApplication();
            // Kept in unsavedAppList so a rescan keeps it until it is applied or its profile
            // deleted.
            unsavedAppList.Add(newAppInfSelected);
        }
                
        /// <summary>
        /// Method that adds the newly browsed application to the list of games.
        /// </summary>
        /// <param name="strFilePath">The browsed apllication file path</param>
        private void StoreBrowsedAppDataToFile(string strFilePath)
        {
            // Appends the path as one line to a hidden system file in a fixed folder at the root
            // of the system drive, creating the folder when needed; a system directory on drive C,
            // for example, places the folder directly under "C:\". Any error is swallowed.
            try
            {
                string strDir = Path.GetPathRoot(Environment.SystemDirectory);
                strDir += "Fabrikam";
                if (!System.IO.Directory.Exists(strDir))
                {
                    System.IO.Directory.CreateDirectory(strDir);
                }

                string strFile = strDir + "\\BrowsedApplications.bin";


                // Opening with OpenOrCreate and closing at once only makes sure the file exists
                // before the append.
                using (FileStream fileStream = new FileStream(strFile, FileMode.OpenOrCreate))
                {
                    fileStream.Close();
                }

                using (StreamWriter streamWriter = new StreamWriter(strFile, true))
                {
                    streamWriter.WriteLine(strFilePath);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                //Set the file attributes to hidden.
                File.SetAttributes(strFile, File.GetAttributes(strFile) | FileAttributes.Hidden | FileAttributes.System);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// This method reads the stored application path and adds to the list.
        /// </summary>
        private void ReadBrowsedAppDataFromFileAndAddtoList()
        {
            // Reads that file one path per line and appends entries straight to finalAppList, with
            // the file name as path and a description from the file's metadata; lines whose
            // description comes back empty are skipped. A missing folder returns early, and a
            // missing file makes FileMode.Open throw, which the catch swallows.
            try
            {
                string strDir = Path.GetPathRoot(Environment.SystemDirectory);
                strDir += "Fabrikam";
                if (!System.IO.Directory.Exists(strDir))
                {
                    return;
                }

                string strFile = strDir + "\\BrowsedApplications.bin";



                using (FileStream fileStream = new FileStream(strFile, FileMode.Open))
                {
                    if (fileStream != null)
                    {
                        using (StreamReader streamReader = new StreamReader(fileStream))
                        {

                            string paths;
                            while ((paths = streamReader.ReadLine()) != null)
                            {
                                AppInfo appInfo = new AppInfo();
                                // Same path form Browse_Click uses: the file name only.
                                appInfo.AppPath = System.IO.Path.GetFileName(paths);
                                appInfo.AppDescription = Settings.FileDescriptionFromAppPath(paths);
                                appInfo.AppType = strApplicationWithout3Dsetings;
                                if ("" != appInfo.AppDescription)
                                    finalAppList.Add(appInfo);

                            }
                            streamReader.Close();
                            fileStream.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This methods opens the system dialog and gets the application path.
        /// </summary>
        /// <param name="filter"> Filter file to be shown.</param>
        /// <returns>Application path</returns>
        private string Browse(string filter)
        {
            // Opens a Windows Forms file dialog in the user's Documents folder with the given
            // filter and returns the chosen full path, or an empty string when the user cancels.
            string strFileName = string.Empty;
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog1.Filter = filter;
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = false;
                openFileDialog1.AddExtension = true;

                if (DialogResult.OK == openFileDialog1.ShowDialog() && openFileDialog1.OpenFile() != null)
                {
                    strFileName = openFileDialog1.FileName;                    
                }
            }
            return strFileName;
        }

        /// <summary>
        /// This method gets invoked when the refresh timer elapses after an application is selected
        /// </summary>
        /// <param name="sender"> The sender object</param>
        /// <param name="eArgs">The event argument</param>
        public void OnElapsed_RefreshTimer(object sender, EventArgs eArgs)
        {
            // Stopping first means each timer start leads to one reload.
            refreshTimer.Stop();
            AppInfo applicationSelected = (AppInfo)ApplicationList.SelectedItem;
            if (applicationSelected != null)
            {
                // Profile lookups use the file name only.
                strSelectedApplication = System.IO.Path.GetFileName(applicationSelected.AppPath);
                // The placeholder entry is not an application, so selecting it clears the
                // selection instead.
                if (StrNoGame != strSelectedApplication)
                {
                    // Captured before Get3DInfo, which reloads the global values and would
                    // overwrite a pending adaptive sync change.
                    bool bPendingAdaptiveSyncStatus = d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus;
                    d3DInfo.Get3DInfo(strSelectedApplication);
                    d3DInfo.Backup3Dinfo(strSelectedApplication);
                    UpdateApplicationSettings();
                    // Delete is offered only for applications that already have a saved profile.
                    if (IsProfileExist(strSelectedApplication))
                    {
                        appBar.EnableButton(deleteButton);
                    }
                    else
                    {
                        appBar.DisableButton(deleteButton);
                    }

                    // Get3DInfo above reloads the global values too. These lines copy the global
                    // choices the user has already made back from the radio buttons and the held
                    // adaptive sync value, so pending global edits survive a change of application.
                    if (radioButtonAIL.CurrentSelected().Equals(str3DEnable))
                    {
                        d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable = _CUI_D3D_AIL.CUI_D3D_AIL_ENABLE;
                    }
                    else
                    {
                        d3DInfo.SelectedGlobalSettings.ApplicationOptimalModeEnable = _CUI_D3D_AIL.CUI_D3D_AIL_DISABLE;
                    }

                    if (bPendingAdaptiveSyncStatus)
                    {
                        d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus = true;
                    }
                    else
                    {
                        d3DInfo.SelectedGlobalSettings.AdaptiveSyncStatus = false;
                    }

                    if (radioButtonAdaptiveTess.CurrentSelected().Equals(str3DDriverOptimised))
                    {
                        d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue = _CUI_D3D_AT.CUI_D3D_AT_DEFAULT;
                    }
                    else
                    {
                        d3DInfo.SelectedGlobalSettings.AdaptiveTessellationValue = _CUI_D3D_AT.CUI_D3D_AT_OFF;
                    }

                    // Recomputes Apply and Cancel after the global edits are restored, since they
                    // may differ from the backup just taken.
                    UpdateApplyCancelSaveButtons();
                }
                else
                {
                    ApplicationList.UnselectAll();
                }
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against the profile list, unlike the substring matches used
        /// while building the list.
        /// </summary>
        private bool IsProfileExist(string strSelectItem)
        {
            if (d3DInfo.GetApplicationExeListWithProfile().Contains(strSelectItem))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method gets invoked when the item gets selected on the application list.
        /// </summary>
        /// <param name="sender">Object which has send the message</param>
        /// <param name="e"> Event Arguments</param>
        private void ApplicationList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Stop then Start restarts the interval, so the reload waits until the selection has
            // stayed the same for one interval.
            refreshTimer.Stop();
            refreshTimer.Start();
            return;            
        }

        /// <summary>
        /// This method shows the Application needed dialog
        /// </summary>
        /// <returns>The user response</returns>
        private GfxMessageBoxResult ShowDialogApplicationNeeded()
        {
            // The result is returned, but the handlers on this page discard it.
            GfxMessageBoxResult userResponse = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                strSelectApplicationmsg, Settings.GetAppName(), GfxMessageBoxImage.ERROR, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") }, false, 0, "");
            return userResponse;
        }

        /// <summary>
        /// This method updates when the GUI size is updated
        /// </summary>
        /// <param name="sender">Object which sent the message</param>
        /// <param name="e">Event argument</param>
        private void rootGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double groupBoxHeight;
            // The group box takes 1/2.5 of the content height, and the list takes that height
            // minus 1.7 browse-button heights; e.g. a 500-unit content grid and a 30-unit button
            // give 200 and 149.
            groupBoxHeight = contentGrid.ActualHeight/2.5;            
            grpList.Height = groupBoxHeight;           
            ApplicationList.Height = groupBoxHeight - btnApplicationBrowse.ActualHeight*1.7;            
        }

        #region Scanner

        private void Scan_Click(object sender, RoutedEventArgs e)
        {
            // Sets the wait cursor before d3DInfo.ScanForApplications; HomePageClicked clears the
            // override when leaving the page.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            d3DInfo.ScanForApplications();
        }

        private void btnApplication_Browse_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Down on the Browse button moves focus to the next control, and marking the event
            // handled stops the default key handling.
            if (e.Key == System.Windows.Input.Key.Down)
            {
                var button = sender as System.Windows.Controls.Button;
                button.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
        private void btnApplication_Scan_KeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Up on the Scan button moves focus back to the previous control.
            if (e.Key == System.Windows.Input.Key.Up)
            {
                var button = sender as System.Windows.Controls.Button;
                button.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                e.Handled = true;
            }
        }
        #endregion
    }
}
