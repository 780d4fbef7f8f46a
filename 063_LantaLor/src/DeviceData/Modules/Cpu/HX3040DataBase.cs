namespace LantaLor.DeviceData.Modules.Cpu
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Redundancy;
    using CodeBase.Enuns;
    using LantaLor.DeviceData.DevicesBase;
    using LantaLor.ShapeControllers.Modules.Cpu;
    using Evsatro.Devices;
    using Evsatro.Devices.Configurations.Helpers;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.Redundancy;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using Evsatro.Devices.Verification;
    using Evsatro.DiagramEditor.Verifications;
    using Evsatro.Utilities;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// HX3040 cpu data base
    /// </summary>
    [Serializable]
    public class HX3040DataBase : HadronCpuDataBase, IVerifiableOnProjectInit, IVerifiableOnCommonEvents, IVerifiableOnLayoutSwitch, IHasRedundancyOptions, IVerifiableOnCompilation
    {
        /// <summary>
        /// Device id of the HX3040 type, read once when the class is first used. PrepareLayout
        /// keeps CPUs with this id unblocked while the CPU is redundant.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly string thisCpu = new HX3040().DeviceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040DataBase"/> class.
        /// </summary>
        public HX3040DataBase() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HX3040DataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HX3040DataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a redundant device
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool IsRedundant
        {
            // Follows the IsRedundantEnabled setting only.
            get { return IsRedundantEnabled; }
        }

        /// <summary>
        /// Gets the cpu module connector module type.
        /// </summary>
        public override int CPUConnectorModuleType
        {
            get { return 63030; }
        }

        /// <summary>
        /// Gets a collection of items to be shown in Redundancy Options Dialog.
        /// </summary>
        public IEnumerable<RedundancyOptionsDevice> RedundancyOptionsDevice
        {
            get
            {
                // Lazy: each enumeration reads the Ethernet connectors again. It yields one entry
                // per connector, labelled with that connector's parameter 1 value.
                foreach (IExplicitConnector connector in this.GetEthernetConnectors())
                {
                    var parameter = ParameterHelper.GetConnectorParameter(1L, connector);

                    yield return new RedundancyOptionsDevice(parameter.Value, this.DeviceName, this.MetaObject.ObjectGuid, connector);
                }
            }
        }

        /// <summary>
        /// Implementation of IVerifiableOnProjectInit.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="loaded">True when the project was loaded, false when created from template.</param>
        public void Verify(IVerifier verifier, int projectHandle, bool loaded)
        {
            // Only projects created from a template get their layout prepared here.
            if (!loaded)
            {
                this.PrepareLayout(verifier);
            }
        }

        /// <summary>
        /// Implementation of IVerifiableOnCommonEvents.
        /// </summary>
        /// <param name="verifier">A reference to the IVerifier interface</param>
        /// <param name="e">The CommonObjectEventArgs which contains all event specific parameters.</param>
        public void Verify(IVerifier verifier, CommonObjectEventArgs e)
        {
            switch (e.EventType)
            {
                case CommonEventType.DeviceAdd:
                    // && binds tighter than ||. The layout is rebuilt when this CPU is added, or
                    // when any Profibus device is added, because the Profibus count decides
                    // whether more can be offered.
                    if (e.ObjectId.Equals(this.UniqueId) || e.DeviceIdentification != null && e.DeviceIdentification.Id.Equals(CpuDataBase.ProfibusDeviceId, StringComparison.Ordinal))
                    {
                        this.PrepareLayout(verifier);
                    }

                    break;
                case CommonEventType.DeviceRemove:

                    // Removal mirrors adding, so removing a Profibus device can make it available
                    // in the library again.
                    if (e.ObjectId.Equals(this.UniqueId) || e.DeviceIdentification != null && e.DeviceIdentification.Id.Equals(CpuDataBase.ProfibusDeviceId, StringComparison.Ordinal))
                    {
                        this.PrepareLayout(verifier);
                    }

                    break;
            }
        }

        /// <summary>
        /// Implementation of IVerifiableOnLayoutSwitch.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        /// <param name="visibleEditorView">Currently visible editor view implementation of the transition.</param>
        public void Verify(IVerifier verifier, PELTELOR.ElreVia.Core.Views.IEditorView visibleEditorView)
        {
            this.PrepareLayout(verifier);
        }

        /// <summary>
        /// Runs after the compile process for some device (module) to check the data
        /// </summary>
        /// <param name="verifier">
        /// ElreVia verifier
        /// </param>
        /// <param name="afterCompile">
        /// Indicates if is called after compile
        /// </param>
        public override void Verify(IVerifier verifier, bool afterCompile)
        {
            // All checks here are pre-compile only; after compile even the base checks are
            // skipped.
            if (afterCompile)
            {
                return;
            }

            base.Verify(verifier, afterCompile);

            int projectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;

            if (ElreViaDeviceHelper.GetCpuDevice(projectHandle) != null)
            {
                // Checks if the Cpu contains any modules in the second rack. If bus expansion is not allowed in current version and
                // current rack is greater than one, notifies the error.
                if (this.GetNumberOfRacks() > 1 && !AP.Deps.LicenseFeatures.IsBusExpansionAllowed())
                {
                    verifier.NotifyError(this.UniqueId, Strings.HXData_NoMultipleRacks);
                }

                // In a primary redundant project the slot rule comes from the system CPU's
                // redundancy parameter. The CPU whose guid it holds belongs in slot 2, any other
                // in slot 3. The stored value is wrapped in single quotes, hence the Trim. If the
                // parameter is missing or not a guid, no slot is checked.
                if (RedundancyHelper.GetRedundancyInfo(projectHandle) == RedundancyInfoEnum.Primary)
                {
                    // Gets the System CPU Module. Can be the hx3040 this one
                    IDeviceObject systemCpu = ElreViaDeviceHelper.GetNextoPlcDevice(projectHandle, false);

                    if (systemCpu != null)
                    {
                        var redundancyConfiguration = ParameterHelper.GetMasterToolConnector(systemCpu).HostParameterSet.GetParameter(2231369740L);

                        Guid primaryCpuGuid;

                        // This device should be in slot 2 if the related CPU (the System's CPU) is the new one, and in slot 3 otherwise.
                        if (redundancyConfiguration != null && Guid.TryParse(redundancyConfiguration.Value.Trim('\''), out primaryCpuGuid))
                        {
                            // Each slot error returns at once, so at most one position error is
                            // reported per verification.
                            if (this.MetaObject.ObjectGuid == primaryCpuGuid && this.RackSlot != 2)
                            {
                                verifier.NotifyError(Guid.Empty, string.Format(CultureInfo.InvariantCulture, Strings.HX3040Data_RackPositionError, this.DeviceName, "2"));
                                return;
                            }
                            else if (this.MetaObject.ObjectGuid != primaryCpuGuid && this.RackSlot != 3)
                            {
                                verifier.NotifyError(Guid.Empty, string.Format(CultureInfo.InvariantCulture, Strings.HX3040Data_RackPositionError, this.DeviceName, "3"));
                                return;
                            }
                        }
                    }
                }
                else if (this.Rack != null)
                {
                    // The CPU's slot depends on how many power supplies the rack holds: with one
                    // it must be in slot 1, with two in slot 2. Other counts are not checked.
                    int numberOfRackFirstSlots = this.Rack.GetModuleCount(typeof(PowerSupplyDataBase));

                    // if the power supply is on the first slot the CPU must be on second slot and if the
                    // power supply is on the second slot the CPU must be on the first slot
                    if (numberOfRackFirstSlots == 1 && this.RackSlot != 1)
                    {
                        verifier.NotifyError(Guid.Empty, string.Format(CultureInfo.InvariantCulture, Strings.HX3040Data_RackPositionError, this.DeviceName, "1"));
                        return;
                    }
                    else if (numberOfRackFirstSlots == 2 && this.RackSlot != 2)
                    {
                        verifier.NotifyError(Guid.Empty, string.Format(CultureInfo.InvariantCulture, Strings.HX3040Data_RackPositionError, this.DeviceName, "2"));
                    }
                }
            }
        }

        /// <summary>
        /// Prepares layout based on the configuration of the project.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        private void PrepareLayout(IVerifier verifier)
        {
            // Limit on the Profibus device count: the library stops offering Profibus once the
            // count reaches this value. With 2 it is offered while 0 or 1 exist. A redundant CPU
            // raises the limit to 4.
            int maximunCpuOrRedundancyPorts = 2;

            // Clear earlier blocks first. Every call rebuilds the layout from scratch, so blocks
            // from a previous state do not linger.
            verifier.ResetLibraryLayout();

            // A redundant CPU with at most one CPU configured blocks only other CPU types, leaving
            // this type available. Otherwise the whole band 43000 is blocked.
            if (IsRedundant && this.Configuration.GetDevicesByCategory(43000).Length <= 1)
            {
                maximunCpuOrRedundancyPorts = 4;

                List<string> notLoadedCpus = new List<string>();

                List<DeviceBase> cpusInDevice = new List<DeviceBase>(DeviceBuilder.GetDevicesByCategory(43000));

                foreach (DeviceBase cpuInConfiguration in cpusInDevice)
                {
                    if (cpuInConfiguration.DeviceId.Equals(thisCpu, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    notLoadedCpus.Add(cpuInConfiguration.DeviceId);
                }

                // The other cpus of the band are not loadable while this one is redundant
                verifier.BlockLibraryDevices(notLoadedCpus.ToArray(), true);
            }
            else
            {
                verifier.BlockLibraryBands(
                    new int[]
                {
                    43000
                }, true);
            }

            verifier.BlockLibraryDevices(
                    new string[]
                    {
                        CpuDataBase.ProfibusDeviceId
                    }, this.GetNumberOfProfibusInConfiguration() > maximunCpuOrRedundancyPorts - 1);
            
            this.GetNumberOfRacks();
        }
    }
}
