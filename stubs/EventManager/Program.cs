// Stand-in for the graphics driver's event manager dashboard: a hidden window that answers the Gaming page's rescan request.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EventManager
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The window is never shown; the Gaming page still finds it by its title.
            DashboardWindow window = new DashboardWindow();
            Application.Run();
            GC.KeepAlive(window);
        }
    }

    // A top-level, never-shown window titled "The Event Manager Dashboard" (the title
    // Gaming_MainPage.LaunchRescan looks for).
    internal sealed class DashboardWindow : NativeWindow
    {
        // The rescan request the Gaming page posts here.
        private const int WM_RESCAN_GAMES = 1073;

        // Posted to the program's main window when a rescan is done; it rebuilds the Gaming page.
        private const int WM_REFRESH_UI_GAMING = 6032;

        // The program's process name (its AssemblyName).
        private const string ProgramProcessName = "GfxUI";

        [DllImport("user32.dll")]
        private static extern bool PostMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        public DashboardWindow()
        {
            CreateParams createParams = new CreateParams();
            createParams.Caption = "The Event Manager Dashboard";
            CreateHandle(createParams);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_RESCAN_GAMES)
            {
                // Rescan done: tell the running program's main window, if there is one.
                foreach (Process program in Process.GetProcessesByName(ProgramProcessName))
                {
                    IntPtr mainWindow = program.MainWindowHandle;
                    if (mainWindow != IntPtr.Zero)
                    {
                        PostMessageW(mainWindow, WM_REFRESH_UI_GAMING, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                return;
            }
            base.WndProc(ref m);
        }
    }
}
