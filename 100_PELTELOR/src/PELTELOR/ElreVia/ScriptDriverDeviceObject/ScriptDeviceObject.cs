/*
 * Wraps a single device object for scripts: it reads the device through GetReadable and changes it
 * inside GetModifyable scopes that end in Commit. Most of its methods configure how the device is
 * reached online, with a gateway given as a GUID, a script gateway object or a name, paired with a
 * driver-specific address, a device name or an IP address with an optional port. The many
 * overloads funnel into three writers: set_gateway_and_address, set_gateway_and_device_name and
 * SetGatewayAndIpAddressValidated. All three share one validation: both parts empty clears the
 * connection, exactly one empty part is an error, and the gateway must be known to the online
 * manager. The class also covers identification, the enable and simulation flags, device update
 * through a command, lazily created parameter and connector sets, and CSV import and export of I/O
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.Net.Iec61131;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Utilities;
using System.Net;
using System.Globalization;
using System.Data.Linq;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Scripting;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// The generic base is fixed to IDeviceObject4, so readable and writeable devices are seen
    /// through at least that interface. IDeviceObject12 and IDeviceObject15 are reached by casting
    /// where a member needs them.
    /// </summary>
    class ScriptDeviceObject : ScriptCommonBaseGeneric<IDeviceObject4>, IScriptDeviceObject6, IParameterSetContainer
    {
        /// <summary>
        /// The command that update() runs through Common.ExecuteCommand with the argument list
        /// built there.
        /// </summary>
        private static readonly Guid DEVICE_UPDATE_COMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        #region Construction
        // Wraps a IDeviceObject. Loading of the base object is delayed to SetObject.
        public ScriptDeviceObject(IScriptObject baseObject)
            : base(baseObject)
        {
        }
        #endregion
        #region IScriptDeviceObject
        public IDeviceId get_device_identification()
        {
            return new DeviceId(GetInternalDeviceId());
        }
        /// <summary>
        /// Also passed to Common.CheckDeviceIdentification in update as the device's current
        /// identification.
        /// </summary>
        protected override IDeviceIdentification GetInternalDeviceId()
        {
            var read = GetReadable();
            return read.DeviceIdentification;
        }
        /// <summary>
        /// Method to enable the device
        /// </summary>
        public void enable()
        {
            // The flag is set on the modifiable copy and committed before the using block disposes
            // the scope. disable and set_simulation_mode follow the same pattern.
            using (var mod = GetModifyable())
            {
                mod.DeviceObject.Disable = false;
                mod.Commit();
            }
        }
        /// <summary>
        /// Method to disable the device
        /// </summary>
        public void disable()
        {
            using (var mod = GetModifyable())
            {
                mod.DeviceObject.Disable = true;
                mod.Commit();
            }
        }
        /// <summary>
        /// Method to test if the device is enabled
        /// </summary>
        /// <returns>false if the device is disabled</returns>
        public bool is_enabled()
        {
            return !GetReadable().Disable;
        }
        /// <summary>
        /// Method to update the device
        /// This will do an update immediately.
        /// </summary>
        /// <param name="id">device identification of the new device</param>
        /// <param name="stModuleId">Optional moduleID </param>
        public void update(IDeviceId id, string stModuleId)
        {
            // Unpacks the DeviceId into the positional overload below.
            update(id.type, id.id, id.version, stModuleId);
        }
        /// <summary>
        /// Method to update the device
        /// This will do an update immediately.
        /// </summary>
        /// <param name="iType">type: e.g. 5 for I/O-Device or 19 for generic device</param>
        /// <param name="stId">devcienId: e.g. 4096 for IO-Modules, 4 for Ethernet</param>
        /// <param name="stVersion">version in x.y.z format, e.g. "3.0.0"</param>
        /// <param name="stModuleId">Optional moduleID </param>
        public void update(int iType, string stId, string stVersion, string stModuleId)
        {
            string stVersionNumber;
            // Writes stVersionNumber, which is the version passed to the command in place of
            // stVersion.
            Common.CheckDeviceIdentification(iType, stId, stModuleId, stVersion, out stVersionNumber, GetInternalDeviceId());
            string[] args;
            // The arguments are positional: handle, type, id, version, then the object GUID last.
            // With a module id, "-M=<id>" is inserted before the GUID. For example, type 5, id
            // "4096" and module "M1" give handle, "5", "4096", version, "-M=M1", guid. Handle and
            // type are formatted with the current culture.
            if (string.IsNullOrEmpty(stModuleId))
            {
                args = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stVersionNumber, BaseObject.guid.ToString() };
            }
            else
            {
                args = new string[] { BaseObject.handle.ToString(NumberFormatInfo.CurrentInfo), iType.ToString(NumberFormatInfo.CurrentInfo), stId, stVersionNumber, "-M=" + stModuleId, BaseObject.guid.ToString() };
            }
            Common.ExecuteCommand(DEVICE_UPDATE_COMMAND, args);
        }
        /// <summary>
        /// Method to get the current simulator-mode
        /// </summary>
        /// <returns>true: simulator-mode True</returns>
        public bool get_simulation_mode()
        {
            return GetReadable().SimulationMode;
        }
        /// <summary>
        /// Method to set the simulator mode
        /// </summary>
        /// <param name="bSimulation">simulator-mode True/False</param>
        public void set_simulation_mode(bool bSimulation)
        {
            using (var mod = GetModifyable())
            {
                mod.DeviceObject.SimulationMode = bSimulation;
                mod.Commit();
            }
        }
        /// <summary>
        /// Method to get the currently configured gateway GUID
        /// </summary>
        /// <returns>GUID of the gateway</returns>
        public Guid get_gateway()
        {
            return GetReadable().CommunicationSettings.Gateway;
        }

        /// <summary>
        /// the "configured" device address
        /// </summary>
        public string get_address()
        {
            var address = GetReadable().CommunicationSettings.Address;
            if (address != null)
                return address.ToString();
            return "";
        }


        /// <summary>
        /// Turns a script's gateway argument into a GUID. Null or "" gives Guid.Empty, which the
        /// setters treat as no gateway. Text that parses as a GUID is used directly, and any other
        /// text is looked up by name among the online manager's gateways.
        /// </summary>
        private static Guid ParseGatewayGuid(string stGateway)
        {
            if (string.IsNullOrEmpty(stGateway))
                return Guid.Empty;
            try
            {
                return new Guid(stGateway);
            }
            catch (System.FormatException)
            {
                // Names are compared exactly with ==. The whole list is scanned so that a second
                // gateway with the same name is detected instead of the first one being taken.
                var gws = APEnvironment.OnlineMgr.GetGateways();
                Guid? match = null;
                foreach (var gw in gws)
                {
                    if (gw.Name == stGateway)
                    {
                        if (match != null)
                        {
                            string msg = string.Format(Strings.AmbigousGatewayNameX0, stGateway);
                            // Two gateways with this name make the choice ambiguous, so a
                            // DuplicateKeyException is raised.
                            throw new DuplicateKeyException(stGateway, msg);
                        }
                        match = gw.GatewayGuid;
                    }
                }
                if (match != null)
                    return match.Value;
                // No gateway has this name, so the original FormatException is rethrown.
                throw;
            }
        }

        /// <summary>
        /// method to set the gateway and address. This will also enable the device
        /// </summary>
        /// <param name="stGateway">Gateway name or "" for current gateway</param>
        /// <param name="stAddress">target address</param>
        public void set_gateway_and_address(string stGateway, string stAddress)
        {
            Guid gateway = ParseGatewayGuid(stGateway);
            set_gateway_and_address(gateway, stAddress);
        }

        /// <summary>
        /// the following methods are also available with gateway/device names instead of GUIDs:
        /// plus IPAddress as an additional parameter type
        /// plus IScriptGateway instead of gateway GUID
        /// </summary>
        public void set_gateway_and_address(Guid gateway, string stAddress)
        {
            IDeviceAddress Address;
            // Both parts empty stores Guid.Empty with a null address, which clears the setting.
            // Exactly one empty part raises ArgumentException.
            if ((Guid.Empty.Equals(gateway)) && (string.IsNullOrEmpty(stAddress)))
            {
                Address = null;
            }
            else
            {
                if (Guid.Empty.Equals(gateway))
                    throw new ArgumentException(Strings.AddressGivenWithEmptyGateway);
                if (string.IsNullOrEmpty(stAddress))
                    throw new ArgumentException(Strings.GatewayGivenWithEmptyAddress);

                var gw = APEnvironment.OnlineMgr.GetGateway(gateway);
                if (gw == null)
                    throw new ArgumentException(string.Format(Strings.GatewayX0NotFound, gateway));

                // The gateway's own driver converts the address text; a null result means the
                // driver could not convert it.
                Address = gw.Driver.CreateDeviceAddress(stAddress);
                if (Address == null)
                    throw new ArgumentException(Strings.GateWayDriverCouldNotConvert);
            }

            using (var mod = GetModifyable())
            {
                // The name is blanked on ICommunicationSettings2 and newer, so a name stored
                // earlier does not remain next to the new address. TrackingMode and the scan
                // information are not touched here.
                var cs = mod.DeviceObject.CommunicationSettings;
                cs.Gateway = gateway;
                cs.Address = Address;
                var cs2 = cs as ICommunicationSettings2;
                if (cs2 != null)
                    cs2.Name = "";
                mod.Commit();
            }
        }

        public void set_gateway_and_address(IScriptGateway gateway, string address)
        {
            // A null script gateway maps to Guid.Empty, so null together with an empty address
            // clears the settings.
            Guid gatewayGuid = gateway == null ? Guid.Empty : gateway.guid;
            set_gateway_and_address(gatewayGuid, address);
        }

        public void set_gateway_and_device_name(IScriptGateway gateway, string device_name)
        {
            Guid gatewayGuid = gateway == null ? Guid.Empty : gateway.guid;
            set_gateway_and_device_name(gatewayGuid, device_name);
        }
        public void set_gateway_and_device_name(Guid gateway, string device_name)
        {
            // The empty/empty case delegates to set_gateway_and_address to clear the settings. The
            // remaining checks match that method, except that no driver conversion is made.
            if ((Guid.Empty.Equals(gateway) && string.IsNullOrEmpty(device_name)))
            {
                set_gateway_and_address(Guid.Empty, null);
                return;
            }
            if (Guid.Empty.Equals(gateway))
                throw new ArgumentException(Strings.AddressGivenWithEmptyGateway);
            if (string.IsNullOrEmpty(device_name))
                throw new ArgumentException(Strings.GatewayGivenWithEmptyAddress);
            if (APEnvironment.OnlineMgr.GetGateway(gateway) == null)
                throw new ArgumentException(string.Format(Strings.GatewayX0NotFound, gateway));

            using (var mod = GetModifyable())
            {
                // These direct casts require IDeviceObject12 and ICommunicationSettings5. Other
                // objects raise InvalidCastException inside the modify scope, before Commit.
                var deviceObject = (IDeviceObject12)mod.DeviceObject;
                var commSettings = (ICommunicationSettings5)deviceObject.CommunicationSettings;
                // The new ScanInformation carries only DeviceName; its other six fields stay ""
                // from the constructor.
                deviceObject.UpdateScanInformation(new ScanInformation { DeviceName = device_name });
                commSettings.Gateway = gateway;
                commSettings.Name = device_name;
                // Stores ByName as the tracking mode. The IP path stores NetworkIp, and the
                // address path leaves the mode unchanged.
                commSettings.TrackingMode = DeviceTrackingMode.ByName;
                mod.Commit();
            }
        }

        public void set_gateway_and_device_name(string gateway, string device_name)
        {
            Guid gatewayGuid = ParseGatewayGuid(gateway);
            set_gateway_and_device_name(gatewayGuid, device_name);
        }

        public void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address, ushort port)
        {
            Guid gatewayGuid = gateway == null ? Guid.Empty : gateway.guid;
            set_gateway_and_ip_address(gatewayGuid, ip_address, port);
        }
        public void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address)
        {
            Guid gatewayGuid = gateway == null ? Guid.Empty : gateway.guid;
            set_gateway_and_ip_address(gatewayGuid, ip_address);
        }
        /// <summary>
        /// The IPAddress overloads default the port to 11740, the same value the Guid overload
        /// treats as needing no port suffix.
        /// </summary>
        public void set_gateway_and_ip_address(IScriptGateway gateway, IPAddress ip_address, ushort port = 11740)
        {
            Guid gatewayGuid = gateway == null ? Guid.Empty : gateway.guid;
            set_gateway_and_ip_address(gatewayGuid, ip_address, port);
        }
        public void set_gateway_and_ip_address(Guid gateway_guid, string ip_address, ushort port)
        {
            // An empty string is passed on as null. With a non-empty gateway this ends in
            // ArgumentException; with Guid.Empty it clears the settings.
            if (string.IsNullOrEmpty(ip_address))
            {
                SetGatewayAndIpAddressValidated(gateway_guid, null);
            }
            else
            {
                // IPAddress.Parse throws FormatException for text that is not an IP address. The
                // port parameter is passed on unchanged.
                IPAddress ip = IPAddress.Parse(ip_address);
                set_gateway_and_ip_address(gateway_guid, ip, port);
            }
        }
        public void set_gateway_and_ip_address(Guid gateway_guid, string ip_address)
        {
            if (string.IsNullOrEmpty(ip_address))
            {
                SetGatewayAndIpAddressValidated(gateway_guid, null);
            }
            else
            {
                // Accepts "address" or "address:port". An IPv6 literal contains colons itself, so
                // it splits into more than two parts and raises FormatException. The port text is
                // parsed with the invariant culture and must fit a ushort; "70000" raises
                // OverflowException.
                string[] ipAddressParts = ip_address.Split(':');
                if (ipAddressParts.Length < 1 || ipAddressParts.Length > 2)
                    throw new FormatException(Strings.InvalidIpAddressPortString);
                IPAddress ip = IPAddress.Parse(ipAddressParts[0]);
                if (ipAddressParts.Length == 1)
                {
                    // With no port part, the called overload defaults the port to 11740.
                    set_gateway_and_ip_address(gateway_guid, ip);
                }
                else
                {
                    ushort port = ushort.Parse(ipAddressParts[1], CultureInfo.InvariantCulture);
                    set_gateway_and_ip_address(gateway_guid, ip, port);
                }
            }
        }
        public void set_gateway_and_ip_address(Guid gateway_guid, IPAddress ip_address, ushort port = 11740)
        {
            if (ip_address == null)
            {
                SetGatewayAndIpAddressValidated(gateway_guid, null);
            }
            else
            {
                // The stored text leaves out the port when it equals 11740. Port 11740 gives just
                // the address, while port 502 gives "address:502".
                string ipAndPort = ip_address.ToString();
                if (port != 11740)
                {
                    ipAndPort += ":" + port.ToString(CultureInfo.InvariantCulture);
                }
                SetGatewayAndIpAddressValidated(gateway_guid, ipAndPort);
            }
        }
        /// <summary>
        /// The final writer for every IP overload. Its input is already an "address" or
        /// "address:port" string, so only emptiness is checked here.
        /// </summary>
        private void SetGatewayAndIpAddressValidated(Guid gateway, string validatedIp)
        {
            if ((Guid.Empty.Equals(gateway) && string.IsNullOrEmpty(validatedIp)))
            {
                set_gateway_and_address(Guid.Empty, null);
                return;
            }
            if (Guid.Empty.Equals(gateway))
                throw new ArgumentException(Strings.AddressGivenWithEmptyGateway);
            if (string.IsNullOrEmpty(validatedIp))
                throw new ArgumentException(Strings.GatewayGivenWithEmptyAddress);
            if (APEnvironment.OnlineMgr.GetGateway(gateway) == null)
                throw new ArgumentException(string.Format(Strings.GatewayX0NotFound, gateway));

            using (var mod = GetModifyable())
            {
                // Same casts as the device-name path: objects that do not implement
                // IDeviceObject12 or ICommunicationSettings5 raise InvalidCastException.
                var deviceObject = (IDeviceObject12)mod.DeviceObject;
                var commSettings = (ICommunicationSettings5)deviceObject.CommunicationSettings;
                // Only IPAddressAndPort is stored in the scan information, and Name is blanked, so
                // a device name set earlier is not kept next to the IP.
                deviceObject.UpdateScanInformation(new ScanInformation { IPAddressAndPort = validatedIp });
                commSettings.Gateway = gateway;
                commSettings.Name = "";
                commSettings.TrackingMode = DeviceTrackingMode.NetworkIp;
                mod.Commit();
            }
        }
        public void set_gateway_and_ip_address(string gateway, string ip_address, ushort port)
        {
            Guid gatewayGuid = ParseGatewayGuid(gateway);
            set_gateway_and_ip_address(gatewayGuid, ip_address, port);
        }
        public void set_gateway_and_ip_address(string gateway, string ip_address)
        {
            Guid gatewayGuid = ParseGatewayGuid(gateway);
            set_gateway_and_ip_address(gatewayGuid, ip_address);
        }
        public void set_gateway_and_ip_address(string gateway, IPAddress ip_address, ushort port = 11740)
        {
            Guid gatewayGuid = ParseGatewayGuid(gateway);
            set_gateway_and_ip_address(gatewayGuid, ip_address, port);
        }

        /// <summary>
        /// Method to request the communication settings object
        /// with which many different communication settings can be made
        /// See IScriptCommunicationSettings
        /// </summary>
        /// <returns>object to handle communication settings</returns>
        public IScriptCommunicationSettings get_device_communication_settings()
        {
            // Returns a new wrapper on each call. It holds only this object and reads through it,
            // so it reflects later changes.
            return new ScriptCommunicationSettings(this);
        }

        #endregion
        public bool is_device { get { return true; } }
        public string get_module_identification()
        {
            // Only identifications that implement IModuleIdentification carry a module id.
            // Otherwise, or when that id is null, "" is returned.
            var moduleId = GetReadable().DeviceIdentification as IModuleIdentification;
            if (moduleId != null)
            {
                string moduleId1 = moduleId.ModuleId;
                if (moduleId1 != null) return moduleId1;
            }
            return string.Empty;
        }
        /// <summary>
        /// Method to request a list of inteface descriptors (IDeviceObjectDescriptor.Handle)
        /// which can be inserted at the given index.
        /// </summary>
        /// <param name="index">The child index to be checked</param>
        /// <returns>The list of interface descriptors.</returns>
        public IList<string> allowed_interfaces_at(int index)
        {
            // Forwards to the device's own check and wraps the result as a read-only list.
            return GetReadable().GetPossibleInterfacesForInsert(index).ToReadonlyList();
        }
        private IScriptMappableDeviceParameterSet _deviceParameters;
        ///<summary>
        /// device parameter set for device specific parameters
        /// </summary>
        public IScriptDeviceParameterSet device_parameters
        {
            get
            {
                // Created on first access and then reused for the lifetime of this wrapper.
                // connectors below follows the same pattern.
                if (_deviceParameters == null)
                    _deviceParameters = new ScriptMappableDeviceParameterSet(this);
                return _deviceParameters;
            }
        }
        private IScriptDeviceConnectorSet _connectors;
        /// <summary>
        /// if this device requires connectors, they are returned as a set of connectors
        /// </summary>
        public IScriptDeviceConnectorSet connectors
        {
            get
            {
                if (_connectors == null)
                    _connectors = new ScriptConnectorSet(this);
                return _connectors;
            }
        }
        /// <summary>
        /// if a script generated device object is still configured by a library the driver information
        /// tells which one generated the device. This will return null if not used.
        /// </summary>
        public IScriptDriverInfo driver_info
        {
            get
            {
                // Returns a new ScriptDriverInfo on each access, or null when the device has no
                // driver information.
                if ((GetReadable().DriverInfo != null))
                    return new ScriptDriverInfo(this);
                return null;
            }
        }
        /// <summary>
        /// variables from master that use direct io-mapping can't be accessed with read_symbolic or write_symbolic but only through their process image.
        /// But if they are synchronized with IEC task cycle this behaviour may be changed.
        /// </summary>
        public bool allow_symbolic_var_access_in_sync_with_iec_cycle
        {
            get
            {
                // Both the getter and the setter require IDeviceObject15. The setter commits only
                // when the cast succeeds and throws otherwise, without calling Commit.
                var devObj15 = GetReadable() as IDeviceObject15;
                if (devObj15 != null)
                    return devObj15.AllowSymbolicVarAccessInSyncWithIecCycle;
                throw new InvalidOperationException(Strings.ThisOperationNeedsAtLeastIDeviceObject15);
            }
            set
            {
                using (var mod = GetModifyable())
                {
                    var devObj15 = mod.DeviceObject as IDeviceObject15;
                    if (devObj15 != null)
                    {
                        devObj15.AllowSymbolicVarAccessInSyncWithIecCycle = value;
                        mod.Commit();
                    }
                    else
                        throw new InvalidOperationException(Strings.ThisOperationNeedsAtLeastIDeviceObject15);
                }
            }
        }


        #region IParameterSetContainer Members
        public IParameterSet ParameterSet
        {
            // Reads the parameter set from the current readable device on each access.
            get { return GetReadable().DeviceParameterSet; }
        }
        #endregion

        #region IScriptDeviceObject3 Members
        public IExtendedObject<IScriptObject> get_device_object()
        {
            return BaseObject.Extender;
        }
        /// <summary>
        /// Explicit implementation that adapts the parameter-set callback to the base class's
        /// device-level writeable copy. Parameter edits therefore go through the same mechanism as
        /// communication-setting edits.
        /// </summary>
        void IParameterSetContainer.PerformWithWriteableCopy(Action<IParameterSet> action)
        {
            PerformWithWriteableCopy(
                delegate(IDeviceObject4 device)
                {
                    action(device.DeviceParameterSet);
                });
        }
        #endregion

        #region IScriptDeviceObject4 Members

        public void export_io_mappings_as_csv(string file_path)
        {
            // Both CSV operations identify the device by the handle and GUID of the wrapped script
            // object.
            Common.ExportCsv(file_path, this.BaseObject.handle, this.BaseObject.guid);
        }

        public void import_io_mappings_from_csv(string file_path)
        {
            Common.ImportCsv(file_path, this.BaseObject.handle, this.BaseObject.guid);
        }

        #endregion

    }

    /// <summary>
    /// The IScanInformation passed to UpdateScanInformation by the name and IP setters. The
    /// constructor sets all seven strings to "", so fields left out of an object initializer are
    /// never null.
    /// </summary>
    class ScanInformation : IScanInformation
    {
        internal ScanInformation()
        {
            TargetVendor = TargetVersion = TargetType = TargetName = TargetID = IPAddressAndPort = DeviceName = "";
        }
        public string DeviceName { get; set; }
        public string IPAddressAndPort { get; set; }
        public string TargetID { get; set; }
        public string TargetName { get; set; }
        public string TargetType { get; set; }
        public string TargetVendor { get; set; }
        public string TargetVersion { get; set; }
    }
}
