// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): 3D settings per application (exe), shared by every instance.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace igfxDHNLib
{
    /// <summary>
    /// The 3D settings of one application. Get(exe) reads the stored record (or the defaults),
    /// Set(exe) stores the values of this instance; an empty exe name is the all-applications record.
    /// </summary>
    public class D3DApplicationSettingsClass
    {
        private const uint ScanComplete = 5942;

        private class Record
        {
            public _CUI_D3D_ANISOTROPIC_FILTERING Anisotropic;
            public _CUI_D3D_CMAA Cmaa;
            public _CUI_D3D_MSAA Msaa;
            public _CUI_D3D_VERTICAL_SYNC VerticalSync;
            public string FormalName;
        }

        private static readonly Dictionary<string, Record> records = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Games the driver knows, with their display names.</summary>
        private static readonly Dictionary<string, string> knownGames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "csgo.exe", "Counter-Strike: Global Offensive" },
            { "dota2.exe", "Dota 2" },
            { "LeagueofLegends.exe", "League of Legends" },
            { "Minecraft.exe", "Minecraft" },
            { "Overwatch.exe", "Overwatch" },
            { "RocketLeague.exe", "Rocket League" },
            { "witcher3.exe", "The Witcher 3: Wild Hunt" },
            { "WoW.exe", "World of Warcraft" },
        };

        public _CUI_D3D_ANISOTROPIC_FILTERING AnisotropicFilteringValue { get; set; }
        public _CUI_D3D_CMAA CMAAValue { get; set; }
        public _CUI_D3D_MSAA MSAAValue { get; set; }
        public _CUI_D3D_VERTICAL_SYNC VerticalSyncValue { get; set; }
        public string FormalAppName { get; set; }

        public _CUI_D3D_ANISOTROPIC_FILTERING AnisotropicFilteringDefault
        {
            get { return _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_USE_APP_SETTINGS; }
        }

        public _CUI_D3D_CMAA CMAADefault
        {
            get { return _CUI_D3D_CMAA.CUI_D3D_CMAA_MIN; }
        }

        public _CUI_D3D_MSAA MSAADefault
        {
            get { return _CUI_D3D_MSAA.CUI_D3D_MSAA_USE_APP_SETTINGS; }
        }

        public _CUI_D3D_VERTICAL_SYNC VerticalSyncDefault
        {
            get { return _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_APP_SETTINGS2; }
        }

        /// <summary>The exes that have a stored record.</summary>
        public string[] ListofAppProfileCreated
        {
            get
            {
                List<string> list = new List<string>();
                foreach (string exe in records.Keys)
                {
                    if (exe.Length > 0)
                    {
                        list.Add(exe);
                    }
                }
                return list.ToArray();
            }
        }

        /// <summary>The known games' exe names in lower case, as the program's scan compares them.</summary>
        public string[] MasterGameExeList
        {
            get { return new List<string>(knownGames.Keys).ConvertAll(exe => exe.ToLowerInvariant()).ToArray(); }
        }

        public void Get(string exe)
        {
            string key = exe ?? "";
            Record r;
            if (records.TryGetValue(key, out r))
            {
                AnisotropicFilteringValue = r.Anisotropic;
                CMAAValue = r.Cmaa;
                MSAAValue = r.Msaa;
                VerticalSyncValue = r.VerticalSync;
                FormalAppName = r.FormalName;
                return;
            }
            AnisotropicFilteringValue = AnisotropicFilteringDefault;
            CMAAValue = CMAADefault;
            MSAAValue = MSAADefault;
            VerticalSyncValue = VerticalSyncDefault;
            FormalAppName = FormalNameOf(key);
        }

        public void Set(string exe)
        {
            string key = exe ?? "";
            Record r = new Record();
            r.Anisotropic = AnisotropicFilteringValue;
            r.Cmaa = CMAAValue;
            r.Msaa = MSAAValue;
            r.VerticalSync = VerticalSyncValue;
            r.FormalName = string.IsNullOrEmpty(FormalAppName) ? FormalNameOf(key) : FormalAppName;
            records[key] = r;
        }

        public void DeleteAppProfile(string exe)
        {
            records.Remove(exe ?? "");
        }

        /// <summary>
        /// The known games are fixed on this machine, so the scan is done at once: like the driver,
        /// it then posts SCAN_3D_APPLICATION_COMPLETE to the program's main window.
        /// </summary>
        public void ScanInstalledApplications()
        {
            PostMessageW(Process.GetCurrentProcess().MainWindowHandle, ScanComplete, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("user32.dll")]
        private static extern bool PostMessageW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        private static string FormalNameOf(string exe)
        {
            string name;
            if (knownGames.TryGetValue(exe, out name))
            {
                return name;
            }
            return exe.Length == 0 ? "" : Path.GetFileNameWithoutExtension(exe);
        }
    }
}
