/*
 * Scans a gaming folder for per-game subfolders, reads each one's thumbnail path and text details
 * into FinalGameList entries, and turns the usable entries into Gamethumbnail tiles in
 * btncontainer. The constructor runs the scan and then builds the tiles, so the tiles show only
 * what was on disk when the control was created. A search box with placeholder text lets the user
 * highlight tiles whose names contain the typed text. ResetSelection puts every border back to the
 * default color each time the tab loads. PortraitUI and LandscapeUI change the grid's star
 * proportions and move panels between cells.
 */
using GfxUI.CustomControls;
using MetroIntelGenericUIFramework.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GfxUI.Gaming
{
    /// <summary>
    /// Interaction logic for Game_SettingsTab.xaml
    /// </summary>
    public partial class Game_SettingsTab : UserControl
    {
        #region Public Methods
        /// <summary>
        /// Placeholder text for the search box. The focus and mouse handlers clear the box only
        /// when its text equals this value, so a user who types exactly this text will also have it
        /// cleared.
        /// </summary>
        private readonly string searchBxDefaultTxt = Utils.LoadResource("Searchboxdefaulttext");
        public Gaming_MainPage GamingMainPage { get; set; }
        private string strPath;
        private DirectoryInfo directry;

        /// <summary>
        /// Filled by _finalGameList and read by AddingTiles. Entries are only ever appended, so
        /// calling the scan a second time would add every game again.
        /// </summary>
        private ObservableCollection<FinalGameList> FinalGamesList = new ObservableCollection<FinalGameList>();
        Color colorLightBlue;

        public Game_SettingsTab(Gaming_MainPage GamingMainPage)
        {
            this.InitializeComponent();
            // Highlight color that gobtn_Click gives to the borders of matching tiles.
            colorLightBlue = (Color)ColorConverter.ConvertFromString("#00AEEF");
            searcbx.Text = searchBxDefaultTxt;
            // MaxLength limits what the user types, and searcbx_TextChanged applies the same
            // 46-character limit to any change of the text.
            searcbx.MaxLength = 46;

            gobtn.Content = Utils.LoadResource("SearchBoxButton");

            string appdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            strPath = Utils.GamingFolderPath();

            directry = new DirectoryInfo(strPath);
            // If the folder is missing, no scan runs and the list stays empty, so AddingTiles
            // hides the tile container.
            if (directry.Exists)
            {
                // The return value is not used because the method fills the FinalGamesList field
                // directly.
                _finalGameList(strPath);
            }
           
            AddingTiles(FinalGamesList);
        }

        /// <summary>
        /// Method to add a game thumbnail tile for each game
        /// </summary>
        /// <param name="gamelist"></param>
        private void AddingTiles(ObservableCollection<FinalGameList> gamelist)
        {
            // Only a completely empty list hides the container. A non-empty list whose entries all
            // fail the check below leaves the container visible but without tiles.
            if (gamelist.Count > 0)
            {
                foreach (FinalGameList Option in gamelist)
                {
                    // Entries with a blank name, thumbnail or title id get no tile. For example, a
                    // game folder without a .jpg produces an empty Thumbnailpath and is skipped.
                    if (!string.IsNullOrWhiteSpace(Option.GameName) && !string.IsNullOrWhiteSpace(Option.Thumbnailpath) && !string.IsNullOrWhiteSpace(Option.TitleId))
                    {
                        Gamethumbnail tile;

                        // Only a status that is exactly "1" marks the game as included. Any other
                        // value gives an excluded tile.
                        if ("1" == Option.Status)
                        {
                            tile = new Gamethumbnail(GamingDefaultSettings_Status.GameIncluded);
                            tile.gamecheckbx.IsChecked = true;
                            tile.gamecheckbx.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            tile = new Gamethumbnail(GamingDefaultSettings_Status.GameNotIncluded);
                            tile.gamecheckbx.IsChecked = false;
                            tile.gamecheckbx.Visibility = Visibility.Hidden;
                        }

                        // The tile's Tag holds the lowercased title id, and the checkbox Tag holds
                        // the lowercased status line.
                        tile.Tag = Option.TitleId.ToString().ToLower();
                        tile.gamecheckbx.Tag = Option.Status.ToString().ToLower();

                        tile.gamenamelbl.Text = Option.GameName;
                        if(!string.IsNullOrWhiteSpace(Option.Thumbnailpath))
                        {
                            
                            tile.gameimg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri((Option.Thumbnailpath).ToString()));                           
                        }
                        // Every tile has a fixed size of 230 by 150 plus a margin of 10 on each
                        // side, so each one takes up 250 by 170 in the container.
                        tile.Width = 230;
                        tile.Height = 150;
                        tile.Margin = new Thickness(10, 10, 10, 10);
                        
                        btncontainer.Children.Add(tile);
                    }
                }
            }
            else
            {
                btncontainer.Visibility = Visibility.Hidden;
            }
             
        }

        /// <summary>
        /// Method to find game thumbnails and details from the game folders
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        private ObservableCollection<FinalGameList> _finalGameList(string strPath)
        {

            string thumbimg = string.Empty;
            string gamename = string.Empty;
            string titleid = string.Empty;
            string gamestatus = string.Empty;

            
            try
            {

                
            // Each direct subfolder counts as a game folder unless its name ends with "Common" or
            // "Temp". EndsWith is case-sensitive and matches any ending, so a folder such as
            // "MyTemp" is skipped too.
            foreach (string folder in Directory.GetDirectories(strPath))
            {
                    if ((folder.EndsWith("Common") == false) && (folder.EndsWith("Temp") == false))
                    {
                        // When a folder holds several .jpg or .txt files, the last one returned
                        // overwrites the earlier values.
                        foreach (string file in Directory.GetFiles(folder))
                        {
                            if (file.EndsWith(".jpg"))
                            {
                                thumbimg = file;
                            }
                            else if (file.EndsWith(".txt"))
                            {
                                // The text file is read as ISO-8859-1. Line one is the status,
                                // line two the game name and line three the title id. A missing
                                // line becomes an empty string.
                                System.IO.StreamReader txtfile = new System.IO.StreamReader(file, Encoding.GetEncoding("iso-8859-1"));
                                gamestatus = txtfile.ReadLine() ?? "";
                                gamename = txtfile.ReadLine() ?? "";
                                titleid = txtfile.ReadLine() ?? "";
                                txtfile.Close();
                            }
                        }

                        // An entry is added for every game folder, even when its fields are empty.
                        // Filtering happens later in AddingTiles.
                        FinalGamesList.Add(new FinalGameList(gamename, thumbimg, gamestatus, titleid));
                        // The fields are cleared so that a folder without a .jpg or .txt does not
                        // inherit the previous folder's values.
                        thumbimg = string.Empty;
                        gamename = string.Empty;
                        titleid = string.Empty;
                        gamestatus = string.Empty;

                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole scan. Entries added before the failure stay in the
                // list, and the error only goes to the console.
                Console.WriteLine(e.Message);
            }

            return FinalGamesList;
            
        }


        /// <summary>
        /// In portrait layout column 2 shrinks to zero and the middle row gets 1.7 of 2.1 star
        /// units. Column 1's width is not set here, so it keeps whatever value it had before.
        /// </summary>
        public void PortraitUI()
        {
            contentGrid.ColumnDefinitions[0].Width = new GridLength(0.1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Star);
            contentGrid.RowDefinitions[0].Height = new GridLength(0.2, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.7, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(0.2, GridUnitType.Star);
            Grid.SetRow(spColumn1, 1);
            Grid.SetColumn(spColumn1, 1);
        }

        public void LandscapeUI()
        {
            contentGrid.ColumnDefinitions[0].Width = new GridLength(0.1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[1].Width = new GridLength(1.7, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0.1, GridUnitType.Star);
            // Rows are split 4.5 : 3 : 2.5, so the top row gets 45% of the height.
            // spColumn0Controls moves into row 1, and PortraitUI does not move it back.
            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);
            Grid.SetRow(spColumn1, 0);
            Grid.SetColumn(spColumn1, 1);
            Grid.SetRow(spColumn0Controls, 1);
        }
        #endregion


        #region Private Methods


        /// <summary>
        /// Loading Game Settings page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GameSettingsTabLoaded(object sender, RoutedEventArgs e)
        {
            searcbx.Text = searchBxDefaultTxt;
            // Each time the tab loads, the search text and every tile border go back to their
            // defaults, so a highlight from an earlier search does not persist.
            ResetSelection();
        }

        /// <summary>
        /// To change UI response based on visibility of scrollbar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GameSettingsSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The search grid is shown only while the vertical scrollbar is visible. Both Hidden
            // and Collapsed fall through to the default branch.
            Visibility visibility = scrollViewer.ComputedVerticalScrollBarVisibility;
            switch (visibility)
            {
                #region default
                default:
                    searchgrid.Visibility = Visibility.Hidden;
                    break;
                #endregion
                #region Visible
                case Visibility.Visible:
                    searchgrid.Visibility = Visibility.Visible;
                    break;
                    #endregion
            }

        }

       
        /// <summary>
        /// To validate search textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searcbx_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // If the text goes over 46 characters, the user sees an error, the text is cut back to
            // 46 characters and the caret is moved to the end. Setting Text raises this handler
            // again, but the length is then 46, so the check does not repeat.
            if (searcbx.Text.Length > 46)
            {

                string Unsupportedgame = "Search text cannot exceeded 46 characters. Enter a shorter name";
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Unsupportedgame, GfxUI.DataHandler.Settings.GetAppName(), GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string>() { Utils.LoadResource("OK") }, false, 0, string.Empty);
                searcbx.Text = searcbx.Text.Substring(0, 46);
                searcbx.CaretIndex = searcbx.Text.Length;
            }
        }

        /// <summary>
        /// To reset borderbrush colour of all game tiles
        /// </summary>
        public void ResetSelection()
        {
            var tilecontainer = btncontainer.Children.OfType<Gamethumbnail>();
            foreach (Gamethumbnail tile in tilecontainer)
            {
                // #004280 is the default border color, the same one gobtn_Click gives to tiles
                // that do not match.
                tile.mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
            }
        }

        /// <summary>
        /// Go button and its border color change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gobtn_Click(object sender, RoutedEventArgs e)
        {
            var btnselectcontainer = btncontainer.Children.OfType<Gamethumbnail>();
            // The placeholder text is not empty, so clicking Go while the placeholder is still
            // showing searches for the placeholder itself.
            if (!string.IsNullOrEmpty(searcbx.Text))
            {
                gobtn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                foreach (Gamethumbnail btn in btnselectcontainer)
                {
                    // Together, StartsWith and IndexOf > 0 amount to "contains", compared in
                    // lowercase. For example, "war" matches "Warzone" at index 0 and "Star Wars"
                    // at index 5.
                    if ((btn.gamenamelbl.Text.ToLower().StartsWith(searcbx.Text.ToLower())) || (btn.gamenamelbl.Text.ToLower().IndexOf(searcbx.Text.ToLower()) > 0))
                    {

                        // Focus is moved back and then forward from each matching tile, one tile
                        // after another.
                        btn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        btn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        btn.mainborder.BorderBrush = new SolidColorBrush(colorLightBlue);


                    }
                    else
                    {
                        btn.mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
                    }
                }

            }
            else if (string.IsNullOrEmpty(searcbx.Text))
            {
                // This branch runs only when the box is empty, which can only happen while it has
                // focus, because LostFocus puts the placeholder back. Here every border becomes 4
                // thick without any change of color, and that thickness stays for later searches.
                gobtn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                foreach (Gamethumbnail btn in btnselectcontainer)
                {


                    btn.mainborder.BorderThickness = new Thickness(4, 4, 4, 4);


                }
            }
        }


        /// <summary>
        /// To reset search box on click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searcbx_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking clears the placeholder, just as GotFocus does, so typing starts in an empty
            // box.
            if (this.searchBxDefaultTxt.Equals(this.searcbx.Text))
            {
                this.searcbx.Text = string.Empty;
            }
        }

        /// <summary>
        /// To reset search box on LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searcbx_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(searcbx.Text))
            {
                searcbx.Text = searchBxDefaultTxt;
            }

        }

        /// <summary>
        /// To reset search box on GotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searcbx_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.searchBxDefaultTxt.Equals(this.searcbx.Text))
            {
                this.searcbx.Text = string.Empty;
            }
        }

        #endregion

    }

    /// <summary>
    /// Class to store game properties
    /// </summary>
    public class FinalGameList
    {
        /// <summary>
        /// The parameters run in the order name, thumbnail, status, title id, which differs from
        /// the property order. The call in _finalGameList passes them in this order.
        /// </summary>
        public FinalGameList(string gamename, string thumbnailpath,  string status, string TitleID)
        {
            GameName = gamename;
            Thumbnailpath = thumbnailpath;
            TitleId = TitleID;
            Status = status;
        }

        public string GameName { get; set; }

        public string Thumbnailpath { get; set; }

        public string TitleId { get; set; }

        public string Status { get; set; }

    }

    public class TimeHandler
    {
        /// <summary>
        /// Timer object
        /// </summary>
        public static DispatcherTimer ButtonRefreshTimer = new DispatcherTimer();
    }
}
