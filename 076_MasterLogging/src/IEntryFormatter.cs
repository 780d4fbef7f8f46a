/*
 * Defines how one entry's level, time, tag and properties become a text line.
 */
using System;
using System.Collections.Generic;

namespace MasterLogging
{
    public interface IEntryFormatter
    {
        string FormatEntry(int level, DateTime timeStamp, string tag, IEnumerable<LogProperty> properties);
    }
}
