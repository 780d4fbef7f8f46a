/*
 * Describes one archive category by Guid, name and description, together with whether it is
 * selected by default; all members are read-only.
 */
using System;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptProjectArchiveCategory
    {
        Guid guid { get; }
        String name { get; }
        String description { get; }
        Boolean selected_by_default { get; }
    }
}
