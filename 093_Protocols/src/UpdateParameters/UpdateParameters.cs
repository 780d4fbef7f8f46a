/*
 * Rebuilds the stored parameter lists of device objects found below a target object. Update
 * gathers stubs from GetObjectsToUpdate and loads them as device bindings through one adapter. It
 * then groups the bindings by runtime type and meta object, and for each group clears the list and
 * saves the whole group in update mode. GetObjectsToUpdate is an iterator, so its scan of the
 * project runs only as its result is enumerated.
 */
namespace Protocols.UpdateParameters
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeObject;
    using DeviceBinding;
    using NetExtensions;

    /// <summary>
    /// Class in charge of updating the parameters in the device description list nodes of the Protocols' devices.
    /// </summary>
    [TypeGuid("{8d20ae78-6e3d-4b8b-bab0-531126d2a057}")]
    public class UpdateParameters : IParametersUpdater
    {
        /// <inheritdoc />
        public void Update(IMetaObjectStub targetStub)
        {
            // A null target loads and saves nothing.
            if (targetStub == null)
            {
                return;
            }

            IDeviceAdapter deviceAdapter = DeviceAdapterFactory.CreateAdapter();
            IEnumerable<IMetaObjectStub> objectsToUpdate = GetObjectsToUpdate(targetStub);

            IEnumerable<IDeviceBinding> deviceBindings = deviceAdapter.LoadDevices(objectsToUpdate, false);

            // The key is a tuple, so two bindings of type A on object X form one group, and a type
            // B binding on X forms a second group.
            var groupedByTypeAndMetaObject =
                deviceBindings.GroupBy(b => (b.GetType(), b.MetaObject));

            foreach (var group in groupedByTypeAndMetaObject)
            {
                UpdateAdapter(deviceAdapter, group.ToList());
            }
        }

        private static void UpdateAdapter(IDeviceAdapter adapter, List<IDeviceBinding> group)
        {
            // GroupBy never yields an empty group, so this binding is never null here.
            var deviceBinding = group.FirstOrDefault();
            adapter.CleanParametersList(deviceBinding.GetType(), deviceBinding.MetaObject);
            adapter.SaveDevices(group, SaveMode.Update, isSavingCompleteList: true);
        }

        private static IEnumerable<IMetaObjectStub> GetObjectsToUpdate(IMetaObjectStub targetStub)
        {
            // Caches per device identification whether the repository holds a description, so each
            // distinct identification is looked up once.
            var devdescs = new Dictionary<IDeviceIdentification, bool>(new DeviceIdentificationEqualityComparer());
            var hashset = new HashSet<ObjectRef>();

            var descendantsScanner = new DescendantStubsScanner(targetStub);
            var targetStubProjectHandle = targetStub.ProjectHandle;
            var allObjects = Protocols.AP.Deps.ObjectMgr.GetAllObjects(targetStubProjectHandle);
            var allStubs = Stubber.ToStubs(targetStubProjectHandle, allObjects);
            IEnumerable<IMetaObjectStub> descendantStubsOfTop = descendantsScanner.GetDescendantsOfTop(allStubs);

            var explicitConnectors = new List<IMetaObjectStub>();
            foreach (IMetaObjectStub stub in descendantStubsOfTop)
            {
                // Connectors are collected before the description test, so a connector is kept for
                // the second pass even when it has no identification or description.
                if (stub.IsType<IExplicitConnector>())
                {
                    explicitConnectors.Add(stub);
                }

                IDeviceIdentification deviceIdentification = Devicer.GetDeviceIdentification(stub);

                if (deviceIdentification == null
                    || !devdescs.GetValueOrCreate(deviceIdentification, ContainsDeviceDescription))
                {
                    continue;
                }

                yield return stub;

                // This runs when the caller asks for the next element, and it records the yielded
                // device so that connectors under it can be matched.
                hashset.Add(ObjectRef.ToObjectRef(stub));
            }

            foreach (IMetaObjectStub connector in explicitConnectors)
            {
                // A connector is yielded only when its parent device was yielded in the first
                // pass.
                var connectorRef = new ObjectRef(targetStubProjectHandle, connector.ParentObjectGuid);

                if (hashset.Contains(connectorRef))
                {
                    yield return connector;
                }
            }
        }

        private static bool ContainsDeviceDescription(IDeviceIdentification deviceIdentification)
        {
            // A null result from the repository means the identification has no description, so
            // that device is skipped.
            IDeviceDescription devDesc = Protocols.AP.Deps.DeviceRepository.GetDevice(deviceIdentification);
            return devDesc != null;
        }
    }
}
