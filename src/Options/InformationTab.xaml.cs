/*
 * Shows graphics system information and per-display details in a tab, and saves the same data as
 * text reports. On load, InitSystemInfo asks the data service for a snapshot in the loaded UI
 * language and stores it in infoData, then builds the report-type combo. The combo's selection
 * runs either the system and accelerator Fill methods or the per-display Fill methods. Fill
 * methods pair a localized label with a value from infoData and collapse rows whose label or value
 * is empty. btnSaveToFile_Click writes the report through the Write methods, which read m_langId
 * to choose English or localized text and reload infoData in that language, so the UI data is
 * reloaded after a save on a non-English UI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GfxUI.CustomControls;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Globalization;
using MetroIntelGenericUIFramework.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.ViewModels;


namespace GfxUI.Options
{
	public partial class InformationTab : UserControl
	{
		/// <summary>
		/// Language ID that the report writers read to choose English or localized text. It is set
		/// only by btnSaveToFile_Click: first from get_LanguageLoaded, then forced to LANG_ENU for
		/// the English copy. Between saves it holds whatever the last save left.
		/// </summary>
		private uint m_langId;
		public OptionsMainPage OptionsMainPage { get; set; }
		/// <summary>
		/// Current data snapshot. InitSystemInfo sets it, and WriteSystemInfo and
		/// btnSaveToFile_Click replace it during a save, so the Fill methods show data in whichever
		/// language it was last loaded.
		/// </summary>
		public DataHandler.CInformation infoData;
		/// <summary>
		/// Maps a combo position minus one to an index into infoData.DisplayInfo. It is sized to
		/// nDisplays, and trailing slots stay 0 when collage displays are left out of the combo.
		/// </summary>
		public uint[] AvailableDevices;
		/// <summary>
		/// Stores the owning page and builds the XAML tree before touching comboOption and
		/// txtOption, which do not exist until InitializeComponent has run.
		/// </summary>
		public InformationTab(OptionsMainPage optionsMainPage)
		{
			OptionsMainPage = optionsMainPage;
			InitializeComponent();
			// SetCurrentValue changes the effective panning mode without replacing a binding or
			// style setter on the property, so touch panning inside the combo is limited to
			// vertical.
			comboOption.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
			txtOption.Text = Utils.LoadResource("SelectReportType");
		}

		/// <summary>
		/// Loads data first, so that the combo and its initial selection find infoData and
		/// AvailableDevices ready. It then enables two-way touch panning and applies the layout for
		/// the current orientation.
		/// </summary>
		void InformationtabLoaded(object sender, RoutedEventArgs e)
		{
			InitSystemInfo();
			scrollViewer.PanningMode = PanningMode.Both;
			scrollViewer.ManipulationBoundaryFeedback += scrollViewer_ManipulationBoundaryFeedback;
			if (MainWindow.IsLandscape)
			{
				LandscapeUI();
			}
			else
			{
				PortraitUI();
			}
		}

		/// <summary>
		/// Marking the event handled keeps WPF from passing boundary feedback up to the window,
		/// which otherwise shifts the whole window when a touch pan reaches the scroll limit.
		/// </summary>
		private void scrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
		{
			e.Handled = true;
		}
		/// <summary>
		/// Landscape layout: the image column is shown, columns 0 and 2 split their share of the
		/// width 1 : 1.5 in star units, and the three rows share height 4.5 : 3 : 2.5, i.e. 45%,
		/// 30% and 25% of what they share.
		/// </summary>
		public void LandscapeUI()
		{
			gridImage.Visibility = Visibility.Visible;
			imgOptions.Source = global::Resources.GfxImages.GetImageSource("Options_icon");
			contentGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
			contentGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);
			gridColumn1.ColumnDefinitions[1].Width = new GridLength(11.8, GridUnitType.Star);
			contentGrid.RowDefinitions[0].Height = new GridLength(4.5, GridUnitType.Star);
			contentGrid.RowDefinitions[1].Height = new GridLength(3, GridUnitType.Star);
			contentGrid.RowDefinitions[2].Height = new GridLength(2.5, GridUnitType.Star);

			// spColumn1 moves to row 0 of column 1 and spans three rows, while the control stack
			// spans rows 1-2 of its column. PortraitUI reverses these same five placements, so the
			// two methods must stay in step.
			Grid.SetRowSpan(spColumn0Controls, 2);
			Grid.SetRow(spColumn1, 0);
			Grid.SetColumn(spColumn1, 1);
			Grid.SetRowSpan(spColumn1, 3);
			Grid.SetRow(spColumn0Controls, 1);
		}

		/// <summary>
		/// Portrait layout hides the image and gives column 2 zero width, so the content folds into
		/// column 0. Rows become 0.6 : 1.4 : 1, i.e. 20%, about 46.7% and about 33.3% of their
		/// shared height.
		/// </summary>
		public void PortraitUI()
		{
			gridImage.Visibility = Visibility.Collapsed;
			contentGrid.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
			contentGrid.ColumnDefinitions[2].Width = new GridLength(0);
			gridColumn1.ColumnDefinitions[1].Width = new GridLength(10.8, GridUnitType.Star);
			contentGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
			contentGrid.RowDefinitions[1].Height = new GridLength(1.4, GridUnitType.Star);
			contentGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

			Grid.SetRowSpan(spColumn0Controls, 1);
			// spColumn1 drops below the controls into rows 1-2 of column 0 instead of using its
			// own column.
			Grid.SetRow(spColumn1, 1);
			Grid.SetColumn(spColumn1, 0);
			Grid.SetRowSpan(spColumn1, 2);
			Grid.SetRow(spColumn0Controls, 0);
		}


		private void ComboBoxOptionSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 is always the system-information entry added first in LoadDevicesCombo, so
			// display entries start at 1. AvailableDevices maps the selected index minus one to
			// its DisplayInfo index.
			if (comboOption.SelectedIndex == 0)
			{
				stkGraphicsHardware1.Visibility = Visibility.Visible;
				stkGraphicsHardware2.Visibility = Visibility.Visible;
				stkDisplayInfo1.Visibility = Visibility.Collapsed;
				stkDisplayInfo2.Visibility = Visibility.Collapsed;
				stkSdvo.Visibility = Visibility.Collapsed;
				SystemInformation();
				AcceleratorInformation();
			}
			else
			{
				stkGraphicsHardware1.Visibility = Visibility.Collapsed;
				stkGraphicsHardware2.Visibility = Visibility.Collapsed;
				stkSdvo.Visibility = Visibility.Collapsed;
				stkDisplayInfo1.Visibility = Visibility.Visible;
				stkDisplayInfo2.Visibility = Visibility.Visible;
				int index = 0;
				index = comboOption.SelectedIndex - 1;
				// Items.Clear in LoadDevicesCombo can reset SelectedIndex to -1 and raise this
				// handler. That case lands in this branch with index -2, and the guard skips
				// filling until a real display entry is chosen.
				if (index >= 0)
				{
					// Example: displays 0, 1 and 2 where 1 is a collage give combo entries system,
					// 0, 2. Choosing combo index 2 gives index 1, and AvailableDevices[1] = 2
					// selects the third DisplayInfo entry.
					index = (int)AvailableDevices[index];
					DisplayInformation(ref index);
				}
			}
		}

		/// <summary>
		/// The title is the adapter name. Under an RTL UI it is forced left-to-right and
		/// left-aligned, so the name keeps its own character order and sits at the left edge.
		/// </summary>
		void FillReportTitle()
		{
			if (Utils.IsRTL())
			{
				txtReportTitle.FlowDirection = FlowDirection.LeftToRight;
				txtReportTitle.HorizontalAlignment = HorizontalAlignment.Left;
			}
			txtReportTitle.Text = infoData.stradapterName;
		}

		void FillReportDateAndTime()
		{
			// Date and time use the long date pattern "D" and the long time pattern "T" of the
			// culture built from the loaded UI language.
			CultureInfo culture = GetCUICultureInfo();
			DateTime date = DateTime.Now;
			lbReportDate.Text = Utils.LoadResource("InformationReportDate");
			if (lbReportDate.Text.Equals(""))
			{
				gridReportDate.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbReportDateVal.Text = date.ToString("D", culture.DateTimeFormat);
			}
			// Checked apart from the label test because a blank label leaves the value text
			// untouched, so an empty value also hides the row.
			if (lbReportDateVal.Text.Equals(""))
			{
				gridReportDate.Visibility = Visibility.Collapsed;
			}
			lbReportTime.Text = Utils.LoadResource("InformationReportTime");
			if (lbReportTime.Text.Equals(""))
			{
				gridReportTime.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbReportTimeVal.Text = date.ToString("T", culture.DateTimeFormat);
			}
			if (lbReportTimeVal.Text.Equals(""))
			{
				gridReportTime.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Only the first entry of disp_adapters is read. The last line sets visibility from the
		/// value text alone, and a missing adapter list or driver version clears that text, which
		/// collapses the row.
		/// </summary>
		void FillDriverVersion()
		{
			lbDriverVersion.Text = Utils.LoadResource("InformationDriverVersion");
			if (lbDriverVersion.Text.Equals(""))
			{
				gridDriverVersion.Visibility = Visibility.Collapsed;
			}
			else if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wCurrentDriverVersion != null)
			{
				lbDriverVersionVal.Text = infoData.AdapterInfo.disp_adapters[0].wCurrentDriverVersion.ToString();
			}
			else
			{
				lbDriverVersionVal.Text = "";
			}
			gridDriverVersion.Visibility = lbDriverVersionVal.Text.Equals("") ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// The OEM row is hidden when either the label resource or infoData.strOEMDriverVersion is
		/// empty; otherwise it is shown with that string.
		/// </summary>
		void FillOEMDriverVersion()
		{
			lbOEMVersion.Text = Utils.LoadResource("InformationOEMVersion");
			if (lbOEMVersion.Text.Equals("") || infoData.strOEMDriverVersion == String.Empty)
			{
				gridOEMVers.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridOEMVers.Visibility = Visibility.Visible;
				lbOEMVersionVal.Text = infoData.strOEMDriverVersion;
			}
			if (lbOEMVersionVal.Text.Equals(""))
			{
				gridOEMVers.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Shows infoData.strOSVersion in the UI language, forced left-to-right under RTL. The
		/// report fetches its OS line separately through GetOsInformation.
		/// </summary>
		public void FillOperatingSystemDetails()
		{
			lbOperatingSystem.Text = Utils.LoadResource("InformationOS");
			if (lbOperatingSystem.Text.Equals(""))
			{
				gridOperatingSystem.Visibility = Visibility.Collapsed;
			}
			else
			{
				if (Utils.IsRTL())
				{
					lbOperatingSystemVal.FlowDirection = FlowDirection.LeftToRight;
					lbOperatingSystemVal.HorizontalAlignment = HorizontalAlignment.Left;
				}
				lbOperatingSystemVal.Text = infoData.strOSVersion;
			}
			if (lbOperatingSystemVal.Text.Equals(""))
			{
				gridOperatingSystem.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The DirectX heading gets a tooltip built from two joined resources. The installed and
		/// supported rows are decided independently, and the heading itself collapses only when
		/// both values are empty.
		/// </summary>
		void FillDXVersionSupportedAndInstalled()
		{
			DirectXTitle.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationDX"));
			string tooltipText = Utils.LoadResource("TT_DirectX_1") + Utils.LoadResource("TT_DirectX_2");
			ToolTipManager.SetToolTip(DirectXTitle, tooltipText);
			lbDirectXVersion.Text = Utils.LoadResource("InformationDXVersion");
			if (lbDirectXVersion.Text.Equals(""))
			{
				gridDirectXVersion.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbDirectXVersionVal.Text = infoData.strDirectXVersion;
			}
			if (lbDirectXVersionVal.Text.Equals(""))
			{
				gridDirectXVersion.Visibility = Visibility.Collapsed;
			}

			lbDirectXVersionSup.Text = Utils.LoadResource("InformationDXVersionSupported");
			if (lbDirectXVersionSup.Text.Equals(""))
			{
				gridDirectXVersionSup.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbDirectXVersionSupVal.Text = infoData.strDirectXSupportedVersion;
			}

			if (lbDirectXVersionSupVal.Text.Equals(""))
			{
				gridDirectXVersionSup.Visibility = Visibility.Collapsed;
			}

			if (lbDirectXVersionSupVal.Text.Equals("") && lbDirectXVersionVal.Text.Equals(""))
			{
				DirectXTitle.Visibility = Visibility.Collapsed;
			}
		}

		void FillComputerShaderVersion()
		{
			lbCSVersion.Text = Utils.LoadResource("InformationCSVersion");
			if (lbCSVersion.Text.Equals(""))
			{
				gridCSVersion.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbCSVersionVal.Text = infoData.strComputeShaderVersion;
			}
			if (lbCSVersionVal.Text.Equals(""))
			{
				gridCSVersion.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// "0.0" is treated as no OpenGL: the label and its panel collapse while gridOGLVersion is
		/// left as it was. The report writer skips the same "0.0" value.
		/// </summary>
		void FillOGLVersion()
		{
			lbOGLVersion.Text = Utils.LoadResource("InformationOGLVersion");
			if (lbOGLVersion.Text.Equals(""))
			{
				gridOGLVersion.Visibility = Visibility.Collapsed;
				spOGLversion.Visibility = Visibility.Collapsed;
			}
			else if (infoData.strOGLVersion.Equals("0.0"))
			{
				lbOGLVersion.Visibility = Visibility.Collapsed;
				spOGLversion.Visibility = Visibility.Collapsed;
			}
			else
			{
				spOGLversion.Visibility = Visibility.Visible;
				lbOGLVersion.Visibility = Visibility.Visible;
				lbOGLVersionVal.Text = infoData.strOGLVersion;
			}
			if (lbOGLVersionVal.Text.Equals(""))
			{
				gridOGLVersion.Visibility = Visibility.Collapsed;
				spOGLversion.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// An empty label or an OpenCL version of "0.0" hides the row; any other value is shown.
		/// </summary>
		void FillOCLVersion()
		{
			lbOCLVersion.Text = Utils.LoadResource("InformationOCLVersion");
			if (lbOCLVersion.Text.Equals(""))
			{
				gridOCLVersion.Visibility = Visibility.Collapsed;
			}
			else if (infoData.strOCLVersion.Equals("0.0"))
			{
				gridOCLVersion.Visibility = Visibility.Collapsed;
				lbOCLVersionVal.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridOCLVersion.Visibility = Visibility.Visible;
				lbOCLVersionVal.Text = infoData.strOCLVersion;
			}
			if (lbOCLVersionVal.Text.Equals(""))
			{
				gridOCLVersion.Visibility = Visibility.Collapsed;
			}
		}

		void FillVulkanVersion()
		{
			lbVulkanVersion.Text = Utils.LoadResource("InformationVulkanVersion");
			if (lbVulkanVersion.Text.Equals(""))
			{
				gridVulkanVersion.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbVulkanVersionVal.Text = infoData.strVulkanVersion;
			}
			if (lbVulkanVersionVal.Text.Equals(""))
			{
				gridVulkanVersion.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Hidden when the label resource is empty or equals the literal "Can't Load Resource".
		/// Otherwise the value is the fixed string in the code, not data from infoData.
		/// SystemInformation calls this only for a Centennial app.
		/// </summary>
		void FillAppxVersion()
		{
			lbAppxVersion.Text = Utils.LoadResource("InformationCUIAppxVersion");
			if (lbAppxVersion.Text.Equals("") || lbAppxVersion.Text.Equals("Can't Load Resource"))
			{
				gridAppxVersion.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbAppxVersionVal.Text = "3.3.0.0";
			}
			if (lbAppxVersionVal.Text.Equals(""))
			{
				gridAppxVersion.Visibility = Visibility.Collapsed;
			}
		}

		void FillPhysicalMemoryInfo()
		{
			lbPhysicalMemory.Text = Utils.LoadResource("InformationPhysicalMem");
			if (lbPhysicalMemory.Text.Equals(""))
			{
				gridPhysicalMemory.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbPhysicalMemoryVal.Text = infoData.strPhysicalMemory;
			}
			if (lbPhysicalMemoryVal.Text.Equals(""))
			{
				gridPhysicalMemory.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Processor type and processor speed each have their own row, decided independently. The
		/// type is forced left-to-right under RTL, like the OS and adapter name.
		/// </summary>
		void FillProcessorInfo()
		{
			lbProcessor.Text = Utils.LoadResource("InformationProcessor");
			if (lbProcessor.Text.Equals(""))
			{
				gridProcessor.Visibility = Visibility.Collapsed;
			}
			else
			{
				if (Utils.IsRTL())
				{
					lbProcessorVal.FlowDirection = FlowDirection.LeftToRight;
					lbProcessorVal.HorizontalAlignment = HorizontalAlignment.Left;
				}
				lbProcessorVal.Text = infoData.strProcessorType;
			}
			if (lbProcessorVal.Text.Equals(""))
			{
				gridProcessor.Visibility = Visibility.Collapsed;
			}
			lbProcessorSpeed.Text = Utils.LoadResource("InformationProcessorSpeed");
			if (lbProcessorSpeed.Text.Equals(""))
			{
				gridProcessorSpeed.Visibility = Visibility.Collapsed;
			}
			else
			{
				lbProcessorSpeedVal.Text = infoData.strProcessorSpeed;
			}
			if (lbProcessorSpeedVal.Text.Equals(""))
			{
				gridProcessorSpeed.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Same pattern as FillDriverVersion: the first adapter's vendor ID, with visibility
		/// decided from the value text at the end.
		/// </summary>
		void FillVendorId()
		{
			lbVendorId.Text = Utils.LoadResource("InformationVendorID");
			if (lbVendorId.Text.Equals(""))
			{
				gridVendorId.Visibility = Visibility.Collapsed;
			}
			else if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wVendorID != null)
			{
				lbVendorIdVal.Text = infoData.AdapterInfo.disp_adapters[0].wVendorID;
			}
			else
			{
				lbVendorIdVal.Text = "";
			}
			gridVendorId.Visibility = lbVendorIdVal.Text.Equals("") ? Visibility.Collapsed : Visibility.Visible;
		}
		void FillDeviceId()
		{
			lbDeviceId.Text = Utils.LoadResource("InformationDeviceID");
			if (lbDeviceId.Text.Equals(""))
			{
				gridDeviceId.Visibility = Visibility.Collapsed;
			}
			else if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wDeviceID != null)
			{
				lbDeviceIdVal.Text = infoData.AdapterInfo.disp_adapters[0].wDeviceID.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				lbDeviceIdVal.Text = "";
			}
			gridDeviceId.Visibility = lbDeviceIdVal.Text.Equals("") ? Visibility.Collapsed : Visibility.Visible;
		}

		void FillDeviceRevisionInfo()
		{
			lbDeviceRev.Text = Utils.LoadResource("InformationDeviceRevision");
			if (lbDeviceRev.Text.Equals(""))
			{
				gridDeviceRev.Visibility = Visibility.Collapsed;
			}
			else if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wHWRevisionID != null)
			{
				lbDeviceRevVal.Text = infoData.AdapterInfo.disp_adapters[0].wHWRevisionID.ToString();
			}
			else
			{
				lbDeviceRevVal.Text = "";
			}
			gridDeviceRev.Visibility = lbDeviceRevVal.Text.Equals("") ? Visibility.Collapsed : Visibility.Visible;
		}
		/// <summary>
		/// Fills the system rows in a fixed order. Each Fill reads only infoData and resources, so
		/// the order only matters on screen. The Appx row is filled for a Centennial app and hidden
		/// otherwise.
		/// </summary>
		void SystemInformation()
		{
			FillReportTitle();
			FillReportDateAndTime();
			FillDriverVersion();
			FillOEMDriverVersion();
			FillOperatingSystemDetails();
			FillDXVersionSupportedAndInstalled();
			FillComputerShaderVersion();
			FillOGLVersion();
			FillOCLVersion();
			FillVulkanVersion();
			if (DataHandler.Settings.IsCentennialApp())
				FillAppxVersion();
			else
				gridAppxVersion.Visibility = Visibility.Collapsed;
			FillPhysicalMemoryInfo();
			FillProcessorInfo();
			FillVendorId();
			FillDeviceId();
			FillDeviceRevisionInfo();

		}

		/// <summary>
		/// Shows the adapter name as the graphics in use. The row hides when either the label or
		/// the name is empty.
		/// </summary>
		void FillAcceleratorInfo()
		{
			lbAcceleratorUse.Text = Utils.LoadResource("InformationProcessorGraphicsUse");
			if (Utils.IsRTL())
			{
				lbAcceleratorUseVal.FlowDirection = FlowDirection.LeftToRight;
				lbAcceleratorUseVal.HorizontalAlignment = HorizontalAlignment.Left;
			}
			lbAcceleratorUseVal.Text = infoData.stradapterName;
			if (lbAcceleratorUse.Text.Equals("") || lbAcceleratorUseVal.Text.Equals(""))
			{
				gridAcceleratorUse.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// bGOP_VBIOS picks which label resource is shown for the same strVBIOSVersion value. A
		/// version of "0.0" or an empty version hides the row.
		/// </summary>
		void FillVBIOSOrGOPInfo()
		{
			if (infoData.bGOP_VBIOS == true)
			{
				lbVideoBios.Text = Utils.LoadResource("InformationGOP");
			}
			else
			{
				lbVideoBios.Text = Utils.LoadResource("InformationVBIOS");
			}
			if (lbVideoBios.Text.Equals("") || infoData.strVBIOSVersion.Equals("0.0") || infoData.strVBIOSVersion == "")
			{
				gridVideobios.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridVideobios.Visibility = Visibility.Visible;
				lbVideoBiosVal.Text = infoData.strVBIOSVersion;
			}
			if (lbVideoBiosVal.Text.Equals(""))
			{
				gridVideobios.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The mode string is split on 'x' and passed to the ResolutionFormat resource. For
		/// example, "1280 x 720" yields "1280 " and " 720", spaces kept, as the two format
		/// arguments.
		/// </summary>
		void FillCurrentGraphicsModeInfo()
		{
			lbCurrentMode.Text = Utils.LoadResource("InformationCurGfxMode");
			if (lbCurrentMode.Text.Equals(""))
			{
				gridCurrentMode.Visibility = Visibility.Collapsed;
			}
			else if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode != null)
			{
				string Resolution = infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode.ToString(CultureInfo.InvariantCulture);
				string[] widthHeight = Resolution.Split('x');
				Resolution = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("ResolutionFormat"), widthHeight[0], widthHeight[1]);
				lbCurrentModeVal.Text = Resolution;
			}
			else
			{
				lbCurrentModeVal.Text = "";
			}
			// The row also hides when the raw mode equals "0 x 0", so a zero-sized mode is never
			// shown.
			gridCurrentMode.Visibility = lbCurrentModeVal.Text.Equals("") || string.Compare(infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode, "0 x 0") == 0 ? Visibility.Collapsed : Visibility.Visible;
		}
		/// <summary>
		/// Fills the three accelerator rows that appear together with the system view.
		/// </summary>
		void AcceleratorInformation()
		{
			FillAcceleratorInfo();
			FillVBIOSOrGOPInfo();
			FillCurrentGraphicsModeInfo();

		}

		/// <summary>
		/// The heading's Content comes from the view model set as DataContext. The heading hides
		/// when that Content equals an empty string.
		/// </summary>
		void FillGeneralInfo()
		{
			lbGeneralInfo.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationGeneralInfo"));
			if (lbGeneralInfo.Content.Equals(""))
			{
				lbGeneralInfo.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// An empty label resource collapses only the label. The value text is left as an earlier
		/// selection set it.
		/// </summary>
		void FillDisplayType(int index)
		{
			lbDevDisplayType.Text = Utils.LoadResource("InformationDevDisplayType");
			if (lbDevDisplayType.Text.Equals(""))
			{
				lbDevDisplayType.Visibility = Visibility.Collapsed;
				return;
			}
			lbDevDisplayTypeVal.Text = infoData.DisplayInfo[index].strDisplayType;
		}

		/// <summary>
		/// Returns early on an empty label resource, leaving gridDevserialNo as it was. Otherwise
		/// the grid shows only when the display has a serial number.
		/// </summary>
		void FillDeviceSerialNo(int index)
		{
			lbDevSerialNo.Text = Utils.LoadResource("InformationDevSerialNo");
			if (lbDevSerialNo.Text.Equals(""))
			{
				lbDevSerialNo.Visibility = Visibility.Collapsed;
				return;
			}
			lbDevSerialNoVal.Text = infoData.DisplayInfo[index].strSerialNumber;
			if (lbDevSerialNoVal.Text.Equals(""))
			{
				gridDevserialNo.Visibility = Visibility.Collapsed;
				return;
			}
			gridDevserialNo.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// The row is shown whenever the label resource exists, even when the DDC2 value is empty.
		/// </summary>
		void FillDevDDC2Protocol(int index)
		{
			lbDevDdc2Protocol.Text = Utils.LoadResource("InformationDevDDC2Protocol");
			if (lbDevDdc2Protocol.Text.Equals(""))
			{
				gridDDC2.Visibility = Visibility.Collapsed;
				return;
			}
			gridDDC2.Visibility = Visibility.Visible;
			lbDevDdc2ProtocolVal.Text = infoData.DisplayInfo[index].strIsDDC2Supported;
		}

		void FillGammaInfo(int index)
		{
			lbDevGamma.Text = Utils.LoadResource("InformationDevGamma");
			if (lbDevGamma.Text.Equals(""))
			{
				lbDevGamma.Visibility = Visibility.Collapsed;
				return;
			}
			lbDevGammaVal.Text = infoData.DisplayInfo[index].strGamma;
		}

		/// <summary>
		/// Hidden when the label or the connector string is empty. The early return skips writing
		/// the value, so old text may stay but is not visible.
		/// </summary>
		void FillConnectorInfo(int index)
		{
			lbDevConnectorType.Text = Utils.LoadResource("InformationDevConnectorType");
			if (lbDevConnectorType.Text.Equals("") || infoData.DisplayInfo[index].strConnectorInfo == String.Empty)
			{
				gridConnectorType.Visibility = Visibility.Collapsed;
				return;
			}
			gridConnectorType.Visibility = Visibility.Visible;
			lbDevConnectorTypeVal.Text = infoData.DisplayInfo[index].strConnectorInfo;
		}

		/// <summary>
		/// Same rule as the connector row: an empty label or device type hides the row before any
		/// value is written.
		/// </summary>
		void FillDeviceTypeInfo(int index)
		{
			lbDevDeviceType.Text = Utils.LoadResource("InformationDevDeviceType");
			if (lbDevDeviceType.Text.Equals("") || infoData.DisplayInfo[index].strDeviceType == String.Empty)
			{
				gridDeviceType.Visibility = Visibility.Collapsed;
				return;
			}
			gridDeviceType.Visibility = Visibility.Visible;
			lbDevDeviceTypeVal.Text = infoData.DisplayInfo[index].strDeviceType;

		}
		/// <summary>
		/// Horizontal and vertical rows are decided separately, and gridMaxSize collapses only when
		/// both are hidden. The heading label hides on its own when its resource is empty.
		/// </summary>
		void FillDeviceImageSize(int index)
		{
			lbDevMaxImageSize.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationDevMaxImageSize"));
			if (lbDevMaxImageSize.Content.Equals(""))
			{
				lbDevMaxImageSize.Visibility = Visibility.Collapsed;
			}
			lbDevHorizontal.Text = Utils.LoadResource("HorizontalColon");
			if (lbDevHorizontal.Text.Equals("") || infoData.DisplayInfo[index].strHorSize == String.Empty)
			{
				gridHorSize.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridHorSize.Visibility = Visibility.Visible;
				lbDevHorizontalVal.Text = infoData.DisplayInfo[index].strHorSize;
			}

			lbDevVertical.Text = Utils.LoadResource("VerticalColon");
			if (lbDevVertical.Text.Equals("") || infoData.DisplayInfo[index].strVerSize == String.Empty)
			{
				gridVerSize.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridVerSize.Visibility = Visibility.Visible;
				lbDevVerticalVal.Text = infoData.DisplayInfo[index].strVerSize;
			}
			if (gridHorSize.Visibility == Visibility.Collapsed && gridVerSize.Visibility == Visibility.Collapsed)
			{
				gridMaxSize.Visibility = Visibility.Collapsed;
				return;
			}
			gridMaxSize.Visibility = Visibility.Visible;
		}
		/// <summary>
		/// An empty heading resource hides the whole group before any row is touched. Otherwise the
		/// group and heading show only if the max row or the min row ends up visible.
		/// </summary>
		void FillVRRdetails(int index)
		{
			lbDevVRRInfo.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationDevAdaptiveSyncInfo"));
			ToolTipManager.SetToolTip(lbDevVRRInfo, Utils.LoadResource("TT_Information_AdaptiveSyncInfo"));
			if (lbDevVRRInfo.Content.Equals(""))
			{
				gridVRRInfo.Visibility = Visibility.Collapsed;
				return;
			}
			lbDevVRRMax.Text = Utils.LoadResource("InformationDevAdaptiveSyncMax");
			if (lbDevVRRMax.Text.Equals("") || infoData.DisplayInfo[index].strVRRMax == String.Empty)
			{
				gridVRRMax.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridVRRMax.Visibility = Visibility.Visible;
				lbDevVRRMaxVal.Text = infoData.DisplayInfo[index].strVRRMax;
			}

			lbDevVRRMin.Text = Utils.LoadResource("InformationDevAdaptiveSyncMin");
			if (lbDevVRRMin.Text.Equals("") || infoData.DisplayInfo[index].strVRRMin == String.Empty)
			{
				gridVRRMin.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridVRRMin.Visibility = Visibility.Visible;
				lbDevVRRMinVal.Text = infoData.DisplayInfo[index].strVRRMin;
			}
			if (gridVRRMax.Visibility == Visibility.Collapsed && gridVRRMin.Visibility == Visibility.Collapsed)
			{
				gridVRRInfo.Visibility = Visibility.Collapsed;
				lbDevVRRInfo.Visibility = Visibility.Collapsed;
				return;
			}
			gridVRRInfo.Visibility = Visibility.Visible;
			lbDevVRRInfo.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Unlike FillVRRdetails, an empty heading does not return early. The final check can
		/// therefore show gridPowerInfo again when any of the standby, suspend or active-off rows
		/// is visible.
		/// </summary>
		void FillPowerInfo(int index)
		{
			lbDevPowerInfo.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationDevPowerMgmtSupport"));
			ToolTipManager.SetToolTip(lbDevPowerInfo, Utils.LoadResource("TT_Information_PowerMgmt"));
			if (lbDevPowerInfo.Content.Equals(""))
			{
				gridPowerInfo.Visibility = Visibility.Collapsed;
			}
			lbDevPowerStandby.Text = Utils.LoadResource("InformationDevPowerStandby");
			if (lbDevPowerStandby.Text.Equals("") || infoData.DisplayInfo[index].strIsDPMSStandbySupported == String.Empty)
			{
				gridPowerStandby.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridPowerStandby.Visibility = Visibility.Visible;
				lbDevPowerStandbyVal.Text = infoData.DisplayInfo[index].strIsDPMSStandbySupported;
			}
			lbDevPowerSuspend.Text = Utils.LoadResource("InformationDevPowerSuspend");
			if (lbDevPowerSuspend.Text.Equals("") || infoData.DisplayInfo[index].strIsDPMSSuspendSupported == String.Empty)
			{
				gridPowerSuspend.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridPowerSuspend.Visibility = Visibility.Visible;
				lbDevPowerSuspendVal.Text = infoData.DisplayInfo[index].strIsDPMSSuspendSupported;
			}
			lbDevPowerActiveOff.Text = Utils.LoadResource("InformationDevPowerActiveOff");
			if (lbDevPowerActiveOff.Text.Equals("") || infoData.DisplayInfo[index].strIsActiveOffModeSupported == String.Empty)
			{
				gridPowerActive.Visibility = Visibility.Collapsed;
			}
			else
			{
				gridPowerActive.Visibility = Visibility.Visible;
				lbDevPowerActiveOffVal.Text = infoData.DisplayInfo[index].strIsActiveOffModeSupported;
			}
			if (gridPowerStandby.Visibility == Visibility.Collapsed && gridPowerSuspend.Visibility == Visibility.Collapsed && gridPowerActive.Visibility == Visibility.Collapsed)
			{
				gridPowerInfo.Visibility = Visibility.Collapsed;
				return;
			}
			gridPowerInfo.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// An English UI shows strENUDisplayModes, and every other language shows strDisplayModes.
		/// WriteDisplayModeToReport chooses between the same two strings by m_langId.
		/// </summary>
		void FillDisplayModes(int index)
		{
			lbDevSuppModes.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("InformationDevSupportedModes"));
			ToolTipManager.SetToolTip(lbDevSuppModes, Utils.LoadResource("TT_Information_SupportedModes"));
			if (lbDevSuppModes.Content.Equals(""))
			{
				lbDevSuppModes.Visibility = Visibility.Collapsed;
				return;
			}
			uint langId = 0;
			// get_LanguageLoaded hands back the loaded language through the ref argument, and that
			// ID drives the choices below.
			uint enuId = IgfxLHM.CUIString.get_LanguageLoaded(ref langId);
			if (langId != DataHandler.Settings.LANG_ENU)
			{
				// listModes is laid out right-to-left for RTL languages other than Arabic, while
				// Arabic is laid out left-to-right and left-aligned.
				if (Utils.IsRTL() && langId != DataHandler.Settings.LANG_ARA)
					listModes.FlowDirection = FlowDirection.RightToLeft;
				if (langId == DataHandler.Settings.LANG_ARA)
				{
					listModes.FlowDirection = FlowDirection.LeftToRight;
					listModes.HorizontalAlignment = HorizontalAlignment.Left;
				}
				listModes.Text = infoData.DisplayInfo[index].strDisplayModes;
			}
			else
			{
				listModes.Text = infoData.DisplayInfo[index].strENUDisplayModes;
			}
		}

		/// <summary>
		/// Fills every per-display row for one DisplayInfo index, which must be valid for
		/// infoData.DisplayInfo. The ref parameter is only read.
		/// </summary>
		public void DisplayInformation(ref int index)
		{
			FillGeneralInfo();
			FillDisplayType(index);
			FillDeviceSerialNo(index);
			FillDevDDC2Protocol(index);
			FillGammaInfo(index);
			FillConnectorInfo(index);
			FillDeviceTypeInfo(index);
			FillDeviceImageSize(index);
			FillPowerInfo(index);
			FillVRRdetails(index);
			FillDisplayModes(index);

		}

		/// <summary>
		/// Prompts for a file and writes a text report. On a non-English UI it writes two files:
		/// the localized report to the chosen path, and an English copy named with an "_English"
		/// suffix beside it.
		/// </summary>
		public void btnSaveToFile_Click()
		{
			DataHandler.Preferences objPrefs = new DataHandler.Preferences();
			objPrefs.GetPreferences();
			// The on-screen keyboard opens before the dialog when the stored preference asks for
			// it on Windows 8 or later, so a file name can be typed by touch.
			if (Convert.ToBoolean(objPrefs.PrefInfo.bShowVirtualKeyBorad)
			 && objPrefs.IsOsWin8AndAbove())
			{
				Utils.OpenVirtualKeyBoard();
			}

			Stream myStream;
			System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			DateTime date = DateTime.Now;
			saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// The default name is the adapter name plus the long date in the UI culture. '/' is
			// replaced with a space because Windows file names cannot contain it.
			string inputString = infoData.stradapterName + Utils.LoadResource("SingleSpace") + date.ToString("D", GetCUICultureInfo().DateTimeFormat);
			if (inputString.Contains("/"))
			{
				inputString = inputString.Replace("/", " ");
			}
			saveFileDialog.Filter = "Text Files (*.txt)|*.txt";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.RestoreDirectory = false;
			saveFileDialog.FileName = inputString;
			if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
			{
				try
				{
					if ((myStream = saveFileDialog.OpenFile()) != null)
					{
						string fileName = "";
						// m_langId receives the loaded UI language here. The writers read it to
						// choose resources, so this must happen before any Write call.
						uint enuId = IgfxLHM.CUIString.get_LanguageLoaded(ref m_langId);
						StreamWriter reportFile;
						if (m_langId != DataHandler.Settings.LANG_ENU)
						{
							// The English copy's path: a chosen Report.txt gives
							// Report_English.txt in the same folder.
							fileName = Path.GetDirectoryName(saveFileDialog.FileName)
														+ "\\"
														+ Path.GetFileNameWithoutExtension(saveFileDialog.FileName)
														+ "_English.txt";
							// The localized report goes into the dialog's stream. Closing the
							// writer also closes that stream.
							StreamWriter saveLangReportFile = new System.IO.StreamWriter(myStream);
							WriteInfoToReport(ref saveLangReportFile);
							saveLangReportFile.Close();
						}

						if (DataHandler.Settings.LANG_ENU == m_langId)
						{
							reportFile = new StreamWriter(myStream);
						}
						else
						{
							// Forcing English makes WriteSystemInfo reload infoData in English,
							// and makes every writer use English resources for the second file.
							m_langId = DataHandler.Settings.LANG_ENU;
							reportFile = File.CreateText(fileName);
						}
						WriteInfoToReport(ref reportFile);
						reportFile.Close();
						// After an English copy, infoData holds English data. The UI language is
						// therefore read again and, when it is not English, infoData is reloaded
						// in that language for the on-screen rows.
						enuId = IgfxLHM.CUIString.get_LanguageLoaded(ref m_langId);
						if (m_langId != DataHandler.Settings.LANG_ENU)
						{
							infoData = DataHandler.CInformation.ServiceInformation(m_langId);
						}
					}
				}
				catch (UnauthorizedAccessException unauthEx)
				{
					string message = Utils.LoadResource("ErrorInvalidData") + unauthEx.Message;
					MetroIntelGenericUIFramework.Common.GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, message, DataHandler.Settings.GetAppName(), MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Error, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK);
					saveFileDialog.Dispose();
				}
				saveFileDialog.Dispose();
			}
		}

		/// <summary>
		/// Section order matters: WriteSystemInfo runs first because it reloads infoData in
		/// m_langId, and every later section reads that reloaded data. The disclaimer closes the
		/// report.
		/// </summary>
		void WriteInfoToReport(ref StreamWriter wReport)
		{
			WriteSystemInfo(ref wReport);
			WriteBIOSInfo(ref wReport);
			WriteVersionRelatedInfo(ref wReport);
			WriteDevicesInfo(ref wReport);
			wReport.WriteLine(LoadStringfromLang("InformationReportDisclaimer"));
		}

		/// <summary>
		/// Of the report sections, only this one checks infoData for null. OpenGL is skipped at
		/// "0.0", as on screen. The Appx line is written for a Centennial app unless the label
		/// resource comes back as the literal "Can't Load Resource".
		/// </summary>
		void WriteVersionRelatedInfo(ref StreamWriter wReport)
		{
			if (infoData != null)
			{
				WriteToReport(ref wReport, "InformationProcessor", infoData.strProcessorType);
				WriteToReport(ref wReport, "InformationProcessorSpeed", infoData.strProcessorSpeed);
				WriteToReport(ref wReport, "InformationProcessorGraphicsUse", infoData.stradapterName);
				WriteToReport(ref wReport, "InformationCSVersion", infoData.strComputeShaderVersion);
				if (!infoData.strOGLVersion.Equals("0.0"))
				{
					WriteToReport(ref wReport, "InformationOGLVersion", infoData.strOGLVersion);
				}
				WriteToReport(ref wReport, "InformationOCLVersion", infoData.strOCLVersion);
				WriteToReport(ref wReport, "InformationVulkanVersion", infoData.strVulkanVersion);
				if (DataHandler.Settings.IsCentennialApp())
				{
					lbAppxVersion.Text = Utils.LoadResource("InformationCUIAppxVersion");
					if (!lbAppxVersion.Text.Equals("Can't Load Resource"))
					{
						WriteToReport(ref wReport, "InformationCUIAppxVersion", "3.3.0.0");
					}
				}
				// WriteLine(NewLine) writes two line breaks, so each call leaves two blank lines
				// after a finished line.
				wReport.WriteLine(wReport.NewLine);
				wReport.WriteLine("* " + LoadStringfromLang("InformationDX") + " *");
				WriteToReport(ref wReport, "InformationDXVersion", infoData.strDirectXVersion);
				WriteToReport(ref wReport, "InformationDXVersionSupported", infoData.strDirectXSupportedVersion);
				wReport.WriteLine(wReport.NewLine);
				wReport.WriteLine(wReport.NewLine);
			}
		}

		/// <summary>
		/// Fetches the OS string in m_langId rather than using infoData.strOSVersion, so the
		/// English copy gets OS text in English.
		/// </summary>
		void WriteOSInfoToReport(ref StreamWriter wReport)
		{
			string strWinOS = DataHandler.CInformation.GetOsInformation(m_langId);
			WriteToReport(ref wReport, "InformationOS", strWinOS);
		}

		/// <summary>
		/// English reports use en-US long date and long time. Other languages use the culture of
		/// the loaded UI language, matching what the tab shows.
		/// </summary>
		void WriteDateTimeFormatToReport(ref StreamWriter wReport)
		{
			string appendString = string.Empty;
			string resource = string.Empty;
			string resource1 = string.Empty;
			DateTime date = System.DateTime.Now;
			CultureInfo Culture;
			if (DataHandler.Settings.LANG_ENU == m_langId)
			{
				resource = Utils.LoadENUResource("InformationReportDate");
				resource1 = Utils.LoadENUResource("InformationReportTime");
				Culture = new CultureInfo("en-US", true);

				appendString = date.ToString("D", System.Globalization.CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat);
				WriteToReport(ref wReport, "InformationReportDate", appendString);
				appendString = date.ToString("T", System.Globalization.CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat);
				WriteToReport(ref wReport, "InformationReportTime", appendString);
			}
			else
			{
				resource = Utils.LoadResource("InformationReportDate");
				resource1 = Utils.LoadResource("InformationReportTime");
				CultureInfo cultureInfo = GetCUICultureInfo();
				appendString = date.ToString("D", cultureInfo.DateTimeFormat);
				WriteToReport(ref wReport, "InformationReportDate", appendString);
				appendString = date.ToString("T", cultureInfo.DateTimeFormat);
				WriteToReport(ref wReport, "InformationReportTime", appendString);
			}
		}

		/// <summary>
		/// Turns the loaded UI language ID into a culture by LCID. Convert.ToInt32 throws
		/// OverflowException above int.MaxValue, and the CultureInfo constructor throws
		/// CultureNotFoundException for IDs the system does not know.
		/// </summary>
		CultureInfo GetCUICultureInfo()
		{
			uint langId = 0;
			uint enuId = IgfxLHM.CUIString.get_LanguageLoaded(ref langId);
			return new CultureInfo(Convert.ToInt32(langId));
		}

		/// <summary>
		/// Writes one label-value line and skips an empty value, so absent data leaves no line. A
		/// null value is not equal to String.Empty, so it writes the label with nothing after it.
		/// </summary>
		void WriteToReport(ref StreamWriter wReport, string resourceId, string appendString)
		{
			if (appendString != String.Empty)
			{
				// English joins the English resource and the value with the SingleSpace resource.
				// IDs 2052 and 1028 join label and value with no separator, and other languages
				// insert SingleSpace.
				if (DataHandler.Settings.LANG_ENU == m_langId)
				{
					wReport.WriteLine(Utils.LoadENUResource(resourceId) + Utils.LoadResource("SingleSpace") + appendString);
				}
				else if (2052 == m_langId || 1028 == m_langId)
				{
					wReport.WriteLine(Utils.LoadResource(resourceId) + appendString);
				}
				else
				{
					wReport.WriteLine(Utils.LoadResource(resourceId) + Utils.LoadResource("SingleSpace") + appendString);
				}
			}
		}

		/// <summary>
		/// Writes the adapter name from the current infoData before reloading it in m_langId, so
		/// the heading keeps the language of the previous load. Every later line and section uses
		/// the reloaded data.
		/// </summary>
		void WriteSystemInfo(ref StreamWriter wReport)
		{
			wReport.WriteLine(infoData.stradapterName);
			infoData = DataHandler.CInformation.ServiceInformation(m_langId);
			wReport.WriteLine(wReport.NewLine);
			wReport.WriteLine(wReport.NewLine);
			WriteDateTimeFormatToReport(ref wReport);
			// Like the on-screen rows, only the first adapter is reported, and a null list or
			// field leaves its line out.
			if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wCurrentDriverVersion != null)
			{
				WriteToReport(ref wReport, "InformationDriverVersion", infoData.AdapterInfo.disp_adapters[0].wCurrentDriverVersion.ToString(CultureInfo.InvariantCulture));
			}

			WriteOSInfoToReport(ref wReport);
			WriteToReport(ref wReport, "InformationPhysicalMem", infoData.strPhysicalMemory);
			if (infoData.AdapterInfo.disp_adapters != null)
			{
				if (infoData.AdapterInfo.disp_adapters[0].wVendorID != null)
				{
					WriteToReport(ref wReport, "InformationVendorID", infoData.AdapterInfo.disp_adapters[0].wVendorID.ToString(CultureInfo.InvariantCulture));
				}
				if (infoData.AdapterInfo.disp_adapters[0].wDeviceID != null)
				{
					WriteToReport(ref wReport, "InformationDeviceID", infoData.AdapterInfo.disp_adapters[0].wDeviceID.ToString(CultureInfo.InvariantCulture));
				}
				if (infoData.AdapterInfo.disp_adapters[0].wHWRevisionID != null)
				{
					WriteToReport(ref wReport, "InformationDeviceRevision", infoData.AdapterInfo.disp_adapters[0].wHWRevisionID.ToString(CultureInfo.InvariantCulture));
				}
			}
		}

		/// <summary>
		/// The GOP or VBIOS label is chosen as on screen, but here a "0.0" version is still
		/// written. The mode line is left out for a null mode or a mode equal to "0 x 0".
		/// </summary>
		void WriteBIOSInfo(ref StreamWriter wReport)
		{
			if (infoData.bGOP_VBIOS == true)
			{
				WriteToReport(ref wReport, "InformationGOP", infoData.strVBIOSVersion);
			}
			else
			{
				WriteToReport(ref wReport, "InformationVBIOS", infoData.strVBIOSVersion);
			}
			if (infoData.AdapterInfo.disp_adapters != null && infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode != null &&
							string.Compare(infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode, "0 x 0") != 0)
			{
				WriteToReport(ref wReport, "InformationCurGfxMode", infoData.AdapterInfo.disp_adapters[0].wCurrentGraphicsMode.ToString());
			}
			wReport.WriteLine(wReport.NewLine);
			wReport.WriteLine(wReport.NewLine);
		}

		void WriteDevicesInfo(ref StreamWriter wReport)
		{
			WriteActiveDevices(ref wReport);
		}

		/// <summary>
		/// Counts active and inactive entries among the nDisplays reports. The connected-devices
		/// heading appears only when at least one display exists, and each count is written only
		/// when it is above zero.
		/// </summary>
		void WriteActiveDevices(ref StreamWriter wReport)
		{
			int i = 0, activeCount = 0, inactiveCount = 0;
			for (i = 0; i < infoData.nDisplays; i++)
			{
				// Each pass stores the device value in infoData.AvailableDevices, a field of the
				// snapshot distinct from this tab's AvailableDevices array, and queries its
				// display type.
				infoData.AvailableDevices = Convert.ToUInt32(infoData.ReportInfo[i].i32Device);
				igfxDHNLib.CUI_DISPLAY_TYPE type = new igfxDHNLib.CUI_DISPLAY_TYPE();
				type = IgfxDH.DataHandler.get_DisplayType(infoData.AvailableDevices);
				if (infoData.ReportInfo[i].bActive)
				{
					activeCount++;
				}
				else
				{
					inactiveCount++;
				}
			}
			if (activeCount > 0 || inactiveCount > 0)
				wReport.WriteLine(LoadStringfromLang("InformationConnectedDevicesMessage"));
			wReport.WriteLine(wReport.NewLine);
			if (activeCount > 0)
				WriteToReport(ref wReport, "InformationActiveDisplays", activeCount.ToString());
			if (inactiveCount > 0)
				WriteToReport(ref wReport, "InformationInactiveDisplays", inactiveCount.ToString());
			wReport.WriteLine(wReport.NewLine);
			wReport.WriteLine(wReport.NewLine);
			WriteDisplayDetails(ref wReport);
		}

		/// <summary>
		/// Chooses the English resource when m_langId is English, and the resource of the loaded UI
		/// language otherwise. m_langId must already be set by the save path.
		/// </summary>
		string LoadStringfromLang(string resourceId)
		{
			string resource = "";
			if (DataHandler.Settings.LANG_ENU == m_langId)
			{
				resource = Utils.LoadENUResource(resourceId);
			}
			else
			{
				resource = Utils.LoadResource(resourceId);

			}
			return resource;
		}

		/// <summary>
		/// Numbers digital displays of each kind through counters shared across the loop. nIndex
		/// gets the counter before it is incremented, so with counters starting at 1 the first HDMI
		/// display gets 1 and the second gets 2. Kinds other than USB and HDMI share the DVI
		/// counter.
		/// </summary>
		string GetDisplayName(ref int nHDMIIndex, ref int nDVIIndex, ref int nUSBIndex, out int nIndex, Utils.DFP_TYPES eDfpDevType)
		{
			string displayName = string.Empty;
			if (Utils.DFP_TYPES.DFP_TYPE_USB == eDfpDevType)
			{
				displayName = LoadStringfromLang("DeviceNameUSBDisplay");
				nIndex = nUSBIndex++;
			}
			else if (Utils.DFP_TYPES.DFP_TYPE_HDMI == eDfpDevType)
			{
				displayName = LoadStringfromLang("DeviceNameDigitalTV");
				nIndex = nHDMIIndex++;
			}
			else
			{
				displayName = LoadStringfromLang("DeviceNameDigitalDisplay");
				nIndex = nDVIIndex++;
			}
			return displayName;
		}

		/// <summary>
		/// Writes one heading and one data block per non-collage display, in ReportInfo order. A
		/// heading appends nIndex only when it is above 1, so two HDMI displays are headed first as
		/// the plain name and then as the name followed by 2.
		/// </summary>
		void WriteDisplayDetails(ref StreamWriter wReport)
		{
			// Counters start at 1, so the first display of each digital kind gets no number in its
			// heading.
			int nHDMIIndex = 1, nDVIIndex = 1, nUSBIndex = 1;

			// Print device specific information.
			string strDisplayName = string.Empty;
			string strCollageDspName = Utils.LoadResource("DeviceNameCollageDisplay");
			for (int i = 0; i < infoData.nDisplays; i++)
			{
				string deviceName = Utils.GetDeviceDisplayStrings((uint)infoData.ReportInfo[i].i32Device);
				if (!deviceName.Equals(strCollageDspName))
				{
					int nIndex = 0;
					// Bits are tested in this fixed order and the first set bit wins, so an entry
					// with several bits takes the name of the earliest match.
					if (0 != (infoData.ReportInfo[i].i32Device & 0x1))
					{
						strDisplayName = LoadStringfromLang("DeviceNameMonitor");
						nIndex = 0;
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x2))
					{
						strDisplayName = LoadStringfromLang("DeviceNameMonitor");
						nIndex = 2;
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x100))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x200))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x400))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x800))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x8))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x10))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x20))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x40))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x80))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x4000))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x8000))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x10000))
					{
						strDisplayName = GetDisplayName(ref nHDMIIndex, ref nDVIIndex, ref nUSBIndex, out nIndex, infoData.ReportInfo[i].eDFPDevType);
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x1000))
					{
						strDisplayName = LoadStringfromLang("DeviceNameNotebook");
						nIndex = 0;
					}
					else if (0 != (infoData.ReportInfo[i].i32Device & 0x2000))
					{
						strDisplayName = LoadStringfromLang("DeviceNameNotebook");
						nIndex = 2;
					}

					if (strDisplayName != string.Empty &&
						nIndex > 1)
					{
						wReport.WriteLine("* " + strDisplayName + nIndex.ToString(CultureInfo.InvariantCulture) + " *");
						nIndex = 0;
					}
					else
					{
						wReport.WriteLine("* " + strDisplayName + " *");
					}

					wReport.WriteLine(wReport.NewLine);

					// Passes the device value; WriteDeviceData writes every ReportInfo entry that
					// carries the same value.
					WriteDeviceData(ref wReport, ref infoData.ReportInfo[i].i32Device);
				}
			}
		}

		/// <summary>
		/// Scans all reports and writes each entry whose device value matches, so entries sharing a
		/// value are all written under one heading. The image size, power and Adaptive-Sync
		/// headings appear only when at least one of their values is non-empty.
		/// </summary>
		void WriteDeviceData(ref StreamWriter wReport, ref Int32 i32Device)
		{
			for (int j = 0; j < infoData.nDisplays; j++)
			{
				if (infoData.ReportInfo[j].i32Device == i32Device)
				{
					WriteToReport(ref wReport, "InformationDevDisplayType", infoData.ReportInfo[j].strDisplayType);
					WriteToReport(ref wReport, "InformationDevSerialNo", infoData.ReportInfo[j].strSerialNumber);
					WriteToReport(ref wReport, "InformationDevDDC2Protocol", infoData.ReportInfo[j].strIsDDC2Supported);
					WriteToReport(ref wReport, "InformationDevGamma", infoData.ReportInfo[j].strGamma);
					WriteToReport(ref wReport, "InformationDevConnectorType", infoData.ReportInfo[j].strConnectorInfo);
					WriteToReport(ref wReport, "InformationDevDeviceType", infoData.ReportInfo[j].strDeviceType);
					wReport.WriteLine(wReport.NewLine);
					if (infoData.ReportInfo[j].strHorSize != string.Empty || infoData.ReportInfo[j].strVerSize != string.Empty)
					{
						wReport.WriteLine(LoadStringfromLang("InformationDevMaxImageSize"));
					}
					WriteToReport(ref wReport, "HorizontalColon", infoData.ReportInfo[j].strHorSize);
					WriteToReport(ref wReport, "VerticalColon", infoData.ReportInfo[j].strVerSize);

					wReport.WriteLine(wReport.NewLine);
					WriteDisplayModeToReport(ref wReport, j);
					wReport.WriteLine(wReport.NewLine);
					if (infoData.ReportInfo[j].strIsDPMSStandbySupported != String.Empty ||
						infoData.ReportInfo[j].strIsDPMSSuspendSupported != String.Empty ||
						infoData.ReportInfo[j].strIsActiveOffModeSupported != String.Empty)
					{
						wReport.WriteLine(LoadStringfromLang("InformationDevPowerMgmtSupport"));
					}
					WriteToReport(ref wReport, "InformationDevPowerStandby", infoData.ReportInfo[j].strIsDPMSStandbySupported);
					WriteToReport(ref wReport, "InformationDevPowerSuspend", infoData.ReportInfo[j].strIsDPMSSuspendSupported);
					WriteToReport(ref wReport, "InformationDevPowerActiveOff", infoData.ReportInfo[j].strIsActiveOffModeSupported);

					wReport.WriteLine(wReport.NewLine);

					if (infoData.ReportInfo[j].strVRRMax != string.Empty || infoData.ReportInfo[j].strVRRMin != string.Empty)
					{
						wReport.WriteLine(LoadStringfromLang("InformationDevAdaptiveSyncInfo"));
						WriteToReport(ref wReport, "InformationDevAdaptiveSyncMax", infoData.ReportInfo[j].strVRRMax);
						WriteToReport(ref wReport, "InformationDevAdaptiveSyncMin", infoData.ReportInfo[j].strVRRMin);
						wReport.WriteLine(wReport.NewLine);
					}

					// Raw EDID bytes are dumped only for active displays; inactive ones end after
					// the Adaptive-Sync block.
					if (infoData.ReportInfo[j].bActive)
					{
						WriteRawEDIDData(ref wReport, j);
					}
					wReport.WriteLine(wReport.NewLine);
				}
			}
		}

		/// <summary>
		/// Chooses English or localized mode text by m_langId and writes one line per
		/// '\n'-separated mode. An empty string writes nothing, not even the heading.
		/// </summary>
		void WriteDisplayModeToReport(ref StreamWriter wReport, int display_index)
		{
			if (DataHandler.Settings.LANG_ENU == m_langId)
			{
				if (!infoData.ReportInfo[display_index].strENUDisplayModes.Equals(string.Empty))
				{
					wReport.WriteLine(LoadStringfromLang("InformationDevSupportedModes"));

					string[] supportedModes = infoData.ReportInfo[display_index].strENUDisplayModes.Split('\n');
					foreach (string mode in supportedModes)
					{
						wReport.WriteLine(mode.ToString(CultureInfo.InvariantCulture));
					}
				}
			}
			else
			{
				if (!infoData.ReportInfo[display_index].strDisplayModes.Equals(String.Empty))
				{
					wReport.WriteLine(LoadStringfromLang("InformationDevSupportedModes"));

					string[] supportedModes = infoData.ReportInfo[display_index].strDisplayModes.Split('\n');
					foreach (string mode in supportedModes)
					{
						wReport.WriteLine(mode.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Writes the 128-byte base EDID block in hex, then each extension block that the base
		/// block's extension flag announces.
		/// </summary>
		private void WriteRawEDIDData(ref StreamWriter wReport, int i)
		{
			uint x;
			uint y = 0;
			wReport.WriteLine(LoadStringfromLang("InformationRawEDID"));

			// Filled with the base block's fields in order: 8+10+2+5+10+3+16+72+1+1 = 128 bytes. y
			// therefore ends at 128, and the last slot stays 0 and is never printed.
			byte[] edid = new byte[129];

			uint EDIDBlock = 0;
			uint uExtBlockCount = 0;
			infoData.EdidData.dwDevice = (uint)infoData.ReportInfo[i].i32Device;
			infoData.EdidData.dwEDIDBlock = EDIDBlock;
			bool isEdidValid = false;

			// This first call passes uExtBlockCount, still 0, so it fetches block 0, the base
			// block.
			infoData.EdidData = infoData.GetExtensionEdidInfo((uint)infoData.ReportInfo[i].i32Device, ref isEdidValid, uExtBlockCount);
			// EDIDBlock stays 0 throughout, so isEdidValid alone decides whether anything is
			// dumped.
			if (isEdidValid && EDIDBlock == 0)
			{
				if (EDIDBlock == 0)
				{
					// The extension flag byte gives how many extension blocks follow. For example,
					// 1 makes the loop below fetch block 1 once.
					uExtBlockCount = infoData.EdidData.Edid.V1Data.ucEDID_ExtensionFlag;
				}
				for (x = 0; x < 8; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_Header[x];
					y++;
				}
				for (x = 0; x < 10; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_ProductInfo[x];
					y++;
				}
				for (x = 0; x < 2; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.usEDID_EDIDVersion[x];
					y++;
				}
				for (x = 0; x < 5; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_BasicParams[x];
					y++;
				}
				for (x = 0; x < 10; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_ColorChars[x];
					y++;
				}
				for (x = 0; x < 3; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_EstablishedRates[x];
					y++;
				}
				for (x = 0; x < 16; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_StandardRates[x];
					y++;
				}
				for (x = 0; x < 72; x++)
				{
					edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_DetailedRates[x];
					y++;
				}
				edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_ExtensionFlag;
				y++;
				edid[y] = infoData.EdidData.Edid.V1Data.ucEDID_Checksum;
				y++;
				// x takes 0, 16, ..., 112, giving eight rows of sixteen two-digit uppercase hex
				// bytes that cover all 128 bytes. Each row ends with a trailing space.
				for (x = 0; x < 126; x += 16)
				{
					wReport.Write(edid[x + 0].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 1].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 2].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 3].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 4].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 5].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 6].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 7].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 8].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 9].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 10].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 11].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 12].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 13].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 14].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + Utils.LoadResource("SingleSpace") + edid[x + 15].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " ");

					wReport.Write(wReport.NewLine);
				}
				wReport.Write(wReport.NewLine);
				for (uint extnCount = 0x01; extnCount <= uExtBlockCount; extnCount++)
				{
					// Each pass replaces infoData.EdidData with block extnCount. An invalid block
					// is skipped without output, and the loop continues.
					infoData.EdidData = infoData.GetExtensionEdidInfo((uint)infoData.ReportInfo[i].i32Device, ref isEdidValid, extnCount);
					if (isEdidValid)
					{
						// Prints the first 128 bytes of ucEDID_Extendedblock in the same
						// 16-per-row layout, separated by a literal space instead of the
						// SingleSpace resource.
						for (x = 0; x < 126; x += 16)
						{
							wReport.Write(infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 0].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 1].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 2].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 3].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 4].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 5].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 6].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 7].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 8].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 9].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 10].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 11].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 12].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 13].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 14].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " " +
								infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock[x + 15].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " ");
							wReport.Write(wReport.NewLine);
						}
						wReport.Write(wReport.NewLine);
					}
					Array.Clear(infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock, 0, infoData.EdidData.Edid.V1Data.ucEDID_Extendedblock.Length);
				}
			}
			// Resets the block number on the shared EdidData once the dump is done.
			infoData.EdidData.dwEDIDBlock = 0;
		}

		/// <summary>
		/// Loads infoData in the UI language and sizes AvailableDevices to nDisplays with every
		/// slot 0, then rebuilds the combo. The combo must come last because it reads both.
		/// </summary>
		public void InitSystemInfo()
		{
			uint langId = 0;
			uint enuId = IgfxLHM.CUIString.get_LanguageLoaded(ref langId);
			infoData = DataHandler.CInformation.ServiceInformation(langId);
			AvailableDevices = new uint[infoData.nDisplays];
			for (int i = 0; i < infoData.nDisplays; i++)
			{
				AvailableDevices[i] = 0;
			}
			LoadDevicesCombo();
		}

		/// <summary>
		/// Entry 0 is the system view. Display entries are added only when the SelectReportType
		/// resource is non-empty; otherwise the combo is hidden and only the system view can be
		/// shown. Setting SelectedIndex to 0 at the end raises SelectionChanged and fills the
		/// system rows.
		/// </summary>
		public void LoadDevicesCombo()
		{
			comboOption.Items.Clear();
			comboOption.Items.Add(Utils.LoadResource("InformationSystemInfo"));
			if (!Utils.LoadResource("SelectReportType").Equals(""))
			{
				Utils.PopulateDeviceSerialList();
				string strCollageDspName = Utils.LoadResource("DeviceNameCollageDisplay");
				for (int i = 0; i < infoData.nDisplays; i++)
				{
					string deviceName = Utils.GetDeviceDisplayStrings((uint)infoData.DisplayInfo[i].i32Device);
					// Collage displays are left out of the list, so the DisplayInfo index of each
					// combo entry is kept in AvailableDevices.
					if (!deviceName.Equals(strCollageDspName))
					{
						// Count - 1 is the slot for the entry about to be added. With only the
						// system entry present, Count is 1, so slot 0 receives this DisplayInfo
						// index.
						AvailableDevices[comboOption.Items.Count - 1] = (uint)i;
						comboOption.Items.Add(deviceName);
					}
				}
			}
			else
			{
				comboOption.Visibility = Visibility.Collapsed;
			}
			comboOption.SelectedIndex = 0;
		}

		/// <summary>
		/// Sizes contentGrid explicitly to the control's new size on every resize.
		/// </summary>
		void InformationSizeChanged(object sender, SizeChangedEventArgs e)
		{
			contentGrid.Width = e.NewSize.Width;
			contentGrid.Height = e.NewSize.Height;
		}
		/// <summary>
		/// Tab closes an open dropdown and, since the key is not marked handled, normal tab
		/// navigation continues. Escape with the dropdown open closes it and moves focus to the
		/// next element.
		/// </summary>
		void ComboBoxOptionPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Tab || (e.Key == Key.Escape && comboOption.IsDropDownOpen))
			{
				comboOption.IsDropDownOpen = false;
				if (Key.Escape == e.Key)
				{
					comboOption.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
					e.Handled = true;
				}
			}
			else if (e.Key == Key.System)
			{
				if (comboOption.IsDropDownOpen)
				{
					comboOption.IsDropDownOpen = true;
					e.Handled = true;
				}
				else
				{
					FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
					e.Handled = true;
				}
			}
		}
	}
}
