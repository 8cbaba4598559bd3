/*
 * Main window of a graphics settings application. At construction it checks the driver and
 * packaging state, then launches, shows a blocking message, or shuts the application down. Launch
 * reads a minimum window size from the registry, hooks window messages, and restores the last
 * saved placement, keeping separate normal positions for landscape and portrait work areas. A
 * WM_GETMINMAXINFO hook clamps the maximized and tracking sizes to the screen holding most of the
 * window. Pages are created lazily and swapped into ContentGrid. currentPage decides which page
 * handles cancel, reload and unsaved-settings checks, including requests posted by other
 * processes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using igfxDHNLib;
using GfxUI.DataHandler;
using GfxUI.Display;
using GfxUI.Media;
using GfxUI.Power;
using GfxUI.ThreeDPage;
using System.Windows.Interop;
using GfxUI.Gaming;
using System.Windows.Media;
using System.Drawing;
using GfxUI.HelperClasses;
using GfxUI.Options;
using System.ComponentModel;
using MetroIntelGenericUIFramework.Common;
using Microsoft.Win32;
using System.IO;
using System.Text;
using Resources;
using GfxUI.Profiles;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using GfxUI.CustomControls;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Management;
using static GfxUI.HelperClasses.Win32API.NativeMethods;

namespace GfxUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroStyledWindow
    {
        #region struct
        /// <summary>
        /// Persists a GfxWindowProperties value as a raw binary registry value under the current
        /// user hive. The byte count must equal the marshalled size of the structure, so the read
        /// and write sides must agree on its layout.
        /// </summary>
        public class WindowPersistance
        {
            /// <summary>
            /// Relative key path under the current user hive. Reads and writes both use it, so
            /// changing it makes earlier saved placements unreachable.
            /// </summary>
            string _windowPersistKey = "Software\\Intel\\Display\\igfxcui";
            string _windowDataKey = "windowData";

            /// <summary>
            /// Reads the saved blob and unmarshals it. A missing key, a missing value or a value of
            /// the wrong size throws InvalidDataException, and any other failure also propagates.
            /// The caller treats any exception as "no saved placement".
            /// </summary>
            public GfxWindowProperties GetWindowPlacement()
            {
                GfxWindowProperties gwp = new GfxWindowProperties();
                try
                {
                    RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this._windowPersistKey, false); // read-only

                    // A missing key is treated like a missing value: no stored data.
                    if (subKey == null)
                    {
                        throw new InvalidDataException("No stored window data.");
                    }
                    else
                    {
                        // The value must be exactly the marshalled size of GfxWindowProperties. A
                        // blob saved with a different layout is therefore rejected rather than
                        // read into the wrong fields.
                        int size = Marshal.SizeOf(typeof(GfxWindowProperties));
                        byte[] value = subKey.GetValue(this._windowDataKey) as byte[];
                        if (value == null || value.Length != size)
                        {
                            throw new InvalidDataException("Stored window data is not valid.");
                        }

                        // Pinning stops the garbage collector from moving the array while
                        // PtrToStructure reads from its address. The finally block releases the
                        // handle even when unmarshalling throws.
                        GCHandle pinnedValue = GCHandle.Alloc(value, GCHandleType.Pinned);
                        try
                        {
                            gwp = (GfxWindowProperties)Marshal.PtrToStructure(pinnedValue.AddrOfPinnedObject(), typeof(GfxWindowProperties));
                        }
                        finally
                        {
                            pinnedValue.Free();
                        }
                    }
                }
                catch (Exception e) //if no reg key availble set as default for that time.
                {
                    throw e; //because restore window will take care of taking default window.
                }
                return gwp;
            }

            /// <summary>
            /// Serialises the structure into an unmanaged buffer, copies the bytes into a managed
            /// array, and frees the buffer before the registry is touched. The byte array is then
            /// stored as one binary value.
            /// </summary>
            public void SetWindowPlacement(GfxWindowProperties windowProperty)
            {
                int size = Marshal.SizeOf(typeof(GfxWindowProperties));
                byte[] value = new byte[size];
                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    // fDeleteOld is false because the buffer was just allocated and holds no
                    // earlier structure whose references would need releasing.
                    Marshal.StructureToPtr(windowProperty, buffer, false);
                    Marshal.Copy(buffer, value, 0, size);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }

                // The key is created when absent, so the first close already saves the placement.
                RegistryKey subKey = Registry.CurrentUser.CreateSubKey(this._windowPersistKey, true); // read-write
                // If CreateSubKey returns null, the placement is simply not saved and no error
                // reaches the caller.
                if (subKey != null)
                {
                    // The value is stored as Binary so that the "as byte[]" cast in
                    // GetWindowPlacement gets an array back on the next launch.
                    subKey.SetValue(this._windowDataKey, value, RegistryValueKind.Binary);
                }
            }
        }
        #endregion

        /// <summary>
        /// Mirrors the Win32 MONITORINFO layout. size must be set to the marshalled size before
        /// GetMonitorInfo is called. monitor holds the full monitor bounds and work holds the work
        /// area, both in virtual-screen coordinates.
        /// </summary>
        private struct MonitorInfo
        {
            public uint size;
            public MonitorInfoRect monitor;
            public MonitorInfoRect work;
            public uint flags;

            /// <summary>
            /// Matches an enumerated monitor to a Forms Screen by comparing the full monitor bounds
            /// only, not the work area. Two monitors with identical bounds would both match.
            /// </summary>
            public bool SameAs(System.Windows.Forms.Screen getScreen)
            {
                return monitor.left == getScreen.Bounds.Left
                    && monitor.right == getScreen.Bounds.Right
                    && monitor.top == getScreen.Bounds.Top
                    && monitor.bottom == getScreen.Bounds.Bottom;
            }
        }

        /// <summary>
        /// Callback signature for EnumDisplayMonitors. Returning false from the callback stops the
        /// enumeration.
        /// </summary>
        private delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref System.Windows.Rect lprcMonitor, IntPtr dwData);

        /// <summary>
        /// Field order left, top, right, bottom matches the Win32 RECT layout that GetMonitorInfo
        /// fills.
        /// </summary>
        private struct MonitorInfoRect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Selects the first page shown when the window loads. MainWindowPageNone, or any value not
        /// listed in the switch, falls through to the home page in SetCurrentPageBasedOnStartPage.
        /// </summary>
        public enum StartPage
        {
            MainWindowPageNone = -1, //Not Valid page
            MainWindowHomePage =0,
            MainWindowDisplayPage,
            MainWindowVideoPage,
            MainWindowThreeDPage,
            MainWindowGamingPage,
            MainWindowPowerPage,
            MainWindowOptionsPage,
            MainWindowProfilesPage,
            MainWindowMultipleDisplaysPage
        };
        /// <summary>
        /// Takes effect only if called before the Loaded handler runs. The handler applies the
        /// value once and then resets it to MainWindowPageNone.
        /// </summary>
        public void SetStartPage(StartPage page)
        {
            _mStartPage = page;
        }

        StartPage _mStartPage = StartPage.MainWindowPageNone;

        /// <summary>
        /// Profile file path received through WM_COPYDATA. It is held here until the deferred
        /// ImportProfile call reads it, and then cleared.
        /// </summary>
        private string _importFile = string.Empty;
        private WindowPersistance _windowPersistanceObject = new WindowPersistance();
       
        /// <summary>
        /// Win32 show commands. onWindowRestore uses them to turn a saved minimized state into a
        /// normal one, so the window never reopens minimized.
        /// </summary>
        private const int SwShownormal = 1;
        private const int SwShowminimized = 2;
        /// <summary>
        /// Scale factors that GetScreen multiplies WPF units by. They start at 1.0 and keep their
        /// last values while the window is minimized, because CallGetDPI skips the update then.
        /// </summary>
        private double dpiX = 1.0;
        private double dpiY = 1.0;
        /// <summary>
        /// One-shot timer that delays and coalesces display-change handling; the handler stops it
        /// on each tick. Its 0.3 second interval is set in the Loaded handler.
        /// </summary>
        private DispatcherTimer RefreshTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot timer, started on resume from sleep, that restarts the video preview 0.9
        /// seconds later.
        /// </summary>
        private DispatcherTimer RefreshTimer1 = new DispatcherTimer();
        /// <summary>
        /// Handle from RegisterSuspendResumeNotification. It is kept so the closing handler can
        /// unregister the same registration.
        /// </summary>
        IntPtr powerhandle = IntPtr.Zero;

        /// <summary>
        /// Refreshed from Screen.AllScreens on every GetScreen call, so it reflects the monitor
        /// layout at the time of the last call.
        /// </summary>
        private volatile System.Windows.Forms.Screen[] screens;
        /// <summary>
        /// Shared between GetWPFrom and GetGWPFrom. It carries the normal position of the
        /// orientation not currently in use from restore to save, so saving one orientation keeps
        /// the other.
        /// </summary>
        private GfxWindowProperties gfxWindowProperties;
        /// <summary>
        /// Static reference to the window, set when it finishes loading.
        /// </summary>
        public static MainWindow myP;
        public System.Windows.Rect rectBalloon;
        private int _selectedTag;
        /// <summary>
        /// Value 2 is the Win32 MONITOR_DEFAULTTONEAREST flag, so MonitorFromWindow returns the
        /// nearest monitor rather than zero when the window is off-screen.
        /// </summary>
        private const int NEAREST_MONITOR = 2;
        private const int WM_POWERBROADCAST = 536;
        private const int PBT_APMRESUMESUSPEND = 7;
        /// <summary>
        /// Custom message numbers shared with other processes. A sender and this window must use
        /// the same values for a request to reach its case in WndProc.
        /// </summary>
        private const int WM_PREFERENCESPAGE_CUSTOM_MSG = 5929;
        private const int SETTINGS_APPLIED_EXTERNALLY = 5936;
        private const int WM_RESTORE_GRAPHICS_NOTIFICATION = 5937;
        private const int WM_DTCM_WIZARD_SWITCH = 3024;
        private const int WM_HOTKEY_ENABLE_DISABLE_FROM_TRAY = 5938;
        private const int WM_REFRESH_UI = 5941;
        private const int WM_REFRESH_UI_GAMING = 6032;
        private const int WM_CUI_HOTKEY_REGISTRATION = 1091;
        /// <summary>
        /// 736 is 0x2E0, the Win32 WM_DPICHANGED message.
        /// </summary>
        private const int WM_DPICHANGED = 736;
        private const int SCAN_3D_APPLICATION_COMPLETE = 5942;
        /// <summary>
        /// Guards OnElapsed_RefreshTimer against re-entry while a display reinitialisation is
        /// running.
        /// </summary>
        private bool IsDCInProcess;
        /// <summary>
        /// Set by the resume broadcast and passed to ReInitDisplayDevices by the next refresh tick,
        /// which then clears it.
        /// </summary>
        private bool IsResumedFromS4orS3;
        public bool bApplyInProgress;
        private DisplayMainPage displayMainPage;
        private MediaMainPage mediaMainPage;
        private Gaming_MainPage _gamingMainPage;
        private MainPage currentPage;
        private OptionsMainPage optionsMainPage;
        private ProfilesMainPage profilesMainPage;
        /// <summary>
        /// Set by the restore-graphics message. The next WM_GETMINMAXINFO sees it, takes its
        /// separate branch and clears it.
        /// </summary>
        private bool bRestoreGraphicsInitiated;
        private PowerSettingsTab powerSettingsTab;
        private ThreeDSettingsTab threeDSettingsTab;
        private HomePage homePage;
        /// <summary>
        /// Holds the first line read from the gaming settings file. A value of 1 means the legal
        /// text was already accepted.
        /// </summary>
        private int firstTimeVar;
        /// <summary>
        /// Filled by the MonitorEnum callback. GetAllMonitors clears and refills this same list, so
        /// a list returned earlier changes on the next call.
        /// </summary>
        private readonly List<MonitorInfo> monitorList = new List<MonitorInfo>();
        /// <summary>
        /// Defaults of 768 by 1024 apply until LaunchApplication reads the registry. The width is
        /// treated as the long side and swapped with the height for portrait work areas.
        /// </summary>
        private double setMinHeightFromRegistry = 768.0;
        private double setMinWidthFromRegistry = 1024.0;
        /// <summary>
        /// Passed as lParam for message type 2. That branch of HandleImportFromOtherApp does not
        /// read lParam.
        /// </summary>
        private int hotkeyPanelPost = 4;
        private string strCUIAlreadyInstalled = "An incompatible legacy version of this application is installed on this system. Visit Contoso® Graphics Control Panel page in the Windows Store to know the minimum requirements for launching the application.";
        private string strDriverNotInstalled = "Contoso® Graphics Driver is not available. Check the driver status and then launch the application.";
        private string strNewCUIAvailable = "Application is incompatible with the installed Contoso® Graphics Driver. Get the latest version to launch the application.";
        private string strNoDisplaysAttached = "Unable to launch the application. None of the connected displays are using the Contoso® Graphics Driver.";
        private string strInstallIGCC = "Contoso Graphics Control Panel is not supported on this platform. We recommend user to uninstall Contoso Graphics Control Panel and install Contoso Graphics Command Center";

        /// <summary>
        /// P/Invoke for the Win32 placement calls. WindowProperties must follow the WINDOWPLACEMENT
        /// layout with length set to its marshalled size.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPlacement")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowProperties lpwndpl);

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WindowProperties lpwndpl);

        [DllImport("user32.dll", EntryPoint = "EnumDisplayMonitors")]
        private static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

        [DllImport("user32.dll", EntryPoint = "GetMonitorInfo")]
        private static extern bool GetMonitorInfo(IntPtr hmon, ref MonitorInfo mi);

        [DllImport("User32", EntryPoint = "MonitorFromWindow")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);
        
        /// <summary>
        /// Any exception from InitializeComponent or the launch checks is caught and dropped. A
        /// failure there can therefore leave the window without its event handlers or minimum-size
        /// values.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                CheckParametersForAppLaunch();
            }
            catch(Exception)
            {
            }
        }

        ~MainWindow()
        {
        }

        #region Launch

        /// <summary>
        /// Decides whether to launch. Example: a packaged app with a driver present, a universal
        /// driver, no newer app required, a non-zero display mask and chipset family 42 calls
        /// LaunchApplication; another family shows the incompatibility message instead. Without
        /// packaging, a universal driver closes the application and anything else launches. Any
        /// exception closes it.
        /// </summary>
        private void CheckParametersForAppLaunch()
        {
            try
            {
                bool isDriverPresent = false;
                bool isLegacyAppInstalled = false;
                bool isUniversalDriver = false;
                bool isUniversalDriverVariant = false;
                bool isNewerAppRequired = false;
                bool isLegacyDriverWithApp = false;
                bool isCentennialApp = Settings.IsCentennialApp();
                Settings.IsUWDDriver(ref isDriverPresent, ref isLegacyAppInstalled, ref isUniversalDriver,
                    ref isUniversalDriverVariant, ref isNewerAppRequired, ref isLegacyDriverWithApp);
                // The driver counts as available if either flag is set. The non-short-circuit | on
                // bools evaluates both operands but otherwise acts as a logical OR.
                bool isDriverAvailable = isDriverPresent | isLegacyDriverWithApp;

                if (isCentennialApp)
                {
                    if (isDriverAvailable)
                    {
                        if (isLegacyDriverWithApp | isLegacyAppInstalled)
                        {
                            ShowCentennialAppMessage(strCUIAlreadyInstalled);
                        }
                        else if (isUniversalDriver | isUniversalDriverVariant)
                        {
                            if (isNewerAppRequired)
                            {
                                ShowCentennialAppMessage(strNewCUIAvailable);
                            }
                            else
                            {
                                // If enumerating displays throws, the mask stays 0 and the user
                                // gets the "no displays attached" message.
                                uint displaysMask = 0;
                                try
                                {
                                    displaysMask = Utils.AvailableDisplaysMask();
                                }
                                catch (Exception)
                                {
                                }

                                if (displaysMask != 0)
                                {
                                    _CUI_CHIPSET_INFO chipsetInfo = new _CUI_CHIPSET_INFO();
                                    Settings.GetChipsetInfo(ref chipsetInfo);
                                    int chipsetFamily = (int)chipsetInfo.Chipset;
                                    if (chipsetFamily == 42 || chipsetFamily == 43)
                                    {
                                        LaunchApplication();
                                    }
                                    else
                                    {
                                        ShowCentennialAppMessage(strInstallIGCC);
                                    }
                                }
                                else
                                {
                                    ShowCentennialAppMessage(strNoDisplaysAttached);
                                }
                            }
                        }
                        else
                        {
                            // Packaged, with a driver available but neither a legacy nor a
                            // universal one: the application shuts down without a message.
                            CloseApplication();
                        }
                    }
                    else
                    {
                        ShowCentennialAppMessage(strDriverNotInstalled);
                    }
                }
                else if (isUniversalDriver)
                {
                    CloseApplication();
                }
                else
                {
                    LaunchApplication();
                }
            }
            catch (Exception)
            {
                CloseApplication();
            }
        }

        /// <summary>
        /// Sets process-wide UI style options, initialises preset profile names, and reads the
        /// minimum window size. The event subscriptions and flow direction run outside the try
        /// block, so they are applied even when the earlier setup throws.
        /// </summary>
        private void LaunchApplication()
        {
            try
            {
                ReadOnlyTextBox.VisualFeedbackColor = Utils.VisualFeedbackColor;
                UC_MinMaxClose.appliedStyle = UC_MinMaxClose.MinMaxButtonStyle.GfxStyle;
                ToolTipManager.TooltTipDurationOption = ToolTipManager.ToolTipDurationOptions.Long;
                ProfileUtils.InitializePresetProfileNames();
                if (!Settings.IsIntelFamily())
                {
                    CloseApplication();
                }

                uint minHeight = Settings.ReadDWORDValueFromHKR_HKLM("SOFTWARE\\Intel\\Display\\igfxcui\\appSize", "MinHeight");
                uint minWidth = Settings.ReadDWORDValueFromHKR_HKLM("SOFTWARE\\Intel\\Display\\igfxcui\\appSize", "MinWidth");
                double height = 0.0;
                double width = 0.0;
                // Example: registry values 900 high and 1366 wide are used as given. 500 high and
                // 1024 wide fails the 600 check, so both reset to 600 by 800, even the side that
                // was large enough. If either value is 0 or missing, the default 768 by 1024
                // applies.
                if (minHeight != 0 && minWidth != 0)
                {
                    if (600 > minHeight || 800 > minWidth)
                    {
                        height = 600.0;
                        width = 800.0;
                    }
                    else
                    {
                        height = minHeight;
                        width = minWidth;
                    }
                }
                else
                {
                    height = 768.0;
                    width = 1024.0;
                }
                setMinWidthFromRegistry = width;
                setMinHeightFromRegistry = height;
            }
            catch (Exception)
            {
            }

            // The Closing handler unregisters the suspend/resume notification. The Loaded handler
            // does the rest of the window setup.
            Application.Current.MainWindow.Closing += GCPAMainWin_Closed;
            if (Utils.IsWin8_1orAbove())
            {
                Application.Current.MainWindow.StateChanged += GCPAMainWindow_StateChanged;
            }
            Loaded += GCPAMainWindow_Loaded;

            if (Utils.IsRTL())
            {
                FlowDirection = FlowDirection.RightToLeft;
                ContentGrid.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
                ContentGrid.FlowDirection = FlowDirection.LeftToRight;
            }
            GfxImages.InitResourceManager();
        }

        /// <summary>
        /// ShowDialog blocks until the user dismisses the box. The launch path continues only after
        /// that.
        /// </summary>
        private void ShowCentennialAppMessage(string strMessage)
        {
            CentennialAppMessageBox messageBox = new CentennialAppMessageBox();
            messageBox.ShowDialog(strMessage);
        }

        /// <summary>
        /// Used on each launch path that refuses to start, and at the end of OnClosing.
        /// </summary>
        private void CloseApplication()
        {
            Application.Current.Shutdown();
        }

        #endregion

        #region Window placement

        /// <summary>
        /// The window handle exists by this point, so the message hook and the placement restore
        /// can use it before the window is first shown. On 8.1 and later onWindowRestore runs again
        /// in the Loaded handler.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            IntPtr handle = new WindowInteropHelper(this).Handle;
            HwndSource source = HwndSource.FromHwnd(handle);
            if (source != null)
            {
                source.AddHook(WindowProc);
            }
            onWindowRestore();
        }

        /// <summary>
        /// Edits the WM_GETMINMAXINFO structure in place. handled stays false so default processing
        /// continues with the edited values. Zero is returned for every message.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024: // WM_GETMINMAXINFO
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = false;
                    break;
                case WM_DPICHANGED:
                    UpdateLayoutTransform();
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Updates dpiX and dpiY only when the main window is not minimized; otherwise they keep
        /// their previous values.
        /// </summary>
        public void CallGetDPI()
        {
            if (Application.Current.MainWindow.WindowState != WindowState.Minimized)
            {
                Utils.GetDPI(ref dpiX, ref dpiY);
            }
        }

        public void UpdateLayoutTransform()
        {
        }

        /// <summary>
        /// All four edges are inclusive. A point exactly on Rectangle.Right or Rectangle.Bottom,
        /// which lie one pixel past the area, still counts as inside.
        /// </summary>
        private static bool IsPointInArea(double x, double y, System.Drawing.Rectangle area)
        {
            return x >= area.Left && x <= area.Right && y >= area.Top && y <= area.Bottom;
        }

        /// <summary>
        /// Returns the screen that holds the largest part of the main window.
        /// </summary>
        private System.Windows.Forms.Screen GetScreen()
        {
            screens = System.Windows.Forms.Screen.AllScreens;
            CallGetDPI();
            System.Windows.Window mainWindow = Application.Current.MainWindow;
            double actualWidth = mainWindow.ActualWidth * dpiX;
            double actualHeight = mainWindow.ActualHeight * dpiY;
            // The limits start at the registry minimum and fall to the smallest screen's long and
            // short work-area sides. Example: with work areas 1920x1040 and 1080x1880 and a
            // 1024x768 minimum, the limits stay 1024 and 768.
            double longSideLimit = setMinWidthFromRegistry;
            double shortSideLimit = setMinHeightFromRegistry;

            foreach (System.Windows.Forms.Screen screen in screens)
            {
                bool screenIsLandscape = screen.WorkingArea.Width > screen.WorkingArea.Height;
                int longSide = screenIsLandscape ? screen.WorkingArea.Width : screen.WorkingArea.Height;
                int shortSide = screenIsLandscape ? screen.WorkingArea.Height : screen.WorkingArea.Width;
                if (longSide < longSideLimit)
                {
                    longSideLimit = longSide;
                }
                if (shortSide < shortSideLimit)
                {
                    shortSideLimit = shortSide;
                }
            }

            // A landscape window has its width clamped to the long-side limit and its height to
            // the short one. The area compared is therefore never larger than the limits: a
            // 1600x900 window is measured as 1024x768 from its top-left.
            bool windowIsLandscape = actualWidth > actualHeight;
            double clampedWidth;
            double clampedHeight;
            if (windowIsLandscape)
            {
                clampedWidth = Math.Min(actualWidth, longSideLimit);
                clampedHeight = Math.Min(actualHeight, shortSideLimit);
            }
            else
            {
                clampedWidth = Math.Min(actualWidth, shortSideLimit);
                clampedHeight = Math.Min(actualHeight, longSideLimit);
            }

            double windowWidth = clampedWidth;
            double windowHeight = clampedHeight;
            double left = mainWindow.Left * dpiX;
            double top = mainWindow.Top * dpiY;
            double right = left + windowWidth;
            double bottom = top + windowHeight;
            double centerX = left + (right - left) / 2.0;
            double centerY = top + (bottom - top) / 2.0;
            double largestArea = 0.0;
            int screenIndex = 0;

            for (int index = 0; index < screens.Length; index++)
            {
                System.Drawing.Rectangle area = screens[index].WorkingArea;
                double overlapRight = Math.Min(right, area.Right);
                double overlapBottom = Math.Min(bottom, area.Bottom);
                double overlapLeft = Math.Max(left, area.Left);
                double overlapTop = Math.Max(top, area.Top);
                double overlap = 0.0;

                // Each branch assumes the named corner lies inside the area and measures to the
                // clamped opposite edges. Edge midpoints and the centre cover a window that
                // straddles a screen with no corner inside it. If none of the tested points is
                // inside, the overlap stays 0.
                if (IsPointInArea(left, top, area))
                {
                    overlap = (overlapRight - left) * (overlapBottom - top);
                }
                else if (IsPointInArea(right, top, area))
                {
                    overlap = (right - overlapLeft) * (overlapBottom - top);
                }
                else if (IsPointInArea(left, bottom, area))
                {
                    overlap = (overlapRight - left) * (bottom - overlapTop);
                }
                else if (IsPointInArea(right, bottom, area))
                {
                    overlap = (right - overlapLeft) * (bottom - overlapTop);
                }
                else if (IsPointInArea(centerX, top, area)
                    || IsPointInArea(centerX, bottom, area)
                    || IsPointInArea(left, centerY, area)
                    || IsPointInArea(right, centerY, area)
                    || IsPointInArea(centerX, centerY, area))
                {
                    // Example: screens 0 to 1920 and 1920 to 3840, window left 1800, top 100,
                    // 1024x768. Screen 0 gets (1920-1800)*768 = 92160. Screen 1 matches on its
                    // top-right corner and gets (2824-1920)*768 = 694272, so it wins.
                    overlap = (overlapRight - overlapLeft) * (overlapBottom - overlapTop);
                }

                // The strict comparison keeps the earlier index on ties. When no screen overlaps
                // at all, index 0 of AllScreens is returned.
                if (overlap > largestArea)
                {
                    largestArea = overlap;
                    screenIndex = index;
                }
            }
            return screens[screenIndex];
        }

        /// <summary>
        /// Called once per monitor by EnumDisplayMonitors. Returning false when GetMonitorInfo
        /// fails stops the enumeration, so later monitors are left out of the list.
        /// </summary>
        private bool MonitorEnum(IntPtr hMonitor, IntPtr hdcMonitor, ref System.Windows.Rect lprcMonitor, IntPtr dwData)
        {
            MonitorInfo monitorInfo = new MonitorInfo();
            monitorInfo.size = (uint)Marshal.SizeOf(typeof(MonitorInfo));
            bool success = GetMonitorInfo(hMonitor, ref monitorInfo);
            if (success)
            {
                monitorList.Add(monitorInfo);
            }
            return success;
        }

        /// <summary>
        /// The callback runs synchronously inside EnumDisplayMonitors, so the list is complete when
        /// this returns.
        /// </summary>
        private List<MonitorInfo> GetAllMonitors()
        {
            monitorList.Clear();
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, new MonitorEnumDelegate(MonitorEnum), IntPtr.Zero);
            return monitorList;
        }

        /// <summary>
        /// Copies MINMAXINFO out of lParam, edits it and writes it back. The first message after a
        /// restore-graphics request takes its own branch; every other message matches the chosen
        /// screen to an enumerated monitor and delegates the sizing to SetMinMaxSize.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            if (Application.Current.MainWindow == null)
            {
                return;
            }

            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            System.Windows.Forms.Screen screen = GetScreen();
            List<MonitorInfo> monitors = GetAllMonitors();
            IntPtr monitor = MonitorFromWindow(hwnd, NEAREST_MONITOR);
            MonitorInfo monitorInfo = new MonitorInfo();
            monitorInfo.size = (uint)Marshal.SizeOf(typeof(MonitorInfo));

            // Restore-graphics branch. The maximum size comes from GetScreen's screen, and
            // IsLandscape is set and the page notified on every pass through here. The flag is
            // then cleared, so only one message takes this branch.
            if (bRestoreGraphicsInitiated)
            {
                if (monitor != IntPtr.Zero)
                {
                    GetMonitorInfo(monitor, ref monitorInfo);
                    MonitorInfoRect rcWorkArea = monitorInfo.work;
                    MonitorInfoRect rcMonitorArea = monitorInfo.monitor;
                    // The maximized position is the work area's offset from the monitor origin.
                    // Example: a 48-pixel taskbar on the left gives work.left - monitor.left = 48.
                    mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                    mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                    mmi.ptMaxSize.X = screen.WorkingArea.Width;
                    mmi.ptMaxSize.Y = screen.WorkingArea.Height;
                    IsLandscape = screen.WorkingArea.Height < screen.WorkingArea.Width;

                    if (IsLandscape)
                    {
                        // Example: DPI factor 1.5, a 1024x768 minimum and a 1920x1040 landscape
                        // work area give X = min(1920, 1536) = 1536 and Y = min(1040, 1152) =
                        // 1040. Portrait swaps the registry width and height.
                        mmi.ptMinTrackSize.X = (int)Math.Min(screen.WorkingArea.Width, setMinWidthFromRegistry * dpiX);
                        mmi.ptMinTrackSize.Y = (int)Math.Min(screen.WorkingArea.Height, setMinHeightFromRegistry * dpiY);
                    }
                    else
                    {
                        mmi.ptMinTrackSize.X = (int)Math.Min(screen.WorkingArea.Width, setMinHeightFromRegistry * dpiX);
                        mmi.ptMinTrackSize.Y = (int)Math.Min(screen.WorkingArea.Height, setMinWidthFromRegistry * dpiY);
                    }

                    if (currentPage != null)
                    {
                        currentPage.RotationChanged(IsLandscape);
                    }
                }
                // fDeleteOld is true because lParam already holds the structure that was read from
                // it.
                Marshal.StructureToPtr(mmi, lParam, true);
                bRestoreGraphicsInitiated = false;
                return;
            }

            // Finds the enumerated monitor whose full bounds equal the chosen screen's bounds. It
            // stays -1 when none matches.
            int screenMonitorIndex = -1;
            for (int index = 0; index < monitors.Count; index++)
            {
                if (monitors[index].SameAs(screen))
                {
                    screenMonitorIndex = index;
                    break;
                }
            }

            int maxLeft = 0;
            int maxTop = 0;
            int maxWidth = 0;
            int maxHeight = 0;
            int workAreaWidth = 0;
            int workAreaHeight = 0;

            // The work area comes from the matched monitor while the origin offset comes from the
            // monitor nearest the window. If GetMonitorInfo fails for that monitor, maxLeft and
            // maxTop stay 0.
            if (-1 != screenMonitorIndex)
            {
                MonitorInfoRect rcWorkArea = monitors[screenMonitorIndex].work;
                if (monitor != IntPtr.Zero)
                {
                    if (GetMonitorInfo(monitor, ref monitorInfo))
                    {
                        maxLeft = rcWorkArea.left - monitorInfo.monitor.left;
                        maxTop = rcWorkArea.top - monitorInfo.monitor.top;
                    }
                }
                else
                {
                    // With no nearest-monitor handle, the work area's raw virtual-screen
                    // coordinates are used as the maximized position.
                    maxLeft = rcWorkArea.left;
                    maxTop = rcWorkArea.top;
                }
                maxWidth = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                maxHeight = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                workAreaWidth = maxWidth;
                workAreaHeight = maxHeight;
            }
            else if (monitor != IntPtr.Zero)
            {
                GetMonitorInfo(monitor, ref monitorInfo);
                MonitorInfoRect rcWorkArea = monitorInfo.work;
                MonitorInfoRect rcMonitorArea = monitorInfo.monitor;
                mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                maxWidth = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                maxHeight = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                workAreaWidth = maxWidth;
                workAreaHeight = maxHeight;
            }

            SetMinMaxSize(ref mmi, hwnd, maxLeft, maxTop, maxWidth, maxHeight, workAreaWidth, workAreaHeight);
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Writes the maximum position and size, then the minimum track size from the registry
        /// minimum scaled by a freshly read DPI (dpiX and dpiY are not updated). Example: a
        /// 1080x1880 portrait work area at scale 1.25 gives X = min(960, 1080) = 960 and Y =
        /// min(1280, 1880) = 1280.
        /// </summary>
        private void SetMinMaxSize(ref MINMAXINFO mmi, IntPtr hwnd, int maxLeft, int maxTop, int maxWidth, int maxHeight, int workAreaWidth, int workAreaHeight)
        {
            mmi.ptMaxPosition.X = maxLeft;
            mmi.ptMaxPosition.Y = maxTop;
            mmi.ptMaxSize.X = maxWidth;
            mmi.ptMaxSize.Y = maxHeight;

            double scaleX = 1.0;
            double scaleY = 1.0;
            Utils.GetDPI(ref scaleX, ref scaleY);
            double minWidth = setMinWidthFromRegistry * scaleX;
            double minHeight = setMinHeightFromRegistry * scaleY;

            // A square work area counts as portrait here, because the test is strict.
            bool workAreaIsLandscape = workAreaHeight < workAreaWidth;
            if (workAreaIsLandscape)
            {
                mmi.ptMinTrackSize.X = (int)Math.Min(minWidth, workAreaWidth);
                mmi.ptMinTrackSize.Y = (int)Math.Min(minHeight, workAreaHeight);
            }
            else
            {
                mmi.ptMinTrackSize.X = (int)Math.Min(minHeight, workAreaWidth);
                mmi.ptMinTrackSize.Y = (int)Math.Min(minWidth, workAreaHeight);
            }

            if (workAreaIsLandscape)
            {
                if (ActualWidth < setMinWidthFromRegistry || ActualHeight < setMinHeightFromRegistry)
                {
                    mmi.ptMaxSize.Y = workAreaHeight;
                    mmi.ptMaxSize.X = workAreaWidth;
                }
            }
            else if (ActualWidth < setMinHeightFromRegistry || ActualHeight < setMinWidthFromRegistry)
            {
                mmi.ptMaxSize.Y = workAreaHeight;
                mmi.ptMaxSize.X = workAreaWidth;
            }

            // Making the maximum track size equal the maximum size keeps manual resizing within
            // the work area as well as maximizing.
            mmi.ptMaxTrackSize.X = mmi.ptMaxSize.X;
            mmi.ptMaxTrackSize.Y = mmi.ptMaxSize.Y;
            RotateOrientation(mmi.ptMaxSize.Y < mmi.ptMaxSize.X);
        }

        /// <summary>
        /// Notifies the current page only when the orientation actually changes. With no page
        /// shown, IsLandscape is left unchanged.
        /// </summary>
        private void RotateOrientation(bool bIsLandscape)
        {
            if (currentPage != null && bIsLandscape != IsLandscape)
            {
                IsLandscape = bIsLandscape;
                currentPage.RotationChanged(bIsLandscape);
            }
        }

        /// <summary>
        /// Applies the saved placement; a saved minimized state is restored as normal and flags are
        /// cleared. On any exception, such as no saved data, the window is centred at the minimum
        /// size. Example: a 1366x728 work area with a 1024x768 minimum gives Left 171 and Top -20,
        /// clamped to 0.
        /// </summary>
        public void onWindowRestore()
        {
            try
            {
                GfxWindowProperties gwp = _windowPersistanceObject.GetWindowPlacement();
                WindowProperties wp = GetWPFrom(gwp);
                // SetWindowPlacement requires length to equal the marshalled structure size, so it
                // is set here whatever was stored.
                wp.length = Marshal.SizeOf(typeof(WindowProperties));
                wp.flags = 0;
                wp.showCmd = wp.showCmd == SwShowminimized ? SwShownormal : wp.showCmd;
                IntPtr hwnd = new WindowInteropHelper(this).Handle;
                SetWindowPlacement(hwnd, ref wp);
            }
            catch (Exception)
            {
                double minWidth = setMinWidthFromRegistry;
                double minHeight = setMinHeightFromRegistry;
                double workAreaWidth = SystemParameters.WorkArea.Width;
                double workAreaHeight = SystemParameters.WorkArea.Height;

                if (SystemParameters.WorkArea.Width > SystemParameters.WorkArea.Height)
                {
                    Left = (workAreaWidth - minWidth) / 2.0;
                    Top = (workAreaHeight - minHeight) / 2.0;
                    Width = minWidth;
                    Height = minHeight;
                }
                else
                {
                    // Portrait work area: the registry width and height are swapped, so the long
                    // side runs vertically.
                    Left = (workAreaWidth - minHeight) / 2.0;
                    Top = (workAreaHeight - minWidth) / 2.0;
                    Width = minHeight;
                    Height = minWidth;
                }

                if (Top < 0.0)
                {
                    Top = 0.0;
                }
                if (Left < 0.0)
                {
                    Left = 0.0;
                }
            }
        }

        /// <summary>
        /// Picks the stored landscape or portrait normal position to match the current screen's
        /// work area; a square area counts as landscape here. The unused orientation's position is
        /// copied into gfxWindowProperties so the next save keeps it.
        /// </summary>
        private WindowProperties GetWPFrom(GfxWindowProperties gwp)
        {
            System.Drawing.Rectangle workingArea = GetScreen().WorkingArea;
            IsLandscape = workingArea.Height <= workingArea.Width;

            WindowProperties wp = new WindowProperties
            {
                flags = gwp.flags,
                length = gwp.length,
                maxPosition = gwp.maxPosition,
                minPosition = gwp.minPosition,
                normalPosition = IsLandscape ? gwp.landscapePosition : gwp.portraitPosition,
                showCmd = gwp.showCmd
            };

            if (IsLandscape)
            {
                gfxWindowProperties.portraitPosition = gwp.portraitPosition;
            }
            else
            {
                gfxWindowProperties.landscapePosition = gwp.landscapePosition;
            }
            return wp;
        }

        /// <summary>
        /// Fills the shared gfxWindowProperties from the live placement. The normal position goes
        /// into the slot for the current IsLandscape value, and the other slot keeps what GetWPFrom
        /// put there.
        /// </summary>
        private GfxWindowProperties GetGWPFrom(WindowProperties wp)
        {
            gfxWindowProperties.flags = wp.flags;
            gfxWindowProperties.length = wp.length;
            gfxWindowProperties.maxPosition = wp.maxPosition;
            gfxWindowProperties.minPosition = wp.minPosition;
            gfxWindowProperties.showCmd = wp.showCmd;
            if (IsLandscape)
            {
                gfxWindowProperties.landscapePosition = wp.normalPosition;
            }
            else
            {
                gfxWindowProperties.portraitPosition = wp.normalPosition;
            }
            return gfxWindowProperties;
        }

        #endregion

        /// <summary>
        /// Compares currentPage with the page fields, so no page is created by the check. The home
        /// and gaming pages always report no unsaved settings.
        /// </summary>
        private bool IsCurrentPageHavingUnsavedSettings()
        {
            bool hasUnsavedSettings = false;
            if (currentPage == null)
            {
                return hasUnsavedSettings;
            }

            if (currentPage == displayMainPage)
            {
                hasUnsavedSettings = DisplayPage.PageHasUnsavedSettings();
            }
            else if (currentPage == mediaMainPage)
            {
                hasUnsavedSettings = MediaMainPage.PageHasUnsavedSettings();
            }
            else if (currentPage == threeDSettingsTab)
            {
                hasUnsavedSettings = ThreeDSettingsTab.PageHasUnsavedSettings();
            }
            else if (currentPage == powerSettingsTab)
            {
                hasUnsavedSettings = PowerSettingsTab.PageHasUnsavedSettings();
            }
            else if (currentPage == profilesMainPage)
            {
                hasUnsavedSettings = ProfilesMainPage.PageHasUnsavedSettings();
            }
            else if (currentPage == optionsMainPage)
            {
                hasUnsavedSettings = OptionsMainPage.PageHasUnsavedSettings();
            }
            return hasUnsavedSettings;
        }

        /// <summary>
        /// With unsaved settings, Yes discards them through OnCancel and No cancels the close.
        /// After that the placement is saved and the application shuts down.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (IsCurrentPageHavingUnsavedSettings())
            {
                string message = Utils.LoadResource("SettingsNotApplied") + Utils.LoadResource("ApplicationExit");
                string title = Settings.GetAppName();
                GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, title, GfxMessageBoxImage.Warning,
                    GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0,
                    string.Empty);
                if (GfxMessageBoxResult.Yes == result)
                {
                    OnCancel();
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Records the last video selection before the window goes away. The null check skips
            // this when the video page was never created.
            mediaMainPage?.UpdateLastVideoSelection();
            if (!e.Cancel)
            {
                WindowProperties wp;
                IntPtr hwnd = new WindowInteropHelper(this).Handle;
                GetWindowPlacement(hwnd, out wp);
                // Saves the live placement through GetGWPFrom, so the slot for the other
                // orientation keeps the position restored at launch.
                _windowPersistanceObject.SetWindowPlacement(GetGWPFrom(wp));
            }
            // base.OnClosing raises the Closing event, so the subscribed handler that unregisters
            // suspend notifications runs after the placement is saved.
            base.OnClosing(e);
            CloseApplication();
        }

        #region WindowEvents

        /// <summary>
        /// Adds a second message hook for the application's custom messages and configures both
        /// timers. It then shows the start page, notifies a window found by title, registers for
        /// suspend/resume notifications, and on 8.1 and later restores the placement again.
        /// </summary>
        private void GCPAMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            myP = this;
            mainUIBackGround.ImageSource = GfxImages.GetImageSource("Application_Page_Background");
            Title = Utils.CUIWindowName();
            HwndSource source = PresentationSource.FromVisual((Visual)sender) as HwndSource;
            source.AddHook(WndProc);
            // TimeSpan(long) counts 100-nanosecond ticks. 30 * 100000 is 3,000,000 ticks, or 0.3
            // seconds; 90 * 100000 is 0.9 seconds.
            RefreshTimer.Interval = new System.TimeSpan(30 * 100000);
            RefreshTimer.Tick += OnElapsed_RefreshTimer;

            RefreshTimer1.Interval = new System.TimeSpan(90 * 100000);
            RefreshTimer1.Tick += OnElapsed_RefreshTimer1;



            SetCurrentPageBasedOnStartPage();
            // Reset _mStartPage
            _mStartPage = StartPage.MainWindowPageNone;

            // Looks up a top-level window by its exact title. If one is found, message 0x807C is
            // posted to it; otherwise nothing is sent.
            IntPtr handle = FindWindowW(null, "The Event Manager Dashboard");
            if (IntPtr.Zero != handle)
            {
                PostMessageW((int)handle, 0x807C, 0, 0);
            }

            if (Utils.IsWin8OrAbove())
            {
                powerhandle = RegisterSuspendResumeNotification(Utils.CuiMainWindowHandle(), (int)0);
            }

            var prefMsgID = RegisterWindowMessageW("GFXUI_PREFERENCE_PAGE");
            MetroIntelGenericUIFramework.Common.Utils.setApp_Title(Utils.CUIWindowName());
            if (Utils.IsWin8_1orAbove())
            {
                UpdateLayoutTransform();
                onWindowRestore();
            }
        }


        /// <summary>
        /// One-shot: the timer is stopped first. The preview restarts only if the video page is the
        /// current page when the timer fires.
        /// </summary>
        private void OnElapsed_RefreshTimer1(object sender, System.EventArgs e)
        {
            RefreshTimer1.Stop();
            try
            {
                if (currentPage != null && currentPage == mediaMainPage)
                {
                    mediaMainPage.RestartPreview();
                }                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles messages that other processes send to this window. Each case acts only on the
        /// page it concerns, and zero is always returned.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // Resets the data and profile caches and schedules a delayed refresh through
                // RefreshTimer. It then reloads the options page if shown, and resets 3D adaptive
                // settings if that tab was ever created.
                case WM_DISPLAYCHANGE:
                case (int)WM_REFRESH_UI:
                    {
                        Utils.SetDataCache();
                        GfxUI.DataHandler.Profiles.ClearProfileCache();
                        ProcessDisplayChange();                        
                        if (currentPage != null && currentPage == optionsMainPage)
                        {
                            optionsMainPage.Reload();
                        }
                        if (currentPage != null && (threeDSettingsTab != null))
                        {
                            threeDSettingsTab.ResetAdaptiveSettings();
                        }
                    }
                    break;
                // wParam selects the action (1 import, 2 multiple displays, 5 gaming) and lParam
                // points to the COPYDATASTRUCT. Packaged builds ignore this message.
                case WM_COPYDATA:
                    {
                        if (!Settings.IsCentennialApp())
                        {
                            HandleImportFromOtherApp(wParam.ToInt32(), lParam);
                        }
                    }
                    break;
              

                // Replaces the gaming page with a new instance. If it was showing, it is shown
                // again through SetGamesPageAsMainPage, which can raise the legal prompt again.
                case (int)WM_REFRESH_UI_GAMING:
                    {
                        if (currentPage != null && currentPage == _gamingMainPage)
                        {
                            _gamingMainPage = new Gaming_MainPage();
                            SetGamesPageAsMainPage();
                        }
                        else
                        {
                            _gamingMainPage = new Gaming_MainPage();
                        }
                    }
                    break;

                // On resume from sleep, the flag is passed to the display reinitialisation. The
                // refresh fires after 0.3 seconds and the preview restart after 0.9 seconds.
                case WM_POWERBROADCAST:
                    {
                        if (wParam == (IntPtr)PBT_APMRESUMESUSPEND)
                        {
                            IsResumedFromS4orS3 = true;
                            ProcessDisplayChange();
                            RefreshTimer1.Start();
                        }
                    }
                    break;

                case (int)WM_PREFERENCESPAGE_CUSTOM_MSG:
                    {
                        OptionsMainPage opt = currentPage as OptionsMainPage;
                        if (opt != null)
                        {
                            optionsMainPage.UpdatePreferences();
                        }
                    }
                    break;
                case (int)WM_HOTKEY_ENABLE_DISABLE_FROM_TRAY:
                    {
                        OptionsMainPage opt = currentPage as OptionsMainPage;
                        if (opt != null)
                        {
                            optionsMainPage.UpdateHotkeysValueFromDTCMTray();
                        }
                    }
                    break;
                case (int)SETTINGS_APPLIED_EXTERNALLY:
                    {
                        // lParam carries the bitmask of settings that were changed elsewhere.
                        OnProfileChangeNotificationFromOtherApp((int)lParam);
                    }
                    break;
                case (int)WM_RESTORE_GRAPHICS_NOTIFICATION:
                    {
                        Utils.SetDataCache();

                        // To restore the window state of the window to previous state after restoring graphic settings
                        bRestoreGraphicsInitiated = true;

                        if (currentPage == displayMainPage)
                            DisplayPage.Reload(0);
                        else if (currentPage == profilesMainPage)
                            ProfilesMainPage.Reload();
                        else if (currentPage == optionsMainPage)
                            optionsMainPage.Reload();
                    }
                    break;

                // Forwards wParam and lParam to the options page's hotkey registration handling,
                // but only while that page is shown.
                case 1067:
                    {
                        OptionsMainPage opt = currentPage as OptionsMainPage;
                        if (opt != null)
                        {
                            optionsMainPage.UpdateHotKeyRegistrationHandling(wParam, lParam);
                        }
                    }
                    break;
                case (int)SCAN_3D_APPLICATION_COMPLETE:
                    {
                        // This local variable hides the field of the same name and is non-null
                        // only when the 3D tab is the current page.
                        ThreeDSettingsTab threeDSettingsTab = currentPage as ThreeDSettingsTab;
                        if (threeDSettingsTab != null)
                        {
                            threeDSettingsTab.StartListingGames();
                        }
                    }
                    break;
                default: break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Message type 1 imports a profile, 2 opens the multiple-displays view, and 5 opens the
        /// gaming page. Any other type is ignored.
        /// </summary>
        private void HandleImportFromOtherApp(int msgType, IntPtr lParam)
        {
            if (1 == msgType)
            {
                // Answering No keeps the unsaved changes and drops the import request.
                if (this.IsCurrentPageHavingUnsavedSettings())
                {
                    string Message = Utils.LoadResource("UnsavedChangesWhileImport");
                    string title = Settings.GetAppName();
                    GfxMessageBoxResult result = GfxMessageBoxResult.Yes;
                    result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Message, title, GfxMessageBoxImage.Warning,
                        GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0,
                        string.Empty);
                    if (GfxMessageBoxResult.Yes == result)
                    {
                        OnCancel();
                    }
                    else
                    {
                        return;
                    }
                }

                try
                {
                    string importFile = string.Empty;
                    Utils.COPYDATASTRUCT pMessage = (Utils.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(Utils.COPYDATASTRUCT));
                    // The payload must be exactly the marshalled size of MessageStruct; anything
                    // else is ignored. The file name is copied into _importFile before deferring,
                    // because WM_COPYDATA data is only valid while the message is processed.
                    if (pMessage.sizeInBytes == Marshal.SizeOf(typeof(Utils.MessageStruct)))
                    {
                        Utils.MessageStruct stCUI_USER_MESSAGE = (Utils.MessageStruct)Marshal.PtrToStructure(pMessage.pData, typeof(Utils.MessageStruct));

                        _importFile = stCUI_USER_MESSAGE.Message;
                        SetProfilePageAsMainPage();
                        // ContextIdle lets the page switch render before ImportProfile runs.
                        // ImportProfile then switches to the profile view again, imports and
                        // clears the path.
                        Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(ImportProfile));
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (2 == msgType)
            {
                // Unlike type 1, this discards unsaved settings without asking. It then closes
                // owned windows and posts a WM_KEYDOWN of VK_ESCAPE (0x0100, 0x1B) to standard
                // dialogs (class #32770) titled Open or Save As.
                if (IsCurrentPageHavingUnsavedSettings())
                {
                    OnCancel();
                }

                // Close all child windows in CUI
                foreach (System.Windows.Window window in Application.Current.Windows)
                {
                    if (window.Owner != null)
                    {
                        window.Close();
                    }
                }

                // Close open dialog box in CUI
                IntPtr openCustomResDialog = FindWindowW("#32770", "Open");
                if (openCustomResDialog != IntPtr.Zero)
                {
                    bool result = PostMessageW(openCustomResDialog.ToInt32(),
                                                0x0100,
                                                 0x1B,
                                                  0);
                }

                // Close save as dialog box in CUI
                IntPtr SaveAsCustomResDialog = FindWindowW("#32770", "Save As");
                if (SaveAsCustomResDialog != IntPtr.Zero)
                {
                    bool result = PostMessageW(SaveAsCustomResDialog.ToInt32(), 0x0100, 0x1B,0);
                }



                try
                {
                    SetMultipleDisplayFlag();
                    // Minor version below 2 defers the page switch to ContextIdle; otherwise it
                    // happens now. SelectMultipleDisplay is queued after it at the same priority,
                    // so it runs once the display page is in place.
                    if ((int)Environment.OSVersion.Version.Minor < 2) //windows 7 or windows 8
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SetDisplayAsMainPage));
                    }
                    else
                    {
                        SetDisplayAsMainPage();
                    }
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SelectMultipleDisplay));

                    Utils.BringCUIMainWindowFront();
                }
                catch (Exception)
                {
                }
            }
            else if (5 == msgType)
            {
                // Same preparation as type 2 but without closing dialogs. The gaming page switch
                // is deferred to ContextIdle.
                if (IsCurrentPageHavingUnsavedSettings())
                {
                    OnCancel();
                }

                // Close all child windows in CUI
                foreach (System.Windows.Window window in Application.Current.Windows)
                {
                    if (window.Owner != null)
                    {
                        window.Close();
                    }
                }

                try
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SetGamesPageAsMainPage));
                    Utils.BringCUIMainWindowFront();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Selects the display-devices entry by its localized name and clears the multiple-display
        /// flag. It shows a popup when the combined message resource is non-empty, then clears
        /// keyboard focus and focuses the main window.
        /// </summary>
        private void SelectMultipleDisplay()
        {
            try
            {
                string display = Utils.LoadResource("MainWindowDisplayDevices");
                if (!string.IsNullOrEmpty(display))
                {
                    DisplayPage.displayMenuList.Select(display);
                    ResetMultipleDisplayFlag();

                    string msg = Utils.LoadResource("DellPopupMessage1") + Utils.LoadResource("DellPopupMessage2");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        string title = Settings.GetAppName();
                        GfxMessageBoxResult result = GfxMessageBoxResult.Yes;
                        result = GfxMessageBoxControl.ShowDialogMe(Application.Current.MainWindow, WindowStartupLocation.CenterOwner, msg, title, GfxMessageBoxImage.None,
                            GfxMessageBoxButton.OK, new List<string>() { Utils.LoadResource("OK") }, false, 0,
                            string.Empty);
                    }

                    System.Windows.Input.FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    Application.Current.MainWindow.Focus();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deferred step of a type 1 import. It reads and clears _importFile, reloads the profile
        /// tab, and resets the flag set by SetProfilePageAsMainPage.
        /// </summary>
        private void ImportProfile()
        {

            try
            {
                SetProfilePageAsMainPage();
                ImportProfile(_importFile);
                _importFile = string.Empty;
                OptionsMainPage.ProfileTabReload();
                OptionsMainPage.mProfilePageAsMainPage = false;
            }
            catch (Exception)
            {
            }
        }

        private void OnDisplayChangedEvent()
        {
        }

        /// <summary>
        /// A null or empty name is ignored, and any exception from the import is swallowed.
        /// </summary>
        public void ImportProfile(string fileName)
        {
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    ProfilesMainPage.HandleImportProfile(fileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Debounced display-change handler. It resets the minimum size, repaints, reinitialises
        /// the displays with the resume flag, and reloads the profiles page if it is current. The
        /// re-entry flag is cleared on both the normal and the exception path.
        /// </summary>
        public void OnElapsed_RefreshTimer(object sender, System.EventArgs eArgs)
        {
            RefreshTimer.Stop();
            try
            {
                MinHeight = MinWidth = 0; // reset min window size
                IntPtr handle = FindWindowW(null, Utils.CUIWindowName());

                Win32API.InvalidateRect(handle, IntPtr.Zero, false);
                // If an earlier refresh is still running, this tick does nothing and the timer is
                // not restarted. The change is then handled only when something starts the timer
                // again.
                if (IsDCInProcess)
                {
                    return;
                }

                IsDCInProcess = true;
                Utils.PopulateDeviceSerialList();
                this.ReInitDisplayDevices(IsResumedFromS4orS3);
                IsResumedFromS4orS3 = false;
                if (currentPage == profilesMainPage)
                {
                    ProfilesMainPage.Reload();
                }

                WindowProperties wp;
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                GetWindowPlacement(hwnd, out wp);
                // Cycling a maximized window through minimized back to maximized makes Windows
                // maximize it again. That sends WM_GETMINMAXINFO, so the hook recomputes the
                // bounds for the new monitor layout.
                if (3 == wp.showCmd)
                {
                    //Minimize/Maximize only if CUI is in maximize/minimize state
                    wp.showCmd = 2;//SW_SHOWMINIMIZED
                    SetWindowPlacement(hwnd, ref wp);
                    wp.showCmd = 3;//SW_SHOWMAXIMIZED
                    SetWindowPlacement(hwnd, ref wp);
                }

                IsDCInProcess = false;
            }
            catch (System.Exception)
            {
                IsDCInProcess = false;
            }
        }

        /// <summary>
        /// Only starts the timer. The real work happens in OnElapsed_RefreshTimer, and the timer
        /// stops itself on each tick.
        /// </summary>
        public void ProcessDisplayChange()
        {
            try
            {
                RefreshTimer.Start();
            }
            catch (System.Exception)
            {
                IsDCInProcess = false;
            }
        }

        /// <summary>
        /// Shows the wait cursor while the display page reinitialises. The Apply/Cancel/Save
        /// buttons are disabled unless the wireless display tab exists and has changed values.
        /// System info is refreshed when the options page is shown.
        /// </summary>
        private void ReInitDisplayDevices(bool IsResumedFromS4orS3 = false)
        {

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            if (displayMainPage != null)
            {
                displayMainPage.InitialiseDisplay(IsResumedFromS4orS3);
                if (null == Utils.DisplayMainPageInstance().WirelessDisplaySettingsTab ||
                    (null != Utils.DisplayMainPageInstance().WirelessDisplaySettingsTab &&
                    !WirelessDisplay.bIsValueChanged))
                {
                    displayMainPage.UpdateApplyCancelSaveButtons(false);
                }
                displayMainPage.UpdateHeaderMenuforWD();
            }
            if (currentPage is OptionsMainPage)
            {
                OptionsMainPage.m_InformationTab.InitSystemInfo();
            }
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Runs the cancel routine of the current page only. On the options page it cancels hotkey
        /// edits and, if the profiles tab is visible, profile edits.
        /// </summary>
        private void OnCancel()
        {
            // In hybrid mode on the display page, cancel does nothing.
            if ((displayMainPage != null)
                && (currentPage == displayMainPage)
                && Utils.IsHybridMode(Utils.DisplayMainPageInstance()._selectedConfig.systemTopology.dwOpMode))
                return;

            if (displayMainPage != null && currentPage == displayMainPage)
            {
                DisplayPage.OnCancelClicked();
            }
            if (mediaMainPage != null && currentPage == mediaMainPage)
            {
                MediaMainPage.OnCancel();
            }
            if (threeDSettingsTab != null && currentPage == threeDSettingsTab)
            {
                threeDSettingsTab.OnCancel();
            }            
            if (optionsMainPage != null && currentPage == optionsMainPage)
            {
                optionsMainPage.HotkeyManagerTab.OnHotKeysCancel(true);
                if (optionsMainPage.ProfilesTab.IsVisible)
                {
                    optionsMainPage.ProfilesTab.HandleCancelProfile();
                }
            }
            if (profilesMainPage != null && currentPage == profilesMainPage)
            {
                profilesMainPage.HandleCancelProfile();
            }
        }

        /// <summary>
        /// Static flag, set before switching to the display page for a type 2 request and cleared
        /// by SelectMultipleDisplay once the entry is selected.
        /// </summary>
        public void SetMultipleDisplayFlag()
        {
            bMultipledisplayonly = true;
        }

        public void ResetMultipleDisplayFlag()
        {
            bMultipledisplayonly = false;
        }

        /// <summary>
        /// Subscribed to Closing, not Closed. It releases the registration made in the Loaded
        /// handler on the same OS versions.
        /// </summary>
        private void GCPAMainWin_Closed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Utils.IsWin8OrAbove())
            {
                UnregisterSuspendResumeNotification(powerhandle);
            }
        }
        #endregion

        public void EnableRestoreDefaultButton(bool bEnable)
        {
            if (mediaMainPage != null)
            {
                MediaMainPage.EnableRestoreDefaultButton(bEnable);
            }
        }

        /// <summary>
        /// The tile's Tag is an index into HomePage.TileTitles. The title at that index is compared
        /// with each localized page name in turn. No match does nothing; a non-integer tag or an
        /// out-of-range index throws and is swallowed.
        /// </summary>
        public void TileClicked(Object sender, RoutedEventArgs e)
        {
            IntelTile g = e.OriginalSource as IntelTile;
            try
            {
                if (g != null)
                {
                    _selectedTag = (int)g.Tag;

                    if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowDisplay"))
                        SetDisplayAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowVideo"))
                        SetVideoPageAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowGaming"))
                        SetGamesPageAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowThreeD"))
                        SetThreeDPageAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowPower"))
                        SetPowerPageAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowOptionsAndSupport"))
                        SetOptionsPageAsMainPage();
                    else if (homePage.TileTitles[Convert.ToInt32(_selectedTag)] == Utils.LoadResource("MainWindowProfiles"))
                        SetProfilePageAsMainPage();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the requested start page to its switch method. The multiple-displays start page
        /// reuses the type 2 handler, so it also discards unsaved settings and closes child
        /// windows.
        /// </summary>
        private void SetCurrentPageBasedOnStartPage()
        {
            switch (_mStartPage)
            {
                case StartPage.MainWindowHomePage:
                    SetHomePageAsMainPage();
                    break;
                case StartPage.MainWindowDisplayPage:
                    SetDisplayAsMainPage();
                    break;
                case StartPage.MainWindowVideoPage:
                    SetVideoPageAsMainPage();
                    break;
                case StartPage.MainWindowThreeDPage:
                    SetThreeDPageAsMainPage();
                    break;
                case StartPage.MainWindowGamingPage:
                    SetGamesPageAsMainPage();
                    break;
                case StartPage.MainWindowPowerPage:
                    SetPowerPageAsMainPage();
                    break;
                case StartPage.MainWindowOptionsPage:
                    SetOptionsPageAsMainPage();
                    break;
                case StartPage.MainWindowProfilesPage:
                    SetProfilePageAsMainPage();
                    break;
                case StartPage.MainWindowMultipleDisplaysPage:
                    HandleImportFromOtherApp(2, (IntPtr)hotkeyPanelPost);
                    break;
                default:
                    SetHomePageAsMainPage();
                    break;
            }
            return;
        }
        /// <summary>
        /// Allows user to switch to profiles tab by selecting profiles tile.
        /// </summary>
        private void SetProfilePageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(OptionsMainPage);
            currentPage = OptionsMainPage;
            OptionsMainPage.OptinsMenuSelectionChanged(OptionsMainPage.menuoptions.IndexOf(Utils.LoadResource("MainWindowProfiles")));
            OptionsMainPage.mProfilePageAsMainPage = true;
        }

        private void SetOptionsPageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(OptionsMainPage);
            // The property call on the previous line has already created the page, so the field is
            // non-null here.
            currentPage = optionsMainPage;
        }

        private void SetPowerPageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(PowerSettingsTab);
            currentPage = PowerSettingsTab;
        }

        private void SetThreeDPageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(ThreeDSettingsTab);
            currentPage = ThreeDSettingsTab;
        }

        /// <summary>
        /// Returns true only when the user declines the legal text, and the caller then aborts the
        /// switch. Accepting writes "1" to Settings.txt. When the file is absent, firstTimeVar
        /// keeps the value from an earlier read.
        /// </summary>
        bool LaunchFirstTimePopup(string folder)
        {
            string message = Utils.LoadResource("LegalText1") + Utils.LoadResource("LegalText2") + Utils.LoadResource("LegalText3") + Utils.LoadResource("ApplyButtonConfirmationMessageCollage3");
            string filepath = folder + @"\Settings.txt";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (Directory.Exists(folder))
            {
                if (File.Exists(filepath))
                {
                    using (StreamReader sr = new StreamReader(filepath, Encoding.GetEncoding("iso-8859-1"))) 
                    {
                        // An empty file or a first line that is not a number reads as 0, so the
                        // legal text is shown again.
                        Int32.TryParse(sr.ReadLine(), out firstTimeVar);
                        sr.Close();
                    }
                }
            }
            if (1 != firstTimeVar)
            {
                GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Utils.ReplaceSpecialSymbols(message), Settings.GetAppName(), GfxMessageBoxImage.Question,
                        GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0,
                           string.Empty);

                if (result == GfxMessageBoxResult.Yes)
                {
                    File.WriteAllText(System.IO.Path.Combine(folder, "Settings.txt"), "1");
                    return false;
                }

                else
                {
                    return true;
                }
            }
            return false;
        }

        private void SetGamesPageAsMainPage()
        {
            // The acceptance file lives in a folder under the user's local application data; it is
            // created if missing.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Intel\GamesSetting";
            if (LaunchFirstTimePopup(folder))
                return;
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(GamingMainPage);
            currentPage = GamingMainPage;
        }

        private void SetVideoPageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(MediaMainPage);
            currentPage = MediaMainPage;
        }

        private void SetDisplayAsMainPage()
        {
            ContentGrid.Children.Clear();

            // Resets the display chooser to its first entry on every switch to the display page,
            // discarding the previous selection.
            DisplayPage.DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex = 0;

            ContentGrid.Children.Add(DisplayPage);
            currentPage = DisplayPage;
        }

        private void SetHomePageAsMainPage()
        {
            ContentGrid.Children.Clear();
            ContentGrid.Children.Add(HomePage);
            currentPage = HomePage;
        }

        #region Property

        /// <summary>
        /// Each page property creates its page on first access and caches it in the backing field.
        /// Code that compares currentPage with those fields does not create pages.
        /// </summary>
        public DisplayMainPage DisplayPage
        {
            get { return displayMainPage ?? (displayMainPage = new DisplayMainPage()); }
        }

        public MediaMainPage MediaMainPage
        {
            get { return mediaMainPage ?? (mediaMainPage = new MediaMainPage()); }
        }

        public OptionsMainPage OptionsMainPage
        {
            get { return optionsMainPage ?? (optionsMainPage = new OptionsMainPage()); }
        }

        public Gaming_MainPage GamingMainPage
        {
            get { return _gamingMainPage ?? (_gamingMainPage = new Gaming_MainPage()); }

        }

        public ThreeDSettingsTab ThreeDSettingsTab
        {
            get { return threeDSettingsTab ?? (threeDSettingsTab = new ThreeDSettingsTab()); }
        }

        public PowerSettingsTab PowerSettingsTab
        {
          get { return powerSettingsTab ?? (powerSettingsTab = new PowerSettingsTab()); }
        }

        public ProfilesMainPage ProfilesMainPage
        {
            // The profiles page is the options page's profiles tab, so its first access also
            // creates the options page.
            get { return profilesMainPage ?? (profilesMainPage = OptionsMainPage.ProfilesTab); }
        }

        public HomePage HomePage
        {
            get { return homePage ?? (homePage = new HomePage()); }
        }

        /// <summary>
        /// Shared orientation state. GetWPFrom and the restore-graphics branch overwrite it
        /// directly; RotateOrientation changes it only when a page is shown and notifies that page.
        /// </summary>
        public static bool IsLandscape = true;
        public static bool bMultipledisplayonly = false;
        #endregion

        #region Event

        private void MainPageClick(object sender, RoutedEventArgs e)
        {
            // The current page can veto the return to the home page by returning false from
            // HomePageClicked.
            if ((currentPage != null) && (currentPage.HomePageClicked()))
            {
                SetHomePageAsMainPage();
            }
        }

        #endregion

        #region MainWindow Public Methods
        public void Cancel()
        {
            // bApplyInProgress is set before the cancel runs and is not reset anywhere in this
            // class.
            this.bApplyInProgress = true;
            OnCancel();

        }
        #endregion


        /// <summary>
        /// Reloads the current page after settings were applied by another process. The display
        /// page reloads only for a non-zero bitmask, with the static externally-applied flag set
        /// only for the duration of that reload.
        /// </summary>
        private void OnProfileChangeNotificationFromOtherApp(int settingsBitMask = 0)
        {
            if (currentPage == displayMainPage)
            {
                if (settingsBitMask != 0)
                {
                    DisplayMainPage.settingsAppliedExternally = true;
                    DisplayPage.Reload(settingsBitMask);
                    DisplayMainPage.settingsAppliedExternally = false;
                }
            }
            else if (currentPage == mediaMainPage)
            {
                MediaMainPage.Reload();
            }
            else if (currentPage == powerSettingsTab)
            {
                PowerSettingsTab.Reload();
            }
            else if (currentPage == profilesMainPage)
            {
                ProfilesMainPage.Reload();
            }
            else if (currentPage == optionsMainPage)
            {
                optionsMainPage.Reload();
            }
        }


        /// <summary>
        /// On 8.1 and later, returning to the normal state reads the placement and writes the same
        /// values back. Maximizing only calls the layout update.
        /// </summary>
        private void GCPAMainWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
            {
                WindowProperties wp;
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;

                GetWindowPlacement(hwnd, out wp);

                UpdateLayoutTransform();
                SetWindowPlacement(hwnd, ref wp);
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                UpdateLayoutTransform();
            }
        }
    }
}
