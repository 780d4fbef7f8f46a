/*
 * Installs one plugin file through the component manager and, if installation returns a plugin,
 * makes the named profile require exactly that plugin's id and version. The plugin cache is
 * initialised and two install checks are relaxed before the options are parsed and the install
 * runs.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using IpmCli2.Elrevia;

namespace IpmCli2.Commands
{
    [CommandNames("installplugin")]
    public class InstallPluginCommand : ICommand
    {
        /// <summary>
        /// Filled by ProcessCommandOptions from the profile and file options.
        /// </summary>
        private class Options
        {
            public string ProfileName { get; set; }
            public string PluginPath { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            //Preinitialize cache
            IpmCli2.Elrevia.ElreviaHelper.ComponenteMgr.InitializePlugInCache(null);
            IpmCli2.Elrevia.ElreviaHelper.ComponenteMgr.PermitUnresolvedAssembliesIfPresentInGAC = true;//To allow to install the TargetSettingsCreator.dll
            IpmCli2.Elrevia.ElreviaHelper.ComponenteMgr.DisableReferenceChecksDuringInstall = true;//To allow to install the CmpTargetCsp.dll
            var options = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            var installedPlugIn = ElreviaHelper.ComponenteMgr.InstallPlugIn(options.PluginPath);

            // A null result reports failure with exit code 10 and leaves the profile untouched.
            if (installedPlugIn != null)
            {
                var name = installedPlugIn.Name;

                //Set new profile.
                PluginConstraint constraint = new PluginConstraint
                {
                    PluginId = name.Guid,
                    Version = name.Version
                };

                ProfileInfo profileInfo = new ProfileInfo
                {
                    Name = options.ProfileName,
                    PluginsConstraints = new[] { constraint }
                };
                ElreviaHelper.SetProfile(profileInfo);

                Console.WriteLine("Installation success.");
                return ExitCode.Success;
            }
            else
            {
                Console.WriteLine("Installation failed.");
                return 10;
            }
        }

        private static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var currentOptions = new Options();

            currentOptions.ProfileName = commandOptions.RetrieveOption("profile", "p");
            currentOptions.PluginPath = commandOptions.RetrieveOption("file", "f");

            return currentOptions;
        }
    }
}
