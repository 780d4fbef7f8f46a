/*
 * Hook run after a device is verified: when the adapter accepts the verified object as a matching
 * device, it regenerates the alarm and engineering programs. The adapter is built lazily from the
 * factory on the first check, configured with the two binding types.
 */
namespace Hadron.UpdatePrograms;

using CommunityToolkit.Diagnostics;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Hadron.Bindings;
using System;
using Services;

[TypeGuid("{42881675-D5A5-4D90-B8DF-1A1204E61FAD}")]
internal class UpdateProgramsWhenVerifyCpu : IOnAfterVerifyDevice
{
    private readonly IUpdatePous updatePous;
    private readonly Lazy<IDeviceAdapter> lazyDeviceAdapter;

    public UpdateProgramsWhenVerifyCpu()
        : this(new UpdatePous(), AP.Deps.DeviceAdapterFactory)
    {
    }

    public UpdateProgramsWhenVerifyCpu(IUpdatePous updatePous, IDeviceAdapterFactory deviceAdapterFactory)
    {
        Guard.IsNotNull(updatePous, nameof(updatePous));
        Guard.IsNotNull(deviceAdapterFactory, nameof(deviceAdapterFactory));

        this.updatePous = updatePous;
        // With its default mode, Lazy<T> runs this factory at most once, even when several threads
        // ask for the value at the same time.
        this.lazyDeviceAdapter = new Lazy<IDeviceAdapter>(() =>
            deviceAdapterFactory.Create([typeof(CpuAlarmsBinding), typeof(CpuEngineeringBinding)]));
    }

    public void Verify(IDeviceVerifierMasterContext context)
    {
        // Any other device returns here, leaving its programs untouched.
        if (!this.IsValidDevice(context.MetaObjectStub))
        {
            return;
        }

        this.updatePous.Execute(context);
    }

    public bool IsValidDevice(IMetaObjectStub stub)
    {
        return this.lazyDeviceAdapter.Value.IsValidDevice(stub);
    }
}
