namespace GfxUI.Tests
{
    // Inside the namespace, so Profiles names the data handler class, not the GfxUI.Profiles namespace.
    using GfxUI.DataHandler;
    using igfxDHNLib;
    using Xunit;

    /// <summary>
    /// The "driver" collection turns off parallel runs, so these writes to the shared simulated
    /// machine cannot interleave with those of OptionsProfilesTests, which joins the same
    /// collection.
    /// </summary>
    [Collection("driver")]
    public class MediaPower3DGamingTests
    {
        /// <summary>
        /// This is the power bit of the profile feature masks, and it is the value given to
        /// AvailableFeatureMask and to IsFeatureDataPresentInProfile.
        /// </summary>
        private const uint PowerMask = 16;
        /// <summary>
        /// These are bits of a plan's dwEnabledFeatures. The tests combine them with XOR and AND;
        /// for example, toggling DPST on a plan whose bits are 72 is expected to leave 72 ^ 8 = 64.
        /// </summary>
        private const int Dpst = 8, Psr = 32, Drrs = 64;
        private const CUI_POWER_PLAN_ENUM MaxBattery = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME;
        private const CUI_POWER_PLAN_ENUM Balanced = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED;
        private const CUI_POWER_PLAN_ENUM MaxPerf = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE;
        /// <summary>
        /// The same pair of values serves as the view state passed to LoadPower and as the
        /// power-source argument to the plan and feature queries.
        /// </summary>
        private const uint DC = CUIExternalAPIs.CUI_POWER_DC, AC = CUIExternalAPIs.CUI_POWER_AC;
        // The 3D page's placeholder row when no application is found.
        private const string NoGame = "NoGameAvailable";

        // Power page load: the view's power state is chosen, then the settings are read.
        private static PowerInfo LoadPower(uint state)
        {
            // The call is made on the type, so the state is static. It is set before the
            // constructor and InitializePowerSettings, as the page does, and it stays in force
            // after this helper returns.
            PowerInfo.SetUICurrentPowerState(state);
            PowerInfo power = new PowerInfo();
            power.InitializePowerSettings();
            return power;
        }

        /// <summary>
        /// This helper reads one plan's enabled-feature bits for one power source. The tests take
        /// these values as a baseline and later check which bits changed.
        /// </summary>
        private static uint Enabled(PowerInfo power, uint state, CUI_POWER_PLAN_ENUM plan)
        {
            return power.GetPowerPlanInfo(state, plan, false).dwEnabledFeatures;
        }

