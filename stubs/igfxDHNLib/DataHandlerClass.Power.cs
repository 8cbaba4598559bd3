// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): power plans per power source and their display power features.
using System.Collections.Generic;

namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        private const uint PowerDC = 1, PowerAC = 2;
        private const uint FeatureDpst = 8, FeaturePsr = 32, FeatureDrrs = 64, FeatureEblg = 256;
        private const uint PowerCapability = FeatureDpst | FeaturePsr | FeatureDrrs | FeatureEblg;
        private const uint FeaturesTiedToPlan = FeatureDpst | FeaturePsr;

        private readonly Dictionary<uint, _CUI_POWER_CONSERVATION_DATA> powerData = new Dictionary<uint, _CUI_POWER_CONSERVATION_DATA>();
        private readonly Dictionary<uint, CUI_POWER_PLAN_ENUM> activePlan = new Dictionary<uint, CUI_POWER_PLAN_ENUM>();

        /// <summary>
        /// Each source starts on Balanced; the plan-tied features grow from max performance to max
        /// battery, and a global feature (DRRS on battery) is the same in every plan.
        /// </summary>
        private void InitPower()
        {
            foreach (uint source in new uint[] { PowerDC, PowerAC })
            {
                uint global = source == PowerDC ? FeatureDrrs : 0;
                activePlan[source] = CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED;
                powerData[PowerKey(source, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME)] = NewPowerData(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME, FeatureDpst | FeaturePsr | global, 5);
                powerData[PowerKey(source, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED)] = NewPowerData(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED,
                    source == PowerDC ? FeatureDpst | FeaturePsr | global : FeaturePsr, 3);
                powerData[PowerKey(source, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE)] = NewPowerData(CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE, FeaturePsr | global, 1);
            }
        }

        private static _CUI_POWER_CONSERVATION_DATA NewPowerData(CUI_POWER_PLAN_ENUM plan, uint enabled, uint dpstLevel)
        {
            _CUI_POWER_CONSERVATION_DATA d = new _CUI_POWER_CONSERVATION_DATA();
            d.PowerPlan = plan;
            d.dwCapability = PowerCapability;
            d.dwEnabledFeatures = enabled;
            d.dwFeaturesTiedToPowerPlan = FeaturesTiedToPlan;
            d.dwDPSTCurLevel = dpstLevel;
            d.dwDPSTTotalLevel = 6;
            d.dwLowRR = 48;
            d.dwNumRR = 2;
            d.dwRR = new uint[20];
            d.dwRR[0] = 60;
            d.dwRR[1] = 48;
            d.IsSupportForStaticDRRS = 1;
            d.bIsMFD = 0;
            d.bIsEPSMSupported = 0;
            d.bIsEPSMEnabled = 0;
            return d;
        }

        private static uint PowerKey(uint source, CUI_POWER_PLAN_ENUM plan)
        {
            return source * 10 + (uint)plan;
        }

        /// <summary>AC and DC as given; any other state means the source the machine runs on now.</summary>
        private uint PowerSource(uint state)
        {
            if (state == PowerAC || state == PowerDC)
            {
                return state;
            }
            return IsCurrentDC == 1 ? PowerDC : PowerAC;
        }

        private static bool IsPlan(CUI_POWER_PLAN_ENUM plan)
        {
            return plan >= CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME && plan <= CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE;
        }

        /// <summary>0: the machine has no modern standby; 1 (set by a test) simulates one that has.</summary>
        public int IsConnectedStandbyEnabled { get; set; }

        /// <summary>0: the machine runs on AC.</summary>
        public int IsCurrentDC
        {
            // This stub always reports AC (0), whatever the machine runs on, so PowerSource and
            // live snapshots never see DC; the driver's data handler reports the live power source
            // instead.
            get { return 0; }
        }

        /// <summary>Plan 0 asks for the active plan; its number is written back into PowerPlan.</summary>
        public uint get_PowerInfo(uint powerState, Power_Info infoType, ref _CUI_POWER_CONSERVATION_DATA data)
        {
            uint source = PowerSource(powerState);
            CUI_POWER_PLAN_ENUM plan = IsPlan(data.PowerPlan) ? data.PowerPlan : activePlan[source];
            data = Clone(powerData[PowerKey(source, plan)]);
            data.PowerPlan = plan;
            return 0;
        }

        /// <summary>DPST selects the active plan of the source; DISPLAY_POWER_FEATURES stores the plan's features.</summary>
        public void set_PowerInfo(uint powerState, Power_Info infoType, ref _CUI_POWER_CONSERVATION_DATA data, uint flags)
        {
            uint source = PowerSource(powerState);
            if (!IsPlan(data.PowerPlan))
            {
                return;
            }
            if (infoType == Power_Info.DPST)
            {
                activePlan[source] = data.PowerPlan;
                return;
            }
            if (infoType == Power_Info.DISPLAY_POWER_FEATURES)
            {
                StorePowerData(source, data);
            }
        }

        private void StorePowerData(uint source, _CUI_POWER_CONSERVATION_DATA data)
        {
            _CUI_POWER_CONSERVATION_DATA stored = powerData[PowerKey(source, data.PowerPlan)];
            stored.dwEnabledFeatures = data.dwEnabledFeatures & PowerCapability;
            if (data.dwDPSTCurLevel >= 1 && data.dwDPSTCurLevel <= stored.dwDPSTTotalLevel)
            {
                stored.dwDPSTCurLevel = data.dwDPSTCurLevel;
            }
            if (data.dwLowRR != 0)
            {
                stored.dwLowRR = data.dwLowRR;
            }
            stored.bIsEPSMEnabled = stored.bIsEPSMSupported == 1 ? data.bIsEPSMEnabled : 0;
            powerData[PowerKey(source, data.PowerPlan)] = stored;
        }

        /// <summary>The power part of a live profile snapshot.</summary>
        private _CUI_POWER_INFO CurrentPowerInfo()
        {
            _CUI_POWER_INFO p = new _CUI_POWER_INFO();
            p.acPowerPlan = activePlan[PowerAC];
            p.dcPowerPlan = activePlan[PowerDC];
            p.acBalancedPowerInfo = Clone(powerData[PowerKey(PowerAC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED)]);
            p.acMaxBattPowerInfo = Clone(powerData[PowerKey(PowerAC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME)]);
            p.acMaxPerfPowerInfo = Clone(powerData[PowerKey(PowerAC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE)]);
            p.dcBalancedPowerInfo = Clone(powerData[PowerKey(PowerDC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_BALANCED)]);
            p.dcMaxBattPowerInfo = Clone(powerData[PowerKey(PowerDC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_BATTERY_TIME)]);
            p.dcMaxPerfPowerInfo = Clone(powerData[PowerKey(PowerDC, CUI_POWER_PLAN_ENUM.CUI_POWER_PLAN2_MAX_PERFORMANCE)]);
            return p;
        }

        /// <summary>Applies the power part of a profile: the active plans and each plan's features.</summary>
        private void ApplyPowerInfo(_CUI_POWER_INFO p)
        {
            foreach (_CUI_POWER_CONSERVATION_DATA d in new[] { p.acBalancedPowerInfo, p.acMaxBattPowerInfo, p.acMaxPerfPowerInfo })
            {
                if (IsPlan(d.PowerPlan))
                {
                    StorePowerData(PowerAC, d);
                }
            }
            foreach (_CUI_POWER_CONSERVATION_DATA d in new[] { p.dcBalancedPowerInfo, p.dcMaxBattPowerInfo, p.dcMaxPerfPowerInfo })
            {
                if (IsPlan(d.PowerPlan))
                {
                    StorePowerData(PowerDC, d);
                }
            }
            if (IsPlan(p.acPowerPlan))
            {
                activePlan[PowerAC] = p.acPowerPlan;
            }
            if (IsPlan(p.dcPowerPlan))
            {
                activePlan[PowerDC] = p.dcPowerPlan;
            }
        }
    }
}
