using System.Windows;
using System.Windows.Controls;

namespace GfxUI.Options
{
    /// <summary>
    /// The Support entry of the options menu: the support heading, with the options image in
    /// landscape.
    /// </summary>
    public partial class SupportTab : UserControl
    {
        public SupportTab()
        {
            InitializeComponent();
            txtSupportTitle.Text = Utils.LoadResource("MainWindowSupport");
            imgOptions.Source = global::Resources.GfxImages.GetImageSource("Options_icon");
        }

        public void LandscapeUI()
        {
            gridImage.Visibility = Visibility.Visible;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
        }

        public void PortraitUI()
        {
            gridImage.Visibility = Visibility.Collapsed;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(0);
        }
    }
}
