/*
 * Reads the driver's video scaling settings into Current and Backup at construction and reports
 * whether the scaling feature bit is set. Set writes Current back and returns true on failure.
 */
using System;
using igfxDHNLib;
using GfxUI;
using GfxUI.CustomControls;
namespace GfxUI.DataHandler
{
    /// <summary>
    /// This class will handle the video scaling.
    /// </summary>
    public class VideoScaling
    {
        public _CUI_VIDEO_SCALING Current;
        private _CUI_VIDEO_SCALING backup;
        public _CUI_VIDEO_SCALING Backup
        {
            get { return this.backup; }
            set { this.backup = value; }
        }

        public VideoScaling()
        {
            try
            {
                Backup = new _CUI_VIDEO_SCALING();
                Current = new _CUI_VIDEO_SCALING();
                _CUI_VIDEO_INFO info = new _CUI_VIDEO_INFO();
                // The returned data is used without checking its error information. Only an
                // exception leaves the defaults assigned above.
                uint ret = IgfxDH.DataHandler.get_VideoInfo(_CUI_VIDEO_INFO_TYPE.INFO_TYPE_SCALING, ref info);
                Current = info.scaling;
                Backup = Current;

            }
            catch (Exception ex)
            {

            }
        }

        public VideoScaling(VideoScaling vs)
        {
            
            
            

          }



        public  Boolean IsNLASSupported
        {
            get
            {
                // True when the feature bit tested here is set in VideoFeatures.Supported.
                return ((VideoFeatures.Supported & 32u) != 0) ? true : false;
            }
        }
        


        public Boolean Set()
        {
            Boolean Failed = true;
            try
            {
  
                _CUI_VIDEO_INFO Info = new _CUI_VIDEO_INFO();
                Info.scaling = Current;
                // Sends Current under the scaling info type with no notification flag. Failed
                // stays true only if this call throws.
                IgfxDH.DataHandler.set_VideoInfo(_CUI_VIDEO_INFO_TYPE.INFO_TYPE_SCALING, ref Info, (UInt32)UINotificationFlag.NOTIFY_FLAG_NONE);
                Failed = false;
            }
            catch (Exception ex)
            {
                
            }
            return Failed;
       }
    }
}
