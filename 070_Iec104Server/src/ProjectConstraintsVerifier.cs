/*
 * Hooks IEC 104 server rules into the platform's project verification. Once all system instances
 * exist, it registers the server binding types with the listen-device and exportable-binding
 * stores. Before each compile it runs the base checks and then looks for clients of one server
 * that share an IP address. The check loads the primary project's IP-mode server bindings and
 * their client settings sub-objects, drops clients whose address does not parse, groups the rest
 * by server and compares them in pairs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using CodeBase;
using CodeBase.Helper;
using CodeBase.Messages;
using DeviceBinding;
using ImportExport;
using Iec104.Server.Bindings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace Iec104.Server
{
    ///<summary>
    /// Verifies project during code generation
    ///</summary>
    [TypeGuid("{E80FBACB-45D5-4C34-93E7-ED532C78732C}"), SystemInterface("Iec104.Server.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectConstraintsVerifier() { }

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            AttachListenDeviceBinding();
            AttachExportableDeviceBinding();
        }

        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            base.OnBeforeCompile(sender, e);
            VerifierIec104ClientConnectedIpAddress();
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET.")]
        private static void VerifierIec104ClientConnectedIpAddress()
        {
            // gets all server bindings using IP connections and checks their connected clients for duplicate ip addresses
            int projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;
            // Each adapter is limited to one binding type, so each LoadDevices result can be cast
            // to that type.
            IDeviceAdapter adapterServer = AP.Deps.DeviceAdapterFactory.Create();
            IDeviceAdapter adapterClient = AP.Deps.DeviceAdapterFactory.Create();
            adapterServer.AddDeviceBindType(typeof(Iec104ServerBinding));
            adapterClient.AddDeviceBindType(typeof(ClientConnectedSettingsBinding));
            // Clients are loaded by each server's sub-object GUIDs and grouped per server, so the
            // same address on clients of two different servers is not reported.
            var groupedIps =
                from server in adapterServer.LoadDevices(projectHandle, false, true).Cast<Iec104ServerBinding>().Where(binding => binding.ConnectionMode == Iec104ConnectionMode.IP)
                from client in adapterClient.LoadDevices(projectHandle, server.MetaObject.SubObjectGuids, false).Cast<ClientConnectedSettingsBinding>()
                let ipAddress = GetIpAddress(client.IPAddress)
                where ipAddress != null
                select new { Server = server, DeviceName = client.MetaObject.Name, DeviceGuid = client.MetaObject.ObjectGuid, IpAddress = ipAddress } into entry
                group entry by entry.Server into ips
                select ips.ToList();

            foreach (var ips in groupedIps)
            {
                for (var current = 0; current < ips.Count; current++)
                {
                    for (var other = current + 1; other < ips.Count; other++)
                    {
                        var currentValue = ips[current];
                        var otherValue = ips[other];
                        // Entries with the same device name are skipped. IPAddress.Equals compares
                        // the address values, not the object references.
                        if (!String.Equals(currentValue.DeviceName, otherValue.DeviceName) && Equals(currentValue.IpAddress, otherValue.IpAddress))
                        {
                            // The resource string receives the duplicated address first and the
                            // name of the earlier device second.
                            var message = string.Format(CultureInfo.InvariantCulture, Strings.IpVerifier_FullMessage, otherValue.IpAddress, currentValue.DeviceName);
                            CompilationMessageStore.AddMessage(new Message(projectHandle, otherValue.DeviceGuid, message, Severity.Error));
                            break;
                        }
                    }
                }
            }
        }

        private static IPAddress GetIpAddress(string ipAddressParamValue)
        {
            IPAddress clientIpAdress = null;
            // TypeHelper.ToIPAddress first converts the stored parameter text into a form that
            // IPAddress.TryParse can read.
            string modifiableIpAddress = TypeHelper.ToIPAddress(ipAddressParamValue);
            if (IPAddress.TryParse(modifiableIpAddress, out clientIpAdress)) return clientIpAdress;
            // Returning null for unparsable or empty text lets the query's where clause skip that
            // client instead of failing.
            return null;
        }

        private void AttachListenDeviceBinding()
        {
            Protocols.IStoreListenDeviceBinding device = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<Protocols.IStoreListenDeviceBinding>();
            device.Add(typeof(Iec104.Server.Bindings.Iec104ServerBinding));
            device.Add(typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding));
        }

        private void AttachExportableDeviceBinding()
        {
            // The exportable store also gets the mapping binding, which the listen store is not
            // given.
            IStoreExportableDeviceBinding exportableBindingTypes = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
            exportableBindingTypes.Add(typeof(Iec104.Server.Bindings.Iec104ServerBinding));
            exportableBindingTypes.Add(typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding));
            exportableBindingTypes.Add(typeof(Iec104.Server.Bindings.ClientConnectedMappingBinding));
        }
    }
}
