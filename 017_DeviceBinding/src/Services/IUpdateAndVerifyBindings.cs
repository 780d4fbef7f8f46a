/*
 * A single operation that updates and verifies bindings for a device adapter and object stub,
 * reporting through the given messager.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Messages;

namespace DeviceBinding.Services
{
    public interface IUpdateAndVerifyBindings
    {
        void Execute(IDeviceAdapter deviceAdapter, IMetaObjectStub stub, IMessager messager);
    }
}
