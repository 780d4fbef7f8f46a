/*
 * Navigates from a target device stub to its bus device, its CPU device and its module devices.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    public interface INextoSetAccesses
    {
        IMetaObjectStub GetBusDevice(IMetaObjectStub targetStub);

        IMetaObjectStub GetCpuDevice(IMetaObjectStub targetStub);

        IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub targetStub);
    }
}
