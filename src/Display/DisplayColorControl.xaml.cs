using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GfxUI.DataHandler;
using igfxDHNLib;
using igfxLHMLib;
using Resources;
using GfxUI.CustomControls;
using System.Diagnostics;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.ViewModels;

namespace GfxUI.Display
{
    /// <summary>
    /// Display Color UI Control.
    /// </summary>
    public partial class DisplayColorControl : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the two preview sample names; index 0 maps to the GammaBloom image and index 1 to
        /// the balloons image in previewImageChanged. It stays null until InitializeColorPage runs.
        /// </summary>
        private ObservableCollection<string> previewImageListItems = null;
        private ObservableCollection<string> colorimetryItemsList = null;
        private ObservableCollection<string> narrowGamutList = null;
        private ObservableCollection<string> laceList = null;
        /// <summary>
        /// Holds the per-display color state; every slider and option handler below reads from and
        /// writes to this instance.
        /// </summary>
        private DataHandler.DisplayColor colorClass;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Guard flags, one per control group. Each is true only while its Load* method is filling
        /// controls, and the matching change handler does nothing while it is set.
        /// </summary>
        private bool mBasicColorInit = false;
        private bool mHueInit = false;
        private bool mSatInit = false;
        private bool mColorimetryInit = false;
        private bool mWideGamutInit = false;
        private bool mNarrowGamutInit = false;
        private bool mLACEInit = false;
        /// <summary>
        /// Current channel from comboBoxColorChannel, stored as a ColorOptions integer. Brightness,
        /// contrast and ApplyColor use it to decide which channel they affect.
        /// </summary>
        private int selectedColorOption = (int)ColorOptions.AllColor;
        public int SelectedColorOption
        {
            get { return selectedColorOption; }
            set { selectedColorOption = value; }
        }
        /// <summary>
        /// Last LACE state read by LoadLaceControls. LoadColorData resets it to an empty struct
        /// until the next LACE load.
        /// </summary>
        _CUI_DISPLAY_LACE displayLACE;

