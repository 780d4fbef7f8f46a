/*
 * Registers one set definition with the builder, typed by NextoHXTag, under NextoHxMaster's device
 * identification id and the Hadron family category.
 */
namespace Hadron.VickieDevices;

using PELTELOR.ElreVia.Core.Components;
using NextoVickie;
using Evsatro.Devices;
using Evsatro.Devices.ShapeControllers;
using Evsatro.Devices.VickieDevices;
using LantaLor.ShapeControllers;
using Evsatro.Devices.ShapeControllers.ShapeControllersBase;

[TypeGuid("{3658d9e1-4c6c-4992-8718-c031ee3b0898}")]
internal class VickieSetDefinitionInitializer : IVickieSetDefinitionInitializer
{
    public void Initialize(IVickieSetDefinitionBuilder builder)
    {
        var deviceId = NextoHxMaster.DeviceIdentificationId;
        builder.AddNextoSetDefinition<NextoHXTag>(deviceId, DeviceCategories.HadronFamilyId);
    }
}
