using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using igfxDHNLib;
using igfxLHMLib;
using MetroIntelGenericUIFramework.UserControls;
using GfxUI.DataHandler;
using Windows.UI.Notifications;
using MetroIntelGenericUIFramework.Common;
using GfxUI.CustomControls;
using System.Windows.Automation;
using System.Threading;

namespace GfxUI.Display
{
    public partial class DisplayMainPage : MainPage
    {
        public DisplaySettingsWindow DisplaySettingsWindowInstance
        {
            get { return _displaySettingsWindow ?? (_displaySettingsWindow = new DisplaySettingsWindow()); }
        }

        private MultipleDisplays MultipleDisplaysWindowInstance
        {
            get { return _multipleDisplaysWindow ?? (_multipleDisplaysWindow = new MultipleDisplays()); }
        }

        private Collagesettings CollageSettingsWindowInstance
        {
            get { return _mcollagesettings ?? (_mcollagesettings = new Collagesettings()); }
        }

        private CustomResolutions customResInstance
        {
            get { return customRes ?? (customRes = new CustomResolutions()); }
        }

        private WirelessDisplay WirelessDisplaySettingsTabInstance
        {
            get { return WirelessDisplaySettingsTab ?? (WirelessDisplaySettingsTab = new WirelessDisplay()); }
        }

        public uint CurrentSelectedDisplayID()
        {
            // Returns 0 when nothing is selected or the index is past the path count.
            if (DisplaySelectedIndex != -1 && DisplaySelectedIndex < _selectedConfig.systemTopology.dwNumOfPaths)
            {
                return _selectedConfig.systemTopology.pathInfo[DisplaySelectedIndex].dwTargetId;
            }
            return 0;
        }

        public OPMODE CurrentSelectedOpMode()
        {
            return Utils.GetOpModeValue(MultipleDisplaysWindowInstance.opModeList.CurrentSelected());
        }

