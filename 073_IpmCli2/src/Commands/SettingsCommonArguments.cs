/*
 * Reads placement options shared by settings commands: a begin-group flag, and a position of
 * before, after, first or last, where before and after carry a reference value.
 */
using IpmCli2;
using System.Linq;
using System;

namespace IpmCli2.Commands
{
    static class SettingsCommonArguments
    {
        internal static bool ParseBeginGroup(CommandOptions commandOptions)
        {
            // Only the option's presence counts; its value is ignored.
            return (commandOptions.TryRetrieveOption("begingroup", "bg") != null);
        }
        internal static (Where? where, Guid whereGuid) ParseWhere(CommandOptions commandOptions)
        {
            (Where? where, string group) = SettingsCommonArguments.ParseWhereText(commandOptions);
            if (where.HasValue)
            {
                // The before or after value is parsed as a Guid, so a malformed value throws
                // FormatException; first and last yield Guid.Empty.
                Guid guid = (group != null) ? Guid.Parse(group) : Guid.Empty;
                return (new Where?(where.Value), guid);
            }
            return (null, Guid.Empty);
        }
        internal static (Where? where, string whereText) ParseWhereText(CommandOptions commandOptions)
        {
            // Options are checked in the fixed order before, after, first, last; the first one
            // present wins and the later ones are not read.
            string valueBefore = commandOptions.TryRetrieveOption("before");
            if (valueBefore != null)
            {
                return (new Where?(Where.Before), valueBefore);
            }
            string valueAfter = commandOptions.TryRetrieveOption("after");
            if (valueAfter != null)
            {
                return (new Where?(Where.After), valueAfter);
            }
            string valueFirst = commandOptions.TryRetrieveOption("first");
            if (valueFirst != null)
            {
                return (new Where?(Where.First), null);
            }
            string valueLast = commandOptions.TryRetrieveOption("last");
            if (valueLast != null)
            {
                return (new Where?(Where.Last), null);
            }
            return (null, null);
        }
    }
}
