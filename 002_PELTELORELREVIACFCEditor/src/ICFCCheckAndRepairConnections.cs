using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCCheckAndRepairConnections
    {
    }
}
