/*
 * Runs a check before compile so that, within each DNP3 server in IP connection mode, no two
 * client settings share a master IP address. Once all system instances are available, it also
 * registers the server's binding types with the listen and exportable binding stores. The compile
 * check loads the servers and then the client settings under each server. It parses their
 * addresses, groups them by server and compares every pair inside a group. A duplicate produces an
 * error message against the later device of the pair.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase;
using CodeBase.Helper;
using CodeBase.Messages;
using Dnp3.Server.Bindings;
using DeviceBinding;
using ImportExport;
using Protocols;

namespace Dnp3.Server
{
    [TypeGuid("{8714850a-f43e-4693-814f-f0fe0bea57f2}")]
    [SystemInterface("Dnp3.Server.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        #region Construtor

        public ProjectConstraintsVerifier()
        {
        }

        #endregion

        #region Public Methods

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();

            // Both stores are filled after the base class has done its own setup;
            // ClientConnectedMappingBinding goes only to the exportable store.
            AttachListenDeviceBinding();
            AttachExportableDeviceBinding();
        }

        #endregion

        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            base.OnBeforeCompile(sender, e);
            VerifierDnp3ClientConnectedIpAddress();
        }

        #region Methods

        #pragma warning disable CA1307 // Specify StringComparison for clarity
        private static void VerifierDnp3ClientConnectedIpAddress()
        {
            // Project
            var projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;

            // DeviceAdapter
            var adapterServer = AP.Deps.DeviceAdapterFactory.Create();
            // Two adapters are used and each is registered with one binding type, so each Cast
            // below sees only the type its adapter loads; an element of any other type would make
            // Cast throw.
            var adapterClient = AP.Deps.DeviceAdapterFactory.Create();
            adapterServer.AddDeviceBindType(typeof(Dnp3ServerBinding));
            adapterClient.AddDeviceBindType(typeof(ClientConnectedSettingsBinding));

            var dnp3Servers = adapterServer.LoadDevices(projectHandle, false, true)
                                    .Cast<Dnp3ServerBinding>()
                                    .Where(server => server.ConnectionMode ==
                                                    Dnp3ConnectionMode.IP);

            // The query is deferred, so the client loads for each server run only when the foreach
            // enumerates it. Clients whose address does not parse are dropped before grouping.
            // Grouping uses the server binding's own equality, so the same address under two
            // different servers is never compared.
            var ipAddressGroup = dnp3Servers
                                .SelectMany(server =>  adapterClient
                                            .LoadDevices(projectHandle, server.MetaObject.SubObjectGuids, false)
                                            .Cast<ClientConnectedSettingsBinding>(),
                                            (server, client) => new {server, client})
                                .Select(a => new
                                {
                                    a.server,
                                    a.client,
                                    ipAddress = GetIpAddress(a.client.IPAddressMaster)
                                })
                                .Where(e => e.ipAddress != null)
                                .Select(ipAddress => new
                                {
                                    ipAddress.server,
                                    deviceName = ipAddress.client.MetaObject.Name,
                                    deviceGuid = ipAddress.client.MetaObject.ObjectGuid,
                                    ipAddress.ipAddress
                                })
                                .GroupBy(i => i.server)
                                .Select(ips => ips.ToList());

            foreach (var ips in ipAddressGroup)
            {
                // Worked example: clients A, B and C all at 10.0.0.1. At i=0, j=1 matches, so B
                // gets an error and the inner loop breaks. At i=1, j=2 matches, so C gets an
                // error. A gets none, and each duplicate after the first is reported once.
                for (var i = 0; i < ips.Count; i++)
                {
                    for (var j = i + 1; j < ips.Count; j++)
                    {
                        var ipFist = ips[i];
                        var ipSecond = ips[j];

                        var positionMaster = ipFist.deviceName;
                        var positionSlave = ipSecond.deviceName;

                        // Pairs with the same device name are skipped even when their addresses
                        // match; this string.Equals overload is ordinal and case-sensitive.
                        // IPAddress.Equals compares address values, not references.
                        if (string.Equals(positionMaster, positionSlave)
                            || !ipFist.ipAddress.Equals(ipSecond.ipAddress))
                            continue;

                        // IpAddress
                        var ipAddressmessage = string.Format(CultureInfo.InvariantCulture, Strings.IpVerifier_FullMessage,
                                                                ipSecond.ipAddress, positionMaster);
                        CompilationMessageStore.AddMessage(new Message(
                                                projectHandle,
                                                ipSecond.deviceGuid,
                                                ipAddressmessage,
                                                Severity.Error,
                                                false,
                                                2L,
                                                0,
                                                0));
                        // Stops at the first match for device i; later duplicates are reported
                        // when they in turn become i.
                        break;
                    }
                }
            }
        }
        #pragma warning restore CA1307 // Specify StringComparison for clarity

        private static IPAddress GetIpAddress(string ipAddressParamValue)
        {
            var ipAddress = TypeHelper.ToIPAddress(ipAddressParamValue);

            IPAddress ipAddressObj;

            // Whatever TypeHelper.ToIPAddress returns is parsed with IPAddress.TryParse; a value
            // it rejects yields null, which the compile check filters out.
            return IPAddress.TryParse(ipAddress, out ipAddressObj)
                ? ipAddressObj
                : null;
        }

        private void AttachListenDeviceBinding()
        {
            var storeListenDeviceBinding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();
            storeListenDeviceBinding.Add(typeof(Dnp3ServerBinding));
            storeListenDeviceBinding.Add(typeof(ClientConnectedSettingsBinding));
        }

        private void AttachExportableDeviceBinding()
        {
            var exportableDeviceBinding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
            exportableDeviceBinding.Add(typeof(Dnp3ServerBinding));
            exportableDeviceBinding.Add(typeof(ClientConnectedSettingsBinding));
            exportableDeviceBinding.Add(typeof(ClientConnectedMappingBinding));
        }

        #endregion
    }
}
