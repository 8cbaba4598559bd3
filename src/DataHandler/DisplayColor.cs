/*
 * Holds one working copy of per-display colour settings (_CUI_COLOR_DEVICES, up to three displays)
 * and moves it between the UI and IgfxDH.DataHandler. Reads build a fresh structure, call
 * get_color with a command such as GET or RELOAD, and then merge the result into the working copy,
 * carrying over each display's bApplyGamma flag and any colorimetry choice the user made. Writes
 * set a command on the working copy and send it through set_color, mostly via SetColorDataToDH.
 * The colour-channel choice for each display is kept in two maps keyed by device ID:
 * SelectedColorMap holds committed choices that are loaded from and saved to the registry, and
 * ChangedColorMap holds pending edits. The getters and setters work on the slot at mMatchingIndex,
 * which UpdateMatchingIndex sets from the current device ID and which is 0 until then.
 */
using igfxDHNLib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using GfxUI.Display;

namespace GfxUI.DataHandler
{

    internal class DisplayColor
    { 
        /// <summary>
        /// Sizes every per-display array and bounds every loop here, so any array a caller passes
        /// in must have at least this many entries.
        /// </summary>
        private const int MAX_DISPLAYS = 3;
        /// <summary>
        /// IsValuesDefault compares the gamut expansion level with this value; SetWideGamut does
        /// not use it.
        /// </summary>
        private const uint WIDE_GAMUT_DEFAULT = 5;

        /// <summary>
        /// The working copy. Setters change it in place, and UpdateCuiColorInfo replaces it after
        /// each read or SetColorData.
        /// </summary>
        private _CUI_COLOR_DEVICES cuiColorInfo;
        /// <summary>
        /// Committed channel choice for each device ID, stored as the int value of ColorOptions. It
        /// is filled from the registry and updated by UpdateSelectedColorOptionMap and by
        /// SaveColorChangeDataToRegistry.
        /// </summary>
        public Dictionary<UInt32, int> SelectedColorMap = new Dictionary<UInt32, int>();
        /// <summary>
        /// Pending channel choices written by SaveColorChange. UpdateBackup copies them into
        /// SelectedColorMap and the registry.
        /// </summary>
        public Dictionary<UInt32, int> ChangedColorMap = new Dictionary<UInt32, int>();
        /// <summary>
        /// Path relative to the current user hive. Each value under it is named by a device ID
        /// written in decimal.
        /// </summary>
        private string strColorSelectionReg = @"" + "Software\\Intel\\Display\\igfxcui\\ColorSelection";
        /// <summary>
        /// Makes UpdateColorSelection read the registry once. CancelColor clears it to force a
        /// fresh read.
        /// </summary>
        private bool bColorPageLoaded = false;
        /// <summary>
        /// Slot in cuiColorInfo.Device that belongs to the current device. All single-display
        /// getters and setters use it.
        /// </summary>
        private UInt32 mMatchingIndex = 0;

        /// <summary>
        /// Only the gamma LUT arrays are allocated here. Device stays unset until GetColor,
        /// ReloadColor or SetColorData fills it, so the Device-based getters need one of those
        /// calls first.
        /// </summary>
        public DisplayColor()
        {
            cuiColorInfo = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref cuiColorInfo);         
            mMatchingIndex = 0;
        }

