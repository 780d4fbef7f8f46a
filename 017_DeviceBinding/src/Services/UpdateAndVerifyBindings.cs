/*
 * Refreshes the mapping variables of every device binding under a meta object and then verifies
 * them. Execute loads all bindings and lets the mapping updater change them. It then runs the
 * master verifier over only the binding types flagged verifiable, and finally hands the unfiltered
 * context to each after-verify hook. Updating comes first so that verification sees the updated
 * mappings.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Messages;
using CommunityToolkit.Diagnostics;
using DeviceBinding.Mappings.Services;
using DeviceBinding.Verifiers;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceBinding.Services
{
    [TypeGuid("{837749DE-35DB-4030-ADAC-2F48EEB402EA}")]
    public class UpdateAndVerifyBindings : IUpdateAndVerifyBindings
    {
        private readonly IUpdateMappingVariables updateMappings;
        private readonly IOnAfterVerifyDevice[] afterVerifyDevices;

        public UpdateAndVerifyBindings()
            : this(AP.Deps.CreateUpdateMappings(), AP.Deps.TryCreateAfterVerifyDevices())
        {
        }

        public UpdateAndVerifyBindings(IUpdateMappingVariables updateMappings, IEnumerable<IOnAfterVerifyDevice> afterVerifyDevices)
        {
            Guard.IsNotNull(updateMappings, nameof(updateMappings));
            Guard.IsNotNull(afterVerifyDevices, nameof(afterVerifyDevices));

            this.updateMappings = updateMappings;
            // Copied to an array at construction, so the supplied sequence is enumerated once here
            // and not on every Execute.
            this.afterVerifyDevices = afterVerifyDevices.ToArray();
        }

        public void Execute(IDeviceAdapter deviceAdapter, IMetaObjectStub stub, IMessager messager)
        {
            Guard.IsNotNull(deviceAdapter, nameof(deviceAdapter));
            Guard.IsNotNull(stub, nameof(stub));

            var allMasterContext = CreateAllMasterContext(deviceAdapter, stub);
            var deviceBindings = allMasterContext.GetAllDeviceBindings();
            updateMappings.Execute(deviceAdapter, deviceBindings);

            var masterContext = CreateVerifiableMasterContext(deviceAdapter, stub, deviceBindings);
            deviceAdapter.MasterVerifier.Verify(masterContext, messager);

            foreach (var afterVerifyDevice in afterVerifyDevices)
            {
                afterVerifyDevice.Verify(allMasterContext);
            }
        }

        private static IDeviceVerifierMasterContext CreateAllMasterContext(IDeviceAdapter deviceAdapter, IMetaObjectStub stub)
        {
            // Both flags are passed as false; the resulting context covers every loaded binding,
            // not only the verifiable ones.
            var loadDevices = deviceAdapter.LoadDevices(stub, false, false);
            return deviceAdapter.MasterVerifier.CreateMasterContext(stub, loadDevices);
        }

        private static IDeviceVerifierMasterContext CreateVerifiableMasterContext(IDeviceAdapter deviceAdapter, IMetaObjectStub stub, IList<IDeviceBinding> deviceBindings)
        {
            // A per-call dictionary is passed to GetValueOrCreate, keyed by each binding's runtime
            // type with IsVerifiable as the factory. The Where is lazy, so these lookups happen
            // only when CreateMasterContext enumerates it.
            var verifiableTypes = new Dictionary<Type, bool>();
            var verifiableDevices = deviceBindings.Where(binding => verifiableTypes.GetValueOrCreate(binding.GetType(), IsVerifiable));

            return deviceAdapter.MasterVerifier.CreateMasterContext(stub, verifiableDevices);
        }

        private static bool IsVerifiable(Type deviceBindingType)
        {
            return DeviceBindingRepository.IsVerifiable(deviceBindingType);
        }
    }
}
