// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): the simulated machine (three displays and their records), deep copy and compare helpers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace igfxDHNLib
{
    /// <summary>
    /// One simulated machine held in memory: a laptop panel and two external monitors, each display
    /// id a single bit. What a set stores is what the next get returns; no member throws. Arrays in
    /// ref structs are handed back freshly allocated, as the COM marshaller does.
    /// </summary>
    public partial class DataHandlerClass
    {
        internal const uint PanelId = 0x1000;
        internal const uint HdmiId = 0x0100;
        internal const uint DpId = 0x0200;

        private const int MaxPaths = 3;
        private const ushort Bpp = 32;
        private const ushort RotateNone = 8;

        /// <summary>A mode of a display's mode table.</summary>
        private struct SimMode
        {
            public ushort X, Y, Rate;
            public bool Interlaced;

            public SimMode(ushort x, ushort y, ushort rate, bool interlaced = false)
            {
                X = x; Y = y; Rate = rate; Interlaced = interlaced;
            }
        }

        /// <summary>One connected display with everything the driver knows about it.</summary>
        private class SimDisplay
        {
            public uint Id;
            public CUI_DISPLAY_TYPE Type;
            public uint Connector;
            public string Name;
            public string Serial;
            public ushort ManufacturerCode;
            public byte WidthCm, HeightCm;
            public SimMode Native;
            public List<SimMode> Modes = new List<SimMode>();
            public ushort CompensationCaps;
            public ushort PreferredCompensation;
            public uint VrrMin, VrrMax;
            public bool PanelFitting;
            public byte[] Edid;
            public CUI_AVI_INFOFRAME Avi;
            public List<_CUI_BASIC_MODE> CustomModes = new List<_CUI_BASIC_MODE>();
            public uint AspectOption;
            public uint CustomScalingX = 100, CustomScalingY = 100;
            public int Left, Top;
        }

        private readonly List<SimDisplay> displays = new List<SimDisplay>();

        /// <summary>
        /// Every instance starts from the same three displays and the same default settings, and
        /// all state lives only in this object, unlike the real data handler, which reports the
        /// displays actually attached and reads and writes the driver's own settings.
        /// </summary>
        public DataHandlerClass()
        {
            displays.Add(NewDisplay(PanelId, CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY, 0x200, "Built-in Display", "LP156WF9-SPK2", 0x30E4, 34, 19,
                new SimMode(1920, 1080, 60), new ushort[] { 60, 48 }, 1 | 2 | 4 | 64, 64));
            displays.Add(NewDisplay(HdmiId, CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY, 0x8, "Monitor 24H", "H4ZK300123", 0x4C2D, 53, 30,
                new SimMode(1920, 1080, 60), new ushort[] { 60, 50, 30 }, 1 | 2 | 4 | 8, 4));
            displays.Add(NewDisplay(DpId, CUI_DISPLAY_TYPE.CUI_DP_DISPLAY, 0x100, "Monitor 24D", "D7QM500456", 0x10AC, 53, 30,
                new SimMode(1920, 1080, 60), new ushort[] { 60, 75 }, 1 | 2 | 4, 4));
            SimDisplay hdmi = FindDisplay(HdmiId);
            hdmi.Modes.Add(new SimMode(1920, 1080, 60, true));
            hdmi.Modes.Add(new SimMode(720, 576, 50));
            hdmi.Modes.Add(new SimMode(720, 480, 60));
            hdmi.Avi.dwDeviceID = HdmiId;
            hdmi.Avi.dwFlags = (uint)(DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_ASPECT_RATIO | DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_Q_RANGE | DEVICE_STATUS.FLAG_DEVICE_ADV_X_HDMI_SUPPORT_IT_CONTENT);
            hdmi.Avi.dwSupportedAspectRatios = (uint)ASPECT_RATIO_SUPPORT.CUI_HDMI_ASPECT_RATIO_BOTH;
            hdmi.Avi.dwAspectRatio = (uint)ASPECT_RATIO_SUPPORT.CUI_HDMI_ASPECT_RATIO_16_9;
            FindDisplay(PanelId).PanelFitting = true;
            FindDisplay(PanelId).VrrMin = 48;
            FindDisplay(PanelId).VrrMax = 60;
            FindDisplay(DpId).VrrMin = 40;
            FindDisplay(DpId).VrrMax = 75;
            foreach (SimDisplay d in displays)
            {
                d.Edid = BuildEdid(d);
                d.AspectOption = d.PreferredCompensation;
                colorCurrent[d.Id] = NewColorState(d);
            }
            ColorBackupFromCurrent();
            InitTopology();
            InitVideo();
            InitPower();
            InitOptions();
        }

        private static SimDisplay NewDisplay(uint id, CUI_DISPLAY_TYPE type, uint connector, string name, string serial, ushort maker,
            byte widthCm, byte heightCm, SimMode native, ushort[] nativeRates, ushort caps, ushort preferred)
        {
            SimDisplay d = new SimDisplay();
            d.Id = id;
            d.Type = type;
            d.Connector = connector;
            d.Name = name;
            d.Serial = serial;
            d.ManufacturerCode = maker;
            d.WidthCm = widthCm;
            d.HeightCm = heightCm;
            d.Native = native;
            d.CompensationCaps = caps;
            d.PreferredCompensation = preferred;
            foreach (ushort rate in nativeRates)
            {
                d.Modes.Add(new SimMode(native.X, native.Y, rate));
            }
            ushort[,] others = { { 1680, 1050 }, { 1600, 900 }, { 1440, 900 }, { 1400, 1050 }, { 1366, 768 }, { 1280, 1024 },
                                 { 1280, 800 }, { 1280, 720 }, { 1024, 768 }, { 800, 600 }, { 640, 480 } };
            for (int i = 0; i < others.GetLength(0); i++)
            {
                d.Modes.Add(new SimMode(others[i, 0], others[i, 1], 60));
            }
            return d;
        }

        private SimDisplay FindDisplay(uint id)
        {
            foreach (SimDisplay d in displays)
            {
                if (d.Id == id)
                {
                    return d;
                }
            }
            return null;
        }

        private bool IsPresent(uint id)
        {
            return FindDisplay(id) != null;
        }

        /// <summary>A 128-byte EDID 1.4 base block: native timing, serial, name and range descriptors.</summary>
        private static byte[] BuildEdid(SimDisplay d)
        {
            byte[] e = new byte[128];
            byte[] header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };
            Array.Copy(header, e, 8);
            e[8] = (byte)(d.ManufacturerCode >> 8);
            e[9] = (byte)d.ManufacturerCode;
            e[10] = (byte)d.Id;
            e[12] = 1;
            e[16] = 10;
            e[17] = 30;
            e[18] = 1;
            e[19] = 4;
            e[20] = 0xA5;
            e[21] = d.WidthCm;
            e[22] = d.HeightCm;
            e[23] = 120;
            e[24] = 0x3A;
            e[35] = 0x21;
            e[36] = 0x08;
            for (int i = 38; i < 54; i++)
            {
                e[i] = 1;
            }
            // Detailed timing for the native mode (148.5 MHz, CEA-like blanking).
            int hBlank = 280, vBlank = 45;
            int clock = 14850;
            e[54] = (byte)clock;
            e[55] = (byte)(clock >> 8);
            e[56] = (byte)d.Native.X;
            e[57] = (byte)hBlank;
            e[58] = (byte)(((d.Native.X >> 8) << 4) | (hBlank >> 8));
            e[59] = (byte)d.Native.Y;
            e[60] = (byte)vBlank;
            e[61] = (byte)(((d.Native.Y >> 8) << 4) | (vBlank >> 8));
            e[66] = (byte)(d.WidthCm * 10);
            e[67] = (byte)(d.HeightCm * 10);
            e[68] = (byte)((((d.WidthCm * 10) >> 8) << 4) | ((d.HeightCm * 10) >> 8));
            e[71] = 0x1E;
            WriteDescriptorText(e, 72, 0xFF, d.Serial);
            WriteDescriptorText(e, 90, 0xFC, d.Name);
            e[111] = 0xFD;
            e[113] = (byte)Math.Max(d.VrrMin, 24);
            e[114] = (byte)Math.Max(d.VrrMax, 60);
            e[115] = 30;
            e[116] = 83;
            e[117] = 17;
            e[126] = 0;
            int sum = 0;
            for (int i = 0; i < 127; i++)
            {
                sum += e[i];
            }
            e[127] = (byte)((256 - (sum & 0xFF)) & 0xFF);
            return e;
        }

        private static void WriteDescriptorText(byte[] e, int offset, byte tag, string text)
        {
            e[offset + 3] = tag;
            for (int i = 0; i < 13; i++)
            {
                e[offset + 5 + i] = (byte)(i < text.Length ? text[i] : (i == text.Length ? '\n' : ' '));
            }
        }

        private static ushort[] ToUShorts(string text, int length)
        {
            ushort[] result = new ushort[length];
            for (int i = 0; i < text.Length && i < length - 1; i++)
            {
                result[i] = text[i];
            }
            return result;
        }

        // Copy and compare ----------------------------------------------------------------------

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>A deep copy sharing no arrays with the original.</summary>
        private static T Clone<T>(T value)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, JsonOptions), JsonOptions);
        }

        /// <summary>Field-by-field equality; a null array equals an array of default elements.</summary>
        private static bool Same(object a, object b)
        {
            if (a == null && b == null)
            {
                return true;
            }
            Type type = (a ?? b).GetType();
            if (type.IsArray)
            {
                Array x = (Array)a, y = (Array)b;
                int length = Math.Max(x == null ? 0 : x.Length, y == null ? 0 : y.Length);
                Type elementType = type.GetElementType();
                for (int i = 0; i < length; i++)
                {
                    object xi = (x != null && i < x.Length) ? x.GetValue(i) : DefaultOf(elementType);
                    object yi = (y != null && i < y.Length) ? y.GetValue(i) : DefaultOf(elementType);
                    if (!Same(xi, yi))
                    {
                        return false;
                    }
                }
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return Equals(a ?? DefaultOf(type), b ?? DefaultOf(type)) || (type == typeof(string) && string.IsNullOrEmpty((string)a) && string.IsNullOrEmpty((string)b));
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Same(a == null ? null : field.GetValue(a), b == null ? null : field.GetValue(b)))
                {
                    return false;
                }
            }
            return true;
        }

        private static object DefaultOf(Type type)
        {
            return (type.IsValueType) ? Activator.CreateInstance(type) : null;
        }
    }
}
