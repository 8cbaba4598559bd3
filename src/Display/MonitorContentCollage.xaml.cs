/*
 * A preview of a collage of two or three displays: a layout picture with numbered circle markers
 * placed in grid cells over it. InitDisplayConfigurationView chooses the picture and the marker
 * cells from the display count and the layout code. Code 1 puts the markers in one row, and code 2
 * stacks them in one column. InitBezelPreview changes only the picture and leaves the markers
 * where the last InitDisplayConfigurationView call put them. A display count or layout code other
 * than the handled values leaves the picture and the cell positions as they were.
 */
using System.Windows;
using System.Globalization;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Resources;

namespace GfxUI.Display
{
    public partial class MonitorContentCollage : UserControl
    {
        public MonitorContentCollage()
        {
            InitializeComponent();
            // All three markers use the same circle image. Each one is told apart only by its
            // label.
            PreviewMonitor1.Source = GfxImages.GetImageSource("whitecircle");
            PreviewMonitor2.Source = GfxImages.GetImageSource("whitecircle");
            PreviewMonitor3.Source = GfxImages.GetImageSource("whitecircle");
        }

        public void InitDisplayConfigurationView(uint nDisplays, uint collageLayout)
        {
            // The marker numbers are formatted with the current culture.
            labelIdentityOne.Content = (1).ToString(CultureInfo.CurrentCulture);
            labelIdentityTwo.Content = (2).ToString(CultureInfo.CurrentCulture);
            // Markers one and two and the picture are always shown, whatever the count. Marker
            // three depends on the branch below.
            PreviewMonitor1.Visibility = Visibility.Visible;
            labelIdentity1.Visibility = Visibility.Visible;
            PreviewMonitor2.Visibility = Visibility.Visible;
            labelIdentity2.Visibility = Visibility.Visible;
            imgIdentity.Visibility = Visibility.Visible;

            if (nDisplays == 2)
            {
                PreviewMonitor3.Visibility = Visibility.Collapsed;
                labelIdentity3.Visibility = Visibility.Collapsed;
                // Layout 1 puts both markers in row 4, at columns 0 and 5. Each label goes in the
                // same cell as its marker so it sits on top of it.
                if (collageLayout == 1)
                {
                    imgIdentity.Source = GfxImages.GetImageSource("CollageDualHor");
                    Grid.SetRow(PreviewMonitor1, 4);
                    Grid.SetColumn(PreviewMonitor1, 0);
                    Grid.SetRow(PreviewMonitor2, 4);
                    Grid.SetColumn(PreviewMonitor2, 5);
                    Grid.SetRow(labelIdentity1, 4);
                    Grid.SetColumn(labelIdentity1, 0);
                    Grid.SetRow(labelIdentity2, 4);
                    Grid.SetColumn(labelIdentity2, 5);
                }
                else if (collageLayout == 2)
                {
                    // Layout 2 keeps both markers in column 1, at rows 3 and 7.
                    imgIdentity.Source = GfxImages.GetImageSource("CollageDualVer");
                    Grid.SetRow(PreviewMonitor1, 3);
                    Grid.SetColumn(PreviewMonitor1, 1);
                    Grid.SetRow(PreviewMonitor2, 7);
                    Grid.SetColumn(PreviewMonitor2, 1);
                    Grid.SetRow(labelIdentity1, 3);
                    Grid.SetColumn(labelIdentity1, 1);
                    Grid.SetRow(labelIdentity2, 7);
                    Grid.SetColumn(labelIdentity2, 1);
                }
             }
             else if(nDisplays == 3)
             {
                  // The third marker is made visible only here. A later call with two displays
                  // hides it again.
                  PreviewMonitor3.Visibility = Visibility.Visible;
                  labelIdentity3.Visibility = Visibility.Visible;
                  labelIdentityThree.Content = (3).ToString(CultureInfo.CurrentCulture);

                   // Three markers in row 4, at columns 0, 3 and 6.
                   if (collageLayout == 1)
                   {
                            imgIdentity.Source = GfxImages.GetImageSource("CollageTriHor");
                            Grid.SetRow(PreviewMonitor1, 4);
                            Grid.SetColumn(PreviewMonitor1, 0);
                            Grid.SetRow(PreviewMonitor2, 4);
                            Grid.SetColumn(PreviewMonitor2, 3);
                            Grid.SetRow(PreviewMonitor3, 4);
                            Grid.SetColumn(PreviewMonitor3, 6);
                            Grid.SetRow(labelIdentity1, 4);
                            Grid.SetColumn(labelIdentity1, 0);
                            Grid.SetRow(labelIdentity2, 4);
                            Grid.SetColumn(labelIdentity2, 3);
                            Grid.SetRow(labelIdentity3, 4);
                            Grid.SetColumn(labelIdentity3, 6);
                    }
                    else if (collageLayout == 2)
                    {
                            // Three markers in column 1, at rows 1, 4 and 7.
                            imgIdentity.Source = GfxImages.GetImageSource("CollageTriVer");
                            Grid.SetRow(PreviewMonitor1, 1);
                            Grid.SetColumn(PreviewMonitor1, 1);
                            Grid.SetRow(PreviewMonitor2, 4);
                            Grid.SetColumn(PreviewMonitor2, 1);
                            Grid.SetRow(PreviewMonitor3, 7);
                            Grid.SetColumn(PreviewMonitor3, 1);
                            Grid.SetRow(labelIdentity1, 1);
                            Grid.SetColumn(labelIdentity1, 1);
                            Grid.SetRow(labelIdentity2, 4);
                            Grid.SetColumn(labelIdentity2, 1);
                            Grid.SetRow(labelIdentity3, 7);
                            Grid.SetColumn(labelIdentity3, 1);
                    }
                }
                imgIdentity.Visibility = Visibility.Visible;
        }

        public void InitBezelPreview(uint nDisplays, uint collageLayout)
        {
            // Same count and layout choice as InitDisplayConfigurationView, but it uses the
            // compensated pictures.
            if (nDisplays == 2)
            {
                if (collageLayout == 1)
                {
                    imgIdentity.Source = GfxImages.GetImageSource("CollageDualHorCompensated");
                }
                else if (collageLayout == 2)
                {
                    imgIdentity.Source = GfxImages.GetImageSource("CollageDualVerCompensated");
                }
            }
            else if (nDisplays == 3)
            {
                if (collageLayout == 1)
                {
                    imgIdentity.Source = GfxImages.GetImageSource("CollageTriHorCompensated");
                }
                else if (collageLayout == 2)
                {
                    imgIdentity.Source = GfxImages.GetImageSource("CollageTriVerCompensated");
                }
            }
            // The picture is made visible even when no branch matched, so it keeps whatever
            // picture it had before.
            imgIdentity.Visibility = Visibility.Visible;
        }
    }
}