        /// <summary>
        /// The numeric values match the order in which InitializeColorPage adds the channel combo
        /// items. ReloadColorData relies on that order to turn a combo index into an option.
        /// </summary>
        public enum ColorOptions
        {
            AllColor = 0,
            Red = 1,
            Green = 2,
            Blue = 3
        }
        /// <summary>
        /// Callback function to notify display settings window of selection change event
        /// </summary>
        public GfxUtils.SelectionChangedDelegate ColorDepthSelectionChangedCallBack;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayColorControl"/> class.
        /// </summary>
        public DisplayColorControl()
        {
            InitializeComponent();
            // Enables touch panning in both directions inside the scroll viewer.
            scrollViewer.PanningMode = System.Windows.Controls.PanningMode.Both;
            scrollViewer.ManipulationBoundaryFeedback += new EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(OnManipulationBoundaryFeedbackEvent);
            previewImage.Source = GfxImages.GetImageSource("GammaBloom");
            InitializeColorPage();

        }
        /// <summary>
        /// Marks boundary feedback as handled so that, in WPF, the hosting window is not shifted
        /// when a touch pan overshoots the scroll edge.
        /// </summary>
        private void OnManipulationBoundaryFeedbackEvent(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>   
        /// Display Color Control Loaded Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void DisplayColorControlLoaded(object sender, RoutedEventArgs e)
        {
            // Tooltips are set on load, and the shared Restore Defaults button is re-evaluated now
            // that IsVisible can be true.
            LoadColorPageTooltips();
            UpdateMainWindowRestoreDefaultsButton();
        }

        /// <summary>   
        /// Display Color Control Unloaded Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void DisplayColorControlUnloaded(object sender, RoutedEventArgs e)
        {
            // The Restore Defaults button on the main page is shared between pages. It is made
            // visible again so that a hidden state set by this page does not carry over to the
            // next page.
            DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the pieces that do not depend on the selected display: the color DataHandler, the
        /// preview image list and the channel combo. Channel entries whose resource text is empty
        /// are left out, so the combo can have fewer than four items.
        /// </summary>
        private void InitializeColorPage()
        {
            colorClass = new DataHandler.DisplayColor();
            previewImageListItems = new ObservableCollection<string>() { Utils.LoadResource("Sample1"), Utils.LoadResource("Sample2") };
            if (!Utils.LoadResource("ColorComboAllColors").Equals(""))
            {
                this.comboBoxColorChannel.Items.Add(Utils.LoadResource("ColorComboAllColors"));
            }
            if (!Utils.LoadResource("Red").Equals(""))
            {
                this.comboBoxColorChannel.Items.Add(Utils.LoadResource("Red"));
            }
            if (!Utils.LoadResource("Green").Equals(""))
            {
                this.comboBoxColorChannel.Items.Add(Utils.LoadResource("Green"));
            }
            if (!Utils.LoadResource("Blue").Equals(""))
            {
                this.comboBoxColorChannel.Items.Add(Utils.LoadResource("Blue"));
            }
            // Selects the first channel entry. Because the handler matches on text, this reaches
            // comboBoxColorChannelSelectionChanged as an AllColor selection when the first item is
            // the all-colors string.
            this.comboBoxColorChannel.SelectedIndex = 0;
            previewImageList.Init(null, previewImageListItems, previewImageListItems.Count, previewImageListItems[0], previewImageChanged);
            previewImageList.ResizeToColumnWidth();
        }
        /// <summary>
        /// Sets up labels, binds the control to itself, loads the color data and then shows or
        /// hides the whole page depending on gamma support. Controls are unhidden first so that a
        /// page hidden for a previous device can appear again.
        /// </summary>
        public void InitializeColorControls()
        {
            this.lblColorEnhancement.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("ColorEnhancement"));
            txtSelectColor.Text = Utils.LoadResource("SelectColor");
            this.DataContext = this;
            this.LoadColorData();
            this.UnHideColorControls();
            if (this.IsGammaSupported())
            {
                LoadBasicColorControlsAndStrings();
                LoadAdvancedColorControlsAndStrings();
            }
            else
            {
                this.HideColorControls();
            }
        }
        public void UpdateCurrentColor()
        {
            colorClass.UpdateColorSelection();
        }
        /// <summary>
        /// Refreshes the page after a device or state change. With bReload true it re-reads only
        /// the selected channel through ReloadColorData. With false it first syncs the combo to the
        /// stored channel and then reads all colors through LoadColorData.
        /// </summary>
        public void ReloadColorControls(bool bReload)
        {
            this.UnHideColorControls();

            if (bReload)
            {
                this.ReloadColorData();
            }
            else
            {
                // Setting SelectedIndex to a different value raises
                // comboBoxColorChannelSelectionChanged, which also calls
                // ReloadColorControls(false).
                comboBoxColorChannel.SelectedIndex = colorClass.GetColorSelection();
                this.LoadColorData();
            }

            if (this.IsGammaSupported())
            {
                LoadBasicColorControlsAndStrings();
                LoadAdvancedColorControlsAndStrings();
                // Restore Defaults is refreshed only on the supported path; on the other path
                // HideColorControls hides the button instead.
                this.UpdateMainWindowRestoreDefaultsButton();
            }
            else
            {
                this.HideColorControls();
            }
        }

        private void UnHideColorControls()
        {
            this.txtNoColorSupportMessage.Visibility = Visibility.Hidden; //To prevent overlap message when swiching device.
            this.gridColorPreviewControls.Visibility = Visibility.Visible;
            this.spAdvanced.Visibility = Visibility.Visible;
            // The shared main-page button is only touched while this page is shown, so other pages
            // keep their own button state.
            if (this.IsVisible)
            {
                DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Replaces the color UI with the "no color support" message. If that message's resource
        /// text is empty, the message is hidden as well and the page is left blank.
        /// </summary>
        private void HideColorControls()
        {
            txtNoColorSupportMessage.Visibility = Visibility.Visible;
            txtNoColorSupportMessage.Text = Utils.LoadResource("ColorUSBDeviceMessage");
            if (txtNoColorSupportMessage.Text.Equals(""))
            {
                this.txtNoColorSupportMessage.Visibility = Visibility.Hidden;
            }
            this.BasicColorEnhancement.Visibility = Visibility.Hidden;
            this.spAdvanced.Visibility = Visibility.Hidden;
            this.gridColorPreviewControls.Visibility = Visibility.Hidden;
            if (this.IsVisible)
            {
                DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reads all color channels for the current display and recomputes the matching index. Any
        /// exception is only printed to the debug output, so callers continue with whatever state
        /// colorClass already holds.
        /// </summary>
        public void LoadColorData()
        {
            try
            {
                colorClass.GetColor(ColorOptions.AllColor);
                colorClass.UpdateMatchingIndex();
                displayLACE = new _CUI_DISPLAY_LACE();
            }
            catch (Exception ex)
            {
                Debug.Print("LoadColorData Error: {0}", ex.Message);
            }
        }

        public void UpdateColorInfoToProfile(ref _CUI_PROFILE_DATA profileData)
        {
            colorClass.UpdateColorInfoToProfile(ref profileData);
        }

        /// <summary>
        /// Update Color Controls if profile data has Color data
        /// </summary>
        public void UpdateColorControlsWithProfileData(_CUI_COLOR_INFO[] colorDevices)
        {
            try
            {
                _CUI_COLOR_DEVICES profDeviceInfoInstance = new _CUI_COLOR_DEVICES();
                DataHandler.DisplayColor.AllocateGammaLUT(ref profDeviceInfoInstance);

                profDeviceInfoInstance.Device = new _CUI_COLOR_INFO[3];

                // Copies the three device entries and ORs their device IDs into a mask. For
                // example, IDs 0x1, 0x2 and 0x4 give ulDevices 0x7.
                for (int i = 0; i < 3; i++)
                {
                    profDeviceInfoInstance.Device[i] = new _CUI_COLOR_INFO();
                    profDeviceInfoInstance.Device[i] = colorDevices[i];

                    profDeviceInfoInstance.ulDevices |= colorDevices[i].ulDeviceID;
                }

                //Instead of copying the values from colorDevices, try reusing the code path that the color page uses to update the values.
                colorClass.SetColorData(profDeviceInfoInstance);
                // Recomputed after the new data is set so that later reads reflect the profile
                // values.
                colorClass.UpdateMatchingIndex();

                if (this.IsGammaSupported())
                {
                    LoadBasicColorControlsAndStrings();
                    LoadAdvancedColorControlsAndStrings();
                    this.UpdateMainWindowRestoreDefaultsButton();
                }

                //Set gamma for all displays after profile application.
                DataHandler.DisplayColor.SetColorForAllDisplays(ref colorDevices);
            }
            catch (Exception ex)
            {
                Debug.Print("UpdateColorControlsWithProfileData Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Syncs the combo to the channel stored in colorClass and reloads only that channel.
        /// </summary>
        public void ReloadColorData()
        {
            try
            {
                comboBoxColorChannel.SelectedIndex = colorClass.GetColorSelection();
                // Maps combo indices 0–3 to AllColor, Red, Green and Blue. Any other index, such
                // as -1 when nothing is selected, falls back to AllColor. For example,
                // SelectedIndex 2 gives ColorOptions.Green.
                ColorOptions idx = (comboBoxColorChannel.SelectedIndex == 0) ?
                                                ColorOptions.AllColor :
                                                (comboBoxColorChannel.SelectedIndex == 1) ?
                                                        ColorOptions.Red :
                                                        (comboBoxColorChannel.SelectedIndex == 2) ?
                                                                ColorOptions.Green :
                                                                (comboBoxColorChannel.SelectedIndex == 3) ?
                                                                        ColorOptions.Blue :
                                                                        ColorOptions.AllColor;
                colorClass.ReloadColor(idx);
                colorClass.UpdateMatchingIndex();
            }
            catch (Exception ex)
            {
                Debug.Print("ReloadColorData Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Builds the brightness and contrast sliders with mBasicColorInit raised, so the slider
        /// callbacks ignore the initial values. An empty ColorEnhancement string hides both the
        /// basic group and the preview.
        /// </summary>
        public void LoadBasicColorControlsAndStrings()
        {
            mBasicColorInit = true;

            if (!Utils.LoadResource("ColorEnhancement").Equals(""))
            {
                this.BasicColorEnhancement.Visibility = Visibility.Visible;

                //Brightness / Contrast controls
                LoadBrightnessControls();
                LoadContrastControls();

                LoadColorPreviewStringsAndControls();
            }
            else
            {
                this.BasicColorEnhancement.Visibility = Visibility.Hidden;
                //don't show the preview if brightness / contrast can't be shown
                this.gridColorPreviewControls.Visibility = Visibility.Hidden;
            }

            mBasicColorInit = false;
        }

        /// <summary>
        /// Builds hue, saturation, preview title, colorimetry, wide gamut, narrow gamut and LACE in
        /// that order. An exception in any step is logged and stops the remaining steps.
        /// </summary>
        public void LoadAdvancedColorControlsAndStrings()
        {
            try
            {
                // Uses the same ColorEnhancement resource check as the basic controls to decide
                // whether hue and saturation appear at all.
                if (!Utils.LoadResource("ColorEnhancement").Equals(""))
                {
                    LoadHueControls();
                    LoadSaturationControls();
                }
                else
                {
                    this.gridHueSaturation.Visibility = Visibility.Hidden;
                }
                this.previewTitle.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("Preview"));
                LoadColorimetryStringsAndControls();
                LoadWideGamutStringsAndControls();
                LoadNarrowGamutControls();

                LoadLaceControls();
            }
            catch (Exception ex)
            {
                Debug.Print("LoadAdvancedColorControlsAndStrings Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Builds the brightness slider from colorClass's current min, max, current value and step.
        /// BrightnessChanged is the callback.
        /// </summary>
        private void LoadBrightnessControls()
        {
            _COLOR_FEATURE brightness = colorClass.GetBrightness();
            sliderBrightness.DataContext = new GfxSliderControlViewModel(
                    Utils.LoadResource("Brightness"),
                    brightness.values.fMin,
                    brightness.values.fMax,
                    brightness.values.fCurrent,
                    BrightnessChanged,
                    brightness.values.fStep);
        }

        private void LoadContrastControls()
        {
            _COLOR_FEATURE contrast = colorClass.GetContrast();
            sliderContrast.DataContext = new GfxSliderControlViewModel(
                    Utils.LoadResource("Contrast"),
                    contrast.values.fMin,
                    contrast.values.fMax,
                    contrast.values.fCurrent,
                    ContrastChanged,
                    contrast.values.fStep);
        }

        /// <summary>
        /// Gamma support decides whether the page shows any color controls. If reading gamma
        /// throws, the exception is logged and the method returns false, so the page is hidden.
        /// </summary>
        private bool IsGammaSupported()
        {
            bool isGammaSupported = false;
            try
            {
                _COLOR_FEATURE gamma = colorClass.GetGamma();
                isGammaSupported = gamma.values.bIsSupported == 1;
            }
            catch (Exception ex)
            {
                Debug.Print("IsGammaSupported Error: {0}", ex.Message);
            }
            return isGammaSupported;
        }

        /// <summary>
        /// Reads the LACE state and shows an Enable/Disable selector only when LACE is supported
        /// and all three needed resource strings are present. The option list is built once and
        /// reused on later loads.
        /// </summary>
        private void LoadLaceControls()
        {
            displayLACE = colorClass.GetDisplayLACE();
            mLACEInit = true;
            if (Utils.LoadResource("ColorDLACE").Equals("") || Utils.LoadResource("Enable").Equals("") || Utils.LoadResource("Disable").Equals("") || displayLACE.bIsLACESupported != 1)
            {
                this.spLaceControl.Visibility = Visibility.Hidden;
            }
            else
            {
                this.spLaceControl.Visibility = Visibility.Visible;
                if (laceList == null)
                {
                    laceList = new ObservableCollection<string>() { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };
                }
                // Shows Enable when bIsLACEEnabled is 1 and Disable for any other value.
                string selectedLaceOption = (displayLACE.bIsLACEEnabled == 1) ? laceList[0] : laceList[1];
                laceControl.Init(Utils.LoadResource("ColorDLACE"), laceList, 2, selectedLaceOption, SelChangedLACE);
                String expAlgoToolTip = Utils.LoadResource("TT_Display_ColorEnhance_DLACE_CheckBox") +
                    Utils.LoadResource("TT_Display_ColorEnhance_DLACE_CheckBox_2") +
                    Utils.LoadResource("OffDisableMsg");
                laceControl.ResizeToColumnWidth();
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.laceControl, expAlgoToolTip);
            }

            mLACEInit = false;
        }

        /// <summary>
        /// Sends LACE on when the chosen text equals the first list entry (Enable) and off
        /// otherwise, then refreshes the main page buttons. It is ignored while LoadLaceControls is
        /// filling the control.
        /// </summary>
        private void SelChangedLACE(string selectedItem)
        {
            if (!mLACEInit)
            {
                colorClass.SetDisplayLace((laceList[0] == selectedItem) ? true : false);
                UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// Shows the hue slider only when hue is both supported and enabled. Hue and saturation
        /// share gridHueSaturation, and the grid's visibility is decided by LoadSaturationControls,
        /// which runs after this method.
        /// </summary>
        private void LoadHueControls()
        {
            mHueInit = true;

            _COLOR_VALUES hue = colorClass.GetHue();
            if (hue.bIsSupported != 0 && hue.bIsEnabled != 0)
            {
                if (!Utils.LoadResource("Hue").Equals(""))
                {
                    sliderHue.DataContext = new GfxSliderControlViewModel(
                            Utils.LoadResource("Hue"),
                            hue.fMin,
                            hue.fMax,
                            hue.fCurrent,
                            HueChanged,
                            hue.fStep);
                }
                else
                {
                    this.sliderHue.Visibility = Visibility.Hidden;
                }

                this.sliderHue.Visibility = Visibility.Visible;
            }
            else
            {
                this.sliderHue.Visibility = Visibility.Hidden;
            }

            mHueInit = false;
        }

        /// <summary>
        /// Saturation needs only bIsSupported. This method also decides visibility for the shared
        /// hue/saturation grid, so an unsupported saturation hides the hue slider too.
        /// </summary>
        private void LoadSaturationControls()
        {
            mSatInit = true;

            _COLOR_VALUES saturation = colorClass.GetSaturation();
            if (saturation.bIsSupported != 0)
            {
                if (!Utils.LoadResource("Saturation").Equals(""))
                {
                    sliderSaturation.DataContext = new GfxSliderControlViewModel(
                            Utils.LoadResource("Saturation"),
                            saturation.fMin,
                            saturation.fMax,
                            saturation.fCurrent,
                            SaturationChanged,
                            saturation.fStep);
                }
                else
                {
                    this.sliderSaturation.Visibility = Visibility.Hidden;
                }

                this.gridHueSaturation.Visibility = Visibility.Visible;
                this.sliderSaturation.Visibility = Visibility.Visible;
            }
            else
            {
                this.sliderSaturation.Visibility = Visibility.Hidden;
                this.gridHueSaturation.Visibility = Visibility.Hidden;
            }

            mSatInit = false;
        }

        /// <summary>
        /// Builds the colorimetry Enable/Disable control for xvYCC or YCbCr. The preference shown
        /// may come from the selected saved profile instead of the live value.
        /// </summary>
        private void LoadColorimetryStringsAndControls()
        {
            mColorimetryInit = true;
            _CUI_COLORIMETRY colorimetry = colorClass.GetColorimetry();
            string profileName = String.Empty;
            // The profile lookup runs only when the display reports a colorimetry type and the
            // main page exists to supply the selected profile name.
            if (colorimetry.eColorimetry != _CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_NONE && Utils.DisplayMainPageInstance() != null)
            {
                profileName = Utils.DisplayMainPageInstance().GetCurrentSelectedDisplayProfileName();
                // Only user-saved profiles are consulted; the current-settings entry and preset
                // profiles keep the live colorimetry preference.
                if (String.Empty != profileName && !ProfileUtils.IsCurrentSettings(profileName) && !ProfileUtils.IsPresetProfile(profileName))
                {
                    _CUI_PROFILE_DATA pData = new _CUI_PROFILE_DATA();
                    GfxUI.DataHandler.Profiles.GetProfileData(profileName, ref pData);

                    uint displayID = DisplaySettingsWindow.uiDeviceID;
                    // Scans the profile's three color entries for the first one whose device ID
                    // matches the current display and whose colorimetry type equals the live one.
                    // Its preference is applied with false as the second argument and copied into
                    // the local struct, so the control below selects the profile value.
                    for (uint index = 0; index < 3; index++)
                    {
                        if (pData.DisplayInfo.ColorInfo[index].ulDeviceID == displayID && colorimetry.eColorimetry == pData.DisplayInfo.ColorInfo[index].Colorimetry.eColorimetry)
                        {
                            colorClass.SetColorimetry(1 == pData.DisplayInfo.ColorInfo[index].Colorimetry.bEnablePreference, false);
                            colorimetry.bEnablePreference = pData.DisplayInfo.ColorInfo[index].Colorimetry.bEnablePreference;
                            break;
                        }
                    }
                }
            }

            if (colorimetry.eColorimetry != _CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_NONE)
            {
                // The list is rebuilt on every load. ColorimetryChanged compares a selection
                // against its first entry to decide Enable.
                this.colorimetryItemsList = new ObservableCollection<string>() { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };
                if (_CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_XVYCC == colorimetry.eColorimetry && !Utils.LoadResource("DisplayxvYCC").Equals(""))
                {
                    colorimetryControl.Init(Utils.LoadResource("DisplayxvYCC"), this.colorimetryItemsList, 3, "", ColorimetryChanged);
                    String xvYccToolTip = Utils.LoadResource("TT_Display_ColorEnhance_XVYCC_Gamut_CheckBox") + Utils.LoadResource("TT_Display_ColorEnhance_XVYCC_Info") + Utils.LoadResource("OffDisableMsg");
                    MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.colorimetryControl, xvYccToolTip);
                    colorimetryControl.ResizeToColumnWidth();
                    // Selects Enable only when bEnablePreference is exactly 1.
                    colorimetryControl.Select((1 == colorimetry.bEnablePreference) ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                    this.colorimetryControl.Visibility = Visibility.Visible;
                }
                else if (_CUI_COLORIMETRY_TYPE.CUI_COLORIMETRY_YCBCR == colorimetry.eColorimetry && !Utils.LoadResource("DisplayYCbCr").Equals(""))
                {
                    colorimetryControl.Init(Utils.LoadResource("DisplayYCbCr"), this.colorimetryItemsList, 3, "", ColorimetryChanged);
                    String yccBCrToolTip = Utils.LoadResource("TT_Display_ColorEnhance_YCbCr_Gamut_CheckBox") + Utils.LoadResource("TT_Display_ColorEnhance_YCbCr_Info") + Utils.LoadResource("OffDisableMsg");
                    MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.colorimetryControl, yccBCrToolTip);
                    colorimetryControl.ResizeToColumnWidth();
                    colorimetryControl.Select((1 == colorimetry.bEnablePreference) ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
                    this.colorimetryControl.Visibility = Visibility.Visible;
                }
                else
                {
                    this.colorimetryControl.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                this.colorimetryControl.Visibility = Visibility.Hidden;
            }
            mColorimetryInit = false;
        }

        /// <summary>
        /// Shows the wide-gamut slider only when expansion is supported, visible and labelled. The
        /// slider value is set while mWideGamutInit is raised, so WideGamutValueChanged does not
        /// write the initial level back.
        /// </summary>
        private void LoadWideGamutStringsAndControls()
        {
            _CUI_WIDE_GAMUT gamut = colorClass.GetWideGamut();

            this.mWideGamutInit = true;

            if (gamut.bIsGamutExpansionSupported != 0 && gamut.bIsVisible != 0 && !Utils.LoadResource("ColorGE").Equals(""))
            {
                this.lblCtrlWideGamut.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("ColorGE"));
                this.lblNatural.Text = Utils.LoadResource("ColorGENatural");
                this.lblVivid.Text = Utils.LoadResource("ColorGEVivid");

                // gamutExpansionLevel is converted to an int before it is placed on the slider.
                // WideGamutValueChanged casts the slider value back to UInt32.
                sliderWideGamut.Value = Convert.ToInt32(gamut.gamutExpansionLevel);

                gridWideGamut.Visibility = Visibility.Visible;
            }
            else
            {
                gridWideGamut.Visibility = Visibility.Hidden;
            }

            mWideGamutInit = false;
        }

        /// <summary>
        /// Shows the narrow-gamut Enable/Disable control only when bIsNarrowGamutSupported is 1 and
        /// the ColorNG label exists, and selects Enable only when bIsNGEnabled is 1.
        /// </summary>
        private void LoadNarrowGamutControls()
        {
            _CUI_NARROW_GAMUT narrowGamut = colorClass.GetNarrowGamut();

            mNarrowGamutInit = true;

            if (narrowGamut.bIsNarrowGamutSupported == 1 && !Utils.LoadResource("ColorNG").Equals(""))
            {
                this.narrowGamutControl.Visibility = Visibility.Visible;
                this.narrowGamutList = new ObservableCollection<string>() { Utils.LoadResource("Enable"), Utils.LoadResource("Disable") };

                string narrowGamutHeading = Utils.LoadResource("ColorNG");
                string toolTip = Utils.LoadResource("TT_Display_ColorEnhance_CA_CheckBox") + Utils.LoadResource("OffDisableMsg");
                narrowGamutControl.Init(narrowGamutHeading, this.narrowGamutList, 3, "", NarrowGamutChanged);                
                narrowGamutControl.ResizeToColumnWidth();
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.narrowGamutControl, toolTip);
                narrowGamutControl.Select((1 == narrowGamut.bIsNGEnabled) ? Utils.LoadResource("Enable") : Utils.LoadResource("Disable"));
            }
            else
            {
                this.narrowGamutControl.Visibility = Visibility.Hidden;
            }

            mNarrowGamutInit = false;
        }

        /// <summary>
        /// Sets the tooltips for the page title, the wide-gamut label and the preview title.
        /// Several resource strings are joined for each.
        /// </summary>
        private void LoadColorPageTooltips()
        {
            String colorPageToolTipString = Utils.LoadResource("TT_Display_ColorEnhance_Tab_Summary");
            //display tab title
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.lblColorEnhancement, colorPageToolTipString);

            //GE Slider
            String wideGamutToolTip = Utils.LoadResource("TT_Display_ColorEnhance_GE_Slider") + Utils.LoadResource("TT_Display_ColorEnhance_GE_Level") + Utils.LoadResource("TT_Display_ColorEnhance_GE_Info");
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.lblCtrlWideGamut, wideGamutToolTip);

            //Image preivew
            String imageToolTip = Utils.LoadResource("TT_Display_ColorEnhance_Preview_Halo_Image") + Utils.LoadResource("TT_Display_ColorEnhance_ImageSliderMsg");
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.previewTitle, imageToolTip);
        }

        /// <summary>
        /// An empty Preview string hides the whole preview grid instead of showing an untitled
        /// preview.
        /// </summary>
        private void LoadColorPreviewStringsAndControls()
        {
            if (!Utils.LoadResource("Preview").Equals(""))
            {
                previewTitle.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("Preview"));
            }
            else
            {
                this.gridColorPreviewControls.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reads the value from the slider's view model, not from the callback argument, and
        /// applies it to the channel currently chosen in the combo. Nothing is sent while the basic
        /// controls are being loaded.
        /// </summary>
        void BrightnessChanged(double value)
        {
            if (!this.mBasicColorInit)
            {
                GfxSliderControlViewModel sliderControlExample = sliderBrightness.DataContext as GfxSliderControlViewModel;
                colorClass.SetBrightness((float)sliderControlExample.Value, (ColorOptions)SelectedColorOption);
                this.UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// Works like BrightnessChanged for contrast and also respects the selected color channel.
        /// </summary>
        void ContrastChanged(double selection)
        {
            if (!this.mBasicColorInit)
            {
                GfxSliderControlViewModel sliderControlExample = this.sliderContrast.DataContext as GfxSliderControlViewModel;
                colorClass.SetContrast((float)sliderControlExample.Value, (ColorOptions)SelectedColorOption);
                this.UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// Hue and saturation are sent without a channel, unlike brightness and contrast.
        /// </summary>
        void HueChanged(double value)
        {
            if (!mHueInit)
            {
                GfxSliderControlViewModel sliderControlExample = this.sliderHue.DataContext as GfxSliderControlViewModel;
                colorClass.SetHue((float)sliderControlExample.Value);
                this.UpdateMainPageButtons();
            }
        }

        void SaturationChanged(double value)
        {
            if (!mSatInit)
            {
                GfxSliderControlViewModel sliderControlExample = this.sliderSaturation.DataContext as GfxSliderControlViewModel;
                colorClass.SetSaturation((float)sliderControlExample.Value);
                this.UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// Any wide-gamut slider movement switches the preview to the second sample image. The null
        /// check skips the handler if it runs before InitializeColorPage has built the image list.
        /// </summary>
        private void WideGamutValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.previewImageListItems != null)
            {
                this.previewImageList.Select(this.previewImageListItems[1]);

                //To prevent the value changed interfering the loading process
                if (!this.mWideGamutInit)
                {
                    colorClass.SetWideGamut((UInt32)this.sliderWideGamut.Value);
                    this.UpdateMainPageButtons();
                }
            }
        }

        /// <summary>
        /// Enable is detected by comparing the selection with the first entry of narrowGamutList.
        /// </summary>
        private void NarrowGamutChanged(string selection)
        {
            if (!mNarrowGamutInit)
            {
                colorClass.SetNarrowGamut((this.narrowGamutList[0] == selection) ? true : false);
                UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// Passes true as the second argument here, whereas the loading and restore paths call
        /// SetColorimetry with false.
        /// </summary>
        private void ColorimetryChanged(string selection)
        {
            if (!mColorimetryInit)
            {
                bool status = (this.colorimetryItemsList[0] == selection);
                colorClass.SetColorimetry(status, true);
                UpdateMainPageButtons();
            }
        }

        /// <summary>
        /// The following pass-throughs let the main window drive colorClass from its Apply, Cancel
        /// and Restore Defaults actions.
        /// </summary>
        public void SetDefaultColorData()
        {
            colorClass.SetDefaults();
        }

        /// <summary>
        /// Applies the pending color values for the channel selected in the combo.
        /// </summary>
        public void SetColorData()
        {
            colorClass.ApplyColor((ColorOptions)SelectedColorOption, false);
        }

        public void OnApplyClicked()
        {
            colorClass.ApplyColorimetry(true);
        }

        public void UpdateBackup()
        {
            colorClass.UpdateBackup();
        }

        /// <summary>
        /// Cancels pending changes in colorClass, then rebuilds the page from the stored state so
        /// the controls show the restored values.
        /// </summary>
        public void OnCancelClicked()
        {
            colorClass.CancelColor();
            this.ReloadColorControls(false);
        }
        public void ResetApplyGammaFlag()
        {
            colorClass.ResetApplyGammaFlag();
        }
        /// <summary>
        /// Resets to defaults and rebuilds the controls. Colorimetry is then turned off and its
        /// control reloaded, because the general reload path reads colorimetry before that reset.
        /// The step order keeps the UI matching the reset state before Apply/Cancel are enabled.
        /// </summary>
        public void OnRestoreDefaultsClicked()
        {
            SetDefaultColorData();
            this.ReloadColorControls(false);
            colorClass.SetColorimetry(false, false);
            LoadColorimetryStringsAndControls();

            //Reload the LACE controls explicitly so they show the restored default values.
            LoadLaceControls();

            this.UpdateMainWindowApplyAndCancelButtons();
        }

        /// <summary>
        /// Returns true when the color settings differ from their defaults
        /// </summary>
        private bool UpdateRestoreDefaultsButton()
        {
            bool values = true;
            values = colorClass.IsValuesDefault();
            return !values;
        }
        /// <summary>
        /// Updates Main Window Apply and Cancel buttons for Color page
        /// </summary>
        private void UpdateMainWindowApplyAndCancelButtons()
        {
            // Skipped when no main page instance exists.
            if (Utils.DisplayMainPageInstance() != null)
            {
                Utils.DisplayMainPageInstance().UpdateApplyCancelSaveButtons(true);
            }
        }
        /// <summary>
        /// Updates Main Window Restore Deafults button for Color page
        /// </summary>
        public void UpdateMainWindowRestoreDefaultsButton()
        {
            if (this.IsVisible)
            {
                if (this.IsGammaSupported())
                {
                    DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Visible;
                    bool defaultState = UpdateRestoreDefaultsButton();
                    DisplayMainPage.UpdateButton(DisplayMainPage.restoreDefaultsButton, defaultState);
                }
                else
                {
                    DisplayMainPage.restoreDefaultsButton.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Called after every user change so that Apply/Cancel and Restore Defaults track the new
        /// state.
        /// </summary>
        private void UpdateMainPageButtons()
        {
            UpdateMainWindowApplyAndCancelButtons();
            UpdateMainWindowRestoreDefaultsButton();
        }

        /// <summary>
        /// The index must be 0 or 1, the two preview samples.
        /// </summary>
        private void SetSelectedImage(int SelectedImageIndex)
        {
            previewImageList.Select(previewImageListItems[SelectedImageIndex]);
        }
        /// <summary>
        /// Returns the index of the current preview selection, or 0 when no entry matches.
        /// </summary>
        private int GetSelectedImage()
        {
            int selectedIndex = 0;
            for (int i = 0; i < previewImageListItems.Count; i++)
            {
                if ((previewImageList.CurrentSelected()).Equals(previewImageListItems[i]))
                {
                    selectedIndex = i;
                    break;
                }
            }
            return selectedIndex;
        }
        /// <summary>
        /// A selection that matches neither sample leaves the current image unchanged.
        /// </summary>
        private void previewImageChanged(String selection)
        {
            if (selection.Equals(previewImageListItems[0]))
            {
                previewImage.Visibility = Visibility.Visible;
                previewImage.Source = GfxImages.GetImageSource("GammaBloom");
            }
            else if (selection.Equals(previewImageListItems[1]))
            {
                previewImage.Visibility = Visibility.Visible;
                previewImage.Source = GfxImages.GetImageSource("unicycle_balloons_360x360");
            }
        }
        /// <summary>
        /// Keeps the inner settings grid the same size as the control.
        /// </summary>
        private void ColorSettingsControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.gridColorSettings.Width = e.NewSize.Width;
            this.gridColorSettings.Height = e.NewSize.Height;
        }
        /// <summary>
        /// Maps the chosen combo text back to a channel by comparing it with the same resource
        /// strings used to fill the combo. It stores the channel in colorClass and reloads the
        /// controls with that channel's values. Text matching none of the four strings changes
        /// nothing.
        /// </summary>
        private void comboBoxColorChannelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string comboValue = this.comboBoxColorChannel.SelectedItem.ToString();

            if (comboValue.Equals(Utils.LoadResource("ColorComboAllColors")))
            {
                SelectedColorOption = (int)ColorOptions.AllColor;
                colorClass.UpdateSelectedColorOptionMap(SelectedColorOption);
                ReloadColorControls(false);
            }
            else if (comboValue.Equals(Utils.LoadResource("Red")))
            {
                SelectedColorOption = (int)ColorOptions.Red;
                colorClass.UpdateSelectedColorOptionMap(SelectedColorOption);
                ReloadColorControls(false);
            }
            else if (comboValue.Equals(Utils.LoadResource("Green")))
            {
                SelectedColorOption = (int)ColorOptions.Green;
                colorClass.UpdateSelectedColorOptionMap(SelectedColorOption);
                ReloadColorControls(false);
            }
            else if (comboValue.Equals(Utils.LoadResource("Blue")))
            {
                SelectedColorOption = (int)ColorOptions.Blue;
                colorClass.UpdateSelectedColorOptionMap(SelectedColorOption);
                ReloadColorControls(false);
            }
        }
    }
}
