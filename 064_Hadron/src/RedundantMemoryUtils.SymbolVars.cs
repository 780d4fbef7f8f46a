using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Redundancy;

namespace Hadron
{
    public static partial class RedundantMemoryUtils
    {
        /// <summary>
        /// Symbolic variables (SS) [bytes]: the data size of the project's GVLs and programs,
        /// less those registered as non-redundant areas. Zero when the application is not compiled.
        /// </summary>
        private static long GetRedundantMemorySymbolVarsSize(IProject project, IRedundancyObject redundancyObject)
        {
            var compileContext = AP.Deps.LanguageModelMgr.GetCompileContext(project.ActiveApplication);
            if (compileContext == null)
                return 0L;

            var nonRedundantGuids = redundancyObject.NonRedundantAreas.Select(area => area.ObjectGuid).ToHashSet();

            return redundancyObject.GetLocalGVLs()
                .Concat(redundancyObject.GetGlobalGVLs())
                .Concat(redundancyObject.GetLocalPrograms())
                .Concat(redundancyObject.GetGlobalPrograms())
                .Distinct()
                .Where(objectGuid => !nonRedundantGuids.Contains(objectGuid))
                .Select(objectGuid => compileContext.GetSignature(objectGuid))
                .Where(signature => signature != null)
                .Sum(signature => (long)signature.Size);
        }
    }
}
