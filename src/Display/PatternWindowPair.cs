using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using igfxDHNLib;

namespace GfxUI.Display
{
    /// <summary>
    /// Two bezel pattern windows, one on each side of the gap between two collage displays. Moving
    /// the pair changes the selected bezel value (0 to the maximum) and reports it to the collage page.
    /// </summary>
    public class PatternWindowPair
    {
        private readonly uint direction;
        private readonly int maxBezel;
        private readonly Collagesettings owner;
        private readonly Window[] windows = new Window[2];
        private Point boundary;
        private double patternWidth;
        private double patternHeight;
        private int appliedBezel;
        private int selectedBezel;
        private bool keyFocus;
        private bool closing;

        public PatternWindowPair(uint direction, int maxBezel, Collagesettings owner)
        {
            this.direction = direction;
            this.maxBezel = maxBezel;
            this.owner = owner;
        }

        private bool IsHorizontal
        {
            get { return direction == (uint)GfxUI.Common.Utils.GfxCollageHorizontalBezelDirections.BezelCorrectionHorizontal; }
        }

        /// <summary>
        /// Sizes the patterns from the display size and places them around the boundary point (the
        /// middle of the gap between the two displays), then shows them.
        /// </summary>
        public void SetDimension(uint width, uint height, double aspectScale, bool rotated, Point boundary,
            _CUI_BEZEL_VALUES bezel, ImageSource image1, ImageSource image2)
        {
            // A rotated display swaps width and height before sizing.
            double displayWidth = rotated ? height : width;
            double displayHeight = rotated ? width : height;
            // A quarter of the shorter side, e.g. 1920 by 1080 gives 270.
            double size = Math.Min(displayWidth, displayHeight) / 4;
            patternHeight = size;
            // Width is divided by the aspect scale, e.g. 270 / 1.5 = 180. A scale of zero or less
            // keeps the pattern square.
            patternWidth = (aspectScale > 0) ? size / aspectScale : size;
            this.boundary = boundary;
            // Selected starts equal to applied, so the windows open touching the boundary with no
            // offset.
            appliedBezel = selectedBezel = IsHorizontal ? bezel.lBezelX : bezel.lBezelY;

            // Created after patternWidth and patternHeight are set, because CreateWindow reads
            // them.
            windows[0] = CreateWindow(image1);
            windows[1] = CreateWindow(image2);
            // Positioned before Show so the windows do not first appear at a default place.
            UpdatePositions();
            windows[0].Show();
            windows[1].Show();
        }

        private Window CreateWindow(ImageSource image)
        {
            // Not activated on show, so keyboard focus stays where it was until a window is
            // clicked.
            Window window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false,
                Width = patternWidth,
                Height = patternHeight,
                Content = new Border
                {
                    BorderThickness = new Thickness(3),
                    BorderBrush = Brushes.Gray,
                    Child = new Image { Source = image, Stretch = Stretch.Fill }
                }
            };
            window.MouseDown += (sender, e) => owner.OnPatternWindowFocusChanged(this);
            window.KeyDown += OnKeyDown;
            window.Closed += (sender, e) =>
            {
                // Close() sets closing first, so only a window closed some other way reports the
                // pair as closed.
                if (!closing)
                    owner.OnPatternWindowPairClosed(this);
            };
            return window;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left: MoveLeft(); break;
                case Key.Right: MoveRight(); break;
                case Key.Up: MoveUp(); break;
                case Key.Down: MoveDown(); break;
                case Key.Tab: owner.OnFocusToBeChanged(this); break;
                // Escape only informs the owner; the windows are not closed here.
                case Key.Escape: owner.OnPatternWindowPairClosed(this); break;
                // Other keys stay unhandled and keep routing.
                default: return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The two windows sit on either side of the boundary, apart by the selected bezel value
        /// minus the applied one (the boundary already lies in the middle of the applied gap).
        /// </summary>
        private void UpdatePositions()
        {
            // Bezel values may be set before SetDimension has created the windows.
            if (windows[0] == null)
                return;
            // Example: selected 10 and applied 4 give half 3. The first window ends 3 left of the
            // boundary and the second starts 3 right of it, a gap of 6.
            double half = (selectedBezel - appliedBezel) / 2.0;
            if (IsHorizontal)
            {
                windows[0].Left = boundary.X - half - patternWidth;
                windows[1].Left = boundary.X + half;
                windows[0].Top = windows[1].Top = boundary.Y - patternHeight / 2;
            }
            else
            {
                windows[0].Top = boundary.Y - half - patternHeight;
                windows[1].Top = boundary.Y + half;
                windows[0].Left = windows[1].Left = boundary.X - patternWidth / 2;
            }
        }

        public void SetAppliedBezelValue(int bezelValue)
        {
            appliedBezel = bezelValue;
            UpdatePositions();
        }

        public void SetSelectedBezelValue(int bezelValue)
        {
            selectedBezel = bezelValue;
            UpdatePositions();
        }

        public void SetKeyFocus(bool hasFocus)
        {
            keyFocus = hasFocus;
            foreach (Window window in windows)
            {
                Border border = (window == null) ? null : window.Content as Border;
                if (border != null)
                    border.BorderBrush = hasFocus ? Brushes.Red : Brushes.Gray;
            }
        }

        public bool HasKeyFocus()
        {
            return keyFocus;
        }

        public void MoveLeft()
        {
            // Left and right act only on a horizontal pair, and up and down only on a vertical
            // one.
            if (IsHorizontal)
                ChangeBezel(-1);
        }

        public void MoveRight()
        {
            if (IsHorizontal)
                ChangeBezel(1);
        }

        public void MoveUp()
        {
            if (!IsHorizontal)
                ChangeBezel(-1);
        }

        public void MoveDown()
        {
            if (!IsHorizontal)
                ChangeBezel(1);
        }

        private void ChangeBezel(int step)
        {
            // Clamped to 0..maxBezel; a negative maxBezel yields 0.
            int bezelValue = Math.Max(0, Math.Min(maxBezel, selectedBezel + step));
            // At a limit nothing moves and the owner is not told again.
            if (bezelValue == selectedBezel)
                return;
            selectedBezel = bezelValue;
            UpdatePositions();
            // The owner is informed after the windows have moved.
            owner.OnBezelValuesComputed(this, selectedBezel);
        }

        public void Close()
        {
            closing = true;
            foreach (Window window in windows)
            {
                // Skips windows that were never created or are already closed.
                if (window != null && window.IsLoaded)
                    window.Close();
            }
        }
    }
}
