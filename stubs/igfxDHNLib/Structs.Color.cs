// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): display colour and video
// (media) structs.

namespace igfxDHNLib
{
    // Display colour -----------------------------------------------------------------------------

    public struct _CUI_COLOR_DEVICES
    {
        /// <summary>
        /// Declares the colour and video structs as plain fields with no layout or marshalling
        /// attributes, so array fields such as the ones marked 3 entries are null in a default
        /// value until code assigns arrays of the right length; _GAMMA_BUFFER,
        /// _CUI_GAMMA_BUFFER_RELATIVE and _CUI_VIDEO_SCALING have no fields here.
        /// </summary>
        public _CUI_COLOR_COMMAND Command;
        /// <summary>Mask of display ids.</summary>
        public uint ulDevices;
        /// <summary>3 entries.</summary>
        public _CUI_COLOR_INFO[] Device;
        /// <summary>3 entries.</summary>
        public _GAMMA_BUFFER[] cuiGammaLUT;
        /// <summary>3 entries.</summary>
        public _CUI_GAMMA_BUFFER_RELATIVE[] customGammaLUT;
    }

    public struct _CUI_COLOR_INFO
    {
        public uint ulDeviceID;
        public int bApplyGamma;
        public _COLOR_FEATURE Brightness;
        public _COLOR_FEATURE Contrast;
        public _COLOR_FEATURE Gamma;
        public _COLOR_VALUES Hue;
        public _COLOR_VALUES Saturation;
        public _CUI_COLORIMETRY Colorimetry;
        public _CUI_WIDE_GAMUT WideGamut;
        public _CUI_NARROW_GAMUT NarrowGamut;
        public _CUI_DISPLAY_LACE DisplayLACE;
    }

    public struct _COLOR_FEATURE
    {
        public _COLOR_TYPE color;
        public _COLOR_VALUES values;
        public _COLOR_ELEMENTS elements;
    }

    public struct _COLOR_VALUES
    {
        public float fMin;
        public float fMax;
        public float fCurrent;
        public float fDef;
        public float fStep;
        public int bIsSupported;
        public int bIsEnabled;
    }

    /// <summary>Per-channel current values.</summary>
    public struct _COLOR_ELEMENTS
    {
        public int lRed;
        public int lGreen;
        public int lBlue;
    }

    public struct _CUI_COLORIMETRY
    {
        public _CUI_COLORIMETRY_TYPE eColorimetry;
        public int bEnablePreference;
        public int bSetColorimetry;
    }

    public struct _CUI_WIDE_GAMUT
    {
        public int bIsGamutExpansionSupported;
        public int bIsVisible;
        public uint gamutExpansionLevel;
    }

    public struct _CUI_NARROW_GAMUT
    {
        public int bIsNarrowGamutSupported;
        public int bIsNGEnabled;
        public int bDefault;
    }

    public struct _CUI_DISPLAY_LACE
    {
        public int bIsLACESupported;
        public int bIsLACEEnabled;
        public uint dwDeviceUID;
    }

    public struct _GAMMA_BUFFER
    {
    }

    public struct _CUI_GAMMA_BUFFER_RELATIVE
    {
    }

    // Video (media) ------------------------------------------------------------------------------

    public struct _CUI_VIDEO_INFO
    {
        public CUI_ERROR_INFO ErrorInfo;
        public _CUI_VIDEO_COLOR color;
        public _CUI_VIDEO_QUALITY quality;
        public _CUI_VIDEO_GAMUT gamut;
        public _CUI_VIDEO_SCALING scaling;
    }

    public struct CUI_VIDEO_VALUE
    {
        public float fValue;
        public float fDefault;
        public float fMin;
        public float fMax;
        public float fStep;
    }

    public struct _CUI_VIDEO_COLOR
    {
        public CUI_VIDEO_VALUE Brightness;
        public CUI_VIDEO_VALUE Contrast;
        public CUI_VIDEO_VALUE Hue;
        public CUI_VIDEO_VALUE Saturation;
        public CUI_VIDEO_VALUE Red;
        public CUI_VIDEO_VALUE Green;
        public CUI_VIDEO_VALUE Blue;
        public CUI_VIDEO_VALUE Cyan;
        public CUI_VIDEO_VALUE Magenta;
        public CUI_VIDEO_VALUE Yellow;
        public int bEnableAlways;
        public int bEnableAlwaysDef;
        public int bTotalColorCorrection;
        public int bTotalColorCorrectionDef;
        public uint dwInputRangeDriverSettings;
        public uint dwInputRangeDriverSettingsDef;
        public int dwInputYUVRange;
        public int dwInputYUVRangeDef;
    }

    public struct _CUI_VIDEO_QUALITY
    {
        public CUI_VIDEO_VALUE ACE;
        public CUI_VIDEO_VALUE DenoiseLuma;
        public CUI_VIDEO_VALUE DenoiseLumaAndChroma;
        public CUI_VIDEO_VALUE Sharpness;
        public CUI_VIDEO_VALUE SkinTone;
        public int bAutoContrastEnhancement;
        public int bAutoContrastEnhancementDef;
        public int bEnableDenoiseAutoDetect;
        public int bEnableDenoiseAutoDetectDef;
        public int bEnableFMDDef;
        public int bEnableNoiseReduction;
        public int bEnableNoiseReductionDef;
        public int bEnableSharpness;
        public int bEnableSharpnessDef;
        public int bFilmModeDetection;
        public int bImageStabilization;
        public int bImageStabilizationDef;
        public int bOptimalSharpness;
        public int bOptimalSharpnessDef;
        public int bSkinToneEnhancement;
        public int bSkinToneEnhancementDef;
        public uint dwNoiseReductionType;
        public uint dwNoiseReductionTypeDef;
    }

    public struct _CUI_VIDEO_GAMUT
    {
        public uint dwGCVal;
        public uint dwGEVal;
    }

    public struct _CUI_VIDEO_SCALING
    {
    }
}
