/*
 * Plugs into the base verifier's lifecycle at two points. Once all system instances are available,
 * it registers five binding types as exportable. Before each compile, it scans the primary
 * project's objects and counts DNP3 client and outstation modules, each with module id "0". If the
 * total exceeds 100, it stores an error-severity compilation message.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using CodeBase;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using IProject = PELTELOR.ElreVia.Core.IProject;

namespace Dnp3.Client
{
    [TypeGuid("{0eba7366-568e-47c1-bf84-d191f210d70d}")]
    [SystemInterface("Dnp3.Client.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        #region Constructors

        public ProjectConstraintsVerifier()
        {
        }

        #endregion

        #region Static and Constant Fields

        /// <summary>
        /// Upper bound on clients plus outstations together, and the message reports it as the
        /// limit.
        /// </summary>
        const int MaximumDnp3Devices = 100;

        #endregion

        #region Public Methods and Operators
        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();

            // Runs after the base handling, once system instances can be resolved through
            // ComponentManager.
            AttachExportableDeviceBinding();
        }
        #endregion

        #region Methods

        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            base.OnBeforeCompile(sender, e);

            // The base checks run first, then this count is added as an extra constraint.
            VerifyMaxDnp3Devices();
        }

        static void VerifyMaxDnp3Devices()
        {
            int projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;

            // For every object in the primary project, this fetches its meta-object stub and keeps
            // only device objects. It flattens them into their properties, keeps IDeviceProperty
            // ones with a module identification, and marks each as a client ("1026 8002") or
            // outstation ("1026 8001"), both with module id "0". Each matching property gives one
            // entry, so a device object with two matching properties counts twice.
            var dnpDevices = AP.Deps.ObjectMgr.GetAllObjects(projectHandle)
                .Select(id => new
                {
                    id,
                    mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, id)
                })
                .Where(e => typeof(IDeviceObject).IsAssignableFrom(e.mos.ObjectType))
                .SelectMany(e => e.mos.Properties, (e, property) => new
                {
                    e,
                    property
                })
                .Select(e => new
                {
                    e,
                    deviceProperty = e.property as IDeviceProperty
                })
                .Where(e => e.deviceProperty != null)
                .Select(e => e.deviceProperty)
                .Select(deviceProperty => new
                {
                    deviceProperty,
                    devId = deviceProperty.DeviceIdentification
                })
                .Select(e => new
                {
                    e,
                    modId = e.devId as IModuleIdentification
                })
                .Where(e => e.modId != null)
                .Select(e => new
                {
                    e,
                    isClient = e.modId.Id == "1026 8002" && e.modId.ModuleId == "0"
                })
                .Select(e => new
                {
                    e,
#pragma warning disable CS0612 // Type or member is obsolete
                    isOutstation = e.e.modId.Id == "1026 8001" && e.e.modId.ModuleId == "0"
#pragma warning restore CS0612 // Type or member is obsolete
                })
                .Where(e => e.isOutstation || e.e.isClient)
                .Select(e => new
                {
                    IsOutstation = e.isOutstation,
                    IsClient = e.e.isClient
                })
                .ToList();

            // The two ids differ, so no entry is flagged as both, and the sum equals the list
            // length.
            int outstationCount = dnpDevices.Count(dnp3Dev => dnp3Dev.IsOutstation);
            int clientCount = dnpDevices.Count(dnp3Dev => dnp3Dev.IsClient);
            int dnpDevicesTotalCount = outstationCount + clientCount;

            // For example, 100 matches pass, and 60 outstations plus 41 clients give 101 and raise
            // the error.
            if (dnpDevicesTotalCount > MaximumDnp3Devices)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.ProjectConstraints_MaxDnp3Devices, MaximumDnp3Devices, dnpDevicesTotalCount);
                // The message is tied to the project handle with Guid.Empty as its object and has
                // Error severity.
                CompilationMessageStore.AddMessage(new Message(projectHandle, Guid.Empty, message, Severity.Error, false, -1L, 0, 0));
            }
        }
        /// <summary>
        /// Registers the client, terminal, outstation, outstation mapping and outstation custom
        /// request bindings with the exportable-binding store.
        /// </summary>
        void AttachExportableDeviceBinding()
        {
            var storeRes = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ImportExport.IStoreExportableDeviceBinding>();

            storeRes.Add(typeof(Dnp3.Client.Bindings.Dnp3ClientBinding));
            storeRes.Add(typeof(Dnp3.Client.Bindings.TerminalBinding));
            storeRes.Add(typeof(Dnp3.Client.Bindings.OutstationBinding));
            storeRes.Add(typeof(Dnp3.Client.Bindings.OutstationMappingBinding));
            storeRes.Add(typeof(Dnp3.Client.Bindings.OutstationCustomRequestBinding));
        }
        #endregion
    }
}
