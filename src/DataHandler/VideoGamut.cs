/*
 * Reads the driver's video gamut settings into Current, keeps them in Backup, and writes Current
 * back through Set. The remaining properties decode feature-support bits and the selected
 * compression and expansion modes. All driver access goes through IgfxDH.DataHandler, and any
 * exception it throws is swallowed.
 */
using System;
using igfxDHNLib;
using GfxUI;
using GfxUI.Display;
using GfxUI.CustomControls;
namespace GfxUI.DataHandler
{
    /// <summary>
    /// This class will handle the video gamut.
    /// </summary>
    public class VideoGamut
    {
       public _CUI_VIDEO_GAMUT Current;
       private _CUI_VIDEO_GAMUT backup;
      

        /// <summary>
        /// Constructor for gamut compression and expansion.
        /// </summary>
        public VideoGamut()
        {
            // If the query throws, Current and Backup keep the freshly constructed defaults.
            try
            {
                Current = new _CUI_VIDEO_GAMUT();
                Backup = new _CUI_VIDEO_GAMUT();
                _CUI_VIDEO_INFO info = new _CUI_VIDEO_INFO();
                uint ret = IgfxDH.DataHandler.get_VideoInfo(_CUI_VIDEO_INFO_TYPE.INFO_TYPE_GAMUTDATA, ref info);
                // The data is used only when the error flag is not 1, and Backup is then set from
                // the same data as Current.
                if (1 != info.ErrorInfo.bErrorOccured)
                {
                   Current = info.gamut;
                   Backup = Current;
                }
            }
            catch (Exception ex)
            {

            }

            
            
        }

        public VideoGamut(VideoGamut vc)
        {

        }


        /// <summary>
        /// Make a copy of the current class.
        /// </summary>
        public object Clone()
        {
            return new VideoGamut(this);
        }


        /// <summary>
        /// Returns true when the write threw and false otherwise, so callers test for failure
        /// rather than success. The gamut in Current is sent with no notification flag.
        /// </summary>
        public  Boolean Set()
        {
            Boolean Failed = true;
            try
            {
  
                _CUI_VIDEO_INFO Info = new _CUI_VIDEO_INFO();
                Info.gamut = Current;
                IgfxDH.DataHandler.set_VideoInfo(_CUI_VIDEO_INFO_TYPE.INFO_TYPE_GAMUTDATA, ref Info, (UInt32)UINotificationFlag.NOTIFY_FLAG_NONE);
                Failed = false;
            }
            catch (Exception ex)
            {
                
            }
            return Failed;
        }

        public Boolean IsGamutCompressionSupported
        {
            get
            {
                // Each support check tests a single bit of VideoFeatures.Supported, and
                // compression and expansion use different bits.
                Boolean isGamutCompressionSupported = ((VideoFeatures.Supported & 2048u) != 0) ? true : false;
                return isGamutCompressionSupported;
            }
        }

        public Boolean IsGamutExpansionSupported
        {
            get
            {
                Boolean isGamutExpansionSupported = ((VideoFeatures.Supported & 4096u) != 0) ? true : false;
                return isGamutExpansionSupported;
            }
        }

       
        public  Boolean IsColorometricAccurate
        {
            get
            {
                // The expansion mode is read from dwGEVal. The values 1, 2 and 3 each match one of
                // the three expansion properties, and any other value makes all three false.
                return ((Current.dwGEVal == 1u) ? true : false);

            }

       }

        public Boolean IsGlobalBlending
        {
            get
            {
                return ((Current.dwGEVal == 2u) ? true : false);

            }

       }

        
       

        public  Boolean IsContentAdaptive
        {
            get
            {
                return ((Current.dwGEVal == 3u) ? true : false);

            }

       }

        public Boolean IsRelative
        {
            get
            {
                // The compression mode is read from dwGCVal: 1 means relative, 2 means perceptual,
                // and any other value means neither.
                return ((Current.dwGCVal == 1u) ? true : false);
            }
        }

        public Boolean IsPerceptual
        {
            get
            {
                return ((Current.dwGCVal == 2u) ? true : false);

            }
        }
        public _CUI_VIDEO_GAMUT Backup
        {
            get { return this.backup; }
            set { this.backup = value; }
        }

   }
}
