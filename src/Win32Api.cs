using System;
using System.Runtime.InteropServices;

namespace GfxUI
{
    /// <summary>
    /// Thin P/Invoke wrapper over the user32 function of the same name.
    /// </summary>
    class Win32Api
    {
        /// <summary>
        /// Invalidates a window area so that it is redrawn
        /// </summary>
        /// <returns> true or false </returns>
        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);
    }
}
