using System;
using System.IO;

namespace GfxUI.Media
{
    /// <summary>
    /// Helpers shared by the media tabs.
    /// </summary>
    public static class MediaUtils
    {
        /// <summary>
        /// Folder of the sample videos shipped beside the program. The tabs join it with the
        /// names in MediaMainPage.strCUIVideos.
        /// </summary>
        public static string VideosPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Videos");
        }
    }
}
