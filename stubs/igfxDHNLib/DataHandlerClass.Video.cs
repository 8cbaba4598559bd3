// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): media video colour, quality, gamut and scaling.
namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        // Video features present: CVT, FMD, de-noise, ProcAmp, NLAS, sharpness, TCC, STE, ACE, image stabilisation.
        private const uint VideoFeatures = 0x01 | 0x04 | 0x08 | 0x10 | 0x20 | 0x40 | 0x80 | 0x100 | 0x200 | 0x400;

        private _CUI_VIDEO_COLOR videoColor;
        private _CUI_VIDEO_QUALITY videoQuality;
        private _CUI_VIDEO_GAMUT videoGamut;
        private _CUI_VIDEO_SCALING videoScaling;

        private void InitVideo()
        {
            videoColor = DefaultVideoColor();
            videoQuality = DefaultVideoQuality();
        }

        private static CUI_VIDEO_VALUE VideoValue(float value, float min, float max, float step)
        {
            CUI_VIDEO_VALUE v = new CUI_VIDEO_VALUE();
            v.fValue = value;
            v.fDefault = value;
            v.fMin = min;
            v.fMax = max;
            v.fStep = step;
            return v;
        }

        private static _CUI_VIDEO_COLOR DefaultVideoColor()
        {
            _CUI_VIDEO_COLOR c = new _CUI_VIDEO_COLOR();
            c.Brightness = VideoValue(0, -100, 100, 1);
            c.Contrast = VideoValue(1, 0, 10, 0.01f);
            c.Hue = VideoValue(0, -180, 180, 1);
            c.Saturation = VideoValue(1, 0, 10, 0.01f);
            c.Red = VideoValue(220, 110, 220, 1);
            c.Green = VideoValue(220, 110, 220, 1);
            c.Blue = VideoValue(220, 110, 220, 1);
            c.Cyan = VideoValue(220, 110, 220, 1);
            c.Magenta = VideoValue(220, 110, 220, 1);
            c.Yellow = VideoValue(220, 110, 220, 1);
            c.bEnableAlways = c.bEnableAlwaysDef = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE;
            c.bTotalColorCorrection = c.bTotalColorCorrectionDef = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE;
            c.dwInputRangeDriverSettings = c.dwInputRangeDriverSettingsDef = (uint)_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_DRIVER_SETTINGS;
            c.dwInputYUVRange = c.dwInputYUVRangeDef = 1;
            return c;
        }

        private static _CUI_VIDEO_QUALITY DefaultVideoQuality()
        {
            _CUI_VIDEO_QUALITY q = new _CUI_VIDEO_QUALITY();
            q.ACE = VideoValue(5, 1, 9, 1);
            q.DenoiseLuma = VideoValue(32, 0, 64, 1);
            q.DenoiseLumaAndChroma = VideoValue(32, 0, 64, 1);
            q.Sharpness = VideoValue(44, 0, 63, 1);
            q.SkinTone = VideoValue(3, 0, 9, 1);
            q.bFilmModeDetection = q.bEnableFMDDef = 1;
            // Sharpness and noise reduction start in driver auto mode (enabled, optimal).
            q.bEnableNoiseReduction = q.bEnableNoiseReductionDef = 1;
            q.bEnableDenoiseAutoDetect = q.bEnableDenoiseAutoDetectDef = 1;
            q.bEnableSharpness = q.bEnableSharpnessDef = 1;
            q.bOptimalSharpness = q.bOptimalSharpnessDef = 1;
            return q;
        }

        public uint FeatureSupported
        {
            // The mask is a fixed constant here, the same on every machine; the real data handler
            // reports the video features that the installed driver and GPU actually support, so
            // its value varies by hardware.
            get { return VideoFeatures; }
        }

        public uint get_VideoInfo(_CUI_VIDEO_INFO_TYPE type, ref _CUI_VIDEO_INFO info)
        {
            info.ErrorInfo.bErrorOccured = 0;
            switch (type)
            {
                case _CUI_VIDEO_INFO_TYPE.CUI_VIDEO_COLOR:
                    info.color = videoColor;
                    break;
                case _CUI_VIDEO_INFO_TYPE.CUI_VIDEO_QUALITY:
                    info.quality = videoQuality;
                    break;
                case _CUI_VIDEO_INFO_TYPE.INFO_TYPE_GAMUTDATA:
                    info.gamut = videoGamut;
                    break;
                case _CUI_VIDEO_INFO_TYPE.INFO_TYPE_SCALING:
                    info.scaling = videoScaling;
                    break;
                default:
                    info.ErrorInfo.bErrorOccured = 1;
                    return 1;
            }
            return 0;
        }

        public void set_VideoInfo(_CUI_VIDEO_INFO_TYPE type, ref _CUI_VIDEO_INFO info, uint flags)
        {
            switch (type)
            {
                case _CUI_VIDEO_INFO_TYPE.CUI_VIDEO_COLOR:
                    videoColor = ClampColor(info.color);
                    break;
                case _CUI_VIDEO_INFO_TYPE.CUI_VIDEO_QUALITY:
                    videoQuality = info.quality;
                    break;
                case _CUI_VIDEO_INFO_TYPE.INFO_TYPE_GAMUTDATA:
                    videoGamut = info.gamut;
                    break;
                case _CUI_VIDEO_INFO_TYPE.INFO_TYPE_SCALING:
                    videoScaling = info.scaling;
                    break;
            }
        }

        /// <summary>Keeps the ranges and defaults of the driver; takes the values and flags of the caller.</summary>
        private _CUI_VIDEO_COLOR ClampColor(_CUI_VIDEO_COLOR c)
        {
            _CUI_VIDEO_COLOR d = DefaultVideoColor();
            d.Brightness.fValue = Clamp(c.Brightness.fValue, d.Brightness);
            d.Contrast.fValue = Clamp(c.Contrast.fValue, d.Contrast);
            d.Hue.fValue = Clamp(c.Hue.fValue, d.Hue);
            d.Saturation.fValue = Clamp(c.Saturation.fValue, d.Saturation);
            d.Red.fValue = Clamp(c.Red.fValue, d.Red);
            d.Green.fValue = Clamp(c.Green.fValue, d.Green);
            d.Blue.fValue = Clamp(c.Blue.fValue, d.Blue);
            d.Cyan.fValue = Clamp(c.Cyan.fValue, d.Cyan);
            d.Magenta.fValue = Clamp(c.Magenta.fValue, d.Magenta);
            d.Yellow.fValue = Clamp(c.Yellow.fValue, d.Yellow);
            d.bEnableAlways = c.bEnableAlways;
            d.bTotalColorCorrection = c.bTotalColorCorrection;
            d.dwInputRangeDriverSettings = c.dwInputRangeDriverSettings;
            d.dwInputYUVRange = c.dwInputYUVRange;
            return d;
        }

        private static float Clamp(float value, CUI_VIDEO_VALUE range)
        {
            return value < range.fMin ? range.fMin : (value > range.fMax ? range.fMax : value);
        }
    }
}
