/*
 * Describes one repository source with a settable name and location URL and a read-only
 * is_internal flag, each carrying a dispatch id from the repository source enum.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [DispId((int)RepositorySourceDispatchId.BaseId)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptRepositorySource
    {
        [DispId((int)RepositorySourceDispatchId.SourceName)]
        string name
        {
            get;
            set;
        }

        [DispId((int)RepositorySourceDispatchId.SourceLocation)]
        string location_url
        {
            get;
            set;
        }

        /// <summary>
        /// is_internal has only a getter, so scripts cannot change it.
        /// </summary>
        [DispId((int)RepositorySourceDispatchId.IsInternal)]
        bool is_internal
        {
            get;
        }
    }
}
