using GfxUI.Common;
using GfxUI.DataHandler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.System.Threading;
using System.Windows.Media.Effects;
using igfxDHNLib;
using igfxLHMLib;
using GfxUI.Display;
using GfxDisplayCollageModes = GfxUI.Common.Constants.GfxDisplayCollageModes;

namespace GfxUI.Display
{
    using CustomControls = MetroIntelGenericUIFramework.CustomControls;
    public partial class Collagesettings
    {
        /// <summary>
        /// Shows Id Windows & Pattern windows of collage display arrangecontrol options were also validated and shows popup windows
        /// <param name="None"></param>
        /// return void
        /// </summary>
        private void ShowCollageRelatedPopupWindows()
        {
            // Popups are only raised once the page has loaded, while the main page is not pushing
            // its own update, and only when the selected topology is already a collage mode. Any
            // one of these failing means nothing is shown.
            if (_displayMainPageInstance.IsCollageSettingsPageLoaded &&
                false == _displayMainPageInstance.IsInternalUpdateInProgress &&
                Utils.IsCollageMode(_displayMainPageInstance._selectedConfig.systemTopology.dwOpMode))
            {
                // Create Patterns if required, otherwise show id windows.
                if (false == CreatePatternsIfRequired() &&
                   identifyButton.IsVisible &&
                   false == IsPopupWindowsBlocked()
                   && false != showIDWindows)
                {
                    // Identity windows appear only when no pattern window was just created. This
                    // keeps the identity numbers and the bezel patterns from covering the same
                    // screens at the same time.
                    ShowIdWindows(IdWindowSizeDefault, IdWindowDurationDefault);
                    // The flag is single-shot: it is cleared once the windows are shown, so the
                    // next call shows nothing until some handler sets it again.
                    showIDWindows = false;
                }
            }
        }
        /// <summary>
        /// Shows Enable collage control
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void ShowCollageEnableControl()
        {
            this.enableCollageControl.Visibility = Visibility.Visible;

            // A non-zero layout in the applied configuration means collage is currently on. Zero
            // means it is off.
            if (currentCollageconfig.dwCollageLayout > 0)
            {
                this.enableCollageControl.Select(Utils.LoadResource("Enable"));
            }
            else
            {
                this.enableCollageControl.Select(Utils.LoadResource("Disable"));
            }
        }
        /// <summary>
        /// Shows collage warning message to user
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void ShowCollageWarning()
        {
            // This compares the selected text against the localized resource string, so both sides
            // must come from the same resource lookup.
            if (Utils.LoadResource("Disable") == this.enableCollageControl.CurrentSelected())
            {
                this.lblActiveDisplays.Visibility = Visibility.Collapsed;
                txtWarning.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblActiveDisplays.Visibility = Visibility.Visible;
                txtWarning.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Gets the default collage type according to supported collage modes of the driver
        /// </summary>
        /// <param name="None"></param>
        /// <returns>Default supported collage mode to be selected by default</returns>
        public UInt32 GetDefaultCollageType()
        {
            // If neither bit is set, this still falls back to vertical. A caller never gets zero
            // back, even when no mode is supported.
            UInt32 dwCollageLayout = 0;

            // Horizontal is checked first, so it wins whenever both modes are supported.
            if (0 < (SupportedCollageModes & (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal))
            {
                dwCollageLayout = (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal;
            }
            else
            {
                dwCollageLayout = (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeVertical;
            }
            return dwCollageLayout;
        }
        /// <summary>
        /// Gets all the new devices are attached
        /// </summary>
        /// <param name="None"></param>
        /// <returns>bool based on checking if all the devices are new</returns>
        private bool IsAllNewDevices()
        {
            // Starts true and turns false on the first target id found in both configurations. If
            // either configuration has zero paths, the result stays true.
            bool bIsAllDevicesNew = true;
            for (int currentindex = 0; currentindex < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths; currentindex++)
            {
                for (int selectIndex = 0; selectIndex < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths; selectIndex++)
                {
                    if (_displayMainPageInstance._currentConfig.systemTopology.pathInfo[currentindex].dwTargetId
                     == _displayMainPageInstance._selectedConfig.systemTopology.pathInfo[selectIndex].dwTargetId)
                    {
                        bIsAllDevicesNew = false;
                        // This break leaves only the inner loop. The outer loop keeps scanning,
                        // but the result cannot turn back to true.
                        break;
                    }
                }
            }
            return bIsAllDevicesNew;
        }
        /// <summary>
        /// Collage arrangecontrol options initialisation based on supported collage modes
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void InitUiCollageLayout()
        {
            // Only the layouts the driver's map offers for the chosen number of displays are
            // supported; a staged layout outside them is replaced by the default.
            bool bThreeDisplays = (int)GfxDisplayCollageModes.NumberOfDevicesForExtended == NumConnectedDevices;
            uint horizontalOpMode = bThreeDisplays ? (uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal : (uint)GfxDisplayCollageModes.OpModeCollageDualExternal;
            uint verticalOpMode = bThreeDisplays ? (uint)GfxDisplayCollageModes.OpModeExtendedVerticalExternal : (uint)GfxDisplayCollageModes.OpModeCollageDualExternalVertical;
            SupportedCollageModes = 0;
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(horizontalOpMode))
            {
                SupportedCollageModes |= (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal;
            }
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey(verticalOpMode))
            {
                SupportedCollageModes |= (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeVertical;
            }

            //Intialization of ui collage layout for unknown collage mode
            if (Utils.IsUnknownCollage(selectCollageconfig) || 0 == (SupportedCollageModes & selectCollageconfig.dwCollageLayout))
            {
                // An unknown layout is replaced by the default before the control is filled, so
                // the control always has a valid item to preselect.
                selectCollageconfig.dwCollageLayout = GetDefaultCollageType();
            }
            // This must run after the layout default is set, because the control picks its initial
            // item from selectCollageconfig.
            UpdateCollageLayoutControl();

            InitializeCustomizationFlags();
        }
        /// <summary>
        /// Updates the control on selection basis
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void UpdateCollageLayoutControl()
        {
            // The list is rebuilt on every call, so labels from an earlier rotation state do not
            // linger.
            ObservableCollection<string> OrientationList = new ObservableCollection<string>();

            //Update collage layout controls for landscape monitors
            if (false == IsUiCollageLayoutRotated())
            {
                // With landscape monitors, each supported mode bit maps to the label of the same
                // name.
                if (0 < (SupportedCollageModes & (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal))
                {
                    OrientationList.Add(Utils.LoadResource("Horizontally"));
                }
                if (0 < (SupportedCollageModes & (UInt32)igfxLHMLib.GfxCollageModes.GraphicsCollageModeVertical))
                {
                    OrientationList.Add(Utils.LoadResource("Vertically"));
                }
            }
            else
            {
                /*Swap layout mode and place default layout mode first*/
                Utils.Swaplayout(ref selectCollageconfig);

                // With rotated monitors the labels are crossed over. The horizontal bit shows as
                // "Vertically" and the vertical bit as "Horizontally", because the screens are
                // turned 90 degrees.
                if (0 < (SupportedCollageModes & (uint)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal))
                {
                    OrientationList.Add(Utils.LoadResource("Vertically"));
                }
                if (0 < (SupportedCollageModes & (uint)igfxLHMLib.GfxCollageModes.GraphicsCollageModeVertical))
                {
                    OrientationList.Add(Utils.LoadResource("Horizontally"));
                }
            }

            // If no mode is supported, the control is left uninitialised rather than given an
            // empty list.
            int srcCount = OrientationList.Count;
            if (0 != srcCount)
            {
                // The preselected item follows the layout after any swap above. If the layout is
                // neither horizontal nor vertical, Init is never called.
                if (Utils.IsHorizontalCollage(selectCollageconfig))
                {
                    //Initialise the ui collage layout with Horizontal Collage mode as selected by default
                    this.collageSelectDisplayOrientation.Init("", OrientationList, Utils.LoadResource("Horizontally"), new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(collageSelectDisplayOrientationChanged));
                }
                else if (Utils.IsVerticalCollage(selectCollageconfig))
                {
                    //Initialise the ui collage layout with Vertical Collage mode as selected by default
                    this.collageSelectDisplayOrientation.Init("", OrientationList, Utils.LoadResource("Vertically"), new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(collageSelectDisplayOrientationChanged));
                }
            }
        }
        /// <summary>
        /// To no update in the current object
        /// Move it to internal object to further work on it
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void BeginInternalOperation()
        {
            // This is a counter, not a flag, so nested Begin/End pairs work. Updates count as
            // internal until every Begin has been matched.
            _internalOperationCount++;
        }
        /// <summary>
        /// Removing it from internal object as work has been finished
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void EndInternalOperation()
        {
            // The count is never allowed below zero, so an extra End call does no harm.
            if (_internalOperationCount > 0)
                _internalOperationCount--;
        }
        /// <summary>
        /// Check current work is in internal object or not
        /// </summary>
        /// <param name="None"></param>
        ///<returns>bool based on condition counts of internal work done</returns>
        private bool IsInternalUpdateInProgress()
        {
            return (_internalOperationCount > 0);
        }
        /// <summary>
        /// Method to block pop up windows to apper
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void BlockPopupWindows()
        {
            // This is a counter, so nested blockers are supported. Popups stay blocked until every
            // Block has been matched by an UnBlock.
            _dontPopupIdWindowsCount++;
        }
        /// <summary>
        /// Method to unblock pop up windows so that pop up windows can be visible
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void UnBlockPopupWindows()
        {
            // The count is never allowed below zero, so an unmatched UnBlock is ignored.
            if (_dontPopupIdWindowsCount > 0)
            {
                _dontPopupIdWindowsCount--;
            }
        }
        /// <summary>
        /// Method to extract pop up windows block status
        /// </summary>
        /// <param name="None"></param>
        ///<returns>bool based on pop up window block related condition</returns>
        private bool IsPopupWindowsBlocked()
        {
            return (_dontPopupIdWindowsCount > 0);
        }
        /// <summary>
        /// Initialises customised string flags to include custom files strings
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void InitializeCustomizationFlags()
        {
            //Mark arrange display controls as customized if any of their strings is empty
            if (string.Empty == collageDisplayPositionInstructionString ||
                string.Empty == patternDisplayAndDraggingInstructionString ||
                string.Empty == patternDraggingInstructionString ||
                string.Empty == arrangeDisplaysString)
            {
                // An empty string means that text was left out of the resource set. The related
                // control is then treated as customized and is not forced visible.
                bIsArrangeDisplayControlsCustomized = true;
            }

            //Mark display patterns as customized if any of their strings is empty
            if (string.Empty == displayPatternsString ||
                string.Empty == hidePatternsString ||
                string.Empty == enableBezelCorrectionString)
            {
                bIsDisplayPatternsCustomized = true;
            }

            // The bezel correction string also counts toward the pattern flag above. Emptying it
            // marks both groups as customized.
            if (string.Empty == enableBezelCorrectionString)
            {
                bIsBezelCorrectionCustomized = true;
            }
        }
        /// <summary>
        /// Updates the collage setting controls on load
        /// </summary>
        /// <param name="None"></param>
        /// return void
        private void ShowCollageDisplaySetupOptions()
        {
            //Initialize collage layout controls
            InitUiCollageLayout();

            //Show common collage controls
            ShowCollageCommonControls();

            // Check if current setting is suitable for patterns
            CheckIfCurrentSettingIsSuitableForPatterns();

            // Enable the select displays option if current driver is supporting the collage configuration.
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal))
            {
                // The select-displays control is shown only when the driver offers the
                // three-display horizontal mode, because that mode is the only source of the "3"
                // choice.
                this.selectCollageDisplays.Visibility = Visibility.Visible;
            }
            else
            {
                this.selectCollageDisplays.Visibility = Visibility.Collapsed;
            }

            /*Show Collage arrange display options*/
            ShowCollageDisplayArrangeOptions();

            /*Update identify button status*/
            UpdateIdentifyButtonStatus();

            /*Show patterns or id windows if required*/
            this.ShowCollageRelatedPopupWindows();
        }
        /// <summary>
        /// Initializing collage enable control with appropriate settings
        /// </summary>
        /// <param name="None"></param>
        /// return void
        public void InitializeCollgeEnableControl()
        {
            // The order matters: index 0 is Enable and index 1 is Disable, and the Init calls
            // below pick items by these indexes.
            ObservableCollection<string> CollageEnableControlValues = new ObservableCollection<string>()
            {
                Utils.LoadResource("Enable"),
                Utils.LoadResource("Disable")
            };

            //Making it mandatory to enable collage upon detectng it in the system
            if ((0 == currentCollageconfig.dwCollageLayout) && (false == _displayMainPageInstance.IsAnyCollageDeviceAttached()))
            {
                // Disable is preselected only when collage is off and no collage device is
                // attached. In every other case Enable is preselected and the operation is
                // recorded as enable.
                this.enableCollageControl.Init(Utils.LoadResource("SelectOperation"), CollageEnableControlValues, CollageEnableControlValues[1], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(this.EnableCollageValueChanged));
            }
            else
            {
                this.enableCollageControl.Init(Utils.LoadResource("SelectOperation"), CollageEnableControlValues, CollageEnableControlValues[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(this.EnableCollageValueChanged));
                // This writes to the current configuration, not the selected one. It records that
                // collage is already in effect.
                currentCollageconfig.dwCollageOp = (uint)GfxUI.Common.Utils.GfxCollageConfig.CollageOperationEnable;
            }

            /*Initialize tool tip for EnableCollage*/
            string toolTip = Utils.LoadResource("TT_Collage_Display") +
                Utils.LoadResource("TT_Collage_Display_Recommendation") + " " +
                Utils.LoadResource("UnSupportedCollageDisplays") + Utils.LoadResource("CollageSettingsPositionMsg");
            CustomControls.ToolTipManager.SetToolTip(enableCollageControl, toolTip);

            //Resize After Initialization
            this.enableCollageControl.ResizeToColumnWidth();
        }
        /// <summary>
        /// Initialization of combo box for collage mode selection of displays based on connected displays
        /// </summary>
        /// <param name="None"></param>
        /// return void
        public void InitializeCollageSelectDisplays()
        {
            // A fresh list is created on every call. The "2" and "3" entries follow the driver's
            // mode map.
            CollageDisplaysList = new ObservableCollection<string>();

            int iIndexToSelect = 0;

            // populte the collage displays list with connected displays
            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeCollageDualExternal))
            {
                // NumConnectedDevices ends up as the largest count offered. With both modes
                // available it becomes 3.
                CollageDisplaysList.Add("2");
                NumConnectedDevices = 2;
            }

            if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeExtendedHorizontalExternal))
            {
                CollageDisplaysList.Add("3");
                NumConnectedDevices = 3;
                // When "3" is present it is the second entry, so index 1 preselects it.
                iIndexToSelect = 1;
            }

            // Initialize Collage select display combo box
            if (1 < CollageDisplaysList.Count)
            {
                // The flag is raised around Init so that the selection callback fired during Init
                // does not count as a user change or enable Apply.
                _internalUpdateFlag = true;
                this.selectCollageDisplays.Init(Utils.LoadResource("SelectDisplays"), CollageDisplaysList, CollageDisplaysList.Count, CollageDisplaysList[iIndexToSelect], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(this.CollageDisplaysSelectionChanged));
              
                /*Initialize tool tip for CollageSelectDisplays*/
                string toolTip = Utils.LoadResource("TT_Collage_Display") + Utils.LoadResource("TT_Collage_Display_Recommendation");
                CustomControls.ToolTipManager.SetToolTip(selectCollageDisplays, toolTip);

                //Resize After Initilization
                this.selectCollageDisplays.ResizeToColumnWidth();
                _internalUpdateFlag = false;

            }

            // This runs even when the combo box was not initialised, which happens when only one
            // count is offered.
            UpdateCollageControls();
        }
        /// <summary>
        /// To Handle the selection change of number of device controls
        /// </summary>
        /// <param name="selectedItem">The Selected Item</param>
        /// return void
        private void CollageDisplaysSelectionChanged(string selectedItem)
        {
            // Third-combo visibility and the Apply button are only touched for user changes, never
            // during initialisation.
            if (false == _internalUpdateFlag)
            {
                /* Update third combo box status */
                if (true == CollageDisplaysList.Contains("3") && true == selectedItem.Equals("3"))
                {
                    // The third combo box is shown only when "3" is both offered and chosen.
                    _deviceCombos[2].Visibility = Visibility.Visible;
                }
                else if (true == selectedItem.Equals(CollageDisplaysList[0]))
                {
                    // Choosing the first entry, which is "2" whenever it exists, hides the third
                    // combo box.
                    _deviceCombos[2].Visibility = Visibility.Collapsed;
                }

                _displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
            }

            /*Update selected collage displays number*/
            NumConnectedDevices = System.Convert.ToInt16(selectedItem);

            /*  Update collage update controls*/
            UpdateCollageControls();
        }
        /// <summary>
        /// To Handle the selection change of Enable Collage control
        /// </summary>
        /// <param name="selectedItem">The Selected Item</param>
        /// return void
        private void EnableCollageValueChanged(string selectedItem)
        {
            //Update warning message
            if ((0 == currentCollageconfig.dwCollageLayout) && (false == _displayMainPageInstance.IsAnyCollageDeviceAttached()))
            {
                // The wording differs by state: one message when collage is off with no collage
                // device, another when collage is already set up.
                this.txtWarning.Text = Utils.LoadResource("CollageWarning") +
                    Utils.LoadResource("CollageSelectAfterApplyWarning");
            }
            else
            {
                this.txtWarning.Text = Utils.LoadResource("CollageEditandEnableWarning") +
                    Utils.LoadResource("CollageSelectAfterApplyWarning");
            }

            //Hide collage options and rise collage warning if selection is disable
            if (selectedItem == Utils.LoadResource("Disable"))
            {
                // Disable only records the operation and hides the controls. Nothing is applied
                // until the user presses Apply.
                selectCollageconfig.dwCollageOp = (UInt32)GfxUI.Common.Utils.GfxCollageConfig.CollageOperationDisable;
                HideCollageControlsAndShowWarning();
            }
            else if (selectedItem == Utils.LoadResource("Enable"))
            {
                // This sets the driver-side enable flag directly on the stored collage
                // configuration.
                this._collageConfig.dwEnableCollageMode = 1;
                //Update control on topology change
                if (currentCollageconfig.dwCollageOp != selectCollageconfig.dwCollageOp)
                {
                    // Identity windows are requested only when the selected operation differs from
                    // the applied one. This comparison uses dwCollageOp before it is overwritten
                    // below.
                    showIDWindows = true;
                }
                else
                {
                    showIDWindows = false;
                }
                // The controls are refreshed before selectCollageconfig.dwCollageOp is set to
                // Enable. Code reached from here still sees the previous operation.
                UpdateCollageControls();
                selectCollageconfig.dwCollageOp = (UInt32)GfxUI.Common.Utils.GfxCollageConfig.CollageOperationEnable;
            }

            /*Enable Apply button*/
            this._displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
        }
        /// <summary>
        /// To update Collage Controls based on Enable/Disable option
        /// </summary>
        /// <returns></returns>
        public void UpdateCollageControls()
        {
            //Enable Collage Layout only when Current topology is not collage, select devices as complete set and enable collage
            if (0 == selectCollageconfig.dwCollageLayout || 0 == currentCollageconfig.dwCollageLayout)
            {
                // The setup controls are shown only when at least one side has no layout and no
                // collage device is attached. In every other case the function falls through to
                // the warning.
                if (false == _displayMainPageInstance.IsAnyCollageDeviceAttached())
                {
                    /* Show device controls */
                    spColumn2.Visibility = Visibility.Visible;
                    ShowDeviceControls();
                    this.txtWarning.Visibility = Visibility.Collapsed;

                    /* Initialize collage settings for display options */
                    ShowCollageDisplaySetupOptions();

                    /* Update display controls with new values */
                    this.PopulateDisplayComboBoxes();

                    /* Make default selections of collage displays */
                    this.MakeCollageDisplaycomboBoxesSelection();

                    // This early return skips the warning at the end of the method, which is the
                    // fallback for every other state.
                    return;
                }
            }

            /* Display warning message */
            HideCollageControlsAndShowWarning();
        }
        /// <summary>
        /// To Show device multi device selection controls whle Identifying of Collage displays
        /// </summary>
        /// <returns></returns>
        private void ShowDeviceControls()
        {
            /*Show active displays label and device combo boxes*/
            lblActiveDisplays.Visibility = Visibility.Visible;
            // Only the first two combo boxes are shown here. The third one's visibility is handled
            // separately.
            comboBoxPrimary.Visibility = Visibility.Visible;
            comboBoxSecondary.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Shows collage display arrange control options
        /// </summary>
        /// <returns></returns>
        private void ShowCollageDisplayArrangeOptions()
        {
            // The preview grid and image are only switched over when arrange controls are not
            // customized. Either way, the preview content is rebuilt.
            if (false == bIsArrangeDisplayControlsCustomized)
            {
                this.collageImageGrid.Visibility = Visibility.Visible;
                this.imgCollageMode.Visibility = Visibility.Collapsed;
            }

            // Old previews are cleared first so that a single monitor preview stays in the grid.
            this.collageImageGrid.Children.Clear();

            MonitorContentCollage monitor = new MonitorContentCollage();

            // The preview uses the display count chosen in the UI, not the number of paths in the
            // topology.
            monitor.InitDisplayConfigurationView((UInt32)this.NumConnectedDevices, selectCollageconfig.dwCollageLayout);
      
            monitor.Visibility = Visibility.Visible;

            collageImageGrid.Children.Add(monitor);

            /*Set tool tip content for Arrange displays label*/
            CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.collageDisplayPositionInstructionString);


        }
        /// <summary>
        /// Updates the collage display arrange control options based on Collage type change 
        /// </summary>
        /// <returns></returns>
        private void UpdateCollageDisplayArrangeOptions()
        {
            // This does the same work as ShowCollageDisplayArrangeOptions. It is the variant
            // called after a layout change.
            if (false == bIsArrangeDisplayControlsCustomized)
            {
                this.collageImageGrid.Visibility = Visibility.Visible;
                this.imgCollageMode.Visibility = Visibility.Collapsed;
            }

            // The existing preview is removed before the new one is added.
            this.collageImageGrid.Children.Clear();

            MonitorContentCollage monitor = new MonitorContentCollage();

            monitor.InitDisplayConfigurationView((UInt32)this.NumConnectedDevices, selectCollageconfig.dwCollageLayout);

            monitor.Visibility = Visibility.Visible;

            collageImageGrid.Children.Add(monitor);

            /*Set tool tip content for Arrange displays label*/
            CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.collageDisplayPositionInstructionString);
        }
        /// <summary>
        /// Shows collage monitor arrange minimum required settings
        /// </summary>
        /// <returns></returns>
        private void ShowCollageDisplayMinimumOptions()
        {
            // The minimum view swaps the live preview for a static image of the layout.
            if (false == bIsArrangeDisplayControlsCustomized)
            {
                this.collageImageGrid.Visibility = Visibility.Collapsed;
                this.imgCollageMode.Visibility = Visibility.Visible;
            }

            // The image is picked by the number of paths in the topology, and then by the layout
            // in _collageConfig. Any other count or layout leaves the previous image in place.
            if ((UInt32)GfxDisplayCollageModes.NumberOfDevicesForCollage == _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                if ((UInt32)Constants.GfxCollageModes.GraphicsCollageModeHorizontal == _collageConfig.dwCollageLayout)
                {
                    this.imgCollageMode.Source = global::Resources.GfxImages.GetImageSource("CollageDualHor");
                }
                else if ((UInt32)Constants.GfxCollageModes.GraphicsCollageModeVertical == _collageConfig.dwCollageLayout)
                {
                    this.imgCollageMode.Source = global::Resources.GfxImages.GetImageSource("CollageDualVer");
                }
            }
            else if ((UInt32)GfxDisplayCollageModes.NumberOfDevicesForExtended == _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                if ((UInt32)Constants.GfxCollageModes.GraphicsCollageModeHorizontal == _collageConfig.dwCollageLayout)
                {
                    this.imgCollageMode.Source = global::Resources.GfxImages.GetImageSource("CollageTriHor");
                }
                else if ((UInt32)Constants.GfxCollageModes.GraphicsCollageModeVertical == _collageConfig.dwCollageLayout)
                {
                    this.imgCollageMode.Source = global::Resources.GfxImages.GetImageSource("CollageTriVer");
                }
            }
        }
        /// <summary>
        /// Checks device active status of selected devices
        /// </summary>
        /// <returns>If Every selected device is active return <c>true</c>; otherwise <c>false</c></returns>
        private bool AreSelectedDevicesActive()
        {
            // Every one of the first NumActiveDevices selected paths must match a target id in the
            // current topology.
            bool bSelectionOK = true;
            /*Check selected displays are active */
            for (int selectedIndex = 0; selectedIndex < NumActiveDevices; selectedIndex++)
            {
                int currentIndex = 0;
                // The loop index is declared outside so that the test after the loop can tell
                // whether the scan ran to the end without a match.
                for (; currentIndex < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths; currentIndex++)
                {
                    // A zero target id means that slot is empty, so the selection fails at once.
                    if (0 != _displayMainPageInstance._selectedConfig.systemTopology.pathInfo[selectedIndex].dwTargetId)
                    {
                        if (_displayMainPageInstance._selectedConfig.systemTopology.pathInfo[selectedIndex].dwTargetId !=
                            _displayMainPageInstance._currentConfig.systemTopology.pathInfo[currentIndex].dwTargetId)
                        {
                            continue;
                        }
                        else
                        {
                            //Match found
                            break;
                        }
                    }
                    else
                    {
                        // This break leaves only the inner loop. The index then falls short of the
                        // path count, so the outer loop goes on to the next entry.
                        bSelectionOK = false;
                        break;
                    }
                }
                // The scan reaching the path count means no matching target was found. If the
                // current topology has no paths, this is always true, so any selection fails.
                if (_displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths == currentIndex)
                {
                    //We have not found a matching device
                    bSelectionOK = false;
                    break;
                }
            }
            return bSelectionOK;
        }
        /// <summary>
        /// Updates Identify button status to show/hide based on the conditions
        /// </summary>
        /// <returns>void</returns>
        private void UpdateIdentifyButtonStatus()
        {
            // Identify is only offered when the applied topology is in extended mode.
            if (Utils.IsExtendedMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode))
            {
                identifyButton.Visibility = Visibility.Visible;
            }
            else
            {
                identifyButton.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Hide monitor numbers
        /// </summary>
        /// <returns>void</returns>
        private void CollapseMonitorNumbers()
        {
            this.primaryImage.Visibility = Visibility.Collapsed;
            this.secondaryImage.Visibility = Visibility.Collapsed;
            this.thirdImage.Visibility = Visibility.Collapsed;

            this.primaryImageContent.Visibility = Visibility.Collapsed;
            this.secondaryImageContent.Visibility = Visibility.Collapsed;
            this.thirdImageContent.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Shows monitor numbers inside the device selection combo boxes
        /// </summary>
        /// <returns>void</returns>
        private void ShowMonitorNumbers()
        {
            this.primaryImage.Visibility = Visibility.Visible;
            this.secondaryImage.Visibility = Visibility.Visible;
            // The third marker is shown only when three displays are chosen.
            this.thirdImage.Visibility = (3 <= this.NumConnectedDevices) ? Visibility.Visible : Visibility.Collapsed;
            this.primaryImageContent.Visibility = Visibility.Visible;
            this.secondaryImageContent.Visibility = Visibility.Visible;
            this.thirdImageContent.Visibility = (3 <= this.NumConnectedDevices) ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Validate visibility of Third combo box
        /// </summary>
        /// <returns>void</returns>
        private void CheckForThirdDisplayComboBox()
        {
            if (Visibility.Visible == this.comboBoxThird.Visibility) // i.e comboBoxThird is visible
            {
                // If the only item in the third combo box is the "none" entry, it has no real
                // device to offer, so it is hidden along with its number marker.
                if ((1 == this.comboBoxThird.Items.Count) && (this.comboBoxThird.Items[0].Equals(Utils.LoadResource("NoneDisplay"))))
                {
                    this.comboBoxThird.Visibility = Visibility.Collapsed;
                    this.thirdImage.Visibility = Visibility.Collapsed;
                    this.thirdImageContent.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// TO show collage controls
        /// </summary>
        /// <returns>void</returns>
        private void ShowCollageCommonControls()
        {
            /*Show collage select displays control*/
            this.comboBoxSecondary.Visibility = Visibility.Visible;
            // Below three chosen displays the third combo box is collapsed.
            // CheckForThirdDisplayComboBox may then hide it again even at three.
            this.comboBoxThird.Visibility = (3 > this.NumConnectedDevices) ? Visibility.Collapsed : Visibility.Visible;

            /*Show monitor numbers*/
            this.ShowMonitorNumbers();

            /*Show arrange display controls*/
            this.CheckForThirdDisplayComboBox();
            // Arrange controls are only forced visible when they are not customized.
            if (false == bIsArrangeDisplayControlsCustomized)
            {
                this.lblArrangeDisplays.Visibility = Visibility.Visible;
                this.collageSelectDisplayOrientation.Visibility = Visibility.Visible;
                this.spCollageContent.Visibility = Visibility.Visible;
            }

            /*Show Identify buttons*/
            this.UpdateIdentifyButtonStatus();
        }
        /// <summary>
        /// Hides collage controls and shows the collage warning
        /// </summary>
        /// <returns>void</returns>
        private void HideCollageControlsAndShowWarning()
        {
            // All three device pickers are hidden whatever the chosen count, because the warning
            // replaces the whole setup area.
            this.comboBoxPrimary.Visibility = Visibility.Collapsed;
            this.comboBoxSecondary.Visibility = Visibility.Collapsed;
            this.comboBoxThird.Visibility = Visibility.Collapsed;

            /*collapse collage layout controls*/
            this.HideOptionsForCollage(false);

            /*collapse monitor numbers*/
            this.CollapseMonitorNumbers();

            this.lblActiveDisplays.Visibility = System.Windows.Visibility.Collapsed;

            /* Collapse Collage Layout grid */
            spColumn2.Visibility = Visibility.Collapsed;

            this.txtWarning.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// To Update Collage Controls on Display Change
        /// </summary>
        /// <returns>void</returns>
        public void UpdateCollageControlsOnDisplayChange()
        {
            //Update Collage combo on any display change
            if (_displayMainPageInstance.IsCollageSupported())
            {
                //Make enable control visible
                this.enableCollageControl.Visibility = Visibility.Visible;

                //Make dual mode visible
                if (_displayMainPageInstance.SupportedConfig.OpModeDeviceConfigMap.ContainsKey((uint)GfxDisplayCollageModes.OpModeCollageDualExternal))
                {
                    //Initialize collage select displays
                    InitializeCollageSelectDisplays();
                }

                //Initialize collage Enable control
                this.InitializeCollgeEnableControl();
            }
            else
            {
                /* Hide collage controls and show warning */
                HideCollageControlsAndShowWarning();

                /*Hide enable collage conrol*/
                this.enableCollageControl.Visibility = Visibility.Collapsed;

                //Display collage Warning Text
                this.txtWarning.Text = Utils.LoadResource("UnSupportedCollageDisplays") + Utils.LoadResource("CollageSettingsPositionMsg");
                // This warning overrides the text that the enable-control handlers set earlier.
                this.txtWarning.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Hide all bezel correction,display pattern close,identity window close options.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void HideOptionsForCollage(bool bHideAllControls)
        {
            /* Close pattern windows */
            this.ClosePatterns();

            // Patterns are closed before their container is collapsed, so that no floating pattern
            // window is left behind.
            this.spCollageContent.Visibility = Visibility.Collapsed;

            this.collageImageGrid.Children.Clear();

            this.collageSelectDisplayOrientation.Visibility = Visibility.Collapsed;


            //Hide monitor numbers
            this.CollapseMonitorNumbers();

            //Collapse selectCollageDisplays
            this.selectCollageDisplays.Visibility = Visibility.Collapsed;

            //Validate visibility of third combo box
            CheckForThirdDisplayComboBox();

            /* Hide bezel correction options */
            HideBezelControls();
            // Only a full close hides the enable control. Other callers keep it visible so collage
            // can be turned back on.
            if (bHideAllControls)
            {
                this.enableCollageControl.Visibility = Visibility.Collapsed;
            }
            // Close id.
            if ((UInt32)GfxDisplayCollageModes.NumberOfDevicesForExtended > _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                // With fewer than three paths, identity window index 2 (the third display) is
                // closed. The first two are left open.
                CloseIdWindow(2);
            }

        }
        /// <summary>
        /// To Update Control In accordance with Display Collage mode and Rotation change
        /// </summary>
        /// <param name="selectionChanged">The Selectedd Item</param>
        /// <returns>void</returns>
        private void collageSelectDisplayOrientationChanged(string selectionChanged)
        {
            // This value is captured but not used in the shown code.
            UInt32 initialCollageMode = currentCollageconfig.dwCollageLayout;

            /*Select collage layout mode based on user selection*/
            if (selectionChanged == Utils.LoadResource("Horizontally"))
            {
                // A label that matches neither string leaves the layout unchanged.
                selectCollageconfig.dwCollageLayout = (uint)igfxLHMLib.GfxCollageModes.GraphicsCollageModeHorizontal;
            }
            else if (selectionChanged == Utils.LoadResource("Vertically"))
            {
                selectCollageconfig.dwCollageLayout = (uint)igfxLHMLib.GfxCollageModes.GraphicsCollageModeVertical;
            }

            // The preview is redrawn on every selection, but Apply is enabled only when the layout
            // really differs from the applied one.
            this.UpdateCollageDisplayArrangeOptions();
            if (currentCollageconfig.dwCollageLayout != selectCollageconfig.dwCollageLayout)
            {
                ActivateApplyButton();
            }
        }
        /// <summary>
        /// To know if collage layout rotated or not
        /// </summary>
        /// <returns>bool response value</returns>
        private bool IsUiCollageLayoutRotated()
        {
            bool bCollageLayoutIsRotated = false;
            // With no paths the layout is reported as not rotated. Only the first path's rotation
            // is checked.
            if (0 < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                // The wRotation value is treated as a bit mask: either the 90 or the 270 bit
                // counts as rotated.
                if (0 != (_displayMainPageInstance._selectedConfig.systemTopology.pathInfo[0].modeInfo.wRotation
                    & ((UInt16)igfxDHNLib.GfxDisplayRotation.GfxDisplayRotation90
                    | (UInt16)igfxDHNLib.GfxDisplayRotation.GfxDisplayRotation270)))
                {
                    bCollageLayoutIsRotated = true;
                }
            }
            return bCollageLayoutIsRotated;
        }
        /// <summary>
        /// To Activate Apply Button
        /// </summary>
        /// <returns>void</returns>
        private void ActivateApplyButton()
        {
            _displayMainPageInstance.UpdateApplyCancelSaveButtons(true);
        }
        /// <summary>
        /// Gets Display native resolution
        /// </summary>
        /// <returns>void</returns>
        private void GetNativeResolution(int devIndex, ref UInt32 nativeHzRes, ref UInt32 nativeVtRes)
        {
            // devIndex is range-checked against the selected topology, but the lookup below
            // indexes the current topology.
            if ((0 < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths) && (devIndex < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths))
            {
                _CUI_DEVICE_INFO deviceInfo = new _CUI_DEVICE_INFO();

                // Get device infromation for monitor id.
                DataHandler.DisplayConfig.GetDeviceInfo(_displayMainPageInstance._currentConfig.systemTopology.pathInfo[devIndex].dwTargetId, ref deviceInfo);
                // A zero device id means the lookup failed. The caller's values are then left as
                // they were, which is 0 for every caller here.
                if (0 < deviceInfo.dwDeviceID)
                {
                    nativeHzRes = deviceInfo.NativeMode.vmHzRes;
                    nativeVtRes = deviceInfo.NativeMode.vmVtRes;
                }
            }
        }
        /// <summary>
        /// Gets Display selection changed instance
        /// </summary>
        /// <returns>void</returns>
        public void GetDisplayDetails(int devIndex, ref double width, ref double height)
        {
            // Get display details for valid device instance of current topology.
            if ((0 < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths) && (devIndex < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths))
            {
                // Get device infromation for monitor id.
                DataHandler.DisplayConfig.GetDeviceDimensions(_displayMainPageInstance._currentConfig.systemTopology.pathInfo[devIndex].dwTargetId, ref width, ref height);
            }
        }
        /// <summary>
        /// Called on close of display settings window. All display setting controls need to be child of Display setting window.
        /// </summary>
        public void OnCollageClose()
        {
            //Restore options for multiple displays
            HideOptionsForCollage(true);
        }
        /// <summary>
		/// On collage cancel restoring all controls to current settings
        /// </summary>
        public void OnCollageCancel()
        {
            // Close id windows.
            this.CloseIdWindows();

            // Block popup windows while we update the settings to provide no popups during cancel mode.
            this.BlockPopupWindows();

            /*Clone Current config to Select config onm cancel */
            Utils.CloneCollageConfiguration(currentCollageconfig, ref selectCollageconfig);

            this.ShowCollageEnableControl();
            

            /*Select default combo box values for collage undetection case*/
            if (0 != currentCollageconfig.dwCollageLayout)
            {

                this.MakeCollageDisplaycomboBoxesSelection();

            }

            //Unblock popup windows.
            this.UnBlockPopupWindows();
            // Close the pattern if opened.
            this.ClosePatterns();
            
        }
        /// <summary>
        /// Hides bezel control if driver does not support collage correction or current topology.
        /// </summary>
        private void HideBezelControls()
        {
            this.enableBezelCorrection.Visibility = Visibility.Collapsed;
            this.grxBezel.Visibility = Visibility.Collapsed;
            this.textBoxBezel1.Visibility = Visibility.Collapsed;
            this.textBoxBezel2.Visibility = Visibility.Collapsed;
            this.LblBezelBox1.Visibility = Visibility.Collapsed;
            this.LblBezelBox2.Visibility = Visibility.Collapsed;
            this.ShowHidePatternButton.Visibility = Visibility.Collapsed;
            this.ButtonBezelHorDecr.Visibility = Visibility.Collapsed;
            this.ButtonBezelHorIncr.Visibility = Visibility.Collapsed;
            this.ButtonBezelVerDecr.Visibility = Visibility.Collapsed;
            this.ButtonBezelVerIncr.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Shows bezel correction pattern options
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns> 
        private void ShowBezelCorrectionPatternOptions()
        {
            // Enable deafult controls
            if (false == bIsDisplayPatternsCustomized)
            {
                this.ShowHidePatternButton.Visibility = Visibility.Visible;
            }
            /*Set tool tip content for pattern dispay control*/
            CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.patternDisplayAndDraggingInstructionString);

            //Horizontal pattern controls grid placement based on collage setting
            if (Utils.IsHorizontalCollage(selectCollageconfig))
            {
                this.ButtonBezelHorDecr.Visibility = Visibility.Visible;
                this.ButtonBezelHorIncr.Visibility = Visibility.Visible;
                this.ButtonBezelVerDecr.Visibility = Visibility.Collapsed;
                this.ButtonBezelVerIncr.Visibility = Visibility.Collapsed;

                if ((UInt32)GfxHorizontalCollageConfig.GfxHorizontalCollageLayoutMaxMonitors < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                {
                    Grid.SetRow(this.BezelBox1Grid, 3);
                    Grid.SetColumn(this.BezelBox1Grid, 0);

                    Grid.SetRow(this.BezelBox2Grid, 3);
                    Grid.SetColumn(this.BezelBox2Grid, 4);
                }
                else
                {
                    Grid.SetRow(this.BezelBox1Grid, 3);
                    Grid.SetColumn(this.BezelBox1Grid, 2);
                }
            }
            //Vertical pattern controls grid placement based on collage setting
            else if (Utils.IsVerticalCollage(selectCollageconfig))
            {
                this.ButtonBezelHorDecr.Visibility = Visibility.Collapsed;
                this.ButtonBezelHorIncr.Visibility = Visibility.Collapsed;
                this.ButtonBezelVerDecr.Visibility = Visibility.Visible;
                this.ButtonBezelVerIncr.Visibility = Visibility.Visible;
                if ((UInt32)GfxVerticalCollageConfig.GfxVerticalCollageLayoutMaxMonitors < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                {
                    Grid.SetRow(this.BezelBox1Grid, 0);
                    Grid.SetColumn(this.BezelBox1Grid, 0);

                    Grid.SetRow(this.BezelBox2Grid, 4);
                    Grid.SetColumn(this.BezelBox2Grid, 0);
                }
                else
                {
                    Grid.SetRow(this.BezelBox1Grid, 2);
                    Grid.SetColumn(this.BezelBox1Grid, 0);
                }
            }

            this.collageImageGrid.Children.Clear();

            MonitorContentCollage monitor = new MonitorContentCollage();
            monitor.InitBezelPreview(_displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths, _collageConfig.dwCollageLayout);
            this.collageImageGrid.Children.Add(monitor);
        }
        /// <summary>
        /// Shows bezel control if driver supports bezel correction and current topology is Vertical/Horizontal.
        /// </summary>
        private void ShowBezelCorrectionOptions()
        {
            // The group border is only forced visible when bezel correction is not customized. The
            // first box is always shown.
            if (false == bIsBezelCorrectionCustomized)
            {
                // Enable bezel controls.
                this.grxBezel.Visibility = Visibility.Visible;
            }
            // Enable deafult controls
            this.textBoxBezel1.Visibility = Visibility.Visible;
            this.LblBezelBox1.Visibility = Visibility.Visible;
            this.LblBezelBox1.Text = Utils.LoadResource("BezelValue");
            // A second bezel box exists only when there are more paths than the horizontal layout
            // maximum. Both labels then get the numbers 1 and 2 appended.
            if ((uint)GfxHorizontalCollageConfig.GfxHorizontalCollageLayoutMaxMonitors < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                this.LblBezelBox2.Text = Utils.LoadResource("BezelValue");

                this.LblBezelBox1.Text += " ";
                // The numbers are formatted with the current culture so they match the other
                // localized text.
                this.LblBezelBox1.Text += (1).ToString(System.Globalization.CultureInfo.CurrentCulture);

                this.LblBezelBox2.Text += " ";
                this.LblBezelBox2.Text += (2).ToString(System.Globalization.CultureInfo.CurrentCulture);

                this.textBoxBezel2.Visibility = Visibility.Visible;
                this.LblBezelBox2.Visibility = Visibility.Visible;
            }

            //Update arrange display labels with bezel textbox aligment
            this.LoadAppliedBezelValuesToTextBoxes();

            //Adjustment of collage bezel control asn per collage mode(Vertical/Horizontal)
            if (false == bIsSettingsSuitableForPatterns)
            {
                // Without patterns, the boxes are placed in the horizontal positions, whatever the
                // layout.
                if ((UInt32)GfxHorizontalCollageConfig.GfxHorizontalCollageLayoutMaxMonitors < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                {
                    Grid.SetRow(this.BezelBox1Grid, 3);
                    Grid.SetColumn(this.BezelBox1Grid, 0);

                    Grid.SetRow(this.BezelBox2Grid, 3);
                    Grid.SetColumn(this.BezelBox2Grid, 4);
                }
                else
                {
                    Grid.SetRow(this.BezelBox1Grid, 3);
                    Grid.SetColumn(this.BezelBox1Grid, 2);
                }
            }
        }
        /// <summary>
        /// Turns ON/OFF bezel correction.
        /// </summary>
        /// <param name="slectionChanged">The selected item</param>
        /// <returns>void</returns>
        private void enableBezelCorrectionChanged(string slectionChanged)
        {
            // This compares against the localized "Enable" string. Any other text turns correction
            // off.
            if (true == slectionChanged.Equals(Utils.LoadResource("Enable")))
            {
                _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.dwEnableBezelCorrection = 1;
            }
            else
            {
                _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.dwEnableBezelCorrection = 0;
            }
            // Popups are blocked around the configuration change so that changing this setting
            // never opens identity windows.
            BlockPopupWindows();
            OnConfigurationChanged();
            UnBlockPopupWindows();

            // Apply is enabled only when the selected value differs from the applied one.
            // Switching back to the applied value leaves Apply as it was.
            if (_displayMainPageInstance._selectedConfig.systemTopology.collageConfig.dwEnableBezelCorrection != _displayMainPageInstance._currentConfig.systemTopology.collageConfig.dwEnableBezelCorrection)
            {
                ActivateApplyButton();
            }
        }
        /// <summary>
        /// Check if current setting is suitable for patterns.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void CheckIfCurrentSettingIsSuitableForPatterns()
        {
            // Check if current setting is suitable for patterns.
            bIsSettingsSuitableForPatterns = Utils.IsCollageMode(_displayMainPageInstance._currentConfig.systemTopology.dwOpMode) && Utils.CompareConfigs(_displayMainPageInstance._currentConfig, _displayMainPageInstance._selectedConfig, false);

            // Without Windows 8.1 or later, both values stay at zero, the check below fails, and
            // patterns are never offered.
            double dpiX = 0, dpiY = 0;
            if (Utils.IsWin8_1orAbove())
            {
                Utils.GetPerMonitorDPI(ref dpiX, ref dpiY, "");
            }

            // Make sure that the dpi is 100%.
            if (1.0f != dpiX || 1.0f != dpiY)
            {
                bIsSettingsSuitableForPatterns = false;
            }

            if (bIsSettingsSuitableForPatterns == true)
            {
                // Check rotation status for each device.
                for (int i = 0; i < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths; i++)
                {
                    // Any compensation on any path rules out patterns.
                    if ((UInt16)GfxCustomRotate.C0 != _displayMainPageInstance._currentConfig.systemTopology.pathInfo[i].modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
                    {
                        bIsSettingsSuitableForPatterns = false;
                        break;
                    }
                }
            }

            if (bIsSettingsSuitableForPatterns == true)
            {
                // Every path must report the same native resolution as path 0. A lookup that fails
                // leaves 0 and counts as a mismatch.
                UInt32 nativeHzRes = 0, nativeVtRes = 0, devHzRes = 0, devVtRes = 0;
                GetNativeResolution(0, ref nativeHzRes, ref nativeVtRes);
                for (int i = 1; i < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths; i++)
                {
                    devHzRes = 0;
                    devVtRes = 0;
                    // Get native resolutions.
                    GetNativeResolution(i, ref devHzRes, ref devVtRes);
                    // Check if native resolution of both devices are equal
                    if (devHzRes != nativeHzRes || devVtRes != nativeVtRes)
                    {
                        bIsSettingsSuitableForPatterns = false;
                        break;
                    }
                }
            }

            // 2k or 2.5k permutation and combination check.
            if (true == bIsSettingsSuitableForPatterns)
            {
                // false if not 2.5K or 2K devices
                bIsSettingsSuitableForPatterns = (IgfxDH.DataHandler.Is2_2kDisplaysConnected == 1) ? false : true;
            }
        }
        /// <summary>
        /// Creates bezel correction patterns when required
        /// </summary>
        /// <param name="None"></param>
        /// <returns> bool response value</returns>
        private bool CreatePatternsIfRequired()
        {
            // Create patterns if not created
            bool bCreated = false;
            // Patterns count as missing if the first one is absent, or if three paths are in use
            // and the second one is absent.
            if ((null == patternWindowPair[0]) ||
                (((UInt32)GfxDisplayCollageModes.NumberOfDevicesForExtended == _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths) &&
                  (null == patternWindowPair[1])))
            {
                // Patterns are created only when bezel correction is enabled in the selection and
                // the setup passed the suitability check.
                if (((UInt32)igfxDHNLib.GfxBezelCorrection.BezelCorrectionEnabled ==
                     _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.dwEnableBezelCorrection) &&
                   (bIsSettingsSuitableForPatterns))
                {
                    // The return value tells the caller that patterns were just made, so identity
                    // windows can be held back.
                    bCreated = true;
                    CreatePatterns();
                }
            }
            return bCreated;
        }
        /// <summary>
        /// Closes bezel correction patterns when required
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void ClosePatterns()
        {
            // Destroy exisiting patterns 
            if (null != patternWindowPair[0])
            {
                // Each slot is cleared after Close, so a later null check correctly reports that
                // the pattern is gone.
                patternWindowPair[0].Close();
                patternWindowPair[0] = null;
            }
            if (null != patternWindowPair[1])
            {
                patternWindowPair[1].Close();
                patternWindowPair[1] = null;
            }
            // After closing, the toggle button shows the "display" caption again. The click
            // handler relies on this caption to decide what to do.
            this.ShowHidePatternButton.Content = displayPatternsString;

            /*Update pattern control tool tip on close*/
            if (bIsSettingsSuitableForPatterns &&
              ((UInt32)igfxDHNLib.GfxBezelCorrection.BezelCorrectionEnabled ==
                _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.dwEnableBezelCorrection))
            {
                CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.patternDisplayAndDraggingInstructionString);
            }
        }
        /// <summary>
        /// Calculates display position
        /// </summary>
        /// <param name="appliedCfg">specifies the applied configuration</param>
        /// <param name="displayRotatedWidth">specifies Rotated width of the display</param>
        /// <param name="displayRotatedHeight">specifies Rotated height of the display</param>
        /// <param name="dispBoundaries">specifies Display boundaries</param>
        /// <returns>void</returns>
        private void CalculateDisplayBoundaries(igfxDHNLib._CUI_COLLAGE_CONFIGURATION appliedCfg, UInt32 displayRotatedWidth, UInt32 displayRotatedHeight, ref System.Windows.Point[] dispBoundaries)
        {
            // These locals shadow the class fields of the same names.
            double dpiX, dpiY;
            double bezelDisplayX1, bezelDisplayX2;
            System.Windows.Point startPosition;

            startPosition = GetIntelDisplaysStartPosition();

            //Assuming DPI correction is off for surface/multimon+ devices
            using (Graphics gfx = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Each factor converts device pixels to standard-DPI units. For example, with a
                // standard DPI of 96 and a system DPI of 144, the factor is 0.667.
                dpiX = (double)Constants.StandardDPIX / System.Convert.ToDouble(gfx.DpiX);
                dpiY = (double)Constants.StandardDPIY / System.Convert.ToDouble(gfx.DpiY);
            }

            //Set the horizontal mode values
            if (Utils.IsHorizontalCollage(selectCollageconfig))
            {
                bezelDisplayX1 = System.Convert.ToDouble(appliedCfg.bezelValues[0].lBezelX) * dpiX;
                // The first boundary sits one display width plus half the bezel gap to the right
                // of the start. For example, a width of 1920 with a bezel of 40 gives X = 1940 +
                // start.
                dispBoundaries[0].X = (displayRotatedWidth + (bezelDisplayX1 / 2.0f)) + startPosition.X;
                dispBoundaries[0].Y = (displayRotatedHeight / 2) + startPosition.Y;

                if ((uint)GfxHorizontalCollageConfig.GfxHorizontalCollageLayoutMaxMonitors < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths)
                {
                    // The second boundary is needed only when there are more paths than the
                    // horizontal maximum.
                    bezelDisplayX2 = System.Convert.ToDouble(appliedCfg.bezelValues[1].lBezelX) * dpiX;
                    dispBoundaries[1].X = 2 * displayRotatedWidth + bezelDisplayX1 + (bezelDisplayX2 / 2.0f) + startPosition.X;
                    // The second boundary shares the first boundary's Y, which already includes
                    // the start offset.
                    dispBoundaries[1].Y = dispBoundaries[0].Y;
                }
            }
            // Set the vertical mode values
            else if (Utils.IsVerticalCollage(selectCollageconfig))
            {
                // For the vertical layout, Y bezels are used. The local is still named X1, but it
                // holds the vertical gap.
                bezelDisplayX1 = System.Convert.ToDouble(appliedCfg.bezelValues[0].lBezelY) * dpiY;
                dispBoundaries[0].X = (displayRotatedWidth / 2) + startPosition.X;
                dispBoundaries[0].Y = displayRotatedHeight + (bezelDisplayX1 / 2.0f) + startPosition.Y;

                if ((uint)GfxVerticalCollageConfig.GfxVerticalCollageLayoutMaxMonitors < _displayMainPageInstance._currentConfig.systemTopology.dwNumOfPaths)
                {
                    bezelDisplayX2 = System.Convert.ToDouble(appliedCfg.bezelValues[1].lBezelY) * dpiY;
                    // The second boundary shares the first boundary's X, which already includes
                    // the start offset.
                    dispBoundaries[1].X = (dispBoundaries[0].X);
                    dispBoundaries[1].Y = 2 * displayRotatedHeight + bezelDisplayX1 + (bezelDisplayX2 / 2.0f) + startPosition.Y;
                }
            }
        }
        /// <summary>
        /// Create bezel correction patterns.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void CreatePatterns()
        {
            // Calculate topology cordinates to be provided to pattern window
            System.Windows.Point[] dispBoundaries = new System.Windows.Point[2];
            // A scale of 1.0 is kept when the native resolution cannot be read.
            double aspectScale = 1.0f;

            UInt32 displayWidth = 0, displayHeight = 0;

            // Destroy existing patterns.
            this.ClosePatterns();

            // Calculate scaled resolution of the current displays.
            this.CalculateAvailableResolution(false, ref displayWidth, ref displayHeight);

            //Aspect ratio scaling to work if monitor does not have aspect ratio of 16:9
            CalculatePatternAspectScaling(displayWidth, displayHeight, ref aspectScale);

            // generate current topology display positions.
            if (0 != _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
            {
                UInt32 displayRotatedWidth = 0;
                UInt32 displayRotatedHeight = 0;
                //Logic for rotation changes on apply.
                if (false == IsUiCollageLayoutRotated())
                {
                    displayRotatedWidth = displayWidth;
                    displayRotatedHeight = displayHeight;
                }
                else
                {
                    // On rotated screens width and height swap, so pattern positions follow the
                    // rotated geometry.
                    displayRotatedWidth = displayHeight;
                    displayRotatedHeight = displayWidth;
                }

                // This swaps the layout in selectCollageconfig itself, so the change persists
                // after the method returns.
                if (IsUiCollageLayoutRotated())
                    Utils.Swaplayout(ref selectCollageconfig);

                /* Update display boundaries */
                CalculateDisplayBoundaries(selectCollageconfig, displayRotatedWidth, displayRotatedHeight, ref dispBoundaries);

                // Create patterns for both the displays and set device resolution to each pattern.
                if (Utils.IsHorizontalCollage(selectCollageconfig))
                {
                    // One pattern pair is made per gap between neighbouring displays, so two
                    // displays give one pair and three give two.
                    for (int i = 0; i < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths - 1; i++)
                    {
                        // The pattern's maximum comes from _collageConfig, while the applied value
                        // comes from selectCollageconfig.
                        patternWindowPair[i] = new PatternWindowPair((uint)GfxUI.Common.Utils.GfxCollageHorizontalBezelDirections.BezelCorrectionHorizontal,
                          _collageConfig.bezelValues[i].lMaxBezelX,
                          this);

                        patternWindowPair[i].SetDimension(displayWidth, displayHeight, aspectScale, IsUiCollageLayoutRotated(),
                               dispBoundaries[i], selectCollageconfig.bezelValues[i],
                               global::Resources.GfxImages.GetImageSource("bezel_pattern_h1"),
                               global::Resources.GfxImages.GetImageSource("bezel_pattern_h2"));
                        patternWindowPair[i].SetAppliedBezelValue(selectCollageconfig.bezelValues[i].lBezelX);

                        // Text box values are pushed into the new pattern right away, so that an
                        // edit made before the pattern opened is not lost.
                        LoadBezelValueFromTextBox((UInt32)i, true);
                    }
                }
                else if (Utils.IsVerticalCollage(selectCollageconfig))
                {
                    for (int i = 0; i < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths - 1; i++)
                    {
                        patternWindowPair[i] = new PatternWindowPair((uint)GfxUI.Common.Utils.GfxCollageVerticalBezelDirections.BezelCorrectionVertical,
                          _collageConfig.bezelValues[i].lMaxBezelY,
                          this);

                        patternWindowPair[i].SetDimension(displayWidth, displayHeight, aspectScale, IsUiCollageLayoutRotated(),
                               dispBoundaries[i], selectCollageconfig.bezelValues[i],
                               global::Resources.GfxImages.GetImageSource("bezel_pattern_v1"),
                               global::Resources.GfxImages.GetImageSource("bezel_pattern_v2"));
                        patternWindowPair[i].SetAppliedBezelValue(selectCollageconfig.bezelValues[i].lBezelY);

                        LoadBezelValueFromTextBox((UInt32)i, true);
                    }
                }
                // The box that is highlighted decides which pattern pair takes keyboard focus. By
                // default, box 1 and the first pair take it.
                if (textBoxBezel2.BorderThickness.Equals(new Thickness(BORDER_THICKNESS_HIGHLIGHTED)))
                {
                    // Second window has focus so highlight it
                    patternWindowPair[0].SetKeyFocus(false);
                    // The second pair is touched only when there are more paths than the
                    // dual-collage count.
                    if ((UInt32)Constants.GfxDisplayCollageModes.NumberOfDevicesForCollage < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                    {
                        patternWindowPair[1].SetKeyFocus(true);
                    }
                }
                else
                {
                    // First window has focus so highlight it
                    patternWindowPair[0].SetKeyFocus(true);
                    textBoxBezel1.BorderThickness = new Thickness(BORDER_THICKNESS_HIGHLIGHTED);
                    if ((UInt32)Constants.GfxDisplayCollageModes.NumberOfDevicesForCollage < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths)
                    {
                        patternWindowPair[1].SetKeyFocus(false);
                    }
                }

                // The toggle button changes to the "hide" caption. The click handler reads this
                // caption to decide its next action.
                this.ShowHidePatternButton.Content = hidePatternsString;
                CustomControls.ToolTipManager.SetToolTip(this.lblArrangeDisplays, this.patternDraggingInstructionString);

            }
        }
        /// <summary>
        /// Calculates Pattern Aspect Scaling
        /// </summary>
        /// <param name="displayWidth">The Display Width</param>
        /// <param name="displayHeight">The Display Height</param>
        /// <param name="aspectScaleFactor">The Aspect Scale Factor</param>
        /// <returns>void</returns>
        private void CalculatePatternAspectScaling(UInt32 displayWidth, UInt32 displayHeight, ref double aspectScaleFactor)
        {
            UInt32 nativeHzRes = 0;
            UInt32 nativeVrRes = 0;
            //Get Native resolution
            GetNativeResolution(0, ref nativeHzRes, ref nativeVrRes);
            // Calculate aspect Scaling factor if native resolution was valid
            if (0 != nativeHzRes && 0 != nativeVrRes)
            {
                // The factor is the current aspect ratio divided by the native one. For example, a
                // native 1920x1080 (1.778) shown at 1280x1024 (1.25) gives 1.25 / 1.778, about
                // 0.70.
                aspectScaleFactor = System.Convert.ToDouble(nativeHzRes) / System.Convert.ToDouble(nativeVrRes);
                double scaledAspectRatio = System.Convert.ToDouble(displayWidth) / System.Convert.ToDouble(displayHeight);
                aspectScaleFactor = scaledAspectRatio / aspectScaleFactor;
            }
            else
            {
                // Aspect Ratio 1 for invalid native resolution
                aspectScaleFactor = 1.0f;
            }
        }
        /// <summary>
        /// Method to validate bezel value.
        /// If bezel value is greater than the max bezel value then value will pull back to max value.
        /// </summary>
        private void ValidateBezelValue(UInt32 txtBoxIndex, ref int bezelVal)
        {
            // Only the upper bound is enforced here. Values are clamped to the maximum for the
            // active layout axis.
            if (true == Utils.IsHorizontalCollage(selectCollageconfig))
            {
                if (bezelVal > _collageConfig.bezelValues[txtBoxIndex].lMaxBezelX)
                {
                    bezelVal = _collageConfig.bezelValues[txtBoxIndex].lMaxBezelX;
                }
            }
            else if (true == Utils.IsVerticalCollage(selectCollageconfig))
            {
                if (bezelVal > _collageConfig.bezelValues[txtBoxIndex].lMaxBezelY)
                {
                    bezelVal = _collageConfig.bezelValues[txtBoxIndex].lMaxBezelY;
                }
            }
        }
        /// <summary>
        /// Method to validate and refine bezel values from TextBox.
        /// </summary>
        private void ValidateBezelTextInput(UInt32 txtBoxIndex, string txtInput, ref int bezelVal)
        {
            UInt32 temp;
            // Text that does not parse leaves bezelVal as it was, so the caller's previous value
            // stays. It is still clamped afterwards.
            if (UInt32.TryParse(txtInput, out temp))
            {
                bezelVal = System.Convert.ToInt32(temp);
            }
            ValidateBezelValue(txtBoxIndex, ref bezelVal);
        }
        /// <summary>
        /// Loads Bezel value from TextBox.
        /// </summary>
        private void LoadBezelValueFromTextBox(UInt32 txtBoxIndex, Boolean bUpdatePatterns)
        {
            int bezelVal = 0;
            // Any index other than 0 maps to the second text box.
            TextBox txtBoxBezelVal = txtBoxIndex == 0 ? textBoxBezel1 : textBoxBezel2;

            if (true == Utils.IsHorizontalCollage(selectCollageconfig))
            {
                bezelVal = _collageConfig.bezelValues[txtBoxIndex].lBezelX;
                ValidateBezelTextInput(txtBoxIndex, txtBoxBezelVal.Text, ref bezelVal);
                _collageConfig.bezelValues[txtBoxIndex].lBezelX = System.Convert.ToInt32(bezelVal);
            }
            else if (true == Utils.IsVerticalCollage(selectCollageconfig))
            {
                bezelVal = _collageConfig.bezelValues[txtBoxIndex].lBezelY;
                ValidateBezelTextInput(txtBoxIndex, txtBoxBezelVal.Text, ref bezelVal);
                _collageConfig.bezelValues[txtBoxIndex].lBezelY = System.Convert.ToInt32(bezelVal);
            }
            // The text box is rewritten with the clamped value, so the user sees the limit that
            // was applied.
            txtBoxBezelVal.Text = bezelVal.ToString(System.Globalization.CultureInfo.CurrentCulture);

            // Refresh pattern image in case only bezel textbox got updated
            if (true == bUpdatePatterns && null != patternWindowPair[(uint)txtBoxIndex])
            {
                patternWindowPair[(uint)txtBoxIndex].SetSelectedBezelValue(System.Convert.ToInt32(bezelVal));
            }
        }
        /// <summary>
        /// Loads Applied Bezel values to Text Boxes
        /// </summary>
        private void LoadAppliedBezelValuesToTextBoxes()
        {
            int bezelVal;
            // The array holds one text box per bezel gap. With two collage devices, that means two
            // boxes.
            TextBox[] bezelTxtBox = new TextBox[(uint)GfxDisplayCollageModes.NumberOfDevicesForCollage];
            bezelTxtBox[0] = textBoxBezel1;
            bezelTxtBox[1] = textBoxBezel2;

            if (true == Utils.IsHorizontalCollage(selectCollageconfig))
            {
                // With zero displays, subtracting 1 from the count gives -1, the unsigned
                // comparison then fails, and the loop does not run.
                for (uint i = 0; i < NumConnectedDevices - 1; i++)
                {
                    bezelVal = selectCollageconfig.bezelValues[i].lBezelX;
                    ValidateBezelValue(i, ref bezelVal);

                    selectCollageconfig.bezelValues[i].lBezelX = bezelVal;
                    bezelTxtBox[i].Text = bezelVal.ToString(System.Globalization.CultureInfo.CurrentCulture);

                    if (null != patternWindowPair[i])
                        patternWindowPair[i].SetSelectedBezelValue(selectCollageconfig.bezelValues[i].lBezelX);
                }
            }
            else if (true == Utils.IsVerticalCollage(selectCollageconfig))
            {
                // The guard for a count above zero makes the empty case explicit for the vertical
                // layout.
                for (uint i = 0; NumConnectedDevices > 0 && i < NumConnectedDevices - 1; i++)
                {
                    bezelVal = selectCollageconfig.bezelValues[i].lBezelY;
                    ValidateBezelValue(i, ref bezelVal);

                    selectCollageconfig.bezelValues[i].lBezelY = bezelVal;
                    bezelTxtBox[i].Text = bezelVal.ToString(System.Globalization.CultureInfo.CurrentCulture);

                    if (null != patternWindowPair[i])
                        patternWindowPair[i].SetSelectedBezelValue(selectCollageconfig.bezelValues[i].lBezelY);

                }
            }
        }

        /// <summary>
        /// Suppresses the default key handling of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// Handles pattern button click by moving selected pair of pattern.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>PatternWindowPair response value</returns>
        private PatternWindowPair OnAnyButtonClicked()
        {

            // Create Patterns if required.
            CreatePatternsIfRequired();


            // Apply is enabled before the move, so even a click that moves nothing marks the page
            // as changed.
            ActivateApplyButton();

            // The first pair that holds key focus receives the move. If no pair has focus, the
            // method returns null and the button does nothing.
            for (uint i = 0; i < _displayMainPageInstance._selectedConfig.systemTopology.dwNumOfPaths - 1; i++)
            {
                if (null != patternWindowPair[i] && patternWindowPair[i].HasKeyFocus())
                {
                    // The typed value is synced into the configuration before the move, so the
                    // move starts from what the user typed.
                    LoadBezelValueFromTextBox(i, false);
                    return (patternWindowPair[i]);
                }
            }
            return null;
        }
        /// <summary>
        ///Called to Handle the 'Decrease Bezel' (Horizontal) button press         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnButtonBezelHorDecrClicked(object sender, RoutedEventArgs e)
        {
            PatternWindowPair wndPair;

            wndPair = OnAnyButtonClicked();
            if (null != wndPair)
            {
                wndPair.MoveLeft();
            }
        }
        /// <summary>
        /// Called to Handle the 'Increase Bezel' (Horizontal) button press         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnButtonBezelHorIncrClicked(object sender, RoutedEventArgs e)
        {
            PatternWindowPair wndPair;

            wndPair = OnAnyButtonClicked();
            if (null != wndPair)
            {
                wndPair.MoveRight();
            }
        }
        /// <summary>
        /// Called to Handle the 'Decrease Bezel' (Vertical) button press         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnButtonBezelVerDecrClicked(object sender, RoutedEventArgs e)
        {
            PatternWindowPair wndPair;

            wndPair = OnAnyButtonClicked();
            if (null != wndPair)
            {
                wndPair.MoveUp();
            }
        }
        /// <summary>
        /// Called to Handle the 'Increase Bezel' (Vertical) button press         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnButtonBezelVerIncrClicked(object sender, RoutedEventArgs e)
        {
            PatternWindowPair wndPair;

            wndPair = OnAnyButtonClicked();
            if (null != wndPair)
            {
                wndPair.MoveDown();
            }
        }
        /// <summary>
        /// Called to Handle the text in the Bezel 1 text box changes         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnBezel1Textnput(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Create patterns if required.
                CreatePatternsIfRequired();
                // The other box is loaded first and this box last, so this box's value is applied
                // most recently.
                LoadBezelValueFromTextBox(1, true);
                LoadBezelValueFromTextBox(0, true);

                ActivateApplyButton();
            }
            // Every key-up event is marked handled, so nothing else on the page reacts to keys
            // typed here.
            e.Handled = true;
        }
        /// <summary>
        /// Called to Handle the text in the Bezel 2 text box changes         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnBezel2Textnput(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Create patterns if required.
                CreatePatternsIfRequired();
                // Box 1 is loaded first and box 2 last, so this box's value is applied most
                // recently.
                LoadBezelValueFromTextBox(0, true);
                LoadBezelValueFromTextBox(1, true);

                ActivateApplyButton();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Called to Handle the text in the Bezel 1 text box preview         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnBezel1PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char[] charArray = e.Text.ToCharArray();
            // Only the first character is checked. Characters pasted after it are not filtered
            // here.
            if (charArray[0] >= '0' && charArray[0] <= '9')
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Called to Handle the text in the Bezel 2 text box preview         
        ///  The event sender
        ///  The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </summary>
        private void OnBezel2PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            char[] charArray = e.Text.ToCharArray();
            // Only the first character is checked. Characters pasted after it are not filtered
            // here.
            if (charArray[0] >= '0' && charArray[0] <= '9')
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        #region IDCallbacks
        /// <summary>
        /// Called when pattern window of a pair gets focus... Update the other pattern windows focus accordingly
        /// </summary>
        /// <param name="winPair">The Window pair.</param>
        /// <returns>void</returns>
        public void OnPatternWindowFocusChanged(PatternWindowPair winPair)
        {
            // The pair that reports focus is highlighted, the other pair loses focus, and the text
            // box borders are changed to match.
            if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo]))
            {
                // Highlighting of 1st red window 
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(true);

                // Removing of  red window border while shifting from one window to another .
                if (null != patternWindowPair[1])
                {
                    // Text box borders change only when both pairs exist, so a single-gap layout
                    // keeps its current borders.
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(false);
                    textBoxBezel1.BorderThickness = new Thickness(BORDER_THICKNESS_HIGHLIGHTED);
                    textBoxBezel2.BorderThickness = new Thickness(BORDER_THICKNESS_DEFAULT);
                }
            }
            else if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo]))
            {
                // Highlighting of 2nd red window
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(true);
                // Removing of  red window border while shifting from one window to another .
                if (null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo])
                {
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(false);
                    textBoxBezel2.BorderThickness = new Thickness(BORDER_THICKNESS_HIGHLIGHTED);
                    textBoxBezel1.BorderThickness = new Thickness(BORDER_THICKNESS_DEFAULT);
                }
            }
        }
        /// <summary>
        /// Called when pattern windows pair is closed. destroys both the patterns. 
        /// </summary>
        /// <param name="winPair">The Window pair.</param>
        /// <returns>void</returns>
        public void OnPatternWindowPairClosed(PatternWindowPair winPair)
        {
            // Closing one pair closes every pattern and resets the toggle button.
            ClosePatterns();
        }

        /// <summary>
        /// Handles bezel group box 1 being pressed for focus
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void BezelBox1OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set the red border on the bezel textbox 1
            textBoxBezel1.BorderThickness = new Thickness(BORDER_THICKNESS_HIGHLIGHTED);
            textBoxBezel2.BorderThickness = new Thickness(BORDER_THICKNESS_DEFAULT);

            // Focus is moved only when both pairs exist. A single pair keeps whatever focus it
            // has.
            if (null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo] && null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo])
            {
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(true);
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(false);
            }
        }

        /// <summary>
        /// Handles Bezel group box 2 being pressed for focus
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        private void BezelBox2OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set the red border on the bezel textbox 2
            textBoxBezel1.BorderThickness = new Thickness(BORDER_THICKNESS_DEFAULT);
            textBoxBezel2.BorderThickness = new Thickness(BORDER_THICKNESS_HIGHLIGHTED);

            if (null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo] && null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo])
            {
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(false);
                patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(true);
            }
        }

