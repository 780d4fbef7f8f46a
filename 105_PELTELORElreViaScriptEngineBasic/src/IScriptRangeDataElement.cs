/*
 * Extends a value data element with read-only minimum and maximum values, each returned as a
 * string under its own range dispatch id, while the interface uses the data element base id.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Settings.RecipeManagement;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [DispId((int)DataElementDispatchIds.BaseId)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptRangeDataElement : IScriptValueDataElement
    {
        [DispId((int)RecipeRangeElementDispatchIds.MinValue)]
        string min_value
        {
            get;
        }

        [DispId((int)RecipeRangeElementDispatchIds.MaxValue)]
        string max_value
        {
            get;
        }
    }
}
