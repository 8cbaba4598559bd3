/*
 * Shows a window titled with the application name and a waiting message, opened by the game tiles
 * while an optimize or restore request is pending.
 */
using System.ComponentModel;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using System.ComponentModel.Design;

namespace GfxUI.Gaming
{
    /// <summary>
    /// Interaction logic for CustomBusywindow.xaml
    /// </summary>
    public partial class CustomBusywindow : System.Windows.Window, INotifyPropertyChanged
    {
        #region Private Variables

        string waitingmsg = Utils.LoadResource("GameSettingsWaitingMsg");

        #endregion

        public CustomBusywindow(string str)
        {
            InitializeComponent();
            this.MsgBoxTitle.Text = GfxUI.DataHandler.Settings.GetAppName();

            // A null or empty message falls back to the GameSettingsWaitingMsg resource, which the
            // field initializer loads before the constructor body runs.
            if (string.IsNullOrEmpty(str))
                waitingMsgLbl.Text = waitingmsg;
            else
                waitingMsgLbl.Text = str;
        }   
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
