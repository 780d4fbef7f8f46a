/*
 * Registers CpuInternalPointsBinding as a device binding type with the data location update
 * service once all system instances are reported available, so that the service instance can be
 * fetched.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using InternalPoints.Bindings;
using Protocols.DataLocation;

namespace InternalPoints
{
    [SystemInterface("InternalPoints.BehavioralHooks"),
    TypeGuid("{eedbd136-c167-4029-885e-a88b7ec41c19}")]
    public class BehavioralHooks : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            var datalocUpdate = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();
            datalocUpdate.AddDeviceBindingType(typeof(InternalPoints.Bindings.CpuInternalPointsBinding));
        }        
    }
}
