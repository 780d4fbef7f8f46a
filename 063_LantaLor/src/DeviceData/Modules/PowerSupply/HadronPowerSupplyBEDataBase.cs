/*
 * Adds bus-expansion behaviour to a Hadron power supply: it reads and writes the connection type,
 * cable type and rack number held as parameters on the module's connectors, and it checks at
 * compile time that the cable is connected when the configuration has more than one rack. The
 * getters read through ParameterHelper from ChildConnector. SetConnectionType and SetRackNumber
 * write through editors and save at once. Reading CableType also refreshes the cableDescription
 * field, so CableDescription only reflects the most recent CableType read. Verify runs the base
 * checks, then uses CableType and GetRackNumber to build its own error.
 */
namespace LantaLor.DeviceData.Modules.PowerSupply
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Objects;
    using Evsatro.Devices;
    using Evsatro.Devices.Configurations.Helpers;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.Verification;
    using Evsatro.DiagramEditor.Verifications;
    using Evsatro.Utilities;
    using IDependencies = LantaLor.IDependencies;

    /// <summary>
    /// Hadron power supply BusExpansion data base class
    /// </summary>
    [Serializable]
    public class HadronPowerSupplyBEDataBase : HadronPowerSupplyDataBase, IBusExpansion, IVerifiableOnCompilation
    {
        /// <summary>
        /// Cached description of the cable parameter. It is set only as a side effect of the
        /// CableType getter and stays empty until that getter runs.
        /// </summary>
        private string cableDescription = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="HadronPowerSupplyBEDataBase"/> class.
        /// </summary>
        public HadronPowerSupplyBEDataBase() :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HadronPowerSupplyBEDataBase"/> class.
        /// </summary>
        /// <param name="uniqueId">
        /// Device unique id
        /// </param>
        /// <param name="configuration">
        /// Configuration class this device belongs to
        /// </param>
        public HadronPowerSupplyBEDataBase(Guid uniqueId, Configuration configuration) :
            base(uniqueId, configuration)
        {
        }

        /// <summary>
        /// Gets this module connection type
        /// </summary>
        public int ConnectionType
        {
            get
            {
                int connectionType = 0;

                // A missing parameter, or one without a "Value" sub-element, leaves the result at
                // 0.
                IParameter connectionTypeParam = ParameterHelper.GetConnectorParameter(1627394050L, this.ChildConnector);

                if (connectionTypeParam != null && connectionTypeParam.SubElements.Contains("Value"))
                {
                    // Non-numeric text makes Convert.ToInt32 throw instead of falling back to 0.
                    connectionType = Convert.ToInt32(connectionTypeParam.SubElements["Value"].Value, CultureInfo.InvariantCulture);
                }

                return connectionType;
            }
        }

        /// <summary>
        /// Gets the cable description
        /// </summary>
        public string CableDescription
        {
            get
            {
                return this.cableDescription;
            }
        }

        /// <summary>
        /// Gets the cable type
        /// </summary>
        public string CableType
        {
            get
            {
                string cableType = string.Empty;

                IParameter connectionTypeParam = ParameterHelper.GetConnectorParameter(1627394049L, this.ChildConnector);

                if (connectionTypeParam != null && connectionTypeParam.SubElements.Contains("Value"))
                {
                    // Returns the enumeration's visible name, not the raw stored value, so callers
                    // compare against display text such as Strings.NotConnected.
                    cableType = connectionTypeParam.SubElements["Value"].EnumerationValue.VisibleName;
                    this.cableDescription = connectionTypeParam.Description;
                }
                else
                {
                    // Both values are cleared so that a description from an earlier read does not
                    // outlive a parameter that has since gone missing.
                    cableType = string.Empty;
                    this.cableDescription = string.Empty;
                }

                return cableType;
            }
        }

        /// <summary>
        /// Gets the module rack number in the configuration
        /// </summary>
        /// <returns>
        /// This module rack number
        /// </returns>
        public int GetRackNumber()
        {
            int rackNumber = 0;

            IParameter rackNumberParam = ParameterHelper.GetConnectorParameter(1627394048L, this.ChildConnector);

            if (rackNumberParam != null && rackNumberParam.SubElements.Contains("Value"))
            {
                // Every "." and "_" is stripped before parsing, so "1.2" becomes 12 and "_3"
                // becomes 3. A parse failure gives 0.
                if (rackNumberParam.SubElements["Value"].Value.Contains(".") || rackNumberParam.SubElements["Value"].Value.Contains("_"))
                {
                    if (!int.TryParse(rackNumberParam.SubElements["Value"].Value.Replace(".", string.Empty).Replace("_", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out rackNumber))
                    {
                        rackNumber = 0;
                    }
                }
                else if (rackNumberParam.SubElements["Value"].Value.Contains("-"))
                {
                    // Only the first character is dropped, whatever it is. "-5" parses as 5, while
                    // "3-" leaves "-", which fails and gives 0.
                    if (!int.TryParse(string.Format(CultureInfo.InvariantCulture, rackNumberParam.SubElements["Value"].Value).Remove(0, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out rackNumber))
                    {
                        rackNumber = 0;
                    }
                }
                else if (!int.TryParse(rackNumberParam.SubElements["Value"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out rackNumber))
                {
                    rackNumber = 0;
                }

                // The result is clamped to at most 31, so "40" yields 31.
                if (rackNumber > 31)
                {
                    rackNumber = 31;
                }
            }

            // Returns 0 when the parameter or its "Value" sub-element is absent.
            return rackNumber;
        }

        /// <summary>
        /// Determines the cable type access rights
        /// </summary>
        /// <param name="online">
        /// Indicates the online state
        /// </param>
        /// <returns>
        /// The cable type access rights
        /// </returns>
        public AccessRight GetCableTypeAccesRights(bool online)
        {
            // Reads the same parameter id that GetRackNumber uses for the rack number.
            IParameter rackNumberParam = ParameterHelper.GetConnectorParameter(1627394048L, this.ChildConnector);

            if (rackNumberParam != null)
            {
                return rackNumberParam.GetAccessRight(online);
            }

            // Returns None when the connector has no such parameter.
            return AccessRight.None;
        }

        /// <summary>
        /// Sets the bus expansion connection type
        /// </summary>
        /// <param name="module">
        /// The module 
        /// </param>
        /// <param name="valueConnectioType">
        /// The connection type value
        /// </param>
        public void SetConnectionType(ModuleDataBase module, int valueConnectioType)
        {
            // Nothing is written when the module or its rack is null, when no primary CPU is
            // found, or when the redundancy value is empty.
            if (module != null && module.Rack != null)
            {
                IDeviceObject systemCpu = CodeBase.Helper.RedundancyHelper.GetPrimaryCpuDeviceObject(AP.Deps.Engine.Projects.PrimaryProject.Handle);

                if (systemCpu != null)
                {
                    var redundancyInfoValue = new DeviceEditor(systemCpu.MetaObject)[3, 2147483808L, null, true];

                    // If the redundancy info value is null it means the system is not redundant
                    if (!string.IsNullOrEmpty(redundancyInfoValue))
                    {
                        // The result is 128 when the redundancy flag parses true, combined by OR
                        // with (TotalSlots << 2) + value. For example, redundant with 12 slots and
                        // value 1 gives 128 | 49 = 177; non-redundant with 8 slots and value 2
                        // gives 34. bool.Parse throws on text other than true or false.
                        int connectionType = (bool.Parse(redundancyInfoValue) ? 128 : 0) | (((int)module.Rack.TotalSlots << 2) + valueConnectioType);

                        new DeviceEditor(module.MetaObject)
                        {
                            // The value is written to the module passed in, not to this instance,
                            // and saved immediately.
                            [1, 1627394050L, "Value", true] = connectionType.ToString(CultureInfo.InvariantCulture)
                        }.Save(true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the rack number in the configuration
        /// </summary>
        public void SetRackNumber()
        {
            // Starts with every rack number from 0 to GetRackQuantity() - 1 marked free. It then
            // marks the numbers already held by bus-expansion modules under the CPU, and finally
            // gives this module the first free number.
            Dictionary<int, bool> rackNumbers = new Dictionary<int, bool>();

            for (int i = 0; i < RackDataBase.GetRackQuantity(); i++)
            {
                rackNumbers.Add(i, false);
            }

            IDeviceObject cpu = ElreViaDeviceHelper.GetCpuDevice(AP.Deps.Engine.Projects.PrimaryProject.Handle);

            foreach (Guid objectId in cpu.MetaObject.SubObjectGuids)
            {
                IDeviceObject device = ElreViaDeviceHelper.GetDevice(cpu.MetaObject.ProjectHandle, objectId);

                // Only sub-objects whose configuration device implements IBusExpansion count,
                // which can include this module itself.
                if (device != null && Configuration.FindDevice(device.MetaObject) is IBusExpansion)
                {
                    IConnector conn = ParameterHelper.GetMasterToolConnector(device);

                    // Only the non-explicit connector carries the rack number read here.
                    if (conn != null && !conn.IsExplicit)
                    {
                        IParameter6 rackNumberParam = ParameterHelper.GetConnectorParameter(1627394048L, conn);
                        if (rackNumberParam != null)
                        {
                            int rackNumber;
                            // An unparseable value counts as rack 0, so rack 0 is then marked
                            // taken.
                            if (!int.TryParse(rackNumberParam.SubElements["Value"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out rackNumber))
                            {
                                rackNumber = 0;
                            }

                            // The indexer adds a key when the number lies outside the prepared
                            // range; such entries are true and can never be chosen.
                            rackNumbers[rackNumber] = true;
                        }
                    }
                }
            }

            Editor editor = new Editor(this.MetaObject);

            IConnector cableConn = ParameterHelper.GetMasterToolConnector(this.DeviceObject);

            if (cableConn != null)
            {
                IParameter8 rackNumberParam = ParameterHelper.GetConnectorParameter(1627394048L, cableConn);

                if (rackNumberParam != null && rackNumberParam.SubElements.Contains("Value"))
                {
                    // The entries were added in ascending order, and the first one still false is
                    // written. With four racks where 0 and 1 are taken, "2" is written.
                    foreach (var item in rackNumbers)
                    {
                        if (!item.Value)
                        {
                            int key = item.Key;

                            ParameterHelper.SetParameter(key.ToString(CultureInfo.InvariantCulture), editor, rackNumberParam, "Value");

                            break;
                        }
                    }
                }
            }

            // The editor is saved even when no free number was found and nothing was set.
            editor.Save(true);
        }

        /// <summary>
        /// Implementation of IVerifiableOnCompilation.
        /// </summary>
        /// <param name="verifier">Verifier reference.</param>
        /// <param name="afterCompile">Indicates if is called after compile.</param>
        public override void Verify(IVerifier verifier, bool afterCompile)
        {
            // The base method returns early after compile, but this override still continues, so
            // the cable check runs in both phases.
            base.Verify(verifier, afterCompile);

            var allRackDevices = this.Configuration.GetDevicesByType(typeof(RackDataBase));

            bool isTheFirstBusExpansionInConfiguration = false;

            // Only the module that RedundancyHelper reports as the main bus expansion goes on to
            // raise the cable error.
            IMetaObjectStub mainBusExpansion = RedundancyHelper.GetMainBusExpansion(AP.Deps.Engine.Projects.PrimaryProject.Handle, this.MetaObject.ObjectGuid, this.Configuration);

            if (mainBusExpansion != null)
            {
                isTheFirstBusExpansionInConfiguration = this.UniqueId == mainBusExpansion.ObjectGuid;
            }

            // Requires at least two racks, this module being the main bus expansion, and a rack to
            // be present.
            if (allRackDevices.Length > 1 & isTheFirstBusExpansionInConfiguration && this.Rack != null)
            {
                bool isFirstRackDevice = this.RackNum == 0;
                // True when the first rack holds exactly two IBusExpansion modules; the next line
                // applies the same test to the last rack.
                bool isFirstRackListWithoutBE = (allRackDevices[0] as RackDataBase).GetModuleCount(typeof(IBusExpansion)) == 2;

                bool isLastRackListWithoutBE = (allRackDevices[allRackDevices.Length - 1] as RackDataBase).GetModuleCount(typeof(IBusExpansion)) == 2;

                // Reading CableType here also refreshes cableDescription.
                if (this.CableType == Strings.NotConnected)
                {
                    // Simplifies to: not in rack 0, or the first or last rack holds exactly two
                    // bus-expansion modules. For example, a main bus expansion in rack 0 is
                    // reported only when one of those end racks holds two of them.
                    if (!isFirstRackDevice || (isFirstRackDevice && (isFirstRackListWithoutBE || isLastRackListWithoutBE)))
                    {
                        // The message uses the rack number from the connector parameter through
                        // GetRackNumber, not RackNum.
                        string errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.HX8000Data_IncompatibleCabletype, this.GetRackNumber());
                        verifier.NotifyError(this.UniqueId, errorMessage);
                    }
                }
            }
        }
    }
}
