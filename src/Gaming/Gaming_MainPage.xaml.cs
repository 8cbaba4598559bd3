/*
 * Builds a gaming page inside the shared MainPage frame: a game-settings view, a link that opens
 * an external page, and an app bar with feedback and rescan buttons. The constructor loads
 * resources, builds the hyperlink and calls ReloadPage, which fills menuoptions and places the
 * lazily created GameSettingsTab in contentGrid. GamingWindowLoaded repeats that placement once
 * the page has loaded, applies the current orientation through RotationChanged and builds the app
 * bar. A rescan posts a message to another window and starts the shared
 * TimeHandler.ButtonRefreshTimer, whose ticks rebuild the app bar with a growing run of dots in
 * place of the rescan label.
 */
namespace GfxUI.Gaming
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Threading;
    using GfxUI.CustomControls;
    using GfxUI.DataHandler;
    using GfxUI.HelperClasses;
    using MetroIntelGenericUIFramework.CustomControls;
    using MetroIntelGenericUIFramework.UserControls;
    using MetroIntelGenericUIFramework.ViewModels;
    using Resources;
    using static GfxUI.HelperClasses.Win32API.NativeMethods;

    public partial class Gaming_MainPage : MainPage
    {
        #region "Initiaization"

        #region "Private Variables"

        /// <summary>
        /// Passed as the title to headergrid.AddMenu in both orientations, both on reload and on
        /// rotation.
        /// </summary>
        private readonly string gamesTitle = Utils.LoadResource("MainWindowGaming");
        /// <summary>
        /// Every menu entry is compared against this string to decide whether contentGrid shows
        /// GameSettingsTab; if the resource is empty, menuoptions stays empty.
        /// </summary>
        private string mainWindowGameSettingString;
        /// <summary>
        /// Used both as the hyperlink's NavigateUri and by labl_linkCliked, so both ways of
        /// clicking the link open the same address.
        /// </summary>
        private string strImageLink = string.Empty;
        private string strFeedbackLink = string.Empty;
        private Game_SettingsTab _gameSettingsTab;
        private string appname = Settings.GetAppName();
        private Color colorLightBlue;
        /// <summary>
        /// Static, so they are shared by every instance of the page; InitializeAppBar and each
        /// timer tick replace them with new buttons, and the tick reads rescanButton.Tag to work
        /// out the next label.
        /// </summary>
        private static AppBarButton feedBackButton;
        private static AppBarButton rescanButton;

        #endregion "Private Variables"

        #region "Public Variables"

        public System.Collections.ObjectModel.ObservableCollection<string> menuoptions;

        #endregion "Public Variables"

        #region "Constructor"

        public Gaming_MainPage()
        {
            // The refresh timer is shared static state; stopping it here halts any dot cycle still
            // running when a new page is created.
            if (TimeHandler.ButtonRefreshTimer.IsEnabled == true)
            {
                TimeHandler.ButtonRefreshTimer.Stop();
            }

            this.InitializeComponent();

            colorLightBlue = (Color)ColorConverter.ConvertFromString("#00AEEF");

            this.GamingImg.Source = GfxImages.GetImageSource("Gaming_Icon") as ImageSource;

            string gamesSettingslink = Utils.ReplaceSpecialSymbols(Utils.LoadResource("GameSettingString"));

            this.strFeedbackLink = Utils.LoadResource("AGSFeedbackLink");
            HomePage homePage = new HomePage();
            // A HomePage is created here only to obtain the link address.
            this.strImageLink = homePage.GetAGSGamePlayLink();

            Run run = new Run(Utils.LoadResource("GamePlaylink"));
            run.Text = Utils.LoadResource("GamePlaylink");
            // new Uri throws if strImageLink is null or not an absolute URI, which would abort the
            // constructor.
            Hyperlink linkForGame = new Hyperlink(run) { NavigateUri = new Uri(strImageLink) };
            linkForGame.Foreground = new SolidColorBrush(colorLightBlue);
            // The handler opens the address through Utils.StartProcess rather than relying on the
            // hyperlink itself.
            linkForGame.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(Link_Clicked);

            this.intelGametxt.Inlines.Add(linkForGame);

            this.mainWindowGameSettingString = Utils.LoadResource("GamingTab");

            this.lblGamingStngsTabTitle.DataContext = new IntelLabelControlViewModel(gamesSettingslink);

            this.ReloadPage();
        }

        /// <summary>
        /// Rebuilds menuoptions from scratch; it can hold at most one entry, the GamingTab
        /// resource, so index 0 is the only valid selection.
        /// </summary>
        private void ReloadPage()
        {
            this.menuoptions = new ObservableCollection<string>();

           
            {
                // When the resource is empty, Count stays 0 and all header and menu setup below is
                // skipped.
                if (this.mainWindowGameSettingString.Equals(string.Empty) == false)
                {
                    this.menuoptions.Add(Utils.LoadResource("GamingTab"));
                }
            }

            this.headergrid.PageTitle = DataHandler.Settings.GetAppName();

            if (this.menuoptions.Count > 0)
            {
                this.headergrid.IsSuperscript = false;

                // Both branches set the same header; only the visibility of the menu column
                // differs.
                if (MainWindow.IsLandscape)
                {
                    this.headergrid.AddMenu(new ObservableCollection<string>(), this.gamesTitle, null);
                    this.menuListControls.Visibility = Visibility.Visible;
                }
                else
                {
                    this.headergrid.AddMenu(new ObservableCollection<string>(), this.gamesTitle, null);
                    this.menuListControls.Visibility = Visibility.Hidden;
                }

                // The first entry is preselected and MenuListSelectionChanged is registered as the
                // selection callback.
                this.GamingMenuList.Init(this.menuoptions, this.menuoptions[0], this.MenuListSelectionChanged, 6u);
                this.contentGrid.Children.Clear();

                this.contentGrid.Children.Clear();
                // The entry and mainWindowGameSettingString are loaded from the same resource, so
                // this matches whenever the menu is not empty.
                if (this.menuoptions[0].Equals(this.mainWindowGameSettingString))
                {
                    this.contentGrid.Children.Add(this.GameSettingsTab);
                }
            }
        }

        private void Link_Clicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            this.labl_linkCliked(sender, e);
        }

        #endregion "Constructor"

        #region "Private Functions"

        /// <summary>
        /// Selection callback from GamingMenuList: before the page is loaded it only returns true,
        /// because GamingWindowLoaded fills contentGrid itself; afterwards menuItem must be one of
        /// menuoptions, since IndexOf gives -1 otherwise.
        /// </summary>
        public bool MenuListSelectionChanged(string menuItem)
        {
            if (this.IsLoaded)
            {
                int selectedIndex = this.menuoptions.IndexOf(menuItem);
                return this.UpdatePage(selectedIndex);
            }

            return true;
        }

        private bool OptinsMenuSelectionChanged(int selectedIndex)
        {
            this.GamingMenuList.Select(this.menuoptions[selectedIndex]);
            return this.UpdatePage(selectedIndex);
        }

        /// <summary>
        /// Clears contentGrid and adds GameSettingsTab again only when the selected entry matches
        /// the settings string; it always returns true.
        /// </summary>
        private bool UpdatePage(int selectedIndex)
        {
            this.contentGrid.Children.Clear();
            string selectedMenu = this.menuoptions[selectedIndex];

            {
                if (selectedMenu.Equals(this.mainWindowGameSettingString))
                {
                    this.contentGrid.Children.Add(this.GameSettingsTab);
                }
            }

            return true;
        }

        /// <summary>
        /// Always returns true and does no other work.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool isGoHome = true;

            return isGoHome;
        }

        /// <summary>
        /// Index-based entry point: it moves the list's highlight first, then swaps the content;
        /// iSelectedIndex must be within menuoptions.
        /// </summary>
        public bool MenuSelectionChanged(int iSelectedIndex)
        {
            this.GamingMenuList.Select(this.menuoptions[iSelectedIndex]);
            return this.UpdatePage(iSelectedIndex);
        }

        /// <summary>
        /// In landscape the tab gets its landscape layout and the menu column is shown at star
        /// width; in portrait the tab gets its portrait layout, the menu, image and nav effect are
        /// hidden, and column 0 of MaincontentGrid shrinks to zero width.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            this.headergrid.IsSuperscript = false;

            if (isLandscape)
            {
                this.GameSettingsTab.LandscapeUI();
                this.headergrid.AddMenu(new ObservableCollection<string>(), this.gamesTitle, null);
                this.menuListControls.Visibility = Visibility.Visible;
                this.gridImage.Visibility = Visibility.Visible;
                this.landscapeNavEffect.Visibility = Visibility.Visible;
                this.MaincontentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                this.menuListControls.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                this.GamingMenuList.Visibility = Visibility.Visible;
            }
            else
            {
                string str = this.GamingMenuList.CurrentSelected();
                int selectedIndex = this.menuoptions.IndexOf(str);
                this.headergrid.AddMenu(new ObservableCollection<string>(), this.gamesTitle, null);

                this.GameSettingsTab.PortraitUI();
                this.gridImage.Visibility = Visibility.Hidden;
                this.landscapeNavEffect.Visibility = Visibility.Hidden;
                this.GamingMenuList.Visibility = Visibility.Hidden;
                // A zero width collapses the first column, so the content fills the whole page
                // width.
                this.MaincontentGrid.ColumnDefinitions[0].Width = new GridLength(0);
            }
        }

        /// <summary>
        /// Runs on load and indexes menuoptions[0], so it needs the constructor to have added at
        /// least one entry.
        /// </summary>
        private void GamingWindowLoaded(object sender, RoutedEventArgs e)
        {
            

            this.landscapeNavEffect.Source = GfxImages.GetImageSource("Navigation_Menu_effect") as ImageSource;

            this.contentGrid.Children.Clear();
            if (this.menuoptions[0].Equals(this.mainWindowGameSettingString))
            {
                this.contentGrid.Children.Add(this.GameSettingsTab);
            }

            // The tooltip is five resource strings joined with no separator, and special symbols
            // are replaced afterwards.
            string tt_options = Utils.LoadResource("TT_Gaming_1") + Utils.LoadResource("TT_Optimize") + Utils.LoadResource("TT_Restore") + Utils.LoadResource("TT_ViewSettings_1") + Utils.LoadResource("TT_ViewSettings_2");
            ToolTipManager.SetToolTip(lblGamingStngsTabTitle, Utils.ReplaceSpecialSymbols(tt_options));
            
            // Orientation change , remove / add  gridimage
            this.RotationChanged(MainWindow.IsLandscape);
            // The app bar is built only after the page has loaded, so appBar exists by the time it
            // is cleared and filled.
            this.InitializeAppBar();
        }

        /// <summary>
        /// Creates new buttons and stores them in the static fields, clears the bar so buttons are
        /// not added twice on a reload, then adds feedback first and rescan second.
        /// </summary>
        private void InitializeAppBar()
        {
            feedBackButton = new AppBarButton(Utils.LoadResource("GamingPage_Feedback"), AppBarButton.AppBarButtonType.Feedback);
            rescanButton = new AppBarButton(Utils.LoadResource("GamingPage_Rescan"), AppBarButton.AppBarButtonType.General);

            this.appBar.ClearAppBar();
            this.appBar.SetFlowDirection(true);

            this.appBar.AddButtons(new ObservableCollection<AppBarButton>()
                {
                    feedBackButton,
                    rescanButton,
                });
            return;
        }

        #endregion "Private Functions"

        #region "Public Properties"

        public Game_SettingsTab GameSettingsTab
        {
            get
            {
                // Created on first access with this page as its owner, then reused by every later
                // call, so rotation and reselection act on one instance.
                return this._gameSettingsTab ?? (this._gameSettingsTab = new Game_SettingsTab(this));
            }
        }

        #endregion

        #endregion "Initiaization"

        private void MainPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void gameplayLinklabel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.labl_linkCliked(sender, e);
        }

        /// <summary>
        /// Shared by the hyperlink handler and both MouseDown handlers; all of them open
        /// strImageLink.
        /// </summary>
        private void labl_linkCliked(object sender, RoutedEventArgs e)
        {
            Utils.StartProcess(this.strImageLink);
        }

        private void lblintelLink_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.labl_linkCliked(sender, e);
        }

        private void MaincontentGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on the main grid resets the settings tab's selection.
            this.GameSettingsTab.ResetSelection();
        }

        /// <summary>
        /// Buttons are identified by comparing Tag with the localized label; the two checks are
        /// independent, so a Tag equal to both labels would run both actions.
        /// </summary>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton button = e.OriginalSource as AppBarButton;
            if (button != null)
            {
                // While the dot cycle runs, the buttons are replaced by ones whose Tag holds dots,
                // so the rescan button matches neither label and is disabled.
                if (button.Tag.Equals(Utils.LoadResource("GamingPage_Feedback")))
                {
                    this.LaunchFeedbackUrl();
                }

                if (button.Tag.Equals(Utils.LoadResource("GamingPage_Rescan")))
                {                   
                    this.LaunchRescan();
                }
               
            }
        }

        private void LaunchFeedbackUrl()
        {
            Utils.StartProcess(this.strFeedbackLink);
        }

        /// <summary>
        /// Looks up a top-level window by its exact title; if none is found, nothing is posted and
        /// the button keeps its label.
        /// </summary>
        private void LaunchRescan()
        {
            var window = Win32API.NativeMethods.FindWindowW(null, "The Event Manager Dashboard");
            if (window != IntPtr.Zero)
            {
                // PostMessageW queues message 1073 with zero parameters and returns without
                // waiting for the other window to handle it.
                Win32API.NativeMethods.PostMessageW((int)window, 1073, 0, 0);
                this.CycleRescanButton();
            }
        }

        /// <summary>
        /// Each call assigns a new timer to the shared static field, ticking every 600 ms; nothing
        /// in this file stops it except the constructor of a new page.
        /// </summary>
        private void CycleRescanButton()
        {
            TimeHandler.ButtonRefreshTimer = new DispatcherTimer();
            TimeHandler.ButtonRefreshTimer.Interval = new TimeSpan(0, 0, 0, 0, 600);
            TimeHandler.ButtonRefreshTimer.Tick += OnElapsed_RefreshTimer;
            TimeHandler.ButtonRefreshTimer.Start();
            rescanButton.IsEnabled = false;
        }

        /// <summary>
        /// Rebuilds the app bar on each tick, with the rescan label cycling through one to six
        /// dots. Example: a label without "." becomes ".", then "..", up to "......", which is
        /// reset to "" and becomes "." again. A localized label that already contains "." would
        /// have a dot appended instead.
        /// </summary>
        public void OnElapsed_RefreshTimer(object sender, EventArgs eArgs)
        {
            if (!rescanButton.Tag.ToString().Contains("."))
            {
                 rescanButton = new AppBarButton(".", AppBarButton.AppBarButtonType.General) { IsEnabled = false };
                 feedBackButton = new AppBarButton(Utils.LoadResource("GamingPage_Feedback"), AppBarButton.AppBarButtonType.Feedback);
                
            }
            else
            {
                if (rescanButton.Tag.Equals("......") == true)
                {
                    rescanButton.Tag = string.Empty;
                }
                
                 // The replacement button is created disabled, so the rescan action cannot be
                 // triggered again while the dots cycle.
                 rescanButton = new AppBarButton(rescanButton.Tag.ToString() + ".", AppBarButton.AppBarButtonType.General) { IsEnabled = false };
                 feedBackButton = new AppBarButton(Utils.LoadResource("GamingPage_Feedback"), AppBarButton.AppBarButtonType.Feedback);
            }

            // Both buttons are new objects, so the bar is cleared and refilled in the same
            // feedback-then-rescan order as InitializeAppBar.
            this.appBar.ClearAppBar();
            this.appBar.SetFlowDirection(true);

            this.appBar.AddButtons(new ObservableCollection<AppBarButton>()
                {
                    feedBackButton,
                    rescanButton
                });
        }
    }
}
