/*
 * Lists the objects of a project handle with invalid connections, and repairs one object or the
 * whole project while reporting the repaired count.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCCheckAndRepairConnections
    {
        IEnumerable<Guid> GetObjectsWithInvalidConnections(int nProjectHandle);
        bool TryRepairInvalidConnections(int nProjectHandle, Guid objectGuid, out int numberOfRepairedConnections);

        bool TryRepairInvalidConnections(int nProjectHandle, out int numberOfRepairedConnections);
    }
}