        /// <summary>
        /// Gives both LUT arrays MAX_DISPLAYS new entries. Every method that builds a
        /// _CUI_COLOR_DEVICES calls this before passing the structure to DataHandler.
        /// </summary>
        internal static void AllocateGammaLUT(ref _CUI_COLOR_DEVICES cuiColorDevices)
        {
            cuiColorDevices.cuiGammaLUT = new _GAMMA_BUFFER[MAX_DISPLAYS];
            cuiColorDevices.customGammaLUT = new _CUI_GAMMA_BUFFER_RELATIVE[MAX_DISPLAYS];

            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                cuiColorDevices.cuiGammaLUT[i] = new _GAMMA_BUFFER();
                cuiColorDevices.customGammaLUT[i] = new _CUI_GAMMA_BUFFER_RELATIVE();
            }
        }

        /// <summary>
        /// Loads the saved channel choice for each enumerated display into SelectedColorMap, then
        /// makes ChangedColorMap match it. After the first run it does nothing until
        /// bColorPageLoaded is cleared.
        /// </summary>
        public void UpdateColorSelection()
        {
            if (!bColorPageLoaded)
            {
                bColorPageLoaded = true;
                uint displayDevices = GetDevices();
                // Any slot the device list does not fill keeps the value 0 and is looked up under
                // the name "0" like any other ID.
                uint[] uiDevices = new uint[MAX_DISPLAYS];
                IgfxDH.DataHandler.get_GetDeviceList(displayDevices, uiDevices);
                // Opened read-only, because this method only reads values.
                RegistryKey regSubKey = Registry.CurrentUser.OpenSubKey(strColorSelectionReg);
                foreach (var devices in uiDevices) // all device enemurated.
                {
                    if (regSubKey != null)
                    {
                        // A missing value gives 0. For example, device ID 4 with no "4" value maps
                        // to 0.
                        int colorIndex = (int)regSubKey.GetValue(devices.ToString(), 0);
                        if (SelectedColorMap.ContainsKey(devices))
                        {
                            SelectedColorMap[devices] = colorIndex;
                        }
                        else
                        {
                            SelectedColorMap.Add(devices, colorIndex);
                        }
                    }
                    else
                    {
                        // If the key does not exist it is created here. This pass adds no entry,
                        // and later passes read from the new empty key, so each of them gets 0.
                        regSubKey = Registry.CurrentUser.CreateSubKey(strColorSelectionReg);
                    }

                }
                // The copy only adds or overwrites keys. Entries already in ChangedColorMap for
                // devices not enumerated now stay as they are.
                CopyDictionrayData(ref ChangedColorMap, SelectedColorMap);
            }
        }

        /// <summary>
        /// Copies each source pair into the destination, adding or overwriting it, and never
        /// removes keys. For example, destination {1:0, 2:3} and source {2:1} give {1:0, 2:1}.
        /// </summary>
        private void CopyDictionrayData(ref Dictionary<UInt32, int> desDic, Dictionary<UInt32, int> srcDic)
        {
            foreach (KeyValuePair<UInt32, int> dicItem in srcDic)
            {
                if (desDic.ContainsKey(dicItem.Key))
                {
                    desDic[dicItem.Key] = dicItem.Value;
                }
                else
                {
                    desDic.Add(dicItem.Key, dicItem.Value);
                }
            }
        }

        public void UpdateColorInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            // Puts the working copy's per-display array into the profile's display info.
            profileData.DisplayInfo.ColorInfo = cuiColorInfo.Device;  
        }

        /// <summary>
        /// Records the chosen colour option (all colours or one channel) for the current display.
        /// </summary>
        public void UpdateSelectedColorOptionMap(int colorOption)
        {
            // The indexer adds the key or overwrites it. This commits straight to SelectedColorMap
            // and does not touch ChangedColorMap or the registry.
            SelectedColorMap[GetDeviceID()] = colorOption;
        }

        /// <summary>
        /// Returns 0 when the current device has no entry yet.
        /// </summary>
        public int GetColorSelection()
        {
           if (SelectedColorMap.ContainsKey(GetDeviceID()))
            {
                return SelectedColorMap[GetDeviceID()];
            }
            else
            {
                return 0;
            }
        }

        public void ResetApplyGammaFlag()
        {
            // Needs Device to be allocated, because it indexes all MAX_DISPLAYS slots.
            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                cuiColorInfo.Device[i].bApplyGamma = 0;
            }
        }

        /// <summary>
        /// Searches the given structure for the first slot whose ulDeviceID matches and returns its
        /// flag, or 0 if no slot matches. Callers pass the working copy here while they fill a new
        /// structure, so the flag follows the device even if the slot order changes.
        /// </summary>
        public int IsApplyGammaFlagSetFor(uint ulDeviceID, _CUI_COLOR_DEVICES cuiColorInfo)
        {
            int applyGamma = 0;

            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                if (ulDeviceID == cuiColorInfo.Device[i].ulDeviceID)
                {
                    applyGamma = cuiColorInfo.Device[i].bApplyGamma;
                    break;
                }
            }

            return applyGamma;
        }
        /// <summary>
        /// Before the incoming data replaces the working copy, any slot whose bSetColorimetry is 1
        /// passes its bEnablePreference and bSetColorimetry to the incoming slot with the same
        /// index. For example, if slot 1 holds a set preference of 1 and the fresh data reports 0,
        /// the new working copy keeps 1. Slots are matched by index, not by device ID.
        /// </summary>
        private void UpdateCuiColorInfo(_CUI_COLOR_DEVICES colorInfo)
        {
            // In other case of Ok button click, if colorimetry is not selected/changed then don't update.
            // Old colorimetry setting should be remain.
            for (UInt32 deviceIndex = 0; deviceIndex < MAX_DISPLAYS; deviceIndex++)
            {
                // If either structure has no Device array, nothing is merged and the incoming data
                // is adopted as it is.
                if ((null != cuiColorInfo.Device) && (null != colorInfo.Device) && 
                    (1 == cuiColorInfo.Device[deviceIndex].Colorimetry.bSetColorimetry))
                {
                    colorInfo.Device[deviceIndex].Colorimetry.bEnablePreference  = cuiColorInfo.Device[deviceIndex].Colorimetry.bEnablePreference;
                    colorInfo.Device[deviceIndex].Colorimetry.bSetColorimetry    = cuiColorInfo.Device[deviceIndex].Colorimetry.bSetColorimetry;
                }
            }
            cuiColorInfo = colorInfo;
        }    

        /// <summary>
        /// Asks DataHandler to reload settings for every current display, with brightness, contrast
        /// and gamma all requested on uiColor's channel. bApplyGamma is carried over by device ID.
        /// If DataHandler throws, the exception is swallowed and the working copy stays as it was.
        /// </summary>
        public void ReloadColor(DisplayColorControl.ColorOptions uiColor)
        {
            _CUI_COLOR_DEVICES colorInfo = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref colorInfo);            
            colorInfo.ulDevices = GetDevices();
            // FillColorType allocates Device, so the loop below can index every slot.
            FillColorType(ref colorInfo, uiColor);
            colorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_RELOAD;
            try
            {
                IgfxDH.DataHandler.get_color(0, ref colorInfo);     
                for (int i = 0; i < MAX_DISPLAYS; i++)
                {
                    // When the working copy has no Device array yet, the flags from the fresh data
                    // are kept.
                    if (null != cuiColorInfo.Device)
                    {
                        colorInfo.Device[i].bApplyGamma = IsApplyGammaFlagSetFor(colorInfo.Device[i].ulDeviceID, cuiColorInfo);
                    }
                }
                UpdateCuiColorInfo(colorInfo);   
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like ReloadColor but sends GET, and each display's channel comes from its
        /// committed entry in SelectedColorMap.
        /// </summary>
        public void GetColor(DisplayColorControl.ColorOptions uiColor)
        {
            _CUI_COLOR_DEVICES colorInfo = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref colorInfo);
            colorInfo.ulDevices = GetDevices();
            FillColorType(ref colorInfo, SelectedColorMap);
            colorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_GET;
            try
            {
                IgfxDH.DataHandler.get_color(0, ref colorInfo);
                for (int i = 0; i < MAX_DISPLAYS; i++)
                {
                    if (null != cuiColorInfo.Device)
                    {
                        colorInfo.Device[i].bApplyGamma = IsApplyGammaFlagSetFor(colorInfo.Device[i].ulDeviceID, cuiColorInfo);
                    }
                }
                UpdateCuiColorInfo(colorInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Discards pending edits. It re-reads the saved channel choices from the registry, marks
        /// every slot to apply gamma, clears the colorimetry flag, and then sends CANCEL with the
        /// working copy.
        /// </summary>
        public void CancelColor()
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_CANCEL;
            // The device mask is refreshed so the command covers the displays attached now.
            cuiColorInfo.ulDevices = GetDevices();

            //Updating the colour profile selection to avoid newly plugged display color issue
            bColorPageLoaded = false;
            // With the flag cleared, this re-reads the registry and overwrites both maps for each
            // enumerated device.
            UpdateColorSelection();

            // The try covers a working copy whose Device array has not been allocated.
            try
            {
                for (int i = 0; i < MAX_DISPLAYS; i++)
                {
                    cuiColorInfo.Device[i].bApplyGamma = 1;
                }
            }
            catch(Exception)
            {
            }

            //Colorimetry data reset to disable state.
            UpdateColorimetryIndex(false);
            // Device ID 0 is passed, as in the other commands that cover all displays.
            SetColorDataToDH(0, ref cuiColorInfo);
        }

        /// <summary>
        /// Sends UPDATE_BACKUP with the working copy and then commits the pending channel choices
        /// to SelectedColorMap and the registry. SetColorDataToDH swallows its own exceptions, so
        /// the registry save still runs after a failed send.
        /// </summary>
        public void UpdateBackup()
        {           
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_UPDATE_BACKUP;
            try
            {
                SetColorDataToDH(0, ref cuiColorInfo);
                SaveColorChangeDataToRegistry();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets bSetColorimetry to 1 or 0 on each slot that has a valid colorimetry type. Slots
        /// whose type is CUI_COLORIMETRY_INVALID keep their flag.
        /// </summary>
        private void UpdateColorimetryIndex(bool bSetColorimetry)
        {
            // Saving colorimetry data index 
            for (UInt32 deviceIndex = 0; deviceIndex < MAX_DISPLAYS; deviceIndex++)
            {
                if (_CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_INVALID != cuiColorInfo.Device[deviceIndex].Colorimetry.eColorimetry)
                {
                    cuiColorInfo.Device[deviceIndex].Colorimetry.bSetColorimetry = Convert.ToInt32(bSetColorimetry);
                }
            }
        }

        /// <summary>
        /// The colorimetry flag is raised only for this one send and lowered afterwards, so later
        /// commands built from the working copy do not carry it.
        /// </summary>
        public void ApplyColor(DisplayColorControl.ColorOptions uiColor, bool bSetColorimetry)
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_APPLY;
            //Colorimetry profile selection after OK is pressed
            UpdateColorimetryIndex(bSetColorimetry);
            // SetColorDataToDH restores the raised flag after set_color, so the
            // UpdateColorimetryIndex(false) that follows is what clears it.
            SetColorDataToDH(0, ref cuiColorInfo);
            UpdateColorimetryIndex(false);
        }

        /// <summary>
        /// Same raise, send, lower sequence as ApplyColor, but with the COLORIMETRY command and a
        /// refreshed device mask.
        /// </summary>
        public void ApplyColorimetry(bool bSetColorimetry)
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_COLORIMETRY;
            cuiColorInfo.ulDevices = GetDevices();
            //Colorimetry profile selection during scroll
            UpdateColorimetryIndex(bSetColorimetry);
            SetColorDataToDH(0, ref cuiColorInfo);
            UpdateColorimetryIndex(false);
        }

        /// <summary>
        /// Calls set_color directly for the current device, without the colorimetry save and
        /// restore in SetColorDataToDH. Exceptions are swallowed.
        /// </summary>
        public void ApplyDisplaylace()
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_DISPLAY_LACE;
            cuiColorInfo.ulDevices = GetDevices();
            try
            {
                IgfxDH.DataHandler.set_color(GetDeviceID(), ref cuiColorInfo, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends SET_DEFAULT for the current device together with the refreshed device mask.
        /// </summary>
        public void SetDefaults()
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_SET_DEFAULT;
            cuiColorInfo.ulDevices = GetDevices();
            uint deviceID = GetDeviceID();
            SetColorDataToDH(deviceID, ref cuiColorInfo);
        }

        /// <summary>
        /// Saves each slot's colorimetry before set_color. Afterwards, slots whose saved
        /// bSetColorimetry was 1 get their bEnablePreference and bSetColorimetry back, whatever
        /// set_color returned through ref. The saving loop is outside the try, so colorData.Device
        /// must already hold MAX_DISPLAYS entries.
        /// </summary>
        private static void SetColorDataToDH(UInt32 deviceID, ref _CUI_COLOR_DEVICES colorData)
        {
            _CUI_COLORIMETRY[] cuiColorimetry = new _CUI_COLORIMETRY[MAX_DISPLAYS];
            for (int deviceIndex = 0; deviceIndex < MAX_DISPLAYS; deviceIndex++)
            {
                cuiColorimetry[deviceIndex] = new _CUI_COLORIMETRY();
                cuiColorimetry[deviceIndex] = colorData.Device[deviceIndex].Colorimetry;
            }

            try
            {
                // If set_color throws, the exception is swallowed and the restore loop does not
                // run.
                IgfxDH.DataHandler.set_color(deviceID, ref colorData, 0);

                //Colorimetry selection flag should be reset after use by CUI and DisplayControl
                for (int colorIndex = 0; colorIndex < MAX_DISPLAYS; colorIndex++)
                {
                    if (1 == cuiColorimetry[colorIndex].bSetColorimetry)
                    {
                        colorData.Device[colorIndex].Colorimetry.bEnablePreference = cuiColorimetry[colorIndex].bEnablePreference;
                        colorData.Device[colorIndex].Colorimetry.bSetColorimetry = cuiColorimetry[colorIndex].bSetColorimetry;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the working copy with SET for the current device. The brightness, contrast, gamma,
        /// hue, saturation, wide gamut and narrow gamut setters call it, so each change reaches
        /// DataHandler at once.
        /// </summary>
        public void SetColor() // Apply Gamma function call
        {
            cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_SET;
            SetColorDataToDH(GetDeviceID(), ref cuiColorInfo);
        }

        /// <summary>
        /// Builds a structure from the caller's per-display array, which needs at least
        /// MAX_DISPLAYS entries. Every display is forced to apply gamma with the colorimetry flag
        /// cleared, and the structure is sent as APPLY. Afterwards, the first slot that reports
        /// LACE support gets one DISPLAY_LACE command addressed to its dwDeviceUID. Exceptions from
        /// any call are swallowed.
        /// </summary>
        public static void SetColorForAllDisplays(ref _CUI_COLOR_INFO[] colorInfo)
        {
            _CUI_COLOR_DEVICES cuiColorDevices = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref cuiColorDevices);
            cuiColorDevices.Command = _CUI_COLOR_COMMAND.CUI_COLOR_APPLY;
            cuiColorDevices.Device = new _CUI_COLOR_INFO[MAX_DISPLAYS];
            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                cuiColorDevices.Device[i] = new _CUI_COLOR_INFO();
                cuiColorDevices.Device[i] = colorInfo[i];
                // The device mask is the OR of all entries' IDs. For example, IDs 0x1, 0x4 and 0
                // give 0x5.
                cuiColorDevices.ulDevices |= colorInfo[i].ulDeviceID;
            }

            for (UInt32 i = 0; i < MAX_DISPLAYS; i++)
            {
                cuiColorDevices.Device[i].Colorimetry.bSetColorimetry = Convert.ToInt32(false);
                cuiColorDevices.Device[i].bApplyGamma = 1;
            }

            try
            {
                _CUI_COLOR_DEVICES cuiColorInfo = new _CUI_COLOR_DEVICES();
                AllocateGammaLUT(ref cuiColorInfo);
                cuiColorInfo = cuiColorDevices;
                // A GET is sent before the APPLY below.
                cuiColorInfo.Command = _CUI_COLOR_COMMAND.CUI_COLOR_GET;
                IgfxDH.DataHandler.get_color(0, ref cuiColorInfo);

                SetColorDataToDH(0, ref cuiColorDevices);
                for (UInt32 i = 0; i < MAX_DISPLAYS; i++)
                {
                    if (1 == cuiColorDevices.Device[i].DisplayLACE.bIsLACESupported)
                    {
                        cuiColorDevices.Command = _CUI_COLOR_COMMAND.CUI_COLOR_DISPLAY_LACE;
                        IgfxDH.DataHandler.set_color(cuiColorDevices.Device[i].DisplayLACE.dwDeviceUID, ref cuiColorDevices, 0);
                        // The break limits this to one LACE command, even when several displays
                        // report support.
                        break;
                    }                    
                }              
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a CANCEL request whose only data is the OR of the caller's device IDs. The Device
        /// entries are allocated, which SetColorDataToDH needs, but left empty.
        /// </summary>
        public static void CancelColor(ref _CUI_COLOR_INFO[] colorInfo)
        {
            _CUI_COLOR_DEVICES colorDevices = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref colorDevices);
            colorDevices.Command = _CUI_COLOR_COMMAND.CUI_COLOR_CANCEL;
            colorDevices.Device = new _CUI_COLOR_INFO[MAX_DISPLAYS];
            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                colorDevices.ulDevices |= colorInfo[i].ulDeviceID;
            }
            SetColorDataToDH(0, ref colorDevices);
        }

        /// <summary>
        /// Sends UPDATE_BACKUP with empty Device entries and an unset device mask.
        /// </summary>
        public static void UpdateBackupColor()
        {
            _CUI_COLOR_DEVICES colorDevices = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref colorDevices);
            colorDevices.Command = _CUI_COLOR_COMMAND.CUI_COLOR_UPDATE_BACKUP;
            colorDevices.Device = new _CUI_COLOR_INFO[MAX_DISPLAYS];
            SetColorDataToDH(0, ref colorDevices);
        }

        /// <summary>
        /// Sends RELOAD for the caller's devices. On success the caller's array is replaced with
        /// the returned Device array. On an exception the caller keeps its own array.
        /// </summary>
        public static void ReloadColor(ref _CUI_COLOR_INFO[] colorInfo)
        {
            _CUI_COLOR_DEVICES colorDevices = new _CUI_COLOR_DEVICES();
            AllocateGammaLUT(ref colorDevices);
            colorDevices.Command = _CUI_COLOR_COMMAND.CUI_COLOR_RELOAD;
            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                colorDevices.ulDevices |= colorInfo[i].ulDeviceID;
            }
            try
            {
                IgfxDH.DataHandler.get_color(0, ref colorDevices);
                colorInfo = colorDevices.Device;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the LUT at mMatchingIndex. The constructor allocates these arrays, so this works
        /// before any read.
        /// </summary>
        public _GAMMA_BUFFER GetCUIGammaLUT()
        {
            return cuiColorInfo.cuiGammaLUT[mMatchingIndex];            
        }

        /// <summary>
        /// This getter and the ones below return one member of the slot at mMatchingIndex, so
        /// Device must be filled first.
        /// </summary>
        public _COLOR_FEATURE GetBrightness()
        {
            return cuiColorInfo.Device[mMatchingIndex].Brightness;
        }

        public _COLOR_FEATURE GetContrast()
        {
            return cuiColorInfo.Device[mMatchingIndex].Contrast;
        }

        public _COLOR_FEATURE GetGamma()
        {
            return cuiColorInfo.Device[mMatchingIndex].Gamma;
        }

        public _COLOR_VALUES GetHue()
        {
            return cuiColorInfo.Device[mMatchingIndex].Hue;
        }

        public _COLOR_VALUES GetSaturation()
        {
            return cuiColorInfo.Device[mMatchingIndex].Saturation;
        }

        public _CUI_COLORIMETRY GetColorimetry()
        {
            return cuiColorInfo.Device[mMatchingIndex].Colorimetry;
        }

        public _CUI_WIDE_GAMUT GetWideGamut()
        {
            return cuiColorInfo.Device[mMatchingIndex].WideGamut;
        }

        public _CUI_NARROW_GAMUT GetNarrowGamut()
        {
            return cuiColorInfo.Device[mMatchingIndex].NarrowGamut;
        }

        public _CUI_DISPLAY_LACE GetDisplayLACE()
        {
            return cuiColorInfo.Device[mMatchingIndex].DisplayLACE;
        }

        /// <summary>
        /// Any value that no case matches maps to AllColor.
        /// </summary>
        public DisplayColorControl.ColorOptions GetColorType(_COLOR_TYPE colorType)
        {
            DisplayColorControl.ColorOptions colorOption = DisplayColorControl.ColorOptions.AllColor;
            switch (colorType)
            {
                case _COLOR_TYPE.CUI_ALL_COLOR:
                    colorOption = DisplayColorControl.ColorOptions.AllColor;
                    break;
                case _COLOR_TYPE.CUI_RED_COLOR:
                    colorOption = DisplayColorControl.ColorOptions.Red;
                    break;
                case _COLOR_TYPE.CUI_GREEN_COLOR:
                    colorOption = DisplayColorControl.ColorOptions.Green;
                    break;
                case _COLOR_TYPE.CUI_BLUE_COLOR:
                    colorOption = DisplayColorControl.ColorOptions.Blue;
                    break;
            }
            return colorOption;
        }

        /// <summary>
        /// Any value that no case matches maps to CUI_ALL_COLOR.
        /// </summary>
        public _COLOR_TYPE GetColorType(DisplayColorControl.ColorOptions colorType)
        {
            _COLOR_TYPE colorOption = _COLOR_TYPE.CUI_ALL_COLOR;
            switch (colorType)
            {
                case DisplayColorControl.ColorOptions.AllColor:
                    colorOption = _COLOR_TYPE.CUI_ALL_COLOR;
                    break;
                case DisplayColorControl.ColorOptions.Red:
                    colorOption = _COLOR_TYPE.CUI_RED_COLOR;
                    break;
                case DisplayColorControl.ColorOptions.Green:
                    colorOption = _COLOR_TYPE.CUI_GREEN_COLOR;
                    break;
                case DisplayColorControl.ColorOptions.Blue:
                    colorOption = _COLOR_TYPE.CUI_BLUE_COLOR;
                    break;
            }
            return colorOption;
        }

        /// <summary>
        /// Commits ChangedColorMap into SelectedColorMap, then writes each pending entry to the
        /// registry as a value named by the device ID in decimal. The key is opened writable and is
        /// created on the first entry if missing.
        /// </summary>
        private void SaveColorChangeDataToRegistry()
        {
            CopyDictionrayData(ref SelectedColorMap, ChangedColorMap);
            RegistryKey regSubKey = Registry.CurrentUser.OpenSubKey(strColorSelectionReg, true);
            foreach (KeyValuePair<uint, int> dicItem in ChangedColorMap)
            {
                if(regSubKey != null)
                {
                    regSubKey.SetValue(dicItem.Key.ToString(), dicItem.Value);
                }
                else
                {
                    regSubKey = Registry.CurrentUser.CreateSubKey(strColorSelectionReg);
                    regSubKey.SetValue(dicItem.Key.ToString(), dicItem.Value);
                }
            }
        }

        /// <summary>
        /// Adds or overwrites the current device's pending choice. It stays uncommitted until
        /// UpdateBackup.
        /// </summary>
        private void SaveColorChange(Int32 iColor)
        {
            if (ChangedColorMap.ContainsKey(GetDeviceID()))
            {
                ChangedColorMap[GetDeviceID()] = iColor;
            }
            else
            {
                ChangedColorMap.Add(GetDeviceID(), iColor);
            }
        }

        /// <summary>
        /// Marks the slot to apply gamma, stores the value and channel, records the channel as a
        /// pending choice, and then sends. These fields must be set before SetColor, because
        /// SetColor sends the working copy as it is. Contrast and gamma below follow the same
        /// steps.
        /// </summary>
        public void SetBrightness(float fBrightness, DisplayColorControl.ColorOptions uiColor)
        {
            cuiColorInfo.Device[mMatchingIndex].bApplyGamma = Convert.ToInt32(true);
            cuiColorInfo.Device[mMatchingIndex].Brightness.values.fCurrent = fBrightness;
            cuiColorInfo.Device[mMatchingIndex].Brightness.color = GetColorType((DisplayColorControl.ColorOptions)uiColor);
            SaveColorChange((int)uiColor);
            SetColor();
        }

        public void SetContrast(float fContrast, DisplayColorControl.ColorOptions uiColor)
        {            
            cuiColorInfo.Device[mMatchingIndex].bApplyGamma = Convert.ToInt32(true);
            cuiColorInfo.Device[mMatchingIndex].Contrast.values.fCurrent = fContrast;
            cuiColorInfo.Device[mMatchingIndex].Contrast.color = GetColorType((DisplayColorControl.ColorOptions)uiColor);
            SaveColorChange((int)uiColor);
            SetColor();
        }

        public void SetGamma(float fGamma, DisplayColorControl.ColorOptions uiColor)
        {
            cuiColorInfo.Device[mMatchingIndex].bApplyGamma = Convert.ToInt32(true);
            cuiColorInfo.Device[mMatchingIndex].Gamma.values.fCurrent = fGamma;
            cuiColorInfo.Device[mMatchingIndex].Gamma.color = GetColorType((DisplayColorControl.ColorOptions)uiColor);
            SaveColorChange((int)uiColor);
            SetColor();
        }

        /// <summary>
        /// Unlike brightness, contrast and gamma, this setter does not set bApplyGamma and does not
        /// record a channel choice. The same holds for saturation, wide gamut and narrow gamut.
        /// </summary>
        public void SetHue(float fHue)
        {
            cuiColorInfo.Device[mMatchingIndex].Hue.fCurrent = fHue;
            SetColor();
        }

        public void SetSaturation(float fSaturation)
        {
            cuiColorInfo.Device[mMatchingIndex].Saturation.fCurrent = fSaturation;
            SetColor();
        }

        public void SetWideGamut(UInt32 uiLevel)
        {
            cuiColorInfo.Device[mMatchingIndex].WideGamut.gamutExpansionLevel = uiLevel;
            SetColor();
        }

        /// <summary>
        /// Only updates the working copy and sends nothing. bSetColorimetry is raised only for
        /// user-driven changes, so UpdateCuiColorInfo keeps the choice across reads, and ApplyColor
        /// or ApplyColorimetry later send it.
        /// </summary>
        public void SetColorimetry(bool bEnable, bool bUserChanged = false)
        {
            cuiColorInfo.Device[mMatchingIndex].Colorimetry.bEnablePreference = Convert.ToInt32(bEnable);
            if (bUserChanged)
            {
                cuiColorInfo.Device[mMatchingIndex].Colorimetry.bSetColorimetry = 1;
            }
        }

        public void SetNarrowGamut(bool bEnable)
        {
            cuiColorInfo.Device[mMatchingIndex].NarrowGamut.bIsNGEnabled = Convert.ToInt32(bEnable);
            SetColor();
        }

        /// <summary>
        /// Sent through ApplyDisplaylace, which addresses the current device directly.
        /// </summary>
        public void SetDisplayLace(bool bEnable)
        {
            cuiColorInfo.Device[mMatchingIndex].DisplayLACE.bIsLACEEnabled = Convert.ToInt32(bEnable);
            ApplyDisplaylace();
        }

        /// <summary>
        /// Allocates a new Device array and uses DataHandler to split the device mask into IDs.
        /// Each slot's brightness, contrast and gamma channel comes from that ID's entry in
        /// ColorMap, or is all colours if the ID has no entry. For example, if the map has only ID
        /// 4 and the list is [4, 2, 0], slot 0 gets 4's channel and slots 1 and 2 get all colours.
        /// </summary>
        private void FillColorType(ref _CUI_COLOR_DEVICES colorInfo, Dictionary<UInt32, int> ColorMap)
        {
            colorInfo.Device = new _CUI_COLOR_INFO[MAX_DISPLAYS];
            uint[] uiDevices = new uint[MAX_DISPLAYS];
            IgfxDH.DataHandler.get_GetDeviceList(colorInfo.ulDevices, uiDevices);
            for (UInt32 index = 0; index < MAX_DISPLAYS; index++)
            {
                _COLOR_TYPE colorType = _COLOR_TYPE.CUI_ALL_COLOR;
                if(ColorMap.ContainsKey(uiDevices[index]))
                {
                    colorType = GetColorType((DisplayColorControl.ColorOptions)ColorMap[uiDevices[index]]);
                }

                colorInfo.Device[index] = new _CUI_COLOR_INFO();
                colorInfo.Device[index].Brightness.color = colorType;
                colorInfo.Device[index].Contrast.color = colorType;
                colorInfo.Device[index].Gamma.color = colorType;
            }
        }

        /// <summary>
        /// Allocates a new Device array and gives every slot the same channel, mapped from uiColor.
        /// </summary>
        private void FillColorType(ref _CUI_COLOR_DEVICES colorInfo, DisplayColorControl.ColorOptions uiColor)
        {
            colorInfo.Device = new _CUI_COLOR_INFO[MAX_DISPLAYS];
            for (UInt32 index = 0; index < MAX_DISPLAYS; index++)
            {
                _COLOR_TYPE colorType = GetColorType(uiColor);
                colorInfo.Device[index] = new _CUI_COLOR_INFO();
                colorInfo.Device[index].Brightness.color = colorType;
                colorInfo.Device[index].Contrast.color = colorType;
                colorInfo.Device[index].Gamma.color = colorType;
            }
        }

        /// <summary>
        /// Adopts data supplied from outside as the working copy. bApplyGamma is carried over by
        /// device ID and the working copy's own gamma LUT arrays are reused.
        /// </summary>
        public void SetColorData(_CUI_COLOR_DEVICES colorDevices)
        {
            for (int i = 0; i < MAX_DISPLAYS; i++)
            {
                if (null != cuiColorInfo.Device)
                {
                    colorDevices.Device[i].bApplyGamma = IsApplyGammaFlagSetFor(colorDevices.Device[i].ulDeviceID, cuiColorInfo);
                }
            }
            colorDevices.cuiGammaLUT = cuiColorInfo.cuiGammaLUT;
            colorDevices.customGammaLUT = cuiColorInfo.customGammaLUT;

            // A colorimetry choice the user made keeps its flags; then colorDevices becomes the state.
            UpdateCuiColorInfo(colorDevices);
        }

        /// <summary>
        /// Selects the first slot whose device ID matches the current device. If no slot matches,
        /// the previous index stays.
        /// </summary>
        public void UpdateMatchingIndex()
        {
            uint deviceID = GetDeviceID();
            for (UInt32 index = 0; index < MAX_DISPLAYS; index++)
            {
                if (cuiColorInfo.Device[index].ulDeviceID == deviceID)
                {
                    mMatchingIndex = index;
                    return;
                }
            }
        }

        /*Checking display lace enable or disable*/
        public bool IsLaceControlSupports()
        {
            // Any nonzero support flag reads as true.
            return Convert.ToBoolean(cuiColorInfo.Device[mMatchingIndex].DisplayLACE.bIsLACESupported);
        }
        
        public uint GetDeviceID()
        {
            // A single device ID, unlike the device bitmask that GetDevices returns.
            return DisplaySettingsWindow.uiDeviceID;
        }

        private UInt32 GetDevices()
        {
            return DisplaySettingsWindow.uiDevices;
        }

        /// <summary>
        /// Returns true only when the red, blue and green elements all equal the brightness
        /// default.
        /// </summary>
        private bool IsBrightnessDefault()
        {
            bool isBrightnessDefault = true;
            if (cuiColorInfo.Device[mMatchingIndex].Brightness.elements.lRed != cuiColorInfo.Device[mMatchingIndex].Brightness.values.fDef ||
                cuiColorInfo.Device[mMatchingIndex].Brightness.elements.lBlue != cuiColorInfo.Device[mMatchingIndex].Brightness.values.fDef ||
                cuiColorInfo.Device[mMatchingIndex].Brightness.elements.lGreen != cuiColorInfo.Device[mMatchingIndex].Brightness.values.fDef)
            {
                isBrightnessDefault = false;
            }
            return isBrightnessDefault;
        }

        private bool IsContrastDefault()
        {
            bool isContrastDefault = true;
            if (cuiColorInfo.Device[mMatchingIndex].Contrast.elements.lRed != cuiColorInfo.Device[mMatchingIndex].Contrast.values.fDef ||
                cuiColorInfo.Device[mMatchingIndex].Contrast.elements.lBlue != cuiColorInfo.Device[mMatchingIndex].Contrast.values.fDef ||
                cuiColorInfo.Device[mMatchingIndex].Contrast.elements.lGreen != cuiColorInfo.Device[mMatchingIndex].Contrast.values.fDef)
            {
                isContrastDefault = false;
            }
            return isContrastDefault;
        }

        /// <summary>
        /// The gamma elements are compared with the default times 100. For example, a default of
        /// 1.0 requires each element to be 100.
        /// </summary>
        private bool IsGammaDefault()
        {
            bool isGammaDefault = true;
            if (cuiColorInfo.Device[mMatchingIndex].Gamma.elements.lRed != cuiColorInfo.Device[mMatchingIndex].Gamma.values.fDef * 100 ||
                cuiColorInfo.Device[mMatchingIndex].Gamma.elements.lBlue != cuiColorInfo.Device[mMatchingIndex].Gamma.values.fDef * 100 ||
                cuiColorInfo.Device[mMatchingIndex].Gamma.elements.lGreen != cuiColorInfo.Device[mMatchingIndex].Gamma.values.fDef * 100)
            {
                isGammaDefault = false;
            }
            return isGammaDefault;
        }

        /// <summary>
        /// Brightness and contrast are checked first, both the current value and each channel
        /// element. After that only the first matching branch of the else-if chain is checked: hue
        /// with wide gamut, then saturation, colorimetry, wide gamut alone, and narrow gamut when
        /// the "ColorNG" resource is non-empty. LACE is checked separately, when all else is
        /// default, LACE is supported and "colorDLACE" is non-empty; it counts as default only when
        /// enabled. An exception keeps the result reached so far.
        /// </summary>
        public bool IsValuesDefault()
        {
            // Check the values
            bool result = true;

            try
            {
                // Brightness and contrast are common for hue, saturation, color temperaure and narrow gamut.
                // Check Brightness and contrast.
                if (cuiColorInfo.Device[mMatchingIndex].Brightness.values.fCurrent != cuiColorInfo.Device[mMatchingIndex].Brightness.values.fDef ||
                    cuiColorInfo.Device[mMatchingIndex].Contrast.values.fCurrent != cuiColorInfo.Device[mMatchingIndex].Contrast.values.fDef)
                {
                    result = false;
                }
                else if (!IsBrightnessDefault() || !IsContrastDefault())
                {
                    result = false;
                }
                // Wide gamut enabled - need hue, saturation and gamut expansion level
                else if (cuiColorInfo.Device[mMatchingIndex].Hue.bIsSupported != 0 && cuiColorInfo.Device[mMatchingIndex].WideGamut.bIsGamutExpansionSupported != 0)
                {
                    if (cuiColorInfo.Device[mMatchingIndex].Hue.fCurrent != cuiColorInfo.Device[mMatchingIndex].Hue.fDef ||
                        cuiColorInfo.Device[mMatchingIndex].Saturation.fCurrent != cuiColorInfo.Device[mMatchingIndex].Saturation.fDef ||
                        cuiColorInfo.Device[mMatchingIndex].WideGamut.gamutExpansionLevel != WIDE_GAMUT_DEFAULT)
                    {
                        result = false;
                    }
                }
                // Saturation enabled - need hue and saturation
                else if (cuiColorInfo.Device[mMatchingIndex].Saturation.bIsSupported != 0)
                {
                    if (cuiColorInfo.Device[mMatchingIndex].Hue.fCurrent != cuiColorInfo.Device[mMatchingIndex].Hue.fDef ||
                        cuiColorInfo.Device[mMatchingIndex].Saturation.fCurrent != cuiColorInfo.Device[mMatchingIndex].Saturation.fDef)
                    {
                        result = false;
                    }
                }
                // Colorimetry need colorimetry index
                else if (cuiColorInfo.Device[mMatchingIndex].Colorimetry.eColorimetry != _CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_INVALID)
                {
                    if (cuiColorInfo.Device[mMatchingIndex].Colorimetry.bEnablePreference != 0)
                    {
                        result = false;
                    }
                }
                // Wide gamut enabled - need gamut expansion level
                else if (cuiColorInfo.Device[mMatchingIndex].WideGamut.bIsGamutExpansionSupported != 0)
                {
                    if (cuiColorInfo.Device[mMatchingIndex].WideGamut.gamutExpansionLevel != WIDE_GAMUT_DEFAULT)
                    {
                        result = false;
                    }
                }
                // Color temperature enabled - need narrow gamut enable option
                else if (cuiColorInfo.Device[mMatchingIndex].NarrowGamut.bIsNarrowGamutSupported != 0 && (!Utils.LoadResource("ColorNG").Equals("")))
                {
                    // Narrow gamut counts as default when its enabled state equals its default
                    // flag.
                    if (cuiColorInfo.Device[mMatchingIndex].NarrowGamut.bDefault != cuiColorInfo.Device[mMatchingIndex].NarrowGamut.bIsNGEnabled)
                    {
                        result = false;
                    }
                }
                // Display lace check
                if (result == true && 1 == cuiColorInfo.Device[mMatchingIndex].DisplayLACE.bIsLACESupported && (!Utils.LoadResource("colorDLACE").Equals("")))
                {
                    if (1 != cuiColorInfo.Device[mMatchingIndex].DisplayLACE.bIsLACEEnabled)
                    {
                        result = false;
                    }
                }
            }
            catch(Exception)
            {
            }

            return result;
        }
    }
}
