/*
 * Wraps the igfxDH data-handler calls that add, list, remove and read custom display modes for a
 * device ID. Each call is in a try block, so a library exception turns into a false result or a
 * default-constructed struct rather than reaching the caller. The static helpers and the plain
 * holder classes below share no state. The holders keep the current mode plus lists of modes to
 * add and indices to remove, for basic and advanced editing.
 */
using System;
using System.Collections.Generic;
using igfxDHNLib;

namespace GfxUI.DataHandler
{
    public class CCustomModeApp
    {
        /// <summary>
        /// Returns true only when set_AddCustomMode returns without throwing. The mode goes in by
        /// ref, so the library may write into the caller's struct.
        /// </summary>
        public static bool AddCustomMode(ref _CUI_ADD_CUSTOM_MODE addMode, UInt32 devId)
        {
            bool bRetVal = false;

            try
            {
                IgfxDH.DataHandler.set_AddCustomMode(devId, ref addMode, 0);
                bRetVal = true;
            }
            catch (Exception)
            {
            }

            return bRetVal;
        }

        /// <summary>
        /// Hands the whole list and flag to set_CustomModeList. It reports true on any call that
        /// does not throw, so a library-side rejection that doesn't throw still reads as success.
        /// </summary>
        public static bool RemoveCustomModeList(_CUI_CUSTOM_MODE_LIST customModeList, UInt32 DevID, UInt32 flag)
        {
            bool bValid = false;

            try
            {
                IgfxDH.DataHandler.set_CustomModeList(DevID, flag, ref customModeList, 0);
                bValid = true;
            }
            catch (Exception)
            {
            }

            return bValid;
        }

        /// <summary>
        /// The status in ret is not passed on. If the call throws, the caller gets the newly
        /// constructed default struct, so callers can't tell a failed read from an empty device
        /// record.
        /// </summary>
        public static _CUI_CUSTOM_MODE_DEVICE GetCustomModeDevice(UInt32 DevId)
        {
            _CUI_CUSTOM_MODE_DEVICE DevCustMode = new _CUI_CUSTOM_MODE_DEVICE();
            try
            {
                UInt32 ret = IgfxDH.DataHandler.get_CustomModeDevice(DevId, ref DevCustMode);
            }
            catch
            {
            }
            return DevCustMode;
        }

        /// <summary>
        /// Same pattern as GetCustomModeDevice, with flag passed through unchanged to select which
        /// list the library fills.
        /// </summary>
        public static _CUI_CUSTOM_MODE_LIST GetCustomModeList(UInt32 DevID, UInt32 flag)
        {
            _CUI_CUSTOM_MODE_LIST customModeList = new _CUI_CUSTOM_MODE_LIST();

            try
            {
                UInt32 ret = IgfxDH.DataHandler.get_CustomModeList(DevID, flag, ref customModeList);
            }
            catch (Exception)
            {
            }

            return customModeList;
        }


        /// <summary>
        /// The caller's mode is input only. The library writes its result into a fresh struct, and
        /// that fresh struct, default on exception, is returned.
        /// </summary>
        public static _CUI_ADV_MODE GetAdvMode(_CUI_ADV_MODE mode, UInt32 uiDeviceID)
        {
            _CUI_ADV_MODE CustomMode = new _CUI_ADV_MODE();

            try
            {
                UInt32 ret = IgfxDH.DataHandler.get_AdvanceMode(mode, ref CustomMode, uiDeviceID);
            }
            catch (Exception)
            {
            }

            return CustomMode;
        }

        public static _CUI_BASIC_MODE GetBasicMode(_CUI_BASIC_MODE mode, UInt32 uiDeviceID)
        {
            _CUI_BASIC_MODE CustomMode = new _CUI_BASIC_MODE();

            try
            {
                UInt32 ret = IgfxDH.DataHandler.get_BasicMode(mode, ref CustomMode, uiDeviceID);
            }
            catch (Exception)
            {
            }

            return CustomMode;
        }

        /// <summary>
        /// Maps each listed timing standard to a localized resource string. Values with no case
        /// return the empty string.
        /// </summary>
        public static string GetSupportedStandardsString(_CUI_CUSTOM_MODE_TIMING_STD Value)
        {
            string strValue = "";
            switch (Value)
            {
                case _CUI_CUSTOM_MODE_TIMING_STD._CUI_CUSTOM_MODE_TIMING_STD_GTF:
                    strValue = Utils.LoadResource("CustomModeStandardGTF");
                    break;
                case _CUI_CUSTOM_MODE_TIMING_STD._CUI_CUSTOM_MODE_TIMING_STD_CVT:
                    strValue = Utils.LoadResource("CustomModeStandardCVT");
                    break;
                case _CUI_CUSTOM_MODE_TIMING_STD._CUI_CUSTOM_MODE_TIMING_STD_CVT_RB:
                    strValue = Utils.LoadResource("CustomModeStandardCVTRB");
                    break;
                case _CUI_CUSTOM_MODE_TIMING_STD._CUI_CUSTOM_MODE_TIMING_STD_CEA_861B:
                    strValue = Utils.LoadResource("CustomModeStandardCEA861B");
                    break;
                case _CUI_CUSTOM_MODE_TIMING_STD._CUI_CUSTOM_MODE_TIMING_STD_CTD_101:
                    strValue = Utils.LoadResource("");
                    break;
            }

            return strValue;
        }
    }

    /// <summary>
    /// Bundles per-device edit state: basic and advanced edit buffers, the device list, and the
    /// device ID and flag to use with them.
    /// </summary>
    public class CCustomModes
    {
        public CBasicCustomMode BasicMode = new CBasicCustomMode();
        public CAdvCustomMode AdvMode = new CAdvCustomMode();

        public List<_CUI_CUSTOM_MODE_DEVICE> DevList = new List<_CUI_CUSTOM_MODE_DEVICE>();
        public uint devID;
        public uint dwFlag;
    }

    public class CBasicCustomMode
    {
        public List<_CUI_BASIC_MODE> AddedModes = new List<_CUI_BASIC_MODE>();
        /// <summary>
        /// Ints here, not mode structs, so entries are positions or identifiers, not whole modes.
        /// </summary>
        public List<int> RemoveModes = new List<int>();
        public _CUI_BASIC_MODE Mode;
    }

    public class CAdvCustomMode
    {
        /// <summary>
        /// Typed as _CUI_BASIC_MODE, like CBasicCustomMode.AddedModes, even though this is the
        /// advanced buffer.
        /// </summary>
        public List<_CUI_BASIC_MODE> AddedModes = new List<_CUI_BASIC_MODE>();
        public List<int> RemoveModes = new List<int>();
        public _CUI_ADV_MODE AdvMode;
        public _CUI_BASIC_MODE BasicMode;
    }
}
