/*
 * Carries the project handle and object guid of the CFC object an event concerns; both are fixed
 * at construction.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCRoutingEventArgs : EventArgs
    {
        public CFCRoutingEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }
}
