/*
 * Counts and lists modules by a module id string, as object references or stubs, next to the
 * finder it exposes.
 */
using System.Collections.Generic;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    public interface INextoModules
    {
        INextoFinder NextoFinder { get; }

        int CountModules(string nextoModuleId);

        IList<ObjectRef> GetModulesRefs(string nextoModuleId);
        
        IEnumerable<IMetaObjectStub> GetModulesStubs(string nextoModuleId);
    }
}