        /// <summary>
        /// Called when pattern windows pair is return bezel values after no change has already happened for the apply. 
        /// </summary>
        /// <param name="winPair">The Window pair.</param>
        /// <param name="bezelVal">The Bezel value</param>
        /// <returns>void</returns>
        public void OnBezelValuesComputed(PatternWindowPair winPair, int bezelVal)
        {


            // The computed value goes straight into the main page's selected configuration and its
            // text box. Apply is then enabled.
            if (true == Utils.IsHorizontalCollage(selectCollageconfig))
            {
                if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo]))
                {
                    _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].lBezelX = bezelVal;
                    textBoxBezel1.Text = _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].lBezelX.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                else if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo]))
                {
                    _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].lBezelX = bezelVal;
                    textBoxBezel2.Text = _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].lBezelX.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            else if (true == Utils.IsVerticalCollage(selectCollageconfig))
            {
                if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo]))
                {
                    _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].lBezelY = bezelVal;
                    textBoxBezel1.Text = _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].lBezelY.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                else if (true == winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo]))
                {
                    _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].lBezelY = bezelVal;
                    textBoxBezel2.Text = _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].lBezelY.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }

            ActivateApplyButton();
        }

        /// <summary>
        /// Handle focus on window event
        /// </summary>
        /// <param name="None"></param>
        /// <returns>void</returns>
        public void OnFocusToBeChanged(PatternWindowPair winPair)
        {
            // Focus passes to the other pair. With only one pair, focus stays where it is.
            if (winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo]))
            {
                // Check if focus window can be transffered to the other window or not.
                if (null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo])
                {
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(true);
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(false);
                }
            }
            else if (winPair.Equals(patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo]))
            {
                // Check if focus window can be transffered to the other window or not.
                if (null != patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo])
                {
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenFirstTwo].SetKeyFocus(true);
                    patternWindowPair[(uint)GfxDisplayCollageModes.BezelCorrectionBetweenSecondTwo].SetKeyFocus(false);
                }
            }
        }

        /// <summary>
        /// Callback to Handle the button click events
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnShowHidePatternButtonClick(object sender, RoutedEventArgs e)
        {
            // Show pattern
            if (true == this.ShowHidePatternButton.Content.Equals(displayPatternsString))
            {
                /* Create patterns if needed */
                this.CreatePatternsIfRequired();

            }
            // Hide pattern
            else if (true == this.ShowHidePatternButton.Content.Equals(hidePatternsString))
            {

                /* Close patterns */
                this.ClosePatterns();


            }
        }

        #endregion  //IDCallbacks
    
        /// <summary>
        /// Spaces are stripped one at a time. Each edit to Text fires this handler again, so
        /// repeated calls remove every space.
        /// </summary>
        private void textBoxBezel1_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value = 0;

            if (textBoxBezel1.Text.Contains(" "))
            {
                int spaceIndex = -1;
                spaceIndex = textBoxBezel1.Text.IndexOf(' ');
                if (-1 != spaceIndex)
                {
                    // Changing Text here fires TextChanged again, and the value is parsed on that
                    // later call.
                    textBoxBezel1.Text = textBoxBezel1.Text.Remove(spaceIndex, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }

            //if empty, means no text, then return
            if ("" != textBoxBezel1.Text)
            {
                //to avoid leading 0, then remove 0
                if ((textBoxBezel1.Text.Length > 1) && textBoxBezel1.Text.StartsWith("0", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    textBoxBezel1.Text = textBoxBezel1.Text.Remove(0, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    // Text that is not a number fitting an int is ignored here.
                    if (false == int.TryParse(textBoxBezel1.Text, out value))
                    {
                        return;
                    }

                    if (true == Utils.IsHorizontalCollage(selectCollageconfig))
                    {
                         if (value > _collageConfig.bezelValues[0].lMaxBezelX)
                              {
                                   // Values above the maximum are clamped and written back, which
                                   // fires this handler once more with the clamped text.
                                   value = _collageConfig.bezelValues[0].lMaxBezelX;
                                   textBoxBezel1.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                              }
                        _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[0].lBezelX = value;
                    }
                    else if (true == Utils.IsVerticalCollage(selectCollageconfig))
                    {
                         if (value > _collageConfig.bezelValues[0].lMaxBezelY)
                              {
                                   value = _collageConfig.bezelValues[0].lMaxBezelY;
                                   textBoxBezel1.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                              }
                         _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[0].lBezelY = value;
                    }
                    // Unlike box 2, an edit here also enables Apply.
                    ActivateApplyButton();
                }
            }
        }

        private void textBoxBezel2_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value = 0;          

            // Spaces are stripped one at a time. Each edit to Text fires this handler again.
            if (textBoxBezel2.Text.Contains(" "))
            {
                int spaceIndex = -1;

                spaceIndex = textBoxBezel2.Text.IndexOf(' ');
                if (-1 != spaceIndex)
                {
                    textBoxBezel2.Text = textBoxBezel2.Text.Remove(spaceIndex, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }

            //if empty, means no text, then return
            if ("" != textBoxBezel2.Text)
            {
                //to avoid leading 0, then remove 0
                if ((textBoxBezel2.Text.Length > 1) && textBoxBezel2.Text.StartsWith("0", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    textBoxBezel2.Text = textBoxBezel2.Text.Remove(0, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    if (false == int.TryParse(textBoxBezel2.Text, out value))
                    {
                        return;
                    }

                    if (true == Utils.IsHorizontalCollage(selectCollageconfig))
                    {
                        // Values above the maximum are clamped and written back, which fires this
                        // handler again.
                        if (value > _collageConfig.bezelValues[1].lMaxBezelX)
                        {
                            value = _collageConfig.bezelValues[1].lMaxBezelX;
                            textBoxBezel2.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        }
                        _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[1].lBezelX = value;
                    }
                    else if (true == Utils.IsVerticalCollage(selectCollageconfig))
                    {
                        if (value > _collageConfig.bezelValues[1].lMaxBezelY)
                        {
                            value = _collageConfig.bezelValues[1].lMaxBezelY;
                            textBoxBezel2.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                        }
                        _displayMainPageInstance._selectedConfig.systemTopology.collageConfig.bezelValues[1].lBezelY = value;
                    }
                }
            }
        }
    }
}
