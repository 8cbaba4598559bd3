using System.Runtime.InteropServices;
using static GfxUI.HelperClasses.Win32API.NativeMethods;

namespace GfxUI.HelperClasses
{
    /// <summary>
    /// Stored main window placement: WINDOWPLACEMENT values with one normal position for each
    /// screen orientation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GfxWindowProperties
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT landscapePosition;
        public RECT portraitPosition;
    }
}
