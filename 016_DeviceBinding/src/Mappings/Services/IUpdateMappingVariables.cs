/*
 * Updates mapping variables, either for given bindings through an adapter or for the bindings
 * reached from a reference stub through an adapter factory.
 */
namespace DeviceBinding.Mappings.Services
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IUpdateMappingVariables
    {
        void Execute(IDeviceAdapter deviceAdapter, IEnumerable<IDeviceBinding> deviceBindings);

        void Execute(IDeviceAdapterFactory deviceAdapterFactory, IMetaObjectStub referenceStub);
    }
}
