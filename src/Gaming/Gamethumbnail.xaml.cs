/*
 * Shows one game as a tile whose Tag holds the title id, with a checkbox and context menu that
 * follow a per-title status. The status is read from a per-user status file of "id:status" lines
 * when that file exists, and otherwise from the first line of the title's GameDetails.txt. Status
 * 1 checks the box and offers Restore; anything else clears it and offers Optimize. Choosing
 * Optimize or Restore asks for confirmation, shows a busy window, posts a message carrying the
 * title id and starts a one-shot timer that closes the busy window and reads the status again.
 * Clicking a tile outlines it and resets the outline of every tile in the same WrapPanel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using System.Windows.Threading;
using Resources;
using igfxDHNLib;
using MetroIntelGenericUIFramework.Common;


namespace GfxUI.Gaming
{
    /// <summary>
    /// Interaction logic for Gamethumbnail.xaml
    /// </summary>
    public partial class Gamethumbnail : UserControl
    {
        #region private variables

        string viewstng;
        string optimizestngs;
        string restorestngs;
        Color colorLightBlue;
        CustomBusywindow busywindow;
        /// <summary>
        /// One-shot: the Tick handler stops it, so each Optimize or Restore gets a single status
        /// refresh 500 ms later.
        /// </summary>
        private readonly DispatcherTimer refreshTimer = new DispatcherTimer();

        #endregion
        /// <summary>
        /// iCtrlFlag chooses the second menu entry: 0 adds Optimize, any other value adds Restore.
        /// </summary>
        public Gamethumbnail(int iCtrlFlag)
        {
            InitializeComponent();
            refreshTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            refreshTimer.Tick += OnElapsed_RefreshTimer;
            if (Utils.IsRTL())
            {
                // In right-to-left layouts the tick path is mirrored, while the game name below is
                // kept left to right.
                TickPathTransform();
            }
            gamenamelbl.FlowDirection = FlowDirection.LeftToRight;
            AddContextMenu(iCtrlFlag);
        } 
        #region private functions

        /// <summary>
        /// The timer is started only by optimizeGameSettngs or restoreGameSettngs after they create
        /// busywindow, so it is set here. Re-reading the status rebuilds the menu and checkbox for
        /// the change just requested.
        /// </summary>
        private void OnElapsed_RefreshTimer(object sender, EventArgs e)
        {
            refreshTimer.Stop();
            busywindow.Close();
            string a = this.Tag.ToString();
            CheckStatus(sender, a);
        }


        /// <summary>
        /// Builds a fresh menu on each call and assigns the same instance to the menu icon, the
        /// game image and the whole grid, replacing any earlier menu; CheckStatus calls it on each
        /// refresh, so the menu follows the latest status. Each item's Header is the loaded
        /// resource text, which MenuItem_Click later compares to pick the action.
        /// </summary>
        private void AddContextMenu(int iCtrlFlag)
        {
            // The hover and selection outline color is reloaded on each menu build.
            colorLightBlue = (Color)ColorConverter.ConvertFromString("#00AEEF");
            viewstng = Utils.LoadResource("imgmenuitem_0");
            optimizestngs = Utils.LoadResource("imgmenuitem_1");
            restorestngs = Utils.LoadResource("imgmenuitem_2");
            menuimage.Source = GfxImages.GetImageSource("Menu_Icon_rest");
            System.Windows.Controls.ContextMenu contextmenu = new System.Windows.Controls.ContextMenu();
            contextmenu.Style = (Style)FindResource("CustomContextmenuStyle");
            MenuItem miview = new MenuItem();
            miview.Header = viewstng;
            miview.Click += MenuItem_Click;
            contextmenu.Items.Add(miview);
            if (Utils.IsRTL())
            {
                contextmenu.FlowDirection = FlowDirection.RightToLeft;
            }
            if (0 == iCtrlFlag)
            {
                MenuItem mioptimize = new MenuItem();
                mioptimize.Header = optimizestngs;
                mioptimize.Click += MenuItem_Click;
                contextmenu.Items.Add(mioptimize);
            }
            else
            {
                MenuItem mirestore = new MenuItem();
                mirestore.Header = restorestngs;
                mirestore.Click += MenuItem_Click;
                contextmenu.Items.Add(mirestore);
            }

            menuimage.ContextMenu = contextmenu;

            //To Attach ContextMenu Click from Thumbnailimage and whole grid(Image + Gamename)
            gameimg.ContextMenu = contextmenu;
            gridGameThumbnail.ContextMenu = contextmenu;
        }

        /// <summary>
        /// Mirrors tickPah horizontally with a ScaleX of -1; the rotation and skew are identity
        /// transforms and the translation shifts it half a unit on each axis.
        /// </summary>
        private void TickPathTransform()
        {
            ScaleTransform scale = new ScaleTransform();
            scale.ScaleY = 1;
            scale.ScaleX = -1;
            RotateTransform rotate = new RotateTransform();
            rotate.Angle = 0;
            SkewTransform skew = new SkewTransform();
            skew.AngleX = 0;
            skew.AngleY = 0;
            TranslateTransform translate = new TranslateTransform();
            translate.X = 0.5;
            translate.Y = 0.5;
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(scale);
            tg.Children.Add(rotate);
            tg.Children.Add(skew);
            tg.Children.Add(translate);
            tickPah.RenderTransform = tg;
        }
        

        #endregion 

        #region Events

        private void gamecheckbx_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        public void UserControl_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {


        }

        /// <summary>
        /// The checkbox is visible only while checked.
        /// </summary>
        private void gamecheckbx_Checked(object sender, RoutedEventArgs e)
        {
            if (gamecheckbx.IsChecked == true)
            {
                gamecheckbx.Visibility = Visibility.Visible;

                Color colorwhite = (Color)ColorConverter.ConvertFromString("#FFFFFF"); ;
            }
            else
            {
                gamecheckbx.Visibility = Visibility.Hidden;
            }
        }
       
        /// <summary>
        /// Dispatches on the clicked item's Header text, so the three resource strings must differ,
        /// as the first equal one wins. The status is read before the action, which also refreshes
        /// the checkbox and menu, and again after it.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            string taguid = this.Tag.ToString();
            // A title id that is not an integer is sent as 0.
            int.TryParse(taguid, out int uid);
            int igfxstatus = 0;
            string namestr = gamenamelbl.Text.ToString();
            HomePage home = new HomePage();
            string lang = home.GetUILanguage();
            string AGSViewUrl = "https://gameplay.example//";
            AGSViewUrl = AGSViewUrl + lang;
            string heading = "//CPUAndGameSelected//Index//";
            AGSViewUrl = AGSViewUrl + heading;
            string processformat = "";
            bool procinfo = Utils.GetProcessorInfo(ref processformat);
            string[] array = processformat.Split(' ');
            string AGSViewUrlForProcessorModelNumber = AGSViewUrl;
            // With at least five space-separated words in the processor name, the model comes from
            // the third word, or from the fourth and fifth joined when the second word is
            // "Xeon(R)", with hyphens removed, e.g. "X-100" becomes "X100"; the model and title id
            // are then appended. Shorter names leave the view address without either.
            if (array.Length >= 5)
            {
                string processor = array[2];
                if (array[1].Equals("Xeon(R)"))
                {
                    processor = array[3];
                    processor = processor + array[4];
                }
                
                processor = processor.Replace("-", "");
                AGSViewUrlForProcessorModelNumber = AGSViewUrlForProcessorModelNumber + processor + "//" + taguid + "//0//?AGSView=1";
            }
            
            string optimizemsg = Utils.LoadResource("Game settings Optimized Already");
            string restoremsg = Utils.LoadResource("Game settings Restored Already");
            string strClientPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData));
            string FolderPath = Utils.GamingFolderPath() + "\\" + taguid;
            string FilePath = System.IO.Path.Combine(FolderPath, "GameDetails.txt");
            igfxstatus = CheckStatus(sender, taguid);
            System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
            if(mi.Header.ToString() == viewstng)
            { 
                 // The view dialog is modal, so the status check after it runs once the dialog
                 // closes.
                 ViewSettingDialog viewdlg = new ViewSettingDialog(this, AGSViewUrlForProcessorModelNumber);
                viewdlg.ShowDialog();
            }
            else if (mi.Header.ToString() == optimizestngs)
            {
                optimizeGameSettngs(igfxstatus, uid);
            }
            else if (mi.Header.ToString() == restorestngs)
            {

                restoreGameSettngs(igfxstatus, uid);
            }
            // For Optimize and Restore this check runs right after the request is posted, before
            // the timer's check 500 ms later.
            CheckStatus(sender, taguid);

        }

        /// <summary>
        /// Looks up titleId in the status file first; a read error there leaves the buffer empty,
        /// which counts as not found. A found entry updates the checkbox and menu directly;
        /// otherwise the legacy file decides and MatchLegacyStatus updates them.
        /// </summary>
        private int CheckStatus(object sender, string titleId)
        {
            string FolderPath = Utils.GamingFolderPath() + "\\" + titleId;
            string FilePath = System.IO.Path.Combine(FolderPath, "GameDetails.txt");

            int Status = 0;

            string[] lineBuffer = new string[0];

            bool bTitleEntryFound = false;
            
            //Check if UHZ file exists, else read the legacy file
            string UHZFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "GfxVendor", "status.txt");
            // The status file sits in a GfxVendor folder under the user's Documents folder, shared
            // by all titles, unlike the per-title legacy file.
            if (System.IO.File.Exists(UHZFilePath))
            {
                // Read from UHZ File
                try
                {
                    lineBuffer = System.IO.File.ReadAllLines(UHZFilePath);
                }
                catch (Exception exp)
                {
                }
                foreach (string sTitleEntry in lineBuffer)
                {
                    if (sTitleEntry.Contains(':'))
                    {
                        string[] lineTokens = sTitleEntry.Split(':');
                        // Ids are compared after trimming, and the first matching line wins.
                        if (lineTokens[0].Trim() == titleId)
                        {
                            bTitleEntryFound = true;
                            string curstatus = lineTokens[1].Trim();
                            // Only a single-digit status is parsed; anything else leaves 0.
                            if (curstatus.Length == 1 && char.IsAsciiDigit(curstatus[0]))
                            {
                                Status = int.Parse(curstatus);
                            }
                            break;
                        }
                    }
                }
                if (bTitleEntryFound == false)
                {
                    // Check the legacy status as this title isnt being optimized under the new approach
                    Status = MatchLegacyStatus(sender, FilePath);
                } else
                   checkBox_checked(sender, Status);
                
            }
            else
            {
                // Check the legacy status file
                Status = MatchLegacyStatus(sender, FilePath);
            }
            return Status;
   
        }


        
        /// <summary>
        /// Reads the first line of the legacy file as the status. A missing or empty file, or a
        /// line that is not a single digit, gives 0.
        /// </summary>
        private int MatchLegacyStatus(object sender,string filePath)
        {
            int Status = 0;
            
            if (System.IO.File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    Status = 0;
                    string curstatus = reader.ReadLine();
                    if (null != curstatus && curstatus.Length == 1 && char.IsAsciiDigit(curstatus[0]))
                    {
                        Status = int.Parse(curstatus);
                    }
                    reader.Close();
                }
            }

            // The three-argument overload reads the same file again and uses its value when the
            // file exists; when it does not, the 0 computed here is applied.
            checkBox_checked(sender, Status, filePath);
            return Status;

        }

        // Boiler plate code to check the checkbox, irrespective of the sender instance type
        private void checkBox_checked(object sender, int Status,string filePath)
        {
            // An existing file overrides the Status argument with its first line, using the same
            // single-digit rule as MatchLegacyStatus.
            if (System.IO.File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    Status = 0;
                    string curstatus = reader.ReadLine();
                    if (null != curstatus && curstatus.Length == 1 && char.IsAsciiDigit(curstatus[0]))
                    {
                        Status = int.Parse(curstatus);
                    }
                    reader.Close();
                }
            }

            // Status 1 checks the box and offers Restore; 0 and every other value clear it and
            // offer Optimize.
            if (Status == 0)
            {
                gamecheckbx.IsChecked = false;
                AddContextMenu(0);
            }
            else if (1 == Status)
            {
                gamecheckbx.IsChecked = true;
                AddContextMenu(1);
            }
            else
            {
                gamecheckbx.IsChecked = false;
                AddContextMenu(0);
            }
        }

        /// <summary>
        /// Applies the same mapping as the overload above to a status already read from the status
        /// file.
        /// </summary>
        private void checkBox_checked(object sender, int Status)
        {
            if (Status == 0)
            {
                gamecheckbx.IsChecked = false;
                AddContextMenu(0);
            }
            else if (1 == Status)
            {
                gamecheckbx.IsChecked = true;
                AddContextMenu(1);
            }

            else
            {
                gamecheckbx.IsChecked = false;
                AddContextMenu(0);
            }
        }

        /// <summary>
        /// Nothing is posted unless the user answers Yes; the busy window then stays up until the
        /// timer's tick closes it.
        /// </summary>
        private void optimizeGameSettngs(int status, int ID)
        {
            string confirmmsg = Utils.LoadResource("UserinfoStrng") + Utils.LoadResource("GamesettingsOptimizeclick");
            string waitingmsg = Utils.LoadResource("settingapplyingwaitingmessage");
            string captionmsg = GfxUI.DataHandler.Settings.GetAppName();
           
            var result = GfxMessageBoxControl.ShowDialogMe(this,
                                 WindowStartupLocation.CenterOwner, confirmmsg, captionmsg,
                                 GfxMessageBoxImage.Question, GfxMessageBoxButton.YesNo,
                                 new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                 false, 0, string.Empty);
            if (GfxMessageBoxResult.Yes == result)
            {
                busywindow = new CustomBusywindow(Utils.LoadResource("GameSettingsOptimizeMsg"));

                busywindow.Show();
                GfxUI.DataHandler.Settings.PostMessageToEM(1071, (uint)ID, 0, true);
                refreshTimer.Start();
            }
        }

        /// <summary>
        /// Same flow as optimizeGameSettngs, posting message 1072 instead of 1071.
        /// </summary>
        private void restoreGameSettngs(int Status, int ID)
        {
            string confirmmsg = Utils.LoadResource("UserinfoStrng") + Utils.LoadResource("GamesettingsRestoreclick");
            string waitingmsg = Utils.LoadResource("settingapplyingwaitingmessage");
            string captionmsg = GfxUI.DataHandler.Settings.GetAppName();

            var result = GfxMessageBoxControl.ShowDialogMe(this,
                                 WindowStartupLocation.CenterOwner, confirmmsg, captionmsg,
                                 GfxMessageBoxImage.Question, GfxMessageBoxButton.YesNo,
                                 new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                                 false, 0, string.Empty);
            if (GfxMessageBoxResult.Yes == result)
            {
                busywindow = new CustomBusywindow(Utils.LoadResource("GameSettingsRestoreMsg"));
                busywindow.Show();
                GfxUI.DataHandler.Settings.PostMessageToEM(1072, (uint)ID, 0, true);
                refreshTimer.Start();
            }
        }

        /// <summary>
        /// Expects the tile's direct parent to be a WrapPanel whose children are all Gamethumbnail
        /// tiles; any other parent or child type makes the casts throw. Every tile, this one
        /// included, gets the default outline before this one is highlighted and its menu opened.
        /// </summary>
        private void menuimage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
            WrapPanel themeWrapPanel = (WrapPanel)this.Parent;
            UIElementCollection gamesCollection = themeWrapPanel.Children;
            foreach (Gamethumbnail tmp in gamesCollection)
            {
                tmp.mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
            }

            menuimage.ContextMenu.IsOpen = true;
            e.Handled = true;
            mainborder.BorderBrush = new SolidColorBrush(colorLightBlue);
        }

        /// <summary>
        /// True only for status 1; 0 and any other value give false, matching checkBox_checked's
        /// mapping.
        /// </summary>
        private bool IsOptimize(int status)
        {
            if (status == 0)
            {
                return false;
            }
            else if (status == 1)
            {
                return true;
            }
            return false;
        }

        private void gamecheckbx_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Disable the checkbox
            e.Handled = true;
        }

        private void gamecheckbx_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Disable the checkbox
            e.Handled = true;
        }

        /// <summary>
        /// Same selection steps as menuimage_MouseLeftButtonUp, opening the menu through the game
        /// image.
        /// </summary>
        private void gameimage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WrapPanel themeWrapPanel = (WrapPanel)this.Parent;
            UIElementCollection gamesCollection = themeWrapPanel.Children;
            foreach (Gamethumbnail tmp in gamesCollection)
            {
                tmp.mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
            }

            // Evoke the context from context menu
            this.gameimg.ContextMenu.IsOpen = true;
            e.Handled = true;
            mainborder.BorderBrush = new SolidColorBrush(colorLightBlue);
        }

        private void gridGameThumbnail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WrapPanel themeWrapPanel = (WrapPanel)this.Parent;
            UIElementCollection gamesCollection = themeWrapPanel.Children;
            foreach (Gamethumbnail tmp in gamesCollection)
            {
                tmp.mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
            }

            // Evoke the context from context menu
            gridGameThumbnail.ContextMenu.IsOpen = true;
            e.Handled = true;
            mainborder.BorderBrush = new SolidColorBrush(colorLightBlue);
        }

        private void gridGameThumbnail_MouseEnter(object sender, MouseEventArgs e)
        {
            mainborder.BorderBrush = new SolidColorBrush(colorLightBlue);
        }

        /// <summary>
        /// Leaving resets the outline even on a tile that was selected by a click.
        /// </summary>
        private void gridGameThumbnail_MouseLeave(object sender, MouseEventArgs e)
        {
            mainborder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#004280"));
        }
        #endregion
    }
}
