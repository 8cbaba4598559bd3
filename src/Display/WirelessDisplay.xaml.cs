using System.Windows.Controls;

namespace GfxUI.Display
{
    /// <summary>
    /// Wireless display page of the display settings. It holds no driver settings of its own: its
    /// only state is the "value changed" flag that the main page and the main window consult.
    /// </summary>
    public partial class WirelessDisplay : UserControl
    {
        public static bool bIsValueChanged = false;

        public WirelessDisplay()
        {
            InitializeComponent();
            InitializePictureSizeControl();
        }

        public bool ValueChanged
        {
            get { return bIsValueChanged; }
            set { bIsValueChanged = value; }
        }

        /// <summary>
        /// Reloads the page after the displays changed; nothing is pending afterwards.
        /// </summary>
        public void InitializePictureSizeControl()
        {
            titleText.Text = Utils.LoadResource("WirelessDisplay");
            ValueChanged = false;
        }

        public void UpdateApplyCancelButtons()
        {
            DisplayMainPage.UpdateApplyAndCancelButtons(ValueChanged);
        }

        public void OnApply()
        {
            // Nothing is staged on this page; the change is kept until UpdateBackupValue or OnCancel.
        }

        public void UpdateBackupValue()
        {
            ValueChanged = false;
        }

        public void OnCancel()
        {
            ValueChanged = false;
        }

        public void LandscapeUI()
        {
            contentPanel.Margin = new System.Windows.Thickness(20);
        }

        public void PortraitUI()
        {
            contentPanel.Margin = new System.Windows.Thickness(10);
        }
    }
}
