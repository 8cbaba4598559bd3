/*
 * Keeps an in-memory copy of the graphics driver's display power-saving settings and sits between
 * the settings UI and the driver. Entries of type _CUI_POWER_CONSERVATION_DATA live in
 * PowerSettings, keyed by power state, power plan and a current/backup flag.
 * InitializePowerSettings fills both copies from the driver, and the UI getters and setters read
 * and edit only the current copy of the plan chosen by GetUIChangeSettingsPowerPlan.
 * ApplyPowerSettings then sends feature data only where the current copy differs from the backup,
 * plus any changed plan selection, and RestoreCurrentSettingsFromBackup undoes edits by copying
 * backups over current entries and resending them. When connected standby is enabled, a single
 * Balanced entry under CUI_MODERN_STANDBY_POWER replaces the per-plan AC and DC entries.
 */
using igfxDHNLib;
using igfxLHMLib;
using MetroIntelGenericUIFramework.Resources;
using System;
using System.Collections.Generic;

namespace GfxUI.DataHandler
{
    /// <summary>
    /// The feature masks and the connected-standby and chipset flags are fixed at construction,
    /// while everything in PowerSettings is rebuilt by each InitializePowerSettings call, which
    /// must run before any dictionary lookup.
    /// </summary>
    class PowerInfo
    {
        #region Variables

        /// <summary>
        /// Length given to every dwRR buffer this class allocates, including the one handed to the
        /// driver in GetPowerPlanInfoDriver.
        /// </summary>
        const int MAX_NUM_OF_RR = 20;
        /// <summary>
        /// Each power source has three plan slots. The current plan is what ApplyPowerSettings
        /// makes active. The backup plan is the one read at InitializePowerSettings; changes are
        /// detected against it and restored to it. The change-settings plan picks which plan's
        /// features the UI edits. All three hold the same value right after
        /// InitializePowerSettings.
        /// </summary>
        private CUI_POWER_PLAN_ENUM backupACPowerPlan;
        private CUI_POWER_PLAN_ENUM currentACPowerPlan;
        private CUI_POWER_PLAN_ENUM backupDCPowerPlan;
        private CUI_POWER_PLAN_ENUM currentDCPowerPlan;
        private CUI_POWER_PLAN_ENUM changeSettingsACPowerPlan;
        private CUI_POWER_PLAN_ENUM changeSettingsDCPowerPlan;
        /// <summary>
        /// Both flags are read once in the constructor and never refreshed, so every branch on
        /// IsConnectedStandbyEnabled uses the cached value.
        /// </summary>
        private bool isConnectedStandByEnabled;
        private bool isChipsetMobile;

        /// <summary>
        /// Raw driver masks of features that follow the power plan, one per source, read from the
        /// active plan at construction; IsFeatureTiedToPowerPlan(int) reads these.
        /// </summary>
        public uint featuresTiedToPowerPlanAC = 0;
        public uint featuresTiedToPowerPlanDC = 0;
        /// <summary>
        /// Supported features split by FillFeaturePowerPlanData: a supported feature lands in the
        /// powerPlanFeatures mask if tied to the plan, otherwise in the globalFeatures mask, never
        /// in both.
        /// </summary>
        public uint powerPlanFeaturesAC = 0;
        public uint powerPlanFeaturesDC = 0;
        public uint globalFeaturesAC = 0;
        public uint globalFeaturesDC = 0;
        /// <summary>
        /// Static, so it is shared by every PowerInfo instance; it is set through
        /// SetUICurrentPowerState and ignored while connected standby is enabled.
        /// </summary>
        public static uint currUiPowerState;

        /// <summary>
        /// Holds a current and a backup copy of each plan's data, keyed by GetKey. The two copies
        /// of one plan differ only after UI edits, and that difference is what ApplyPowerSettings
        /// sends to the driver.
        /// </summary>
        Dictionary<uint, _CUI_POWER_CONSERVATION_DATA> PowerSettings = new Dictionary<uint, _CUI_POWER_CONSERVATION_DATA>();

        #endregion

        #region Initialization
        /// <summary>
        /// Reads AC and DC data for the driver's active plan (plan argument 0) only to derive the
        /// feature masks; PowerSettings stays empty until InitializePowerSettings runs.
        /// </summary>
        public PowerInfo()
        {
            PowerSettings = new Dictionary<uint, _CUI_POWER_CONSERVATION_DATA>();
            isConnectedStandByEnabled = CUIExternalAPIs.CUI_CONNECTED_STANDBY_ENABLED == IgfxDH.DataHandler.IsConnectedStandbyEnabled;
            _CUI_CHIPSET_INFO chipsetInfo = new _CUI_CHIPSET_INFO();
            Settings.GetChipsetInfo(ref chipsetInfo);
            isChipsetMobile = CUIExternalAPIs.CUI_MOBILE_CHIPSET == chipsetInfo.bMobile;


            _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfo = GetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_AC, 0);
            featuresTiedToPowerPlanAC = powerPlanInfo.dwFeaturesTiedToPowerPlan;
            // The masks are ORed into fields that start at 0, so one call per source yields
            // exactly that source's supported features split in two.
            FillFeaturePowerPlanData(powerPlanInfo.dwCapability, featuresTiedToPowerPlanAC, ref powerPlanFeaturesAC, ref globalFeaturesAC);

            powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfo = GetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_DC, 0);
            featuresTiedToPowerPlanDC = powerPlanInfo.dwFeaturesTiedToPowerPlan;
            FillFeaturePowerPlanData(powerPlanInfo.dwCapability, featuresTiedToPowerPlanDC, ref powerPlanFeaturesDC, ref globalFeaturesDC);
        }

        /// <summary>
        /// Rebuilds PowerSettings from scratch, so any unapplied edits in the current copies are
        /// dropped. The getters, setters and ApplyPowerSettings all index the dictionary, so this
        /// must run before them.
        /// </summary>
        public void InitializePowerSettings()
        {
            PowerSettings = new Dictionary<uint, _CUI_POWER_CONSERVATION_DATA>();

            if (IsConnectedStandbyEnabled())
            {
                _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();

                // Under connected standby only the live power source is read, and its data is
                // stored under the modern-standby state rather than under AC or DC.
                if (CUIExternalAPIs.CUI_DC == IgfxDH.DataHandler.IsCurrentDC)
                {
                    powerPlanInfo = GetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_DC, 0);
                }
                else
                {
                    powerPlanInfo = GetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_AC, 0);
                }

                // Add a PowerSettings entry for both Current and Backup
                SetPowerPlanInfo(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, false, powerPlanInfo);
                // The key takes its plan from the PowerPlan field the driver returned. The rest of
                // the class looks this entry up with the Balanced plan, so it is found only when
                // that field holds Balanced.
                SetPowerPlanInfo(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, true, powerPlanInfo);
            }
            else
            {
                // The current, backup and change-settings plans all start as the plan the driver
                // reports active, so no plan change is pending right after initialization.
                GetPowerPlanInfoForAllPlans(CUIExternalAPIs.CUI_POWER_AC, ref currentACPowerPlan);
                backupACPowerPlan = currentACPowerPlan;
                changeSettingsACPowerPlan = currentACPowerPlan;

                GetPowerPlanInfoForAllPlans(CUIExternalAPIs.CUI_POWER_DC, ref currentDCPowerPlan);
                backupDCPowerPlan = currentDCPowerPlan;
                changeSettingsDCPowerPlan = currentDCPowerPlan;
            }
        }

        /// <summary>
        /// Reads the active plan for one power source and returns it through the ref parameter. It
        /// then makes sure entries exist for all three plans, each with identical current and
        /// backup copies. The containment checks stop an entry that is already present from being
        /// re-read; because InitializePowerSettings clears the dictionary first, on that path every
        /// plan is read exactly once.
        /// </summary>
        public void GetPowerPlanInfoForAllPlans(uint powerState, ref CUI_POWER_PLAN_ENUM currentPowerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfo = GetPowerPlanInfoDriver(powerState, 0);

            currentPowerPlan = powerPlanInfo.PowerPlan;

            // If current power state entry is not already present add it
            if (!PowerSettings.ContainsKey(GetKey(powerState, powerPlanInfo.PowerPlan, false)))
            {
                // Add a powerPlanInfo entry for both Current and Backup
                SetPowerPlanInfo(powerState, false, powerPlanInfo);
                SetPowerPlanInfo(powerState, true, powerPlanInfo);
            }

            // Add the power plan info for all the power plans
            if (currentPowerPlan != CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME)
            {
                SetPowerPlanInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME);
            }
            if (currentPowerPlan != CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED)
            {
                SetPowerPlanInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
            }
            if (currentPowerPlan != CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE)
            {
                SetPowerPlanInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE);
            }
        }

        /// <summary>
        /// Packs the three parts into one decimal-style number: powerState times 100, plus the
        /// plan's numeric value times 10, plus 1 for a backup. For example, powerState 2, plan
        /// value 3 and isBackup true give 200 + 30 + 1 = 231, and the current copy of the same plan
        /// is 230. Keys stay distinct only while plan values are below 10.
        /// </summary>
        public uint GetKey(uint powerState, CUI_POWER_PLAN_ENUM powerPlan, bool isBackup)
        {
            return (powerState * 100) + Convert.ToUInt32(powerPlan) * 10 + Convert.ToUInt32(isBackup);
        }

        /// <summary>
        /// Indexes the dictionary directly, so a missing entry throws KeyNotFoundException; entries
        /// exist only for what InitializePowerSettings or a setter has stored.
        /// </summary>
        public _CUI_POWER_CONSERVATION_DATA GetPowerPlanInfo(uint powerState, CUI_POWER_PLAN_ENUM powerPlan, bool isBackup)
        {
            return PowerSettings[this.GetKey(powerState, powerPlan, isBackup)];
        }

        /// <summary>
        /// The plan part of the key comes from the data's own PowerPlan field, not from a
        /// parameter, and any entry already under that key is overwritten.
        /// </summary>
        public void SetPowerPlanInfo(uint powerState, bool isBackup, _CUI_POWER_CONSERVATION_DATA powerPlanInfo)
        {
            PowerSettings[this.GetKey(powerState, powerPlanInfo.PowerPlan, isBackup)] = powerPlanInfo;
        }

        /// <summary>
        /// Reads the named plan from the driver only when its current copy is missing, then stores
        /// it as both current and backup; an existing entry, edited or not, is left alone.
        /// </summary>
        public void SetPowerPlanInfo(uint powerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            if (!PowerSettings.ContainsKey(GetKey(powerState, powerPlan, false)))
            {
                _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
                powerPlanInfo = GetPowerPlanInfoDriver(powerState, powerPlan);

                SetPowerPlanInfo(powerState, false, powerPlanInfo);
                SetPowerPlanInfo(powerState, true, powerPlanInfo);
            }
        }

        /// <summary>
        /// Reports whether the UI has edited a plan since its backup was taken, by comparing the
        /// current and backup copies with Utils.AreEqual. Both entries must exist, or the lookups
        /// throw.
        /// </summary>
        public bool IsPoweFeatureDataModified(uint powerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerSetting = new _CUI_POWER_CONSERVATION_DATA();
            powerSetting.dwRR = new uint[MAX_NUM_OF_RR];

            _CUI_POWER_CONSERVATION_DATA powerSettingBackup = new _CUI_POWER_CONSERVATION_DATA();
            powerSettingBackup.dwRR = new uint[MAX_NUM_OF_RR];
            powerSetting = GetPowerPlanInfo(powerState, powerPlan, false);
            powerSettingBackup = GetPowerPlanInfo(powerState, powerPlan, true);

            return !Utils.AreEqual(powerSetting, powerSettingBackup);
        }

        /// <summary>
        /// When connected standby is enabled, replaces the given state with AC or DC according to
        /// the live power source; otherwise the value passes through unchanged.
        /// </summary>
        public void UpdatePowerStateForConnectedStandBy(ref uint powerState)
        {
            if (isConnectedStandByEnabled)
            {
                if (CUIExternalAPIs.CUI_DC == IgfxDH.DataHandler.IsCurrentDC)
                {
                    powerState = CUIExternalAPIs.CUI_POWER_DC;
                }
                else
                {
                    powerState = CUIExternalAPIs.CUI_POWER_AC;
                }
            }
        }

        /// <summary>
        /// Sends one stored entry to the driver with the Power_Info.DPST selector.
        /// ApplyPowerSettings and RestoreCurrentSettingsFromBackup call it to apply a plan
        /// selection. Unlike SetPowerFeatureInfoDriver, it passes powerState through without
        /// remapping.
        /// </summary>
        public void SetPowerPlanInfoDriver(uint powerState, CUI_POWER_PLAN_ENUM powerPlan, bool isBackUp)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfo.dwRR = new uint[MAX_NUM_OF_RR];

            powerPlanInfo = GetPowerPlanInfo(powerState, powerPlan, isBackUp);

            IgfxDH.DataHandler.set_PowerInfo(powerState, Power_Info.DPST, ref powerPlanInfo, 0);
        }

        public void SetPowerFeatureInfoDriver(uint powerState, CUI_POWER_PLAN_ENUM powerPlan, bool isBackUp)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfo.dwRR = new uint[MAX_NUM_OF_RR];

            // The lookup uses the caller's power state, so a modern-standby entry is found under
            // its own key before the state is swapped to AC or DC for the driver call.
            powerPlanInfo = GetPowerPlanInfo(powerState, powerPlan, isBackUp);

            UpdatePowerStateForConnectedStandBy(ref powerState);
            IgfxDH.DataHandler.set_PowerInfo(powerState, Power_Info.DISPLAY_POWER_FEATURES, ref powerPlanInfo, 0);
        }

        /// <summary>
        /// Sends a plan's current copy only when it differs from the backup. The backup is not
        /// updated here, so the entry keeps counting as modified until CopyPowerSettingsFromCurrent
        /// copies current over backup or InitializePowerSettings rebuilds both.
        /// </summary>
        public void SetPowerFeatureInfo(uint powerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            if (IsPoweFeatureDataModified(powerState, powerPlan))
            {
                SetPowerFeatureInfoDriver(powerState, powerPlan, false);
            }
        }

        /// <summary>
        /// Covers the three plans of one power source in a fixed order: max battery, balanced, max
        /// performance. Each plan needs an entry for that source.
        /// </summary>
        public void SetPowerFeatureInforForAllPlans(uint powerState)
        {
            SetPowerFeatureInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME);
            SetPowerFeatureInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
            SetPowerFeatureInfo(powerState, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE);
        }

        /// <summary>
        /// Pushes UI edits to the driver. Under connected standby only the Balanced modern-standby
        /// entry is checked. Otherwise, for AC and then for DC, edited feature data for each plan
        /// goes first, then the plan selection if it differs from the backup plan. The backup plans
        /// are not reset here, so a second call resends the plan selection.
        /// </summary>
        public void ApplyPowerSettings()
        {
            if (IsConnectedStandbyEnabled())
            {
                SetPowerFeatureInfo(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
            }
            else
            {
                SetPowerFeatureInforForAllPlans(CUIExternalAPIs.CUI_POWER_AC);
                if (currentACPowerPlan != backupACPowerPlan)
                {
                    SetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_AC, currentACPowerPlan, false);
                }

                SetPowerFeatureInforForAllPlans(CUIExternalAPIs.CUI_POWER_DC);
                if (currentDCPowerPlan != backupDCPowerPlan)
                {
                    SetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_DC, currentDCPowerPlan, false);
                }
            }

        }

        /// <summary>
        /// Makes the current copy the new baseline for one plan, so IsPoweFeatureDataModified
        /// reports false for it until it is edited again.
        /// </summary>
        public void CopyPowerSettingsFromCurrent(uint PowerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfoCurrent = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfoCurrent.dwRR = new uint[MAX_NUM_OF_RR];

            powerPlanInfoCurrent = GetPowerPlanInfo(PowerState, powerPlan, false);

            SetPowerPlanInfo(PowerState, true, powerPlanInfoCurrent);
        }

        /// <summary>
        /// Discards UI edits for one plan by overwriting its current copy with the backup; nothing
        /// is sent to the driver here.
        /// </summary>
        public void CopyPowerSettingsFromBackup(uint PowerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfoBackup = new _CUI_POWER_CONSERVATION_DATA();
            powerPlanInfoBackup.dwRR = new uint[MAX_NUM_OF_RR];

            powerPlanInfoBackup = GetPowerPlanInfo(PowerState, powerPlan, true);

            SetPowerPlanInfo(PowerState, false, powerPlanInfoBackup);
        }

        /// <summary>
        /// Undoes every edit and resends all backed-up data to the driver, whether or not anything
        /// changed. Under connected standby only the Balanced modern-standby entry is restored.
        /// </summary>
        public void RestoreCurrentSettingsFromBackup()
        {
            if (IsConnectedStandbyEnabled())
            {
                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);
            }
            else
            {
                // For each source, the three plans' feature data are restored and sent first. Only
                // then is the current plan reset to the backup plan and sent, so the plan
                // selection reaches the driver after its feature data.
                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, false);

                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);

                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, false);

                currentACPowerPlan = backupACPowerPlan;
                SetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_AC, currentACPowerPlan, false);

                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, false);

                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);

                CopyPowerSettingsFromBackup(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE);
                SetPowerFeatureInfoDriver(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, false);

                currentDCPowerPlan = backupDCPowerPlan;
                SetPowerPlanInfoDriver(CUIExternalAPIs.CUI_POWER_DC, currentDCPowerPlan, false);
            }
        }

        /// <summary>
        /// Allocates the dwRR buffer before the call so the driver has room for up to MAX_NUM_OF_RR
        /// refresh-rate entries, then asks for one plan's FEATURE_MASK data. Callers pass the plan
        /// as the literal 0, which C# converts implicitly to any enum type. The caller gets the
        /// struct as get_PowerInfo left it.
        /// </summary>
        public _CUI_POWER_CONSERVATION_DATA GetPowerPlanInfoDriver(uint powerState, CUI_POWER_PLAN_ENUM powerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerPlanInfo = new _CUI_POWER_CONSERVATION_DATA();

            powerPlanInfo.dwRR = new uint[MAX_NUM_OF_RR];
            powerPlanInfo.PowerPlan = powerPlan; //For current power plan send 0 for powerPlan parameter
            var error = IgfxDH.DataHandler.get_PowerInfo(powerState, Power_Info.FEATURE_MASK, ref powerPlanInfo);

            return powerPlanInfo;
        }

        /// <summary>
        /// Splits the supported features among DRRS, DPST, PSR and energy-enhanced backlight into
        /// two masks. A feature whose bit is clear in featureCapability goes into neither mask. A
        /// supported feature goes into powerPlanFeatures if its bit is set in
        /// featureTiedToPowerPlan, otherwise into globalFeatures. For example, with DRRS and PSR
        /// supported and only DRRS tied, DRRS is added to powerPlanFeatures and PSR to
        /// globalFeatures. Bits are ORed in, so earlier contents of the ref masks are kept.
        /// </summary>
        public void FillFeaturePowerPlanData(uint featureCapability, uint featureTiedToPowerPlan, ref uint powerPlanFeatures, ref uint globalFeatures)
        {
            if (IsFeatureSupported(Features.FEATURE_DRRS, featureCapability))
            {
                if (IsFeatureTiedToPowerPlan(Features.FEATURE_DRRS, featureTiedToPowerPlan))
                {
                    powerPlanFeatures |= Features.FEATURE_DRRS;
                }
                else
                {
                    globalFeatures |= Features.FEATURE_DRRS;
                }
            }
            if (IsFeatureSupported(Features.FEATURE_DPST, featureCapability))
            {
                if (IsFeatureTiedToPowerPlan(Features.FEATURE_DPST, featureTiedToPowerPlan))
                {
                    powerPlanFeatures |= Features.FEATURE_DPST;
                }
                else
                {
                    globalFeatures |= Features.FEATURE_DPST;
                }
            }
            if (IsFeatureSupported(Features.FEATURE_PSR, featureCapability))
            {
                if (IsFeatureTiedToPowerPlan(Features.FEATURE_PSR, featureTiedToPowerPlan))
                {
                    powerPlanFeatures |= Features.FEATURE_PSR;
                }
                else
                {
                    globalFeatures |= Features.FEATURE_PSR;
                }
            }
            if (IsFeatureSupported(Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT, featureCapability))
            {
                if (IsFeatureTiedToPowerPlan(Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT, featureTiedToPowerPlan))
                {
                    powerPlanFeatures |= Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT;
                }
                else
                {
                    globalFeatures |= Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT;
                }
            }
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// True when any bit of feature is also set in the mask; for a single-bit feature this is a
        /// plain bit test.
        /// </summary>
        public bool IsFeatureTiedToPowerPlan(int feature, uint featuresTiedToPowerPlan)
        {
            if ((featuresTiedToPowerPlan & feature) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With modern standby only the Balanced plan exists, so every feature is set in that one
        /// plan.
        /// </summary>
        public bool IsFeatureTiedToPowerPlan(int feature)
        {
            // Chooses the AC mask only when the UI power state is exactly AC. The modern-standby
            // state falls through to the DC mask, but in that mode the connected-standby check
            // below returns true whatever the mask holds.
            uint featuresTiedToPowerPlan = 0;

            if (CUIExternalAPIs.CUI_POWER_AC == GetUICurrentPowerState())
            {
                featuresTiedToPowerPlan = featuresTiedToPowerPlanAC;
            }
            else
            {
                featuresTiedToPowerPlan = featuresTiedToPowerPlanDC;
            }

            if (!IsConnectedStandbyEnabled() && (featuresTiedToPowerPlan & feature) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same any-bit test as IsFeatureTiedToPowerPlan, applied to a capability mask.
        /// </summary>
        public bool IsFeatureSupported(int feature, uint capability)
        {
            if ((capability & feature) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests against the masks built in the constructor. Any power state other than AC,
        /// including the modern-standby state, is checked against the DC mask.
        /// </summary>
        public bool IsPowerPlanFeature(int feature, uint powerState)
        {
            if (CUIExternalAPIs.CUI_POWER_AC == powerState)
            {
                if ((powerPlanFeaturesAC & feature) == 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if ((powerPlanFeaturesDC & feature) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same source selection as IsPowerPlanFeature, but against the global masks.
        /// </summary>
        public bool IsGlobalFeature(int feature, uint powerState)
        {
            if (CUIExternalAPIs.CUI_POWER_AC == powerState)
            {
                if ((globalFeaturesAC & feature) == 0)
                {
                    return false;
                }
            }
            else
            {
                if ((globalFeaturesDC & feature) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsChipsetMobile()
        {
            return isChipsetMobile;
        }

        public bool IsConnectedStandbyEnabled()
        {
            return isConnectedStandByEnabled;
        }

        /// <summary>
        /// Returns the plan whose entry every feature getter and setter below reads and edits.
        /// Under connected standby that is Balanced; otherwise it is the change-settings plan of
        /// the UI's power source, where any state other than AC means DC.
        /// </summary>
        public CUI_POWER_PLAN_ENUM GetUIChangeSettingsPowerPlan()
        {
            CUI_POWER_PLAN_ENUM powerPlan;
            if (IsConnectedStandbyEnabled())
            {
                powerPlan = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED;
            }
            else if (CUIExternalAPIs.CUI_POWER_AC == GetUICurrentPowerState())
            {
                powerPlan = changeSettingsACPowerPlan;
            }
            else
            {
                powerPlan = changeSettingsDCPowerPlan;
            }
            return powerPlan;
        }

        /// <summary>
        /// Maps each of the three plans to its localized display name; any other value falls
        /// through the switch and the initial value is returned.
        /// </summary>
        public String GetStringPowerPlan(CUI_POWER_PLAN_ENUM powerPlan)
        {
            String powerPlanStr = String.Empty;
            switch (powerPlan)
            {
                case CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME:
                    powerPlanStr = Utils.LoadResource("PowerPlanMaxBattery");
                    break;
                case CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED:
                    powerPlanStr = Utils.LoadResource("PowerPlanBalanced");
                    break;
                case CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE:
                    powerPlanStr = Utils.LoadResource("PowerPlanMaxPerf");
                    break;

            }
            return powerPlanStr;
        }

        /// <summary>
        /// Inverse of GetStringPowerPlan, comparing against the same localized resources. Any
        /// string that matches neither the max-battery nor the balanced name, including an unknown
        /// one, maps to max performance. A null argument throws NullReferenceException because
        /// Equals is called on it.
        /// </summary>
        public CUI_POWER_PLAN_ENUM GetEnumPowerPlan(String powerPlan)
        {
            CUI_POWER_PLAN_ENUM powerPlanEnum;
            if (powerPlan.Equals(Utils.LoadResource("PowerPlanMaxBattery")))
            {
                powerPlanEnum = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME;
            }
            else if (powerPlan.Equals(Utils.LoadResource("PowerPlanBalanced")))
            {
                powerPlanEnum = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED;
            }
            else
            {
                powerPlanEnum = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE;
            }

            return powerPlanEnum;
        }

        /// <summary>
        /// Changes only which plan the UI edits, not the plan that ApplyPowerSettings makes active;
        /// SetUICurrentPowerPlan handles that.
        /// </summary>
        public void SetUIChangeSettingsPowerPlan(String uiPowerPlan)
        {
            CUI_POWER_PLAN_ENUM powerPlanEnum = GetEnumPowerPlan(uiPowerPlan);

            if (CUIExternalAPIs.CUI_POWER_AC == GetUICurrentPowerState())
            {
                changeSettingsACPowerPlan = powerPlanEnum;
            }
            else
            {
                changeSettingsDCPowerPlan = powerPlanEnum;
            }
        }

        /// <summary>
        /// Returns the selected plan for the UI's power source. Under connected standby
        /// GetUICurrentPowerState does not return AC, so the DC slot is returned.
        /// </summary>
        public CUI_POWER_PLAN_ENUM GetUICurrentPowerPlan()
        {
            CUI_POWER_PLAN_ENUM powerPlan;

            if (CUIExternalAPIs.CUI_POWER_AC == GetUICurrentPowerState())
            {
                powerPlan = currentACPowerPlan;
            }
            else
            {
                powerPlan = currentDCPowerPlan;
            }
            return powerPlan;
        }

        /// <summary>
        /// Returns the enum's underlying numeric value.
        /// </summary>
        public int GetACPowerPlan()
        {
            return Convert.ToInt32(currentACPowerPlan);
        }

        /// <summary>
        /// Moving the current plan away from the backup plan makes ApplyPowerSettings send a plan
        /// selection for that source.
        /// </summary>
        public void SetACPowerPlan(CUI_POWER_PLAN_ENUM powerPlan)
        {
            currentACPowerPlan = powerPlan;
        }

        public int GetDCPowerPlan()
        {
            return Convert.ToInt32(currentDCPowerPlan);
        }

        public void SetDCPowerPlan(CUI_POWER_PLAN_ENUM powerPlan)
        {
            currentDCPowerPlan = powerPlan;
        }

        public void SetACChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM powerPlan)
        {
            changeSettingsACPowerPlan = powerPlan;
        }
        public void SetDCChangeSettingsPowerPlan(CUI_POWER_PLAN_ENUM powerPlan)
        {
            changeSettingsDCPowerPlan = powerPlan;
        }

        /// <summary>
        /// Sets the plan to make active on the UI's power source, converted from its localized name
        /// by GetEnumPowerPlan.
        /// </summary>
        public void SetUICurrentPowerPlan(String uiPowerPlan)
        {
            CUI_POWER_PLAN_ENUM powerPlanEnum = GetEnumPowerPlan(uiPowerPlan);

            if (CUIExternalAPIs.CUI_POWER_AC == GetUICurrentPowerState())
            {
                currentACPowerPlan = powerPlanEnum;
            }
            else
            {
                currentDCPowerPlan = powerPlanEnum;
            }
        }

        /// <summary>
        /// Under connected standby the UI works on the modern-standby entries, so that state takes
        /// precedence over whatever the static field holds.
        /// </summary>
        public uint GetUICurrentPowerState()
        {
            uint powerState;

            if (IsConnectedStandbyEnabled())
            {
                powerState = CUIExternalAPIs.CUI_MODERN_STANDBY_POWER;
            }
            else
            {
                powerState = currUiPowerState;
            }

            return powerState;
        }

        /// <summary>
        /// Static, so the choice applies to every PowerInfo instance at once.
        /// </summary>
        public static void SetUICurrentPowerState(uint powerState)
        {
            currUiPowerState = powerState;
        }

        /// <summary>
        /// Writes the same enable state into all three plans of one power source. It is used when a
        /// feature is not tied to the plan, so that the plans stay in step.
        /// </summary>
        public void UpdateFeatureStatusForAllPowerPlans(uint powerState, int feature, bool status)
        {
            UpdateFeatureStatus(powerState, feature, status, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME);
            UpdateFeatureStatus(powerState, feature, status, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED);
            UpdateFeatureStatus(powerState, feature, status, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE);
        }

        /// <summary>
        /// Sets or clears the feature bits in the current copy's dwEnabledFeatures and stores the
        /// result back. The backup is left untouched, so the change shows as modified. For example,
        /// enabled features 0101 with feature 0100 and status false give 0101 AND 1011 = 0001.
        /// </summary>
        public void UpdateFeatureStatus(uint powerState, int feature, bool status, CUI_POWER_PLAN_ENUM powerPlan)
        {
            _CUI_POWER_CONSERVATION_DATA powerSetting = new _CUI_POWER_CONSERVATION_DATA();
            powerSetting.dwRR = new uint[MAX_NUM_OF_RR];

            powerSetting = GetPowerPlanInfo(powerState, powerPlan, false);

            if (status)
            {
                powerSetting.dwEnabledFeatures |= Convert.ToUInt32(feature);
            }
            else
            {
                powerSetting.dwEnabledFeatures &= ~Convert.ToUInt32(feature);
            }

            SetPowerPlanInfo(powerState, false, powerSetting);
        }

        /// <summary>
        /// Each supported and enabled check below reads the current copy of the
        /// GetUIChangeSettingsPowerPlan plan under the UI's power state. It therefore reflects
        /// unapplied edits and throws if InitializePowerSettings has not run.
        /// </summary>
        public bool IsPSRSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint capability = GetPowerPlanInfo(powerState, powerPlan, false).dwCapability;

            if ((capability & Features.FEATURE_PSR) == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsPSREnabled()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint enabledFeatures = GetPowerPlanInfo(powerState, powerPlan, false).dwEnabledFeatures;

            if ((enabledFeatures & Features.FEATURE_PSR) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A plan-tied feature is changed only in the plan being edited; otherwise it is changed in
        /// all three plans of the UI's power source. Under connected standby
        /// IsFeatureTiedToPowerPlan returns true, so only the single Balanced entry is touched, and
        /// that is the only entry that mode creates.
        /// </summary>
        public void SetPSRStatus(bool status)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_PSR))
            {

                UpdateFeatureStatus(GetUICurrentPowerState(), Features.FEATURE_PSR, status, GetUIChangeSettingsPowerPlan());
            }
            else
            {
                UpdateFeatureStatusForAllPowerPlans(GetUICurrentPowerState(), Features.FEATURE_PSR, status);
            }
        }

        public bool IsEBLGSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint capability = GetPowerPlanInfo(powerState, powerPlan, false).dwCapability;

            if ((capability & Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT) == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsEBLGEnabled()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint enabledFeatures = GetPowerPlanInfo(powerState, powerPlan, false).dwEnabledFeatures;

            if ((enabledFeatures & Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same scope rule as SetPSRStatus, decided by the energy-enhanced backlight bit.
        /// </summary>
        public void SetEBLGStatus(bool status)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT))
            {
                UpdateFeatureStatus(GetUICurrentPowerState(), Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT, status, GetUIChangeSettingsPowerPlan());
            }
            else
            {
                UpdateFeatureStatusForAllPowerPlans(GetUICurrentPowerState(), Features.FEATURE_ENERGY_ENHANCED_BACKLIGHT, status);
            }
        }

        public bool IsDRRSEnabled()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint enabledFeatures = GetPowerPlanInfo(powerState, powerPlan, false).dwEnabledFeatures;

            if ((enabledFeatures & Features.FEATURE_DRRS) == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsDRRSSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint capability = GetPowerPlanInfo(powerState, powerPlan, false).dwCapability;

            if ((capability & Features.FEATURE_DRRS) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The DRRS getters return fields of the edited plan's current copy, as the driver reported
        /// them or as the setters below changed them.
        /// </summary>
        public uint GetNumberOfDrrsRR()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();

            return GetPowerPlanInfo(powerState, powerPlan, false).dwNumRR;
        }

        public uint GetLowDrrsRR()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();

            return GetPowerPlanInfo(powerState, powerPlan, false).dwLowRR;
        }

        public uint[] GetDrrsRRList()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();

            return GetPowerPlanInfo(powerState, powerPlan, false).dwRR;
        }

        /// <summary>
        /// The read uses the powerState argument, but the write uses GetUICurrentPowerState and the
        /// entry's own PowerPlan. SetLowDrrsRR passes the UI state, so both name the same entry.
        /// </summary>
        public void SetLowDrrsRRForPowerPlan(uint powerState, CUI_POWER_PLAN_ENUM powerPlan, uint value)
        {
            _CUI_POWER_CONSERVATION_DATA powerSetting = new _CUI_POWER_CONSERVATION_DATA();
            powerSetting.dwRR = new uint[MAX_NUM_OF_RR];

            powerSetting = GetPowerPlanInfo(powerState, powerPlan, false);
            powerSetting.dwLowRR = value;

            SetPowerPlanInfo(GetUICurrentPowerState(), false, powerSetting);
        }

        /// <summary>
        /// Same scope rule as the feature setters: only the edited plan when DRRS is plan-tied,
        /// otherwise all three plans.
        /// </summary>
        public void SetLowDrrsRR(uint value)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_DRRS))
            {
                SetLowDrrsRRForPowerPlan(GetUICurrentPowerState(), GetUIChangeSettingsPowerPlan(), value);
            }
            else
            {
                SetLowDrrsRRForPowerPlan(GetUICurrentPowerState(), CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, value);
                SetLowDrrsRRForPowerPlan(GetUICurrentPowerState(), CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, value);
                SetLowDrrsRRForPowerPlan(GetUICurrentPowerState(), CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, value);
            }
        }

        /// <summary>
        /// Any nonzero bIsMFD counts as supported, unlike the EPSM checks, which compare with exact
        /// constants.
        /// </summary>
        public bool IsMFDSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            int isMFD = GetPowerPlanInfo(powerState, powerPlan, false).bIsMFD;

            if (isMFD == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same nonzero test, applied to IsSupportForStaticDRRS.
        /// </summary>
        public bool IsStaticDRRSSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            int isStaticDRRS = GetPowerPlanInfo(powerState, powerPlan, false).IsSupportForStaticDRRS;

            if (isStaticDRRS == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same scope rule as SetPSRStatus, decided by the DRRS bit.
        /// </summary>
        public void SetDRRSStatus(bool status)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_DRRS))
            {
                UpdateFeatureStatus(GetUICurrentPowerState(), Features.FEATURE_DRRS, status, GetUIChangeSettingsPowerPlan());
            }
            else
            {
                UpdateFeatureStatusForAllPowerPlans(GetUICurrentPowerState(), Features.FEATURE_DRRS, status);
            }
        }

        public bool IsDPSTSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint capability = GetPowerPlanInfo(powerState, powerPlan, false).dwCapability;

            if ((capability & Features.FEATURE_DPST) == 0)
            {
                return false;
            }
            return true;
        }

        public bool IsDPSTEnabled()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            uint enabledFeatures = GetPowerPlanInfo(powerState, powerPlan, false).dwEnabledFeatures;

            if ((enabledFeatures & Features.FEATURE_DPST) == 0)
            {
                return false;
            }
            return true;
        }

        public uint GetDPSTMinValue()
        {
            // looks like driver doesn't maintain this value.Hardcoding to 1 since min level is 1
            return 1;
        }

        /// <summary>
        /// Upper bound of the DPST level range as reported for the edited plan; the lower bound
        /// comes from GetDPSTMinValue.
        /// </summary>
        public uint GetDPSTMaxValue()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();

            return GetPowerPlanInfo(powerState, powerPlan, false).dwDPSTTotalLevel;
        }

        public uint GetDPSTCurrValue()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();

            return GetPowerPlanInfo(powerState, powerPlan, false).dwDPSTCurLevel;
        }

        /// <summary>
        /// Same scope rule as SetPSRStatus, decided by the DPST bit.
        /// </summary>
        public void SetDPSTStatus(bool status)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_DPST))
            {
                UpdateFeatureStatus(GetUICurrentPowerState(), Features.FEATURE_DPST, status, GetUIChangeSettingsPowerPlan());
            }
            else
            {
                UpdateFeatureStatusForAllPowerPlans(GetUICurrentPowerState(), Features.FEATURE_DPST, status);
            }
        }

        /// <summary>
        /// Both the read and the write use the UI's power state, so this edits only entries for
        /// that state. The level is stored as given, without comparing it to GetDPSTMinValue or
        /// GetDPSTMaxValue.
        /// </summary>
        public void SetDPSTLevelForPowerPlan(CUI_POWER_PLAN_ENUM powerPlan, uint level)
        {
            _CUI_POWER_CONSERVATION_DATA powerSetting = new _CUI_POWER_CONSERVATION_DATA();
            powerSetting.dwRR = new uint[MAX_NUM_OF_RR];

            powerSetting = GetPowerPlanInfo(GetUICurrentPowerState(), powerPlan, false);
            powerSetting.dwDPSTCurLevel = level;

            SetPowerPlanInfo(GetUICurrentPowerState(), false, powerSetting);
        }

        public void SetDPSTLevel(uint level)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_DPST))
            {
                SetDPSTLevelForPowerPlan(GetUIChangeSettingsPowerPlan(), level);
            }
            else
            {
                SetDPSTLevelForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, level);
                SetDPSTLevelForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, level);
                SetDPSTLevelForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, level);
            }
        }

        /// <summary>
        /// Counts as supported only when bIsEPSMSupported equals CUI_SUPPORTED exactly.
        /// </summary>
        public bool IsEPSMSupported()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            int isEPSMSupported = GetPowerPlanInfo(powerState, powerPlan, false).bIsEPSMSupported;
            if (CUIExternalAPIs.CUI_SUPPORTED != isEPSMSupported)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Likewise counts as enabled only on an exact CUI_ENABLED match.
        /// </summary>
        public bool IsEPSMEnabled()
        {
            uint powerState = GetUICurrentPowerState();
            CUI_POWER_PLAN_ENUM powerPlan = GetUIChangeSettingsPowerPlan();
            int isEPSMEnabled = GetPowerPlanInfo(powerState, powerPlan, false).bIsEPSMEnabled;

            if (CUIExternalAPIs.CUI_ENABLED != isEPSMEnabled)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Stores CUI_ENABLED or CUI_DISABLED in the current copy of the plan under the UI's power
        /// state.
        /// </summary>
        public void SetEPSMStatulForPowerPlan(CUI_POWER_PLAN_ENUM powerPlan, bool status)
        {
            _CUI_POWER_CONSERVATION_DATA powerSetting = new _CUI_POWER_CONSERVATION_DATA();
            powerSetting.dwRR = new uint[MAX_NUM_OF_RR];

            powerSetting = GetPowerPlanInfo(GetUICurrentPowerState(), powerPlan, false);
            powerSetting.bIsEPSMEnabled = status ? CUIExternalAPIs.CUI_ENABLED : CUIExternalAPIs.CUI_DISABLED;


            SetPowerPlanInfo(GetUICurrentPowerState(), false, powerSetting);
        }

        /// <summary>
        /// Scope is decided by whether DPST is tied to the plan, so EPSM changes follow DPST into
        /// one plan or into all three.
        /// </summary>
        public void SetEPSMStatus(bool status)
        {
            if (IsFeatureTiedToPowerPlan(Features.FEATURE_DPST))
            {
                SetEPSMStatulForPowerPlan(GetUIChangeSettingsPowerPlan(), status);
            }
            else
            {
                SetEPSMStatulForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, status);
                SetEPSMStatulForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, status);
                SetEPSMStatulForPowerPlan(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, status);
            }
        }

        /// <summary>
        /// Loads a profile's power data into the current copies and selected plans, leaving the
        /// backups alone, so ApplyPowerSettings later sends whatever differs. Each struct is filed
        /// under the plan in its own PowerPlan field, not under the field name it came from. Under
        /// connected standby the csPowerInfo data goes directly under the Balanced modern-standby
        /// key, whatever its PowerPlan field holds.
        /// </summary>
        public void UpdateProfileDataToPowerSettings(_CUI_POWER_INFO profilePowerData)
        {
            if (isConnectedStandByEnabled)
            {
                PowerSettings[GetKey(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false)] = profilePowerData.csPowerInfo;
            }
            else
            {
                // Setting the current plan without touching the backup plan makes
                // ApplyPowerSettings send the profile's plan selection if it differs from the one
                // read at initialization. The change-settings plan follows so that the UI shows
                // that plan's features.
                SetACPowerPlan(profilePowerData.acPowerPlan);
                SetACChangeSettingsPowerPlan(profilePowerData.acPowerPlan);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, false, profilePowerData.acBalancedPowerInfo);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, false, profilePowerData.acMaxBattPowerInfo);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, false, profilePowerData.acMaxPerfPowerInfo);

                SetDCPowerPlan(profilePowerData.dcPowerPlan);
                SetDCChangeSettingsPowerPlan(profilePowerData.dcPowerPlan);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, false, profilePowerData.dcBalancedPowerInfo);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, false, profilePowerData.dcMaxBattPowerInfo);
                SetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, false, profilePowerData.dcMaxPerfPowerInfo);
            }
        }

        /// <summary>
        /// Copies the current entries, edits included, into the profile's power fields; under
        /// connected standby only csPowerInfo is written. Each read throws if its entry is missing.
        /// </summary>
        public void UpdatePowerSettingsToProfile(ref _CUI_PROFILE_DATA selectedProfileData)
        {
            if (isConnectedStandByEnabled)
            {
                selectedProfileData.PowerInfo.csPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_MODERN_STANDBY_POWER, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);
            }
            else
            {
                selectedProfileData.PowerInfo.acPowerPlan = currentACPowerPlan;
                selectedProfileData.PowerInfo.dcPowerPlan = currentDCPowerPlan;

                selectedProfileData.PowerInfo.acBalancedPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);
                selectedProfileData.PowerInfo.acMaxBattPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, false);                
                selectedProfileData.PowerInfo.acMaxPerfPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_AC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, false);

                selectedProfileData.PowerInfo.dcBalancedPowerInfo  = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED, false);
                selectedProfileData.PowerInfo.dcMaxBattPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, false);
                selectedProfileData.PowerInfo.dcMaxPerfPowerInfo = GetPowerPlanInfo(CUIExternalAPIs.CUI_POWER_DC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, false); 
            }
        }

        /// <summary>
        /// A profile without power data counts as matching. Otherwise the profile is compared, for
        /// the power mask only, with the profile loaded under the localized default-profile name
        /// rather than with PowerSettings. A match is reported only when the comparison returns
        /// CUI_PROFILE_SELECTION_SUCCESS.
        /// </summary>
        public bool IsProfileSettingsSameAsCurrentSettings(ref _CUI_PROFILE_DATA selectedProfileData)
        {
            bool isDataSame = false;

            if (!ProfileUtils.IsFeatureDataPresentInProfile(ref selectedProfileData, CUIExternalAPIs.CUI_POWER_MASK))
            {
                isDataSame = true;
            }
            else
            {
                _CUI_PROFILE_DATA defaultProfile = new _CUI_PROFILE_DATA();
                IgfxDH.DataHandler.get_Profile(Utils.LoadResource("ProfileComboDefault"), ref defaultProfile);
                isDataSame = CUIExternalAPIs.CUI_PROFILE_SELECTION_SUCCESS == IgfxDH.DataHandler.get_CompareProfileData(ref selectedProfileData, ref defaultProfile, CUIExternalAPIs.CUI_POWER_MASK);
            }

            return isDataSame;
        }
        #endregion
    }
}