        private void InitMonitors(bool updateSizeFromSelConfig = true)
        {
            int adap1MonitorNum = (int)_selectedConfig.systemTopology.dwNumOfPaths;
            uint i = 1;

            try
            {
                CanvasMonitorLayout.Children.Clear();
                adap1Monitors = new MonitorControl[adap1MonitorNum];

                MonitorControl.ScaleFactor = ScaleFactor;

                for (int iCounter = 0; iCounter < adap1MonitorNum; iCounter++)
                {
                    if (updateSizeFromSelConfig)
                    {
                        _positionData[iCounter].X = _selectedConfig.systemTopology.pathInfo[iCounter].iLeft;
                        _positionData[iCounter].Y = _selectedConfig.systemTopology.pathInfo[iCounter].iTop;

                        // At 90 or 270 degrees, source width and height are swapped so the layout
                        // shows the rotated shape.
                        if (_selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wRotation == (ushort)igfxDHNLib.RotationFlags.GH_ROTATION_NORMAL
                            || _selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wRotation == (ushort)igfxDHNLib.RotationFlags.GH_ROTATION_180)
                        {
                            _positionData[iCounter].Width = _selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wSourceX;
                            _positionData[iCounter].Height = _selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wSourceY;
                        }
                        else
                        {
                            _positionData[iCounter].Width = _selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wSourceY;
                            _positionData[iCounter].Height = _selectedConfig.systemTopology.pathInfo[iCounter].modeInfo.wSourceX;
                        }
                    }

                    // A zero size from the configuration falls back to 1024x720 so the control
                    // stays visible and snapping has an edge to work with.
                    if (_positionData[iCounter].Width == 0)
                    {
                        _positionData[iCounter].Width = 1024;
                    }

                    if (_positionData[iCounter].Height == 0)
                    {
                        _positionData[iCounter].Height = 720;
                    }
                }

                // Position the second and later monitors to the right of primary in the monitor layout canvas.
                double offsetX = _positionData[0].Width;
                for (i = 1; i < adap1MonitorNum; i++)
                {
                    // Monitors at the same origin as the primary are placed in a row to its right.
                    // Example: a primary 1920 wide and a second at the same origin moves the
                    // second to x = 1920.
                    if ((_positionData[i].X == _positionData[0].X) && (_positionData[i].Y == _positionData[0].Y))
                    {
                        _positionData[i].X = offsetX;
                        _positionData[i].Y = 0;
                    }
                    // The offset grows by every monitor's width, not only moved ones, so a later
                    // placed monitor lands after all earlier widths.
                    offsetX += _positionData[i].Width;
                }

                for (i = 0; i < adap1MonitorNum; i++)
                {
                    adap1Monitors[i] = new MonitorControl();
                    Rect rect = _positionData[i];
                    adap1Monitors[i].RealRect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);

                    adap1Monitors[i].Draggable = true;
                    adap1Monitors[i].OrderIndex = i;
                    adap1Monitors[i].Identity = (i + 1).ToString(CultureInfo.InvariantCulture);
                    AutomationProperties.SetAutomationId(adap1Monitors[i], adap1Monitors[i].Identity);

                    // Snap tolerance is kept small so nearby edges join without pulling monitors
                    // from far away.
                    adap1Monitors[i].SnapTolerance = 3;
                    adap1Monitors[i].ToolTip = Utils.GetDeviceDisplayStrings(_selectedConfig.systemTopology.pathInfo[i].dwTargetId);
                    
                    adap1Monitors[i].Width = adap1Monitors[i].RealRect.Width / ScaleFactor;
                    adap1Monitors[i].Height = adap1Monitors[i].RealRect.Height / ScaleFactor;

                    Canvas.SetLeft(adap1Monitors[i], adap1Monitors[i].RealRect.Left / ScaleFactor);
                    Canvas.SetTop(adap1Monitors[i], adap1Monitors[i].RealRect.Top / ScaleFactor);
                    adap1Monitors[i].PositionChanged += new MonitorControl.PositionChangedDelegate(MonitorPositionChanged);
                    adap1Monitors[i].DragCompleted += new DragCompletedEventHandler(MonitorDragCompleted);

                    // Index 0 becomes primary, the anchor for attachment and relative positions.
                    if (i == 0) MonitorControl.Primary = adap1Monitors[i];

                    CanvasMonitorLayout.Children.Add(adap1Monitors[i]);
                }
                // Recalculate monitors for adjacency
                if (MonitorControl.Primary != null)
                {
                    // The flag is set only during the first recalculation and cleared right after.
                    bIsMonitorControlInit = true;
                    Recalculate(MonitorControl.Primary);
                    bIsMonitorControlInit = false;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public Canvas CanvasMonitorLayout
        {
            get
            {
                return MultipleDisplaysWindowInstance.canvasMonitorLayout;
            }
        }

        /// <summary>
        /// Update the CanvasMonitorLayout to contain the monitors (in extended mode)
        /// </summary>
        private void UpdateMonitorLayout()
        {
            try
            {
                if (CurrentSelectedOpMode() == OPMODE.OPMODE_EXTENDED)
                {
                    // On WinT and above, an inactive configuration keeps the existing position
                    // data instead of reloading it from the configuration.
                    bool updateSizeFromSelConfig = !Utils.IsWinTOrAbove() || (Utils.IsWinTOrAbove() && !IsInactiveConfigurationSelectedInWinT());
                  
                    InitMonitors(updateSizeFromSelConfig);
                    // Writes the recalculated layout back so the configuration matches what is
                    // drawn.
                    ApplyPositionDataToSelConfig();
                }

                if (IsInactiveConfigurationSelectedInWinT())
                {
                    //this code is to make sure that the control cannot be accessed for Extended->Duplicate and Multinon Extended Monitors (WinT and above) 
                    //as we have viable combination to make them work in Display settings.
                    CanvasMonitorLayout.IsEnabled = false;
                }
                else
                {
                    CanvasMonitorLayout.IsEnabled = true;
                }
            }
            catch (System.Exception)
            {
            }
        }

        // Event Handler for Monitor Position Drag Complete
        private void MonitorDragCompleted(object sender, DragCompletedEventArgs e)
        {
            MonitorControl movedMonitor = sender as MonitorControl;
            if (movedMonitor != null)
            {
                // A drag always uses overlap removal, never the resolution-change rules.
                IsResolutionChange = false;
                Recalculate(movedMonitor);
                ApplyPositionDataToSelConfig();

                // set apply and cancel buttons to be enabled if there is any change
                UpdateApplyCancelSaveButtons(true);
            }
        }

        private void ApplyPositionDataToSelConfig()
        {
            int adap1MonitorNum = (int)_selectedConfig.systemTopology.dwNumOfPaths;
            for (int i = 0; i < adap1MonitorNum; i++)
            {
                // Coordinates are truncated to int; they are already whole numbers after
                // UpdateMonitorPosition.
                _selectedConfig.systemTopology.pathInfo[i].iTop = (int)_positionData[i].Top;
                _selectedConfig.systemTopology.pathInfo[i].iLeft = (int)_positionData[i].Left;
                _selectedConfig.systemTopology.pathInfo[i].iRight = (int)_positionData[i].Right;
                _selectedConfig.systemTopology.pathInfo[i].iBottom = (int)_positionData[i].Bottom;
            }
        }

        #region Display Settings UI Event Handling.

        /// <summary>
        /// Recalculate the monitor list
        /// </summary>
        /// <param name="MovedMonitor"></param>
        private void Recalculate(MonitorControl MovedMonitor)
        {
            if (MovedMonitor == null)
            {
                return;
            }

            // Drags push overlaps apart with RemoveIntersection; resolution changes use
            // ResolutionChange, which prefers horizontal pushes.
            if (!IsResolutionChange)
            {
                RemoveIntersection(MovedMonitor);
            }
            else
            {
                ResolutionChange(MovedMonitor);
            }

            // Failures while reattaching are ignored so the overlap pass and centring still run.
            try
            {
                CheckAttachments();
            }
            catch (Exception)
            {
            }

            //The way this works is that with each movement a monitor will be unattached from another
            //to maintain the snap together feature.
            foreach (MonitorControl monitor in adap1Monitors)
            {
                // A second overlap pass on every monitor, since reattachment may have created new
                // overlaps.
                if (!IsResolutionChange)
                {
                    RemoveIntersection(monitor);
                }
                else
                {
                    ResolutionChange(monitor);
                }
            }

            // Centring runs last so stored real positions reflect the final layout before
            // MonitorPositionChanged records the offsets.
            AlignMonitors();

            MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();
            args.NewPosition = new Point(Canvas.GetLeft(MovedMonitor), Canvas.GetTop(MovedMonitor));
            MonitorPositionChanged(MovedMonitor, args);
        }

        /// <summary>
        /// Remove intersection of monitors, either by pushing them in the x axis or y axis and leaving a 0px gap.
        /// </summary>
        /// <param name="movedMonitor"></param>
        private void RemoveIntersection(MonitorControl movedMonitor)
        {
            foreach (MonitorControl monitor in adap1Monitors)
            {
                if (monitor != movedMonitor)
                {
                    Rect intersect = Rect.Intersect(monitor.RealRect, movedMonitor.RealRect);

                    if (Rect.Empty != intersect)
                    {
                        // Horizontal differences use absolute edge values, so on negative
                        // coordinates they are not plain edge distances.
                        double diffLeftRight = Math.Abs(monitor.RealRect.Left) - Math.Abs(movedMonitor.RealRect.Right);
                        double diffRightLeft = Math.Abs(monitor.RealRect.Right) - Math.Abs(movedMonitor.RealRect.Left);

                        double diffTopBottom = monitor.RealRect.Top - movedMonitor.RealRect.Bottom;
                        double diffBottomTop = monitor.RealRect.Bottom - movedMonitor.RealRect.Top;

                        // Each axis keeps the smaller of its two candidate pushes, with its sign.
                        double horizontalMove = Math.Abs(diffLeftRight) < Math.Abs(diffRightLeft) ? diffLeftRight : diffRightLeft;
                        double verticalMove = Math.Abs(diffTopBottom) < Math.Abs(diffBottomTop) ? diffTopBottom : diffBottomTop;

                        bool isMovedMonitor = true;

                        /* Look at the horizontalMove and verticalMove to determine which direction to push the monitor.
                         * If they are equal the horizontal move is picked because it is the first one checked.
                         * However, if the verticalMove value is very large, prioritize the horizontal move.
                         */
                        if ((Math.Abs(verticalMove) >= movedMonitor.RealRect.Height || Math.Abs(verticalMove) >= monitor.RealRect.Height) && 0 != horizontalMove)
                        {
                            //If the difference between Right of moved monitor and the Left of the process monitor is bigger then something went wrong.
                            //Try moving in the other top to bottom order.
                            if (Math.Abs(movedMonitor.RealRect.Right) - Math.Abs(monitor.RealRect.Left) < Math.Abs(monitor.RealRect.Right) - Math.Abs(movedMonitor.RealRect.Left))
                            {
                                if (0 != horizontalMove)
                                {
                                    verticalMove = 0;

                                    horizontalMove = -(Math.Abs(monitor.RealRect.Left) - Math.Abs(movedMonitor.RealRect.Right));
                                    isMovedMonitor = false;
                                }
                            }
                            else if (Math.Abs(monitor.RealRect.Right) - Math.Abs(movedMonitor.RealRect.Left) < Math.Abs(movedMonitor.RealRect.Right) - Math.Abs(monitor.RealRect.Left))
                            {
                                if (0 != horizontalMove)
                                {
                                    verticalMove = 0;

                                    horizontalMove = Math.Abs(movedMonitor.RealRect.Left) - Math.Abs(monitor.RealRect.Right);
                                    isMovedMonitor = false;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise only the shorter push is kept; on a tie the horizontal one
                            // is dropped and the vertical push is used.
                            if (Math.Abs(horizontalMove) < Math.Abs(verticalMove))
                            {
                                verticalMove = 0;
                            }
                            else
                            {
                                horizontalMove = 0;
                            }
                        }

                        MonitorControl mControl = isMovedMonitor ? movedMonitor : monitor;

                        UpdateMonitorPositionDataAndUI(mControl, horizontalMove, verticalMove);

                    }
                }
            }
        }

        /// <summary>
        /// Remove intersection of monitors for resolution changes.
        /// </summary>
        /// <param name="movedMonitor"></param>
        private void ResolutionChange(MonitorControl movedMonitor)
        {
            foreach (MonitorControl monitor in adap1Monitors)
            {
                if (monitor != movedMonitor)
                {
                    Rect intersect = Rect.Intersect(monitor.RealRect, movedMonitor.RealRect);

                    if (Rect.Empty != intersect)
                    {
                        double diffLeftRight = Math.Abs(monitor.RealRect.Left) - Math.Abs(movedMonitor.RealRect.Right);
                        double diffRightLeft = Math.Abs(monitor.RealRect.Right) - Math.Abs(movedMonitor.RealRect.Left);

                        double diffTopBottom = monitor.RealRect.Top - movedMonitor.RealRect.Bottom;
                        double diffBottomTop = monitor.RealRect.Bottom - movedMonitor.RealRect.Top;

                        double horizontalMove = Math.Abs(diffLeftRight) < Math.Abs(diffRightLeft) ? diffLeftRight : diffRightLeft;
                        double verticalMove = Math.Abs(diffTopBottom) < Math.Abs(diffBottomTop) ? diffTopBottom : diffBottomTop;

                        bool isMovedMonitor = true;

                        // Where no vertical push is needed, the horizontal one is cancelled, so
                        // touching monitors stay put.
                        if (0 != horizontalMove)
                        {
                            if (verticalMove == 0)
                            {
                                horizontalMove = 0;
                            }
                            else if (movedMonitor.RealRect.Left < 0 || monitor.RealRect.Left < 0)
                            {
                                if (movedMonitor.RealRect.Left < monitor.RealRect.Left)
                                {
                                    verticalMove = 0;
                                    horizontalMove = -Math.Abs(horizontalMove);
                                    isMovedMonitor = true;
                                }
                                else
                                {
                                    verticalMove = 0;
                                    horizontalMove = -Math.Abs(horizontalMove);
                                    isMovedMonitor = false;
                                }
                            }
                            else if (movedMonitor.RealRect.Left < 0 || monitor.RealRect.Left >= 0)
                            {
                                // A push at least as wide as either monitor is replaced by the gap
                                // from the other monitor's left edge to the moved monitor's right
                                // edge.
                                if (Math.Abs(horizontalMove) >= movedMonitor.RealRect.Width || Math.Abs(horizontalMove) >= monitor.RealRect.Width)
                                {
                                    verticalMove = 0;
                                    horizontalMove = Math.Abs(Math.Abs(monitor.RealRect.Left) - Math.Abs(movedMonitor.RealRect.Right));
                                    isMovedMonitor = false;
                                }
                                else if (movedMonitor.RealRect.Right < monitor.RealRect.Right)
                                {
                                    verticalMove = 0;
                                    horizontalMove = Math.Abs(horizontalMove);
                                    isMovedMonitor = false;
                                }
                                else
                                {
                                    verticalMove = 0;
                                    horizontalMove = Math.Abs(horizontalMove);
                                    isMovedMonitor = true;
                                }
                            }
                            else if (Math.Abs(horizontalMove) < Math.Abs(verticalMove))
                            {
                                verticalMove = 0;
                            }
                            else
                            {
                                horizontalMove = 0;
                            }
                        }
                        else
                        {
                            verticalMove = 0;
                        }

                        MonitorControl mControl = isMovedMonitor ? movedMonitor : monitor;

                        UpdateMonitorPositionDataAndUI(mControl, horizontalMove, verticalMove);
                    }
                }
            }
        }



        /// <summary>
        /// Update the monitor position, both in the data view and display UI.
        /// </summary>
        /// <param name="movedMonitor"></param>
        /// <param name="horizontalMove"></param>
        /// <param name="verticalMove"></param>
        private void UpdateMonitorPositionDataAndUI(MonitorControl movedMonitor, double horizontalMove, double verticalMove)
        {
            // Moves arrive in real units and are divided by ScaleFactor for the canvas;
            // UpdateMonitorPosition then converts back and rounds the real rectangle.
            Canvas.SetLeft(movedMonitor, Canvas.GetLeft(movedMonitor) + (horizontalMove / ScaleFactor));
            Canvas.SetTop(movedMonitor, Canvas.GetTop(movedMonitor) + (verticalMove / ScaleFactor));
            MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();
            args.NewPosition = new Point(Canvas.GetLeft(movedMonitor), Canvas.GetTop(movedMonitor));
            UpdateMonitorPosition(movedMonitor, args);
        }

        /// <summary>
        /// Function the resets attachment points of monitors.
        /// </summary>
        private void CheckAttachments()
        {
            GetAttachments(); //figure out the attached monitors and save them off in attachmentList
            int NotAttachedCount = adap1Monitors.Length - AttachedMonitorList.Count;

            // Repeats until every monitor links to the primary through edges. Each pass moves the
            // unattached monitor closest to the attached group, together with all monitors
            // touching it, by the same vector so they stay joined.
            while (0 < NotAttachedCount)
            {
                AttachedLeftAlones.Clear();

                //a moved monitor will be attached to another monitor at this point 
                //the unattached monitor with the least movement need to be determined 
                //try each 'unattached' monitors and find the one with the least amount of movement
                double minMoveDistance = uint.MaxValue;
                MonitorControl minMoveMonitor = null;
                Point minMove = new Point();
                Point vectorMove = new Point();

                foreach (MonitorControl Monitor in adap1Monitors)
                {
                    if (!AttachedMonitorList.Contains(Monitor))
                    {
                        double moveDistance = GetAttachmentMove(Monitor, ref vectorMove);
                        if (moveDistance < minMoveDistance)
                        {
                            minMoveMonitor = Monitor;
                            minMoveDistance = moveDistance;
                            minMove.X = vectorMove.X;
                            minMove.Y = vectorMove.Y;
                        }
                    }
                }

                // If no unattached monitor yields a smaller distance, the count is not recomputed
                // and the loop runs again with the same state.
                if (null != minMoveMonitor)
                {
                    GetAttachedLeftAlones(minMoveMonitor);

                    foreach (MonitorControl BeenLeftAlone in AttachedLeftAlones)
                    {
                        minMoveMonitor = BeenLeftAlone;
                        // Canvas and real positions both move by the same vector, scaled for the
                        // canvas, so the two stay consistent.
                        Canvas.SetLeft(minMoveMonitor, Canvas.GetLeft(minMoveMonitor) - (minMove.X / ScaleFactor));
                        Canvas.SetTop(minMoveMonitor, Canvas.GetTop(minMoveMonitor) - (minMove.Y / ScaleFactor));
                        minMoveMonitor.RealRect.X -= minMove.X;
                        minMoveMonitor.RealRect.Y -= minMove.Y;
                    }

                    GetAttachments();
                    NotAttachedCount = adap1Monitors.Length - AttachedMonitorList.Count;
                }
            }
        }

        // From the primary monitor, a recursive search for all of the attachments to the primary monitor is conducted and saved off. 
        private void GetAttachments()
        {
            AttachedMonitorList.Clear();
            GetAttachments(MonitorControl.Primary);
        }

        //From the attachment containing the moved monitor, all of the monitors in that attachment are saved off to attacheLeftAloneList.
        //This basically subdivides the monitors that 'left alone' off of the attachment from the ones that were done moved with the attachment. 
        private void GetAttachedLeftAlones(MonitorControl referenceMonitor)
        {
            //find all the 'left alones' attached to the referenceMonitor and put them in the Attachment list
            foreach (MonitorControl target in adap1Monitors)
            {
                if (IsAttached(referenceMonitor.RealRect, target.RealRect))
                {
                    if (!AttachedLeftAlones.Contains(target))
                    {
                        AttachedLeftAlones.Add(target);

                        // Recursion stops at a monitor already in the list, so cycles of touching
                        // monitors end.
                        if (target.Identity != referenceMonitor.Identity)
                            GetAttachedLeftAlones(target);
                    }
                }
            }
        }


        // Recursively collects all monitors attached to the reference monitor into the attachment list.
        private void GetAttachments(MonitorControl referenceMonitor)
        {
            //find all the ones attached to the referenceMonitor and put them in the Attachment list
            foreach (MonitorControl target in adap1Monitors)
            {
                if (IsAttached(referenceMonitor.RealRect, target.RealRect))
                {
                    if (!AttachedMonitorList.Contains(target))
                    {
                        //found unsaved attachement
                        AttachedMonitorList.Add(target);

                        // Same guard as the search for left-alone groups: the Contains check stops
                        // cycles, and the reference itself is not re-entered.
                        if (target.Identity != referenceMonitor.Identity)
                            GetAttachments(target);
                    }
                }
            }
        }

        private double GetAttachmentMove(MonitorControl ReferenceMonitor, ref Point MoveDirection)
        {
            double minMove = uint.MaxValue;

            Point move = new Point();

            //go through attachment list and find the move distance against each attaschment
            foreach (MonitorControl target in AttachedMonitorList)
            {
                double moveDistance = GetAttachmentDistance(ReferenceMonitor.RealRect, target.RealRect, ref move);
                if (moveDistance < minMove)
                {
                    minMove = moveDistance;
                    MoveDirection.X = move.X;
                    MoveDirection.Y = move.Y;
                }
            }

            return minMove;
        }

        /// <summary>
        /// To know if a reference rectangle (in our case, a monitor) is in a corner of the target rectangle (in our case, another monitor)
        /// This is to avoid the 1px overlapping that happens when we do snap (for instance, Right edge (EnterClose) of the ref to Left edge (EnterClose) of the target)
        /// In that case we want to fusion both lines (top or bottom), and we can find some cases by trying to Intersect a shifted version of both rectangles (Right + 1, and Right - 1)
        /// If the result is 1x1 in a corner, it means they are in that corner trying to overlap : let's adjust the move so it doesn't occur
        /// </summary>
        /// <param name="refRect"></param>
        /// <param name="targetRect"></param>
        /// <param name="move"></param>
        /// <returns></returns>
        public bool IsInTopCorner(Rect refRect, Rect targetRect, Point move)
        {
            bool result = false;
            Rect movedMonitor = new Rect(refRect.X - move.X, refRect.Y - move.Y, refRect.Width, refRect.Height);
            Rect target = new Rect(targetRect.X - 1, targetRect.Y, targetRect.Width + 2, targetRect.Height + 1);
            Rect intersection = Rect.Intersect(movedMonitor, target);
            //if we only obtain a 1x1 pixel intersection it means both lines are not neigbour, but are trying to overlap
            if (intersection.Width == 1 && intersection.Height == 1)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// To know if a reference rectangle (in our case, a monitor) is in a corner of the target rectangle (in our case, another monitor)
        /// This is to avoid the 1px overlapping that happens when we do snap (for instance, Right edge (EnterClose) of the ref to Left edge (EnterClose) of the target)
        /// In that case we want to fusion both lines (top or bottom), and we can find some cases by trying to Intersect a shifted version of both rectangles (Right + 1, and Right - 1)
        /// If the result is 1x1 in a corner, it means they are in that corner trying to overlap : let's adjust the move so it doesn't occur
        /// </summary>
        /// <param name="refRect"></param>
        /// <param name="targetRect"></param>
        /// <param name="move"></param>
        /// <returns></returns>
        public bool IsInBottomCorner(Rect refRect, Rect targetRect, Point move)
        {
            bool result = false;
            Rect movedMonitor = new Rect(refRect.X - move.X, refRect.Y - move.Y, refRect.Width, refRect.Height);
            Rect target = new Rect(targetRect.X - 1, targetRect.Y - 1, targetRect.Width + 2, targetRect.Height + 1);
            Rect intersection = Rect.Intersect(movedMonitor, target);
            //if we only obtain a 1x1 pixel intersection it means both lines are not neigbour, but are trying to overlap
            if (intersection.Width == 1 && intersection.Height == 1)
            {
                result = true;
            }
            return result;
        }

        //This method determines the amount of X and Y movement (relative to the top left of relative monitor) needed to get these two monitors "attached". 
        //This also returns the sum of abs(change in X) and abs(change in Y) required to get the monitors to be attached
        private double GetAttachmentDistance(Rect referenceRect, Rect targetRect, ref Point move)
        {
            //find X move
            if (Math.Abs(targetRect.Left - referenceRect.Right) <= Math.Abs(referenceRect.Left - targetRect.Right))
                move.X = referenceRect.Right - targetRect.Left;
            else
                move.X = referenceRect.Left - targetRect.Right;

            //find Y move
            if (Math.Abs(targetRect.Top - referenceRect.Bottom) <= Math.Abs(referenceRect.Top - targetRect.Bottom))
                move.Y = referenceRect.Bottom - targetRect.Top;
            else
                move.Y = referenceRect.Top - targetRect.Bottom;

            Rect projectedRect;
            Point refLoc = referenceRect.Location;

            //limit the change to just one direction. 
            //If there is a change in X, we want to remove any Y
            //This will keep the monitor "attached at the edges" and cause movement along a line
            //If there is no change in X, keep the Y only
            projectedRect = new Rect(new Point(refLoc.X - move.X, refLoc.Y), referenceRect.Size);

            if (IsAttached(projectedRect, targetRect))
            {
                move.Y = 0;
            }
            else
            {
                projectedRect = new Rect(new Point(refLoc.X, refLoc.Y - move.Y), referenceRect.Size);
                if (IsAttached(projectedRect, targetRect))
                {
                    move.X = 0;
                }
            }

            // since we want to "fusion" in a corner (identified as 1x1px of Intersection), we try to achieve it by adding 1px on this direction
            if (IsInTopCorner(referenceRect, targetRect, move))
            {
                // A 1x1 overlap at a corner after the move means the edges would fuse with a 1
                // unit overlap; shifting Y by one removes it.
                move.Y += 1;
            }
            else if (IsInBottomCorner(referenceRect, targetRect, move))
            {
                move.Y -= 1;
            }

            // The returned cost is the Manhattan length of the move, used to pick the monitor that
            // needs the least shift.
            return (Math.Abs(move.X) + Math.Abs(move.Y));
        }


        /// <summary>
        /// If any of the sides of two monitors are within 1px away of each other at certain location, they are attached.
        /// This will check that the sides are adjacent.
        /// </summary>
        /// <param name="rect1"></param>
        /// <param name="rect2"></param>
        /// <returns></returns>
        private bool IsAttached(Rect rect1, Rect rect2)
        {
            bool attached = true;

            //when doing horizontal contact, there is a 1 pixel gap because left of a monitor is center of a pixel -> attachment of 1 pixel consider them as attached
            Rect bigger = new Rect(new Point(rect1.Left - 1, rect1.Top - 1), new Size(rect1.Width + 2, rect1.Height + 2));

            //to be attached, they should have some intersection!
            Rect intersect = Rect.Intersect(bigger, rect2);

            // An empty, zero-width, zero-height or exactly 1x1 overlap of the grown rectangle is
            // not attachment; 1x1 means the two only touch at a corner, so a corner contact never
            // links monitors.
            if (Rect.Empty == intersect || intersect.Width == 0 || intersect.Height == 0 || (intersect.Width == 1 && intersect.Height == 1))// a 1px intersection (corner) is not attachement
            {
                attached = false;
            }

            return attached;
        }

        /// <summary>
        /// Resize the monitor control
        /// </summary>
        private void ResizeMonitors()
        {
            Rect rect = MonitorControl.Primary.RealRect;
            Rect union = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();

            double outPadFactor = 0.80; //the factor of the canvas that the monitors can occupy

            foreach (MonitorControl monitor in adap1Monitors)
            {
                union = Rect.Union(union, monitor.RealRect);
            }

            // The larger of the two ratios becomes the scale so the whole union fits in 80% of the
            // canvas on both axes. Example: union 3840x1080 on a 600x400 canvas gives 3840/480 = 8
            // and 1080/320 = 3.375, so ScaleFactor is 8.
            double wScale = union.Width / (CanvasMonitorLayout.ActualWidth * outPadFactor);
            double hScale = union.Height / (CanvasMonitorLayout.ActualHeight * outPadFactor);
            double oldScaleFactor = ScaleFactor;

            if (wScale > hScale)
            {
                ScaleFactor = wScale;
            }
            else
            {
                ScaleFactor = hScale;
            }

            if (oldScaleFactor != ScaleFactor)
            {
                foreach (MonitorControl monitor in adap1Monitors)
                {
                    monitor.Width = monitor.RealRect.Width / ScaleFactor;
                    monitor.Height = monitor.RealRect.Height / ScaleFactor;

                    // Canvas positions are rescaled by old/new so each monitor keeps its real
                    // position under the new scale.
                    Canvas.SetLeft(monitor, (Canvas.GetLeft(monitor) * oldScaleFactor / ScaleFactor));
                    Canvas.SetTop(monitor, (Canvas.GetTop(monitor) * oldScaleFactor / ScaleFactor));
                    args.NewPosition = new Point(Canvas.GetLeft(monitor), Canvas.GetTop(monitor));
                    UpdateMonitorPosition(monitor, args);
                }
            }
        }

        /// <summary>
        /// Align the monitors into the center
        /// </summary>
        private void AlignMonitors()
        {
            // A canvas not yet laid out has zero size, which would make the scale divide by zero.
            if (CanvasMonitorLayout.ActualWidth == 0 || CanvasMonitorLayout.ActualHeight == 0)
            {
                return;
            }

            //Resize the monitor control
            ResizeMonitors();

            Rect rect = MonitorControl.Primary.RealRect;
            Rect union = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();

            foreach (MonitorControl monitor in adap1Monitors)
            {
                union = Rect.Union(union, monitor.RealRect);
            }

            // Centres the union of monitors in the canvas in real units. Example: canvas 500 wide
            // at ScaleFactor 8 is 4000 real; a union from 0 to 3840 gives (4000 - 3840) / 2 = 80,
            // so every monitor shifts 80 right.
            double horizontalMove = ((CanvasMonitorLayout.ActualWidth * ScaleFactor) - (union.Right + union.Left)) / 2;
            double verticalMove = ((CanvasMonitorLayout.ActualHeight * ScaleFactor) - (union.Bottom + union.Top)) / 2;

            if (0 != horizontalMove || 0 != verticalMove)
            {
                foreach (MonitorControl monitor in adap1Monitors)
                {
                    monitor.RealRect.X = monitor.RealRect.X + horizontalMove;
                    monitor.RealRect.Y = monitor.RealRect.Y + verticalMove;

                    Canvas.SetLeft(monitor, monitor.RealRect.X / ScaleFactor);
                    Canvas.SetTop(monitor, monitor.RealRect.Y / ScaleFactor);
                    args.NewPosition = new Point(Canvas.GetLeft(monitor), Canvas.GetTop(monitor));
                    UpdateMonitorPosition(monitor, args);
                }
            }

        }

        private void MonitorPositionChanged(object sender, MonitorPositionChangedEventArgs e)
        {
            MonitorControl monitor = sender as MonitorControl;

            if (monitor != null)
            {
                Point newMonitorPoint = UpdateMonitorPosition(monitor, e);

                uint index = monitor.OrderIndex;
                // Stored positions are relative to the primary monitor, so the primary's own entry
                // is always (0, 0).
                _positionData[index].X = newMonitorPoint.X - MonitorControl.Primary.RealRect.X;
                _positionData[index].Y = newMonitorPoint.Y - MonitorControl.Primary.RealRect.Y;

                // Every monitor's entry is rewritten, since snapping and centring may have moved
                // monitors other than the sender.
                foreach (MonitorControl adjMonitor in adap1Monitors)
                {
                    index = adjMonitor.OrderIndex;
                    _positionData[index].X = adjMonitor.RealRect.X - MonitorControl.Primary.RealRect.X;
                    _positionData[index].Y = adjMonitor.RealRect.Y - MonitorControl.Primary.RealRect.Y;
                }
            }
        }

        /// <summary>
        /// Convert the canvas position of a monitor to its real position and store it in the monitor.
        /// </summary>
        private Point UpdateMonitorPosition(MonitorControl monitor, MonitorPositionChangedEventArgs e)
        {
            Point realPosition = new Point();
            try
            {
                // Canvas positions are scaled to real units and rounded to whole numbers, so
                // repeated scaling does not add fractional drift.
                realPosition.X = Convert.ToInt32((e.NewPosition.X - origin.X) * ScaleFactor);
                realPosition.Y = Convert.ToInt32((e.NewPosition.Y - origin.Y) * ScaleFactor);
                monitor.RealRect.X = realPosition.X;
                monitor.RealRect.Y = realPosition.Y;
            }
            catch (Exception)
            {
            }
            return realPosition;
        }

        private void PositionWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (MonitorControl.Primary != null)
            {
                AlignMonitors();
            }
        }

        /// <summary>
        /// Returns true to block navigation after showing a message. Wireless display is blocked
        /// while unapplied changes exist; general settings is blocked for a configuration without a
        /// mode list, unless it is already selected.
        /// </summary>
        private bool HandleInvalidNavigation(string menuItem)
        {
            if (menuItem.Equals(Utils.LoadResource("WirelessDisplay")) && applyButton.IsEnabled)
            {
                return ShowInactiveConfigurationMessage();
            }

            if (!DisplayConfig.IsModeListAvailableForConfig(ref _selectedConfig))
            {
                if (menuItem.Equals(Utils.LoadResource("GeneralSettings")))
                {
                    if (previousMenuSelectionIndex == menuoptions.IndexOf(menuItem))
                    {
                        return false;
                    }
                    else
                    {
                        return ShowInactiveConfigurationMessage();
                    }
                }
            }
            return false;
        }

        private bool ShowInactiveConfigurationMessage()
        {
            string appTitle = Settings.GetAppName();
            GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner
                    , Utils.LoadResource("InactiveConfigMessage")
                    + Utils.LoadResource("InactiveConfigNavigationMessage")
                    , appTitle
                    , GfxMessageBoxImage.None
                    , GfxMessageBoxButton.OK
                    , new List<string>() { Utils.LoadResource("OK") }
                    );

            return true;
        }

        /// <summary>
        /// Update the DisplayMainPage with the menu controls and app bar controls
        /// </summary>
        /// <param name="selectedIndex"></param>
        private bool UpdatePage(string selectedIndex)
        {
            bool returnVal = true;
            // While the wireless tab is loaded with unapplied changes, leaving it is refused.
            if ((WirelessDisplaySettingsTab != null) && WirelessDisplaySettingsTab.IsLoaded)
            {
                if (applyButton.IsEnabled && wirelessDisplaySettingsString != selectedIndex)
                {
                    ShowInactiveConfigurationMessage();
                    return false;
                }
            }

            if (displaySettingsString == selectedIndex)
            {
                contentGrid.Children.Clear();
                contentGrid.Children.Add(DisplaySettingsWindowInstance);
                DisplaySettingsWindowInstance.LoadGeneralSettingsControls();
                // load app bar buttons
                AddAppBarButtons();
            }

            // This is a separate if, not else-if, so the general branch above does not stop the
            // chain; colour and general share one window.
            if (colorSettingsString == selectedIndex)
            {
                contentGrid.Children.Clear();
                contentGrid.Children.Add(DisplaySettingsWindowInstance);
                DisplaySettingsWindowInstance.LoadColorSettingsControls();
                // load app bar buttons
                AddAppBarButtons();
            }
            else if (multipleDisplaysString == selectedIndex)
            {
                contentGrid.Children.Clear();
                contentGrid.Children.Add(MultipleDisplaysWindowInstance);

                // load app bar buttons
                AddAppBarButtons();
            }
            else if (collageSettingsString == selectedIndex)
            {
                // Pending changes must be discarded, after a Yes, before collage opens; No keeps
                // the current page.
                if (applyButton.IsEnabled)
                {
                    // build the message
                    string appTitle = Settings.GetAppName();

                    string message = Utils.LoadResource("SettingsNotApplied")
                        + Utils.LoadResource("CancelChangesConfirmation");

                    GfxMessageBoxResult dialogResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, appTitle
                        , GfxMessageBoxImage.Exclamation
                        , GfxMessageBoxButton.YesNo
                        , new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }
                        );

                    if (GfxMessageBoxResult.Yes != dialogResult)
                    {
                        return false;
                    }
                    OnCancelClicked();
                }

                contentGrid.Children.Clear();
                contentGrid.Children.Add(CollageSettingsWindowInstance);

                // load app bar buttons
                AddAppBarButtons();
            }
            else if (CustomResolutionsString == selectedIndex)
            {
                //When Custom Resolutions Page is launched, already launched (non-active) Resolution/Refresh Rate pop-window will be removed.
                foreach (Window window in App.Current.Windows.OfType<IdentityWindow>())
                {
                    window.Close();
                }

                // The page loads only when it is not shown and no other windows are open besides
                // the main ones.
                if ((!customResInstance.IsVisible) && Application.Current.Windows.Count <= 2)
                {
                    bool isDisclaimerCancelled = LoadDisclaimerMsg();
                    if (isDisclaimerCancelled)
                    {
                        // When the disclaimer is declined from general settings, selection goes
                        // back later at background priority, and true is returned.
                        if (previousMenuSelectionItem == displaySettingsString)
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(MovetoPreferedSelection));
                            IsCustomResolution = false;
                            return true;
                        }
                        return false;
                    }

                    contentGrid.Children.Clear();
                    contentGrid.Children.Add(customResInstance);

                    //Appbar should have only Add and Remove button as Custom Resolution tab contains instant apply functionality,
                    //unlike other Display tabs.
                    appBar.ClearAppBar();
                    appBar.AddButton(addButton);
                    appBar.AddButton(removeButton);
                }

            }
            else if (wirelessDisplaySettingsString == selectedIndex)
            {
                contentGrid.Children.Clear();
                contentGrid.Children.Add(WirelessDisplaySettingsTabInstance);

                appBar.ClearAppBar();
                appBar.AddButton(applyButton);
                appBar.AddButton(cancelButton);
            }
            return returnVal;
        }

        private bool LoadDisclaimerMsg()
        {
            string appTitle = Settings.GetAppName();

            String message = Utils.LoadResource("CustomModeDisclaimerMessage") +
                            Utils.LoadResource("CustomModeDisclaimerMessage2") +
                            Utils.LoadResource("CustomModeDisclaimerMessage3") +
                            Utils.LoadResource("CustomModeDisclaimerMessage4") +
                            Utils.LoadResource("CustomModeDisclaimerMessage5") +
                            Utils.LoadResource("CustomModeDisclaimerMessage6") +
                            Utils.LoadResource("ApplyButtonConfirmationMessageCollage3");

            GfxMessageBoxResult dialogResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, appTitle
                , GfxMessageBoxImage.Exclamation
                , GfxMessageBoxButton.YesNo
                , new List<string>()
                         {
                             Utils.LoadResource("Yes"),
                             Utils.LoadResource("No")
                         }
                );

            // Returns true when the user did not choose Yes, meaning the disclaimer was declined.
            if (GfxMessageBoxResult.Yes != dialogResult)
            {
                return true;
            }
            return false;
        }

        #endregion Display Settings UI Event Handling.
    }
}
