using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

using GfxUI.CustomControls;
using GfxUI.DataHandler;
using static MetroIntelGenericUIFramework.Common.Utils;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.ViewModels;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.IO;

using Microsoft.Win32.SafeHandles;
using System.Security.Principal;
using igfxDHNLib;

namespace GfxUI.Media
{
    /// <summary>
    /// Provides UI for displaying and configuring "Image Enhancement" controls
    /// </summary>
    public partial class MediaImageEnhancement : System.Windows.Controls.UserControl
    {
        #region Private_Variables
        /// <summary>
        /// Holds the Current settings, their Def and fDefault defaults, the Backup snapshot and the
        /// support flags; within this class it is assigned only in ReloadImageEnhancementValues,
        /// and every handler, restore and compare reads or writes through it.
        /// </summary>
        private VideoQuality quality;

        /// <summary>
        /// Enable and Disable labels for image stabilization, built on the first init and reused
        /// afterwards; index 0 is Enable and index 1 Disable, which the selection code relies on.
        /// </summary>
        private ObservableCollection<string> imageStabilizationList;
        /// <summary>
        /// Enable and Disable labels for skin tone, built once; index 0 is Enable and index 1
        /// Disable.
        /// </summary>
        private ObservableCollection<string> skinToneList;
        /// <summary>
        /// Sharpness mode labels in the order application, auto, custom, with any label that loaded
        /// empty removed; built once and reused by UpdateSharpnessControls.
        /// </summary>
        private ObservableCollection<string> sharpnessList;
        /// <summary>
        /// Enable and Disable labels for adaptive contrast; a null value tells UpdateAceControls
        /// that the control and its slider model were never built.
        /// </summary>
        private ObservableCollection<string> aceList;
        /// <summary>
        /// Enable and Disable labels for film mode detection; a null value makes UpdateUIControls
        /// skip FMD.
        /// </summary>
        private ObservableCollection<string> fmdList;
        /// <summary>
        /// True only after the page has finished loading and outside programmatic refreshes; while
        /// true, picking an image stabilization or film mode detection option also moves the
        /// preview combo box to sample index 2 or 1.
        /// </summary>
        bool bVideoRestore;
        /// <summary>
        /// Label of the sharpness mode the driver defaults map to, filled by
        /// GetImageEnhancementDefault.
        /// </summary>
        string strIESharpnessDefault;
        /// <summary>
        /// Label of the noise reduction mode the driver defaults map to, filled by
        /// GetImageEnhancementDefault.
        /// </summary>
        string strIEDenoiseDefault;
        #endregion
        #region Constructor

        /// <summary>
        /// Creates the quality object before InitializeComponent, so handlers raised while the
        /// markup loads can already read it.
        /// </summary>
        public MediaImageEnhancement()
        {
            /* UI */
            //Init user preference
            ReloadImageEnhancementValues();

            // Builds the controls declared in the XAML; every named control used below exists only
            // after this call.
            InitializeComponent();

            // Limits touch panning of the profile combo box to the vertical direction.
            comboBoxProfile.SetCurrentValue(System.Windows.Controls.ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
            

        }

        /// <summary>
        /// Replaces the quality object with a fresh VideoQuality, dropping the Current and Backup
        /// held before; controls are not refreshed here, so a caller must run the init or update
        /// path to show the new values.
        /// </summary>
        public void ReloadImageEnhancementValues()
        {
            // A new instance starts with whatever Current, Backup and support flags VideoQuality
            // loads on construction.
            quality = new VideoQuality();
        }
        #endregion

        #region Image Enhancement Page

        /// <summary>
        /// Runs on each Loaded event: with bVideoRestore false it reads the defaults, builds every
        /// control, applies the orientation layout, enables panning and fills the preview list,
        /// then sets the flag so later user picks may switch the preview sample.
        /// </summary>
        private void MediaImageEnhancementPageLoaded(object sender, RoutedEventArgs e)
        {
            // Loads the video icon from the shared image resources each time the page loads.
            imgVideo.Source = (ImageSource)global::Resources.GfxImages.GetImageSource("Video_icon");
            // Cleared first so option callbacks raised while the controls are initialised do not
            // change the preview sample index.
            bVideoRestore = false;
            // Defaults are read before the controls are built, since both use the same quality
            // object.
            GetImageEnhancementDefault();
            InitializeImageEnhancementControls();
            // Orientation is read from the main window's static flag; only the layout grid
            // proportions differ between the two branches.
            if (MainWindow.IsLandscape)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }
            // Allows panning in both directions for the page scroll viewer, unlike the
            // vertical-only profile combo box.
            scrollViewer.PanningMode = PanningMode.Both;
            // Subscribes on every Loaded event; the handler only marks the event handled.
            scrollViewer.ManipulationBoundaryFeedback += new EventHandler<ManipulationBoundaryFeedbackEventArgs>(scrollViewer_ManipulationBoundaryFeedback);
            // The preview list is filled while bVideoRestore is still false, so the selection it
            // makes is not overridden by option callbacks.
            LoadLivePreviewSamples();
            // From here on, user picks of image stabilization or film mode detection switch the
            // preview sample.
            bVideoRestore = true;
        }

        /// <summary>
        /// Marking boundary feedback handled stops WPF from moving the hosting window when a touch
        /// pan reaches the end of the scroll range.
        /// </summary>
        void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Three-column layout with the image grid shown: columns 0 and 2 get 1 and 1.3 star, rows
        /// split 4.5 : 3 : 2.5 so row 0 takes 45% of the 10 star units, and spColumn0Controls moves
        /// to column 0 row 1.
        /// </summary>
        public void LandscapeUI()
        {
            // The image grid is shown only in landscape; PortraitUI collapses it.
            gridImage.Visibility = System.Windows.Visibility.Visible;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            contentGrid.ColumnDefinitions[2].Width = new GridLength(1.3, GridUnitType.Star);
            contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);
            // spColumn0Controls is placed under row 0 in column 0, while the two other panels keep
            // their own columns 1 and 2.
            Grid.SetColumn(spColumn0Controls, 0);
            Grid.SetRow(spColumn0Controls, 1);
            Grid.SetColumn(spColumn1, 1);
            Grid.SetColumn(spColumn2, 2);
        }

        /// <summary>
        /// Portrait layout: the image grid collapses and column 2 drops to zero width, so spColumn2
        /// moves to column 1 and spColumn1 to column 0; rows split 0.4 : 1.6 : 1, giving row 1
        /// about 53% of the 3 star units.
        /// </summary>
        public void PortraitUI()
        {
            gridImage.Visibility = System.Windows.Visibility.Collapsed;
            contentGrid.ColumnDefinitions[0].Width = new GridLength(1.7, GridUnitType.Star);
            // A zero-pixel column 2 hides whatever is still placed there, which is why every panel
            // is moved to columns 0 or 1 below.
            contentGrid.ColumnDefinitions[2].Width = new GridLength(0);
            contentGrid.RowDefinitions[0].Height = new GridLength(0.4, GridUnitType.Star);
            contentGrid.RowDefinitions[1].Height = new GridLength(1.6, GridUnitType.Star);
            contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            // spColumn0Controls shares column 1 with spColumn2 but sits in row 0, above it.
            Grid.SetColumn(spColumn0Controls, 1);
            Grid.SetRow(spColumn0Controls, 0);
            Grid.SetColumn(spColumn1, 0);
            Grid.SetColumn(spColumn2, 1);
        }

        /// <summary>
        /// Maps the default flags to a mode label with the same rule the init code uses for current
        /// flags: enable 0 gives application settings, else optimal 1 gives auto, else custom.
        /// Example: bEnableSharpnessDef 1 and bOptimalSharpnessDef 0 yield the custom-settings
        /// label.
        /// </summary>
        private void GetImageEnhancementDefault()
        {
            //Get the Default SharpnessOption
            if (quality.Current.bEnableSharpnessDef == 0)
            {
                // An enable default of 0 wins over the optimal default, whatever that one holds.
                strIESharpnessDefault = Utils.LoadResource("ApplicationSettings");
            }
            else if (1 == quality.Current.bOptimalSharpnessDef)
            {
                strIESharpnessDefault = Utils.LoadResource("MediaDriverAutoSettings");
            }
            else
            {
                strIESharpnessDefault = Utils.LoadResource("MediaDriverCustomSettings");
            }
            // Noise reduction uses the same three-way rule with its own default flags,
            // bEnableNoiseReductionDef and bEnableDenoiseAutoDetectDef.
            if (quality.Current.bEnableNoiseReductionDef == 0)
            {
                strIEDenoiseDefault = Utils.LoadResource("ApplicationSettings");
            }
            else if (1 == quality.Current.bEnableDenoiseAutoDetectDef)
            {
                strIEDenoiseDefault = Utils.LoadResource("MediaDriverAutoSettings");
            }
            else
            {
                strIEDenoiseDefault = Utils.LoadResource("MediaDriverCustomSettings");
            }
        }

