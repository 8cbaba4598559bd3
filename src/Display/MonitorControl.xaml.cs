using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GfxUI.Display
{
    /// <summary>
    /// Interaction logic for MonitorControl.xaml
    /// </summary>
    public partial class MonitorControl : UserControl
    {
        //
        // Events
        //
        public event MonitorControl.PositionChangedDelegate PositionChanged;
        public event DragCompletedEventHandler DragCompleted;

        #region Properties

        public string Identity
        {
            get
            {
                return this.labelIdentity.Content as string;
            }
            set
            {
                this.labelIdentity.Content = value;
            }
        }

        public bool Draggable
        {
            get
            {
                return this._Draggable;
            }
            // Turning dragging off only resets the cursor; turning it back on does not restore the
            // SizeAll cursor.
            set
            {
                if (!value)
                {
                    this.thumbDragger.Cursor = Cursors.Arrow;
                }
                this._Draggable = value;
            }
        }

        public uint MonitorIndex
        {
            get
            {
                return this._monitorIndex;
            }
            set
            {
                this._monitorIndex = value;
            }
        }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// Snapping is derived from SnapTolerance: any non-zero tolerance counts as enabled.
        /// Setting true resets the tolerance to 10, which replaces a custom value.
        /// </summary>
        public bool SnappingEnabled
        {
            get
            {
                if (SnapTolerance != 0)
                    return true;
                else if (SnapTolerance == 0)
                    return false;

                return false;
            }
            set
            {
                if (!value)
                {
                    _SnapTolerance = 0;
                }

                if (value)
                {
                    _SnapTolerance = 10;
                }
            }
        }

        private double _SnapTolerance = 10;

        public double SnapTolerance
        {
            get { return _SnapTolerance; }
            set
            {
                _SnapTolerance = value;
            }
        }

        /// <summary>
        /// Property to hold the UI to real screen ratio for the monitorControl.  For example, if the physical 
        /// screen is twice as big as the UI display area, then this should be 2.
        /// </summary>
        public static Double ScaleFactor
        {
            get
            {
                return _ScaleFactor;
            }
            set
            {
                _ScaleFactor = value;
            }
        }

        /// <summary>
        /// When the identify button is pressed, we put up an image on the monitor showing the monitor number.  This property
        /// gives us the full rectangle describing that image, given in terms of UI coordinates.  The data in this property
        /// will not be valid until after the image is actually shown, and will be reset when the image is hidden.
        /// </summary>
        public Rect OnScreenRect { get; set; }

        #endregion // Properties

        public MonitorControl()
        {
            InitializeComponent();

            Loaded += MonitorControl_Loaded;            
        }


        void MonitorControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the setup runs only once, even if the control is unloaded and loaded
            // again.
            this.Loaded -= MonitorControl_Loaded;

           
            this.whiteCircle.Source = global::Resources.GfxImages.GetImageSource("whitecircle");
            this.imgIdentity.Source = global::Resources.GfxImages.GetImageSource("extendedPositionBox");

            // Handlers are wired only once, at load, so Draggable must be set before the control
            // loads; changing it afterwards neither adds nor removes drag handling.
            if (Draggable)
            {
                this.thumbDragger.DragDelta += OnDragDelta;
                this.thumbDragger.DragCompleted += this.thumbDragger_DragCompleted;
                this.thumbDragger.MouseDown +=this.OnMouseDown;
            }

            if (!SnappingEnabled)
                SnapTolerance = 0;
            
        }

        /// <summary>
        /// Reports the current position when the thumb is pressed, before any movement.
        /// Canvas.GetLeft/GetTop may still be NaN here if the position was never set.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PositionChanged != null)
            {
                MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();
                Point loc = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                args.NewPosition = loc;

                PositionChanged(this, args);
            }
        }

        /// <summary>
        /// PositionChanged fires before DragCompleted, so PositionChanged handlers see the final
        /// snapped position first.
        /// </summary>
        private void thumbDragger_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (PositionChanged != null)
            {
                MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();
                Point loc = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                args.NewPosition = loc;

                PositionChanged(this, args);
            }

            if (DragCompleted != null)
            {
                DragCompleted(this, e);
            }
        }

        /// <summary>
        /// Moves the tile by the drag offset, snapping each axis on its own, so a tile can snap
        /// horizontally while moving freely vertically. Without a Canvas parent, parent is null and
        /// the snap helpers fail on canvas.Children.
        /// </summary>
        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Canvas parent = this.Parent as Canvas;
            double xPosition = Canvas.GetLeft(this);
            double yPosition = Canvas.GetTop(this);
            Point drag = new Point(e.HorizontalChange, e.VerticalChange);
            // An unset Canvas.Left/Top reads as NaN; treating it as 0 keeps the first drag from
            // producing NaN positions, so the tile starts from the canvas origin.
            xPosition = (double.IsNaN(xPosition)) ? 0 : xPosition;
            yPosition = (double.IsNaN(yPosition)) ? 0 : yPosition;
            
            // Snapping Code
            double dblCandidateXPos = 0;
            if (GetSnapDistanceX(parent, this, (xPosition + drag.X), ref dblCandidateXPos))
            {
                Canvas.SetLeft(this, dblCandidateXPos);
            }
            else
            {
                Canvas.SetLeft(this, (xPosition + drag.X));
            }

            double dblCandidateYPos = 0;
            if (GetSnapDistanceY(parent, this, (yPosition + drag.Y), ref dblCandidateYPos))
            {
                Canvas.SetTop(this, dblCandidateYPos);
            }
            else
            {
                Canvas.SetTop(this, (yPosition + drag.Y));
            }
        }

        #region Private Members

        private bool _Draggable;

        public uint OrderIndex;
        private uint _monitorIndex;
        /// <summary>
        /// Static, so one Primary is shared by every instance in the process.
        /// </summary>
        public static MonitorControl Primary;

        // Conversion factor used to convert from our UI units to the 
        // real monitor physical resolution
        private static double _ScaleFactor;
        public Rect RealRect;

        #endregion // Private Members

        public delegate void PositionChangedDelegate(object sender, MonitorPositionChangedEventArgs e);

        #region Snapping Code

        /// <summary>
        /// Checks to see if this particular monitor control is outside of the bounds set by the parent canvas
        /// element horizontally.  IE, the monitor control is to the left or to the right.
        /// </summary>
        private bool IsOutOfBoundsX(Canvas canvas, MonitorControl item, double left)
        {
            bool outOfBounds = false;
            if (left < 0 ||
                (left + item.Width) > canvas.ActualWidth)
            {
                outOfBounds = true;
            }
            return outOfBounds;

        }
        /// <summary>
        /// Checks to see if this particular monitor control is outside of the bounds set by the parent canvas
        /// element vertically.  IE, the monitor control is to the top or to the bottom.
        /// </summary>
        private bool IsOutOfBoundsY(Canvas canvas, MonitorControl item, double top)
        {
            bool outOfBounds = false;
            if (top < 0 ||
                (top + item.Height) > canvas.ActualHeight)
            {
                outOfBounds = true;
            }
            return outOfBounds;
        }

        /// <summary>
        /// Checks if this monitor control is overlapped with any other monitor control.  It uses a rectangle intersection
        /// to determine this, and this will not register right/left over lap or top/bottom overlap.  Only a full
        /// overlap (right/left, top/bottom) will result in this returning true.
        /// </summary>
        private bool IsOverlapped(Canvas canvas, MonitorControl item, double left, double top)
        {
            bool overlap = false;

            Point item1LocTopLeft = new Point(left, top); // Left corner

            Rect item1Rect = new Rect(new Point(left, top), new Point((left + item.Width), (top + item.Height)));
            
            foreach (Control control in canvas.Children)
            {
                // Don't actually compare with the same monitor
                if (control != item)
                {
                    // Get the top left location
                    double controlLeftLoc = Canvas.GetLeft(control);
                    double controlTopLoc = Canvas.GetTop(control);
                   
                    // Get the Bottom Right location
                    double controlRightLoc = controlLeftLoc + control.Width;
                    double controlBottomLoc = controlTopLoc + control.Height;

                    //Build the Rect for the control
                    Rect controlRect = new Rect(new Point(controlLeftLoc, controlTopLoc), new Point(controlRightLoc,controlBottomLoc));

                    // Check if our monitors interecects
                    if (item1Rect.IntersectsWith(controlRect))
                    {
                        overlap = true;
                    }
                }
            }
            return overlap;
        }

        /// <summary>
        /// Returns true at the first sibling edge found within SnapTolerance, in child order, and
        /// writes the snapped left into 'left'. Checks run left-to-left, left-to-right-edge, then
        /// right-to-left, so with two candidates the earlier sibling and earlier check win.
        /// Example: tolerance 10, sibling at 100 with width 200, candidate left 295 is 5 from the
        /// sibling's right edge 300, so left becomes 300. A tolerance of 0 never snaps because the
        /// comparison is strict.
        /// </summary>
        private bool GetSnapDistanceX(Canvas canvas, MonitorControl item, double newXPos, ref double left)
        {
            foreach (Control control in canvas.Children)
            {
                // Don't actually compare with the same monitor
                if (control != item)
                {
                    double controlLeftLoc = Canvas.GetLeft(control);
                    double controlRightLoc = controlLeftLoc + control.Width;
                    double newXPosRight = newXPos + item.Width;
                    
                    if (Math.Abs(newXPos - controlLeftLoc) < SnapTolerance)
                    {
                        left = controlLeftLoc;
                        return true;
                    }

                    if (Math.Abs(newXPos - controlRightLoc) < SnapTolerance)
                    {
                        left = controlRightLoc;
                        return true;
                    }

                    // Snaps this tile's right edge onto the sibling's left edge. Example: width
                    // 150, sibling left 400, candidate 245 gives right edge 395, so left becomes
                    // 250.
                    if (Math.Abs(newXPosRight - controlLeftLoc) < SnapTolerance)
                    {
                        left = controlLeftLoc - item.Width;
                        return true;
                    }

                }
            }

            return false;
        }

        private bool GetSnapDistanceY(Canvas canvas, MonitorControl item, double newYPos, ref double top)
        {
           
            // Every canvas child is cast to ContentControl here, so any other kind of child on the
            // canvas throws during a drag.
            foreach (System.Windows.Controls.ContentControl control in canvas.Children)
            {
                if (control != item)
                {
                    double controlTopLoc = Canvas.GetTop(control);
                    double controlBottomLoc = controlTopLoc + control.Height;
                    double newYPosBottom = newYPos + item.Height;

                    if (Math.Abs(newYPos - controlTopLoc) < SnapTolerance)
                    {
                        top = controlTopLoc;
                        return true;
                    }

                    if (Math.Abs(newYPos - controlBottomLoc) < SnapTolerance)
                    {
                        top = controlBottomLoc;
                        return true;
                    }

                    // Snaps this tile's bottom onto the sibling's top, the vertical counterpart of
                    // the right-to-left check in the X snap.
                    if (Math.Abs(newYPosBottom - controlTopLoc) < SnapTolerance)
                    {
                        top = controlTopLoc - item.Height;
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion // Snapping Code
    }

    public class MonitorPositionChangedEventArgs : EventArgs
    {
        public Point NewPosition { get; set; }
    }
}
