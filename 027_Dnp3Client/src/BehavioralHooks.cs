/*
 * Registers three device binding types with the data-location update service once the component
 * manager reports that all system instances have been created. The constructor only subscribes,
 * and the registration runs in the event handler.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Dnp3.Client.Bindings;
using Protocols.DataLocation;

namespace Dnp3.Client
{
    [TypeGuidAttribute("{026847B2-661D-4B81-B11A-C507F2DE15A1}")]
    [SystemInterface("Dnp3.Client.BehavioralHooks")]
    public class BehavioralHooks
    {
        #region Constructors

        public BehavioralHooks()
        {
            // The lookup of IDataLocationUpdate is deferred to this event so that it runs after
            // every system instance exists.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        #endregion
        #region Methods

        static void AddTypesToDataLocationUpdate()
        {
            var dataLocationUpdate = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();

            dataLocationUpdate.AddDeviceBindingType(typeof(Dnp3ClientBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(OutstationCustomRequestBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(OutstationMappingBinding));
        }

        void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
        }
        #endregion
    }
}
