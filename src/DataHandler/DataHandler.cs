/*
 * Wraps the graphics driver's data handler, the Windows registry and SetupAPI for a settings UI.
 * Settings is a set of static helpers: it picks the product name from the chipset SKU, classifies
 * the installed driver by reading the Version value of a device's driver key, and builds two
 * parallel lists of application descriptions and executable paths from Game Explorer, App Paths
 * and Steam registry entries, keeping only file names listed in appsOfInterest. HotKeySettings
 * fills twelve hotkey slots from localized resources, skipping slots masked out by the driver's
 * disable value, and maps display strings to numeric action IDs. VideoFeatures caches the driver's
 * feature bitmask, which VideoColor and VideoQuality test; those two read their current settings
 * from the driver when constructed and write Current back through Set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using igfxDHNLib;
using System.IO;
using Microsoft.Win32;
using static GfxUI.HelperClasses.Win32API;
using MetroIntelGenericUIFramework;
using System.Windows.Forms;
using System.Management;

namespace GfxUI.DataHandler
{
    /// <summary>
    ///     Main App handoff class
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Cached product name shared by all callers of GetAppName. It stays empty until a chipset
        /// query succeeds and a non-empty resource string is loaded, so an empty value makes the
        /// next call try again.
        /// </summary>
        static string strAppName = String.Empty;

        const string ExeExtension = ".exe";
        /// <summary>
        /// Marks environment-variable tokens that FormatExePath expands; only a path that starts
        /// with this character is expanded.
        /// </summary>
        const string Percentage = "%";
        /// <summary>
        /// Each subkey here names one application and holds its executable path in the key's
        /// default value; GetApplicationNames reads it under both HKLM and HKCU.
        /// </summary>
        const string AppsPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";
        /// <summary>
        /// Game Explorer entries can be nested, so GetGamesNamesFromRegistry descends into any
        /// subkey that has neither AppExePath nor ConfigGDFBinaryPath.
        /// </summary>
        const string GamesPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\GameUX";
        /// <summary>
        /// Read only under HKCU. Each value in this key is taken as a full executable path, without
        /// the %VAR% expansion or the existence check applied to the other sources.
        /// </summary>
        const string str3DSteam = @"Software\Intel\Display\igfxcui\SteamApps";

        // Language identifiers (LCID) of English (United States) and Arabic (Saudi Arabia).
        public const uint LANG_ENU = 1033;
        public const uint LANG_ARA = 1025;

        #region PublicMethods

        /// <summary>
        /// This method tells about IsSupportedPlatform
        /// </summary>
        /// <param name="chipsetInfo"></param>
        /// <returns></returns>
        public static bool GetChipsetInfo(ref _CUI_CHIPSET_INFO chipsetInfo)
        {
            // Returns false instead of throwing when the data handler cannot be read; in that case
            // the assignment never happens and chipsetInfo keeps whatever the caller passed in.
            bool status = true;
            try
            {
                chipsetInfo = IgfxDH.DataHandler.ChipsetFamily;

            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }


        /// <summary>
        /// This method tells about IsSupportedPlatform
        /// </summary>
        /// <returns> bool</returns>
        public static bool IsIntelFamily()
        {
            bool bSupported = false;

            try
            {
                uint uiSupportedPlatform = 0;
                // Support is judged from the call's return value compared with 1, not from the
                // value written into uiSupportedPlatform; any exception from the data handler
                // reports the platform as unsupported.
                if ((int)IgfxDH.DataHandler.get_IsIntelFamily(ref uiSupportedPlatform) ==
                    (int)((uint)1))
                {
                    bSupported = true;
                }
                else
                {
                    bSupported = false;
                }
            }
            catch (Exception)
            {
                bSupported = false;
            }
            return bSupported;
        }


        public static string GetAppName()
        {
          
            // One-time lazy lookup: once strAppName holds text, later calls return it without
            // touching the driver. If GetChipsetInfo fails, nothing is assigned and an empty
            // string is returned, with the lookup repeated on the next call.
            if (String.Empty == strAppName)
            {
                _CUI_CHIPSET_INFO chipsetInfo = new _CUI_CHIPSET_INFO();
                if (GetChipsetInfo(ref chipsetInfo))
                {
                    // UHD and three Iris SKUs (306, 320, 640) get their own resource names; every
                    // other SKU falls back to the generic ApplicationName resource. The same
                    // three-way split is repeated for hotkey slot 4 in HotKeySettings, so both
                    // must change together.
                    switch (chipsetInfo.skuName)
                    {
                        case _CHIPSET_SKU_NAME.CHIPSET_SKU_UHD:
                            strAppName = Utils.ReplaceSpecialSymbols(Utils.LoadResource("ApplicationName_UHD"));
                            break;

                        case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_306:
                        case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_320:
                        case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_640:
                            strAppName = Utils.ReplaceSpecialSymbols(Utils.LoadResource("ApplicationName_IRIS_R"));
                            break;

                        default:
                            strAppName = Utils.ReplaceSpecialSymbols(Utils.LoadResource("ApplicationName"));
                            break;
                    }
                }
             }
            return strAppName;
        }

       

        /// <summary>
        /// This method checks whether IVB chipset or not.
        /// </summary>
        /// <returns></returns>
        public static bool IsIVBChipset()
        {
            bool bIVB = false;
            return bIVB;
        }

        /// <summary>
        /// This method gets the list of application names from Game explorer
        /// </summary>
        /// <param name="applicationPaths"></param>
        /// <returns></returns>
        public static bool GetGameExplorerContent(ref List<string> applicationDescriptions,
                                                    ref List<string> applicationPaths, ref List<string> appsOfInterest)
        {
            bool status = true;
            try
            {
                // HKLM entries are appended before HKCU entries, which fixes the order of the two
                // output lists; an application registered under both hives appears twice because
                // nothing removes duplicates.
                RegistryKey lmKey = Registry.LocalMachine.OpenSubKey(GamesPath);
                RegistryKey cuKey = Registry.CurrentUser.OpenSubKey(GamesPath);
                if (lmKey != null)
                {
                    GetGamesNamesFromRegistry(ref lmKey, ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);
                }
                if (cuKey != null)
                {
                    GetGamesNamesFromRegistry(ref cuKey, ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);
                }
            }
            catch (Exception)
            {
                // Any exception ends the scan early and reports false, but entries appended to the
                // lists before the failure stay there.
                status = false;
            }
            return status;
        }


        /// <summary>
        /// This method gets the description of the app.
        /// </summary>
        /// <param name="appPath"></param>
        /// <returns></returns>
        public static string FileDescriptionFromAppPath(string appPath)
        {
            string fileDescription = String.Empty;
            // Returns an empty string when the file does not exist. Otherwise the version
            // resource's FileDescription is used, falling back to the file name without its
            // extension, so a file c:\games\run.exe with no description yields run.
            if (File.Exists(appPath))
            {

                FileVersionInfo s = FileVersionInfo.GetVersionInfo(appPath);
                if (!String.IsNullOrEmpty(s.FileDescription))
                {
                    fileDescription = s.FileDescription;
                }
                else
                {
                    fileDescription = Path.GetFileNameWithoutExtension(appPath);
                }
            }
            return fileDescription;

        }

        /// <summary>
        /// This method tells us whether its a WindowsStore app(Metro) or not
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsWindowStoreApp(string path)
        {
            // Comparison ignores case through ToLower. A path ending in wwahost.exe, or any string
            // not ending in .exe, counts as a Store app, while c:\tools\game.exe returns false. A
            // null path throws NullReferenceException.
            bool status = ((path.ToLower().EndsWith("wwahost.exe")) || (!(path.ToLower().EndsWith(ExeExtension))));
            return status;
        }


        /// <summary>
        /// This method trims up the string passed to it by replacing "%ProgramFiles%" with the actual
        /// Program Files folder on the system.
        /// </summary>
        /// <param name="exePath"></param>
        /// <returns></returns>
        public static void FormatExePath(ref string exePath)
        {
            // Lower-casing happens for every input, so every path kept by the registry scanners is
            // lower case. Worked example: "%ProgramFiles%\game\run.exe" becomes
            // %programfiles%\game\run.exe after quote trimming; start is 0 and end is 13, the
            // token %programfiles% is cut out, the name programfiles is looked up (Windows
            // environment names ignore case), and the token is replaced with that variable's
            // value.
            exePath = exePath.ToLower();
            exePath = exePath.Trim(new char[] { '\"' });
            if ((exePath != null) && (exePath.EndsWith(ExeExtension)) && (exePath.StartsWith(Percentage)))
            {
                string formattedPath = exePath;
                int start = formattedPath.IndexOf(Percentage);
                // LastIndexOf takes the final percent sign in the whole path, so the token runs
                // from the first to the last % and must be the only one for the variable name to
                // come out right.
                int end = formattedPath.LastIndexOf(Percentage);
                string substring = formattedPath.Substring(start, end - start + 1);
                formattedPath = formattedPath.Substring(start + 1, end - (start + 1));
                // An undefined variable yields null, and String.Replace with a null replacement
                // removes the token, leaving a path such as \game\run.exe that then fails the
                // callers' File.Exists check.
                formattedPath = Environment.GetEnvironmentVariable(formattedPath);
                exePath = exePath.Replace(substring, formattedPath);
            }

       }

        /// <summary>
        /// This method gets the list of games applications installed.
        /// </summary>
        /// <param name="applicationDescriptions">List of Application Descriptions</param>
        /// <param name="applicationPaths">List of Application Paths</param>
        /// <returns>true or false on success or failure</returns>
        public static bool GetApplicationNames(ref List<string> applicationDescriptions,
                                                ref List<string> applicationPaths, ref List<string> appsOfInterest)
        {
            bool status = true;
            try
            {              
                // Sources are appended in a fixed order: Game Explorer, App Paths under HKLM then
                // HKCU, then Steam. Game Explorer errors are caught inside GetGameExplorerContent
                // and its result is not checked here, so the later sources are still scanned.
                GetGameExplorerContent(ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);

                RegistryKey lmKey = Registry.LocalMachine.OpenSubKey(AppsPath);
                RegistryKey cuKey = Registry.CurrentUser.OpenSubKey(AppsPath);

                if (lmKey != null)
                {
                    GetApplicationNamesFromRegistry(ref lmKey, ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);
                }
                if (cuKey != null)
                {
                    GetApplicationNamesFromRegistry(ref cuKey, ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);
                }

                GetSteamGameNames(ref applicationDescriptions, ref applicationPaths, ref appsOfInterest);
            }
            catch (Exception)
            {
                // Reached when an App Paths read throws, for example on a default value that is
                // not a string; the Steam scan is skipped and the partly filled lists are left as
                // they are.
                status = false;
            }
            return status;
        }

       

        /// <summary>
        /// GetApplicationNames()
        /// This method gets the list of applications on the system.
        /// </summary>
        /// <param name="applicationDescriptions">List of Application Descriptions</param>
        /// <param name="applicationPaths">List of Application Paths</param>
        /// <returns>true or false on success or failure</returns>
        public static bool GetApplicationNamesFromRegistry(ref RegistryKey key,
                                                    ref List<string> applicationDescriptions,
                                                        ref List<string> applicationPaths, ref List<string> appsOfInterest)
        {
            bool status = true;
            // The caller must pass an open key; a null key throws NullReferenceException here.
            // Each subkey is opened read-only by the single-argument OpenSubKey and skipped if it
            // cannot be opened.
            string[] keyName = key.GetSubKeyNames();
            foreach (string k in keyName)
            {
                RegistryKey regKey = key.OpenSubKey(k);
                if (regKey != null)
                {
                    // The empty name reads the subkey's default value. A value of a non-string
                    // registry type makes the cast throw InvalidCastException, which is not caught
                    // here and ends the whole scan in the caller.
                    string result = (string)regKey.GetValue("");
                    if (result != null)
                    {
                        FormatExePath(ref result);
                    }
                    // Only paths that exist after FormatExePath are kept, so stale registrations
                    // and unexpanded variables are dropped without notice.
                    if ((result != null) && (File.Exists(result)))
                    {
                        string desc = FileDescriptionFromAppPath(result);
                        // appsOfInterest is matched by exact, case-sensitive list lookup against
                        // the lower-cased file name with extension, so it must hold entries such
                        // as run.exe in lower case; anything else never matches.
                        if (appsOfInterest.Contains(Path.GetFileName(result).ToLower()))
                        {
                            // A blank description falls back to the file name with its extension,
                            // unlike the extension-less fallback inside
                            // FileDescriptionFromAppPath.
                            if (IsNullOrWhiteSpace(desc))
                            {
                                applicationDescriptions.Add(Path.GetFileName(result));
                            }
                            else
                            {
                                applicationDescriptions.Add(desc);
                            }
                            // The description and the path are appended together, keeping both
                            // lists the same length so index i in one matches index i in the
                            // other; each scanner in this class keeps that pairing.
                            applicationPaths.Add(result);
                        }
                       
                    }
                }
            }
            // Always true; failures reach the caller as exceptions rather than through this value.
            return status;
        }

        /// <summary>
        /// Whitespace test used by the scanners: null, the empty string and strings made only of
        /// whitespace all return true; the first non-whitespace character returns false.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (!Char.IsWhiteSpace(value[i]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This method gets the list of Game applications installed.
        /// </summary>
        /// <param name="key">Regsitry Key</param>
        /// <param name="applicationDescriptions">List of Application Descriptions</param>
        /// <param name="applicationPaths">List of Application Paths</param>
        /// <returns>true or false on success or failure</returns>
        private static bool GetGamesNamesFromRegistry(ref RegistryKey key,
                                                          ref List<string> applicationDescriptions,
                                                              ref List<string> applicationPaths, ref List<string> appsOfInterest)
        {
             bool status = true;

             // Same precondition as the App Paths scan: the key must be open and non-null.
             string[] keyName = key.GetSubKeyNames();

            foreach (string name in keyName)
            {
                RegistryKey regKey = key.OpenSubKey(name);

                if (regKey != null)
                {
                    // AppExePath is preferred and ConfigGDFBinaryPath is read only when AppExePath
                    // is missing or empty. Either cast throws if the value is not a string.
                    string result = (string)regKey.GetValue("AppExePath");
                    if (String.IsNullOrEmpty(result))
                    {
                        result = (string)regKey.GetValue("ConfigGDFBinaryPath");
                    }

                    if (!String.IsNullOrEmpty(result))
                    {
                      
                        FormatExePath(ref result);
                        if ((result != null) && (File.Exists(result)))
                        {
                            string desc = FileDescriptionFromAppPath(result);
                            if (appsOfInterest.Contains(Path.GetFileName(result).ToLower()))
                            {
                                if (IsNullOrWhiteSpace(desc))
                                {
                                    applicationDescriptions.Add(Path.GetFileName(result));
                                }
                                else
                                {
                                    applicationDescriptions.Add(desc);
                                }
                                applicationPaths.Add(result);
                            }
                        }
                    }
                    else
                    {
                        // A subkey with neither path value is treated as a container and searched
                        // recursively with the same lists, so the depth follows the registry
                        // nesting; the child key opened above becomes the parent for that call.
                        GetGamesNamesFromRegistry(ref regKey, ref applicationDescriptions, ref applicationPaths,
                                                       ref appsOfInterest);
                    }
                }
            }
            return status;
        }


        private static bool GetSteamGameNames(ref List<string> applicationDescriptions,
                                                ref List<string> applicationPaths, ref List<string> appsOfInterest)
        {
            try
            {
                // Opening or reading this key can throw; every exception from this scan is
                // swallowed and the method returns true regardless, so callers cannot tell whether
                // Steam entries were read.
                RegistryKey cuKey = Registry.CurrentUser.OpenSubKey(str3DSteam);

                if (cuKey != null)
                {
                    string[] arrySteamsAppPath = cuKey.GetValueNames();
                    foreach (string p in arrySteamsAppPath)
                    {
                        // Each value's data, whatever its name, is read as a path. A non-string
                        // value makes the cast throw, which ends the Steam scan through the catch
                        // below.
                        string steamAppPath = (string)cuKey.GetValue(p);
                        if (!IsNullOrWhiteSpace(steamAppPath))
                        {
                            // No File.Exists check is made here; for a missing file
                            // FileDescriptionFromAppPath returns an empty string, so the file name
                            // becomes the description.
                            string desc = GfxUI.DataHandler.Settings.FileDescriptionFromAppPath(steamAppPath);
                            string ss = Path.GetFileName(steamAppPath);
                            // Path.GetFileName returns null only for a null path, which the
                            // whitespace check above already excludes. The name is lower-cased for
                            // matching as in the other scanners, but the stored path keeps its
                            // original case.
                            if ((ss != null) && (appsOfInterest.Contains(ss.ToLower())))
                            {
                                if (IsNullOrWhiteSpace(desc))
                                {
                                    applicationDescriptions.Add(Path.GetFileName(steamAppPath));
                                }
                                else
                                {
                                    applicationDescriptions.Add(desc);
                                }
                                applicationPaths.Add(steamAppPath);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return true;
        }

       

        /// <summary>
        /// This wrapper and the three after it pass the key path and value name straight to the
        /// data handler and add no exception handling, so driver errors reach the caller.
        /// </summary>
        public static uint ReadDWORDValueFromHKR_HKLM(string szKeyPath, string szKeyName)
        {
            uint value = IgfxDH.DataHandler.get_DWORDValueFromHKR(szKeyPath, szKeyName);
            return value;
        }

        public static void WriteDWORDValueToHKR_HKLM(string szKeyPath, string szKeyName, uint iValue)
        {
            IgfxDH.DataHandler.set_DWORDValueFromHKR(szKeyPath, szKeyName, iValue);
        }

        public static string ReadStringValueFromHKR_HKLM(string szKeyPath, string szKeyName)
        {
            string value = IgfxDH.DataHandler.get_STRValueFromHKR(szKeyPath, szKeyName);
            return value;
        }

        public static void WriteStringValueToHKR_HKLM(string szKeyPath, string szKeyName, string szValue)
        {
            IgfxDH.DataHandler.set_STRValueFromHKR(szKeyPath, szKeyName, szValue);
        }

        /// <summary>
        /// Returns whatever install path the data handler reports; nothing is checked here.
        /// </summary>
        public static string GetInstalledPathForCUIBinaries()
        {
            return IgfxDH.DataHandler.InstalledPath;
        }

        /// <summary>
        /// Forwards the message only when IsCentennialApp reports a packaged process; otherwise the
        /// call does nothing.
        /// </summary>
        public static void PostMessageToEM(uint uiMsgID, uint uiWparam , uint uiLParam, bool bSendMessage = false)
        {
            if (Settings.IsCentennialApp())
            {
                IgfxDH.DataHandler.get_MessageToEM(uiMsgID, uiWparam, uiLParam);
            }
        }

        public static bool IsNonUWDDriver()
        {
            bool bIsNonUWD = false;               
            // A driver counts as non-UWD only when this HKLM key exists and has an InstPath value
            // of any type; a missing key or value gives false.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\Intel\Display\igfxcui");
            if (regKey != null)
            {
                Object obj = regKey.GetValue("InstPath") as Object;
                if(obj != null)
                {
                    bIsNonUWD = true;
                }
               
            }
            return bIsNonUWD;       
           
        }


        public static bool IsCentennialApp()
        {
            int PackageFamilyNameLen = 0;
            StringBuilder packageFamilyName = new StringBuilder(0);
            int ret = GfxUI.HelperClasses.Win32API.NativeMethods.GetCurrentPackageFamilyName(ref PackageFamilyNameLen, ref packageFamilyName);
            // With a zero length the API cannot copy a name: a process without package identity
            // gets APPMODEL_ERROR_NO_PACKAGE, while a packaged one gets a buffer-size error
            // instead. Any result other than the no-package code, including unexpected errors, is
            // therefore counted as packaged.
            return ((ret == (int)ErrorCodes.APPMODEL_ERROR_NO_PACKAGE) ? false : true);
        }


        
       
        /// <summary>
        /// This method tells whether its a UWD driver or not.
        /// </summary>
        /// <returns></returns>
        public static void IsUWDDriver(ref bool bIsUWDDriverInstalled,ref bool bIsDCDriver, ref bool bIsDCHDriver,
                                  ref bool bCanLaunchStoreAppForDC, ref bool bIsNewBackendAvailable, ref bool bIsNonUWDDriver)
        {
            // The flags are reset first, then set from the device driver key found by
            // GetHKRHandle. Without such a key the driver counts as non-UWD only if IsNonUWDDriver
            // finds the InstPath value. bIsNewBackendAvailable is never reset, only set to true,
            // so it keeps the caller's value otherwise.
            IntPtr hKeyRoot = GetHKRHandle();
                        
            bIsDCDriver = false;
            bIsDCHDriver = false;
            bCanLaunchStoreAppForDC = false;
            bIsUWDDriverInstalled = false;
            bIsNonUWDDriver = true;

            if (IntPtr.Zero != hKeyRoot)
            {               
                bIsNonUWDDriver = false;
                bIsUWDDriverInstalled = true;

                uint RegType = 0;
                // cbData tells RegQueryValueEx how many bytes the buffer may receive, and the call
                // overwrites it with the size actually read.
                uint cbData = 2048;
                StringBuilder strVersion = new StringBuilder((int)cbData);
                uint ret = GfxUI.HelperClasses.Win32API.NativeMethods.RegQueryValueEx(hKeyRoot, "Version", 0, out RegType, strVersion, ref cbData);                
                // A non-zero result, such as a missing Version value, leaves only the two flags
                // set above: UWD installed and not non-UWD.
                if ( 0 == ret)
                {
                    if (null != strVersion)
                    {
                        string version = strVersion.ToString();
                        /// For some partitions version formation may be different.
                        /// if its DCH/UWD 
                        if (String.Empty != version)
                        {
                            // The version must have at least four dot-separated numeric parts;
                            // fewer parts or non-numeric text throw from indexing or
                            // Convert.ToUInt32, and this method has no catch.
                            string[] MajorMinorVersion = version.Split('.');
                            if (System.Convert.ToUInt32(MajorMinorVersion[0]) >= 2)
                            {
                                bIsDCHDriver = true;
                            }
                            /// if its universal app install case to launch app for DC
                            /// else its only desktop full driver
                            else
                            {
                                /// return as full driver so app launch won't happen.
                                if (System.Convert.ToUInt32(MajorMinorVersion[1]) >= 3)
                                {
                                    bCanLaunchStoreAppForDC = true;
                                }
                                else
                                {
                                    bIsDCDriver = true;
                                }
                            }

                            if (System.Convert.ToUInt32(MajorMinorVersion[2]) != 0 ||
                                    System.Convert.ToUInt32(MajorMinorVersion[3]) != 0)
                            {
                                bIsNewBackendAvailable = true;
                            }
                        }
                     
                   }

                }
            }
            else
            {
                bIsNonUWDDriver = IsNonUWDDriver();             
            }
        }
               

        /// <summary>
        /// Walks the present devices of the CUISWCGUID class and returns the read-only driver
        /// (DIREG_DRV) registry key of the first one whose key has an Inst value, or IntPtr.Zero if
        /// none does. Rejected keys are closed, the returned key is left open for the caller, and
        /// the device info list is destroyed before returning.
        /// </summary>
        public static IntPtr GetHKRHandle()
        {
            IntPtr hKeyRoot = IntPtr.Zero;


            Guid cuiSWCGUID = GfxUI.HelperClasses.Win32API.NativeMethods.CUISWCGUID;
            IntPtr hDevInfo = GfxUI.HelperClasses.Win32API.NativeMethods.SetupDiGetClassDevs(
                    ref cuiSWCGUID, null, IntPtr.Zero, GfxUI.HelperClasses.Win32API.NativeMethods.DIGCF_PRESENT);

            // On failure SetupDiGetClassDevs returns INVALID_HANDLE_VALUE, and the method then
            // returns IntPtr.Zero without enumerating.
            if (GfxUI.HelperClasses.Win32API.NativeMethods.INVALID_HANDLE_VALUE != hDevInfo)
            {
                GfxUI.HelperClasses.Win32API.NativeMethods.SP_DEVINFO_DATA devInfo = new GfxUI.HelperClasses.Win32API.NativeMethods.SP_DEVINFO_DATA();
                // SetupAPI requires cbSize to hold the structure size before SetupDiEnumDeviceInfo
                // is called; the loop ends when enumeration returns false past the last device.
                devInfo.cbSize = (uint)Marshal.SizeOf(devInfo);

                //enum devices for detected ones.
                for (uint index = 0; GfxUI.HelperClasses.Win32API.NativeMethods.SetupDiEnumDeviceInfo(hDevInfo, index, ref devInfo); index++)
                {
                    hKeyRoot = GfxUI.HelperClasses.Win32API.NativeMethods.SetupDiOpenDevRegKey(hDevInfo, ref devInfo, GfxUI.HelperClasses.Win32API.NativeMethods.DICS_FLAG_GLOBAL, 0, GfxUI.HelperClasses.Win32API.NativeMethods.DIREG_DRV, GfxUI.HelperClasses.Win32API.NativeMethods.KEY_READ);
                    if (IntPtr.Zero != hKeyRoot)
                    {
                        uint RegType = 0;
                        uint cbData = 2048;
                        StringBuilder strVersion = new StringBuilder((int)cbData);
                        // The value's content is not inspected; a zero result, meaning the Inst
                        // value exists and fits the buffer, is enough to stop at this device.
                        uint ret = GfxUI.HelperClasses.Win32API.NativeMethods.RegQueryValueEx(hKeyRoot, "Inst", 0, out RegType, strVersion, ref cbData);
                        if (0 == ret)
                        {
                            if (null != strVersion)
                            {                                
                                // Breaking here skips the close below, which is how the selected
                                // key is handed back open.
                                break;
                            }

                        }
                        // Keys without an Inst value are closed and hKeyRoot is reset, so a
                        // non-zero result can only come from the break above.
                        GfxUI.HelperClasses.Win32API.NativeMethods.RegCloseKey(hKeyRoot);
                        hKeyRoot = IntPtr.Zero;
                    }
                }
                // The device info list is destroyed whether or not a key was found.
                GfxUI.HelperClasses.Win32API.NativeMethods.SetupDiDestroyDeviceInfoList(hDevInfo);
            }
            return hKeyRoot;
        }
    }
    #endregion

    /// <summary>
    ///     Main Hotkey Handling class
    /// </summary>
    public class HotKeySettings : ICloneable
    {
        public MainWindow parentWnd;

        /// <summary>
        /// Twelve slots, one per hotkey index used by GetIsHotkeySupported and the lookup methods;
        /// the constructor gives every slot a new HotKeyCollection, so none is null after
        /// construction.
        /// </summary>
        public HotKeyCollection[] HotKeys;

        /// <summary>
        /// Holds 0 or 1; written by SaveHotKeyStatusToRegistry and GetHotKeyStatusFromRegistry and
        /// copied to the backup at construction.
        /// </summary>
        private int _iHotkeysEnabled = 0;
        private int _iBackupHotkeysEnabled = 0;
        /// <summary>
        /// The three lists are indexed by hotkey slot (0 to 11) and read through HotKeyStringName,
        /// HotKeyActionID and HotKeyDefaultActionID; slots the constructor does not fill stay null.
        /// </summary>
        string[] hotKeyActionList = { null, null, null, null, null, null, null, null, null, null, null, null };
        string[] hotKeyDefaultList = { null, null, null, null,
                                       null, null, null, null, null, null,
                                       null, null};
        string[] hotKeyStringList = { null, null, null, null,
                                       null, null, null, null, null, null,
                                       null, null};

        private uint _uiSupRotations = 0;

        /// <summary>
        /// Caches a positive panel-fitting answer from the driver; see IsPanelFittingMenuSupported.
        /// </summary>
        bool bPanelFittingMenuSupport = false;
        public const int MAX_ACTIVE_DEVICES =  4;


        /// <summary>
        ///  Default constructor 
        /// </summary>

        public HotKeySettings()
        {

            HotKeys = new HotKeyCollection[12]; // since there are 12 hotkeys.

            // Each set bit of this mask suppresses one hotkey: 2 for slot 2, 16 for slot 4 and 512
            // for slot 9. With mask 18 (2 + 16) only slot 9 gets strings. A failed read gives 0,
            // so all three are filled.
            ulong lHotKeyDisabled = GetDisableHotkeyValue();

            for (int i = 0; i < hotKeyStringList.Length; i++  )
                {
                    // Only slots 2, 4 and 9 receive display strings and default actions; every
                    // other slot is set to null in the default branch, and the action list is not
                    // filled for any slot here.
                    switch (i)
                    {
                        
                        case 2 : //Intel Graphics Panel fitting  HOTKEY_DIALOG_PANEL_FITTING
                            if ((lHotKeyDisabled & 2) == 0)
                            {
                                // Display Panel Fitting hotkey-string name
                                hotKeyStringList[i] = Utils.LoadResource("HotkeyEnablePanelFitting");

                                // Assign Default PanelFitting hotkey-Action name
                                hotKeyDefaultList[i] = Utils.LoadResource("HotkeyActionPanelFittingDefault");
                            }
                            break;

                        case 4:// Enable Graphics UI menu
                             if ((lHotKeyDisabled & 16) == 0)
                            {
                                
                                // The chipset query's result is not checked; if it fails,
                                // chipsetInfo keeps its default skuName and whichever case matches
                                // that value chooses the string.
                                _CUI_CHIPSET_INFO chipsetInfo = new _CUI_CHIPSET_INFO();
                                GfxUI.DataHandler.Settings.GetChipsetInfo(ref chipsetInfo);

                                switch (chipsetInfo.skuName)
                                {
                                    case _CHIPSET_SKU_NAME.CHIPSET_SKU_UHD:
                                        // The launch string is stored after ReplaceSpecialSymbols,
                                        // which is why both mapping methods compare slot 4 against
                                        // the symbol-replaced resources, while other slots are
                                        // stored and compared raw.
                                        hotKeyStringList[4] = Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_UHD"));
                                        break;

                                    case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_306:
                                    case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_320:
                                    case _CHIPSET_SKU_NAME.CHIPSET_SKU_IRIS_640:                                        
                                        hotKeyStringList[4] = Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_IRIS_R"));
                                        break;

                                    default:
                                        hotKeyStringList[4] = Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI"));
                                        break;
                                }

                                hotKeyDefaultList[4] = Utils.LoadResource("HotkeyActionUILaunchDefault");
                            }
                            break;

                        case 9: // Restore Graphics defaults
                            if ((lHotKeyDisabled & 512) == 0)
                            {
                              hotKeyStringList[9] = Utils.LoadResource("HotkeyGraphicsDefaults");
                              hotKeyDefaultList[9] = Utils.LoadResource("HotkeyActionRestoreGraphicsDefault");
                            }
                            break;
                        

                        default:
                            hotKeyStringList[i] = null;
                            hotKeyActionList[i] = null;
                            hotKeyDefaultList[i] = null;
                            break;
                    }
                    // Every slot, including disabled ones, gets its own empty collection.
                    HotKeyCollection hotKeysBuffer = new HotKeyCollection();
                    HotKeys[i] = hotKeysBuffer;
                }     
            

            // _iHotkeysEnabled is still 0 here, so the backup starts as 0 as well; the real status
            // only arrives through a later GetHotKeyStatusFromRegistry call.
            BackupHotkeysEnabledInt = HotkeysEnabledInt;

            return;
        }

        /// <summary>
        /// Gets or sets the Hotkeys Enabled state: 0 (False) or 1 (True)
        /// </summary>

        public int HotkeysEnabledInt
        {
            get
            {
                return this._iHotkeysEnabled;
            }
            set
            {
                this._iHotkeysEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the backup Hotkeys Enabled state: 0 (False) or 1 (True)
        /// </summary>
        public int BackupHotkeysEnabledInt
        {
            get
            {
                return this._iBackupHotkeysEnabled;
            }
            set
            {
                this._iBackupHotkeysEnabled = value;
            }
        }
        public uint SupportedRotation
        {
            get
            {
                _uiSupRotations = 0;
                 return _uiSupRotations;
            }
        }



       
        /// <summary>
        /// This method maps the strings to action ID.
        /// </summary>
        /// <param name="hkeyString"></param>
        /// <returns></returns>
        public string MapToCustomizationSupportedStrings(string hkeyString)
        {
            // Maps a displayed hotkey string back to its action ID by comparing it with freshly
            // loaded resources on each call; the first match wins and an unknown string returns
            // null. The IDs must match those in MapIdentifiersToCustomizationSupportedStrings.
            string ret = null;
            if (hkeyString == Utils.LoadResource("HotkeyEnableDisplaySwitching"))
            {
                ret = "3101";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnablePanelFitting"))
            {
                ret = "3105";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableS3D"))
            {
                ret = "3121";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableMainUIMenu"))
            {
                ret = "9530";
            }
            else if ((hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI")))
             || (hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_IRIS_R")))
             || (hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_UHD"))) )
             {
                // Any of the three SKU-specific launch strings maps to the same ID, matching the
                // three-way choice made for slot 4 in the constructor.
                ret = "3106";
             }
             else if (hkeyString == Utils.LoadResource("RotateTo0"))
             {
                ret = "3107";
             }
             else if (hkeyString == Utils.LoadResource("RotateTo90"))
             {
                 ret = "3108";
             }
            else if (hkeyString == Utils.LoadResource("RotateTo180"))
            {
            ret = "3109";
            }
            else if (hkeyString == Utils.LoadResource("RotateTo270"))
            {
                ret = "3110";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyGraphicsDefaults"))
            {
                ret = "4528";
            }
            return ret;
        }

        public ushort MapIdentifiersToCustomizationSupportedStrings(string hkeyString)
        {
            // Same lookup as MapToCustomizationSupportedStrings but returning the ID as a number,
            // with 0 meaning no match; each branch must use the same number as the string version.
            ushort ret = 0;
            if (hkeyString == Utils.LoadResource("HotkeyEnableDisplaySwitching"))
            {
                ret = 3101;
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnablePanelFitting"))
            {
                ret = 3105;
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableS3D"))
            {
                ret = 3121;
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableMainUIMenu"))
            {
                ret = 9530;
            }
            else if ((hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI")))
             || (hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_IRIS_R")))
             || (hkeyString == Utils.ReplaceSpecialSymbols(Utils.LoadResource("HotkeyLaunchUI_UHD"))))
            {
                ret = 3106;
            }
            else if (hkeyString == Utils.LoadResource("RotateTo0"))
            {
                ret = 3107;
            }
            else if (hkeyString == Utils.LoadResource("RotateTo90"))
            {
                ret = 3108;
            }
            else if (hkeyString == Utils.LoadResource("RotateTo180"))
            {
                ret = 3109;
            }
            else if (hkeyString == Utils.LoadResource("RotateTo270"))
            {
                ret = 3110;
            }
            else if (hkeyString == Utils.LoadResource("HotkeyGraphicsDefaults"))
            {
                ret = 4528;
            }
            return ret;
        }


        /// <summary>
        /// This method copies to all the itmes according to the hotKeys array.
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // The copy is built by running the constructor again, which re-reads the disable mask
            // and resources; only the HotKeys entries are then copied from this instance, each
            // through HotKeyCollection.Clone.
            HotKeySettings returnValue = new HotKeySettings();

            for (int i = 0; i < this.HotKeys.Length; i++)
            {
                returnValue.HotKeys[i] = (HotKeyCollection)this.HotKeys[i].Clone();
            }
            return returnValue;
        }

        /// <summary>
        /// Hotkey Collection class definition
        /// </summary>
        public class HotKeyCollection : ICloneable
        {

            bool bIsChanged; // Flag to see if we need to write this setting back to the registrty.

            string defaultActionID;	// Default IDs to be used for hotkey mapping.

            string currentActionID; // This is the string identifier in the ini file.

            string actionID;

            string stringID; /// This is the string represents the hotkey action

            #region properties


            /// <summary>
            /// Indicates whether display cycle id chaged
            /// </summary>
            public bool IsChanged
            {
                get
                {
                    return this.bIsChanged;
                }
                set
                {
                    this.bIsChanged = value;
                }
            }

            /// <summary>
            /// Gets or sets Default Action id
            /// </summary>
            public string DefaultActionID
            {
                get
                {
                    return this.defaultActionID;
                }
                set
                {
                    this.defaultActionID = value;
               }
            }
            /// <summary>
            /// Gets or sets Current Action id
            /// </summary>
            public string CurrentActionID
            {
                get
                {
                    return this.currentActionID;
                }
                set
                {
                    this.currentActionID = value;
                }
            }

            /// <summary>
            /// Gets or sets the action id
            /// </summary>
            public string ActionID
            {
                get
                {
                    return this.actionID;
                }
                set
                {
                    this.actionID = value;
                }
            }
            /// <summary>
            /// Gets or sets the string id
            /// </summary>
            public string StringID
            {
                get
                {
                    return this.stringID;
                }
                set
                {
                    this.stringID = value;
                }
            }

            #endregion

            #region ICloneable Members

            /// <summary>
            /// Creates clone  of the existing instance
            /// </summary>
            /// <returns></returns>
            public Object Clone()
            {
                // MemberwiseClone makes a shallow copy; every field is a bool or a string, and
                // strings cannot be changed in place, so edits to the copy do not reach the
                // original.
                HotKeyCollection dest = (HotKeyCollection)this.MemberwiseClone();
                return dest;
            }

            #endregion



        }

        /// <summary>
        /// Saves the hotkey global values
        /// </summary>
        /// <param name="hKeyStatus"></param>
        /// <returns></returns>
        public bool SaveHotKeyStatusToRegistry(bool hKeyStatus)
        {

            bool status = false;
            try
            {
                // Convert.ToInt16 turns true into 1 and false into 0. The in-memory value changes
                // before the write, so it stays updated even if the data handler throws and false
                // is returned.
                _iHotkeysEnabled = Convert.ToInt16(hKeyStatus);
                IgfxDH.DataHandler.HotKeyStatusRegistry = _iHotkeysEnabled;
                status = true;
            }
            catch (Exception)
            {
                status = false;

            }
            return status;
        }

        /// <summary>
        /// This method gets the Hotkey status from the registry.
        /// </summary>
        public bool GetHotKeyStatusFromRegistry()
        {

            bool status = true;
            try
            {
                // Any non-zero registry value reads as enabled. If the read throws, status stays
                // true and _iHotkeysEnabled keeps its previous value.
                _iHotkeysEnabled = IgfxDH.DataHandler.HotKeyStatusRegistry;
                status = Convert.ToBoolean(_iHotkeysEnabled);
            }
            catch (Exception)
            {
                //Assimued all the hotkeys are enabled.
            }
            return status;
        }

        /// <summary>
        /// This method gets the Hotkey value that disables the particular hotkey support.
        /// </summary>
        public ulong GetDisableHotkeyValue()
        {

            ulong ulDisableHotkeyValue = 0;
            try
            {
                // A result of 0 on failure means no hotkey is masked out, so the constructor fills
                // every optional slot.
                ulDisableHotkeyValue = (ulong)IgfxDH.DataHandler.GetDisableHotkeyValue;
            }
            catch (Exception)
            {
                //Assimued all the hotkeys are enabled.
            }
            return ulDisableHotkeyValue;
        }
        
        /// <summary>
        /// This method gets is hotkey supported or not for the particular device.
        /// </summary>
        /// <param name="devId">DevicId</param>
        /// <returns></returns>
        public bool GetIsHotkeySupported(uint hKeyIndex,uint DetectedDevs)
        {
            // An index outside 0 to 9 matches no case and returns false. Slots 0, 1, 2 and 9
            // require a non-zero DetectedDevs and a non-empty resource string before returning
            // true; slot 4 needs only the resource string.
            bool ret = false;
            string hotKeyString;
            switch (hKeyIndex)
            {
                case 0:
                    hotKeyString = Utils.LoadResource("HotkeyEnableMainUIMenu");
                    if ((0 != DetectedDevs) && (0 < hotKeyString.Length) &&
                        (IsDisplaySwitchingMenuSupported(ref DetectedDevs)))
                    {
                        ret = true;
                    }
                    break;

                case 1:
                    hotKeyString = Utils.LoadResource("HotkeyEnableDisplaySwitching");
                    if ((0 != DetectedDevs) && (0 < hotKeyString.Length) &&
                        (IsDisplaySwitchingMenuSupported(ref DetectedDevs)))
                    {
                        ret = true;
                    }
                    break;

                case 2: // Primary Panel Fitting
                    // Panel fitting also depends on the driver's answer for this device value,
                    // cached after the first positive result.
                    hotKeyString = Utils.LoadResource("HotkeyEnablePanelFitting");
                    if ((0 != DetectedDevs) &&
                        (0 < hotKeyString.Length) &&
                        (IsPanelFittingMenuSupported(ref DetectedDevs)))
                    {
                        ret = true;
                    }
                    break;

                case 3://S3D Hotkey.
                    hotKeyString = Utils.LoadResource("HotkeyEnableS3D");
                    if ((0 != DetectedDevs) &&
                        (0 < hotKeyString.Length))
                    {
                        ret = false;
                    }
                    break;

                case 4: // Graphics UI menu
                    hotKeyString = Utils.LoadResource("HotkeyLaunchUI");
                    if (0 < hotKeyString.Length)
                    {
                        ret = true;
                    }
                    break;

                    case 5: // Rotation 0.
                    hotKeyString = Utils.LoadResource("RotateTo0");
                    if (0 < hotKeyString.Length)
                    {
                    }
                    break;

                    case 6: // Rotation 90.
                    hotKeyString = Utils.LoadResource("RotateTo90");
                    if (0 < hotKeyString.Length)
                    {
                    }
                    break;

                    case 7: // Rotation 180.
                    hotKeyString = Utils.LoadResource("RotateTo180");
                    if (0 < hotKeyString.Length)
                    {
                    }
                    break;
                    case 8: // Rotation 270.
                    hotKeyString = Utils.LoadResource("RotateTo270");
                    if (0 < hotKeyString.Length)
                    {
                    }
                    break;

                case 9: // Restore Graphic settings.
                    hotKeyString = Utils.LoadResource("HotkeyGraphicsDefaults");
                    if ((0 != DetectedDevs) &&
                        (0 < hotKeyString.Length))
                    {
                        ret = true;
                    }
                    break;
            }

            return ret;

        }

   #region private methods

        public String HotKeyStringName(uint hKeyIndex)
        {
            // The index must be below 12, the length of each list, or IndexOutOfRangeException is
            // thrown; a null return means the slot has no string.
            return hotKeyStringList[hKeyIndex];
        }

        public String HotKeyActionID(uint hKeyIndex)
        {
            return hotKeyActionList[hKeyIndex];
        }

        public String HotKeyDefaultActionID(uint hKeyIndex)
        {
            return hotKeyDefaultList[hKeyIndex];
        }



        /// <summary>
        /// This method checks for Display Switching availability  return true if its supported
        /// </summary>
        /// <param name="devId">device Id</param>
        /// <returns></returns>
        public bool IsDisplaySwitchingMenuSupported(ref uint devId)
        {
             return (false);
        }

        /// <summary>
        /// This method checks for PanelFitting availability  return true if its supported
        /// </summary>
        /// <param name="devId">device Id</param>
        /// <returns></returns>
        public bool IsPanelFittingMenuSupported(ref uint devId)
        {
            // Only a true answer is cached: once set, bPanelFittingMenuSupport makes later calls
            // return true without asking the driver, even for a different devId, while a false
            // answer is requested again on every call. Driver exceptions give false.
            bool bSupported = false;
            try
            {
                if (!bPanelFittingMenuSupport)
                {
                    int iSupported = IgfxDH.DataHandler.get_PanelFittingMenuSupport(devId);
                    bSupported = Convert.ToBoolean(iSupported);

                    bPanelFittingMenuSupport = bSupported;
                }
                else
                {
                    bSupported = bPanelFittingMenuSupport;
                }
            }
            catch (Exception)
            {
                //we dont do anything here.
            }
             return (bSupported);
        }

        /// <summary>
        /// This method checks for S3D availability  return true if its supported
        /// </summary>
        /// <returns></returns>
        public bool IsS3DSupported()
        {
            bool bSupported = false;
            try
            {
                // Any non-zero value from the driver means supported; an exception gives false.
                int iSupported = IgfxDH.DataHandler.S3DSupport;
                bSupported = Convert.ToBoolean(iSupported);
            }
            catch (Exception)
            {
                //we dont do anything here.
            }
            return (bSupported);
        }

        /// <summary>
        /// This method checks for Rotaion availability for device id.
        /// returns true if its Supported.
        /// </summary>
        /// <param name="devId">device Id</param>
        /// <returns></returns>
        public static uint GetHotkeyRotationCapability(ref uint DetectedDevs)
        {
            // Starts from the identity rotation, which is returned unchanged if the driver call
            // throws.
            uint rotation = ((uint)igfxDHNLib.ROTATION_VALUE.IGD_ROTATION_IDENTITY);
            igfxDHNLib.CUI_DYNAMIC_ROTATION_CAPS rotationSettings = new igfxDHNLib.CUI_DYNAMIC_ROTATION_CAPS();

            try
            {
           
                // Four rotation entries are allocated but only the first gets the device value;
                // bUseGivenSettings 0 is passed to the driver as is.
                rotationSettings.rotInfo = new igfxDHNLib.CUI_ROT_INFO[4];
                rotationSettings.bUseGivenSettings = 0;

                rotationSettings.rotInfo[0].dwDisplayDev = DetectedDevs;

                rotation = IgfxDH.DataHandler.get_RotationCaps(ref rotationSettings);

                // The value returned by get_RotationCaps is replaced with the combined
                // capabilities the call wrote into the structure.
                rotation = rotationSettings.dwCombinedRotCaps;

            }
            catch (Exception)
            {
                //nothing to be done here.
            }
            return (rotation);
        }

     #endregion
    }


   /// <summary>
    /// VideoFeatures
    /// This Class provides all the supported video features
    /// </summary>
    public class VideoFeatures
    {
        /// <summary>
        /// Process-wide cache of the driver's video feature bitmask. Zero means not loaded yet, so
        /// a driver that reports 0, or a call that throws, is queried again on every access.
        /// </summary>
        private static uint featureSupported = 0;
        public static uint Supported
        {
            get
            {
                try
                {
                    // Bits tested by the properties in this document: 0x01 CVT, 0x04 FMD, 0x08
                    // DeNoise, 0x10 Procamp, 0x40 Sharpness, 0x80 TCC, 0x100 STE, 0x200 ACE and
                    // 0x400 image stabilization.
                    if (featureSupported == 0)
                    {
                         featureSupported = IgfxDH.DataHandler.FeatureSupported ;
                    }
                }
                catch (Exception)
                {
                    //We dont do anything here.
                }
                return featureSupported;
            }

        }

    }

    /// <summary>
    /// VideoColor
    /// This class handles all the color settings
    /// </summary>
    public class VideoColor
    {
        /// <summary>
        /// current image color settings
        /// </summary>
        public _CUI_VIDEO_COLOR Current;

        private _CUI_VIDEO_COLOR backup;

        /// <summary>
        /// apply current image color settings
        /// </summary>
        public bool Set()
        {
            bool status = false;
            try
            {
                // Wraps Current in a _CUI_VIDEO_INFO tagged CUI_VIDEO_COLOR so the driver reads
                // the color part; true means only that no exception was thrown.
                _CUI_VIDEO_INFO videoInfo = new _CUI_VIDEO_INFO();
                videoInfo.color = Current;
                IgfxDH.DataHandler.set_VideoInfo(_CUI_VIDEO_INFO_TYPE.CUI_VIDEO_COLOR, ref videoInfo, 0);
                status = true;
            }
            catch (Exception)
            {
                //we dont do anything here.
            }
            return status;


        }

        public bool IsLimitedRange
        {
            get
            {
                // dwInputYUVRange 1 is limited range and 2 is full range; any other value makes
                // both IsLimitedRange and IsFullRange false.
                return Current.dwInputYUVRange == 1;
            }
        }
        public bool IsFullRange
        {
            get
            {
                return Current.dwInputYUVRange == 2;
            }
        }

        /// <summary>
        /// Check Processamp is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsProcampSupported
        {
            get
            {
                // Every feature property reads VideoFeatures.Supported, so the first one used
                // triggers the driver query.
                return (VideoFeatures.Supported & 0x10) != 0;
            }
        }
        /// <summary>
        /// Check TCC is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsTCCSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x80) != 0;
            }
        }

        /// <summary>
        /// Check CVT is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsCVTSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x01) != 0;
            }
        }

        /// <summary>
        /// backup image color settings
        /// </summary>
        public _CUI_VIDEO_COLOR Backup
        {
            get
            {
                return backup;
            }
            set
            {
                backup = value;
            }
        }
        /// <summary>
        ///  Contructor
        /// </summary>
        public VideoColor()
        {
            // If the driver read throws, Current and backup keep the default-constructed values
            // assigned just before it.
            try
            {
                this.Current = new _CUI_VIDEO_COLOR();
                this.backup = new _CUI_VIDEO_COLOR();

                _CUI_VIDEO_INFO videoInfo = new _CUI_VIDEO_INFO();
                uint uiStatus = IgfxDH.DataHandler.get_VideoInfo(_CUI_VIDEO_INFO_TYPE.CUI_VIDEO_COLOR, ref videoInfo);
                Current = videoInfo.color;
                backup = Current;
            }
            catch (Exception)
            {
                //we dont do anything here.
            }

        }


    }

    /// <summary>
    /// VideoQuality
    /// This class handles the video quality settings
    /// </summary>
    public class VideoQuality
    {
        /// <summary>
        /// Values match dwNoiseReductionType: 0 for luma only and 1 for luma and chroma, as tested
        /// by IsLuma and IsLumaAndChroma.
        /// </summary>
        public enum MEDIA_NOISE_REDUCTION
        {
            Luma = 0,
            LumaAndChroma,
        }

        /// <summary>
        /// current image quality settings
        /// </summary>
        public _CUI_VIDEO_QUALITY Current;

        private _CUI_VIDEO_QUALITY backup;

        /// <summary>
        /// backup image quality settings
        /// </summary>
        public _CUI_VIDEO_QUALITY Backup
        {
            get
            {
                return backup;
            }
            set
            {
                backup = value;
            }
        }
     
        /// <summary>
        /// default contructor
        /// </summary>
        public VideoQuality()
        {
            try
            {
                // Same load pattern as VideoColor: defaults first, then the driver's quality
                // settings; on an exception the defaults remain.
                Current = new _CUI_VIDEO_QUALITY();
                Backup = new _CUI_VIDEO_QUALITY();

                _CUI_VIDEO_INFO videoInfo = new _CUI_VIDEO_INFO();
                uint uiStatus = IgfxDH.DataHandler.get_VideoInfo(_CUI_VIDEO_INFO_TYPE.CUI_VIDEO_QUALITY, ref videoInfo);
                Current = videoInfo.quality;
                Backup = Current;
            }
            catch (Exception)
            {
                //we dont do anything here.
            }
        }

        public VideoQuality(VideoQuality vq)
        {

        }
        
        

          /// <summary>
        /// IClonable member
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new VideoQuality(this);
        }


        /// <summary>
        /// Check FMD is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsFMDSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x04) != 0;
            }

        }
        /// <summary>
        /// Check Sharpness is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsSharpnessSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x40) != 0;
            }
        }
        /// <summary>
        /// Check STE is supported or not
        /// </summary>
        /// <returns></returns>
        public bool IsSTESupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x100) != 0;
            }
        }

        /// <summary>
        /// Check Image Stabilization is supported or not
        /// </summary>
        /// <returns>Image Stabilization is supported or not </returns>
        public bool IsImageStabilizationSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x400) != 0;
            }
        }
        /// <summary>
        /// This method gets the De-noise support
        /// </summary>
        /// <returns>De-noise value</returns>
        public bool IsDeNoiseSupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x08) != 0;
            }
        }
        /// <summary>
        /// Check whether ACE is supported or not
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsACESupported
        {
            get
            {
                return (VideoFeatures.Supported & 0x200) != 0;
            }
        }


        public bool IsLuma
        {
            get
            {
                // Any type value other than 0 or 1 makes both IsLuma and IsLumaAndChroma false.
                return Current.dwNoiseReductionType == (uint)MEDIA_NOISE_REDUCTION.Luma;
            }
        }
        public bool IsLumaAndChroma
        {
            get
            {
                return Current.dwNoiseReductionType == (uint)MEDIA_NOISE_REDUCTION.LumaAndChroma;
            }
        }

        /// <summary>
        /// Apply image quality settings
        /// </summary>
        public bool Set()
        {
            bool status = false;
            try
            {
                _CUI_VIDEO_INFO videoInfo = new _CUI_VIDEO_INFO();
                videoInfo.quality = Current;
                // Sends Current as the quality part of a CUI_VIDEO_QUALITY request; false means
                // the driver call threw, and Backup is left untouched either way.
                IgfxDH.DataHandler.set_VideoInfo(_CUI_VIDEO_INFO_TYPE.CUI_VIDEO_QUALITY, ref videoInfo, 0);
                status = true;
            }
            catch (Exception)
            {
                //we dont do anything here.
            }
            return status;
        }
   
    }

}
