/*
 * Loads images from the GfxResources assembly through a ResourceManager and converts them to PNG.
 * InitResourceManager must run before GetImageSource, which reads the static resourceManager;
 * GetAppIconStream takes its own manager instead.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Resources;
using System.IO;
using System.Drawing.Imaging;
using System.Reflection;

namespace Resources
{
    public static class GfxImages
    {
        public static System.Reflection.Assembly resourceDLL;
        public static ResourceManager resourceManager;
        public static void InitResourceManager()
        {
            resourceDLL = Assembly.Load("GfxResources");
            // If building the manager or reading "3d_icon" from GfxResources.Resources throws, the
            // manager falls back to GfxResources.ResourcesGit.
            try
            {
                resourceManager = new ResourceManager("GfxResources.Resources", resourceDLL);
                //verification for distinct MVP functionality
                Image image = (Image)resourceManager.GetObject("3d_icon");
            }
            catch (Exception)
            {
                resourceManager = new ResourceManager("GfxResources.ResourcesGit", resourceDLL);
            }
        }
        public static System.Windows.Media.Imaging.BitmapImage GetImageSource(String strImageName)
        {
            BitmapImage returnImage = new BitmapImage();
            Image image = (Image)resourceManager.GetObject(strImageName);
            using (MemoryStream strm = new MemoryStream())
            {
                image.Save(strm, ImageFormat.Png);
                strm.Position = 0;

                returnImage.BeginInit();
                returnImage.StreamSource = strm;
                // OnLoad makes the bitmap decode the whole stream during EndInit, so the image
                // stays usable after the using block disposes the stream.
                returnImage.CacheOption = BitmapCacheOption.OnLoad;
                returnImage.EndInit();
            }
            return returnImage;
        }
        public static MemoryStream GetAppIconStream(String strImageName, ResourceManager resourceManager)
        {
            MemoryStream ret = new MemoryStream();
            Image image = (Image)resourceManager.GetObject(strImageName);

            if (ret != null)
            {
                image.Save(ret, ImageFormat.Png);
                // Rewinding lets the caller read the PNG from the start.
                ret.Position = 0;
            }
            return ret;
        }
    }
}
