/*
 * Replaces the PLC device found by the finder with the device given by the newly parsed
 * description, while keeping the old device's attributes and its diagnosis setting. Both are read
 * from the stub before the replacement and written back to the same stub afterwards, so the values
 * from before the replacement win over whatever the replacement sets.
 */
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Devices.Services;
using CdsObjectsHelper.Objects;
using CodeObject;
using CommunityToolkit.Diagnostics;
using System.Collections.Generic;

namespace ProjectUpdate.Handlers;

internal class UpdateTargetDevice : ITargetUpdateHandler
{
    private readonly ITargetUpdateInformationProvider updateTargetInfo;
    private readonly IReplaceDevice replaceDevice;
    private readonly IFinder finder;
    private readonly IDeviceHelper deviceHelper;

    public UpdateTargetDevice(
        ITargetUpdateInformationProvider updateTargetInfo,
        IReplaceDevice replaceDevice,
        IFinder finder,
        IDeviceHelper deviceHelper)
    {
        Guard.IsNotNull(updateTargetInfo);
        Guard.IsNotNull(replaceDevice);
        Guard.IsNotNull(finder);
        Guard.IsNotNull(deviceHelper);

        this.updateTargetInfo = updateTargetInfo;
        this.replaceDevice = replaceDevice;
        this.finder = finder;
        this.deviceHelper = deviceHelper;
    }

    public void Execute()
    {
        var deviceStub = finder.PlcDeviceStub;

        // These are captured before replaceDevice.Execute changes the device, so the saved values
        // belong to the device being replaced.
        IDictionary<string, string> deviceAttributes = deviceHelper.GetDeviceAttributes(deviceStub);
        var enableDiagnosis = deviceHelper.GetEnableDiagnosisForDevices(deviceStub);

        var id = updateTargetInfo.NewPlcDescription.DeviceIdentification;
        replaceDevice.Execute(ObjectRef.ToObjectRef(deviceStub), id);

        deviceHelper.SetDeviceAttributes(deviceStub, deviceAttributes);
        deviceHelper.SetEnableDiagnosisForDevices(deviceStub, enableDiagnosis);
    }
}
