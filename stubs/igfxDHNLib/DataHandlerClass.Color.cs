// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): display colour per display and channel, with a backup copy.
using System;
using System.Collections.Generic;

namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        private const int Channels = 4;

        /// <summary>Colour of one display: brightness, contrast and gamma per channel (all, red, green, blue) and the rest.</summary>
        private class ColorState
        {
            public float[] Brightness = new float[Channels];
            public float[] Contrast = new float[Channels];
            public float[] Gamma = new float[Channels];
            public float Hue, Saturation;
            public uint WideGamutLevel = 5;
            public int NarrowGamutEnabled;
            public int ColorimetryPreference;
            public int LaceEnabled;
            public _CUI_COLORIMETRY_TYPE Colorimetry;
            public int LaceSupported, NarrowGamutSupported;

            public ColorState Copy()
            {
                ColorState c = (ColorState)MemberwiseClone();
                c.Brightness = (float[])Brightness.Clone();
                c.Contrast = (float[])Contrast.Clone();
                c.Gamma = (float[])Gamma.Clone();
                return c;
            }

            public bool SameAs(ColorState o)
            {
                for (int i = 0; i < Channels; i++)
                {
                    if (Brightness[i] != o.Brightness[i] || Contrast[i] != o.Contrast[i] || Gamma[i] != o.Gamma[i])
                    {
                        return false;
                    }
                }
                return Hue == o.Hue && Saturation == o.Saturation && WideGamutLevel == o.WideGamutLevel && NarrowGamutEnabled == o.NarrowGamutEnabled
                    && ColorimetryPreference == o.ColorimetryPreference && LaceEnabled == o.LaceEnabled;
            }
        }

        // Ranges: value and default per feature.
        private const float BrightnessMin = -50, BrightnessMax = 50, BrightnessDef = 0;
        private const float ContrastMin = 0, ContrastMax = 100, ContrastDef = 50;
        private const float GammaMin = 0.3f, GammaMax = 2.8f, GammaDef = 1.0f;
        private const float HueMin = -30, HueMax = 30, HueDef = 0;
        private const float SaturationMin = 0, SaturationMax = 100, SaturationDef = 50;

        private readonly Dictionary<uint, ColorState> colorCurrent = new Dictionary<uint, ColorState>();
        private readonly Dictionary<uint, ColorState> colorBackup = new Dictionary<uint, ColorState>();

        private static ColorState NewColorState(SimDisplay d)
        {
            ColorState c = new ColorState();
            for (int i = 0; i < Channels; i++)
            {
                c.Brightness[i] = BrightnessDef;
                c.Contrast[i] = ContrastDef;
                c.Gamma[i] = GammaDef;
            }
            c.Hue = HueDef;
            c.Saturation = SaturationDef;
            bool panel = d.Type == CUI_DISPLAY_TYPE.CUI_GFX_DISPLAY;
            c.LaceSupported = panel ? 1 : 0;
            c.LaceEnabled = panel ? 1 : 0;
            c.NarrowGamutSupported = panel ? 1 : 0;
            c.Colorimetry = d.Type == CUI_DISPLAY_TYPE.CUI_HDMI_DISPLAY ? _CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_YCBCR : _CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_INVALID;
            return c;
        }

        private void ColorBackupFromCurrent()
        {
            foreach (KeyValuePair<uint, ColorState> pair in colorCurrent)
            {
                colorBackup[pair.Key] = pair.Value.Copy();
            }
        }

        public int IsBackupColorSameAsCurrentColor
        {
            get
            {
                foreach (KeyValuePair<uint, ColorState> pair in colorCurrent)
                {
                    if (!pair.Value.SameAs(colorBackup[pair.Key]))
                    {
                        return 0;
                    }
                }
                return 1;
            }
        }

        /// <summary>GET and RELOAD: Device[0..2] for the displays in ulDevices, each with the channel asked for per slot.</summary>
        public void get_color(uint deviceId, ref _CUI_COLOR_DEVICES devices)
        {
            _CUI_COLOR_INFO[] asked = devices.Device;
            uint[] ids = new uint[MaxPaths];
            get_GetDeviceList(devices.ulDevices, ids);
            devices.Device = new _CUI_COLOR_INFO[MaxPaths];
            devices.cuiGammaLUT = new _GAMMA_BUFFER[MaxPaths];
            devices.customGammaLUT = new _CUI_GAMMA_BUFFER_RELATIVE[MaxPaths];
            for (int i = 0; i < MaxPaths; i++)
            {
                if (ids[i] == 0)
                {
                    continue;
                }
                _COLOR_TYPE channel = (asked != null && i < asked.Length) ? asked[i].Brightness.color : _COLOR_TYPE.CUI_ALL_COLOR;
                if (channel < _COLOR_TYPE.CUI_ALL_COLOR || channel > _COLOR_TYPE.CUI_BLUE_COLOR)
                {
                    channel = _COLOR_TYPE.CUI_ALL_COLOR;
                }
                devices.Device[i] = ColorInfoOf(ids[i], channel);
                if (asked != null && i < asked.Length)
                {
                    devices.Device[i].bApplyGamma = asked[i].bApplyGamma;
                }
            }
        }

        private _CUI_COLOR_INFO ColorInfoOf(uint id, _COLOR_TYPE channel)
        {
            ColorState c = colorCurrent[id];
            _CUI_COLOR_INFO info = new _CUI_COLOR_INFO();
            info.ulDeviceID = id;
            info.Brightness = Feature(c.Brightness, channel, BrightnessMin, BrightnessMax, BrightnessDef, 1, 1);
            info.Contrast = Feature(c.Contrast, channel, ContrastMin, ContrastMax, ContrastDef, 1, 1);
            info.Gamma = Feature(c.Gamma, channel, GammaMin, GammaMax, GammaDef, 0.1f, 100);
            info.Hue = Values(c.Hue, HueMin, HueMax, HueDef, 1);
            info.Saturation = Values(c.Saturation, SaturationMin, SaturationMax, SaturationDef, 1);
            info.Colorimetry.eColorimetry = c.Colorimetry;
            info.Colorimetry.bEnablePreference = c.ColorimetryPreference;
            info.WideGamut.bIsGamutExpansionSupported = 0;
            info.WideGamut.bIsVisible = 0;
            info.WideGamut.gamutExpansionLevel = c.WideGamutLevel;
            info.NarrowGamut.bIsNarrowGamutSupported = c.NarrowGamutSupported;
            info.NarrowGamut.bIsNGEnabled = c.NarrowGamutEnabled;
            info.NarrowGamut.bDefault = 0;
            info.DisplayLACE.bIsLACESupported = c.LaceSupported;
            info.DisplayLACE.bIsLACEEnabled = c.LaceEnabled;
            info.DisplayLACE.dwDeviceUID = id;
            return info;
        }

        private static _COLOR_FEATURE Feature(float[] values, _COLOR_TYPE channel, float min, float max, float def, float step, float elementScale)
        {
            _COLOR_FEATURE f = new _COLOR_FEATURE();
            f.color = channel;
            f.values = Values(values[(int)channel], min, max, def, step);
            f.elements.lRed = (int)Math.Round(values[1] * elementScale);
            f.elements.lGreen = (int)Math.Round(values[2] * elementScale);
            f.elements.lBlue = (int)Math.Round(values[3] * elementScale);
            return f;
        }

        private static _COLOR_VALUES Values(float currentValue, float min, float max, float def, float step)
        {
            _COLOR_VALUES v = new _COLOR_VALUES();
            v.fMin = min;
            v.fMax = max;
            v.fCurrent = currentValue;
            v.fDef = def;
            v.fStep = step;
            v.bIsSupported = 1;
            v.bIsEnabled = 1;
            return v;
        }

        /// <summary>SET and APPLY store slot values, SET_DEFAULT resets, UPDATE_BACKUP and CANCEL move between the two copies.</summary>
        public void set_color(uint deviceId, ref _CUI_COLOR_DEVICES devices, uint flags)
        {
            switch (devices.Command)
            {
                case _CUI_COLOR_COMMAND.CUI_COLOR_SET:
                case _CUI_COLOR_COMMAND.CUI_COLOR_APPLY:
                    for (int i = 0; devices.Device != null && i < devices.Device.Length; i++)
                    {
                        uint id = devices.Device[i].ulDeviceID;
                        if (colorCurrent.ContainsKey(id) && (deviceId == 0 || deviceId == id))
                        {
                            StoreColor(colorCurrent[id], devices.Device[i]);
                        }
                    }
                    break;
                case _CUI_COLOR_COMMAND.CUI_COLOR_SET_DEFAULT:
                    if (colorCurrent.ContainsKey(deviceId))
                    {
                        colorCurrent[deviceId] = NewColorState(FindDisplay(deviceId));
                    }
                    break;
                case _CUI_COLOR_COMMAND.CUI_COLOR_COLORIMETRY:
                    for (int i = 0; devices.Device != null && i < devices.Device.Length; i++)
                    {
                        uint id = devices.Device[i].ulDeviceID;
                        if (colorCurrent.ContainsKey(id) && devices.Device[i].Colorimetry.bSetColorimetry == 1)
                        {
                            colorCurrent[id].ColorimetryPreference = devices.Device[i].Colorimetry.bEnablePreference;
                        }
                    }
                    break;
                case _CUI_COLOR_COMMAND.CUI_COLOR_DISPLAY_LACE:
                    for (int i = 0; devices.Device != null && i < devices.Device.Length; i++)
                    {
                        uint id = devices.Device[i].ulDeviceID;
                        if (id == deviceId && colorCurrent.ContainsKey(id) && colorCurrent[id].LaceSupported == 1)
                        {
                            colorCurrent[id].LaceEnabled = devices.Device[i].DisplayLACE.bIsLACEEnabled;
                        }
                    }
                    break;
                case _CUI_COLOR_COMMAND.CUI_COLOR_UPDATE_BACKUP:
                    ColorBackupFromCurrent();
                    break;
                case _CUI_COLOR_COMMAND.CUI_COLOR_CANCEL:
                    foreach (KeyValuePair<uint, ColorState> pair in colorBackup)
                    {
                        colorCurrent[pair.Key] = pair.Value.Copy();
                    }
                    break;
            }
        }

        /// <summary>Stores the slot's values: a channel value only when it changed, and "all" sets every channel.</summary>
        private static void StoreColor(ColorState c, _CUI_COLOR_INFO info)
        {
            StoreChannel(c.Brightness, info.Brightness, BrightnessMin, BrightnessMax);
            StoreChannel(c.Contrast, info.Contrast, ContrastMin, ContrastMax);
            StoreChannel(c.Gamma, info.Gamma, GammaMin, GammaMax);
            c.Hue = Math.Max(HueMin, Math.Min(HueMax, info.Hue.fCurrent));
            c.Saturation = Math.Max(SaturationMin, Math.Min(SaturationMax, info.Saturation.fCurrent));
            if (info.WideGamut.gamutExpansionLevel != 0)
            {
                c.WideGamutLevel = info.WideGamut.gamutExpansionLevel;
            }
            if (c.NarrowGamutSupported == 1)
            {
                c.NarrowGamutEnabled = info.NarrowGamut.bIsNGEnabled;
            }
        }

        private static void StoreChannel(float[] values, _COLOR_FEATURE feature, float min, float max)
        {
            int channel = (int)feature.color;
            if (channel < 0 || channel >= Channels)
            {
                return;
            }
            float v = Math.Max(min, Math.Min(max, feature.values.fCurrent));
            if (v == values[channel])
            {
                return;
            }
            if (channel == 0)
            {
                for (int i = 0; i < Channels; i++)
                {
                    values[i] = v;
                }
            }
            else
            {
                values[channel] = v;
            }
        }

        /// <summary>The live colour of the current displays, for a profile snapshot.</summary>
        private _CUI_COLOR_INFO[] CurrentColorInfo()
        {
            _CUI_COLOR_INFO[] result = new _CUI_COLOR_INFO[MaxPaths];
            for (int i = 0; i < current.systemTopology.dwNumOfPaths && i < MaxPaths; i++)
            {
                result[i] = ColorInfoOf(current.systemTopology.pathInfo[i].dwTargetId, _COLOR_TYPE.CUI_ALL_COLOR);
            }
            return result;
        }
    }
}
