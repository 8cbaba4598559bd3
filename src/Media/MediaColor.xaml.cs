/*
 * Drives a video color settings page. The page edits the fields of one shared VideoColor's
 * Current, and after each change it calls color.Set() and updates the main page's
 * Apply/Cancel/Save and Restore buttons. The constructor creates the VideoColor. The Loaded
 * handler builds three sections from Current: the Basic (procamp) section, the advanced (total
 * colour correction) section and the input range selectors. Slider and list callbacks write single
 * fields back into Current. Public entry points (OnRestore, OnCancel, UpdateColorEnhancementPage)
 * replace Current as a whole and then re-sync the controls through the Update* methods. A muted,
 * looping MediaElement previews a sample video that is chosen from a sample list shared with
 * MediaMainPage.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GfxUI.CustomControls;
using GfxUI.DataHandler;
using igfxDHNLib;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.ViewModels;
using Resources;

namespace GfxUI.Media
{
	public partial class MediaColor : UserControl
	{
        /// <summary>
        /// Gate for the brightness, contrast, hue and saturation callbacks. While false, those
        /// callbacks still store the value and call color.Set(), but they skip the
        /// Apply/Cancel/Save and Restore updates. InitSliderControls clears it while it builds the
        /// four slider view models and sets it again at the end. The constructor sets it once the
        /// XAML tree exists.
        /// </summary>
        private bool isInitilized;
        /// <summary>
        /// The single VideoColor shared by every method here. Current holds the values the controls
        /// edit, and Set() is called after every change to it. Backup is the snapshot that OnCancel
        /// returns to and that both comparison methods check. The default fields in Current feed
        /// OnRestore and the Restore button. Only ReloadColorValues replaces the instance.
        /// </summary>
        private VideoColor color;
        /// <summary>
        /// Basic/Advanced label pair. It is built once in the Loaded handler, and only when both
        /// resource texts are non-empty; otherwise it stays null.
        /// </summary>
        private ObservableCollection<string> mediaFeaturesList;
        /// <summary>
        /// Two entries in a fixed order that all the selection code relies on: index 0 is the
        /// ApplicationSettings text and index 1 is the DriverSettings text. Whichever of
        /// InitProcampControls or UpdateProcampControls runs first builds it lazily.
        /// </summary>
        private ObservableCollection<string> colorOptionsList_Basic;
        /// <summary>
        /// Index 0 is the Limited text, which maps to dwInputYUVRange 1. Index 1 is the Full text,
        /// which LimitedFullSelectionChange stores as 2.
        /// </summary>
        private ObservableCollection<string> inputRangeListItems;
        /// <summary>
        /// Index 0 means application settings and index 1 means driver settings.
        /// InputRangeAppDriverSettingsChanged and both input range init/update methods depend on
        /// this order.
        /// </summary>
        private ObservableCollection<string> inputRangeWithAppSettingsItems;

        /// <summary>
        /// Builds the XAML tree and limits the profile combo box to vertical touch panning. It then
        /// creates the VideoColor. Control setup waits for the Loaded event, and InitializeControls
        /// reads color, so color must exist before the page is first shown.
        /// </summary>
        public MediaColor()
        {
            InitializeComponent();
            comboBoxProfile.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            isInitilized = true;
            ReloadColorValues();
        }

        /// <summary>
        /// Runs each time the page enters the visual tree. InitializeControls fills the selectors
        /// and sliders from color.Current first, then the layout is chosen, and the preview is set
        /// up last.
        /// </summary>
        private void MediaColorPageLoaded(object sender, RoutedEventArgs e)
        {
            imgVideo.Source = GfxImages.GetImageSource("Video_icon");

            if (!Utils.LoadResource("Basic").Equals("") && !Utils.LoadResource("Advanced").Equals(""))
            {
                // Null check means later loads keep the list built on the first load.
                if (mediaFeaturesList == null)
                {
                    mediaFeaturesList = new ObservableCollection<string> { Utils.LoadResource("Basic"), Utils.LoadResource("Advanced") };
                }
            }

            scrollViewer.PanningMode = PanningMode.Both; // To Support Touch Panning 
            scrollViewer.ManipulationBoundaryFeedback += scrollViewer_ManipulationBoundaryFeedback;
            InitializeControls();

            // Layout follows MainWindow.IsLandscape only at load time. LandscapeUI and PortraitUI
            // are public so that an outside caller can switch the layout afterwards.
            if (true == MainWindow.IsLandscape)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }

            // Preview setup runs last and catches its own exceptions, so a failure there leaves
            // the settings controls already built and usable.
            LoadLivePreviewSamples();
        }

        void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            //to suppress screen overscroll bounce effect
            e.Handled = true;
        }

        /// <summary>
        /// Keeps contentGrid exactly the size of the page, so the star rows and columns set by
        /// LandscapeUI and PortraitUI divide the whole area.
        /// </summary>
        private void MediaColorPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            contentGrid.Height = e.NewSize.Height;
            contentGrid.Width = e.NewSize.Width;
        }

        /// <summary>
        /// Three-column layout with the image visible. Star sizes share space by ratio. Rows 4.5, 3
        /// and 2.5 add up to 10, so on a 600-pixel grid row 0 gets 270, row 1 gets 180 and row 2
        /// gets 150. Column 1 keeps whatever width the markup gives it, and columns 0 and 2 split
        /// the rest 1 : 1.3.
        /// </summary>
        public void LandscapeUI()
        {
            gridImage.Visibility = Visibility.Visible;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);

            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);

            // spColumn0Controls goes to row 1 of column 0, below the image row. PortraitUI moves
            // it to row 0 of column 1. Each layout method therefore sets all four placements, so
            // switching back and forth leaves nothing stale.
            Grid.SetColumn(spColumn0Controls, 0);
            Grid.SetRow(spColumn0Controls, 1);
            Grid.SetColumn(spColumn1, 1);
            Grid.SetColumn(spColumn2, 2);
        }

        /// <summary>
        /// Hides the image and gives column 2 a width of zero, which collapses that column. This is
        /// why spColumn2 is moved into column 1 here. Rows 0.4, 1.6 and 1.0 add up to 3, so on a
        /// 900-pixel grid the rows get 120, 480 and 300. Visibility.Hidden keeps the image's layout
        /// slot, unlike Collapsed.
        /// </summary>
        public void PortraitUI()
        {
            gridImage.Visibility = Visibility.Hidden;

            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.7, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0);

            contentGrid.RowDefinitions[0].Height = new GridLength(0.4, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.6, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(1.0, GridUnitType.Star);

            Grid.SetColumn(spColumn0Controls, 1);
            Grid.SetRow(spColumn0Controls, 0);
            Grid.SetColumn(spColumn1, 0);
            Grid.SetColumn(spColumn2, 1);
        }

        /// <summary>
        /// Replaces the shared VideoColor with a new instance. No control is touched here, so
        /// callers need an Update* pass or a fresh Loaded to show the new values.
        /// </summary>
        public void ReloadColorValues()
        {
            color = new VideoColor();
        }

        /// <summary>
        /// True only when bEnableAlways equals the enable flag. Any other value, including the
        /// disable flag, counts as off.
        /// </summary>
        private bool IsProcampEnabled()
        {
            if (color.Current.bEnableAlways != (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE)
                return false;

            return true;
        }

        /// <summary>
        /// Refreshes an already built Basic section from color.Current after Current has been
        /// replaced (restore, cancel, external update). The slider writes below cast DataContext to
        /// GfxSliderControlViewModel, so they rely on InitSliderControls having assigned those view
        /// models. If the selector has no items yet, the method falls back to full initialization.
        /// </summary>
        private void UpdateProcampControls()
        {
            // Same early exit as InitProcampControls. Without the section title, or with neither
            // choice text available, both the Basic panel and the input range panel are hidden.
            if (Utils.LoadResource("MediaStandardColorCorrection").Equals("") || (Utils.LoadResource("DriverSettings").Equals("") && Utils.LoadResource("ApplicationSettings").Equals("")))
            {
                spProcAmp.Visibility = Visibility.Hidden;
                spInputRange.Visibility = Visibility.Hidden;
                return;
            }

            // Writing Value into each view model moves the slider to the stored number. The
            // sliders exist only when the DriverSettings text does; otherwise they are hidden.
            if (!Utils.LoadResource("DriverSettings").Equals(""))
            {
                (sliderBrightness.DataContext as GfxSliderControlViewModel).Value = color.Current.Brightness.fValue;

                (sliderContrast.DataContext as GfxSliderControlViewModel).Value = color.Current.Contrast.fValue;

                (sliderHue.DataContext as GfxSliderControlViewModel).Value = color.Current.Hue.fValue;

                (sliderSaturation.DataContext as GfxSliderControlViewModel).Value = color.Current.Saturation.fValue;
            }
            else
            {
                sliderBrightness.Visibility = Visibility.Hidden;
                sliderContrast.Visibility = Visibility.Hidden;
                sliderHue.Visibility = Visibility.Hidden;
                sliderSaturation.Visibility = Visibility.Hidden;
            }

            // Built here if the refresh path runs before InitProcampControls ever did.
            if (colorOptionsList_Basic == null)
            {
                colorOptionsList_Basic = new ObservableCollection<string>() { Utils.LoadResource("ApplicationSettings"), Utils.LoadResource("DriverSettings") };
            }

            // InitProcampControls already chooses the initial entry from the same flags; the
            // selection logic below then repeats that choice.
            if (vlProcAmp.Items == null)
                InitProcampControls();

            // Choice rule shared with InitProcampControls. It picks application settings when
            // procamp is off or the DriverSettings text is missing, provided the
            // ApplicationSettings text exists; otherwise it picks driver settings when that text
            // exists. Example: flag enabled and both texts present gives index 1. Flag disabled
            // with an empty ApplicationSettings text falls through, and it also gives index 1 if
            // the DriverSettings text exists.
            if (!IsProcampEnabled() || Utils.LoadResource("DriverSettings").Equals(""))
            {
                if (!Utils.LoadResource("ApplicationSettings").Equals(""))
                {
                    vlProcAmp.Select(colorOptionsList_Basic[0]);
                    return;
                }
            }

            if (!Utils.LoadResource("DriverSettings").Equals(""))
            {
                vlProcAmp.Select(colorOptionsList_Basic[1]);
            }
        }

        /// <summary>
        /// Creates one view model per procamp slider from the min, max, current value and step in
        /// color.Current, and wires each to its change handler. A slider whose label resource is
        /// empty is hidden and gets no view model, which UpdateProcampControls then depends on.
        /// </summary>
        private void InitSliderControls()
        {
            // Cleared so that any callback raised while the view models are being created does not
            // mark the page as changed.
            isInitilized = false;

            if (!Utils.LoadResource("Brightness").Equals(""))
            {
                sliderBrightness.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Brightness"),
                                                                            color.Current.Brightness.fMin,
                                                                            color.Current.Brightness.fMax, color.Current.Brightness.fValue,
                                                                            new GfxUtils.ValueChangedDelegate(BrightnessChanged), color.Current.Brightness.fStep);
            }
            else
            {
                sliderBrightness.Visibility = Visibility.Hidden;

            }

            if (!Utils.LoadResource("Contrast").Equals(""))
            {
                sliderContrast.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Contrast"),
                                                                           color.Current.Contrast.fMin,
                                                                           color.Current.Contrast.fMax, color.Current.Contrast.fValue,
                                                                           new GfxUtils.ValueChangedDelegate(ContrastChanged), color.Current.Contrast.fStep);
            }
            else
            {
                sliderContrast.Visibility = Visibility.Hidden;

            }

            if (!Utils.LoadResource("Hue").Equals(""))
            {
                sliderHue.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Hue"),
                                                                      color.Current.Hue.fMin,
                                                                      color.Current.Hue.fMax, color.Current.Hue.fValue,
                                                                      new GfxUtils.ValueChangedDelegate(HueChanged), color.Current.Hue.fStep);
            }
            else
            {
                sliderHue.Visibility = Visibility.Hidden;

            }

            if (!Utils.LoadResource("Saturation").Equals(""))
            {
                sliderSaturation.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Saturation"),
                                                                             color.Current.Saturation.fMin,
                                                                             color.Current.Saturation.fMax, color.Current.Saturation.fValue,
                                                                             new GfxUtils.ValueChangedDelegate(SaturationChanged), color.Current.Saturation.fStep);
            }
            else
            {
                sliderSaturation.Visibility = Visibility.Hidden;
            }

            // Re-armed only after all four sliders are built. From here on, slider moves count as
            // user changes.
            isInitilized = true;
        }

        /// <summary>
        /// Builds the Basic color section in order: the profile caption, then the sliders (only
        /// when the DriverSettings text exists), then the Application/Driver selector. The
        /// selector's initial entry comes from bEnableAlways.
        /// </summary>
        private void InitProcampControls()
        {
            // Hides the Basic panel and the input range panel together when the section title is
            // missing or when neither choice text exists.
            if (Utils.LoadResource("MediaStandardColorCorrection").Equals("") || (Utils.LoadResource("DriverSettings").Equals("") && Utils.LoadResource("ApplicationSettings").Equals("")))
            {
                spProcAmp.Visibility = Visibility.Hidden;
                spInputRange.Visibility = Visibility.Hidden;
                return;
            }

            // The profile grid is shown only when the ProfileSelect text exists.
            if (!Utils.LoadResource("ProfileSelect").Equals(""))
            {
                txtProfile.Text = Utils.LoadResource("ProfileSelect");
                gridProfile.Visibility = Visibility.Visible;
            }
            else
            {
                gridProfile.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("DriverSettings").Equals(""))
            {
                // Sliders belong to the driver-settings choice, so they are built only when that
                // choice has a label.
                InitSliderControls();
            }

            // Built once and shared with UpdateProcampControls, which selects entries by these
            // same indexes.
            if (colorOptionsList_Basic == null)
            {
                colorOptionsList_Basic = new ObservableCollection<string>() { Utils.LoadResource("ApplicationSettings"), Utils.LoadResource("DriverSettings") };
            }

            // Ensures Init runs only once. The application branch sets it, so the driver branch
            // below runs only when the application choice was not used.
            bool procAmpListInitialized = false;
            if (!IsProcampEnabled() || Utils.LoadResource("DriverSettings").Equals(""))
            {
                if (!Utils.LoadResource("ApplicationSettings").Equals(""))
                {
                    // Application settings becomes the initial choice when procamp is off or no
                    // driver choice text exists.
                    vlProcAmp.Init(Utils.LoadResource("MediaStandardColorCorrection"), colorOptionsList_Basic, colorOptionsList_Basic[0], BasicPreferenceChanged);
                    procAmpListInitialized = true;
                }
            }

            // Driver settings is chosen when procamp is on, or when the application text is
            // missing. If neither text exists the earlier guard has already returned.
            if (!procAmpListInitialized && !Utils.LoadResource("DriverSettings").Equals(""))
            {
                vlProcAmp.Init(Utils.LoadResource("MediaStandardColorCorrection"), colorOptionsList_Basic, colorOptionsList_Basic[1], BasicPreferenceChanged);

            }


            // Called after Init so that the list sizes itself to the column it ended up in.
            vlProcAmp.ResizeToColumnWidth();

            // The tooltip is the two tooltip resources joined without a separator.
            string ttStr = Utils.LoadResource("TT_Video_ColorEnhance_1") + Utils.LoadResource("TT_Video_ColorEnhance_2");
            ToolTipManager.SetToolTip(vlProcAmp, ttStr);
        }

        /// <summary>
        /// Sliders are shown only when enabling and the DriverSettings text exists. Hidden keeps
        /// the grid's space in the layout, so the page does not reflow.
        /// </summary>
        private void EnableProcampControls(bool bEnable)
        {
            if (bEnable && !Utils.LoadResource("DriverSettings").Equals(""))
            {
                gridProcAmpSliders.Visibility = Visibility.Visible;
            }
            else
            {
                gridProcAmpSliders.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// True only when bTotalColorCorrection equals the enable flag.
        /// </summary>
        private bool IsTCCEnabled()
        {
            return color.Current.bTotalColorCorrection == (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE;
        }

        /// <summary>
        /// Refresh counterpart of InitTccControls. It writes the six colour values into the slider
        /// view models, which assumes InitTccControls gave each slider one. It then selects Enable
        /// or Disable from bTotalColorCorrection. Slider grid visibility is not set here.
        /// </summary>
        private void UpdateTccControls()
        {
            // Same guard as InitTccControls: the whole advanced section needs its title and both
            // Enable and Disable texts.
            if (Utils.LoadResource("MediaColorTCC").Equals("") || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                gridColorAdvanced.Visibility = Visibility.Hidden;
                return;
            }

            (sliderRed.DataContext as GfxSliderControlViewModel).Value = color.Current.Red.fValue;
            (sliderGreen.DataContext as GfxSliderControlViewModel).Value = color.Current.Green.fValue;
            (sliderBlue.DataContext as GfxSliderControlViewModel).Value = color.Current.Blue.fValue;
            (sliderCyan.DataContext as GfxSliderControlViewModel).Value = color.Current.Cyan.fValue;
            (sliderMagenta.DataContext as GfxSliderControlViewModel).Value = color.Current.Magenta.fValue;
            (sliderYellow.DataContext as GfxSliderControlViewModel).Value = color.Current.Yellow.fValue;

            // Index 0 is Enable and index 1 is Disable, the same order used when InitTccControls
            // built the list.
            ObservableCollection<string> preferenceList = new ObservableCollection<string>() { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };

            // Builds the list first when the page was never fully initialised.
            if (hListTCC.Items == null)
            {
                InitTccControls();
            }

            if (!IsTCCEnabled())
            {
                hListTCC.Select(preferenceList[1]);
            }
            else
            {
                hListTCC.Select(preferenceList[0]);
            }
        }

        /// <summary>
        /// Builds the advanced section in order: six colour sliders from color.Current, the
        /// Enable/Disable list with its initial choice and tooltip, and finally the slider grid
        /// visibility. A colour whose label resource is empty is hidden and gets no view model.
        /// </summary>
        private void InitTccControls()
        {
            if (Utils.LoadResource("MediaColorTCC").Equals("") || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                gridColorAdvanced.Visibility = Visibility.Hidden;
                return;
            }

            if (!Utils.LoadResource("Red").Equals(""))
            {
                sliderRed.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Red"),
                                                                      color.Current.Red.fMin,
                                                                      color.Current.Red.fMax, color.Current.Red.fValue,
                                                                      new GfxUtils.ValueChangedDelegate(RedChanged), color.Current.Red.fStep);
            }
            else
            {
                sliderRed.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("Green").Equals(""))
            {
                sliderGreen.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Green"),
                                                                        color.Current.Green.fMin,
                                                                        color.Current.Green.fMax, color.Current.Green.fValue,
                                                                        new GfxUtils.ValueChangedDelegate(GreenChanged), color.Current.Green.fStep);
            }
            else
            {
                sliderGreen.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("Blue").Equals(""))
            {
                sliderBlue.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Blue"),
                                                                       color.Current.Blue.fMin,
                                                                       color.Current.Blue.fMax, color.Current.Blue.fValue,
                                                                       new GfxUtils.ValueChangedDelegate(BlueChanged), color.Current.Blue.fStep);
            }
            else
            {
                sliderBlue.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("Cyan").Equals(""))
            {
                sliderCyan.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Cyan"),
                                                                       color.Current.Cyan.fMin,
                                                                       color.Current.Cyan.fMax, color.Current.Cyan.fValue,
                                                                       new GfxUtils.ValueChangedDelegate(CyanChanged), color.Current.Cyan.fStep);
            }
            else
            {
                sliderCyan.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("Magenta").Equals(""))
            {
                sliderMagenta.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Magenta"),
                                                                          color.Current.Magenta.fMin,
                                                                          color.Current.Magenta.fMax, color.Current.Magenta.fValue,
                                                                          new GfxUtils.ValueChangedDelegate(MagentaChanged), color.Current.Magenta.fStep);
            }
            else
            {
                sliderMagenta.Visibility = Visibility.Hidden;
            }

            if (!Utils.LoadResource("Yellow").Equals(""))
            {
                sliderYellow.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("Yellow"),
                                                                         color.Current.Yellow.fMin,
                                                                         color.Current.Yellow.fMax, color.Current.Yellow.fValue,
                                                                         new GfxUtils.ValueChangedDelegate(YellowChanged), color.Current.Yellow.fStep);
            }
            else
            {
                sliderYellow.Visibility = Visibility.Hidden;
            }

            // Initial selection is Disable unless bTotalColorCorrection equals the enable flag.
            ObservableCollection<string> preferenceList = new ObservableCollection<string>() { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };
            if (!IsTCCEnabled())
            {
                hListTCC.Init(Utils.LoadResource("MediaColorTCC"), preferenceList, 2, preferenceList[1], AdvancedPreferenceChanged);
            }
            else
            {
                hListTCC.Init(Utils.LoadResource("MediaColorTCC"), preferenceList, 2, preferenceList[0], AdvancedPreferenceChanged);
            }

            // Sized after Init so the list matches its column width.
            hListTCC.ResizeToColumnWidth();
            string ttStr = Utils.LoadResource("TT_Video_ColorEnhance_TotalColor_CheckBox") +
                            Utils.LoadResource("TT_Video_ColorEnhance_TotalColor_OffHideColorSlider");
            ToolTipManager.SetToolTip(hListTCC, ttStr);

            // The slider grid starts visible only when TCC is already on.
            EnableTCCControls(IsTCCEnabled());
        }

        /// <summary>
        /// Unsupported features are hidden without building their controls. Later refreshes must
        /// therefore check support first, as UpdateUIControls does. Input range setup and the
        /// Restore button update always run.
        /// </summary>
        private void InitializeControls()
        {
            if (!IsProcampSupported())
            {
                spProcAmp.Visibility = Visibility.Hidden;
            }
            else
            {
                InitProcampControls();
            }

            if (!IsTCCSupported())
            {
                gridTCCSliders.Visibility = Visibility.Hidden;
            }
            else
            {
                InitTccControls();
            }

            InitInputRangeControls();
            UpdateRestoreControl();
        }

        /// <summary>
        /// dwInputYUVRange 1 selects Limited. Every other value, including 0 and 2, selects Full.
        /// </summary>
        private void UpdateInputRangeDriverSettingsUIControls()
        {
            if (1 == color.Current.dwInputYUVRange)
            {

                HLLimitedChecked = true;

            }
            else
            {

                HLFullChecked = true;
            }
        }

        /// <summary>
        /// Write-only property: any assignment, true or false, selects the Full entry at index 1.
        /// </summary>
        private bool HLFullChecked
        {
            set
            {
                vlInputRangeDriverSettings.Select(inputRangeListItems[1]);
            }
        }

        /// <summary>
        /// Write-only property: any assignment selects the Limited entry at index 0.
        /// </summary>
        private bool HLLimitedChecked
        {
            set
            {
                vlInputRangeDriverSettings.Select(inputRangeListItems[0]);
            }
        }

        /// <summary>
        /// Refreshes both input range selectors from color.Current, building them first if needed.
        /// The Limited/Full selector is re-synced only when driver settings are in effect.
        /// </summary>
        private void UpdateInputRangeControls()
        {
            if (vlInputRangeAppSettings.Items == null)
                InitInputRangeControls();

            // Reads the stored number as the enum. Any value other than
            // ECI_INPUT_RANGE_DRIVER_SETTINGS selects the application entry.
            _CUI_INPUT_RANGE_OPTIONS inputRangeAppSettingsOption = (_CUI_INPUT_RANGE_OPTIONS)(int)color.Current.dwInputRangeDriverSettings;

            if ((_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_DRIVER_SETTINGS == inputRangeAppSettingsOption))
            {
                vlInputRangeAppSettings.Select(inputRangeWithAppSettingsItems[1]);
                UpdateInputRangeDriverSettingsUIControls();
            }
            else
            {
                vlInputRangeAppSettings.Select(inputRangeWithAppSettingsItems[0]);
            }
        }

        /// <summary>
        /// Pass-through to the VideoColor's IsLimitedRange.
        /// </summary>
        private bool IsLimitedRangeOption()
        {
            return color.IsLimitedRange;
        }

        /// <summary>
        /// Pass-through to the VideoColor's IsFullRange.
        /// </summary>
        private bool IsFullRangeOption()
        {
            return color.IsFullRange;
        }

        /// <summary>
        /// Builds both input range selectors. The inner Limited/Full list has an empty caption and
        /// starts at Limited when dwInputYUVRange is 1, otherwise at Full. The outer
        /// Application/Driver list starts at driver settings when dwInputRangeDriverSettings is 1,
        /// otherwise at application settings. The label lists are created once, so repeated calls
        /// reuse the same collections.
        /// </summary>
        private void InitInputRangeControls()
        {
            if (inputRangeListItems == null)
            {
                inputRangeListItems = new ObservableCollection<string> { Utils.LoadResource("Limited"), Utils.LoadResource("Full") };
            }

            if (inputRangeWithAppSettingsItems == null)
            {
                inputRangeWithAppSettingsItems = new ObservableCollection<string> { Utils.LoadResource("ApplicationSettings"), Utils.LoadResource("DriverSettings") };
            }

            if (1 == color.Current.dwInputYUVRange)
            {
                // Empty caption: the outer selector's VideoInputRange text serves as the heading
                // for both.
                vlInputRangeDriverSettings.Init("", inputRangeListItems, inputRangeListItems[0], LimitedFullSelectionChange);
            }
            else
            {
                vlInputRangeDriverSettings.Init("", inputRangeListItems, inputRangeListItems[1], LimitedFullSelectionChange);
            }

            vlInputRangeDriverSettings.ResizeToColumnWidth();

            string strInputRangeText = Utils.LoadResource("VideoInputRange");

            // When driver settings apply, the inner selector is re-synced to the stored
            // Limited/Full value as well.
            if (1 == color.Current.dwInputRangeDriverSettings)
            {
                vlInputRangeAppSettings.Init(strInputRangeText, inputRangeWithAppSettingsItems, inputRangeWithAppSettingsItems[1], InputRangeAppDriverSettingsChanged);
                UpdateInputRangeDriverSettingsUIControls();
            }
            else
            {
                vlInputRangeAppSettings.Init(strInputRangeText, inputRangeWithAppSettingsItems, inputRangeWithAppSettingsItems[0], InputRangeAppDriverSettingsChanged);
            }

            vlInputRangeAppSettings.ResizeToColumnWidth();

            string ttStr = Utils.LoadResource("TT_VideoInputRange_1") + Utils.LoadResource("TT_VideoInputRange_2")
                            + Utils.LoadResource("TT_VideoInputRange_3") + Utils.LoadResource("TT_VideoInputRange_4");
            // The tooltip is four resources joined without separators.
            ToolTipManager.SetToolTip(vlInputRangeAppSettings, ttStr);
        }

        /// <summary>
        /// Handle change in selection of App Setting/ Driver Setting for Input Range
        /// </summary>
        /// <param name="selectedItem">
        /// "App Settings" or "Driver Settings"
        /// </param>
        private void InputRangeAppDriverSettingsChanged(string selectedItem)
        {
            // bRetVal becomes true only when the stored option actually changes. Re-selecting the
            // current choice still updates the inner selector's visibility and the Restore button,
            // but skips Set and Apply/Cancel. Text matching neither entry changes nothing except
            // the Restore update at the end.
            bool bRetVal = false;
            // Check whether Selected Value is App Settings or Driver Settings
            if (selectedItem.Equals(inputRangeWithAppSettingsItems[0]))
            {
                // Load setting from App
                if (color.Current.dwInputRangeDriverSettings != (uint)_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_GFXUI_SETTINGS)
                {
                    color.Current.dwInputRangeDriverSettings = (uint)_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_GFXUI_SETTINGS;
                    bRetVal = true;
                }

                // In application mode the Limited/Full choice is not offered, so its selector is
                // hidden.
                vlInputRangeDriverSettings.Visibility = Visibility.Hidden;
            }
            else if (selectedItem.Equals(inputRangeWithAppSettingsItems[1]))
            {
                // Load setting from Driver Setting
                if ((uint)_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_DRIVER_SETTINGS != color.Current.dwInputRangeDriverSettings)
                {
                    color.Current.dwInputRangeDriverSettings = (uint)_CUI_INPUT_RANGE_OPTIONS.ECI_INPUT_RANGE_DRIVER_SETTINGS;
                    bRetVal = true;
                }

                // In driver mode the inner selector is shown, and the next call re-syncs it to
                // dwInputYUVRange.
                vlInputRangeDriverSettings.Visibility = Visibility.Visible;

                UpdateInputRangeDriverSettingsUIControls();
            }

            if (bRetVal)
            { // UI has updated and setting need to be called for updating values
                color.Set();
                // if From live settings and Current Value is not same then make Apply/Cancel Button visible.
                UpdateApplyCancelSaveButton(bRetVal);
            }

            UpdateRestoreControl();
        }

        /// <summary>
        /// Handle change in selection for Limitened/Full for Input Range
        /// </summary>
        /// <param name="selecteditem">
        /// "Limited" or "Full"
        /// </param>
        private void LimitedFullSelectionChange(string selecteditem)
        {
            // Index 0 (Limited) stores 1, and any other text stores 2. Example: stored value 2 and
            // the user picks Limited, so 1 is stored, Set is called and Apply/Cancel appear.
            // Picking Full while the stored value is already 2 only refreshes Restore.
            if (inputRangeListItems[0] == selecteditem)
            {
                if (1 != color.Current.dwInputYUVRange)
                {
                    color.Current.dwInputYUVRange = 1;
                    color.Set();
                    // if From live settings and Current Value is not same then make Apply/Cancel Button visible.
                    UpdateApplyCancelSaveButton(true);
                }
            }
            else
            {
                if (2 != color.Current.dwInputYUVRange)
                {
                    color.Current.dwInputYUVRange = 2;
                    color.Set();
                    // if From live settings and Current Value is not same then make Apply/Cancel Button visible.
                    UpdateApplyCancelSaveButton(true);
                }
            }

            UpdateRestoreControl();
        }

        /// <summary>
        /// Pass-through to VideoColor; InitializeControls and UpdateUIControls use it to skip the
        /// Basic section.
        /// </summary>
        private bool IsProcampSupported()
        {
            return color.IsProcampSupported;
        }

        /// <summary>
        /// Pass-through to VideoColor; it gates every part of the advanced section.
        /// </summary>
        private bool IsTCCSupported()
        {
            return color.IsTCCSupported;
        }

        /// <summary>
        /// Hidden keeps the slider grid's layout space, so switching TCC on or off does not move
        /// other controls.
        /// </summary>
        private void EnableTCCControls(bool bEnable)
        {
            if (bEnable)
            {
                gridTCCSliders.Visibility = Visibility.Visible;
            }
            else
            {
                gridTCCSliders.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Switches between the Basic list and the TCC list. Text matching neither label leaves
        /// both visibilities as they were.
        /// </summary>
        private void UpdateColorOptions(string selectedItem)
        {
            if (selectedItem.Equals(Utils.LoadResource("Basic")))
            {
                hListTCC.Visibility = Visibility.Hidden;
                vlProcAmp.Visibility = Visibility.Visible;
            }
            else if (selectedItem.Equals(Utils.LoadResource("Advanced")))
            {
                vlProcAmp.Visibility = Visibility.Hidden;
                hListTCC.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Does nothing when TCC is unsupported, leaving the grid hidden as InitializeControls left
        /// it.
        /// </summary>
        private void MakeAdvancedColorControlsVisible()
        {
            if (IsTCCSupported())
            {
                if (!IsTCCEnabled())
                {
                    gridTCCSliders.Visibility = Visibility.Hidden;
                }
                else
                {
                    gridTCCSliders.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Same visibility rule as EnableProcampControls, derived here from the stored flag rather
        /// than from a selection.
        /// </summary>
        private void MakeBasicColorControlsVisible()
        {
            if (!IsProcampEnabled() || Utils.LoadResource("DriverSettings").Equals(""))
            {
                gridProcAmpSliders.Visibility = Visibility.Hidden;
            }
            else
            {
                gridProcAmpSliders.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handle Preference Change for Enable Procamp/ Disable Procamp
        /// </summary>
        /// <param name="selectedItem">
        /// "Application Settings" or "Driver Settings"
        /// For reference to Driver Resource File :
        /// {ApplicationSettings="Application Settings"}
        /// {DriverSettings="Driver Settings"}
        /// </param>
        private void BasicPreferenceChanged(string selectedItem)
        {
            // Maps the selector onto bEnableAlways. Application settings stores the disable flag
            // and hides the sliders; driver settings stores the enable flag and shows them. Slider
            // visibility follows every selection, but Set, Restore and Apply/Cancel run only when
            // the flag changed.
            bool bValChanged = false;
            // Check whether Selected Value is App Settings or Driver Settings
            if (selectedItem.Equals(Utils.LoadResource("ApplicationSettings")))
            {
                if (color.Current.bEnableAlways != (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE)
                {
                    color.Current.bEnableAlways = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE;
                    bValChanged = true;
                }

                EnableProcampControls(false);
            }
            else if (selectedItem.Equals(Utils.LoadResource("DriverSettings")))
            {
                if (1 != color.Current.bEnableAlways)
                {
                    color.Current.bEnableAlways = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE;
                    bValChanged = true;
                }

                EnableProcampControls(true);
            }

            if (bValChanged)
            {
                color.Set();
                UpdateRestoreControl();
                // if From live settings and Current Value is not same then make Apply/Cancel Button visible.
                UpdateApplyCancelSaveButton(true);
            }
        }

        /// <summary>
        /// Handle Preference Change for Enable TCC/ Disable TCC
        /// </summary>
        /// <param name="selectedItem">
        /// "Enable" or "Disable"
        /// </param>
        private void AdvancedPreferenceChanged(string selectedItem)
        {
            // Maps Enable and Disable onto bTotalColorCorrection. Set, Restore and Apply/Cancel
            // run only when the value changed. Text matching neither label changes nothing.
            bool bValChanged = false;
            if (selectedItem.Equals(Utils.LoadResource("Enable")))
            {
                // Value Changed ?
                if (1 != color.Current.bTotalColorCorrection)
                {
                    color.Current.bTotalColorCorrection = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE;
                    bValChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("Disable")))
            {
                if (color.Current.bTotalColorCorrection != (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE)
                {
                    // Change Flag in Driver Heap
                    color.Current.bTotalColorCorrection = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_DISABLE;
                    bValChanged = true;
                }
            }

            if (bValChanged)
            {
                color.Set();
                UpdateRestoreControl();
                // if From live settings and Current Value is not same then make Apply/Cancel Button visible.
                UpdateApplyCancelSaveButton(true);
            }

            // Runs whether or not anything changed, so the slider grid always matches the stored
            // flag after a selection.
            EnableTCCControls(IsTCCEnabled());
        }

        /// <summary>
        /// handle custom slider contrast changed event
        /// </summary>
        /// <param name="fSliderContrastVal">New Contrast value</param>
        private void ContrastChanged(double fSliderContrastVal)
        {
            // Stores the value and calls Set on every callback, even when the value is the same.
            // The button updates need both isInitilized and a difference larger than
            // float.Epsilon. Example: stored 50 and the slider reports 50.0, so the difference is
            // 0 and no buttons change; a report of 51 updates them.
            float prev = color.Current.Contrast.fValue;
            color.Current.Contrast.fValue = (float)fSliderContrastVal;
            color.Set();
            if (isInitilized && Math.Abs(fSliderContrastVal - prev) > float.Epsilon)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// handle custom slider brightness changed event
        /// </summary>
        /// <param name="fSliderBrightnessVal">New Brightness value</param>
        private void BrightnessChanged(double fSliderBrightnessVal)
        {
            // Same pattern as ContrastChanged, for brightness.
            float prev = color.Current.Brightness.fValue;
            color.Current.Brightness.fValue = (float)fSliderBrightnessVal;
            color.Set();
            if (isInitilized && Math.Abs(fSliderBrightnessVal - prev) > float.Epsilon)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// handle custom slider hue changed event
        /// </summary>
        /// <param name="fSliderHueVal">New hue value</param>
        private void HueChanged(double fSliderHueVal)
        {
            // Same pattern as ContrastChanged, for hue.
            float prev = color.Current.Hue.fValue;
            color.Current.Hue.fValue = (float)fSliderHueVal;
            color.Set();
            if (isInitilized && Math.Abs(fSliderHueVal - prev) > float.Epsilon)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// handle custom slider saturation changed event
        /// </summary>
        /// <param name="fSliderSaturationVal">New Saturation value</param>
        private void SaturationChanged(double fSliderSaturationVal)
        {
            // Same pattern as ContrastChanged, for saturation.
            float prev = color.Current.Saturation.fValue;
            color.Current.Saturation.fValue = (float)fSliderSaturationVal;
            color.Set();
            if (isInitilized && Math.Abs(fSliderSaturationVal - prev) > float.Epsilon)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Unlike the procamp handlers, this ignores isInitilized and compares after narrowing the
        /// new value to float. A double that rounds to the stored float, such as 0.1 against a
        /// stored 0.1f, therefore counts as no change and leaves the buttons alone.
        /// </summary>
        private void RedChanged(double fSliderRedVal)
        {
            float Prev;
            Prev = color.Current.Red.fValue;
            color.Current.Red.fValue = (float)fSliderRedVal;
            color.Set();
            if ((float)fSliderRedVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern as RedChanged, for green.
        /// </summary>
        private void GreenChanged(double fSliderGreenVal)
        {
            float Prev;
            Prev = color.Current.Green.fValue;
            color.Current.Green.fValue = (float)fSliderGreenVal;
            color.Set();
            if ((float)fSliderGreenVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern as RedChanged, for blue.
        /// </summary>
        private void BlueChanged(double fSliderBlueVal)
        {
            float Prev;
            Prev = color.Current.Blue.fValue;
            color.Current.Blue.fValue = (float)fSliderBlueVal;
            color.Set();
            if ((float)fSliderBlueVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern as RedChanged, for cyan.
        /// </summary>
        private void CyanChanged(double fSliderCyanVal)
        {
            float Prev;
            Prev = color.Current.Cyan.fValue;
            color.Current.Cyan.fValue = (float)fSliderCyanVal;
            color.Set();
            if ((float)fSliderCyanVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern as RedChanged, for magenta.
        /// </summary>
        private void MagentaChanged(double fSliderMagentaVal)
        {
            float Prev;
            Prev = color.Current.Magenta.fValue;
            color.Current.Magenta.fValue = (float)fSliderMagentaVal;
            color.Set();
            if ((float)fSliderMagentaVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern as RedChanged, for yellow.
        /// </summary>
        private void YellowChanged(double fSliderYellowVal)
        {
            float Prev;
            Prev = color.Current.Yellow.fValue;
            color.Current.Yellow.fValue = (float)fSliderYellowVal;
            color.Set();
            if ((float)fSliderYellowVal != Prev)
            {
                UpdateApplyCancelSaveButton(true);
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Update Current Bright, Contrast, Hue, Sat, TCC values with Default
        /// </summary>
        public void OnRestore()
        {
            // Defaults are written first and Set is called before any refresh. The control refresh
            // runs only while the page is visible; a hidden page picks the values up on its next
            // Loaded, because InitializeControls reads Current. Apply/Cancel/Save are shown even
            // when the values were already at their defaults.
            UpdateDefaultValues();

            color.Set();

            if (this.IsVisible)
            {
                UpdateUIControls();
            }
            UpdateRestoreControl();

            UpdateApplyCancelSaveButton(true);
        }

        /// <summary>
        /// Copies each default into its current value. These are the same fourteen fields that
        /// UpdateRestoreControl and both backup comparisons check, so afterwards
        /// UpdateRestoreControl turns Restore off.
        /// </summary>
        private void UpdateDefaultValues()
        {
            color.Current.bEnableAlways = color.Current.bEnableAlwaysDef;
            color.Current.Brightness.fValue = color.Current.Brightness.fDefault;
            color.Current.Contrast.fValue = color.Current.Contrast.fDefault;
            color.Current.Hue.fValue = color.Current.Hue.fDefault;
            color.Current.Saturation.fValue = color.Current.Saturation.fDefault;
            color.Current.bTotalColorCorrection = color.Current.bTotalColorCorrectionDef;
            color.Current.Red.fValue = color.Current.Red.fDefault;
            color.Current.Green.fValue = color.Current.Green.fDefault;
            color.Current.Blue.fValue = color.Current.Blue.fDefault;
            color.Current.Magenta.fValue = color.Current.Magenta.fDefault;
            color.Current.Cyan.fValue = color.Current.Cyan.fDefault;
            color.Current.Yellow.fValue = color.Current.Yellow.fDefault;
            color.Current.dwInputRangeDriverSettings = color.Current.dwInputRangeDriverSettingsDef;
            color.Current.dwInputYUVRange = color.Current.dwInputYUVRangeDef;
        }

        /// <summary>
        /// Compare Current settings with Back up settings
        /// </summary>
        /// <returns>TRUE if backup settings not differ with current settings else FALSE</returns>
        private bool CompareWithBackUp()
        {
            // Returns false when color is null as well as on any difference. OnCancel reverts only
            // on false. The slider entries are compared with Utils.AreEqual; the flags and range
            // numbers are compared with ==.
            if (color != null &&
                Utils.AreEqual(color.Backup.Brightness, color.Current.Brightness) &&
                Utils.AreEqual(color.Backup.Contrast, color.Current.Contrast) &&
                Utils.AreEqual(color.Backup.Hue, color.Current.Hue) &&
                Utils.AreEqual(color.Backup.Saturation, color.Current.Saturation) &&
                color.Backup.bEnableAlways == color.Current.bEnableAlways &&
                color.Backup.bTotalColorCorrection == color.Current.bTotalColorCorrection &&
                Utils.AreEqual(color.Backup.Red, color.Current.Red) &&
                Utils.AreEqual(color.Backup.Green, color.Current.Green) &&
                Utils.AreEqual(color.Backup.Blue, color.Current.Blue) &&
                Utils.AreEqual(color.Backup.Yellow, color.Current.Yellow) &&
                Utils.AreEqual(color.Backup.Cyan, color.Current.Cyan) &&
                Utils.AreEqual(color.Backup.Magenta, color.Current.Magenta) &&
                color.Backup.dwInputYUVRange == color.Current.dwInputYUVRange &&
                color.Backup.dwInputRangeDriverSettings == color.Current.dwInputRangeDriverSettings
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks an outside value against Backup rather than Current, over the same fourteen
        /// fields as CompareWithBackUp. videoColor is only read here.
        /// </summary>
        public bool CompareWithBackup(ref _CUI_VIDEO_COLOR videoColor)
        {
            bool bSame = false;
            if (color != null &&
                Utils.AreEqual(videoColor.Brightness, color.Backup.Brightness) &&
                Utils.AreEqual(videoColor.Contrast, color.Backup.Contrast) &&
                Utils.AreEqual(videoColor.Hue, color.Backup.Hue) &&
                Utils.AreEqual(videoColor.Saturation, color.Backup.Saturation) &&
                videoColor.bEnableAlways == color.Backup.bEnableAlways &&
                videoColor.bTotalColorCorrection == color.Backup.bTotalColorCorrection &&
                Utils.AreEqual(videoColor.Red, color.Backup.Red) &&
                Utils.AreEqual(videoColor.Green, color.Backup.Green) &&
                Utils.AreEqual(videoColor.Blue, color.Backup.Blue) &&
                Utils.AreEqual(videoColor.Yellow, color.Backup.Yellow) &&
                Utils.AreEqual(videoColor.Cyan, color.Backup.Cyan) &&
                Utils.AreEqual(videoColor.Magenta, color.Backup.Magenta) &&
                videoColor.dwInputYUVRange == color.Backup.dwInputYUVRange &&
                videoColor.dwInputRangeDriverSettings == color.Backup.dwInputRangeDriverSettings
                )
            {
                bSame = true;
            }
            return bSame;
        }


        /// <summary>
        /// Refresh path used after Current has been replaced. Its support checks mirror
        /// InitializeControls, so hidden sections are never refreshed. Input range is always
        /// refreshed.
        /// </summary>
        private void UpdateUIControls()
        {
            if (IsProcampSupported())
            {
                UpdateProcampControls();
            }
            if (IsTCCSupported())
            {
                UpdateTccControls();
            }
            UpdateInputRangeControls();
        }

        /// <summary>
        /// Reverts Current to Backup and calls Set, but only when CompareWithBackUp reports a
        /// difference. Passing false skips the control refresh while still updating Restore.
        /// </summary>
        public void OnCancel(bool reloadControls = true)
        {
            if (color != null && !CompareWithBackUp())
            {
                color.Current = color.Backup;
                color.Set();
                if (reloadControls)
                {
                    UpdateUIControls();
                }
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Snapshot point for Cancel. After this call CompareWithBackUp stays true until a control
        /// or caller changes Current.
        /// </summary>
        public void BackUpColorValues()
        {
            color.Backup = color.Current;
        }

        /// <summary>
        /// Copies the edited Current values into the caller's profile data.
        /// </summary>
        public void UpdateMediaColorInfoToProfile(ref _CUI_PROFILE_DATA currentSelectedProfileData)
        {
            currentSelectedProfileData.VideoInfo.color = color.Current;
        }

        /// <summary>
        /// Only vlProcAmp has a default defined here: it is default when the ApplicationSettings
        /// entry is selected. Any other control, or no selection, gives false.
        /// </summary>
        private bool IsFeatureDefault(VerticalListControl control)
        {
            bool retVal = false;
            if (null != control.CurrentSelected())
            {
                if (control == vlProcAmp)
                {
                    retVal = control.CurrentSelected().Equals(Utils.LoadResource("ApplicationSettings"));
                }
            }
            return retVal;
        }

        /// <summary>
        /// True when TCC is unsupported, when hListTCC shows Disable, or when the input range
        /// selector shows the MediaApplicationSettings text. The last check reads
        /// vlInputRangeAppSettings whatever control is passed in.
        /// </summary>
        private bool IsFeatureDefault(HorizontalListControl control)
        {
            bool retVal = false;
            if (!IsTCCSupported())
            {
                retVal = true;
            }
            if (!retVal && (null != control.CurrentSelected()))
            {
                if (control == hListTCC)
                {
                    retVal = control.CurrentSelected().Equals(Utils.LoadResource("Disable"));
                }
            }
            if (!retVal && (Utils.LoadResource("MediaApplicationSettings") == vlInputRangeAppSettings.CurrentSelected()))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Apply/Cancel are updated through a static call on MediaMainPage. Save needs the page
        /// instance and is skipped when Utils.MediaMainPageInstance() returns null.
        /// </summary>
        public void UpdateApplyCancelSaveButton(bool bShow)
        {
            MediaMainPage.UpdateApplyAndCancelButtons(bShow);
            if (null != Utils.MediaMainPageInstance())
            {
                Utils.MediaMainPageInstance().UpdateSaveButton(bShow);
            }
        }

        /// <summary>
        /// Restore is enabled when any of the fourteen editable fields differs from its default.
        /// Floats are compared with exact !=, so a slider value of 50.0001 against a default of 50
        /// still enables Restore. A null color disables it.
        /// </summary>
        private void UpdateRestoreControl()
        {
            if ((color != null) && (color.Current.bEnableAlways != color.Current.bEnableAlwaysDef ||
                                    color.Current.Brightness.fValue != color.Current.Brightness.fDefault ||
                                    color.Current.Contrast.fValue != color.Current.Contrast.fDefault ||
                                    color.Current.Hue.fValue != color.Current.Hue.fDefault ||
                                    color.Current.Saturation.fValue != color.Current.Saturation.fDefault ||
                                    color.Current.Cyan.fValue != color.Current.Cyan.fDefault ||
                                    color.Current.Magenta.fValue != color.Current.Magenta.fDefault ||
                                    color.Current.Yellow.fValue != color.Current.Yellow.fDefault ||
                                    color.Current.Red.fValue != color.Current.Red.fDefault ||
                                    color.Current.Green.fValue != color.Current.Green.fDefault ||
                                    color.Current.Blue.fValue != color.Current.Blue.fDefault ||
                                    color.Current.bTotalColorCorrection != color.Current.bTotalColorCorrectionDef ||
                                    color.Current.dwInputYUVRange != color.Current.dwInputYUVRangeDef ||
                                    color.Current.dwInputRangeDriverSettings != color.Current.dwInputRangeDriverSettingsDef))
            {
                MediaMainPage.UpdateColorRestoreButton(true);

            }
            else
            {
                MediaMainPage.UpdateColorRestoreButton(false);
            }
        }

        /// <summary>
        ///  Initialize Comboboxes
        /// </summary>
        private void LoadLivePreviewSamples()
        {
            // Any exception during preview setup is caught and dropped, so the settings page keeps
            // working without a preview.
            try
            {
                previewTitleColor.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("Preview"));
                ToolTipManager.SetToolTip(previewTitleColor, Utils.LoadResource("TT_Video_Global_Display_Window_IGX"));

                btnCEPreviewBrowse.Content = Utils.LoadResource("MediaBrowse");

                // With Manual behaviour the MediaElement plays only when Play is called, which the
                // Loaded and MediaEnded handlers below do.
                colorMP.LoadedBehavior = MediaState.Manual;
                colorMP.UnloadedBehavior = MediaState.Manual;
                colorMP.MediaEnded += new RoutedEventHandler(colorMP_MediaEnded);
                colorMP.Loaded += new RoutedEventHandler(colorMP_MediaLoaded);

                colorMP.IsMuted = true;

                string videoPath = MediaUtils.VideosPath();

                // The sample lists live in static fields on MediaMainPage and are created only
                // once; later loads reuse them. samplesList grows with browsed files, while
                // cuiList keeps only the built-in entries. Each entry is built as folder + "\" +
                // name.
                if (MediaMainPage.samplesList == null)
                {
                    MediaMainPage.samplesList = new ObservableCollection<string>();
                    MediaMainPage.cuiList = new ObservableCollection<string>();
                    // The sample folder falls back to MediaUtils.VideosPath() only while it is
                    // still empty.
                    if (string.Empty == MediaMainPage.sampleFilesPath) MediaMainPage.sampleFilesPath = videoPath;

                    foreach (string strVal1 in MediaMainPage.strCUIVideos)
                    {
                        MediaMainPage.samplesList.Add(MediaMainPage.sampleFilesPath + "\\" + strVal1);
                        MediaMainPage.cuiList.Add(MediaMainPage.sampleFilesPath + "\\" + strVal1);
                    }
                }

                // Add Last Video for Playback
                // Updated for all modules Standard, Color & Denoise
                if (null != MediaMainPage.samplesList)
                {
                    // Clearing ItemsSource before reassigning makes the ComboBox rebuild its items
                    // from the same collection instance, so entries added elsewhere appear.
                    cmbCEPreviewSamples.ItemsSource = null;
                    cmbCEPreviewSamples.ItemsSource = MediaMainPage.samplesList;
                    if (string.Empty != MediaMainPage.strLastSelectedVideo)
                    {
                        // A remembered built-in sample selects the first entry instead of itself;
                        // a remembered browsed file is reselected by its path.
                        if (MediaMainPage.cuiList.Contains(MediaMainPage.strLastSelectedVideo))
                        {
                            cmbCEPreviewSamples.SelectedIndex = 0;
                        }
                        else
                        {
                            cmbCEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                        }
                    }
                    else
                    {
                        // When nothing is remembered in memory, the stored last path is used if
                        // that file still exists; otherwise the first entry is selected.
                        string lastSelectionPath = MediaMainPage.GetLastVideoSelectionPath();
                        if (File.Exists(lastSelectionPath))
                        {
                            cmbCEPreviewSamples.SelectedItem = lastSelectionPath;
                        }
                        else
                        {
                            cmbCEPreviewSamples.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updated for all modules Standard, Color & Denoise
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            // Stays empty when the dialog is cancelled, and the length check below then skips the
            // list update.
            string strStandardBrowse = string.Empty;
            using (System.Windows.Forms.OpenFileDialog oFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                oFileDialog.InitialDirectory = MediaMainPage.sampleFilesPath;
                oFileDialog.Filter = "Video Files(*.wmv,*.mp4,*.avi)|*.wmv;*.mp4;*.avi";
                oFileDialog.FilterIndex = 1;
                oFileDialog.RestoreDirectory = false;
                oFileDialog.AddExtension = true;

                if (System.Windows.Forms.DialogResult.OK == oFileDialog.ShowDialog())
                {
                    // OpenFile opens the chosen file; the stream is disposed at once and only
                    // confirms that a stream came back before the path is kept.
                    using (Stream fStream = oFileDialog.OpenFile())
                    {
                        if (null != fStream)
                        {
                            strStandardBrowse = oFileDialog.FileName;
                        }
                    }
                }
            }

            if (strStandardBrowse.Length != 0)
            {
                // New paths are appended to the shared list and the combo box is rebound; known
                // paths are just selected. Either way strLastSelectedVideo is updated, and the
                // selection change loads the video through ColorSamplechanged.
                if (!MediaMainPage.samplesList.Contains(strStandardBrowse))
                {
                    MediaMainPage.samplesList.Add(strStandardBrowse);
                    cmbCEPreviewSamples.ItemsSource = null;
                    cmbCEPreviewSamples.ItemsSource = MediaMainPage.samplesList;
                    MediaMainPage.strLastSelectedVideo = strStandardBrowse;
                    cmbCEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                }
                else
                {
                    MediaMainPage.strLastSelectedVideo = strStandardBrowse;
                    cmbCEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                }

            }
        }

        private void ColorSamplechanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, for example while ItemsSource is being reset, so
            // nothing is loaded.
            if (-1 != cmbCEPreviewSamples.SelectedIndex)
            {
                string colorFileVal = cmbCEPreviewSamples.SelectedItem.ToString();
                if (File.Exists(colorFileVal))
                {
                    // Only existing files become the player source and the remembered last video.
                    colorMP.Source = new System.Uri(colorFileVal);
                    MediaMainPage.strLastSelectedVideo = colorFileVal;
                }
                else
                {
                    // Case where file doesn't exist in the directory
                    MediaMainPage.samplesList.Remove(colorFileVal);
                    // Resetting to index 0 raises this handler again for the new first entry.
                    cmbCEPreviewSamples.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Starts playback once the element is loaded, because Manual behaviour does not start it
        /// automatically.
        /// </summary>
        void colorMP_MediaLoaded(object sender, RoutedEventArgs e)
        {
            colorMP.Play();
        }

        /// <summary>
        /// Stop rewinds to the start before Play, so the muted preview loops for as long as the
        /// page shows it.
        /// </summary>
        void colorMP_MediaEnded(object sender, RoutedEventArgs e)
        {
            colorMP.Stop();
            colorMP.Play();
        }
        /// <summary>
        /// Makes the given values the new Current and calls Set. Backup is left unchanged, so
        /// Cancel still returns to the earlier snapshot. Passing false skips the control refresh,
        /// but Restore is still updated.
        /// </summary>
        public void UpdateColorEnhancementPage(ref igfxDHNLib._CUI_VIDEO_COLOR videoColor, bool reloadControls = true)
        {
            color.Current = videoColor;
            color.Set();
            if (reloadControls)
            {
                UpdateUIControls();
            }
            UpdateRestoreControl();
        }

        private void ComboBoxProfilePreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Stops the preview when the page leaves the visual tree; it plays again when the
        /// MediaElement's Loaded event fires.
        /// </summary>
        private void MediaColorPageUnloaded(object sender, RoutedEventArgs e)
        {
            colorMP.Stop();
        }
    }
}
