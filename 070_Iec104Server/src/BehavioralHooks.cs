using System;
using Protocols.DataLocation;

namespace Iec104.Server
{
    ///<summary>
    /// class that registers the server binding types for data location updates once all system instances are created
    ///</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{F3B05BFC-6E50-4E46-B60A-59F5043D515E}"), PELTELOR.ElreVia.Core.Components.SystemInterface("Iec104.Server.BehavioralHooks")]
    public class BehavioralHooks
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BehavioralHooks()
        {
            // Registration is deferred to this event because IDataLocationUpdate may not exist yet
            // while this instance is being constructed.
            PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        private static void AddTypesToDataLocationUpdate()
        {
            // add DataLocation type info
            IDataLocationUpdate dataLocationUpdate = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();
            // Only the server binding and the mapping binding are added here;
            // ClientConnectedSettingsBinding is registered with the listen and export stores
            // instead.
            dataLocationUpdate.AddDeviceBindingType(typeof(Server.Bindings.Iec104ServerBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Server.Bindings.ClientConnectedMappingBinding));
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
        }
    }
}
