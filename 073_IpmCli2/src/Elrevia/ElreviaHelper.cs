/*
 * Drives the platform's startup for the command line, with one component manager shared by all
 * members and created when the class is first used. SetProfile creates or updates a named profile
 * with plug-in version constraints and saves it. Start sets the active profile, creates the system
 * instances and initializes the engine with the console message service, running that setup only
 * once per process. A name given earlier to SetProfileName overrides the one passed to Start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia;

namespace IpmCli2.Elrevia
{
    public static class ElreviaHelper
    {
        private static bool isEngineStarted = false;

        private static string profileName;

        public static readonly ComponentManager5 ComponenteMgr = Create();

        /// <summary>
        /// This is the parent of the current working directory. With C:\tools\bin as the working
        /// folder, Path.GetFullPath gives C:\tools\ and the trim leaves C:\tools.
        /// </summary>
        public static string RootFolder => Path.GetFullPath(@"..\").TrimEnd('\\');

        public static void SetProfileName(string profileName) => ElreviaHelper.profileName = profileName;

        public static void SetProfile(ProfileInfo profileInfo) => SetProfile(profileInfo.Name, profileInfo.PluginsConstraints);

        public static void SetProfile(string profileName, System.Collections.Generic.IEnumerable<PluginConstraint> pluginsConstraints)
        {
            ProfileList profileList = ComponenteMgr.ProfileList;

            Profile profile = GetProfile(profileName);
            if (profile == null)
            {
                Console.WriteLine("Creating profile: {0}", profileName);
                profile = profileList.CreateProfile(profileName);
            }

            Console.WriteLine("Setting profile: {0}", profileName);
            foreach (var pluginConstraint in pluginsConstraints)
            {
                VersionConstraint oldConstraint = profile.GetVersionConstraint(pluginConstraint.PluginId);
                // An exact Version, when one is given, takes precedence over the supplied
                // constraint.
                VersionConstraint newConstraint = pluginConstraint.Version != null ? new ExactVersionConstraint(pluginConstraint.Version) : pluginConstraint.VersionConstraint;
                // Only missing or changed constraints are written, but the profile is saved in
                // every case.
                if (oldConstraint == null || !newConstraint.Equals(oldConstraint))
                {
                    Console.WriteLine("Constraint: plug-in {0} to version {1}", pluginConstraint.PluginId, pluginConstraint.VersionConstraint);
                    profile.SetVersionConstraint(pluginConstraint.PluginId, newConstraint);
                }
            }
            
            profileList.SaveProfile(profileName, profile);
        }

        public static void Start(string profileName)
        {
            profileName = ElreviaHelper.profileName ?? profileName;
            // The flag is set only after a start that did not throw. Later calls do nothing, so a
            // different profile name passed then is ignored.
            if (!isEngineStarted)
            {
                ComponenteMgr.InitializePlugInCache(null);
                ComponenteMgr.ActiveProfileName = profileName;
                ComponenteMgr.CreateSystemInstances(null);

                var engine = AP.Engine;
                engine.SetMessageService(MessageService);
                engine.Initialize();
            }

            isEngineStarted = true;
        }

        public static void StartFrame(string profileName)
        {
            Start(profileName);

            SystemInstances.Engine.Frame = ComponenteMgr.CreateInstance<IFrame>(Guids.Objects.EngineFrame);
        }

        public static VersionConstraint CreateVersionConstraint(string versionConstraint)
        {
            Version[] constraints = versionConstraint.Split('-').Select(v => new Version(v)).ToArray();
            
            return constraints.Length >= 2 ?
                new NewestBetweenVersionConstraint(constraints[0], constraints[1]) :
                (VersionConstraint)new ExactVersionConstraint(constraints[0]);
        }

        private static Profile GetProfile(string profileName)
        {
            ProfileList profileList = ComponenteMgr.ProfileList;
            // Returns null for an unknown name so SetProfile knows to create the profile.
            if (Array.IndexOf(profileList.GetProfiles(), profileName) < 0)
                return null;
            
            return profileList.GetProfile(profileName);
        }

        public static ConsoleMessageService MessageService { get; } = new ConsoleMessageService();

        private static ComponentManager5 Create() => new ComponentManager5();

        [Conditional("DEBUG")]
        private static void SetRootFolderOnDebugMode()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (object sender, ResolveEventArgs args) =>
            {
                Assembly result = null;
                // Takes the simple name from a display name such as "Foo, Version=...,
                // Culture=..." and looks for Foo.dll in the CommonPS folder under RootFolder.
                var assemblyName = args.Name.Split(',')[0] + ".dll";
                var currentAssemblyPath = Path.Combine(RootFolder, "CommonPS", assemblyName);

                if (File.Exists(currentAssemblyPath))
                {
                    result = Assembly.LoadFile(currentAssemblyPath);
                }
                // Null tells the runtime that this handler could not supply the assembly.
                return result;
            };
            
            ComponentManager.SetRootFolder(RootFolder);
        }
    }
}
