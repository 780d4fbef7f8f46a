/*
 * Holds the repository sources in order; they can be enumerated, indexed by position or name,
 * added, removed, moved and counted. add takes a name and a URL and returns a source object, and
 * remove and move accept such objects.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [DispId((int)RepositorySourceListDispatchId.BaseId)]
    public interface IScriptRepositorySourceList : IEnumerable<IScriptRepositorySource>
    {
        [IndexProperty]
        new IScriptRepositorySource this[int index]
        {
            [DispId((int)RepositorySourceListDispatchId.GetAt)]
            get;
        }

        /// <summary>
        /// The name indexer is marked IndexProperty(false), unlike the position indexer.
        /// </summary>
        [IndexProperty(false)]
        IScriptRepositorySource this[string name]
        {
            [DispId((int)RepositorySourceListDispatchId.GetAt2)]
            get;
        }

        [DispId((int)RepositorySourceListDispatchId.Add)]
        IScriptRepositorySource add(string name, string location_url);

        [DispId((int)RepositorySourceListDispatchId.Remove)]
        void remove(IScriptRepositorySource source);

        /// <summary>
        /// index gives the new position of an existing source within the list.
        /// </summary>
        [DispId((int)RepositorySourceListDispatchId.Move)]
        void move(IScriptRepositorySource source, int index);

        /// <summary>
        /// __len__ returns the count and is marked IndexProperty, like the position indexer.
        /// </summary>
        [IndexProperty]
        int __len__();
    }
}
