/*
 * Extends a parameter reference with the project handle and object Guid of the object it belongs
 * to.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceBinding
{
    public class ParameterReference2 : ParameterReference
    {
        /// <summary>
        /// Takes both values from the meta object; a null meta object throws before the base
        /// constructor runs.
        /// </summary>
        public ParameterReference2(IMetaObject metaObject, int connectorId, long parameterId, string subElementPath = null)
            : this(metaObject.ProjectHandle, metaObject.ObjectGuid, connectorId, parameterId, subElementPath)
        {
        }

        public ParameterReference2(int projectHandle, Guid objectGuid, int connectorId, long parameterId,
            string subElementPath = null)
            : base(connectorId, parameterId, subElementPath)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }
}
