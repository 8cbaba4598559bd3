/*
 * Starts the application as a single instance, keyed on the named mutex "Graphics Control Panel".
 * If another instance already holds the mutex, a launch with arguments runs a background worker
 * that looks for the running main window and hands it the first argument, then shuts down. A
 * launch with no arguments brings the existing window to the front and exits. In the first
 * instance, the first argument picks a start page (profile import file, multiple displays, gaming
 * tab), and the main window is shown. Then NotifyStarter signals the "UI Launched" event. Every
 * path shares one lazily created MainWindow through CuiMainWindowInstance.
 */
using System;
using System.Windows;
using GfxUI.HelperClasses;
using GfxUI.CustomControls;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using MetroIntelGenericUIFramework.Common;
using System.Windows.Markup;
using System.Windows.Threading;

namespace GfxUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    ///
    public partial class App : Application
    {
        #region Defines

        #endregion

        #region Variables

        public static System.Collections.Hashtable CommandLineArgs = new System.Collections.Hashtable();
        private string _AppArguments = string.Empty;
        private string _multipledisplays = string.Empty;

        /// <summary>
        /// Kept in a field so the named mutex stays referenced while this process runs.
        /// </summary>
        private Mutex m_SingleAppInstanceMutex = null;
        /// <summary>
        /// Set by the Mutex constructor: true only when this process created the named mutex, false
        /// when another instance already had it.
        /// </summary>
        bool bCreatedNew = false;

        private MainWindow _cuiMainWindow;
        #endregion

        #region Properties
        public MainWindow CuiMainWindowInstance
        {
            // The first access constructs the window, and later calls reuse it, so the startup
            // paths all work on the same MainWindow.
            get { return _cuiMainWindow ?? (_cuiMainWindow = new MainWindow()); }
        }

        //BackgroundWorker is needed 
        private BackgroundWorker backgroundWorker = new BackgroundWorker();

        #endregion
        /// <summary>
        /// Signals the named event "UI Launched", but only when a process named GfxUIExN is running
        /// and the event opens. Any exception is swallowed so startup goes on.
        /// </summary>
        void NotifyStarter()
        {
            try
            {
                Process[] localByName = Process.GetProcessesByName("GfxUIExN");
                if (localByName.Length != 0)
                {
                    UInt32 eventAccess = 0x100003;
                    IntPtr hEvent = Win32API.NativeMethods.OpenEvent(eventAccess, false, "UI Launched");

                    if (IntPtr.Zero != hEvent)
                    {
                        Win32API.NativeMethods.SetEvent(hEvent);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        void OnAppStartup(object sender, StartupEventArgs e)
        {
            // Requests initial ownership. bCreatedNew comes back false when another process
            // created the mutex first.
            m_SingleAppInstanceMutex = new Mutex(true, "Graphics Control Panel", out bCreatedNew);

            if (!bCreatedNew) // This means some other instance is running
            {
                // Only the first argument is forwarded to the running instance. Any other
                // arguments are ignored.
                if (e.Args.Length > 0)
                {
                    if (!backgroundWorker.IsBusy)
                    {
                        backgroundWorker.WorkerReportsProgress = false;
                        backgroundWorker.WorkerSupportsCancellation = true;
                        _AppArguments = e.Args[0];
                        // Detaching before attaching keeps each handler from being subscribed
                        // twice. Removing a handler that is not attached does nothing.
                        backgroundWorker.DoWork -= new DoWorkEventHandler(backgroundWorker_DoWork);
                        backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);


                        backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                        backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                        // The completion handler shuts down this second instance whatever the
                        // worker did: sent the argument, gave up, or was cancelled.
                        backgroundWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    Utils.BringCUIMainWindowFront();
                    Application.Current.Shutdown();
                }

                // Skips the first-instance path. When the worker was started, the process stays
                // alive until its completion handler calls Shutdown.
                return;
            }

            if (e.Args.Length > 0)
            {
                LaunchPage(e);
                return;
            }

            // If the window cannot be shown, the app shuts down and NotifyStarter is not called.
            try
            {
                CuiMainWindowInstance.Show();
                Utils.BringCUIMainWindowFront();
            }
            catch (Exception)
            {
                Application.Current.Shutdown();
                return;
            }

            NotifyStarter();
        }
        /// <summary>
        /// Raised through the synchronization context that started the worker, so Shutdown is
        /// called from the UI side.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Shutdown();
        }

        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            BackgroundWorker worker = sender as BackgroundWorker;
            // Polls for the running main window up to 10 times, sleeping 100 ms between tries,
            // which is about one second at most.
            for (int i = 0; i < 10; i ++)
            {
                // Cancellation is requested by OnAppExit. The check runs at the top of each
                // iteration.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // CompareTo is case-sensitive. "multipledisplays" matches here, but
                // "MultipleDisplays" falls through to the last branch, which keeps retrying.
                if (_AppArguments.CompareTo("multipledisplays") == 0)
                {
                    if (IntPtr.Zero != Utils.CuiMainWindowHandle())
                    {
                        SendImportRequestToRunningApp();
                        return;
                    }
                    else
                    {
                        // Ends the loop on the first missing handle, so the worker completes and
                        // the app shuts down without sending anything.
                        break;
                    }
                }
                else if (_AppArguments.CompareTo("displayPortTopology") == 0)
                {
                    if (IntPtr.Zero != Utils.CuiMainWindowHandle())
                    {
                        SendImportRequestToRunningApp();
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (_AppArguments.CompareTo("GamingTab") == 0)
                {
                    if (IntPtr.Zero != Utils.CuiMainWindowHandle())
                    {
                        SendImportRequestToRunningApp();
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    // For any unrecognised argument, a missing handle leads to the sleep and
                    // another try on the next iteration.
                    if (IntPtr.Zero != Utils.CuiMainWindowHandle())
                    {
                        SendImportRequestToRunningApp();
                        return;
                    }
                }

                Thread.Sleep(100);
            }
        }

        private void SendImportRequestToRunningApp()
        {
            // Passes the argument string to the window found by Utils.CuiMainWindowHandle. The
            // field is then cleared so the same argument is not sent again.
            Utils.SendWMCOPYDATAMsgToWindow(Utils.CuiMainWindowHandle(), _AppArguments);
            _AppArguments = string.Empty;
        }

        /// <summary>
        /// Only called when at least one argument exists. Matching is case-insensitive through
        /// ToLower: "Foo" + ExportedFileExtension in upper case still opens the profiles page.
        /// </summary>
        void LaunchPage(StartupEventArgs e)
        {
            if (e.Args[0].ToLower().EndsWith(ProfileUtils.ExportedFileExtension))
            {
                // The start page is set before Show, so the profiles page is the first one
                // displayed. Rotation update, import and options reload follow once the window
                // exists.
                CuiMainWindowInstance.SetStartPage(GfxUI.MainWindow.StartPage.MainWindowProfilesPage);
                CuiMainWindowInstance.Show();
                Utils.BringCUIMainWindowFront();
                NotifyStarter();
                // Invoke to update the profile icon UI
                CuiMainWindowInstance.ProfilesMainPage.RotationChanged(GfxUI.MainWindow.IsLandscape);

                // Request to import profiles
                CuiMainWindowInstance.ImportProfile(e.Args[0]);

                // Update Options Page Profile Tab and Preview

                CuiMainWindowInstance.OptionsMainPage.ProfileTabReload();
            }
            else if (e.Args[0].ToLower().Equals("multipledisplays"))
            {
                // Keeps the argument in _AppArguments, as the second-instance path does.
                _AppArguments = e.Args[0];
                LaunchMultipleDisplaysPage();
            }
            else if (e.Args[0].ToLower().Equals("gamingtab"))
            {
                _AppArguments = e.Args[0];                
                LaunchGamingTab();
            }
            else
            {
                // Any other argument just opens the default window.
                CuiMainWindowInstance.Show();
                Utils.BringCUIMainWindowFront();
                NotifyStarter();
            }
        }

        private void LaunchMultipleDisplaysPage()
        {
            // The flag is set before Show and reset only after the window is shown and
            // NotifyStarter has run.
            CuiMainWindowInstance.SetMultipleDisplayFlag();
            CuiMainWindowInstance.SetStartPage(GfxUI.MainWindow.StartPage.MainWindowMultipleDisplaysPage);
            CuiMainWindowInstance.Show();
            Utils.BringCUIMainWindowFront();

            NotifyStarter();

            string strWarning = Utils.LoadResource("MainWindowDisplayDevices");

            CuiMainWindowInstance.ResetMultipleDisplayFlag();

            // Two resource strings are joined. The popup appears only when the combined text is
            // non-empty.
            string strTorritixWarning = Utils.LoadResource("TorritixPopupMessage1") + Utils.LoadResource("TorritixPopupMessage2");
            if (!string.IsNullOrEmpty(strTorritixWarning))
            {
                string strCaption = GfxUI.DataHandler.Settings.GetAppName();

                GfxMessageBoxResult result = GfxMessageBoxResult.None;
                // Modal dialog owned by the current main window. It blocks until the user presses
                // OK.
                result = GfxMessageBoxControl.ShowDialogMe(Application.Current.MainWindow, WindowStartupLocation.CenterOwner, strTorritixWarning, strCaption, GfxMessageBoxImage.MessageBox_None, GfxMessageBoxButton.MessageBoxButton_OK, new System.Collections.Generic.List<string> { Utils.LoadResource("OK") }, false, 0, string.Empty);
            }
        }

        private void LaunchGamingTab()
        {
            // The start page is set before Show so the gaming page opens first.
            CuiMainWindowInstance.SetStartPage(GfxUI.MainWindow.StartPage.MainWindowGamingPage);
            CuiMainWindowInstance.Show();
            Utils.BringCUIMainWindowFront();
            NotifyStarter();
        }
        /// <summary>
        /// Asks a still-running worker to stop. DoWork sees the request at its next loop check.
        /// </summary>
        void OnAppExit(object sender, ExitEventArgs e)
        {
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
            }
        }
    }
}
