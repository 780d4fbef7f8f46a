/*
 * Keeps pending prepared parameters per object guid: it creates them on demand, lists the objects
 * that have some, and saves them.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCPreparedParameterHandler
    {
    IPendingPreparedParameters GetOrAddParameter(Guid objectGuid);
    IEnumerable<Guid> ObjectsWithPendingPreparedParameters { get; }
    void SavePreparedParameters();
    bool TryGetPendingPreparedParameters(Guid objectGuid, out IPendingPreparedParameters pendingPreparedParameters);
    }
}
