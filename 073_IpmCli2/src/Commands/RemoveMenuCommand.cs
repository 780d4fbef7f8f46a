/*
 * Removes either a command item or a separator from the menu configuration provided by
 * LoadMenuCommand. A command item is found by its id and removed from its parent popup. A
 * separator is found relative to a reference command and removed only if the slot on the requested
 * side holds a separator. The options need -command or -separator, and -command takes precedence
 * when both are given. A separator also needs -before or -after carrying the reference command id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using IpmCli2.Elrevia;

namespace IpmCli2.Commands
{
    [CommandNames("removemenu")]
    public class RemoveMenuCommand : ICommand
    {
        class RemoveMenuInfo
        {
            public string ProfileName { get; set; }
            public Guid CommandId { get; set; }
            public bool IsSeparator { get; set; }

            public Where WherePosition { get; set; }
            public Guid ReferenceCommandId { get; set; }
        }
        
        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var config = LoadMenuCommand.GetMenuConfiguration();
            if (parameters.IsSeparator)
            {
                var commandItem = config.FindCommandMenuItem(parameters.ReferenceCommandId);
                var parentItem = (IPopupMenuItem)commandItem.Parent;
                // Stays -1 if no direct item of the parent has the reference command's id.
                int refIndex = -1;
                for (int i = 0; i < parentItem.Items.Count; i++)
                {
                    if (parentItem.Items[i] is ICommandMenuItem com && com.CommandGuid == commandItem.CommandGuid)
                    {
                        refIndex = i;
                        break;
                    }
                }

                int index = 0;
                switch(parameters.WherePosition)
                {
                    case Where.Before:
                        // Before takes the slot just above the reference, clamped to 0. For
                        // example, refIndex 3 gives 2, while refIndex 0 or -1 gives 0.
                        index = Math.Max(refIndex - 1, 0);
                        break;
                    case Where.After:
                        // After takes the next slot, clamped to the last index. With 5 items and
                        // refIndex 4, the result stays 4, which is the reference item itself.
                        index = Math.Min(refIndex + 1, parentItem.Items.Count - 1);
                        break;
                }

                // Only a separator is removed; if the chosen slot holds anything else, the menu is
                // left unchanged.
                if (parentItem.Items[index] is ISeparatorMenuItem)
                {
                    parentItem.Items.RemoveAt(index);
                }
            }
            else
            {
                var commandItem = config.FindCommandMenuItem(parameters.CommandId);
                ((IPopupMenuItem)commandItem.Parent).Items.Remove(commandItem);
            }

            return 0;
        }

        static RemoveMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var parameters = new RemoveMenuInfo();
            string tmp = null;

            parameters.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            // Guid.Parse throws on a malformed id. For -separator only its presence matters; its
            // value is ignored.
            if ((tmp = commandOptions.TryRetrieveOption("command", "c")) != null)
            {
                parameters.CommandId = Guid.Parse(tmp);
            }
            else if (commandOptions.TryRetrieveOption("separator") != null)
            {
                parameters.IsSeparator = true;
            }
            else
            {
                // Reached when neither -command nor -separator was given.
                throw new Exception();
            }

            if (parameters.IsSeparator)
            {
                // Before is checked first, so if both are given, -after is ignored.
                if ((tmp = commandOptions.TryRetrieveOption("before")) != null)
                {
                    parameters.WherePosition = Where.Before;
                    parameters.ReferenceCommandId = Guid.Parse(tmp);
                }
                else if ((tmp = commandOptions.TryRetrieveOption("after")) != null)
                {
                    parameters.WherePosition = Where.After;
                    parameters.ReferenceCommandId = Guid.Parse(tmp);
                }
                else
                {
                    throw new Exception();
                }
            }

            return parameters;
        }
    }
}
