using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;
using GfxUI.CustomControls;
using Resources;

namespace GfxUI
{
    /// <summary>
    /// Start page: one tile per page; a click on a tile is handed to the main window.
    /// </summary>
    public partial class HomePage
    {
        private const string GamePlayLink = "https://gameplay.example//";

        /// <summary>
        /// Title resource and image of each tile, in the order the tiles show.
        /// </summary>
        private static readonly string[,] tileDefinitions =
        {
            { "MainWindowDisplay", "Displays_icon" },
            { "MainWindowVideo", "Video_icon" },
            { "MainWindowGaming", "Gaming_Icon" },
            { "MainWindowThreeD", "_3d_icon" },
            { "MainWindowPower", "Power_icon" },
            { "MainWindowOptionsAndSupport", "Options_icon" },
            { "MainWindowProfiles", "Profiles_icon" }
        };

        /// <summary>
        /// Titles of the tiles shown, in order; a tile's Tag is its index here.
        /// </summary>
        public ObservableCollection<string> TileTitles { get; private set; }

        public HomePage()
        {
            InitializeComponent();
            TileTitles = new ObservableCollection<string>();
            AddHandler(IntelTile.TileClickEvent, new RoutedEventHandler(TileClick));
        }

        /// <summary>
        /// The tiles are built on first load, so instances made only for the helpers below stay
        /// cheap. A tile whose title resource is blank is left out.
        /// </summary>
        private void HomePageLoaded(object sender, RoutedEventArgs e)
        {
            if (TileTitles.Count == 0)
            {
                ObservableCollection<BitmapImage> images = new ObservableCollection<BitmapImage>();
                for (int i = 0; i < tileDefinitions.GetLength(0); i++)
                {
                    string title = Utils.LoadResource(tileDefinitions[i, 0]);
                    if (string.IsNullOrEmpty(title))
                    {
                        continue;
                    }
                    BitmapImage image = null;
                    try
                    {
                        image = GfxImages.GetImageSource(tileDefinitions[i, 1]);
                    }
                    catch (Exception)
                    {
                    }
                    TileTitles.Add(title);
                    images.Add(image);
                }
                tilesContainer.InitTiles(TileTitles, images);
            }
            RotationChanged(MainWindow.IsLandscape);
        }

        private void TileClick(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = Window.GetWindow(this) as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.TileClicked(sender, e);
            }
        }

        public override void RotationChanged(bool isLandscape)
        {
            tilesContainer.IsPortrait = !isLandscape;
            tilesContainer.UpdateTilesGrid();
        }

        /// <summary>
        /// Already on the home page: nothing to do.
        /// </summary>
        public override bool HomePageClicked()
        {
            return false;
        }

        /// <summary>
        /// Language part of web links, e.g. "en-us", from the language the strings are loaded in.
        /// </summary>
        public string GetUILanguage()
        {
            string language = "en-us";
            try
            {
                uint languageId = 0;
                IgfxLHM.CUIString.get_LanguageLoaded(ref languageId);
                if (languageId != 0)
                {
                    language = new CultureInfo((int)languageId).Name.ToLowerInvariant();
                }
            }
            catch (Exception)
            {
            }
            return language;
        }

        /// <summary>
        /// Game play web page in the user interface language.
        /// </summary>
        public string GetAGSGamePlayLink()
        {
            return GamePlayLink + GetUILanguage();
        }
    }
}
