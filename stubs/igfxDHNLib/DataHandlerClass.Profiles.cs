// Stand-in for the graphics driver's data handler (igfxDHNLib COM interop): the ordered profile store, live snapshot, apply, compare, validation, export and import.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace igfxDHNLib
{
    public partial class DataHandlerClass
    {
        // Feature bits of a profile's masks.
        private const uint ProfileDisplay = 1, ProfileColor = 2, ProfileVideo = 4, ProfilePower = 16, ProfileOptions = 64;
        private const uint ProfileAll = ProfileDisplay | ProfileColor | ProfileVideo | ProfilePower | ProfileOptions;
        private const int MaxProfiles = 50;

        private readonly List<string> profileNames = new List<string>();
        private readonly Dictionary<string, _CUI_PROFILE_DATA> profiles = new Dictionary<string, _CUI_PROFILE_DATA>();

        /// <summary>One profile in an exported file.</summary>
        private class ProfileFileEntry
        {
            public string Name { get; set; }
            public _CUI_PROFILE_DATA Data { get; set; }
        }

        /// <summary>The built-in media colour presets: brightness, contrast and saturation changes.</summary>
        private static readonly Dictionary<string, float[]> Presets = new Dictionary<string, float[]>
        {
            { "Brighten Movie", new float[] { 20, 1.1f, 1.1f } },
            { "Darken Movie", new float[] { -20, 1.2f, 1.0f } },
            { "Vivid Colors", new float[] { 0, 1.1f, 1.6f } },
        };

        public string[] get_ProfileNames(CUI_PROFILE_TYPE type)
        {
            return profileNames.ToArray();
        }

        /// <summary>A stored profile by name; any other name (Current Settings) gives a live snapshot.</summary>
        public void get_Profile(string name, ref _CUI_PROFILE_DATA data)
        {
            _CUI_PROFILE_DATA stored;
            data = (name != null && profiles.TryGetValue(name, out stored)) ? Clone(stored) : Snapshot();
        }

        public int get_profileSettings(string name, ref _CUI_PROFILE_SETTINGS settings)
        {
            _CUI_PROFILE_DATA stored;
            settings = (name != null && profiles.TryGetValue(name, out stored)) ? stored.Settings : Snapshot().Settings;
            return 1;
        }

        private _CUI_PROFILE_DATA Snapshot()
        {
            _CUI_PROFILE_DATA d = new _CUI_PROFILE_DATA();
            d.Settings.AvailableFeatureMask = ProfileAll;
            d.Settings.ValidFeatureMask = ProfileAll;
            d.Settings.Trigger = _CUI_PROFILE_TRIGGER.CUI_TRIGGER_NONE;
            // The live settings carry the power source the machine runs on now.
            d.Settings.PowerStatus = (_CUI_PROFILE_POWER_STATUS)PowerSource(0);
            d.DisplayInfo.Topology = Clone(current.systemTopology);
            d.DisplayInfo.ColorInfo = CurrentColorInfo();
            d.VideoInfo.color = videoColor;
            d.VideoInfo.quality = videoQuality;
            d.PowerInfo = CurrentPowerInfo();
            d.OptionsInfo = CurrentOptionsInfo();
            return d;
        }

        /// <summary>
        /// Type 0 stores the data as given, type 1 stores the live settings under the given
        /// profile settings. A built-in preset written empty gets its media colour content. The
        /// stored profile is marked valid for the parts it carries.
        /// </summary>
        public void set_ProfileData(string name, ref _CUI_PROFILE_DATA data, uint type)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            _CUI_PROFILE_DATA stored;
            if (type == 1)
            {
                stored = Snapshot();
                stored.Settings = data.Settings;
                if (stored.Settings.AvailableFeatureMask == 0)
                {
                    stored.Settings.AvailableFeatureMask = ProfileAll;
                }
            }
            else if (Presets.ContainsKey(name) && data.Settings.AvailableFeatureMask == 0)
            {
                stored = PresetProfile(Presets[name]);
            }
            else
            {
                stored = Clone(data);
            }
            stored.Settings.ValidFeatureMask = stored.Settings.AvailableFeatureMask & PartsCarried(stored);
            if (!profiles.ContainsKey(name))
            {
                if (profileNames.Count >= MaxProfiles)
                {
                    return;
                }
                profileNames.Add(name);
            }
            profiles[name] = stored;
        }

        private static _CUI_PROFILE_DATA PresetProfile(float[] change)
        {
            _CUI_PROFILE_DATA d = new _CUI_PROFILE_DATA();
            d.Settings.AvailableFeatureMask = ProfileVideo;
            d.Settings.PowerStatus = _CUI_PROFILE_POWER_STATUS._CUI_PROFILE_POWER_STATUS_BOTHAC_DC;
            d.VideoInfo.color = DefaultVideoColor();
            d.VideoInfo.color.Brightness.fValue = change[0];
            d.VideoInfo.color.Contrast.fValue = change[1];
            d.VideoInfo.color.Saturation.fValue = change[2];
            d.VideoInfo.color.bEnableAlways = (int)_CUI_COLOR_FLAGS.COLOR_ENHANCEMENT_FLAGS_ENABLE;
            d.VideoInfo.quality = DefaultVideoQuality();
            return d;
        }

        /// <summary>The feature bits for which the data holds something.</summary>
        private static uint PartsCarried(_CUI_PROFILE_DATA d)
        {
            uint parts = ProfileOptions;
            if (d.DisplayInfo.Topology.dwNumOfPaths > 0 && d.DisplayInfo.Topology.pathInfo != null)
            {
                parts |= ProfileDisplay;
            }
            if (d.DisplayInfo.ColorInfo != null && Array.Exists(d.DisplayInfo.ColorInfo, c => c.ulDeviceID != 0))
            {
                parts |= ProfileColor;
            }
            if (d.VideoInfo.color.Contrast.fMax != 0 || d.VideoInfo.quality.Sharpness.fMax != 0)
            {
                parts |= ProfileVideo;
            }
            if (d.PowerInfo.acPowerPlan != 0 || d.PowerInfo.dcPowerPlan != 0 || d.PowerInfo.csPowerInfo.PowerPlan != 0)
            {
                parts |= ProfilePower;
            }
            return parts;
        }

        public void set_DeleteProfile(string name, uint flags)
        {
            if (name != null && profiles.Remove(name))
            {
                profileNames.Remove(name);
            }
        }

        public void set_RenameProfile(string oldName, string newName, uint flags)
        {
            if (oldName == null || string.IsNullOrEmpty(newName) || !profiles.ContainsKey(oldName) || profiles.ContainsKey(newName))
            {
                return;
            }
            profiles[newName] = profiles[oldName];
            profiles.Remove(oldName);
            profileNames[profileNames.IndexOf(oldName)] = newName;
        }

        public void set_CloneProfileData(ref _CUI_PROFILE_DATA source, ref _CUI_PROFILE_DATA destination, uint flags)
        {
            destination = Clone(source);
        }

        /// <summary>Applies the parts selected by both the valid and the available mask to the live state.</summary>
        public void set_ApplyProfileData(ref _CUI_PROFILE_DATA data, uint flags)
        {
            _CUI_PROFILE_DATA d = Clone(data);
            uint mask = d.Settings.ValidFeatureMask & d.Settings.AvailableFeatureMask & PartsCarried(d);
            if ((mask & ProfileDisplay) != 0 && get_IsInvalidProfile(ref d, ProfileDisplay) == 0)
            {
                CUI_GET_CURRCONFIG_ARGS cfg = new CUI_GET_CURRCONFIG_ARGS();
                cfg.systemTopology = d.DisplayInfo.Topology;
                ApplyConfig(cfg, 0);
            }
            if ((mask & ProfileColor) != 0)
            {
                foreach (_CUI_COLOR_INFO info in d.DisplayInfo.ColorInfo)
                {
                    if (colorCurrent.ContainsKey(info.ulDeviceID))
                    {
                        ColorState c = colorCurrent[info.ulDeviceID];
                        StoreColor(c, info);
                        if (c.LaceSupported == 1)
                        {
                            c.LaceEnabled = info.DisplayLACE.bIsLACEEnabled;
                        }
                    }
                }
            }
            if ((mask & ProfileVideo) != 0)
            {
                if (d.VideoInfo.color.Contrast.fMax != 0)
                {
                    videoColor = ClampColor(d.VideoInfo.color);
                }
                if (d.VideoInfo.quality.Sharpness.fMax != 0)
                {
                    videoQuality = d.VideoInfo.quality;
                }
            }
            if ((mask & ProfilePower) != 0)
            {
                ApplyPowerInfo(d.PowerInfo);
            }
            if ((mask & ProfileOptions) != 0 && !Same(d.OptionsInfo.Preferences, new _CUI_PREFERENCES()))
            {
                ApplyOptionsInfo(d.OptionsInfo);
            }
        }

        /// <summary>1 when the two profiles are equal on the parts of the mask.</summary>
        public int get_CompareProfileData(ref _CUI_PROFILE_DATA first, ref _CUI_PROFILE_DATA second, uint mask)
        {
            if ((mask & ProfileDisplay) != 0 && !SameTopology(first.DisplayInfo.Topology, second.DisplayInfo.Topology))
            {
                return 0;
            }
            if ((mask & ProfileColor) != 0 && !SameColor(first.DisplayInfo.ColorInfo, second.DisplayInfo.ColorInfo))
            {
                return 0;
            }
            if ((mask & ProfileVideo) != 0 && !Same(first.VideoInfo, second.VideoInfo))
            {
                return 0;
            }
            if ((mask & ProfilePower) != 0 && !Same(first.PowerInfo, second.PowerInfo))
            {
                return 0;
            }
            if ((mask & ProfileOptions) != 0 && (!Same(first.OptionsInfo.Preferences, second.OptionsInfo.Preferences)
                || first.OptionsInfo.HotKeyEnableStatus != second.OptionsInfo.HotKeyEnableStatus))
            {
                return 0;
            }
            return 1;
        }

        private static bool SameTopology(CUI_TOPOLOGY a, CUI_TOPOLOGY b)
        {
            if (a.dwOpMode != b.dwOpMode || a.dwNumOfPaths != b.dwNumOfPaths)
            {
                return false;
            }
            for (int i = 0; i < a.dwNumOfPaths; i++)
            {
                if (a.pathInfo == null || b.pathInfo == null || i >= a.pathInfo.Length || i >= b.pathInfo.Length)
                {
                    return false;
                }
                CUI_PATH_INFO x = a.pathInfo[i], y = b.pathInfo[i];
                if (x.dwTargetId != y.dwTargetId || x.modeInfo.wSourceX != y.modeInfo.wSourceX || x.modeInfo.wSourceY != y.modeInfo.wSourceY
                    || x.modeInfo.wRefreshRate != y.modeInfo.wRefreshRate || x.modeInfo.wRotation != y.modeInfo.wRotation
                    || x.modeInfo.bIsProgressive != y.modeInfo.bIsProgressive
                    || x.modeInfo.systemCompensation.stCurrentCompensation.wCompensation != y.modeInfo.systemCompensation.stCurrentCompensation.wCompensation)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool SameColor(_CUI_COLOR_INFO[] a, _CUI_COLOR_INFO[] b)
        {
            Dictionary<uint, _CUI_COLOR_INFO> x = ColorById(a), y = ColorById(b);
            if (x.Count != y.Count)
            {
                return false;
            }
            foreach (KeyValuePair<uint, _CUI_COLOR_INFO> pair in x)
            {
                _CUI_COLOR_INFO p = pair.Value, q;
                if (!y.TryGetValue(pair.Key, out q)
                    || !SameFeature(p.Brightness, q.Brightness) || !SameFeature(p.Contrast, q.Contrast) || !SameFeature(p.Gamma, q.Gamma)
                    || p.Hue.fCurrent != q.Hue.fCurrent || p.Saturation.fCurrent != q.Saturation.fCurrent
                    || p.NarrowGamut.bIsNGEnabled != q.NarrowGamut.bIsNGEnabled || p.DisplayLACE.bIsLACEEnabled != q.DisplayLACE.bIsLACEEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool SameFeature(_COLOR_FEATURE a, _COLOR_FEATURE b)
        {
            return a.elements.lRed == b.elements.lRed && a.elements.lGreen == b.elements.lGreen && a.elements.lBlue == b.elements.lBlue
                && (a.color != b.color || a.values.fCurrent == b.values.fCurrent);
        }

        private static Dictionary<uint, _CUI_COLOR_INFO> ColorById(_CUI_COLOR_INFO[] list)
        {
            Dictionary<uint, _CUI_COLOR_INFO> result = new Dictionary<uint, _CUI_COLOR_INFO>();
            for (int i = 0; list != null && i < list.Length; i++)
            {
                if (list[i].ulDeviceID != 0)
                {
                    result[list[i].ulDeviceID] = list[i];
                }
            }
            return result;
        }

        /// <summary>1 when the masked display or colour part names a display that is not connected.</summary>
        public int get_IsInvalidProfile(ref _CUI_PROFILE_DATA data, uint mask)
        {
            uint valid = data.Settings.ValidFeatureMask & mask;
            if ((valid & ProfileDisplay) != 0 && data.DisplayInfo.Topology.pathInfo != null)
            {
                for (int i = 0; i < data.DisplayInfo.Topology.dwNumOfPaths && i < data.DisplayInfo.Topology.pathInfo.Length; i++)
                {
                    if (!IsPresent(data.DisplayInfo.Topology.pathInfo[i].dwTargetId))
                    {
                        return 1;
                    }
                }
            }
            if ((valid & ProfileColor) != 0)
            {
                foreach (uint id in ColorById(data.DisplayInfo.ColorInfo).Keys)
                {
                    if (!IsPresent(id))
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>1 when another profile has the same trigger (same start time for a time range, same power source for power).</summary>
        public int get_IsConflictingProfile(ref _CUI_PROFILE_SETTINGS settings, string exclude, uint flags)
        {
            foreach (string name in profileNames)
            {
                if (name != exclude && Conflicts(settings, profiles[name].Settings))
                {
                    return 1;
                }
            }
            return 0;
        }

        private static bool Conflicts(_CUI_PROFILE_SETTINGS a, _CUI_PROFILE_SETTINGS b)
        {
            if (a.Trigger == _CUI_PROFILE_TRIGGER.CUI_TRIGGER_NONE || a.Trigger != b.Trigger)
            {
                return false;
            }
            switch (a.Trigger)
            {
                case _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_TIME_RANGE:
                    return a.TimeRange.StartTime.DD == b.TimeRange.StartTime.DD && a.TimeRange.StartTime.HH == b.TimeRange.StartTime.HH
                        && a.TimeRange.StartTime.MM == b.TimeRange.StartTime.MM;
                case _CUI_PROFILE_TRIGGER.CUI_PROFILE_TRIGGER_POWER:
                    return a.PowerStatus == b.PowerStatus;
                default:
                    return true;
            }
        }

        /// <summary>Application triggers across the stored profiles.</summary>
        public uint NumberOfAppTriggers
        {
            get
            {
                uint count = 0;
                foreach (_CUI_PROFILE_DATA d in profiles.Values)
                {
                    count += AppTriggers(d);
                }
                return count;
            }
        }

        private static uint AppTriggers(_CUI_PROFILE_DATA d)
        {
            return d.Settings.Trigger == _CUI_PROFILE_TRIGGER._CUI_PROFILE_TRIGGER_APP_SPECIFIC ? d.Settings.numApps : 0;
        }

        // Export and import ---------------------------------------------------------------------

        public void set_ExportProfiles(string path, string[] names, uint count)
        {
            List<ProfileFileEntry> entries = new List<ProfileFileEntry>();
            for (int i = 0; names != null && i < count && i < names.Length; i++)
            {
                if (names[i] != null && profiles.ContainsKey(names[i]))
                {
                    entries.Add(new ProfileFileEntry { Name = names[i], Data = profiles[names[i]] });
                }
            }
            try
            {
                File.WriteAllText(path, JsonSerializer.Serialize(entries, JsonOptions));
            }
            catch (Exception)
            {
            }
        }

        private static List<ProfileFileEntry> ReadProfileFile(string path)
        {
            try
            {
                List<ProfileFileEntry> entries = JsonSerializer.Deserialize<List<ProfileFileEntry>>(File.ReadAllText(path), JsonOptions);
                if (entries != null && !entries.Exists(e => e == null || string.IsNullOrEmpty(e.Name)))
                {
                    return entries;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public uint get_NumberOfApplicationTriggersInProfileFile(string path)
        {
            uint count = 0;
            List<ProfileFileEntry> entries = ReadProfileFile(path);
            for (int i = 0; entries != null && i < entries.Count; i++)
            {
                count += AppTriggers(entries[i].Data);
            }
            return count;
        }

        /// <summary>
        /// Imports the profiles of a file. Name conflicts and profiles for displays that are not
        /// connected are left out; a trigger conflict is imported without its trigger. The four
        /// lists come back null-padded to at least 50 entries.
        /// </summary>
        public void set_ImportProfiles(string path, ref string[] imported, ref string[] nameConflicts, ref string[] triggerConflicts,
            ref string[] invalid, ref _PROFILES_IMPORT_OPERATION_RESULT result, uint skipCategory)
        {
            List<string> done = new List<string>(), names = new List<string>(), triggers = new List<string>(), bad = new List<string>();
            List<ProfileFileEntry> entries = ReadProfileFile(path);
            result = _PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_SUCCESS;
            if (entries == null)
            {
                result = _PROFILES_IMPORT_OPERATION_RESULT.PROFILE_IMPORT_INVALID_CONTENT;
            }
            for (int i = 0; entries != null && i < entries.Count; i++)
            {
                _CUI_PROFILE_DATA d = entries[i].Data;
                string name = entries[i].Name;
                if (profiles.ContainsKey(name))
                {
                    names.Add(name);
                    continue;
                }
                if (get_IsInvalidProfile(ref d, ProfileDisplay | ProfileColor) == 1)
                {
                    bad.Add(name);
                    continue;
                }
                if (profileNames.Count >= MaxProfiles)
                {
                    result = _PROFILES_IMPORT_OPERATION_RESULT.PROFILES_IMPORT_ERROR_MAXIMUMPROFILECOUNT_REACHED;
                    break;
                }
                if (get_IsConflictingProfile(ref d.Settings, null, 1) == 1)
                {
                    triggers.Add(name);
                    d.Settings.Trigger = _CUI_PROFILE_TRIGGER.CUI_TRIGGER_NONE;
                }
                profileNames.Add(name);
                profiles[name] = Clone(d);
                done.Add(name);
            }
            imported = Padded(done, imported);
            nameConflicts = Padded(names, nameConflicts);
            triggerConflicts = Padded(triggers, triggerConflicts);
            invalid = Padded(bad, invalid);
        }

        private static string[] Padded(List<string> names, string[] callerArray)
        {
            string[] result = new string[Math.Max(Math.Max(MaxProfiles, names.Count), callerArray == null ? 0 : callerArray.Length)];
            names.CopyTo(result);
            return result;
        }
    }
}
