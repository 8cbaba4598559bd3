using igfxDHNLib;

/// <summary>
/// Plain record of one display's details; most values are kept as strings rather than typed numbers
/// or flags.
/// </summary>
public class CDisplayInformation
{
    public int      i32Device; //Device ID representing ordering
    public bool     bActive;
    /// <summary>
    /// Hardware support only; driver support is tracked separately, so true here does not mean the
    /// display can be used.
    /// </summary>
    public bool     bIsSupported; //Used to represent whether the device is supported from a hardware perspective (Driver is the other component)
    public GfxUI.Utils.DFP_TYPES eDFPDevType;
    public string strDisplayType;
    public string strIsDPMSStandbySupported;
    public string strIsDPMSSuspendSupported;
    public string strIsActiveOffModeSupported;
    public string strGamma;
    public string strSerialNumber;
    public string strIsDDC2Supported;
    public string strHorSize;
    public string strVerSize;
    public string strDisplayName;
    public string strDisplayModes;
    public string strENUDisplayModes;
    public string strConnectorInfo;
    public string strDeviceType;
    public string strVRRMax;
    public string strVRRMin;
}
