/*
 * Loads the OEM customization XML from beside the executing assembly on first use and caches it
 * for the rest of the process. It exposes the wizard, Profibus and profile sections, and builds
 * task descriptions from profile tasks, the default task and name-matching constraints.
 * ProjectProfiles indexes the deserialized profiles by name once, precomputing localized names and
 * profile kinds. Because both caches are filled only once, OEMFileName must be set before any
 * member reads the OEM data, or the change has no effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using CodeBase.Customization.Helpers;
using CodeBase.Customization.Serializable;
using CodeBase.Helper;
using NetExtensions;

namespace CodeBase.Customization
{
    public class ProjectProfiles
    {
        /// <summary>
        /// The three read-only dictionaries share the same keys, the profile names, and are all
        /// built from the same profile list in the constructor.
        /// </summary>
        private readonly IDictionary<string, OemProfile> profiles;

        private readonly IDictionary<string, string> localizedNames;

        private readonly IDictionary<string, ProjectProfileKinds> projectKinds;

        internal ProjectProfiles(OemSerializable oemDeserialized)
        {
            this.HalfClusterRedundancyProfile = oemDeserialized.Profiles.HalfClusterRedundancyProfile;
            var profiles = oemDeserialized.Profiles.Profiles;
            // Localized names come from Oem.GetString, which returns null for a profile with an
            // empty name.
            this.localizedNames = Build(profiles, profile => (profile.Name, Oem.GetString(name: profile.Name)));
            this.projectKinds = Build(profiles, profile => (profile.Name, GetProjectKind(profile)));
            this.profiles = Build(profiles, profile => (profile.Name, profile));
        }

        public string HalfClusterRedundancyProfile { get; }

        public bool IsProfileKind(string profileName, ProjectProfileKinds expectedProfileKind)
        {
            // Unknown names return false. Otherwise the stored and expected kinds are combined
            // bitwise, and any shared bit counts as a match.
            return this.projectKinds.TryGetValue(profileName, out var oemProfileKind) && (oemProfileKind & expectedProfileKind) > 0;
        }

        public bool ContainsProfile(string profileName)
        {
            if (this.profiles.ContainsKey(profileName))
            {
                return true;
            }

            return false;
        }

        public string GetLocalizedProfileName(string profileName)
        {
            if (this.localizedNames.TryGetValue(profileName, out var result))
            {
                return result;
            }

            // An unlisted profile falls back to its raw name.
            return profileName;
        }

        public IEnumerable<LocalizedProfile> GetProfiles(Predicate<string> predicate)
        {
            // Iterates lazily, and the predicate sees the raw profile name, not the localized one.
            foreach (var entry in this.localizedNames)
            {
                if (predicate(entry.Key))
                {
                    yield return new LocalizedProfile(entry.Key, entry.Value);
                }
            }
        }

        public IEnumerable<ILocalizedProfile> GetProfiles()
        {
            foreach (var entry in this.localizedNames)
            {
                yield return new LocalizedProfile(entry.Key, entry.Value);
            }
        }

        private static System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue> Build<TKey, TValue>(IEnumerable<OemProfile> profiles, Func<OemProfile, (TKey key, TValue value)> selector)
        {
            return profiles.Select(selector).ToReadOnlyDictionary();
        }

        private static ProjectProfileKinds GetProjectKind(OemProfile profile)
        {
            // Only these three exact, case-sensitive names get a kind; any other profile maps to
            // None.
            switch (profile.Name)
            {
                case "Fast":
                    return ProjectProfileKinds.FastProfile;
                case "FastXtorm":
                    return ProjectProfileKinds.FastXtormProfile;
                case "Process":
                    return ProjectProfileKinds.ProcessProfile;
            }

            return ProjectProfileKinds.None;
        }
    }

    public static class Oem
    {
        private static OemSerializable _oem;

        private static ProjectProfiles _profiles;

        /// <summary>
        /// This file name is combined with the assembly directory in OemFilePath.
        /// </summary>
        public static string OEMFileName { get; set; } = "OEM.xml";

        public static ProjectProfiles Profiles
        {
            get
            {
                // Built lazily on first access and reused afterwards.
                if (_profiles == null)
                {
                    _profiles = new ProjectProfiles(OemDeserialized);
                }

                return _profiles;
            }
        }

        public static OemWizard Wizard => OemDeserialized.Wizard;

        public static OemProfibus Profibus => OemDeserialized.Profibus;

        public static string OemFilePath => Path.Combine(AssemblyHelper.GetDirectoryName(Assembly.GetExecutingAssembly()), Oem.OEMFileName);

        private static OemSerializable OemDeserialized
        {
            get
            {
                // The first access triggers LoadOem; later reads return the cached object.
                if (_oem == null)
                {
                    LoadOem();
                }

                return _oem;
            }
        }

        public static string GetString(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Empty names yield null without performing a lookup.
                return null;
            }

            var resourcePath = "OemSettings/Strings/" + name;
            return AP.Deps.OEMSettingsManager.GetLocalizableDefaultValue<string>(resourcePath);
        }

        public static BaseTask GetTask(string profile, string taskName)
        {
            // A blank profile name, an unknown profile or a missing Tasks array all yield null
            // through the null-conditional chain. Otherwise the first task with a matching
            // TaskName wins.
            OemTask oemTask = GetProfile(profile)?.Tasks?.FirstOrDefault(t => t.TaskName == taskName);

            if (oemTask == null)
            {
                return null;
            }

            return new BaseTask(oemTask);
        }

        public static BaseTask GetDefaultTask()
        {
            return new BaseTask(OemDeserialized.DefaultTask);
        }

        public static BaseTask GetTaskConstraint(string taskName)
        {
            // Constraints are tried in file order and the first match wins. Regex.IsMatch is
            // unanchored, so an expression "Main" also matches "MainTask" unless it uses ^ and $.
            OemRegularExpression regExExp = OemDeserialized.TasksConstraints.FirstOrDefault(
                tc => Regex.IsMatch(taskName, tc.Expression));

            if (regExExp == null)
            {
                return null;
            }

            return new BaseTask(regExExp);
        }

        public static BaseTask GetTaskToProgram(string profile, string programName)
        {
            // Same lookup as GetTask, but matching on ProgramName instead of TaskName.
            OemTask oemTask = GetProfile(profile)?.Tasks?.FirstOrDefault(t => t.ProgramName == programName);

            if (oemTask == null)
            {
                return null;
            }

            return new BaseTask(oemTask);
        }

        private static void LoadOem()
        {
            var ser = new XmlSerializer(typeof(OemSerializable));

            // Disable external entities
            using var sr = new StreamReader(Oem.OemFilePath);
            using var reader = new XmlTextReader(sr) { DtdProcessing = DtdProcessing.Prohibit };

            // With DTD processing prohibited, a document containing a DTD makes the reader throw
            // XmlException, so the file fails to load rather than being deserialized.
            _oem = (OemSerializable)ser.Deserialize(reader);
        }

        private static OemProfile GetProfile(string profileName)
        {
            // Blank names return before the OEM data is touched; otherwise the name comparison is
            // exact and case-sensitive.
            if (string.IsNullOrWhiteSpace(profileName))
            {
                return null;
            }

            return OemDeserialized.Profiles.Profiles.FirstOrDefault(p => p.Name == profileName);
        }
    }
}
