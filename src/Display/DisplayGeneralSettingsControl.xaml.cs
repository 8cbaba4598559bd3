/*
 * Drives the general display settings page: it builds the resolution, refresh rate, scaling and
 * HDMI option controls and forwards user changes to callback delegates that the owning code
 * assigns. It also draws a scaled preview of how the desktop will sit on the panel. The owner
 * pushes path and mode data into UpdatePreviewForScaling and rotation changes into UpdatePreview.
 * The preview code fits previewCanvas to the panel's aspect ratio, then sizes and centres the
 * inner content boxes according to the scaling mode. The last preview inputs are cached in fields
 * so the Loaded and canvas SizeChanged handlers can replay the same preview. Callbacks carry no
 * payload, so the owner reads choices back through getters such as GetCurrentSelectedPAR.
 */
using GfxUI.CustomControls;
using igfxDHNLib;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GfxUI.Display
{
    public partial class DisplayGeneralSettingsControl : UserControl
    {
        #region Constructor

        //Public Fields
        public ObservableCollection<string> ITContentList;
        /// <summary>
        /// Picture aspect ratio option texts; GetCurrentSelectedPAR reports a position in this
        /// list, so its order defines the index the owner receives.
        /// </summary>
        public ObservableCollection<string> PARList;
        /// <summary>
        /// Quantization range texts in default, limited, full order; GetCurrentSelectedQRange
        /// returns an index into this order, for example 2 when the full text is selected.
        /// </summary>
        public ObservableCollection<string> QRangeList;
        public bool IsBasic = true;
        public ObservableCollection<string> ScalingList = new ObservableCollection<string>();
        /// <summary>
        /// The same collection instances are handed to the resolution and refresh rate view models
        /// in the constructor.
        /// </summary>
        public ObservableCollection<string> ResolutionList = new ObservableCollection<string>();
        public ObservableCollection<string> RefreshRateList = new ObservableCollection<string>();

        //Private Fields
        private int previewRotation;
        /// <summary>
        /// Together with lastSetPathInfo, lastOptimalMode and islastPreviewCollage, these hold the
        /// arguments of the most recent UpdatePreviewForScaling call, which the Loaded and canvas
        /// SizeChanged handlers replay.
        /// </summary>
        private int lastSetCurrentRotation;

        //Preview window parameters
        private const int Bezel = 4;
        /// <summary>
        /// Holds only the fields copied by CopyPathInfoFrom; besides the replay, its compensation
        /// mode is compared with the incoming one to detect a switch into or out of maintain-aspect
        /// mode.
        /// </summary>
        private CUI_PATH_INFO lastSetPathInfo;
        /// <summary>
        /// Only the two resolution fields are kept; a change in either forces previewCanvas to be
        /// refitted.
        /// </summary>
        private _CUI_VIDEO_MODE lastOptimalMode;
        private bool islastPreviewCollage = false;
        /// <summary>
        /// Fixed panel size the preview uses in collage mode in place of the real modes; it is
        /// swapped to 1200 by 1920 when the source is not wider than it is tall.
        /// </summary>
        private const ushort previewCollageHzRes = 1920;
        private const ushort previewCollageVtRes = 1200;

        public DisplayGeneralSettingsControl()
        {
            // Must run before anything below, since every named element used here is created by
            // it.
            InitializeComponent();

            scrollViewer.PanningMode = PanningMode.Both;
            scrollViewer.ManipulationBoundaryFeedback += OnManipulationBoundaryFeedbackEvent;

            Apphub_Tile.Source = global::Resources.GfxImages.GetImageSource("Apphub_Tile");
            ContentImage.Source = global::Resources.GfxImages.GetImageSource("preview_display_360x360_0");
            stackGeneralSettings.Visibility = Visibility.Visible;

            //Resolution
            resolutionControl.DataContext = new CommonViewModel(Utils.LoadResource("Resolution"), ResolutionList, ResolutionSelectionChanged);
            ToolTipManager.SetToolTip(resolutionControl, Utils.LoadResource("TT_Display_General_Resolution_Menu"));

            //Refresh Rate
            refreshRateControl.DataContext = new CommonViewModel(Utils.LoadResource("DisplayRR"), RefreshRateList, RefreshRateSelectionChanged);
            string refreshRateToolTipInfo = Utils.LoadResource("TT_Display_General_RefreshRate_Menu");
            ToolTipManager.SetToolTip(refreshRateControl, refreshRateToolTipInfo);

            //Scaling
            string scalingTooltipInfo = Utils.LoadResource("TT_Display_General_Scaling_Menu");
            // The override part of the scaling tooltip is appended only when override scaling is
            // supported.
            if (Utils.isOverrideScalingSupported())
            {
                scalingTooltipInfo = scalingTooltipInfo + Utils.LoadResource("TT_Display_General_Scaling_Menu_With_Override");
            }
            scalingControl.ResizeToColumnWidth();

            ToolTipManager.SetToolTip(scalingControl, scalingTooltipInfo);
            // Starts with the custom sliders hidden and the canvas spanning 4 rows and 4 columns;
            // ScalingSelectionChanged shows them again only for the customize option.
            CollapseCustomSliders();

            //Advanced HDMI Specific options
            ITContentList = new ObservableCollection<string> { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };
            // The lists must exist before the Init calls below, which receive them; ITContentList
            // keeps the enable text at index 0 and the disable text at index 1, the order
            // HDMI_ITC_Checked and SetITContent rely on.
            PARList = new ObservableCollection<string> { Utils.LoadResource("HDMIPAR43"), Utils.LoadResource("HDMIPAR169") };
            QRangeList = new ObservableCollection<string> { Utils.LoadResource("HDMIQRangeDefault"), Utils.LoadResource("Limited"), Utils.LoadResource("Full") };

            //ITContent
            AdvancedHDMIITContent.Init(Utils.LoadResource("HDMIITContent"), ITContentList, 4, "", HDMI_ITC_Checked);
            AdvancedHDMIITContent.ResizeToColumnWidth();
            string itcToolTipInfo = Utils.LoadResource("TT_Display_MonitorTV_HDMI_ITC") + Utils.LoadResource("TT_Display_MonitorTV_HDMI_ITC_OFF")
                + Utils.LoadResource("TT_Display_MonitorTV_HDMI_Capability");
            ToolTipManager.SetToolTip(AdvancedHDMIITContent, itcToolTipInfo);

            //PAR
            AdvancedHDMIPAR.Init(Utils.LoadResource("HDMIPAR"), PARList, 4, "", HDMI_PAR_SelectionChanged);
            AdvancedHDMIPAR.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(AdvancedHDMIPAR, Utils.LoadResource("TT_Display_MonitorTV_HDMI_PAR") + Utils.LoadResource("TT_Display_MonitorTV_HDMI_PAR_Info"));

            //Quantization Range
            AdvancedHDMIQRange.Init(Utils.LoadResource("HDMIQRange"), QRangeList, "", HDMI_QRange_SelectionChanged);
            AdvancedHDMIQRange.ResizeToColumnWidth();
            string qValueToolTipInfo = Utils.LoadResource("TT_Display_MonitorTV_HDMI_RGBQRANGE") + Utils.LoadResource("TT_Display_MonitorTV_HDMI_RGBQRANGE_Info")
                + Utils.LoadResource("TT_Display_MonitorTV_HDMI_Capability");
            ToolTipManager.SetToolTip(AdvancedHDMIQRange, qValueToolTipInfo);

            //Preview Functionality
            previewTitle.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("Preview"));
            string previewToolTipInfo = Utils.LoadResource("TT_Display_Preview") + Utils.LoadResource("TT_Display_Preview_ApplyClickMsg");
            ToolTipManager.SetToolTip(previewTitle, previewToolTipInfo);
            // Hides the preview block when the loaded Preview text is empty.
            SetPreviewGridVisibility();
        }

        /// <summary>
        /// Marking the boundary feedback handled keeps WPF from shifting the window when touch
        /// panning runs past the scroll limits.
        /// </summary>
        private void OnManipulationBoundaryFeedbackEvent(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Visibility follows the localized Preview title: an empty string collapses previewGrid,
        /// anything else shows it.
        /// </summary>
        private void SetPreviewGridVisibility()
        {
            if (!(Utils.LoadResource("Preview").Equals("")))
            {
                previewGrid.Visibility = Visibility.Visible;
            }
            else
            {
                previewGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The HDMI selection handlers drop the selected text and only signal the owner, which must
        /// have assigned the matching callback beforehand and can read the choice back with
        /// GetCurrentSelectedPAR or GetCurrentSelectedQRange.
        /// </summary>
        public void HDMI_PAR_SelectionChanged(string selected)
        {
            PARSelectionChangedCallBack();
        }

        private void HDMI_QRange_SelectionChanged(string selected)
        {
            QRangeSelectionChangedCallBack();
        }

        /// <summary>
        /// Maps the chosen text back to a flag: the text at ITContentList index 0 fires
        /// ITCheckedCallBack, and any other text fires ITUncheckedCallBack.
        /// </summary>
        private void HDMI_ITC_Checked(string selected)
        {
            if (selected.Equals(ITContentList[0]))
                ITCheckedCallBack();
            else
                ITUncheckedCallBack();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Callbacks assigned by the owning page; each is invoked with no arguments, so the
        /// receiver has to query this control for the new value. Only
        /// ScalingSelectionChangedCallBack and OverrideScalingSelectionChangedCallBack are
        /// null-checked before use, so the others must be set before their events can fire.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate ScalingSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate HScalingSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate VScalingSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate RefreshRateSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate ResolutionSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate RemoveRestoreDefaultOption
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate PARSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate QRangeSelectionChangedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate ITCheckedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate ITUncheckedCallBack
        {
            get;
            set;
        }

        public GfxUtils.SelectionChangedDelegate OverrideScalingSelectionChangedCallBack
        {
            get;
            set;
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Invoked through the resolution view model built in the constructor;
        /// ResolutionSelectionChangedCallBack has to be set first.
        /// </summary>
        private void ResolutionSelectionChanged(string selectedResolution)
        {
            ResolutionSelectionChangedCallBack();
        }

        /// <summary>
        /// Invoked through the refresh rate view model; RefreshRateSelectionChangedCallBack has to
        /// be set first.
        /// </summary>
        private void RefreshRateSelectionChanged(string selectedRefreshRate)
        {
            RefreshRateSelectionChangedCallBack();
        }

        /// <summary>
        /// Choosing the localized customize-aspect-ratio text shows the horizontal and vertical
        /// sliders, and any other choice hides them. The owner callback then runs in both cases, if
        /// one is set.
        /// </summary>
        public void ScalingSelectionChanged(string selectedScaling)
        {
            if (selectedScaling.Equals(Utils.LoadResource("CustomizeAspectRatio")))
            {
                ShowCustomSliders();
            }
            else
            {
                CollapseCustomSliders();
            }

            if (ScalingSelectionChangedCallBack != null)
                ScalingSelectionChangedCallBack();

        }

        /// <summary>
        /// Shrinks previewCanvas to a single grid cell so the sliders and their value labels,
        /// placed by CustomSliderLandscape or CustomSliderPortrait, get the remaining cells.
        /// </summary>
        private void ShowCustomSliders()
        {
            Grid.SetRowSpan(previewCanvas, 1);
            Grid.SetColumnSpan(previewCanvas, 1);
            hzSlider.Visibility = System.Windows.Visibility.Visible;
            hzSliderValue.Visibility = System.Windows.Visibility.Visible;
            vtSlider.Visibility = System.Windows.Visibility.Visible;
            vtSliderValue.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Reverse of ShowCustomSliders: the canvas takes back all four rows and columns and the
        /// four slider elements are collapsed.
        /// </summary>
        private void CollapseCustomSliders()
        {
            Grid.SetRowSpan(previewCanvas, 4);
            Grid.SetColumnSpan(previewCanvas, 4);
            hzSlider.Visibility = System.Windows.Visibility.Collapsed;
            hzSliderValue.Visibility = System.Windows.Visibility.Collapsed;
            vtSlider.Visibility = System.Windows.Visibility.Collapsed;
            vtSliderValue.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Forwards horizontal slider changes with no value attached;
        /// HScalingSelectionChangedCallBack must already be set.
        /// </summary>
        private void HzSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            HScalingSelectionChangedCallBack();
        }

        /// <summary>
        /// Forwards vertical slider changes with no value attached;
        /// VScalingSelectionChangedCallBack must already be set.
        /// </summary>
        private void VtSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            VScalingSelectionChangedCallBack();
        }

        /// <summary>
        /// Hides the shared restore-defaults button of DisplayMainPage while this page is loaded,
        /// and replays the cached preview so the canvas is sized once layout has produced real
        /// widths.
        /// </summary>
        private void DisplayGeneralSettingsLoaded(object sender, RoutedEventArgs e)
        {
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Collapsed;
            UpdatePreviewForScaling(lastSetPathInfo, lastOptimalMode, true, lastSetCurrentRotation, islastPreviewCollage);
        }

        /// <summary>
        /// Shows the shared restore-defaults button again once this page leaves the tree.
        /// </summary>
        private void DisplayGeneralSettingsUnloaded(object sender, RoutedEventArgs e)
        {
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// true selects ITContentList[0] and false selects ITContentList[1], mirroring
        /// HDMI_ITC_Checked.
        /// </summary>
        public void SetITContent(bool value)
        {
            AdvancedHDMIITContent.Select(value ? ITContentList[0] : ITContentList[1]);
        }

        /// <summary>
        /// Returns the position of the current PAR selection in PARList, or -1 when the text
        /// matches no entry; the loop does not stop early, so with duplicate texts the last
        /// matching index wins.
        /// </summary>
        public int GetCurrentSelectedPAR()
        {
            int index = -1;
            string option = AdvancedHDMIPAR.CurrentSelected();
            for (int i = 0; i < PARList.Count; ++i)
            {
                if (PARList[i].Equals(option))
                {
                    index = i;
                }
            }
            return index;
        }
        /// <summary>
        /// Same lookup as GetCurrentSelectedPAR over QRangeList: -1 for no match, the last index on
        /// duplicates.
        /// </summary>
        public int GetCurrentSelectedQRange()
        {
            int index = -1;
            string option = AdvancedHDMIQRange.CurrentSelected();
            for (int i = 0; i < QRangeList.Count; ++i)
            {
                if (QRangeList[i].Equals(option))
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Takes a relative rotation index 0 to 3, stores it in previewRotation and swaps in the 0,
        /// 90, 180 or 270 image; -1 and any value outside 0 to 3 leave both the field and the image
        /// unchanged.
        /// </summary>
        public void UpdatePreviewImage(int selectedRotation)
        {
            if (-1 != selectedRotation)
            {
                switch (selectedRotation)
                {
                    case 0:
                        previewRotation = 0;
                        ContentImage.Source = global::Resources.GfxImages.GetImageSource("preview_display_360x360_0");
                        break;
                    case 1:
                        previewRotation = 1;
                        ContentImage.Source = global::Resources.GfxImages.GetImageSource("preview_display_360x360_90");
                        break;
                    case 2:
                        previewRotation = 2;
                        ContentImage.Source = global::Resources.GfxImages.GetImageSource("preview_display_360x360_180");
                        break;
                    case 3:
                        previewRotation = 3;
                        ContentImage.Source = global::Resources.GfxImages.GetImageSource("preview_display_360x360_270");
                        break;
                }
            }
        }

        /// <summary>
        /// Layout used when the selected rotation is 90 or 270: hzSlider lies horizontally across
        /// row 2 under the canvas with its value label in row 3, and vtSlider stands vertically in
        /// column 2 with its label in column 3.
        /// </summary>
        private void CustomSliderLandscape()
        {
            Grid.SetRow(hzSlider, 2);
            Grid.SetColumn(hzSlider, 0);
            Grid.SetColumnSpan(hzSlider, 2);
            hzSlider.Orientation = Orientation.Horizontal;
            hzSlider.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            hzSlider.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            Grid.SetRow(hzSliderValue, 3);
            Grid.SetColumn(hzSliderValue, 0);
            Grid.SetColumnSpan(hzSliderValue, 1);
            hzSliderValue.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            hzSliderValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

            Grid.SetRow(vtSlider, 0);
            Grid.SetColumn(vtSlider, 2);
            Grid.SetColumnSpan(vtSlider, 1);
            vtSlider.Orientation = Orientation.Vertical;
            vtSlider.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            vtSlider.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            Grid.SetRow(vtSliderValue, 0);
            Grid.SetColumn(vtSliderValue, 3);
            Grid.SetColumnSpan(vtSliderValue, 1);
            vtSliderValue.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            vtSliderValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// Mirror of CustomSliderLandscape for rotation 0 or 180: the two sliders trade places, so
        /// vtSlider runs horizontally below the canvas and hzSlider vertically beside it.
        /// </summary>
        private void CustomSliderPortrait()
        {
            Grid.SetRow(vtSlider, 2);
            Grid.SetColumn(vtSlider, 0);
            Grid.SetColumnSpan(vtSlider, 2);
            vtSlider.Orientation = Orientation.Horizontal;
            vtSlider.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            vtSlider.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            Grid.SetRow(vtSliderValue, 3);
            Grid.SetColumn(vtSliderValue, 0);
            Grid.SetColumnSpan(vtSliderValue, 1);
            vtSliderValue.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            vtSliderValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

            Grid.SetRow(hzSlider, 0);
            Grid.SetColumn(hzSlider, 2);
            Grid.SetColumnSpan(hzSlider, 1);
            hzSlider.Orientation = Orientation.Vertical;
            hzSlider.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            hzSlider.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            Grid.SetRow(hzSliderValue, 0);
            Grid.SetColumn(hzSliderValue, 3);
            Grid.SetColumnSpan(hzSliderValue, 1);
            hzSliderValue.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            hzSliderValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// The image shows the selected rotation relative to the current one: both values pass
        /// through Utils.GetPreviewRotationValue, and adding 4 before the modulo keeps the
        /// difference non-negative for mapped values within 0 to 3. For example, a mapped selected
        /// value of 0 and current value of 3 give (0 - 3 + 4) % 4 = 1, the 90 image. The slider
        /// layout depends on the selected rotation alone.
        /// </summary>
        public void UpdatePreview(ushort currentRotation, ushort selectedRotation)
        {
            int rotationDiff = (Utils.GetPreviewRotationValue(selectedRotation) - Utils.GetPreviewRotationValue(currentRotation) + 4) % 4;
            UpdatePreviewImage(rotationDiff);
            if ((selectedRotation == (ushort)_IGFX_ROTATION_VALUES.IGFX_ROTATE_270) || (selectedRotation == (ushort)_IGFX_ROTATION_VALUES.IGFX_ROTATE_90))
            {
                CustomSliderLandscape();
            }
            if ((selectedRotation == (ushort)_IGFX_ROTATION_VALUES.IGFX_ROTATE_0) || (selectedRotation == (ushort)_IGFX_ROTATION_VALUES.IGFX_ROTATE_180))
            {
                CustomSliderPortrait();
            }
        }

        /// <summary>
        /// Replays the last preview with updateDisplaySize forced true so the canvas is refitted to
        /// the new available size.
        /// </summary>
        private void PreviewCanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePreviewForScaling(lastSetPathInfo, lastOptimalMode, true, lastSetCurrentRotation, islastPreviewCollage);
        }

        /// <summary>
        /// Fits previewCanvas to the panel's aspect ratio inside previewViewboxGrid, then sizes the
        /// content boxes for the current scaling mode and centres them. Nothing is measured while
        /// previewCanvas has no actual width yet, but the arguments are still cached at the end so
        /// a later Loaded or SizeChanged replay can finish the work. The cached lastSetPathInfo and
        /// lastOptimalMode are compared before they are overwritten, so the caching has to stay
        /// last.
        /// </summary>
        public void UpdatePreviewForScaling(CUI_PATH_INFO pathInfo, _CUI_VIDEO_MODE optimalMode, bool updateDisplaySize, int currentRotation, bool isCollage)
        {
            ushort u16OptimalHorRes, u16OptimalVerRes;
            ushort u16CurrentHzRes, u16CurrentVtRes;

            //PreviewCollage is enabled
            if (isCollage)
            {
                // Collage ignores the real modes and uses the fixed constants for both current and
                // optimal size, oriented by whether the source is wider than tall; equal width and
                // height take the portrait branch.
                if (pathInfo.modeInfo.wSourceX > pathInfo.modeInfo.wSourceY)
                {
                    u16CurrentHzRes = previewCollageHzRes;
                    u16CurrentVtRes = previewCollageVtRes;
                    u16OptimalHorRes = previewCollageHzRes;
                    u16OptimalVerRes = previewCollageVtRes;
                }
                else
                {
                    u16CurrentHzRes = previewCollageVtRes;
                    u16CurrentVtRes = previewCollageHzRes;
                    u16OptimalHorRes = previewCollageVtRes;
                    u16OptimalVerRes = previewCollageHzRes;
                }
            }
            else
            {
                // Without collage, the panel size comes from the optimal mode and the desktop size
                // from the path's source mode.
                u16OptimalHorRes = optimalMode.vmHzRes;
                u16OptimalVerRes = optimalMode.vmVtRes;
                u16CurrentHzRes = pathInfo.modeInfo.wSourceX;
                u16CurrentVtRes = pathInfo.modeInfo.wSourceY;
            }

            // These stay zero when currentRotation matches none of the four rotation values or the
            // mode sizes are zero, and the sizing steps below then skip, which also keeps them
            // from dividing by zero.
            ushort u16DisplayModeHorRes = 0;
            ushort u16DisplayModeVerRes = 0;
            ushort u16ImageCurrentMode_x = 0;
            ushort u16ImageCurrentMode_y = 0;

            // ActualWidth is 0 before the first layout pass; the whole fitting step waits for it.
            if (previewCanvas.ActualWidth > 0)
            {
                double preViewWindowWidth, preViewWindowHeight;
                // Maintain-aspect mode fits into the first row and column of previewViewboxGrid
                // while other modes use the whole grid; moving between these two cases relative to
                // the cached mode forces a refit even if the caller passed false.
                if (pathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation == (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT)
                {
                    preViewWindowWidth = previewViewboxGrid.ColumnDefinitions[0].ActualWidth;
                    preViewWindowHeight = previewViewboxGrid.RowDefinitions[0].ActualHeight;
                    if (lastSetPathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation != (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT)
                    {
                        updateDisplaySize = true;
                    }
                }
                else
                {
                    preViewWindowWidth = previewViewboxGrid.ActualWidth;
                    preViewWindowHeight = previewViewboxGrid.ActualHeight;
                    if (lastSetPathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation == (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT)
                    {
                        updateDisplaySize = true;
                    }
                }

                // For 90 and 270 the resolutions are used as given; for 0 and 180 width and height
                // are swapped, for both the panel and the desktop image.
                if ((currentRotation == (int)_IGFX_ROTATION_VALUES.IGFX_ROTATE_270) || (currentRotation == (int)_IGFX_ROTATION_VALUES.IGFX_ROTATE_90))
                {
                    u16DisplayModeHorRes = u16OptimalHorRes;
                    u16DisplayModeVerRes = u16OptimalVerRes;
                    u16ImageCurrentMode_x = u16CurrentHzRes;
                    u16ImageCurrentMode_y = u16CurrentVtRes;
                }
                if ((currentRotation == (int)_IGFX_ROTATION_VALUES.IGFX_ROTATE_0) || (currentRotation == (int)_IGFX_ROTATION_VALUES.IGFX_ROTATE_180))
                {
                    u16DisplayModeHorRes = u16OptimalVerRes;
                    u16DisplayModeVerRes = u16OptimalHorRes;
                    u16ImageCurrentMode_x = u16CurrentVtRes;
                    u16ImageCurrentMode_y = u16CurrentHzRes;
                }
                // The canvas is refitted only when asked, when the area type changed, or when the
                // optimal resolution differs from the cached one. It fits by width first and falls
                // back to height: in a 400 by 300 area with a 1080 by 1920 panel, scale 400/1080
                // gives a height of about 711, too tall, so the height becomes 300 and the width
                // 300/1920 x 1080 = 168.75.
                if (updateDisplaySize || lastOptimalMode.vmHzRes != optimalMode.vmHzRes || lastOptimalMode.vmVtRes != optimalMode.vmVtRes)
                {
                    if (u16DisplayModeHorRes != 0 && u16DisplayModeVerRes != 0)
                    {
                        previewCanvas.Width = preViewWindowWidth;
                        double scale = preViewWindowWidth / u16DisplayModeHorRes;
                        double newHeight = scale * u16DisplayModeVerRes;
                        if (newHeight < preViewWindowHeight)
                        {
                            previewCanvas.Height = newHeight;
                        }
                        else
                        {
                            previewCanvas.Height = preViewWindowHeight;
                            double newScale = (previewCanvas.Height / u16DisplayModeVerRes);
                            double newWidth = newScale * u16DisplayModeHorRes;
                            previewCanvas.Width = newWidth;
                        }
                    }
                }
                if (u16DisplayModeHorRes != 0 && u16DisplayModeVerRes != 0)
                {
                    // Preview units per panel pixel on each axis; with the example above both are
                    // 0.15625.
                    double scaleHz = (previewCanvas.Width / u16DisplayModeHorRes);
                    double scaleVt = (previewCanvas.Height / u16DisplayModeVerRes);

                    switch (pathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
                    {
                        // Customized aspect: the desktop is drawn at its own resolution on the
                        // panel's scale, minus the bezel, and reduced to the canvas size minus the
                        // bezel if it overshoots.
                        case (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT_CUSTOMIZED:
                            ContentViewBoxWidth = (u16ImageCurrentMode_x * scaleHz) - Bezel;
                            ContentViewBoxHeight = (u16ImageCurrentMode_y * scaleVt) - Bezel;

                            if (ContentViewBoxHeight > previewCanvas.Height)
                            {
                                ContentViewBoxHeight = previewCanvas.Height - Bezel;
                            }

                            if (ContentViewBoxWidth > previewCanvas.Width)
                            {
                                ContentViewBoxWidth = previewCanvas.Width - Bezel;
                            }
                            break;
                        // Centered and stretched both fill the canvas inside the bezel.
                        case (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT_CENTERED:
                        case (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_STRETCHED:
                            ContentViewBoxWidth = previewCanvas.Width - Bezel;
                            ContentViewBoxHeight = previewCanvas.Height - Bezel;
                            break;
                        // Maintain aspect follows the sliders: each dimension ranges from 88 to
                        // 100 percent of the space inside the bezel. With 400 available the range
                        // is 48, so slider values 0, 50 and 100 give 352, 376 and 400.
                        case (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_ASPECT:
                            double offsetHzPercent = 0, offsetVtPercent = 0;
                            // Which slider drives which axis depends on the path rotation: 90 and
                            // 270 use them directly, 0 and 180 swap them.
                            if ((short)_IGFX_ROTATION_VALUES.IGFX_ROTATE_90 == pathInfo.modeInfo.wRotation ||
                               (short)_IGFX_ROTATION_VALUES.IGFX_ROTATE_270 == pathInfo.modeInfo.wRotation)
                            {
                                offsetHzPercent = hzSlider.Value;
                                offsetVtPercent = vtSlider.Value;
                            }
                            if ((short)_IGFX_ROTATION_VALUES.IGFX_ROTATE_0 == pathInfo.modeInfo.wRotation ||
                                (short)_IGFX_ROTATION_VALUES.IGFX_ROTATE_180 == pathInfo.modeInfo.wRotation)
                            {
                                offsetHzPercent = vtSlider.Value;
                                offsetVtPercent = hzSlider.Value;
                            }

                            if (previewRotation == 0 || previewRotation == 2)
                            {
                                double availableWidth = previewCanvas.Width - Bezel;
                                double widthRange = 0.12 * availableWidth;
                                ContentViewBoxWidth = availableWidth - widthRange + offsetHzPercent * widthRange / 100;
                                double availableHeight = previewCanvas.Height - Bezel;
                                double heightRange = 0.12 * availableHeight;
                                ContentViewBoxHeight = availableHeight - heightRange + offsetVtPercent * heightRange / 100;
                            }
                            // For a 90 or 270 relative preview image, the offsets are swapped once
                            // more between width and height.
                            if (previewRotation == 1 || previewRotation == 3)
                            {
                                double availableWidth = previewCanvas.Width - Bezel;
                                double widthRange = 0.12 * availableWidth;
                                ContentViewBoxWidth = availableWidth - widthRange + offsetVtPercent * widthRange / 100;
                                double availableHeight = previewCanvas.Height - Bezel;
                                double heightRange = 0.12 * availableHeight;
                                ContentViewBoxHeight = availableHeight - heightRange + offsetHzPercent * heightRange / 100;
                            }
                            break;
                        // Maintain ratio: when one dimension matches the panel and the other fits
                        // within it, the desktop is drawn at its own size; otherwise the preview
                        // searches for the letterboxed size.
                        case (ushort)_CUI_SCALING_MODES.CUI_GFX_SCALING_MODE_MAINTAIN_RATIO:
                            if (u16DisplayModeHorRes == u16ImageCurrentMode_x && u16DisplayModeVerRes >= u16ImageCurrentMode_y ||
                               u16DisplayModeVerRes == u16ImageCurrentMode_y && u16DisplayModeHorRes >= u16ImageCurrentMode_x)
                            {
                                ContentViewBoxWidth = (u16ImageCurrentMode_x * scaleHz) - Bezel;
                                ContentViewBoxHeight = (u16ImageCurrentMode_y * scaleVt) - Bezel;
                            }
                            else
                            {
                                // When the two ratios agree within 0.01 the content fills the
                                // canvas; a wider desktop searches for a shorter height with
                                // FindVerticalBlank, a narrower one searches for a narrower width
                                // with FindHorizontalBlank, and a failed search also falls back to
                                // filling the canvas.
                                if (previewRotation == 0 || previewRotation == 2)
                                {
                                    bool ret = false;

                                    if (Math.Abs((double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y - (double)u16DisplayModeHorRes / (double)u16DisplayModeVerRes) < 0.01)
                                    {
                                        ret = false;
                                    }
                                    else
                                    {
                                        if ((double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y > (double)u16DisplayModeHorRes / (double)u16DisplayModeVerRes) // Vertical black border.
                                        {
                                            ret = FindVerticalBlank(scaleHz, scaleVt, u16ImageCurrentMode_x, u16DisplayModeVerRes, u16DisplayModeHorRes, (double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y);
                                        }
                                        else
                                        {
                                            ret = FindHorizontalBlank(scaleVt, u16ImageCurrentMode_y, scaleHz, u16DisplayModeVerRes, u16DisplayModeHorRes, (double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y);
                                        }
                                    }

                                    if (ret == false)
                                    {
                                        ContentViewBoxWidth = previewCanvas.Width - Bezel;
                                        ContentViewBoxHeight = previewCanvas.Height - Bezel;
                                    }
                                }
                                // Same steps as the branch above, for the 90 and 270 relative
                                // preview images.
                                if (previewRotation == 1 || previewRotation == 3)
                                {
                                    bool ret = false;

                                    if (Math.Abs((double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y - (double)u16DisplayModeHorRes / (double)u16DisplayModeVerRes) < 0.01)
                                    {
                                        ret = false;
                                    }
                                    else
                                    {
                                        if ((double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y > (double)u16DisplayModeHorRes / (double)u16DisplayModeVerRes) // Vertical black border.
                                        {
                                            ret = FindVerticalBlank(scaleHz, scaleVt, u16ImageCurrentMode_x, u16DisplayModeVerRes, u16DisplayModeHorRes, (double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y);
                                        }
                                        else
                                        {
                                            ret = FindHorizontalBlank(scaleVt, u16ImageCurrentMode_y, scaleHz, u16DisplayModeVerRes, u16DisplayModeHorRes, (double)u16ImageCurrentMode_x / (double)u16ImageCurrentMode_y);
                                        }
                                    }

                                    if (ret == false)
                                    {
                                        ContentViewBoxWidth = previewCanvas.Width - Bezel;
                                        ContentViewBoxHeight = previewCanvas.Height - Bezel;
                                    }

                                }
                            }
                            break;
                    }
                }

                // Runs on every measured pass, even when no scaling case matched, recentring
                // whatever size the content boxes now hold.
                CenterAlignImageInCanvas();
            }

            // Cached last, after the comparisons above have used the previous values.
            lastSetPathInfo = CopyPathInfoFrom(pathInfo);
            lastOptimalMode.vmHzRes = optimalMode.vmHzRes;
            lastOptimalMode.vmVtRes = optimalMode.vmVtRes;
            lastSetCurrentRotation = currentRotation;
            islastPreviewCollage = isCollage;
        }

        /// <summary>
        /// Copies only source size, rotation, compensation mode and its custom X and Y; other path
        /// fields stay at their defaults in the cached copy.
        /// </summary>
        private CUI_PATH_INFO CopyPathInfoFrom(CUI_PATH_INFO pathInfo)
        {
            CUI_PATH_INFO newPathInfo = new CUI_PATH_INFO();
            newPathInfo.modeInfo.wSourceX = pathInfo.modeInfo.wSourceX;
            newPathInfo.modeInfo.wRotation = pathInfo.modeInfo.wRotation;
            newPathInfo.modeInfo.wSourceY = pathInfo.modeInfo.wSourceY;
            newPathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation = pathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCompensation;
            newPathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCustomX = pathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCustomX;
            newPathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCustomY = pathInfo.modeInfo.systemCompensation.stCurrentCompensation.wCustomY;
            return newPathInfo;
        }

        /// <summary>
        /// Letterbox search for a desktop narrower than the panel: counts i down from the panel
        /// width and stops at the first width whose ratio to the panel height is within 0.01 of the
        /// desktop ratio, then sizes the content to that width and full height. For a 1920 by 1080
        /// panel and ratio 4/3, the first hit is i = 1450 (1450/1080 = 1.3426), not 1440. Returns
        /// false and leaves the sizes alone if no width qualifies.
        /// </summary>
        private bool FindHorizontalBlank(double vtScale, ushort u16CurrentVtRes, double hzScale, ushort u16OptimalVerticalRes, ushort u16OptimalHorizontalRes, double aspectRatio)
        {
            int i;
            bool found = false;
            for (i = u16OptimalHorizontalRes; i > 0; i--)
            {
                if ((Math.Abs((double)i / u16OptimalVerticalRes - aspectRatio) < 0.01))
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                ContentViewBoxWidth = (i * hzScale) - Bezel;
                ContentViewBoxHeight = (u16OptimalVerticalRes * vtScale) - Bezel;
            }
            return found;
        }

        /// <summary>
        /// Counterpart for a desktop wider than the panel: counts i down from the panel height and
        /// keeps full width. With a 1280 by 1024 panel and ratio 16/9, 1280/i first falls within
        /// 0.01 at i = 724 (1.7680). Returns false and changes nothing when no height qualifies.
        /// </summary>
        private bool FindVerticalBlank(double hzScale, double vtScale, ushort u16CurrentHzRes, ushort u16OptimalVerticalRes, ushort u16OptimalHorizontalRes, double aspectRatio)
        {
            bool found = false;
            int i;
            for (i = u16OptimalVerticalRes; i > 0; i--)
            {
                if ((Math.Abs((double)u16OptimalHorizontalRes / i - aspectRatio) < 0.01))
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                ContentViewBoxWidth = (u16OptimalHorizontalRes * hzScale) - Bezel;
                ContentViewBoxHeight = (i * vtScale) - Bezel;
            }
            return found;
        }

        /// <summary>
        /// Splits the spare space evenly on both sides; a 168.75 wide canvas holding 164.75 of
        /// content puts both boxes 2 from the left. Both boxes get the same offsets so the image
        /// stays over the display frame.
        /// </summary>
        private void CenterAlignImageInCanvas()
        {
            double extraContentWidth = previewCanvas.Width - ContentViewBoxWidth;
            double extraContentHeight = previewCanvas.Height - ContentViewBoxHeight;

            Canvas.SetLeft(ContentViewBoxDisplay, extraContentWidth / 2);
            Canvas.SetTop(ContentViewBoxDisplay, extraContentHeight / 2);

            Canvas.SetLeft(ContentViewBoxImage, extraContentWidth / 2);
            Canvas.SetTop(ContentViewBoxImage, extraContentHeight / 2);
        }

        /// <summary>
        /// Writes both content boxes together and ignores values of zero or below, so a computed
        /// size that goes non-positive leaves the previous size in place; reads come from
        /// ContentViewBoxDisplay.
        /// </summary>
        private double ContentViewBoxWidth
        {
            get { return ContentViewBoxDisplay.Width; }
            set
            {
                if (value > 0)
                {
                    ContentViewBoxDisplay.Width = value;
                    ContentViewBoxImage.Width = value;
                }
            }
        }

        /// <summary>
        /// Same rule as ContentViewBoxWidth, applied to height.
        /// </summary>
        private double ContentViewBoxHeight
        {
            get { return ContentViewBoxDisplay.Height; }
            set
            {
                if (value > 0)
                {
                    ContentViewBoxDisplay.Height = value;
                    ContentViewBoxImage.Height = value;
                }
            }
        }
        #endregion

        #region UI Helpers
        /// <summary>
        /// Keeps gridGeneralSettings the size of the control, then recomputes the scaling menu
        /// height, which depends on that grid height.
        /// </summary>
        private void DisplayGeneralSettingsSizeChanged(object sender, SizeChangedEventArgs e)
        {
            gridGeneralSettings.Height = e.NewSize.Height;
            gridGeneralSettings.Width = e.NewSize.Width;
            UpdateScalingControlHeight();
        }

        /// <summary>
        /// Height is counted in units of one twentieth of the grid height: half a unit, one more in
        /// landscape, plus one per scaling item, or 5 when Items is null. Landscape with 3 items in
        /// a 600 high grid gives 4.5 x 30 = 135.
        /// </summary>
        public void UpdateScalingControlHeight()
        {
            int resGap = MainWindow.IsLandscape ? 1 : 0;
            double offset = resGap + 0.5;
            if (scalingControl.Items != null)
                offset += scalingControl.Items.Count;
            else offset += 5; // default to 5
            scalingControl.Height = (offset * (gridGeneralSettings.Height / 20));
        }
 
        /// <summary>
        /// Checking and unchecking both fire the same callback with no value, so the receiver has
        /// to read the checkbox state itself.
        /// </summary>
        private void OverrideScalingCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if(OverrideScalingSelectionChangedCallBack != null)
                OverrideScalingSelectionChangedCallBack();
        }

        private void OverrideScalingCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (OverrideScalingSelectionChangedCallBack != null)
                OverrideScalingSelectionChangedCallBack();
        }
        #endregion
    }
}