        #region Film Mode Detection (FMD)

        /// <summary>
        /// Check Film Mode Detection is supported
        /// </summary>
        /// <returns>true if FMD is supported, false otherwise</returns>
        private bool IsFmdSupported()
        {
            // Support comes from the driver data held by the quality object; when false,
            // InitFMDControls hides the control.
            return quality.IsFMDSupported;
        }

        /// <summary>
        /// Check Film Mode Detection is enabled
        /// </summary>
        /// <returns>true if FMD is enabled, false otherwise</returns>
        private bool IsFmdEnabled()
        {
            // The flag is an integer; only 1 counts as enabled, so any other value reads as
            // disabled.
            return 1 == quality.Current.bFilmModeDetection;

        }

        /// <summary>
        /// Show Film Mode Detection GUI
        /// </summary>
        private void InitFMDControls()
        {
            // Hidden when the driver lacks FMD or when the title, Enable or Disable label loads
            // empty; on a first init this leaves fmdList null, which keeps UpdateUIControls from
            // touching the control.
            if (!IsFmdSupported() || Utils.LoadResource("MediaFMD").Equals("")
                || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                fmdControl.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Labels are read only on the first init; later inits reuse the list built then.
            if (fmdList == null)
            {
                fmdList = new ObservableCollection<string>();
                fmdList.Add(Utils.LoadResource("Enable"));
                fmdList.Add(Utils.LoadResource("Disable"));
            }

            // Picks the entry matching the current flag, relying on Enable at index 0 and Disable
            // at index 1.
            string selectedItem = (IsFmdEnabled()) ? fmdList[0] : fmdList[1];
            // Passes the title, the two options, the current pick and FilmModeDetectionChanged as
            // the callback for later picks.
            this.fmdControl.Init(Utils.LoadResource("MediaFMD"), fmdList, 2, selectedItem, FilmModeDetectionChanged);
            
            // The tooltip is the feature text followed by the shared off-or-disable message.
            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_FilmMode_Detect_CheckBox")+Utils.LoadResource("OffDisableMsg");
            fmdControl.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(fmdControl, strTooltip);
        }

        /// <summary>
        /// Update FMD GUI with current data
        /// </summary>
        private void UpdateFmdControls()
        {
            // fmdList is built in InitFMDControls; UpdateUIControls skips this while it is null.
            if (!IsFmdEnabled())
            {
                fmdControl.Select(fmdList[1]);
            }
            else
            {
                fmdControl.Select(fmdList[0]);
            }
        }


        #endregion

        #region Skin Tone

        /// <summary>
        /// Check if skin tone is supported
        /// </summary>
        /// <returns>true if skin tone is supported, false otherwise</returns>
        private bool IsSkinToneSupported()
        {
            // Driver support flag for skin tone enhancement; when false the whole skin tone panel
            // is collapsed.
            return quality.IsSTESupported;
        }

        /// <summary>
        /// Check if skin tone is enabled
        /// </summary>
        /// <returns>true if skin tone is enabled, false otherwise</returns>
        private bool IsSkinToneEnabled()
        {
            // Only a flag value of 1 counts as enabled.
            return 1 == quality.Current.bSkinToneEnhancement;
        }

        /// <summary>
        /// Handle a change in skin tone slider value
        /// </summary>
        /// <param name="fSliderSkinToneVal">The new value of skin tone slider</param>
        private void SkinToneChanged(double fSliderSkinToneVal)
        {
            // The double slider value is compared with the stored float; only a differing value is
            // cast to float, stored, pushed to the driver and then reflected in the restore and
            // apply, cancel and save buttons.
            if (fSliderSkinToneVal != quality.Current.SkinTone.fValue)
            {
                // Narrowing to float matches the stored field, so the next comparison against the
                // same slider position finds no change.
                quality.Current.SkinTone.fValue = (float)fSliderSkinToneVal;
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Sets up the Skin Tone GUI
        /// </summary>
        private void InitSkinToneControls()
        {
            // Same hide rule as the other Enable/Disable features, but here the visibility is set
            // in both branches, so a later init can show the panel again.
            if (!IsSkinToneSupported() || Utils.LoadResource("MediaImageEnhSTE").Equals("")
                || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                spSkinTone.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            else
            {
                spSkinTone.Visibility = System.Windows.Visibility.Visible;
            }

            // Built once; index 0 is Enable and index 1 Disable.
            if (skinToneList == null)
            {
                skinToneList = new ObservableCollection<string>();
                skinToneList.Add(Utils.LoadResource("Enable"));
                skinToneList.Add(Utils.LoadResource("Disable"));
            }

            // A new slider view model is built on every init, seeded with the driver's minimum,
            // maximum, current value and step, and with SkinToneChanged as the value callback.
            sliderSkinTone.DataContext = new GfxSliderControlViewModel(null,
                                                                       quality.Current.SkinTone.fMin,
                                                                       quality.Current.SkinTone.fMax,
                                                                       quality.Current.SkinTone.fValue,
                                                                       SkinToneChanged,
                                                                       quality.Current.SkinTone.fStep);
            (sliderSkinTone.DataContext as GfxSliderControlViewModel).TickFrequency = quality.Current.SkinTone.fStep;
            (sliderSkinTone.DataContext as GfxSliderControlViewModel).SmallChange = quality.Current.SkinTone.fStep;

            // Chooses the entry matching the current flag; if the option control reports this pick
            // back, SkinTonePreferenceChanged finds no change and only sets slider visibility.
            string selectedItem = (IsSkinToneEnabled()) ? skinToneList[0] : skinToneList[1];
            this.skinToneControl.Init(Utils.LoadResource("MediaImageEnhSTE"), skinToneList, 2, selectedItem, SkinTonePreferenceChanged);
            // Layout adjustments run after both controls are initialised so they measure the
            // filled content.
            sliderSkinTone.AdjustSpaceWithoutLabel();
            skinToneControl.ResizeToColumnWidth();

            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_SkinTone_CheckBox")+Utils.LoadResource("OffDisableMsg");
            ToolTipManager.SetToolTip(skinToneControl, strTooltip);
        }

        #endregion

        #region Image Stabilization
        
        /// <summary>
        /// Check if image stabilization is supported
        /// </summary>
        /// <returns>true if image stabilization is supported, false otherwise</returns>
        private bool IsImageStabilizationSupported()
        {
            // Driver support flag for image stabilization.
            return quality.IsImageStabilizationSupported;
        }

        /// <summary>
        /// Check if image stabilization is enabled
        /// </summary>
        /// <returns>true if image stabilization is enabled, false otherwise</returns>
        private bool IsImageStabilizationEnabled()
        {
            // Only a flag value of 1 counts as enabled.
            return 1 == quality.Current.bImageStabilization;
        }

        /// <summary>
        /// Sets up the Image Stabilization GUI
        /// </summary>
        private void InitImageStabilizaitonControls()
        {
            // Hidden when unsupported or when the title, Enable or Disable label is empty; the
            // list then stays unbuilt on a first init.
            if (!IsImageStabilizationSupported() || Utils.LoadResource("MediaImageEnhIS").Equals("")
                || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                imageStabilizationControl.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Built once; index 0 is Enable and index 1 Disable.
            if (imageStabilizationList == null)
            {
                imageStabilizationList = new ObservableCollection<string>();
                imageStabilizationList.Add(Utils.LoadResource("Enable"));
                imageStabilizationList.Add(Utils.LoadResource("Disable"));
            }

            // Chooses the entry matching the current flag.
            string selectedItem = (IsImageStabilizationEnabled()) ? imageStabilizationList[0] : imageStabilizationList[1];
            imageStabilizationControl.Init(Utils.LoadResource("MediaImageEnhIS"), imageStabilizationList, 2, selectedItem, ImageStabilizationPreferenceChanged);
            imageStabilizationControl.ResizeToColumnWidth();
            // Tooltip is the feature text plus the shared off-or-disable message.
            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_IS_CheckBox_1")+Utils.LoadResource("OffDisableMsg");
            ToolTipManager.SetToolTip(imageStabilizationControl, strTooltip);
        }

        /// <summary>
        /// Handles the change to the Image Stabilization option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void ImageStabilizationPreferenceChanged(string selectedItem)
        {
            // Records whether either flag write below happened, so unchanged picks skip the driver
            // push.
            bool bChanged = false;
            // Once loaded, this pick moves the preview to sample index 2 even when the option did
            // not change.
            if (bVideoRestore)
            {
                cmbIEPreviewSamples.SelectedIndex = 2;
            }
            // Labels are compared with freshly loaded resource text; a pick matching neither
            // Enable nor Disable leaves bChanged false.
            if (selectedItem.Equals(Utils.LoadResource("Enable")))
            {
                if (false == IsImageStabilizationEnabled())
                {
                    quality.Current.bImageStabilization = 1;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("Disable")))
            {
                if (true == IsImageStabilizationEnabled())
                {
                    quality.Current.bImageStabilization = 0;
                    bChanged = true;
                }
            }

            // Push, then refresh restore state, then show apply, cancel and save; this same
            // sequence follows every real change on the page.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }
        #endregion

        #region Sharpness and  Noise Reduction

        /// <summary>
        /// Check if a sharpness option is supported
        /// </summary>
        /// <returns>true if sharpness is supported, false otherwise</returns>
        private bool IsSharpnessSupported()
        {
            // Driver support flag for sharpness.
            return quality.IsSharpnessSupported;
        }

        /// <summary>
        /// Check if a sharpness option is enabled
        /// </summary>
        /// <returns>true if sharpness on, false if it is off</returns>
        private bool IsSharpnessEnabled()
        {
            // Only 1 counts as enabled; 0 corresponds to the application-settings mode.
            return 1 == quality.Current.bEnableSharpness;
        }

        /// <summary>
        /// Check if optimal sharpness is enabled
        /// </summary>
        /// <returns>true if optimal sharpness on, false if it is off</returns>
        private bool IsOptimalSharpnessEnabled()
        {
            // Only 1 counts as optimal, which corresponds to the auto mode.
            return 1 == quality.Current.bOptimalSharpness;
        }

        /// <summary>
        /// Sets up the Sharpness GUI
        /// </summary>
        private void InitSharpnessControls()
        {
            // Hidden when unsupported, when the title label is empty, or when all three mode
            // labels are empty; a single nonempty mode label is enough to show the control.
            if (!IsSharpnessSupported() || Utils.LoadResource("MediaSharpness").Equals("")
                || (Utils.LoadResource("ApplicationSettings").Equals("") &&
                    Utils.LoadResource("MediaDriverAutoSettings").Equals("")
                    && Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
            {
                sharpnessControl.Visibility = System.Windows.Visibility.Collapsed;
                sliderSharpness.Visibility = Visibility.Collapsed;
                return;
            }

            // Adds all three labels and then removes each one that loaded empty; Remove takes one
            // matching item per call, so two empty labels lead to two removals. Example: only the
            // auto label empty gives the list application, custom.
            if (sharpnessList == null)
            {
                sharpnessList = new ObservableCollection<string>();
                sharpnessList.Add(Utils.LoadResource("ApplicationSettings"));
                sharpnessList.Add(Utils.LoadResource("MediaDriverAutoSettings"));

                sharpnessList.Add(Utils.LoadResource("MediaDriverCustomSettings"));

                if ((Utils.LoadResource("ApplicationSettings").Equals("")))
                    sharpnessList.Remove(Utils.LoadResource("ApplicationSettings"));

                if ((Utils.LoadResource("MediaDriverAutoSettings").Equals("")))
                    sharpnessList.Remove(Utils.LoadResource("MediaDriverAutoSettings"));

                if ((Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
                    sharpnessList.Remove(Utils.LoadResource("MediaDriverCustomSettings"));
            }

            // A new slider view model is built on every init, before the mode list's Init calls
            // SharpnessPreferenceChanged, which sets the slider in auto mode.
            sliderSharpness.DataContext = new GfxSliderControlViewModel(null,
                                                                        quality.Current.Sharpness.fMin,
                                                                        quality.Current.Sharpness.fMax,
                                                                        quality.Current.Sharpness.fValue,
                                                                        SharpnessChanged,
                                                                        quality.Current.Sharpness.fStep);

            // Enable 0 selects application settings; if that label is empty it falls back to auto,
            // and if auto is empty too, to custom.
            if (false == IsSharpnessEnabled())
            {
                if (Utils.LoadResource("ApplicationSettings").Equals(""))
                {
                    if (Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
                        sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, Utils.LoadResource("MediaDriverCustomSettings"), new MouseDownDelegate(SharpnessPreferenceChanged));
                    else
                        sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, Utils.LoadResource("MediaDriverAutoSettings"), new MouseDownDelegate(SharpnessPreferenceChanged));
                }
                else
                {
                    // With a nonempty application label it is the first list entry, so list index
                    // 0 is that label.
                    sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, sharpnessList[0], new MouseDownDelegate(SharpnessPreferenceChanged));
                }
            }
            else if (IsOptimalSharpnessEnabled())
            {
                // Optimal 1 selects auto; with an empty auto label the first remaining entry is
                // chosen instead.
                if (Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
                {
                    sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, sharpnessList[0], new MouseDownDelegate(SharpnessPreferenceChanged));
                }
                else
                {
                    sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, Utils.LoadResource("MediaDriverAutoSettings"), new MouseDownDelegate(SharpnessPreferenceChanged));
                }
            }
            else
            {
                // Enable 1 and optimal 0 select custom; with an empty custom label the first
                // remaining entry is chosen and the slider is hidden, since there is no custom
                // mode to adjust. Example: flags 1 and 0 with only the custom label empty select
                // the application label.
                if (!Utils.LoadResource("MediaDriverCustomSettings").Equals(""))
                { 
                    sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, Utils.LoadResource("MediaDriverCustomSettings"), new MouseDownDelegate(SharpnessPreferenceChanged));
                }
                else
                {
                    sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessList, sharpnessList[0], new MouseDownDelegate(SharpnessPreferenceChanged));
                    sliderSharpness.Visibility = Visibility.Collapsed;
                }
            }
            // Sizes the option control after Init has filled it.
            sharpnessControl.ResizeToColumnWidth();
            // The tooltip joins three resource parts with no separator.
            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_Sharpness_1") + Utils.LoadResource("TT_Video_ImageEnhance_Sharpness_2") + Utils.LoadResource("TT_Video_ImageEnhance_Sharpness_3");
            ToolTipManager.SetToolTip(sharpnessControl, strTooltip);
            
            // Adjusts the slider spacing last, after the option control is sized.
            sliderSharpness.AdjustSpaceWithoutLabel();
        }

        /// <summary>
        /// Handle a change in sharpness slider value
        /// </summary>
        /// <param name="fSliderSharpnessVal">The new value of the sharpness slider</param>
        private void SharpnessChanged(double fSliderSharpnessVal)
        {
            // Same change test as the other sliders: only a value that differs from the stored
            // float is written and pushed.
            if (fSliderSharpnessVal != quality.Current.Sharpness.fValue)
            {
                // Stored as float, so later comparisons use the narrowed value.
                quality.Current.Sharpness.fValue = (float)fSliderSharpnessVal;
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Show or hide the sharpness slider
        /// </summary>
        /// <param name="bEnable">Whether to show or hide it</param>
        private void EnableSharpnessControls(bool bEnable)
        {
            // Called from SharpnessPreferenceChanged with true only in custom mode.
            if (bEnable)
            {
                sliderSharpness.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                sliderSharpness.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handles the change to the sharpness option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void SharpnessPreferenceChanged(string selectedItem)
        {
            // Maps the picked label to the two flags: application settings sets enable 0 and
            // optimal 0, auto sets both to 1, custom sets enable 1 and optimal 0; each flag is
            // written only when it differs, so bChanged reflects a real change.
            bool bChanged = false;
            // Labels are matched against freshly loaded text, so a pick matching none of the three
            // changes nothing.
            if (selectedItem.Equals(Utils.LoadResource("ApplicationSettings")))
            {
                if (0 != quality.Current.bEnableSharpness)
                {
                    quality.Current.bEnableSharpness = 0;
                    bChanged = true;
                }
                if (0 != quality.Current.bOptimalSharpness)
                {
                    quality.Current.bOptimalSharpness = 0;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("MediaDriverAutoSettings")))
            {
                // Auto mode also sets the slider view model's value, in addition to the two flags.
                if (1 != quality.Current.bEnableSharpness)
                {
                    quality.Current.bEnableSharpness = 1;
                    bChanged = true;
                }
                if (1 != quality.Current.bOptimalSharpness)
                {
                    quality.Current.bOptimalSharpness = 1;
                    bChanged = true;
                }
                (sliderSharpness.DataContext as GfxSliderControlViewModel).Value = 44;
            }
            else if (selectedItem.Equals(Utils.LoadResource("MediaDriverCustomSettings")))
            {
                if (1 != quality.Current.bEnableSharpness)
                {
                    quality.Current.bEnableSharpness = 1;
                    bChanged = true;
                }
                if (0 != quality.Current.bOptimalSharpness)
                {
                    quality.Current.bOptimalSharpness = 0;
                    bChanged = true;
                }
            }
            // The driver is pushed only when a flag changed, not for a repeated pick of the same
            // mode.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
            // Runs after every pick, changed or not, so the slider is shown only for enable 1 with
            // optimal 0, the custom mode.
            EnableSharpnessControls(IsSharpnessEnabled() && !IsOptimalSharpnessEnabled());
        }

        /// <summary>
        /// Update the sharpness GUI information
        /// </summary>
        private void UpdateSharpnessControls()
        {
            // Same hide rule as InitSharpnessControls, checked again against the current
            // resources.
            if (!IsSharpnessSupported() || Utils.LoadResource("MediaSharpness").Equals("")
                || (Utils.LoadResource("ApplicationSettings").Equals("") &&
                    Utils.LoadResource("MediaDriverAutoSettings").Equals("")
                    && Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
            {
                sharpnessControl.Visibility = System.Windows.Visibility.Collapsed;
                sliderSharpness.Visibility = Visibility.Collapsed;
                return;
            }
            (sliderSharpness.DataContext as GfxSliderControlViewModel).Value = quality.Current.Sharpness.fValue;
            // Repeats the empty-label removal on the shared list; Remove on a label no longer
            // present changes nothing.
            if ((Utils.LoadResource("ApplicationSettings").Equals("")))
                sharpnessList.Remove(Utils.LoadResource("ApplicationSettings"));

            if ((Utils.LoadResource("MediaDriverAutoSettings").Equals("")))
                sharpnessList.Remove(Utils.LoadResource("MediaDriverAutoSettings"));

            if ((Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
                sharpnessList.Remove(Utils.LoadResource("MediaDriverCustomSettings"));

            // Custom is enable 1 with optimal 0; auto is optimal 1. If application settings is
            // the fallback and its label is empty, the selection is left untouched.
            if (1 == quality.Current.bEnableSharpness && 0 == quality.Current.bOptimalSharpness &&
                !Utils.LoadResource("MediaDriverCustomSettings").Equals(""))
            {
                // Selects by label text rather than list index, so a removed label is never chosen
                // here.
                sharpnessControl.Select(Utils.LoadResource("MediaDriverCustomSettings"));
            }
            else if (1 == quality.Current.bOptimalSharpness && 
                !Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
            {
                sharpnessControl.Select(Utils.LoadResource("MediaDriverAutoSettings"));
            }
            else
            {
                if (!Utils.LoadResource("ApplicationSettings").Equals(""))
                {
                    sharpnessControl.Select(Utils.LoadResource("ApplicationSettings"));
                }
            }
        }

        /// <summary>
        /// Restore all the sharpness values to defaults
        /// </summary>
        private void RestoreSharpnessValues()
        {
            // Writes Current only; OnRestore pushes the values and refreshes the controls
            // afterwards.
            quality.Current.bEnableSharpness = quality.Current.bEnableSharpnessDef;
            quality.Current.bOptimalSharpness = quality.Current.bOptimalSharpnessDef;
            // The slider value returns to its default as well, not only the mode flags.
            quality.Current.Sharpness.fValue = quality.Current.Sharpness.fDefault;
        }

        /// <summary>
        /// Check if noise reduction is supported
        /// </summary>
        /// <returns>true if noise reduction is supported, false otherwise</returns>
        private bool IsDenoiseSupported()
        {
            // Driver support flag for noise reduction; UpdateUIControls also checks it before any
            // denoise update.
            return quality.IsDeNoiseSupported;
        }

        /// <summary>
        /// Check if noise reduction is enabled
        /// </summary>
        /// <returns>true if noise reduction on, false if it is off</returns>
        private bool IsDenoiseEnabled()
        {
            // Only 1 counts as enabled; 0 corresponds to the application-settings mode.
            return 1 == quality.Current.bEnableNoiseReduction;
        }

        /// <summary>
        /// Check if optimal denoise is enabled
        /// </summary>
        /// <returns>true if optimal denoise on, false if it is off</returns>
        private bool IsOptimalDenoiseEnabled()
        {
            // Only 1 counts as automatic, which corresponds to the auto mode.
            return 1 == quality.Current.bEnableDenoiseAutoDetect;
        }

        /// <summary>
        /// Init all the denoise GUI information
        /// </summary>
        private void InitDenoiseControls()
        {
            // Unsupported hides both controls and returns before any slider view model is built,
            // which is why UpdateUIControls skips denoise updates when unsupported.
            if (!IsDenoiseSupported())
            {
                denoiseControl.Visibility = System.Windows.Visibility.Collapsed;
                sliderDenoise.Visibility = Visibility.Collapsed;
                UpdateDenoiseGridVisibility();
                return;
            }

            // Options are set first, then the slider model is built, and the final slider
            // visibility comes from EnableDenoiseControls at the end.
            InitDenoisePreferences();
            // The single slider uses the luma range, minimum, maximum, value and step;
            // DenoiseLumaChanged copies each value into the luma-and-chroma field too.
            sliderDenoise.DataContext = new GfxSliderControlViewModel(null,
                                                                      quality.Current.DenoiseLuma.fMin,
                                                                      quality.Current.DenoiseLuma.fMax,
                                                                      quality.Current.DenoiseLuma.fValue,
                                                                      DenoiseLumaChanged,
                                                                      quality.Current.DenoiseLuma.fStep);
            (sliderDenoise.DataContext as GfxSliderControlViewModel).TickFrequency = quality.Current.DenoiseLuma.fStep;
            (sliderDenoise.DataContext as GfxSliderControlViewModel).SmallChange = quality.Current.DenoiseLuma.fStep;
            // Spacing is adjusted after the view model is attached.
            sliderDenoise.AdjustSpaceWithoutLabel();

            // Shows the slider only for enabled and not automatic, the custom mode, whatever the
            // preference step set before.
            EnableDenoiseControls();
        }

        /// <summary>
        /// Handle changes to the denoise luma slider value
        /// </summary>
        /// <param name="fSliderLumaVal">The new value</param>
        private void DenoiseLumaChanged(double fSliderLumaVal)
        {
            // One slider drives both DenoiseLuma and DenoiseLumaAndChroma; it counts as a change
            // when either stored value differs. Example: luma 30, luma-and-chroma 20 and slider 30
            // still push, and both become 30.
            if (fSliderLumaVal != quality.Current.DenoiseLumaAndChroma.fValue || fSliderLumaVal != quality.Current.DenoiseLuma.fValue)
            {
                // Both fields receive the same float value, keeping them equal after any slider
                // move.
                quality.Current.DenoiseLuma.fValue = (float)fSliderLumaVal;
                quality.Current.DenoiseLumaAndChroma.fValue = (float)fSliderLumaVal;
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Show or hide the denoise slider
        /// </summary>
        private void EnableDenoiseControls()
        {
            // Collapses first and then shows only for enable 1 with automatic detection off.
            sliderDenoise.Visibility = Visibility.Collapsed;
            if (IsDenoiseEnabled() && !IsOptimalDenoiseEnabled())
                sliderDenoise.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Handles the change to the denoise option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void DenoisePreferenceChanged(string selectedItem)
        {
            // An empty pick returns before any flag or visibility change.
            if (selectedItem.Equals(string.Empty))
                return;

            bool bChanged = false;
            // Same mapping as sharpness: application sets enable 0 and auto 0, auto sets both to
            // 1, custom sets enable 1 and auto 0.
            if (selectedItem.Equals(Utils.LoadResource("ApplicationSettings")))
            {
                if (0 != quality.Current.bEnableNoiseReduction)
                {
                    quality.Current.bEnableNoiseReduction = 0;
                    bChanged = true;
                }
                if (0 != quality.Current.bEnableDenoiseAutoDetect)
                {
                    quality.Current.bEnableDenoiseAutoDetect = 0;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("MediaDriverAutoSettings")))
            {
                if (1 != quality.Current.bEnableNoiseReduction)
                {
                    quality.Current.bEnableNoiseReduction = 1;
                    bChanged = true;
                }
                if (1 != quality.Current.bEnableDenoiseAutoDetect)
                {
                    quality.Current.bEnableDenoiseAutoDetect = 1;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("MediaDriverCustomSettings")))
            {
                if (1 != quality.Current.bEnableNoiseReduction)
                {
                    quality.Current.bEnableNoiseReduction = 1;
                    bChanged = true;
                }
                if (0 != quality.Current.bEnableDenoiseAutoDetect)
                {
                    quality.Current.bEnableDenoiseAutoDetect = 0;
                    bChanged = true;
                }
            }

            // Visibility is set before the push and on every pick, changed or not.
            EnableDenoiseControls();
            // The driver is written only when a flag changed.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        ///  Update the GUI information for denoise
        /// </summary>
        private void UpdateDenoiseControls()
        {
            // Selects the mode entry first, then moves the slider to the stored luma value.
            UpdateDenoisePreferences();
            UpdateLumaChromaOptions();
        }

        /// <summary>
        /// Restore all the denoise values to defaults
        /// </summary>
        private void RestoreDenoiseValues()
        {
            // Writes Current only; OnRestore pushes afterwards.
            quality.Current.bEnableNoiseReduction = quality.Current.bEnableNoiseReductionDef;
            quality.Current.bEnableDenoiseAutoDetect = quality.Current.bEnableDenoiseAutoDetectDef;
            // Also resets dwNoiseReductionType, which both RestoreStatus and CompareWithBackUp
            // compare.
            quality.Current.dwNoiseReductionType = quality.Current.dwNoiseReductionTypeDef;
            quality.Current.DenoiseLuma.fValue = quality.Current.DenoiseLuma.fDefault;
            quality.Current.DenoiseLumaAndChroma.fValue = quality.Current.DenoiseLumaAndChroma.fDefault;
        }

        /// <summary>
        /// Init all the options available for denoise control
        /// </summary>
        private void InitDenoisePreferences()
        {
            // No driver-support check here because InitDenoiseControls has already returned when
            // denoise is unsupported; this checks only the title and mode labels.
            if (Utils.LoadResource("MediaNoise").Equals("")
                || (Utils.LoadResource("ApplicationSettings").Equals("") &&
                    Utils.LoadResource("MediaDriverAutoSettings").Equals("")
                    && Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
            {
                denoiseControl.Visibility = System.Windows.Visibility.Collapsed;
                sliderDenoise.Visibility = Visibility.Collapsed;
                UpdateDenoiseGridVisibility();
                return;
            }

            // A new list is built on every call rather than cached, then empty labels are removed
            // as for sharpness.
            ObservableCollection<string> list = new ObservableCollection<string>();
            list.Add(Utils.LoadResource("ApplicationSettings"));
            list.Add(Utils.LoadResource("MediaDriverAutoSettings"));
            list.Add(Utils.LoadResource("MediaDriverCustomSettings"));

            if ((Utils.LoadResource("ApplicationSettings").Equals("")))
                list.Remove(Utils.LoadResource("ApplicationSettings"));

            if ((Utils.LoadResource("MediaDriverAutoSettings").Equals("")))
                list.Remove(Utils.LoadResource("MediaDriverAutoSettings"));

            if ((Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
                list.Remove(Utils.LoadResource("MediaDriverCustomSettings"));

            // Same selection rule as sharpness: disabled picks application, falling back to auto
            // then custom; automatic picks auto, falling back to the first entry; otherwise
            // custom, falling back to the first entry with the slider hidden.
            if (false == IsDenoiseEnabled())
            {
                if (Utils.LoadResource("ApplicationSettings").Equals(""))
                {
                    if (Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
                        denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, Utils.LoadResource("MediaDriverCustomSettings"), new MouseDownDelegate(DenoisePreferenceChanged));
                    else
                        denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, Utils.LoadResource("MediaDriverAutoSettings"), new MouseDownDelegate(DenoisePreferenceChanged));
                }
                else
                {
                    denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, list[0], new MouseDownDelegate(DenoisePreferenceChanged));
                }
            }
            else if (IsOptimalDenoiseEnabled())
            {
                if (Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
                {
                    denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, list[0], new MouseDownDelegate(DenoisePreferenceChanged));
                }
                else
                {
                    denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, Utils.LoadResource("MediaDriverAutoSettings"), new MouseDownDelegate(DenoisePreferenceChanged));
                }
            }
            else
            {
                if (!Utils.LoadResource("MediaDriverCustomSettings").Equals(""))
                { 
                    denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, Utils.LoadResource("MediaDriverCustomSettings"), new MouseDownDelegate(DenoisePreferenceChanged));
                }
                else
                {
                    denoiseControl.Init(Utils.LoadResource("MediaNoise"), list, list[0], new MouseDownDelegate(DenoisePreferenceChanged));
                    // Collapsing here is later overridden by EnableDenoiseControls in the calling
                    // InitDenoiseControls.
                    sliderDenoise.Visibility = Visibility.Collapsed;
                }
            }
            // The tooltip joins four resource parts with no separator.
            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_NoiseReduct_1") + Utils.LoadResource("TT_Video_ImageEnhance_NoiseReduct_2") + Utils.LoadResource("TT_Video_ImageEnhance_NoiseReduct_3") + Utils.LoadResource("TT_Video_ImageEnhance_NoiseReduct_4");
            denoiseControl.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(denoiseControl, strTooltip);
        }

        /// <summary>
        /// Update the available denoise options and the selected option
        /// </summary>
        private void UpdateDenoisePreferences()
        {
            // Same hide rule as InitDenoisePreferences.
            if (Utils.LoadResource("MediaNoise").Equals("")
                || (Utils.LoadResource("ApplicationSettings").Equals("") &&
                    Utils.LoadResource("MediaDriverAutoSettings").Equals("")
                    && Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
            {
                denoiseControl.Visibility = System.Windows.Visibility.Collapsed;
                sliderDenoise.Visibility = Visibility.Collapsed;
                UpdateDenoiseGridVisibility();
                return;
            }

            // This local list holds only the application and auto labels and serves solely as the
            // last-resort selection source.
            ObservableCollection<string> list = new ObservableCollection<string>();
            list.Add(Utils.LoadResource("ApplicationSettings"));
            list.Add(Utils.LoadResource("MediaDriverAutoSettings"));

            if ((Utils.LoadResource("ApplicationSettings").Equals("")))
                list.Remove(Utils.LoadResource("ApplicationSettings"));

            if ((Utils.LoadResource("MediaDriverAutoSettings").Equals("")))
                list.Remove(Utils.LoadResource("MediaDriverAutoSettings"));

            if ((Utils.LoadResource("MediaDriverCustomSettings").Equals("")))
                list.Remove(Utils.LoadResource("MediaDriverCustomSettings"));
         
            // Tries the modes in order: disabled with a nonempty application label, then automatic
            // with a nonempty auto label, then any nonempty custom label. Example: enable 0 with
            // an empty application label skips to the automatic test, and if that fails a nonempty
            // custom label is selected.
            if (false == IsDenoiseEnabled() && !Utils.LoadResource("ApplicationSettings").Equals(""))
            {
                denoiseControl.Select(Utils.LoadResource("ApplicationSettings"));
            }
            else if (IsOptimalDenoiseEnabled() && !Utils.LoadResource("MediaDriverAutoSettings").Equals(""))
            {
                denoiseControl.Select(Utils.LoadResource("MediaDriverAutoSettings"));
            }
            else if (!Utils.LoadResource("MediaDriverCustomSettings").Equals(""))
            {
                denoiseControl.Select(Utils.LoadResource("MediaDriverCustomSettings"));
            }
            else
            {
                // Reached only when the custom label is empty; the guard above then guarantees a
                // nonempty application or auto label, so the list holds at least one item.
                denoiseControl.Select(list[0]);
            }
        }

        /// <summary>
        /// Show or hide the luma and chroma options
        /// </summary>
        private void UpdateDenoiseGridVisibility()
        {
        }

        /// <summary>
        /// Update luma and chroma option slider values
        /// </summary>
        private void UpdateLumaChromaOptions()
        {
            (sliderDenoise.DataContext as GfxSliderControlViewModel).Value = quality.Current.DenoiseLuma.fValue;
        }
        #endregion

        #region Adaptive Contract Enhancement

        /// <summary>
        /// Checks if Adaptive Contrast Enhancement is supported
        /// </summary>
        /// <returns>If Adaptive Contrast Enhancement is supported</returns>
        private bool IsAceSupported()
        {
            // Driver support flag for adaptive contrast enhancement.
            return quality.IsACESupported;
        }

        /// <summary>
        /// Checks if Adaptive Contrast Enhancement is enabled
        /// </summary>
        /// <returns>If Adaptive Contrast Enhancement is enabled</returns>
        private bool IsAceEnabled()
        {
            // Only a flag value of 1 counts as enabled.
            if (1 != quality.Current.bAutoContrastEnhancement)
                return false;

            return true;
        }

        /// <summary>
        /// Initiate the Adaptive Contrast Enhancement on the GUI
        /// </summary>
        private void InitAceControls()
        {
            // Hidden when unsupported or when the title, Enable or Disable label is empty; the
            // slider model is then not built either, so UpdateAceControls tests aceList first.
            if (!IsAceSupported() || Utils.LoadResource("MediaImageEnhACE").Equals("")
                || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals(""))
            {
                aceControl.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // Built once; index 0 is Enable and index 1 Disable.
            if (aceList == null)
            {
                aceList = new ObservableCollection<string>();
                aceList.Add(Utils.LoadResource("Enable"));
                aceList.Add(Utils.LoadResource("Disable"));
            }

            // Chooses the entry matching the current flag.
            string selectedItem = (IsAceEnabled()) ? aceList[0] : aceList[1];
            this.aceControl.Init(Utils.LoadResource("MediaImageEnhACE"), aceList, 2, selectedItem, ContrastEnhancementChanged);

            // The tooltip joins the feature text, the shared off-or-disable message and a third
            // part.
            string strTooltip = Utils.LoadResource("TT_Video_ImageEnhance_AutoContrast_CheckBox")+Utils.LoadResource( "OffDisableMsg")+  Utils.LoadResource("TT_Video_ImageEnhance_AutoContrast_CheckBox_3");
            aceControl.ResizeToColumnWidth();
            ToolTipManager.SetToolTip(aceControl, strTooltip);

            // The slider model is built after the option control; slider visibility is not set
            // here but by ContrastEnhancementChanged on each Enable or Disable pick.
            sliderACEControl.DataContext = new GfxSliderControlViewModel(null,
                                                                      quality.Current.ACE.fMin,
                                                                      quality.Current.ACE.fMax,
                                                                      quality.Current.ACE.fValue,
                                                                      AceSliderChanged,
                                                                      quality.Current.ACE.fStep);
            (sliderACEControl.DataContext as GfxSliderControlViewModel).TickFrequency = quality.Current.ACE.fStep;
            (sliderACEControl.DataContext as GfxSliderControlViewModel).SmallChange = quality.Current.ACE.fStep;
            sliderACEControl.AdjustSpaceWithoutLabel();
        }

        /// <summary>
        /// Handles changes to the Adaptive Contrast Enhancement slider
        /// </summary>
        /// <param name="fsliderAceval">The new value</param>
        private void AceSliderChanged(double fsliderAceval)
        {
            // Only a value differing from the stored float is written and pushed.
            if (fsliderAceval != quality.Current.ACE.fValue)
            {
                quality.Current.ACE.fValue = (float)fsliderAceval;
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        /// <summary>
        /// Update the GUI information to reflect any change to Adaptive Contrast Enhancement
        /// </summary>
        private void UpdateAceControls()
        {
            // A null list means the control was never initialised and its slider has no view
            // model.
            if (aceList != null)
            {
                // When disabled only the option is reselected; the slider value is refreshed only
                // when enabled.
                if (false == IsAceEnabled())
                {
                    aceControl.Select(aceList[1]);
                }
                else
                {
                    aceControl.Select(aceList[0]);
                    (sliderACEControl.DataContext as GfxSliderControlViewModel).Value = quality.Current.ACE.fValue;
                }
            }
        }
          
        /// <summary>
        /// Restore all the Adaptive Contrast Enhancement values to defaults
        /// </summary>
        private void RestoreAceValues()
        {
            // Writes Current only; the push happens in OnRestore.
            quality.Current.bAutoContrastEnhancement = quality.Current.bAutoContrastEnhancementDef;
            quality.Current.ACE.fValue = quality.Current.ACE.fDefault;
        }
        #endregion

        #region Generic Methods

        /// <summary>
        /// Initialize the "Image Enhancement" page controls
        /// </summary>
        private void InitializeImageEnhancementControls()
        {
            // An empty profile label hides the whole profile grid instead of showing blank text.
            if (!Utils.LoadResource("ProfileSelect").Equals(""))
                txtProfile.Text = Utils.LoadResource("ProfileSelect");
            else
                gridProfile.Visibility = System.Windows.Visibility.Collapsed;

            // Each feature initialises on its own state; UpdateRestoreControl runs last so the
            // restore button reflects Current after any callbacks raised during init.
            InitSharpnessControls();
            InitSkinToneControls();
            InitImageStabilizaitonControls();
            InitDenoiseControls();
            InitAceControls();
            InitFMDControls();
            UpdateRestoreControl();
        }
        #endregion
        #region Image Stabilization Methods
        /// <summary>
        /// Update the GUI to use the new Image Stabilization preference
        /// </summary>
        private void UpdateImageStabilizationControls()
        {
            // Selects by label text loaded from resources rather than from imageStabilizationList,
            // and UpdateUIControls calls it without checking whether that list was built.
            if (false == IsImageStabilizationEnabled())
            {
                imageStabilizationControl.Select(Utils.LoadResource("Disable"));
                return;
            }
            imageStabilizationControl.Select(Utils.LoadResource("Enable"));
        }

        private void RestoreImageStabilizationValues()
        {
            // Writes Current only; the push happens in OnRestore.
            quality.Current.bImageStabilization = quality.Current.bImageStabilizationDef;
        }
        #endregion
        #region Generic Update Methods
        /// <summary>
        /// Update all the GUI elements to the new driver settings
        /// </summary>
        private void UpdateUIControls()
        {
            // Update methods only reselect existing controls and refresh slider values, so a
            // feature whose Init method built no list or view model is skipped.
            UpdateSharpnessControls();
            // skinToneList is built only when skin tone passed its support and label checks, and
            // the slider model exists in the same case.
            if (null != skinToneList)
            {
                UpdateSkinToneControls();
            }
            UpdateImageStabilizationControls();
            // Denoise is gated on driver support rather than on a list, since its option list is
            // local and its slider model is built only when supported.
            if (IsDenoiseSupported())
            {
                UpdateDenoiseControls();
            }
            // UpdateAceControls does its own null check on aceList.
            UpdateAceControls();
            if (null != fmdList)
            {
                UpdateFmdControls();
            }
        }
        #endregion

        #region Skin Tone Methods
        /// <summary>
        /// Handles the change to the Skin Tone option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void SkinTonePreferenceChanged(string selectedItem)
        {
            // Same pattern as the other Enable/Disable handlers: write the flag only when it
            // differs, push only on change.
            bool bChanged = false;
            if (selectedItem.Equals(Utils.LoadResource("Enable")))
            {
                if (1 != quality.Current.bSkinToneEnhancement)
                {
                    quality.Current.bSkinToneEnhancement = 1;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("Disable")))
            {
                if (0 != quality.Current.bSkinToneEnhancement)
                {
                    quality.Current.bSkinToneEnhancement = 0;
                    bChanged = true;
                }
            }

            // Push, restore-button refresh and apply, cancel and save buttons follow only a real
            // change.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
            // Slider visibility follows the flag after every pick, changed or not.
            EnableSkinToneControls(IsSkinToneEnabled());
        }

        /// <summary>
        /// Update the Skin Tone GUI to use the latest driver information
        /// </summary>
        private void UpdateSkinToneControls()
        {
            // The slider value is refreshed only when the feature is enabled.
            if (1 == quality.Current.bSkinToneEnhancement)
            {
                skinToneControl.Select(Utils.LoadResource("Enable"));
                (sliderSkinTone.DataContext as GfxSliderControlViewModel).Value = quality.Current.SkinTone.fValue;
            }
            else
            {
                skinToneControl.Select(Utils.LoadResource("Disable"));
            }
        }

        /// <summary>
        /// Show or hide the skin tone slider
        /// </summary>
        /// <param name="bEnable">Whether to show or hide it</param>
        private void EnableSkinToneControls(bool bEnable)
        {
            // Called from SkinTonePreferenceChanged with the current enable flag.
            if (bEnable)
            {
                sliderSkinTone.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                sliderSkinTone.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
        #region Contrast Enhancement Methods

        /// <summary>
        /// Handles the change to the Adaptive Contrast Enhancement option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void ContrastEnhancementChanged(string selectedItem)
        {
            // Slider visibility is set for any Enable or Disable pick, even when the flag already
            // matched; unlike image stabilization and film mode, this handler does not change the
            // preview sample.
            bool bChanged = false;
            if (selectedItem.Equals(Utils.LoadResource("Enable")))
            {
                if (1 != quality.Current.bAutoContrastEnhancement)
                {
                    quality.Current.bAutoContrastEnhancement = 1;
                    bChanged = true;
                }
                // The adaptive contrast slider is shown only while Enable is picked.
                sliderACEControl.Visibility = System.Windows.Visibility.Visible;
            }
            else if (selectedItem.Equals(Utils.LoadResource("Disable")))
            {
                if (0 != quality.Current.bAutoContrastEnhancement)
                {
                    quality.Current.bAutoContrastEnhancement = 0;
                    bChanged = true;
                }
                sliderACEControl.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The driver is written only when the flag changed.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }
        #endregion
        #region Film Mode Detection (FMD) Methods

        /// <summary>
        /// Handles the change to the Film Mode detection option
        /// </summary>
        /// <param name="selectedItem">The new option</param>
        private void FilmModeDetectionChanged(string selectedItem)
        {
            // Records whether the flag write happened.
            bool bChanged = false;
            // Once loaded, this pick moves the preview to sample index 1, even when the option did
            // not change.
            if (bVideoRestore)
            {
                cmbIEPreviewSamples.SelectedIndex = 1;
            }
            if (selectedItem.Equals(Utils.LoadResource("Enable")))
            {
                if (1 != quality.Current.bFilmModeDetection)
                {
                    quality.Current.bFilmModeDetection = 1;
                    bChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("Disable")))
            {
                if (0 != quality.Current.bFilmModeDetection)
                {
                    quality.Current.bFilmModeDetection = 0;
                    bChanged = true;
                }
            }
            // Push and button refresh follow only a real change.
            if (bChanged)
            {
                SetMediaImageEnhancement();
                UpdateRestoreControl();
                UpdateApplyCancelSaveButtons(true);
            }
        }

        #endregion

        #region Set up
        /// <summary>
        /// Performs all necessary calls to set the driver settings.
        /// </summary>
        private void SetMediaImageEnhancement()
        {
            // Handlers, OnRestore and OnCancel push Current through this wrapper;
            // UpdateImageEnhancementPage calls quality.Set directly.
            quality.Set();
        }

        #endregion
        /// <summary>
        /// Shows or hides the Apply and Cancel buttons
        /// </summary>
        /// <param name="bShow">Whether to show or hide the buttons</param>
        public void UpdateApplyCancelSaveButtons(bool bShow)
        {
            //Get the Apply Button instance and update
            MediaMainPage.UpdateApplyAndCancelButtons(bShow);
            //Update the Save as button
            if (Utils.MediaMainPageInstance() != null)
            {
                // The apply and cancel buttons are updated through a static member of
                // MediaMainPage, while the save button needs the page instance, which may be null
                // and is checked first.
                Utils.MediaMainPageInstance().UpdateSaveButton(bShow);
            }
        }

        /// <summary>
        /// Shows or hides the Restore button
        /// </summary>
        public void UpdateRestoreControl()
        {
            // Enables the restore button when any setting differs from its default and disables it
            // otherwise.
            if (RestoreStatus())
            {
                MediaMainPage.UpdateImageRestoreButton(true);
            }
            else
            {
                MediaMainPage.UpdateImageRestoreButton(false);
            }
        }

        /// <summary>
        /// Checks whether the Restore button can be used
        /// </summary>
        /// <returns>Whether the button can be pressed</returns>
        public bool RestoreStatus()
        {
            // Stays false when quality is null.
            bool hasChanges = false;

            if (null != quality)
            {
                // Any one of fourteen checks differing from its default enables restore; ranges
                // compare only fValue against fDefault, with exact float comparison. Example:
                // SkinTone.fValue 55 against a default of 50 returns true even when every flag
                // matches.
                if (quality.Current.bFilmModeDetection != quality.Current.bEnableFMDDef
                    || quality.Current.bEnableNoiseReduction != quality.Current.bEnableNoiseReductionDef
                    || quality.Current.bImageStabilization != quality.Current.bImageStabilizationDef
                    || quality.Current.bSkinToneEnhancement != quality.Current.bSkinToneEnhancementDef
                    || quality.Current.SkinTone.fDefault != quality.Current.SkinTone.fValue
                    || quality.Current.bAutoContrastEnhancement != quality.Current.bAutoContrastEnhancementDef
                    || quality.Current.ACE.fDefault != quality.Current.ACE.fValue
                    || quality.Current.bEnableSharpness != quality.Current.bEnableSharpnessDef
                    || quality.Current.Sharpness.fValue != quality.Current.Sharpness.fDefault
                    || quality.Current.DenoiseLuma.fValue != quality.Current.DenoiseLuma.fDefault
                    || quality.Current.DenoiseLumaAndChroma.fValue != quality.Current.DenoiseLumaAndChroma.fDefault
                    || quality.Current.bOptimalSharpness != quality.Current.bOptimalSharpnessDef // Optimal sharpness checkbox
                    || quality.Current.bEnableDenoiseAutoDetect != quality.Current.bEnableDenoiseAutoDetectDef // Noise reduction checkbox
                    || quality.Current.dwNoiseReductionType != quality.Current.dwNoiseReductionTypeDef)
                {
                    // A single differing field is enough; the remaining checks are
                    // short-circuited.
                    hasChanges = true;
                }
            }
            return hasChanges;
        }

        /// <summary>
        /// Restores the Film Mode Detection value to its default
        /// </summary>
        private void RestoreFmdValues()
        {
            // Film mode uses the default field named bEnableFMDDef, the same one RestoreStatus
            // compares against.
            quality.Current.bFilmModeDetection = quality.Current.bEnableFMDDef;
        }

        /// <summary>
        /// Restores the Skin Tone values to their defaults
        /// </summary>
        private void RestoreSkinToneValues()
        {

            // Writes Current only; OnRestore pushes afterwards.
            quality.Current.bSkinToneEnhancement = quality.Current.bSkinToneEnhancementDef;
            quality.Current.SkinTone.fValue = quality.Current.SkinTone.fDefault;
        }

        /// <summary>
        /// Restores the driver to the application default settings
        /// </summary>
        public void OnRestore()
        {
            // Cleared so option callbacks raised by UpdateUIControls do not switch the preview
            // sample.
            bVideoRestore = false;
            // All six features are reset in Current before a single driver push.
            RestoreSharpnessValues();
            RestoreSkinToneValues();
            RestoreImageStabilizationValues();
            RestoreDenoiseValues();
            RestoreFmdValues();
            RestoreAceValues();

            // The driver is updated whether or not the page is on screen.
            SetMediaImageEnhancement();
            // Controls are re-synced only when the page is visible; a hidden page picks up the
            // values through its next load.
            if (IsVisible)
            {
                UpdateUIControls();
            }
            // Set back before the button refresh, so later user picks resume switching the preview
            // sample.
            bVideoRestore = true;
            // Restore state is recomputed from the reset values, and the apply, cancel and save
            // buttons are shown.
            UpdateRestoreControl();
            UpdateApplyCancelSaveButtons(true);
        }

        /// <summary>
        /// Snapshot that OnCancel returns to and CompareWithBackUp and CompareWithBackup compare
        /// against; callers take it at the point Cancel should return to.
        /// </summary>
        public void BackUpImageEnhancementValues()
        {
            quality.Backup = quality.Current;
        }

        /// <summary>
        /// Copies the page's Current settings into the profile record passed by reference.
        /// </summary>
        public void UpdateMediaImageInfoToProfile(ref _CUI_PROFILE_DATA currentSelectedProfileData)
        {
            currentSelectedProfileData.VideoInfo.quality = this.quality.Current;
        }

        /// <summary>
        /// Does nothing when Current already matches Backup, so then there is no driver write and
        /// no control or button refresh.
        /// </summary>
        public void OnCancel(bool reloadControls = true)
        {
            if (!CompareWithBackUp())
            {
                // Cleared so selection callbacks during the refresh do not switch the preview
                // sample.
                bVideoRestore = false;
                // Backup replaces Current before the push, so the driver receives the backed-up
                // values.
                quality.Current = quality.Backup;
                SetMediaImageEnhancement();

                // Setting this to false will update all the values without reloading the controls
                if (reloadControls)
                {
                    UpdateUIControls();
                }
                // The restore button is recomputed against the defaults for the backed-up values.
                UpdateRestoreControl();
                bVideoRestore = true;
            }
        }

        /// <summary>
        /// Returns true only when all five ranges match through Utils.AreEqual and all nine flags
        /// match; returns false when quality is null.
        /// </summary>
        private bool CompareWithBackUp()
        {
            // Stays false unless every comparison below succeeds.
            bool bSame = false;

            if (null != quality)
            {
                if (Utils.AreEqual(quality.Backup.Sharpness, quality.Current.Sharpness)
                    && Utils.AreEqual(quality.Backup.SkinTone, quality.Current.SkinTone)
                    && Utils.AreEqual(quality.Backup.ACE, quality.Current.ACE)
                    && Utils.AreEqual(quality.Backup.DenoiseLuma, quality.Current.DenoiseLuma)
                    && Utils.AreEqual(quality.Backup.DenoiseLumaAndChroma, quality.Current.DenoiseLumaAndChroma)
                    && quality.Backup.bEnableSharpness == quality.Current.bEnableSharpness
                    && quality.Backup.bOptimalSharpness == quality.Current.bOptimalSharpness
                    && quality.Backup.bImageStabilization == quality.Current.bImageStabilization
                    && quality.Backup.bSkinToneEnhancement == quality.Current.bSkinToneEnhancement
                    && quality.Backup.dwNoiseReductionType == quality.Current.dwNoiseReductionType
                    && quality.Backup.bEnableDenoiseAutoDetect == quality.Current.bEnableDenoiseAutoDetect
                    && quality.Backup.bEnableNoiseReduction == quality.Current.bEnableNoiseReduction
                    && quality.Backup.bAutoContrastEnhancement == quality.Current.bAutoContrastEnhancement
                    && quality.Backup.bFilmModeDetection == quality.Current.bFilmModeDetection)  
                {
                    bSame = true;
                }
                else
                {
                    bSame = false;
                }
              
            }

            return bSame;
        }
        /// <summary>
        /// compare current driver settings with video quality values
        /// </summary>
        /// <param name="videoQuality">_UI_VIDEO_QUALITY parameter as reference</param>
        /// <returns>true if current panel driver settings are same as video quality values, otherwise false</returns>
        public bool CompareWithBackup(ref _CUI_VIDEO_QUALITY videoQuality)
        {
            // This compares a given quality record, such as a profile, against the backup rather
            // than the current values.
            bool bSame = false;

            // Spelled like CompareWithBackUp but with a lowercase u; takes the record by reference
            // and runs the same fourteen comparisons, returning false when quality is null.
            if (null != quality)
            {
                if (Utils.AreEqual(videoQuality.Sharpness, quality.Backup.Sharpness)
                    && Utils.AreEqual(videoQuality.SkinTone, quality.Backup.SkinTone)
                    && Utils.AreEqual(videoQuality.ACE, quality.Backup.ACE)
                    && Utils.AreEqual(videoQuality.DenoiseLuma, quality.Backup.DenoiseLuma)
                    && Utils.AreEqual(videoQuality.DenoiseLumaAndChroma, quality.Backup.DenoiseLumaAndChroma)
                    && videoQuality.bEnableSharpness == quality.Backup.bEnableSharpness
                    && videoQuality.bOptimalSharpness == quality.Backup.bOptimalSharpness
                    && videoQuality.bImageStabilization == quality.Backup.bImageStabilization
                    && videoQuality.bSkinToneEnhancement == quality.Backup.bSkinToneEnhancement
                    && videoQuality.dwNoiseReductionType == quality.Backup.dwNoiseReductionType
                    && videoQuality.bEnableDenoiseAutoDetect == quality.Backup.bEnableDenoiseAutoDetect
                    && videoQuality.bEnableNoiseReduction == quality.Backup.bEnableNoiseReduction
                    && videoQuality.bAutoContrastEnhancement == quality.Backup.bAutoContrastEnhancement
                    && videoQuality.bFilmModeDetection == quality.Backup.bFilmModeDetection)
                {
                    bSame = true;
                }
                else
                {
                    bSame = false;
                }

            }

            return bSame;
        }

        /// <summary>
        /// Sets up the silent looping preview and fills the sample combo box from the sample list
        /// kept in static MediaMainPage members; an exception at any step ends the setup silently,
        /// skipping the remaining steps.
        /// </summary>
        private void LoadLivePreviewSamples()
        {
            try
            {
                // Preview title and tooltip come from resources through a label view model.
                previewTitleQuality.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("Preview"));
                ToolTipManager.SetToolTip(previewTitleQuality, Utils.LoadResource("TT_Video_Global_Display_Window_IGX"));
                btnIEPreviewBrowse.Content = Utils.LoadResource("MediaBrowse");
                // Manual behaviour leaves playback to code: the element's Loaded handler starts it
                // and MediaEnded restarts it, giving a muted loop.
                qualityMP.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
                qualityMP.UnloadedBehavior = System.Windows.Controls.MediaState.Manual;
                qualityMP.MediaEnded += new RoutedEventHandler(qualityMP_MediaEnded);
                qualityMP.Loaded += new RoutedEventHandler(qualityMP_MediaLoaded);
                qualityMP.IsMuted = true;

                // Default folder for the built-in samples, used only when no sample path is set
                // yet.
                string strOnlineSamples = MediaUtils.VideosPath();
                    
                // The sample list lives in static MediaMainPage members, so it is built only while
                // that list is null and is shared with other pages.
                if (MediaMainPage.samplesList == null)
                {
                    MediaMainPage.samplesList = new ObservableCollection<string>();
                    MediaMainPage.cuiList = new ObservableCollection<string>();
                    if (string.Empty == MediaMainPage.sampleFilesPath)
                        MediaMainPage.sampleFilesPath = strOnlineSamples;

                    // samplesList and cuiList get the same built-in paths; cuiList keeps only
                    // these, so browsed files can be told apart from built-in samples later.
                    foreach (string VideoName in MediaMainPage.strCUIVideos)
                    {
                        // Paths are joined with a backslash; a folder ending in one would yield a
                        // doubled separator.
                        MediaMainPage.samplesList.Add(MediaMainPage.sampleFilesPath + "\\" + VideoName);
                        MediaMainPage.cuiList.Add(MediaMainPage.sampleFilesPath + "\\" + VideoName);
                    }
                }
                    
                if (MediaMainPage.samplesList != null)
                {
                    // Clearing ItemsSource before assigning the same collection forces the combo
                    // box to rebind.
                    cmbIEPreviewSamples.ItemsSource = null;
                    cmbIEPreviewSamples.ItemsSource = MediaMainPage.samplesList;

                    // A last selection that is a built-in sample resets to index 0 rather than
                    // being reselected; a browsed file is reselected by value. Example: last
                    // selected built-in sample three gives index 0.
                    if (string.Empty != MediaMainPage.strLastSelectedVideo )
                    {
                        if (MediaMainPage.cuiList.Contains(MediaMainPage.strLastSelectedVideo))
                        { 
                             cmbIEPreviewSamples.SelectedIndex = 0;
                        }
                        else
                        {
                            cmbIEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                        }
                    }
                    else
                    {
                        // With no last selection, a saved path is used only if the file exists on
                        // disk; otherwise the first sample is chosen.
                        string strCurrentPath = MediaMainPage.GetLastVideoSelectionPath();
                        if (File.Exists(strCurrentPath))
                        {
                            cmbIEPreviewSamples.SelectedItem = strCurrentPath;
                        }
                        else
                        {
                            cmbIEPreviewSamples.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Lets the user add a video file to the shared sample list and select it, which loads it
        /// through QualitySamplechanged.
        /// </summary>
        private void Browse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string selectedFile = string.Empty;
            // The dialog object is disposed when the block ends.
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                // The dialog opens in the current sample folder and offers wmv, mp4 and avi files.
                dialog.InitialDirectory = MediaMainPage.sampleFilesPath;
                dialog.Filter = "Video Files(*.wmv,*.mp4,*.avi)|*.wmv;*.mp4;*.avi";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = false;
                dialog.AddExtension = true;
                if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
                {
                    // A file is accepted only when OpenFile returns a stream.
                    if (null != dialog.OpenFile())
                        selectedFile = dialog.FileName;
                }
            }

            // A cancelled dialog leaves selectedFile empty and nothing changes.
            if (string.Empty != selectedFile)
            {
                // A new path is appended and the combo box rebound; a known path is just
                // reselected, so there are no duplicates.
                if (!MediaMainPage.samplesList.Contains(selectedFile))
                {
                    MediaMainPage.samplesList.Add(selectedFile);
                    cmbIEPreviewSamples.ItemsSource = null;
                    cmbIEPreviewSamples.ItemsSource = MediaMainPage.samplesList;
                    MediaMainPage.strLastSelectedVideo = selectedFile;
                    // Setting SelectedItem raises QualitySamplechanged, which loads the clip.
                    cmbIEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                }
                else
                {
                    MediaMainPage.strLastSelectedVideo = selectedFile;
                    cmbIEPreviewSamples.SelectedItem = MediaMainPage.strLastSelectedVideo;
                }
            }
        }

        /// <summary>
        /// Loads the selected sample into the preview element, or drops it from the shared list
        /// when the file is gone.
        /// </summary>
        private void QualitySamplechanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means no selection, as after ItemsSource is cleared, and is ignored.
            if (cmbIEPreviewSamples.SelectedIndex != -1)
            {
                string selectedSample = cmbIEPreviewSamples.SelectedItem.ToString();
                // Only a file that exists on disk is loaded.
                if (File.Exists(selectedSample))
                { 

                  qualityMP.Source = new Uri(selectedSample);

                  // Saved so the next page load reselects this file.
                  MediaMainPage.strLastSelectedVideo = selectedSample;
                }
                else
                {
                    // Removing the missing path and falling back to index 0 raises this handler
                    // again for the first entry; if that file is missing too, the same step
                    // repeats on the next item.
                    MediaMainPage.samplesList.Remove(selectedSample);
                    cmbIEPreviewSamples.SelectedIndex = 0;
                }
            }
        }

        private void qualityMP_MediaLoaded(object sender, RoutedEventArgs e)
        {
            // Starts playback when the media element itself is loaded, since manual behaviour does
            // not start it.
            qualityMP.Play();
        }

        private void qualityMP_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Stopping rewinds to the start and Play starts again, so the clip loops.
            qualityMP.Stop();
            qualityMP.Play();
        }

        #endregion
        #region
        /// <summary>
        /// Handles the page's Size Change event 
        /// </summary>
        private void MediaImageEnhancementPageSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Keeps the content grid matching the page's new size.
            contentGrid.Width = e.NewSize.Width;
            contentGrid.Height = e.NewSize.Height;
        }


        /// <summary>
        /// Replaces Current with the given record and pushes it straight to the driver; Backup is
        /// left untouched, so a later Cancel still returns to the backup values.
        /// </summary>
        public void UpdateImageEnhancementPage(ref igfxDHNLib._CUI_VIDEO_QUALITY videoQuality, bool reloadControls = true)
        {
            this.quality.Current = videoQuality;
            this.quality.Set();

            // Setting this to false will update all the values without reloading the controls
            if (reloadControls)
            {
                // While the controls are rebuilt, bVideoRestore is false so init callbacks do not
                // switch the preview sample.
                bVideoRestore = false;
                InitializeImageEnhancementControls();
                bVideoRestore = true;
            }

            // Restore state is recomputed against the defaults in every case, even when the
            // controls were not rebuilt.
            UpdateRestoreControl();
        }

        private void ComboBoxProfilePreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void ProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        private void MediaImageEnhancementPageUnLoaded(object sender, RoutedEventArgs e)
        {
            // Stops the looping preview when the page leaves the visual tree.
            qualityMP.Stop();
        }
    }
}
