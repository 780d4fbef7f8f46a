/*
 * Describes a device set by its tags, looks and service. From a reference stub it resolves the
 * set's target, bus and CPU devices and its module devices.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    public interface INextoSet
    {
        IList<INextoTag> Tags { get; }

        INextoSetLooks Looks { get; }

        INextoSetService Service { get; }

        IMetaObjectStub GetTargetDeviceFrom(IMetaObjectStub referenceStub);

        IMetaObjectStub GetBusDeviceFrom(IMetaObjectStub referenceStub);

        IMetaObjectStub GetCpuDeviceFrom(IMetaObjectStub referenceStub);
      
        IEnumerable<IMetaObjectStub> GetModulesFrom(IMetaObjectStub referenceStub);
    }
}
