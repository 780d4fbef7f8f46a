/*
 * Once all system instances exist, hooks into the host in two ways. It registers binding types
 * with the data-location update service, and it disables the cluster command whenever the active
 * application runs on a NextoHX target.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;

using CodeObject;

using Hadron.Bindings;

using Protocols.DataLocation;

namespace Hadron
{
    [TypeGuid("{4F9C2E3E-D81C-46CA-A9DB-6833B3F486AE}")]
    [SystemInterface("Hadron.BehavioralHooks")]
    public class BehavioralHooks
    {
        public BehavioralHooks()
        {
            // Both the data-location service and AP.CommandManager are looked up inside the
            // handler, so the work waits for this event.
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Each listed binding type is handed to the data-location update service, which is fetched
        /// from the instance factory at call time.
        /// </summary>
        private void AddTypesToDataLocationUpdate()
        {
            var dataLocationUpdate = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();

            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsRoutingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsGroupingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsGroupingAlarmBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Iec61850ServerMappingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Iec61850ServerBindingExportable));
            dataLocationUpdate.AddDeviceBindingType(typeof(Hadron.Bindings.ModulesBase.ModuleDataBinding));
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
            AP.CommandManager.QueryCommandEnabled += OnQueryComandEnabled;
        }

        /// <summary>
        /// Runs on every command-state query. Only the cluster command is examined; every other
        /// command passes through unchanged.
        /// </summary>
        private void OnQueryComandEnabled(object sender, QueryCommandEnabledEventArgs e)
        {
            if (e.CommandGuid == CodeBase.Guids.CommandGuids.ClusterCommandGuid)
            {
                // Resolves the device of the active application and marks the command as disabled
                // when that device is a NextoHX target.
                if (AP.NextoHX.Looks.Target.IsDevice(Finder.GetPlcDeviceIdentificationFrom(Finder.GetActiveApplication())))
                {
                    e.SetWillBeDisabled();
                }
            }
        }
    }
}