        // Media colour: each handler writes Current and calls Set(); Restore defaults copies the
        // driver's defaults into Current and calls Set() again.
        [Fact]
        public void MediaColourChangesReachTheDriverAndRestoreDefaultsBringsBackTheDefaults()
        {
            VideoColor color = new VideoColor();
            // The starting values are kept so that the finally block can write them back even if
            // an assertion fails part way.
            _CUI_VIDEO_COLOR original = color.Current;
            try
            {
                // Every value is moved off its default, or set to a range end, so that the
                // read-back and the later restore can each tell the difference.
                color.Current.Brightness.fValue = original.Brightness.fDefault + 20;
                color.Current.Hue.fValue = original.Hue.fDefault - 30;
                color.Current.bTotalColorCorrection = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE;
                color.Current.Red.fValue = original.Red.fMin;
                // An input YUV range of 2 is the value the test later expects IsFullRange to
                // report as full range.
                color.Current.dwInputYUVRange = 2;
                Assert.True(color.Set());

                // A new VideoColor reads from the driver. Reusing color.Current would only show
                // the in-memory edits.
                _CUI_VIDEO_COLOR read = new VideoColor().Current;
                Assert.Equal(original.Brightness.fDefault + 20, read.Brightness.fValue);
                Assert.Equal(original.Hue.fDefault - 30, read.Hue.fValue);
                Assert.Equal((int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE, read.bTotalColorCorrection);
                Assert.Equal(original.Red.fMin, read.Red.fValue);
                Assert.True(new VideoColor().IsFullRange);

                // This emulates Restore defaults: each field's fDefault or *Def value is copied
                // into Current, and Set is called again.
                VideoColor restore = new VideoColor();
                restore.Current.Brightness.fValue = restore.Current.Brightness.fDefault;
                restore.Current.Hue.fValue = restore.Current.Hue.fDefault;
                restore.Current.Red.fValue = restore.Current.Red.fDefault;
                restore.Current.bTotalColorCorrection = restore.Current.bTotalColorCorrectionDef;
                restore.Current.dwInputYUVRange = restore.Current.dwInputYUVRangeDef;
                Assert.True(restore.Set());
                read = new VideoColor().Current;
                Assert.Equal(original.Brightness.fDefault, read.Brightness.fValue);
                Assert.Equal(original.Red.fDefault, read.Red.fValue);
                Assert.Equal(original.bTotalColorCorrectionDef, read.bTotalColorCorrection);
                Assert.Equal(original.dwInputYUVRangeDef, read.dwInputYUVRange);
            }
            finally
            {
                // The original values are written back whatever happened above. The result of Set
                // is not checked here.
                color.Current = original;
                color.Set();
            }
        }

        // Media image enhancement: custom sharpness, noise reduction, film mode detection, skin
        // tone and contrast enhancement are written live; Restore defaults writes the *Def values.
        [Fact]
        public void ImageEnhancementChangesReachTheDriverAndRestoreDefaultsBringsBackTheDefaults()
        {
            VideoQuality quality = new VideoQuality();
            _CUI_VIDEO_QUALITY original = quality.Current;
            try
            {
                // Sharpness is enabled with optimal sharpness off, so the custom Sharpness value
                // is what gets stored. fMin + 1 stays inside the range but differs from the
                // minimum.
                quality.Current.bEnableSharpness = 1;
                quality.Current.bOptimalSharpness = 0;
                quality.Current.Sharpness.fValue = original.Sharpness.fMin + 1;
                quality.Current.bEnableNoiseReduction = 1;
                quality.Current.bEnableDenoiseAutoDetect = 0;
                // 1 - default flips a 0/1 flag. A default of 1 gives 0, and a default of 0 gives
                // 1, so the stored value always differs from the default.
                quality.Current.bFilmModeDetection = 1 - original.bEnableFMDDef;
                quality.Current.bSkinToneEnhancement = 1;
                quality.Current.bAutoContrastEnhancement = 1;
                quality.Current.ACE.fValue = original.ACE.fMax;
                Assert.True(quality.Set());

                // The read-back goes through a fresh VideoQuality so that it reflects the driver's
                // stored values.
                _CUI_VIDEO_QUALITY read = new VideoQuality().Current;
                Assert.Equal(1, read.bEnableSharpness);
                Assert.Equal(0, read.bOptimalSharpness);
                Assert.Equal(original.Sharpness.fMin + 1, read.Sharpness.fValue);
                Assert.Equal(1, read.bEnableNoiseReduction);
                Assert.Equal(0, read.bEnableDenoiseAutoDetect);
                Assert.Equal(1 - original.bEnableFMDDef, read.bFilmModeDetection);
                Assert.Equal(1, read.bSkinToneEnhancement);
                Assert.Equal(original.ACE.fMax, read.ACE.fValue);

                // This is the same Restore defaults pattern as the colour test, with each *Def or
                // fDefault value copied into Current before Set.
                VideoQuality restore = new VideoQuality();
                restore.Current.bEnableSharpness = restore.Current.bEnableSharpnessDef;
                restore.Current.bOptimalSharpness = restore.Current.bOptimalSharpnessDef;
                restore.Current.Sharpness.fValue = restore.Current.Sharpness.fDefault;
                restore.Current.bEnableNoiseReduction = restore.Current.bEnableNoiseReductionDef;
                restore.Current.bEnableDenoiseAutoDetect = restore.Current.bEnableDenoiseAutoDetectDef;
                restore.Current.bFilmModeDetection = restore.Current.bEnableFMDDef;
                restore.Current.bSkinToneEnhancement = restore.Current.bSkinToneEnhancementDef;
                restore.Current.bAutoContrastEnhancement = restore.Current.bAutoContrastEnhancementDef;
                restore.Current.ACE.fValue = restore.Current.ACE.fDefault;
                Assert.True(restore.Set());
                read = new VideoQuality().Current;
                Assert.Equal(original.bOptimalSharpnessDef, read.bOptimalSharpness);
                Assert.Equal(original.Sharpness.fDefault, read.Sharpness.fValue);
                Assert.Equal(original.bEnableNoiseReductionDef, read.bEnableNoiseReduction);
                Assert.Equal(original.bEnableFMDDef, read.bFilmModeDetection);
                Assert.Equal(original.ACE.fDefault, read.ACE.fValue);
            }
            finally
            {
                // The pre-test quality settings are restored even when an assertion above fails.
                quality.Current = original;
                quality.Set();
            }
        }

        // Power: on the battery view the user picks max battery as the active plan, edits that
        // plan's DPST and applies; Cancel (or a Yes not given in 15 s) writes the backup back.
        [Fact]
        public void PowerPlanChosenForBatteryBecomesActiveAndItsFeatureChangeStaysInThatPlan()
        {
            // The static view state is captured before LoadPower overwrites it, and the finally
            // block restores it.
            uint savedState = PowerInfo.currUiPowerState;
            PowerInfo power = LoadPower(DC);
            int dcPlan = power.GetDCPowerPlan(), acPlan = power.GetACPowerPlan();
            // These are baselines for the active AC and DC plans and for three plan/source
            // combinations. They let the test prove that only the DC max battery plan changed.
            uint dcMaxBattery = Enabled(power, DC, MaxBattery), dcBalanced = Enabled(power, DC, Balanced), acMaxBattery = Enabled(power, AC, MaxBattery);
            // The DC plan must not already be max battery; otherwise choosing it would change
            // nothing and the check at 501 would prove nothing.
            Assert.NotEqual((int)MaxBattery, dcPlan);
            try
            {
                // The first call picks the active plan, and the second picks which plan's features
                // the page edits. Both identify the plan by the text from Utils.LoadResource, as
                // the page's combo boxes do, not by an enum value.
                power.SetUICurrentPowerPlan(Utils.LoadResource("PowerPlanMaxBattery"));
                power.SetUIChangeSettingsPowerPlan(Utils.LoadResource("PowerPlanMaxBattery"));
                // DPST has to be plan-tied on DC; only then does the test expect the toggle to
                // land in the max battery plan alone.
                Assert.True(power.IsPowerPlanFeature(Dpst, DC));
                power.SetDPSTStatus(!power.IsDPSTEnabled());
                power.ApplyPowerSettings();

                PowerInfo read = LoadPower(DC);
                // After Apply, the expectations are as follows. DC runs max battery and AC keeps
                // its plan. The DC max battery bits differ from the baseline only in DPST, while
                // DC balanced and AC max battery are untouched.
                Assert.Equal((int)MaxBattery, read.GetDCPowerPlan());
                Assert.Equal(acPlan, read.GetACPowerPlan());
                Assert.Equal(dcMaxBattery ^ (uint)Dpst, Enabled(read, DC, MaxBattery));
                Assert.Equal(dcBalanced, Enabled(read, DC, Balanced));
                Assert.Equal(acMaxBattery, Enabled(read, AC, MaxBattery));

                // This emulates Cancel. The test expects the DC plan and the max battery features
                // to return to their values from before Apply.
                power.RestoreCurrentSettingsFromBackup();
                read = LoadPower(DC);
                Assert.Equal(dcPlan, read.GetDCPowerPlan());
                Assert.Equal(dcMaxBattery, Enabled(read, DC, MaxBattery));
            }
            finally
            {
                // The restore is repeated here so that it still runs when an assertion fails
                // before 507.
                power.RestoreCurrentSettingsFromBackup();
                PowerInfo.SetUICurrentPowerState(savedState);
            }
        }

        // Power: a global feature (DRRS here) is one setting for every plan. It reads the same
        // whichever plan "Change settings for" shows, since the page refreshes only the plan-tied
        // PSR and DPST there, and a change lands in all three plans; the page places it in the
        // global panel only (AddFeaturesToStackPanel).
        [Fact]
        public void GlobalPowerFeatureIsTheSameInEveryPlanAndIsNotPlanTied()
        {
            // The view state is the only thing this test restores. It calls no Apply, and it never
            // calls RestoreCurrentSettingsFromBackup.
            uint savedState = PowerInfo.currUiPowerState;
            try
            {
                PowerInfo power = LoadPower(DC);
                // These checks set up the classification the test relies on. DRRS is global and
                // not plan-tied on DC, PSR is plan-tied, and DPST is not global.
                Assert.True(power.IsGlobalFeature(Drrs, DC));
                Assert.False(power.IsPowerPlanFeature(Drrs, DC));
                Assert.True(power.IsPowerPlanFeature(Psr, DC));
                Assert.False(power.IsGlobalFeature(Dpst, DC));

                // The DRRS state read here should stay the same whichever plan the loop shows
                // under "Change settings for".
                bool drrs = power.IsDRRSEnabled();
                foreach (string plan in new[] { "PowerPlanMaxBattery", "PowerPlanBalanced", "PowerPlanMaxPerf" })
                {
                    power.SetUIChangeSettingsPowerPlan(Utils.LoadResource(plan));
                    Assert.Equal(drrs, power.IsDRRSEnabled());
                }
                // A single toggle is expected to set or clear the DRRS bit in all three DC plans.
                power.SetDRRSStatus(!drrs);
                foreach (CUI_POWER_PLAN_ENUM plan in new[] { MaxBattery, Balanced, MaxPerf })
                {
                    // This tests the one bit. For example, bits 104 & 64 are nonzero, which reads
                    // as enabled.
                    Assert.Equal(!drrs, (Enabled(power, DC, plan) & Drrs) != 0);
                    // Each of the three plans should be flagged as modified, since the global
                    // change was copied into every one of them.
                    Assert.True(power.IsPoweFeatureDataModified(DC, plan));
                }
            }
            finally
            {
                PowerInfo.SetUICurrentPowerState(savedState);
            }
        }

        // Power under modern standby: the one (Balanced) plan takes a global feature change, and
        // Apply stores it.
        [Fact]
        public void ModernStandbyFeatureChangeIsAppliedToItsOnePlan()
        {
            uint savedState = PowerInfo.currUiPowerState;
            // The flag on the shared data handler is set before LoadPower, so the settings load
            // under modern standby. The finally block resets it to 0 because every later test sees
            // the same handler.
            IgfxDH.DataHandler.IsConnectedStandbyEnabled = CUIExternalAPIs.CUI_CONNECTED_STANDBY_ENABLED;
            PowerInfo power = LoadPower(AC);
            try
            {
                // The AC view's PSR state is flipped and applied. A fresh load is then expected to
                // report the flipped value.
                bool psr = power.IsPSREnabled();
                power.SetPSRStatus(!psr);
                power.ApplyPowerSettings();
                Assert.Equal(!psr, LoadPower(AC).IsPSREnabled());
            }
            finally
            {
                // The pre-test power settings are written back, and then the shared standby flag
                // and the view state are reset.
                power.RestoreCurrentSettingsFromBackup();
                IgfxDH.DataHandler.IsConnectedStandbyEnabled = 0;
                PowerInfo.SetUICurrentPowerState(savedState);
            }
        }

        // Power: Save profile stores the edited plans and active plans (mask 16); selecting the
        // profile loads them as pending edits, not yet applied.
        [Fact]
        public void PowerProfileSavedThenLoadedBringsBackItsPlanAndFeatures()
        {
            const string name = "mgp3d power profile";
            uint savedState = PowerInfo.currUiPowerState;
            try
            {
                PowerInfo power = LoadPower(DC);
                // The edits stay pending. ApplyPowerSettings is never called, so the driver keeps
                // its earlier plan.
                power.SetUICurrentPowerPlan(Utils.LoadResource("PowerPlanMaxPerf"));
                power.SetUIChangeSettingsPowerPlan(Utils.LoadResource("PowerPlanMaxPerf"));
                power.SetDPSTStatus(!power.IsDPSTEnabled());
                // A blank profile receives only the power part, which UpdatePowerSettingsToProfile
                // fills from the pending edits.
                _CUI_PROFILE_DATA data = new _CUI_PROFILE_DATA();
                power.UpdatePowerSettingsToProfile(ref data);
                // Only the power bit (16) is marked available. The test expects
                // IsFeatureDataPresentInProfile to find power data after the profile is read back.
                data.Settings.AvailableFeatureMask = PowerMask;
                Assert.True(Profiles.SetProfileData(name, ref data));

                _CUI_PROFILE_DATA loaded = new _CUI_PROFILE_DATA();
                Assert.True(Profiles.GetProfileData(name, ref loaded));
                Assert.True(ProfileUtils.IsFeatureDataPresentInProfile(ref loaded, PowerMask));
                // A fresh PowerInfo still reads the driver's unapplied state, so its DC plan must
                // not be max performance yet. This is the precondition for the check at 601.
                PowerInfo other = LoadPower(DC);
                Assert.NotEqual((int)MaxPerf, other.GetDCPowerPlan());
                // Loading the profile is expected to bring in the plan and the features as pending
                // edits. That is why the modified flag is true and the profile does not match the
                // current settings.
                other.UpdateProfileDataToPowerSettings(loaded.PowerInfo);
                Assert.Equal((int)MaxPerf, other.GetDCPowerPlan());
                Assert.Equal(Enabled(power, DC, MaxPerf), Enabled(other, DC, MaxPerf));
                Assert.True(other.IsPoweFeatureDataModified(DC, MaxPerf));
                Assert.False(other.IsProfileSettingsSameAsCurrentSettings(ref loaded));
            }
            finally
            {
                // Only the saved profile and the view state need undoing, because the power edits
                // were never applied.
                Profiles.DeleteProfile(name);
                PowerInfo.SetUICurrentPowerState(savedState);
            }
        }

        // 3D: an application's MSAA, CMAA, anisotropic filtering and vertical sync are applied
        // (Set3DInfo) and read back; Delete profile (DeleteAppProfile) drops it from the list.
        [Fact]
        public void ThreeDApplicationSettingsAreReadBackAndDeletingItsProfileDropsIt()
        {
            const string exe = "mgp3dgame.exe";
            // This instance is created before any change. It serves as the page's baseline for the
            // checks at 642 and as the handle the finally block uses for cleanup.
            D3D original = new D3D();
            try
            {
                D3D d3d = new D3D();
                // Selecting an application that has no profile yet is the precondition. After
                // Set3DInfo, its appearance in the list proves a profile was created.
                d3d.Get3DInfo(exe);
                Assert.DoesNotContain(exe, d3d.GetApplicationExeListWithProfile());
                d3d.SelAppSettings.MSAAValue = _CUI_D3D_MSAA.CUI_D3D_MSAA_OFF;
                d3d.SelAppSettings.CMAAValue = _CUI_D3D_CMAA.CUI_D3D_CMAA_MAX;
                d3d.SelAppSettings.AnisotropicFilteringValue = _CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_8X;
                d3d.SelAppSettings.VerticalSyncValue = _CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_DRIVER_SETTINGS;
                // The edits are expected to count as changes against the values Get3DInfo read for
                // this application.
                Assert.True(d3d.IsAppSettingsChanged());
                // The settings are stored under the executable name, with "Mgp Game" as its
                // display name, which GetApplicationName returns later.
                d3d.Set3DInfo("Mgp Game", exe);

                D3D read = new D3D();
                read.Get3DInfo(exe);
                Assert.Equal(_CUI_D3D_MSAA.CUI_D3D_MSAA_OFF, read.SelAppSettings.MSAAValue);
                Assert.Equal(_CUI_D3D_CMAA.CUI_D3D_CMAA_MAX, read.SelAppSettings.CMAAValue);
                Assert.Equal(_CUI_D3D_ANISOTROPIC_FILTERING.CUI_D3D_ANISOTROPIC_8X, read.SelAppSettings.AnisotropicFilteringValue);
                Assert.Equal(_CUI_D3D_VERTICAL_SYNC.CUI_D3D_VERTICAL_USE_DRIVER_SETTINGS, read.SelAppSettings.VerticalSyncValue);
                Assert.Equal("Mgp Game", read.GetApplicationName(exe));
                Assert.Contains(exe, read.GetApplicationExeListWithProfile());
                // Once an application with a profile is selected, the global settings are expected
                // to report that a profile exists.
                Assert.True(read.SelectedGlobalSettings.ApplicationProfileExist);
                // Listing a profiled game by its name leaves the page's baseline alone.
                Assert.Equal("Mgp Game", original.GetApplicationName(exe));
                Assert.False(original.IsAppSettingsChanged());

                // Deleting the profile should remove the executable from the list that a fresh D3D
                // reads.
                read.SelAppSettings.DeleteAppProfile(exe);
                Assert.DoesNotContain(exe, new D3D().GetApplicationExeListWithProfile());
            }
            finally
            {
                // The profile is deleted again in case an assertion failed before 645. The
                // original global settings are then written back.
                original.SelAppSettings.DeleteAppProfile(exe);
                original.SelectedGlobalSettings.Set();
            }
        }

        // 3D global settings with no application selected: Cancel re-reads the stored values
        // (Get3DInfo), Apply writes the edits (Set3DInfo("", "")).
        [Fact]
        public void ThreeDGlobalSettingsCancelDropsEditsAndApplyStoresThem()
        {
            D3D original = new D3D();
            // The tessellation value is always moved to a different one: OFF becomes DEFAULT, and
            // any other value becomes OFF.
            _CUI_D3D_AT flippedTess = original.SelectedGlobalSettings.AdaptiveTessellationValue == _CUI_D3D_AT.CUI_D3D_AT_OFF ? _CUI_D3D_AT.CUI_D3D_AT_DEFAULT : _CUI_D3D_AT.CUI_D3D_AT_OFF;
            bool flippedSync = !original.SelectedGlobalSettings.AdaptiveSyncStatus;
            try
            {
                D3D d3d = new D3D();
                // These are the same two edits used for both the Cancel check and the Apply check.
                d3d.SelectedGlobalSettings.AdaptiveTessellationValue = flippedTess;
                d3d.SelectedGlobalSettings.AdaptiveSyncStatus = flippedSync;
                Assert.True(d3d.IsGlobalSettingsChanged());
                // Get3DInfo with an empty name acts as Cancel here. The test expects it to reread
                // the stored globals and clear the changed state.
                d3d.Get3DInfo(string.Empty);
                Assert.False(d3d.IsGlobalSettingsChanged());
                Assert.Equal(original.SelectedGlobalSettings.AdaptiveTessellationValue, d3d.SelectedGlobalSettings.AdaptiveTessellationValue);

                d3d.SelectedGlobalSettings.AdaptiveTessellationValue = flippedTess;
                d3d.SelectedGlobalSettings.AdaptiveSyncStatus = flippedSync;
                // Empty application and display names make Apply store only the global settings.
                d3d.Set3DInfo(string.Empty, string.Empty);
                D3D read = new D3D();
                Assert.Equal(flippedTess, read.SelectedGlobalSettings.AdaptiveTessellationValue);
                Assert.Equal(flippedSync, read.SelectedGlobalSettings.AdaptiveSyncStatus);

                // With the page's no-game row selected, Apply stores the global edits and no
                // application profile under the row's placeholder name.
                d3d.SelectedGlobalSettings.AdaptiveTessellationValue = original.SelectedGlobalSettings.AdaptiveTessellationValue;
                d3d.Set3DInfo(string.Empty, NoGame);
                read = new D3D();
                Assert.Equal(original.SelectedGlobalSettings.AdaptiveTessellationValue, read.SelectedGlobalSettings.AdaptiveTessellationValue);
                // The placeholder row must not turn into a profiled application.
                Assert.DoesNotContain(NoGame, read.GetApplicationExeListWithProfile());
            }
            finally
            {
                // The cleanup deletes any profile stored under the placeholder name. It then
                // writes the current application settings with an empty name and the original
                // globals back.
                original.SelAppSettings.DeleteAppProfile(NoGame);
                original.SelAppSettings.Set(string.Empty);
                original.SelectedGlobalSettings.Set();
            }
        }
    }
}
