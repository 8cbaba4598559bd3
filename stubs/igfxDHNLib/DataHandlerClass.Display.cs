// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): displays, topology, modes, scaling, collage, EDID, HDMI infoframe and custom modes.
using System;
using System.Collections.Generic;

namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        // Mode types held in dwOpMode (one bit each).
        private const uint TypeSingle = 1, TypeTwin = 2, TypeClone2 = 4, TypeExtended2 = 8, TypeClone3 = 16, TypeExtended3 = 32;
        private const uint TypeClone4 = 64, TypeExtended4 = 128, TypeCollageH2 = 256, TypeCollageV2 = 512, TypeCollageH3 = 1024, TypeCollageV3 = 2048;
        private const uint TypeHybrid = 4096;
        private const uint TopologyOnlyFlag = 0x10;
        private const uint CollageGet = 0, CollageValidate = 1, CollageEnable = 2, CollageDisable = 3;
        private const uint CustomModeRemove = 4;

        private CUI_GET_CURRCONFIG_ARGS current;
        private uint collageEnableFlag;
        private uint bezelCorrection;
        private _CUI_BEZEL_VALUES[] bezels = new _CUI_BEZEL_VALUES[2];

        /// <summary>Default configuration: extended desktop over all three displays, panel primary.</summary>
        private void InitTopology()
        {
            for (int i = 0; i < bezels.Length; i++)
            {
                bezels[i].lMaxBezelX = 100;
                bezels[i].lMaxBezelY = 100;
            }
            CUI_GET_CURRCONFIG_ARGS cfg = new CUI_GET_CURRCONFIG_ARGS();
            cfg.systemTopology.dwOpMode = TypeExtended3;
            cfg.systemTopology.dwNumOfPaths = 3;
            cfg.systemTopology.pathInfo = new CUI_PATH_INFO[MaxPaths];
            cfg.systemTopology.pathInfo[0].dwTargetId = PanelId;
            cfg.systemTopology.pathInfo[1].dwTargetId = HdmiId;
            cfg.systemTopology.pathInfo[2].dwTargetId = DpId;
            current.systemTopology.pathInfo = new CUI_PATH_INFO[MaxPaths];
            ApplyConfig(cfg, 0);
        }

        private static OPMODE OpmodeOf(uint type)
        {
            switch (type)
            {
                case TypeSingle: return OPMODE.OPM_SINGLE_ONLY;
                case TypeTwin: return OPMODE.OPM_TWIN_VIEW;
                case TypeClone2: case TypeClone3: case TypeClone4: return OPMODE.OPM_CLONE;
                case TypeExtended2: case TypeExtended3: case TypeExtended4: return OPMODE.OPM_EXTENDED;
                case TypeCollageH2: case TypeCollageV2: case TypeCollageH3: case TypeCollageV3: return OPMODE.OPM_COLLAGE;
                case TypeHybrid: return OPMODE.OPM_HYBRID;
                default: return OPMODE.OPMODE_NONE;
            }
        }

        private static uint TypeOf(OPMODE opmode, uint count, uint layout)
        {
            switch (opmode)
            {
                case OPMODE.OPM_SINGLE_ONLY: return TypeSingle;
                case OPMODE.OPM_TWIN_VIEW: return TypeTwin;
                case OPMODE.OPM_CLONE: return count >= 4 ? TypeClone4 : (count == 3 ? TypeClone3 : TypeClone2);
                case OPMODE.OPM_EXTENDED: return count >= 4 ? TypeExtended4 : (count == 3 ? TypeExtended3 : TypeExtended2);
                case OPMODE.OPM_COLLAGE:
                    if (count >= 3)
                    {
                        return layout == 2 ? TypeCollageV3 : TypeCollageH3;
                    }
                    return layout == 2 ? TypeCollageV2 : TypeCollageH2;
                case OPMODE.OPM_HYBRID: return TypeHybrid;
                default: return 0;
            }
        }

        private static uint CollageLayoutOf(uint type)
        {
            if (type == TypeCollageH2 || type == TypeCollageH3)
            {
                return 1;
            }
            return (type == TypeCollageV2 || type == TypeCollageV3) ? 2u : 0u;
        }

        public OPMODE get_OpmodeFromModeType(OPMODE_TYPE modeType)
        {
            return OpmodeOf((uint)modeType);
        }

        public OPMODE_TYPE get_ModeTypeFromOpmode(OPMODE opmode, uint numDisplays, CUI_COLLAGE_TYPE collageType)
        {
            return (OPMODE_TYPE)TypeOf(opmode, numDisplays, (uint)collageType);
        }

        // Current configuration -----------------------------------------------------------------

        public uint get_CurrentConfig(ref CUI_GET_CURRCONFIG_ARGS config)
        {
            config = Clone(current);
            return 0;
        }

        public void set_CurrentConfig(ref CUI_GET_CURRCONFIG_ARGS config, uint flags)
        {
            ApplyConfig(config, flags);
        }

        /// <summary>
        /// Makes cfg the current configuration: keeps present targets only, snaps each mode to the
        /// display's table (or keeps the existing mode with the topology-only flag), lays out the
        /// desktop and records collage state.
        /// </summary>
        private void ApplyConfig(CUI_GET_CURRCONFIG_ARGS cfg, uint flags)
        {
            CUI_TOPOLOGY given = Clone(cfg.systemTopology);
            List<CUI_PATH_INFO> paths = new List<CUI_PATH_INFO>();
            uint count = Math.Min(given.dwNumOfPaths, (uint)MaxPaths);
            for (int i = 0; i < count && given.pathInfo != null && i < given.pathInfo.Length; i++)
            {
                if (IsPresent(given.pathInfo[i].dwTargetId) && !paths.Exists(p => p.dwTargetId == given.pathInfo[i].dwTargetId))
                {
                    paths.Add(given.pathInfo[i]);
                }
            }
            if (paths.Count == 0)
            {
                return;
            }
            OPMODE opmode = OpmodeOf(given.dwOpMode);
            if (opmode == OPMODE.OPMODE_NONE || opmode == OPMODE.OPM_TWIN_VIEW || opmode == OPMODE.OPM_HYBRID)
            {
                opmode = paths.Count == 1 ? OPMODE.OPM_SINGLE_ONLY : OPMODE.OPM_EXTENDED;
            }
            if (paths.Count == 1)
            {
                opmode = OPMODE.OPM_SINGLE_ONLY;
            }
            else if (opmode == OPMODE.OPM_SINGLE_ONLY)
            {
                paths.RemoveRange(1, paths.Count - 1);
            }
            if (opmode == OPMODE.OPM_COLLAGE && paths.Exists(p => FindDisplay(p.dwTargetId).Type == CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY))
            {
                opmode = OPMODE.OPM_EXTENDED;
            }
            uint layout = CollageLayoutOf(given.dwOpMode);
            if (layout == 0)
            {
                layout = given.collageConfig.dwCollageLayout == 2 ? 2u : 1u;
            }

            CUI_TOPOLOGY t = new CUI_TOPOLOGY();
            t.dwNumOfPaths = (uint)paths.Count;
            t.dwOpMode = TypeOf(opmode, t.dwNumOfPaths, layout);
            t.bIsIDDCRotSupported = 0;
            t.pinnedDisplayIndexMask = given.pinnedDisplayIndexMask;
            t.pathInfo = new CUI_PATH_INFO[MaxPaths];
            for (int i = 0; i < paths.Count; i++)
            {
                CUI_PATH_INFO path = paths[i];
                SimDisplay d = FindDisplay(path.dwTargetId);
                int old = CurrentPathIndex(path.dwTargetId);
                if ((flags & TopologyOnlyFlag) != 0 && old >= 0)
                {
                    path.modeInfo = current.systemTopology.pathInfo[old].modeInfo;
                    path.overrideScaling = current.systemTopology.pathInfo[old].overrideScaling;
                }
                else if (path.modeInfo.wSourceX == 0 || path.modeInfo.wSourceY == 0)
                {
                    path.modeInfo = old >= 0 ? current.systemTopology.pathInfo[old].modeInfo : NativeModeInfo(d);
                }
                if (opmode == OPMODE.OPM_CLONE)
                {
                    CloneResolution(paths, ref path.modeInfo, i == 0 ? path.modeInfo : t.pathInfo[0].modeInfo);
                }
                FixMode(d, ref path.modeInfo);
                RememberScaling(d, path.modeInfo.systemCompensation.stCurrentCompensation);
                path.dwSourceId = (opmode == OPMODE.OPM_EXTENDED) ? (uint)i : 0;
                path.eImpOrdinal = (CUI_IMP_ORDINAL)(i + 1);
                t.pathInfo[i] = path;
            }
            t.collageConfig.bezelValues = Clone(bezels);
            t.collageConfig.dwEnableBezelCorrection = bezelCorrection;
            if (opmode == OPMODE.OPM_COLLAGE)
            {
                collageEnableFlag = 1;
                t.collageConfig.dwCollageLayout = layout;
                if (given.collageConfig.bezelValues != null)
                {
                    StoreBezels(given.collageConfig.bezelValues, given.collageConfig.dwEnableBezelCorrection);
                    t.collageConfig.bezelValues = Clone(bezels);
                    t.collageConfig.dwEnableBezelCorrection = bezelCorrection;
                }
            }
            t.collageConfig.dwEnableCollageMode = collageEnableFlag;
            LayOut(ref t, opmode);
            current.systemTopology = t;
        }

        /// <summary>Clone shows one desktop: every path takes the wanted resolution if all cloned displays have it, else the largest they share.</summary>
        private void CloneResolution(List<CUI_PATH_INFO> paths, ref CUI_MODE_INFO mode, CUI_MODE_INFO wanted)
        {
            List<SimMode> common = null;
            foreach (CUI_PATH_INFO p in paths)
            {
                List<SimMode> modes = ModesOf(FindDisplay(p.dwTargetId));
                common = common == null ? modes : common.FindAll(m => modes.Exists(o => o.X == m.X && o.Y == m.Y));
            }
            SimMode pick = new SimMode();
            foreach (SimMode m in common)
            {
                if (m.X == wanted.wSourceX && m.Y == wanted.wSourceY)
                {
                    pick = m;
                    break;
                }
                if (m.X * m.Y > pick.X * pick.Y)
                {
                    pick = m;
                }
            }
            if (pick.X != 0)
            {
                mode.wSourceX = pick.X;
                mode.wSourceY = pick.Y;
            }
        }

        private int CurrentPathIndex(uint targetId)
        {
            for (int i = 0; i < current.systemTopology.dwNumOfPaths && current.systemTopology.pathInfo != null; i++)
            {
                if (current.systemTopology.pathInfo[i].dwTargetId == targetId)
                {
                    return i;
                }
            }
            return -1;
        }

        private CUI_MODE_INFO NativeModeInfo(SimDisplay d)
        {
            CUI_MODE_INFO m = new CUI_MODE_INFO();
            m.wSourceX = d.Native.X;
            m.wSourceY = d.Native.Y;
            m.wRefreshRate = d.Native.Rate;
            m.wColorBPP = Bpp;
            m.wRotation = RotateNone;
            m.systemCompensation.stCurrentCompensation.wCompensation = d.PreferredCompensation;
            return m;
        }

        /// <summary>Snaps a path mode to the display's table: resolution, nearest refresh rate, depth, rotation and scaling.</summary>
        private void FixMode(SimDisplay d, ref CUI_MODE_INFO m)
        {
            List<SimMode> table = ModesOf(d);
            bool interlaced = m.bIsProgressive == _CUI_SCAN_LINE_ORDER.CUI_INTERLACED;
            ushort wantX = m.wSourceX, wantY = m.wSourceY;
            List<SimMode> sameRes = table.FindAll(x => x.X == wantX && x.Y == wantY);
            if (sameRes.Count == 0)
            {
                sameRes = table.FindAll(x => x.X == d.Native.X && x.Y == d.Native.Y);
                m.wSourceX = d.Native.X;
                m.wSourceY = d.Native.Y;
            }
            SimMode best = sameRes[0];
            foreach (SimMode x in sameRes)
            {
                int score = Math.Abs(x.Rate - m.wRefreshRate) + (x.Interlaced == interlaced ? 0 : 1000);
                int bestScore = Math.Abs(best.Rate - m.wRefreshRate) + (best.Interlaced == interlaced ? 0 : 1000);
                if (score < bestScore)
                {
                    best = x;
                }
            }
            m.wRefreshRate = best.Rate;
            m.bIsProgressive = best.Interlaced ? _CUI_SCAN_LINE_ORDER.CUI_INTERLACED : _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE;
            m.wColorBPP = Bpp;
            if (m.wRotation != 1 && m.wRotation != 2 && m.wRotation != 4 && m.wRotation != 8)
            {
                m.wRotation = RotateNone;
            }
            ushort caps = d.CompensationCaps;
            m.systemCompensation.stCompensationCaps.wCompensation = caps;
            m.systemCompensation.stCompensationCaps.wCustomX = 100;
            m.systemCompensation.stCompensationCaps.wCustomY = 100;
            m.stPreferredCompensation.wCompensation = d.PreferredCompensation;
            if ((m.systemCompensation.stCurrentCompensation.wCompensation & caps) == 0)
            {
                m.systemCompensation.stCurrentCompensation.wCompensation = d.PreferredCompensation;
            }
            if (m.systemCompensation.stCurrentCompensation.wCompensation == 8 && m.systemCompensation.stCurrentCompensation.wCustomX == 0
                && m.systemCompensation.stCurrentCompensation.wCustomY == 0)
            {
                m.systemCompensation.stCurrentCompensation.wCustomX = (ushort)d.CustomScalingX;
                m.systemCompensation.stCurrentCompensation.wCustomY = (ushort)d.CustomScalingY;
            }
        }

        private static void RememberScaling(SimDisplay d, CUI_COMPENSATION_ARGS c)
        {
            d.AspectOption = c.wCompensation;
            if (c.wCompensation == 8 && c.wCustomX != 0 && c.wCustomY != 0)
            {
                d.CustomScalingX = Math.Min(c.wCustomX, (ushort)100);
                d.CustomScalingY = Math.Min(c.wCustomY, (ushort)100);
            }
        }

        /// <summary>Desktop rectangles: side by side for extended (unless the caller's layout is valid), stacked or tiled for collage, one origin otherwise.</summary>
        private void LayOut(ref CUI_TOPOLOGY t, OPMODE opmode)
        {
            int n = (int)t.dwNumOfPaths;
            bool keep = opmode == OPMODE.OPM_EXTENDED;
            for (int i = 0; i < n && keep; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (Overlap(t.pathInfo[i], t.pathInfo[j]))
                    {
                        keep = false;
                        break;
                    }
                }
            }
            int x = 0, y = 0;
            int originX = keep ? t.pathInfo[0].iLeft : 0, originY = keep ? t.pathInfo[0].iTop : 0;
            for (int i = 0; i < n; i++)
            {
                int w = Width(t.pathInfo[i].modeInfo), h = Height(t.pathInfo[i].modeInfo);
                int left = 0, top = 0;
                if (keep)
                {
                    left = t.pathInfo[i].iLeft - originX;
                    top = t.pathInfo[i].iTop - originY;
                }
                else if (opmode == OPMODE.OPM_EXTENDED || (opmode == OPMODE.OPM_COLLAGE && t.collageConfig.dwCollageLayout != 2))
                {
                    left = x;
                }
                else if (opmode == OPMODE.OPM_COLLAGE)
                {
                    top = y;
                }
                x += w;
                y += h;
                t.pathInfo[i].iLeft = left;
                t.pathInfo[i].iTop = top;
                t.pathInfo[i].iRight = left + w;
                t.pathInfo[i].iBottom = top + h;
                SimDisplay d = FindDisplay(t.pathInfo[i].dwTargetId);
                d.Left = left;
                d.Top = top;
            }
        }

        private static int Width(CUI_MODE_INFO m)
        {
            return (m.wRotation == 1 || m.wRotation == 4) ? m.wSourceY : m.wSourceX;
        }

        private static int Height(CUI_MODE_INFO m)
        {
            return (m.wRotation == 1 || m.wRotation == 4) ? m.wSourceX : m.wSourceY;
        }

        private static bool Overlap(CUI_PATH_INFO a, CUI_PATH_INFO b)
        {
            int aw = Width(a.modeInfo), ah = Height(a.modeInfo), bw = Width(b.modeInfo), bh = Height(b.modeInfo);
            return a.iLeft < b.iLeft + bw && b.iLeft < a.iLeft + aw && a.iTop < b.iTop + bh && b.iTop < a.iTop + ah;
        }

        public int get_AreTopologiesSame(ref CUI_TOPOLOGY first, ref CUI_TOPOLOGY second)
        {
            if (first.dwOpMode != second.dwOpMode || first.dwNumOfPaths != second.dwNumOfPaths)
            {
                return 0;
            }
            for (int i = 0; i < first.dwNumOfPaths; i++)
            {
                if (first.pathInfo == null || second.pathInfo == null || i >= first.pathInfo.Length || i >= second.pathInfo.Length
                    || first.pathInfo[i].dwTargetId != second.pathInfo[i].dwTargetId)
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>Fixes path index of the caller's config in place: nearest valid refresh rate, depth and scaling for the chosen resolution.</summary>
        public void set_UpdateSelectedConfig(uint index, ref CUI_GET_CURRCONFIG_ARGS config, uint mask)
        {
            if (config.systemTopology.pathInfo == null || index >= config.systemTopology.pathInfo.Length)
            {
                return;
            }
            SimDisplay d = FindDisplay(config.systemTopology.pathInfo[index].dwTargetId);
            if (d == null)
            {
                return;
            }
            CUI_GET_CURRCONFIG_ARGS copy = Clone(config);
            FixMode(d, ref copy.systemTopology.pathInfo[index].modeInfo);
            CUI_PATH_INFO path = copy.systemTopology.pathInfo[index];
            path.iRight = path.iLeft + Width(path.modeInfo);
            path.iBottom = path.iTop + Height(path.modeInfo);
            copy.systemTopology.pathInfo[index] = path;
            config = copy;
        }

        // Displays ------------------------------------------------------------------------------

        public uint get_AvailableDisplays(ref CUI_AVAILABLE_DISPLAYS available)
        {
            available = new CUI_AVAILABLE_DISPLAYS();
            available.DisplayDevices = new CUI_DISPLAY_DEVICE[24];
            for (int i = 0; i < displays.Count; i++)
            {
                available.DisplayDevices[i].ulCUIID = displays[i].Id;
                available.DisplayDevices[i].ulDisplayType = displays[i].Type;
            }
            available.dwTotalDisplays = (uint)displays.Count;
            return 0;
        }

        /// <summary>A rejection list: one target pipe per display, so every pair and triple is allowed.</summary>
        public uint get_UnSupportedConfig(ref CUI_UNSUPPORTED_CONFIG config)
        {
            config = new CUI_UNSUPPORTED_CONFIG();
            config.dwAvailDev = (uint)displays.Count;
            config.dwDevices = new ushort[16];
            config.dwTargetPipes = new int[16];
            for (int i = 0; i < displays.Count; i++)
            {
                config.dwDevices[i] = (ushort)displays[i].Id;
                config.dwTargetPipes[i] = 1;
            }
            config.dwNumOfDisplaysPerConfig = new uint[] { 1, (uint)displays.Count, (uint)displays.Count };
            config.dwNumOfInvalidConfigs = 0;
            config.ConfigList = new CUI_DEVICE_CONFIG[0];
            return 0;
        }

        public CUI_DISPLAY_TYPE get_DisplayType(uint deviceId)
        {
            SimDisplay d = FindDisplay(deviceId);
            return d == null ? CUI_DISPLAY_TYPE.IGFX_UNINITIALIZED : d.Type;
        }

        public uint get_DeviceInfo(uint deviceId, ref _CUI_DEVICE_INFO info)
        {
            info = new _CUI_DEVICE_INFO();
            SimDisplay d = FindDisplay(deviceId);
            if (d == null)
            {
                return 1;
            }
            info.dwDeviceID = d.Id;
            info.NativeMode.vmHzRes = d.Native.X;
            info.NativeMode.vmVtRes = d.Native.Y;
            info.NativeMode.vmRefreshRate = d.Native.Rate;
            info.NativeMode.vmPixelDepth = Bpp;
            info.bIsHDMIDevice = d.Type == CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY ? 1 : 0;
            return 0;
        }

        public uint get_DisplayInfo(uint deviceId, ref CUI_DISPLAY_INFO info)
        {
            SimDisplay d = FindDisplay(deviceId);
            info = new CUI_DISPLAY_INFO();
            info.displayName = ToUShorts(d == null ? "" : d.Name, 64);
            info.serialNum = ToUShorts(d == null ? "" : d.Serial, 64);
            return d == null ? 1u : 0u;
        }

        public string get_DisplayNameFromRegistry(string serial)
        {
            foreach (SimDisplay d in displays)
            {
                if (d.Serial == serial)
                {
                    return d.Name;
                }
            }
            return "";
        }

        public int get_IsPotraitPanel(uint deviceId)
        {
            return 0;
        }

        public uint get_ConnectorInfo(uint deviceId, ref _CUI_CONNECTOR_INFO info)
        {
            SimDisplay d = FindDisplay(deviceId);
            info.dwAttachedConnector = d == null ? 0 : d.Connector;
            return 0;
        }

        public uint get_VRRInformation(ref _CUI_VRR_INFO info)
        {
            SimDisplay d = FindDisplay(info.dwDeviceID);
            info.dwMinimum = d == null ? 0 : d.VrrMin;
            info.dwMaximum = d == null ? 0 : d.VrrMax;
            return 0;
        }

        public void get_IntelDisplaysPosition(ref _CUI_INTEL_DISPLAYS_POSITION position)
        {
            SimDisplay d = FindDisplay(position.dwDisplayUID);
            position.Left = d == null ? 0 : d.Left;
            position.Top = d == null ? 0 : d.Top;
        }

        public int ForceDetectDisplay
        {
            get { return 1; }
        }

        public int Is2_2kDisplaysConnected
        {
            get { return 0; }
        }

        /// <summary>Fills the per-bit device list of a mask into the caller's array, in place.</summary>
        public void get_GetDeviceList(uint deviceMask, uint[] list)
        {
            if (list == null)
            {
                return;
            }
            int slot = 0;
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = 0;
            }
            for (int bit = 0; bit < 32 && slot < list.Length; bit++)
            {
                uint id = 1u << bit;
                if ((deviceMask & id) != 0 && IsPresent(id))
                {
                    list[slot++] = id;
                }
            }
        }

        public uint get_RotationCaps(ref CUI_DYNAMIC_ROTATION_CAPS caps)
        {
            caps.dwCombinedRotCaps = 1 | 2 | 4 | 8;
            return 0;
        }

        public int get_PanelFittingMenuSupport(uint deviceId)
        {
            SimDisplay d = FindDisplay(deviceId);
            return (d != null && d.PanelFitting) ? 1 : 0;
        }

        // Modes ---------------------------------------------------------------------------------

        /// <summary>The display's table plus its custom modes (at 60 Hz).</summary>
        private List<SimMode> ModesOf(SimDisplay d)
        {
            List<SimMode> modes = new List<SimMode>(d.Modes);
            foreach (_CUI_BASIC_MODE c in d.CustomModes)
            {
                SimMode m = new SimMode((ushort)c.dwHActive, (ushort)c.dwVActive, 60);
                if (!modes.Exists(x => x.X == m.X && x.Y == m.Y && x.Rate == m.Rate && !x.Interlaced))
                {
                    modes.Add(m);
                }
            }
            return modes;
        }

        private CUI_MODE_INFO ModeInfoOf(SimDisplay d, SimMode m)
        {
            CUI_MODE_INFO info = new CUI_MODE_INFO();
            info.wSourceX = m.X;
            info.wSourceY = m.Y;
            info.wRefreshRate = m.Rate;
            info.bIsProgressive = m.Interlaced ? _CUI_SCAN_LINE_ORDER.CUI_INTERLACED : _CUI_SCAN_LINE_ORDER.CUI_PROGRESSIVE;
            info.wColorBPP = Bpp >> 2;
            info.wRotation = RotateNone;
            info.systemCompensation.stCompensationCaps.wCompensation = d.CompensationCaps;
            info.systemCompensation.stCompensationCaps.wCustomX = 100;
            info.systemCompensation.stCompensationCaps.wCustomY = 100;
            info.systemCompensation.stCurrentCompensation.wCompensation = d.PreferredCompensation;
            info.stPreferredCompensation.wCompensation = d.PreferredCompensation;
            return info;
        }

        private void FillModes(ref CUI_MODE_ENUM_ARGS args, SimDisplay d, List<SimMode> modes)
        {
            args.modeInfo = new CUI_MODE_INFO[modes.Count];
            for (int i = 0; i < modes.Count; i++)
            {
                args.modeInfo[i] = ModeInfoOf(d, modes[i]);
            }
            args.dwNumOfModes = (uint)modes.Count;
        }

        /// <summary>
        /// The modes of a target under a topology, sorted and grouped by resolution: for clone the
        /// modes every cloned display shares, for collage the one combined desktop mode.
        /// </summary>
        public void get_GraphicsModeList(ref CUI_MODE_ENUM_ARGS args, uint targetId, ref CUI_TOPOLOGY topology)
        {
            args = new CUI_MODE_ENUM_ARGS();
            SimDisplay d = FindDisplay(targetId);
            if (d == null)
            {
                args.modeInfo = new CUI_MODE_INFO[0];
                return;
            }
            List<SimMode> modes = ModesOf(d);
            OPMODE opmode = OpmodeOf(topology.dwOpMode);
            if (opmode == OPMODE.OPM_CLONE && topology.pathInfo != null)
            {
                for (int i = 0; i < topology.dwNumOfPaths && i < topology.pathInfo.Length; i++)
                {
                    SimDisplay other = FindDisplay(topology.pathInfo[i].dwTargetId);
                    if (other != null && other != d)
                    {
                        List<SimMode> otherModes = ModesOf(other);
                        modes = modes.FindAll(m => otherModes.Exists(o => o.X == m.X && o.Y == m.Y && o.Rate == m.Rate && o.Interlaced == m.Interlaced));
                    }
                }
            }
            else if (opmode == OPMODE.OPM_COLLAGE)
            {
                uint n = Math.Max(topology.dwNumOfPaths, 1);
                bool vertical = CollageLayoutOf(topology.dwOpMode) == 2;
                modes = new List<SimMode>();
                modes.Add(new SimMode((ushort)(vertical ? d.Native.X : d.Native.X * n), (ushort)(vertical ? d.Native.Y * n : d.Native.Y), 60));
            }
            modes.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : (a.Y != b.Y ? a.Y.CompareTo(b.Y) : b.Rate.CompareTo(a.Rate)));
            FillModes(ref args, d, modes);
            args.optimalMode = (opmode == OPMODE.OPM_COLLAGE && modes.Count > 0) ? args.modeInfo[0] : ModeInfoOf(d, d.Native);
            args.dwFlags = 0;
        }

        /// <summary>The modes the display's EDID lists (its own table, without custom modes).</summary>
        public uint get_EDIDModes(uint deviceId, ref CUI_MODE_ENUM_ARGS args)
        {
            args = new CUI_MODE_ENUM_ARGS();
            SimDisplay d = FindDisplay(deviceId);
            FillModes(ref args, d, d == null ? new List<SimMode>() : d.Modes);
            if (d != null)
            {
                args.optimalMode = ModeInfoOf(d, d.Native);
            }
            return d == null ? 1u : 0u;
        }

        // Scaling -------------------------------------------------------------------------------

        public void get_GetScalingWithGivenConfig(ref _CUI_ASPECT_OPTIONS aspect, ref CUI_GET_CURRCONFIG_ARGS config)
        {
            SimDisplay d = FindDisplay(aspect.dwDeviceID);
            if (d == null)
            {
                aspect.dwSupportedAspectOption = 0;
                return;
            }
            aspect.dwSupportedAspectOption = d.CompensationCaps;
            aspect.dwPreferredAspectOption = d.PreferredCompensation;
            aspect.dwCurrentAspectOption = (d.AspectOption & aspect.dwSupportedAspectOption) != 0 ? d.AspectOption : d.PreferredCompensation;
            aspect.customScalingX.dwCustomActionCurrent = d.CustomScalingX;
            aspect.customScalingY.dwCustomActionCurrent = d.CustomScalingY;
        }

        /// <summary>Stores the scaling (and custom scaling) of a display; its current path follows.</summary>
        public void set_ScalingData(ref _CUI_ASPECT_OPTIONS aspect, uint flags)
        {
            SimDisplay d = FindDisplay(aspect.dwDeviceID);
            if (d == null || (aspect.dwCurrentAspectOption & d.CompensationCaps) == 0)
            {
                return;
            }
            d.AspectOption = aspect.dwCurrentAspectOption;
            if (aspect.dwCurrentAspectOption == 8)
            {
                d.CustomScalingX = Math.Min(aspect.customScalingX.dwCustomActionCurrent, 100u);
                d.CustomScalingY = Math.Min(aspect.customScalingY.dwCustomActionCurrent, 100u);
            }
            int i = CurrentPathIndex(d.Id);
            if (i >= 0)
            {
                CUI_COMPENSATION_ARGS c = new CUI_COMPENSATION_ARGS();
                c.wCompensation = (ushort)d.AspectOption;
                if (d.AspectOption == 8)
                {
                    c.wCustomX = (ushort)d.CustomScalingX;
                    c.wCustomY = (ushort)d.CustomScalingY;
                }
                current.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation = c;
            }
        }

        // Collage -------------------------------------------------------------------------------

        public uint get_CollageStatus(ref CUI_ENABLE_COLLAGE status)
        {
            status.dwEnableCollage = collageEnableFlag;
            return 0;
        }

        /// <summary>The collage switch; the current configuration carries it in dwEnableCollageMode.</summary>
        public void set_CollageStatus(ref CUI_ENABLE_COLLAGE status, uint flags)
        {
            collageEnableFlag = status.dwEnableCollage == 0 ? 0u : 1u;
            current.systemTopology.collageConfig.dwEnableCollageMode = collageEnableFlag;
        }

        public uint get_CollageConfiguration(ref _CUI_COLLAGE_CONFIGURATION config)
        {
            uint op = config.dwCollageOp;
            config = new _CUI_COLLAGE_CONFIGURATION();
            config.dwCollageOp = op;
            config.bCollageSupport = ExternalDisplayCount() >= 2 ? 1 : 0;
            config.dwCollageDisplays = new uint[MaxPaths];
            bool collage = OpmodeOf(current.systemTopology.dwOpMode) == OPMODE.OPM_COLLAGE;
            if (collage)
            {
                config.dwCollageLayout = CollageLayoutOf(current.systemTopology.dwOpMode);
                for (int i = 0; i < current.systemTopology.dwNumOfPaths; i++)
                {
                    config.dwCollageDisplays[i] = current.systemTopology.pathInfo[i].dwTargetId;
                }
            }
            config.dwEnableBezelCorrection = bezelCorrection;
            config.bezelValues = Clone(bezels);
            config.dwStatus = collage ? 1u : 0u;
            return 0;
        }

        /// <summary>Validate writes bValidConfig; enable makes the displays a collage; disable goes back to extended.</summary>
        public void set_CollageConfiguration(ref _CUI_COLLAGE_CONFIGURATION config, uint flags)
        {
            List<uint> members = new List<uint>();
            bool valid = config.dwCollageDisplays != null && (config.dwCollageLayout == 1 || config.dwCollageLayout == 2);
            for (int i = 0; valid && i < config.dwCollageDisplays.Length; i++)
            {
                uint id = config.dwCollageDisplays[i];
                if (id == 0)
                {
                    continue;
                }
                SimDisplay d = FindDisplay(id);
                if (d == null || d.Type == CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY || members.Contains(id))
                {
                    valid = false;
                }
                members.Add(id);
            }
            valid = valid && members.Count >= 2 && members.Count <= MaxPaths;
            if (config.dwCollageOp == CollageValidate)
            {
                config.bValidConfig = valid ? 1 : 0;
                return;
            }
            if (config.dwCollageOp == CollageEnable && valid)
            {
                if (config.bezelValues != null)
                {
                    StoreBezels(config.bezelValues, config.dwEnableBezelCorrection);
                }
                CUI_GET_CURRCONFIG_ARGS cfg = new CUI_GET_CURRCONFIG_ARGS();
                cfg.systemTopology.dwNumOfPaths = (uint)members.Count;
                cfg.systemTopology.dwOpMode = TypeOf(OPMODE.OPM_COLLAGE, (uint)members.Count, config.dwCollageLayout);
                cfg.systemTopology.pathInfo = new CUI_PATH_INFO[MaxPaths];
                for (int i = 0; i < members.Count; i++)
                {
                    cfg.systemTopology.pathInfo[i].dwTargetId = members[i];
                    cfg.systemTopology.pathInfo[i].modeInfo = NativeModeInfo(FindDisplay(members[i]));
                }
                cfg.systemTopology.collageConfig.dwCollageLayout = config.dwCollageLayout;
                ApplyConfig(cfg, 0);
                config.bValidConfig = 1;
            }
            else if (config.dwCollageOp == CollageDisable && OpmodeOf(current.systemTopology.dwOpMode) == OPMODE.OPM_COLLAGE)
            {
                CUI_GET_CURRCONFIG_ARGS cfg = Clone(current);
                cfg.systemTopology.dwOpMode = TypeOf(OPMODE.OPM_EXTENDED, cfg.systemTopology.dwNumOfPaths, 0);
                for (int i = 0; i < cfg.systemTopology.dwNumOfPaths; i++)
                {
                    cfg.systemTopology.pathInfo[i].iLeft = cfg.systemTopology.pathInfo[i].iTop = 0;
                }
                ApplyConfig(cfg, 0);
            }
        }

        private int ExternalDisplayCount()
        {
            return displays.FindAll(d => d.Type != CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY).Count;
        }

        private void StoreBezels(_CUI_BEZEL_VALUES[] values, uint enable)
        {
            for (int i = 0; i < bezels.Length && i < values.Length; i++)
            {
                bezels[i].lBezelX = Math.Max(0, Math.Min(values[i].lBezelX, bezels[i].lMaxBezelX));
                bezels[i].lBezelY = Math.Max(0, Math.Min(values[i].lBezelY, bezels[i].lMaxBezelY));
            }
            bezelCorrection = enable;
        }

        public void get_bezelValues(ref CUI_GET_CURRCONFIG_ARGS config)
        {
            config.systemTopology.collageConfig.bezelValues = Clone(bezels);
            config.systemTopology.collageConfig.dwEnableBezelCorrection = bezelCorrection;
        }

        public void set_bezelValues(ref CUI_GET_CURRCONFIG_ARGS config, uint flags)
        {
            if (config.systemTopology.collageConfig.bezelValues == null)
            {
                return;
            }
            StoreBezels(config.systemTopology.collageConfig.bezelValues, config.systemTopology.collageConfig.dwEnableBezelCorrection);
            current.systemTopology.collageConfig.bezelValues = Clone(bezels);
            current.systemTopology.collageConfig.dwEnableBezelCorrection = bezelCorrection;
        }

        // HDMI AVI infoframe --------------------------------------------------------------------

        public uint get_AVIInfoFrame(uint deviceId, ref CUI_AVI_INFOFRAME frame)
        {
            SimDisplay d = FindDisplay(deviceId);
            if (d == null || d.Type != CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY)
            {
                frame = new CUI_AVI_INFOFRAME();
                frame.ErrorInfo.bErrorOccured = 1;
                return 1;
            }
            frame = d.Avi;
            frame.barInfo = new byte[8];
            return 0;
        }

        public void set_AVIInfoFrame(uint deviceId, ref CUI_AVI_INFOFRAME frame, uint flags)
        {
            SimDisplay d = FindDisplay(deviceId);
            if (d == null || d.Type != CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY)
            {
                frame.ErrorInfo.bErrorOccured = 1;
                return;
            }
            d.Avi.bITContent = frame.bITContent;
            d.Avi.dwAspectRatio = frame.dwAspectRatio;
            d.Avi.dwQuantRange = frame.dwQuantRange;
            frame.ErrorInfo.bErrorOccured = 0;
        }

        // EDID ----------------------------------------------------------------------------------

        /// <summary>The EDID base block split into its parts; the simulated displays carry no extension block.</summary>
        public uint get_EDIDV1Data(uint deviceId, ref _CUI_EDID_INFO info)
        {
            SimDisplay d = FindDisplay(deviceId);
            uint block = info.dwEDIDBlock;
            info = new _CUI_EDID_INFO();
            info.dwDevice = deviceId;
            info.dwEDIDBlock = block;
            if (d == null || block != 0)
            {
                info.ErrorInfo.bErrorOccured = 1;
                return 1;
            }
            byte[] e = d.Edid;
            info.EDIDVersion = 256;
            _CUI_EDID_V1 v = new _CUI_EDID_V1();
            v.ucEDID_Header = Slice(e, 0, 8);
            v.ucEDID_ProductInfo = Slice(e, 8, 10);
            v.usEDID_EDIDVersion = Slice(e, 18, 2);
            v.ucEDID_BasicParams = Slice(e, 20, 5);
            v.ucEDID_ColorChars = Slice(e, 25, 10);
            v.ucEDID_EstablishedRates = Slice(e, 35, 3);
            v.ucEDID_StandardRates = Slice(e, 38, 16);
            v.ucEDID_DetailedRates = Slice(e, 54, 72);
            v.ucEDID_ExtensionFlag = e[126];
            v.ucEDID_Checksum = e[127];
            v.ucEDID_Extendedblock = new byte[128];
            info.Edid.V1Data = v;
            return 0;
        }

        private static byte[] Slice(byte[] source, int offset, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(source, offset, result, 0, length);
            return result;
        }

        // Custom modes --------------------------------------------------------------------------

        public uint get_CustomModeDevice(uint deviceId, ref _CUI_CUSTOM_MODE_DEVICE device)
        {
            device.devId = deviceId;
            device.bSupported = IsPresent(deviceId) ? 1 : 0;
            return 0;
        }

        public uint get_CustomModeList(uint deviceId, uint flags, ref _CUI_CUSTOM_MODE_LIST list)
        {
            list = new _CUI_CUSTOM_MODE_LIST();
            SimDisplay d = FindDisplay(deviceId);
            if (d == null || d.CustomModes.Count == 0)
            {
                return 0;
            }
            list.Modelist = d.CustomModes.ToArray();
            list.dwTotalModes = (uint)d.CustomModes.Count;
            return 0;
        }

        private static bool IsModeSizeValid(_CUI_BASIC_MODE mode)
        {
            return mode.dwHActive >= 320 && mode.dwVActive >= 200 && mode.dwHActive <= 8192 && mode.dwVActive <= 8192;
        }

        public uint get_BasicMode(_CUI_BASIC_MODE mode, ref _CUI_BASIC_MODE result, uint deviceId)
        {
            result = mode;
            result.bIsValid = (IsPresent(deviceId) && IsModeSizeValid(mode)) ? 1 : 0;
            return 0;
        }

        public uint get_AdvanceMode(_CUI_ADV_MODE mode, ref _CUI_ADV_MODE result, uint deviceId)
        {
            result = mode;
            return 0;
        }

        /// <summary>Adds a custom resolution; it then appears in the display's mode list at 60 Hz.</summary>
        public void set_AddCustomMode(uint deviceId, ref _CUI_ADD_CUSTOM_MODE add, uint flags)
        {
            SimDisplay d = FindDisplay(deviceId);
            _CUI_BASIC_MODE m = add.BasicMode;
            add.ErrorInfo.bErrorOccured = 0;
            if (d == null || !IsModeSizeValid(m))
            {
                add.ErrorInfo.bErrorOccured = 1;
                add.ErrorInfo.extendedError = CUIErrorCode.ModeNotSupported;
                return;
            }
            if (m.dwHActive * m.dwVActive > 4096u * 2160u)
            {
                add.ErrorInfo.bErrorOccured = 1;
                add.ErrorInfo.extendedError = CUIErrorCode.InsufficientBandwidth;
                return;
            }
            if (d.CustomModes.Exists(x => x.dwHActive == m.dwHActive && x.dwVActive == m.dwVActive))
            {
                add.ErrorInfo.extendedError = CUIErrorCode.ModeAlreadyExists;
                return;
            }
            if (d.Modes.Exists(x => x.X == m.dwHActive && x.Y == m.dwVActive))
            {
                add.ErrorInfo.extendedError = CUIErrorCode.ModeExists;
                return;
            }
            m.bIsValid = 1;
            d.CustomModes.Add(m);
            add.ErrorInfo.extendedError = CUIErrorCode.Success;
        }

        /// <summary>With the remove flag, removes the listed custom modes of the display.</summary>
        public void set_CustomModeList(uint deviceId, uint flag, ref _CUI_CUSTOM_MODE_LIST list, uint flags)
        {
            SimDisplay d = FindDisplay(deviceId);
            if (d == null || (flag & CustomModeRemove) == 0 || list.Modelist == null)
            {
                return;
            }
            for (int i = 0; i < list.dwTotalModes && i < list.Modelist.Length; i++)
            {
                _CUI_BASIC_MODE m = list.Modelist[i];
                d.CustomModes.RemoveAll(x => x.dwHActive == m.dwHActive && x.dwVActive == m.dwVActive);
            }
        }

        // DP topology (no MST hubs on this machine) --------------------------------------------

        public void GetDPTopology(ref CUI_GET_DP_TOPOLOGY topology)
        {
            topology.ulNumValidPorts = 0;
            topology.topologyList = new CUI_DP_TOPOLOGY[4];
            topology.ErrorInfo.bErrorOccured = 0;
        }

        public void SetDPTopology(ref CUI_SET_DP_TOPOLOGY topology)
        {
            topology.ErrorInfo.bErrorOccured = 1;
        }

        public void get_DPDisplayName(ref CUI_GET_DP_LEAF_NAME name)
        {
            name.leaf.ucMonitorName = new byte[1];
            name.ErrorInfo.bErrorOccured = 1;
        }
    }
}
