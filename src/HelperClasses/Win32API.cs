/*
 * Declares the Win32 entry points, structures and message constants that the user interface calls
 * through platform invoke. The calls cover window messaging, focus, per-monitor DPI, display
 * device and mode enumeration, named events, suspend and power-setting notifications, package
 * identity and reading a device's driver registry key. Several imports are private and wrapped by
 * public methods that take an int window handle and widen it to IntPtr. The structures use
 * sequential layout, and those with inline strings use Unicode, so their size and field offsets
 * match the wide-character forms of the native structures.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GfxUI.HelperClasses
{
    /// <summary>
    /// Win32 functions, structures and constants used by the application.
    /// </summary>
    public class Win32API
    {
        /// <summary>
        /// Passing IntPtr.Zero as lpRect invalidates the whole client area; bErase asks for the
        /// background to be erased when the window is next painted.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("kernel32.dll")]
        public static extern short GetSystemDefaultLangID();

        /// <summary>
        /// uSize counts characters, not bytes. The return value is the number of characters copied,
        /// or the required size when the buffer is too small, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetSystemDirectoryW")]
        public static extern uint GetSystemDirectory(StringBuilder lpBuffer, int uSize);

        /// <summary>
        /// The caller must set cb to Marshal.SizeOf(DISPLAY_DEVICE) before the call. A null
        /// lpDevice enumerates adapters and an adapter's name enumerates its monitors; iDevNum
        /// counts up from 0 until the call returns false.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplayDevicesW")]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// The caller must set dmSize before the call. iModeNum -1 reads the current mode, -2 the
        /// mode stored in the registry, and 0 upwards enumerates the supported modes.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplaySettingsW")]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// Each ByValTStr field is a fixed inline array of wide characters, so the struct is 4 + 64
        /// + 256 + 4 + 256 + 256 = 840 bytes, which is the size cb must hold.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        /// <summary>
        /// Display form of DEVMODEW; the fields are listed in full so that dmSize is the size the
        /// system expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            /// <summary>
            /// Set this to Marshal.SizeOf(DEVMODE) before calling EnumDisplaySettings. With this
            /// layout that is 64 for the name, 8 for the four shorts, 4 for dmFields, 16 for the
            /// position and orientation fields, 10 for five shorts, 64 for the form name, 2 for
            /// dmLogPixels and 48 for twelve ints: 220 bytes.
            /// </summary>
            public short dmSize;
            public short dmDriverExtra;
            /// <summary>
            /// Bit mask telling which of the following fields the system filled in or the caller
            /// wants used.
            /// </summary>
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            /// <summary>
            /// 0 to 3 stand for rotations of 0, 90, 180 and 270 degrees.
            /// </summary>
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        public enum ErrorCodes
        {
            /// <summary>
            /// Returned by GetCurrentPackageFamilyName when the process has no package identity.
            /// </summary>
            APPMODEL_ERROR_NO_PACKAGE = 15700
        }

        public static class NativeMethods
        {
            public const int WM_COPYDATA = 0x004A;
            /// <summary>
            /// Sent to top-level windows after the display resolution changes.
            /// </summary>
            public const int WM_DISPLAYCHANGE = 0x007E;

            /// <summary>
            /// Limits SetupDiGetClassDevs to devices that are present in the system.
            /// </summary>
            public const uint DIGCF_PRESENT = 0x00000002;
            public const int DICS_FLAG_GLOBAL = 0x00000001;
            /// <summary>
            /// With DICS_FLAG_GLOBAL and KEY_READ, SetupDiOpenDevRegKey opens the driver's software
            /// key for reading rather than the hardware key.
            /// </summary>
            public const int DIREG_DRV = 0x00000002;
            public const int KEY_READ = 0x00020019;
            /// <summary>
            /// Value that SetupDiGetClassDevs and SetupDiOpenDevRegKey return on failure, so
            /// results must be compared with this as well as with zero.
            /// </summary>
            public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

            /// <summary>
            /// Device setup class of the driver's software component. Its value is not known from
            /// the program; this placeholder matches no device, so no driver key is found.
            /// </summary>
            public static readonly Guid CUISWCGUID = Guid.Empty;

            public enum MONITOR_DPI_TYPE
            {
                MDT_EFFECTIVE_DPI = 0
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct POINT
            {
                public int X;
                public int Y;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
            }

            /// <summary>
            /// Layout received with WM_GETMINMAXINFO; changing ptMinTrackSize or ptMaxTrackSize
            /// limits how far the user can resize the window.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct MINMAXINFO
            {
                public POINT ptReserved;
                public POINT ptMaxSize;
                public POINT ptMaxPosition;
                public POINT ptMinTrackSize;
                public POINT ptMaxTrackSize;
            }

            /// <summary>
            /// WINDOWPLACEMENT layout.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct WindowProperties
            {
                /// <summary>
                /// Must hold the struct size before the call: 3 ints, 2 POINTs and a RECT come to
                /// 44 bytes.
                /// </summary>
                public int length;
                public int flags;
                public int showCmd;
                public POINT minPosition;
                public POINT maxPosition;
                public RECT normalPosition;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct SP_DEVINFO_DATA
            {
                /// <summary>
                /// Must be set to Marshal.SizeOf(SP_DEVINFO_DATA) before SetupDiEnumDeviceInfo: 32
                /// in a 64-bit process and 28 in a 32-bit one, because of the IntPtr and its
                /// alignment.
                /// </summary>
                public uint cbSize;
                public Guid ClassGuid;
                public uint DevInst;
                public IntPtr Reserved;
            }

            /// <summary>
            /// Either argument may be null to match any class or any title; the result is
            /// IntPtr.Zero when no window matches.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr FindWindowW(string lpClassName, string lpWindowName);

            [DllImport("user32.dll", EntryPoint = "PostMessageW")]
            private static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// Queues the message and returns at once without waiting for it to be handled; the int
            /// arguments are widened to pointer size.
            /// </summary>
            public static bool PostMessageW(int hWnd, int Msg, int wParam, int lParam)
            {
                return PostMessage(new IntPtr(hWnd), Msg, new IntPtr(wParam), new IntPtr(lParam));
            }

            [DllImport("user32.dll")]
            public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

            [DllImport("user32.dll")]
            private static extern bool IsIconic(IntPtr hWnd);

            public static bool IsMinimized(int hWnd)
            {
                return IsIconic(new IntPtr(hWnd));
            }

            [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
            private static extern bool SetForegroundWindowNative(IntPtr hWnd);

            /// <summary>
            /// The system can refuse to move focus to another process's window, in which case this
            /// returns false.
            /// </summary>
            public static bool SetForegroundWindow(int hWnd)
            {
                return SetForegroundWindowNative(new IntPtr(hWnd));
            }

            [DllImport("user32.dll")]
            public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

            /// <summary>
            /// Returns an HRESULT where 0 means success. Effective DPI is 96 at 100% scaling, so
            /// 144 means 150%.
            /// </summary>
            [DllImport("shcore.dll")]
            public static extern int GetDpiForMonitor(IntPtr hmonitor, MONITOR_DPI_TYPE dpiType, out uint dpiX, out uint dpiY);

            [DllImport("user32.dll")]
            public static extern uint GetDpiForSystem();

            /// <summary>
            /// Returns IntPtr.Zero on failure. The access asked for must allow changing the event's
            /// state for SetEvent to succeed on the handle.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "OpenEventW")]
            public static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

            [DllImport("kernel32.dll")]
            public static extern bool SetEvent(IntPtr hEvent);

            /// <summary>
            /// The returned handle must be passed to UnregisterSuspendResumeNotification when the
            /// window no longer needs suspend and resume messages.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern IntPtr RegisterSuspendResumeNotification(IntPtr hRecipient, int Flags);

            [DllImport("user32.dll")]
            public static extern bool UnregisterSuspendResumeNotification(IntPtr Handle);

            /// <summary>
            /// The same string gives the same message number in every process, so separate
            /// processes can agree on a private message.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern uint RegisterWindowMessageW(string lpString);

            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetCurrentPackageFamilyName")]
            private static extern int GetPackageFamilyName(ref int packageFamilyNameLength, StringBuilder packageFamilyName);

            /// <summary>
            /// A StringBuilder cannot be marshalled by reference, so the buffer is passed on by
            /// value.
            /// </summary>
            public static int GetCurrentPackageFamilyName(ref int packageFamilyNameLength, ref StringBuilder packageFamilyName)
            {
                return GetPackageFamilyName(ref packageFamilyNameLength, packageFamilyName);
            }

            /// <summary>
            /// lpcbData is in bytes, so a buffer of n characters is 2n bytes. The call returns 0 on
            /// success and ERROR_MORE_DATA when the buffer is too small.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegQueryValueExW")]
            public static extern uint RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

            [DllImport("advapi32.dll")]
            public static extern int RegCloseKey(IntPtr hKey);

            /// <summary>
            /// Usual order of the device calls: get the list, enumerate indexes from 0 until
            /// SetupDiEnumDeviceInfo returns false, open and query each key, close it with
            /// RegCloseKey, then free the list with SetupDiDestroyDeviceInfoList.
            /// </summary>
            [DllImport("setupapi.dll", CharSet = CharSet.Unicode, EntryPoint = "SetupDiGetClassDevsW")]
            public static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags);

            [DllImport("setupapi.dll")]
            public static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

            [DllImport("setupapi.dll")]
            public static extern IntPtr SetupDiOpenDevRegKey(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, int Scope, int HwProfile, int KeyType, int samDesired);

            [DllImport("setupapi.dll")]
            public static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);
        }

        /// <summary>
        /// Power setting notifications (display power plan changes).
        /// </summary>
        public static class DPPE
        {
            /// <summary>
            /// Arrives with wParam set to PBT_POWERSETTINGCHANGE and lParam pointing to a
            /// POWERBROADCAST_SETTING when a registered power setting changes.
            /// </summary>
            public const int WM_POWERBROADCAST = 0x0218;
            public const int PBT_POWERSETTINGCHANGE = 0x8013;

            // Fields, not read-only, because the callers pass them by reference.
            public static Guid GUID_POWERSCHEME_PERSONALITY = new Guid("245D8541-3943-4422-B025-13A784F679B7");

            /// <summary>
            /// The driver's power-setting subgroup and power-plan setting. Their values are not
            /// known from the program; with these placeholders the reads fail and no plan is
            /// taken over.
            /// </summary>
            public static Guid GUID_SUBGROUP_GFX_SETTINGS = Guid.Empty;
            public static Guid GUID_POWERPLAN = Guid.Empty;

            [StructLayout(LayoutKind.Sequential, Pack = 4)]
            public struct POWERBROADCAST_SETTING
            {
                public Guid PowerSetting;
                public uint DataLength;
                /// <summary>
                /// First byte of the setting's value; DataLength gives how many bytes follow from
                /// here, so longer values must be read from the message's memory rather than from
                /// this field.
                /// </summary>
                public byte Data;
            }

            public struct my_POWERBROADCAST_SETTING
            {
                public IntPtr wParam;
                public Guid PowerSetting;
            }

            /// <summary>
            /// On success ActivePolicyGuid points to a GUID allocated by the system, which the
            /// caller must free with LocalFree.
            /// </summary>
            [DllImport("powrprof.dll")]
            public static extern uint PowerGetActiveScheme(IntPtr UserRootPowerKey, ref IntPtr ActivePolicyGuid);

            /// <summary>
            /// These reads return 0 on success and write the value index of the setting for the
            /// given power source.
            /// </summary>
            [DllImport("powrprof.dll")]
            public static extern uint PowerReadACValueIndex(IntPtr RootPowerKey, ref Guid SchemeGuid, ref Guid SubGroupOfPowerSettingsGuid, ref Guid PowerSettingGuid, ref uint AcValueIndex);

            [DllImport("powrprof.dll")]
            public static extern uint PowerReadDCValueIndex(IntPtr RootPowerKey, ref Guid SchemeGuid, ref Guid SubGroupOfPowerSettingsGuid, ref Guid PowerSettingGuid, ref uint DcValueIndex);

            /// <summary>
            /// Flags 0 means the recipient is a window handle, which then gets WM_POWERBROADCAST
            /// for this setting until the handle is unregistered.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern IntPtr RegisterPowerSettingNotification(IntPtr hRecipient, ref Guid PowerSettingGuid, int Flags);

            [DllImport("user32.dll")]
            public static extern bool UnregisterPowerSettingNotification(IntPtr Handle);
        }
    }
}
