using System;
using System.Windows;
using System.Windows.Threading;

namespace GfxUI.Display
{
    /// <summary>
    /// Window that shows a display's number on that display for a given time, then closes itself.
    /// </summary>
    public partial class IdentityWindow : Window
    {
        private uint duration;

        public IdentityWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The number shown in the window, as text ("1", "2", ...).
        /// </summary>
        public string Identity
        {
            get { return identityText.Text; }
            set { identityText.Text = value; }
        }

        public FlowDirection Direction
        {
            set { FlowDirection = value; }
        }

        /// <summary>
        /// Keeps the Left and Top already set on the window.
        /// </summary>
        public void SetPosition()
        {
            SetPosition(Left, Top);
        }

        public void SetPosition(double left, double top)
        {
            Left = left;
            Top = top;
        }

        public void SetDimension(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Time in milliseconds the window stays open after PreviewId.
        /// </summary>
        public void SetDuration(uint milliseconds)
        {
            duration = milliseconds;
        }

        /// <summary>
        /// Shows the window and closes it when the duration has passed (0 keeps it open).
        /// </summary>
        public void PreviewId()
        {
            Show();
            if (duration == 0)
                return;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(duration) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                if (IsLoaded)
                    Close();
            };
            timer.Start();
        }
    }
}
