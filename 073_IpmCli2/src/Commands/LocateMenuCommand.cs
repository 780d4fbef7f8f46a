/*
 * Adds a localized name to an existing popup menu in the configuration from LoadMenuCommand. The
 * popup is found by a path of English names separated by '::'. For example, -path:File::Recent
 * -culture:de -text:Zuletzt adds a German name to the popup reached through File, then Recent.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using IpmCli2.Elrevia;
using System.Globalization;

namespace IpmCli2.Commands
{
    [CommandNames("locatemenu")]
    public class LocateMenuCommand : ICommand
    {
        class LocateMenuInfo
        {
            public string ProfileName { get; set; }
            public string Path { get; set; }
            public string Culture { get; set; }
            public string Text { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var config = LoadMenuCommand.GetMenuConfiguration();
            // RemoveEmptyEntries drops blanks left by leading, trailing or doubled separators, so
            // ::File::::Recent still gives two segments.
            string[] path = parameters.Path.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
            var popup = config.FindPopupMenuItem(CultureInfo.GetCultureInfo("en"), path);
            popup.LocalizedNames.Add(new CultureInfo(parameters.Culture), parameters.Text);

            return 0;
        }

        static LocateMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var parameters = new LocateMenuInfo();

            parameters.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            // The alias p is consumed by the profile lookup above when present, so in practice the
            // path must be given as -path.
            parameters.Path = commandOptions.RetrieveOption("path", "p");
            parameters.Culture = commandOptions.RetrieveOption("culture", "c");
            parameters.Text = commandOptions.RetrieveOption("text", "t");

            return parameters;
        }
    }
}
