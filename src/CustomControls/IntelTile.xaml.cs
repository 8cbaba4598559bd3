using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace GfxUI.CustomControls
{
    public partial class IntelTile
    {
        /// <summary>
        /// Bubbling event, so a container can handle clicks from all tiles with one handler.
        /// </summary>
        public static readonly RoutedEvent TileClickEvent = EventManager.RegisterRoutedEvent(
         "TileClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntelTile));

        /// <summary>
        /// Later needed for the underline in MouseLeave / MouseEnter functions.
        /// </summary>
        private TextDecoration tileUnderLine;

        /// <summary>
        /// Constructor for IntelTile. Sets the content of tiles (Image and caption).
        /// </summary>
        /// <param name="caption"> (string) Caption of the tile.</param>
        /// <param name="img">(BitmapImage) Image of the tile.</param>
        public IntelTile(string caption, System.Windows.Media.Imaging.BitmapImage img)
        {
            InitializeComponent();

            if (Utils.IsRTL())
            {
                this.FlowDirection = FlowDirection.RightToLeft;
                this.TextOnTile.FlowDirection = FlowDirection.RightToLeft;
                // The named root user control stays left-to-right while the tile itself follows
                // the language direction.
                this.IntelTileUC.FlowDirection = FlowDirection.LeftToRight;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
                this.TextOnTile.FlowDirection = FlowDirection.LeftToRight;
                this.IntelTileUC.FlowDirection = FlowDirection.LeftToRight;
            }
            TextOnTile.Text = caption;

            // Superscript run shows only for the caption matching that resource string; an exact
            // ordinal text match is used.
            if (TextOnTile.Text.Equals(Utils.LoadResource("MainWindowGaming")))
            {
                TextOnTileSuperScript.Visibility = Visibility.Visible;
            }
            else
            {
                TextOnTileSuperScript.Visibility = Visibility.Collapsed;
            }
            // One shared decoration instance is added and removed by reference, so Remove finds
            // the exact object.
            tileUnderLine = new TextDecoration();
            tileUnderLine.Location = TextDecorationLocation.Underline;
            tileUnderLine.Pen = new System.Windows.Media.Pen();
            tileUnderLine.Pen.Brush = Brushes.DarkBlue;
            tileUnderLine.PenOffset = 2.5;
            TileImage.Source = img;
        }

        /// <summary>
        /// Removes the underline and raises an event on the user interface control.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (RoutedEventArgs).</param>
        private void Tile_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before raising the event, since focus is dropped below and the pointer may
            // not leave.
            TextOnTile.TextDecorations.Remove(tileUnderLine);
            RoutedEventArgs args = new RoutedEventArgs(TileClickEvent);
            args.Source = this; 
            RaiseEvent(args);
            DependencyObject scope = FocusManager.GetFocusScope(this);
            FocusManager.SetFocusedElement(scope, null);
        }

        /// <summary>
        /// Handles the underline process together with MouseLeave function.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (MouseEventArgs).</param>
        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Adding while already added, e.g. hover plus keyboard focus, stores it twice; one
            // Remove then leaves one underline.
            TextOnTile.TextDecorations.Add(tileUnderLine);
        }

        /// <summary>
        /// Handles the underline process together with MouseEnter function.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (MouseEventArgs).</param>
        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextOnTile.TextDecorations.Remove(tileUnderLine);
        }

        /// <summary>
        /// Handles the underline process while tab focus enters.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (KeyboardFocusChangedEventArgs).</param>
        private void Button_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextOnTile.TextDecorations.Add(tileUnderLine);
        }

        /// <summary>
        /// Handles the underline process while tab focus leaves.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (KeyboardFocusChangedEventArgs).</param>
        private void Button_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextOnTile.TextDecorations.Remove(tileUnderLine);
        }

        /// <summary>
        /// Handles the underline process while tile loses focus.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event arguments (RoutedEventArgs).</param>
        private void Button_LostFocus(object sender, RoutedEventArgs e)
        {
            TextOnTile.TextDecorations.Remove(tileUnderLine);
        }

        /// <summary>
        /// Event raised when the tile on the Application Start Tiles container is clicked.
        /// </summary>
        public event RoutedEventHandler TileClick
        {
            // Routes through the registered event so handlers on ancestors also receive tile
            // clicks.
            add { this.AddHandler(TileClickEvent, value); }
            remove { this.RemoveHandler(TileClickEvent, value); }
        }
    }
}
