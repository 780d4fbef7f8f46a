using System;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Project;
using GwClient = PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.PELTELORCom;
using PELTELOR.ElreVia.Core.Compiler;


namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Stores device-specific enging communication data.
    /// </summary>
    class PlcData
    {
        /// <summary>
        /// The gateway.
        /// </summary>
        private Guid _guidGateway = Guid.Empty;
        /// <summary>
        /// The gateway name.
        /// </summary>
        private string _stGatewayName = string.Empty;
        /// <summary>
        /// The device descriptions.
        /// </summary>
        private LList<Tuple<string, string>> _descriptionsGw = new LList<Tuple<string, string>>();
        /// <summary>
        /// The elrevia address.
        /// </summary>
        private string _stElreviaAddress = string.Empty;
        /// <summary>
        /// The plc identifier.
        /// </summary>
        private string _stIdentifier = string.Empty;
        /// <summary>
        /// The device descriptions.
        /// </summary>
        private LList<Tuple<string, string>> _descriptionsPlc = new LList<Tuple<string, string>>();
        /// <summary>
        /// The mode of how added device should get tracked (for SHDevicePrimary) / tracking mode in the target.xml (for SHRedundancy)
        /// </summary>
        DeviceTrackingMode _mode = DeviceTrackingMode.ScanningTrackingObject;
        
        /// <summary>
        /// Creates an instance of a <see cref="PlcData"/>.
        /// </summary>
        /// <param name="guidGateway">The gateway.</param>
        /// <param name="stGatewayName">The gateway name.</param>
        /// <param name="descriptionsGw">The device descriptions.</param>
        /// <param name="stElreviaAddress">The elrevia address.</param>
        /// <param name="stIdentifier">The plc identifier.</param>
        /// <param name="descriptionsPlc">The device descriptions.</param>
        /// <param name="addDeviceMode">The device tracking mode.</param>
        internal PlcData(Guid guidGateway, string stGatewayName, LList<Tuple<string,string>> descriptionsGw, 
                         string stElreviaAddress, string stIdentifier, LList<Tuple<string, string>> descriptionsPlc, DeviceTrackingMode addDeviceMode)
        {
            // The constructor takes every argument as given, with no checks. A null description
            // list replaces the empty list from the field initialiser, so DescriptionsGw or
            // DescriptionsPlc can then be null.
            _guidGateway = guidGateway;
            _stGatewayName = stGatewayName;
            _descriptionsGw = descriptionsGw;
            _stElreviaAddress = stElreviaAddress;
            _stIdentifier = stIdentifier;
            _descriptionsPlc = descriptionsPlc;
            // This is the only constructor and it always sets the mode. The ScanningTrackingObject
            // initialiser therefore never survives construction.
            _mode = addDeviceMode;
        }

        /// <summary>
        /// All properties are plain pass-throughs without validation. Null or empty values are
        /// stored as given.
        /// </summary>
        internal Guid Gateway
        {
            get { return _guidGateway; }
            set { _guidGateway = value; }
        }

        internal string GatewayName
        {
            get { return _stGatewayName; }
            set { _stGatewayName = value; }
        }

        internal LList<Tuple<string, string>> DescriptionsGw
        {
            get { return _descriptionsGw; }
            set { _descriptionsGw = value; }
        }

        internal string ElreviaAddress
        {
            get { return _stElreviaAddress; }
            set { _stElreviaAddress = value; }
        }

        internal string Identifier
        {
            get { return _stIdentifier; }
            set { _stIdentifier = value; }
        }

        internal LList<Tuple<string, string>> DescriptionsPlc
        {
            get { return _descriptionsPlc; }
            set { _descriptionsPlc = value; }
        }

        internal DeviceTrackingMode AddDeviceMode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public override string ToString()
        {
            // Only the identifier is returned, so any control that shows this object through
            // ToString shows the identifier. An unset identifier shows as an empty string.
            return _stIdentifier;
        }
    }


    /// <summary>
    /// Implements the <see cref="IScanInformation"/> for the local communication.
    /// </summary>
    class LocalScanInfo : IScanInformation
    {
        /// <summary>
        /// The device name.
        /// </summary>
        private string _stDeviceName = string.Empty;
        /// <summary>
        /// The IP address and port in form xxx.xxx.xxx.xxx:xxxx.
        /// </summary>
        private string _stIPAddressAndPort = string.Empty;
        /// <summary>
        /// The target identifier.
        /// </summary>
        private string _stTargetID = string.Empty;
        /// <summary>
        /// The target name.
        /// </summary>
        private string _stTargetName = string.Empty;
        /// <summary>
        /// The target type.
        /// </summary>
        private string _stTargetType = string.Empty;
        /// <summary>
        /// The vendor of the target.
        /// </summary>
        private string _stTargetVendor = string.Empty;
        /// <summary>
        /// The target version.
        /// </summary>
        private string _stTargetVersion = string.Empty;
        
        /// <summary>
        /// Creates an instance of a <see cref="LocalScanInfo"/>.
        /// </summary>
        internal LocalScanInfo()
        {
        }
        
        /// <summary>
        /// Creates an instance of a <see cref="LocalScanInfo"/>.
        /// </summary>
        /// <param name="stDeviceName">The device name.</param>
        /// <param name="stIPAddressAndPort">The IP address and port in form xxx.xxx.xxx.xxx:xxxx.</param>
        /// <param name="stTargetID">The target identifier.</param>
        /// <param name="stTargetName">The target name.</param>
        /// <param name="stTargetType">The target type.</param>
        /// <param name="stTargetVendor">The vendor of the target.</param>
        /// <param name="stTargetVersion">The target version.</param>
        internal LocalScanInfo(string stDeviceName, string stIPAddressAndPort, string stTargetID,
                               string stTargetName, string stTargetType, string stTargetVendor, string stTargetVersion)
        {
            // Values are stored unchanged. The address is not checked against the
            // xxx.xxx.xxx.xxx:xxxx form described above, so a value without a port, or null, is
            // kept as is.
            _stDeviceName = stDeviceName;
            _stIPAddressAndPort = stIPAddressAndPort;
            _stTargetID = stTargetID;
            _stTargetName = stTargetName;
            _stTargetType = stTargetType;
            _stTargetVendor = stTargetVendor;
            _stTargetVersion = stTargetVersion;
        }

        #region IScanInformation Members

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        public string DeviceName
        {
            get { return _stDeviceName; }
            set { _stDeviceName = value; }
        }

        /// <summary>
        /// Gets or sets the IP address and port.
        /// </summary>
        /// <remarks>Format is xxx.xxx.xxx.xxx:xxxx (if port is used).</remarks>
        public string IPAddressAndPort
        {
            get { return _stIPAddressAndPort; }
            set { _stIPAddressAndPort = value; }
        }

        /// <summary>
        /// Gets or sets the unique target identifier.
        /// </summary>
        /// <remarks>A target identifier can be any string that identifies a target.
        /// Under Linux, it is the read serial number. Under Windows, it's the CPU ID.</remarks>
        public string TargetID
        {
            get { return _stTargetID; }
            set { _stTargetID = value; }
        }

        /// <summary>
        /// Gets or sets the name of a target.
        /// </summary>
        /// <remarks>In case of a runtime system (HardwareUnit object), The target name is the name of the 
        /// HardwareUnit instance. If like SysTargetM1RTS does not derive the name of the HardwareUnit instance
        /// from the HardwareType property of the HardwareUnit, it must deliver this name.<para/> 
        /// An Engineering Target does not have a TragetName. In that case the name of the target should be the name of the PLC. 
        /// SysTargetMM delivers it this way.</remarks>
        public string TargetName
        {
            get { return _stTargetName; }
            set { _stTargetName = value; }
        }

        /// <summary>
        /// Gets or sets the type of a target.
        /// </summary>
        /// <remarks>In case of a runtime system (HardwareUnit object), the target type is the HardwareType of
        /// the HardwareUnit. The HardwareType is the 32-Bit value, that the HardwareIdentificationType property was associated with
        /// in the ActiveX-Document that was created for it by the HardwareUnit.<para/>
        /// An Engineering Target does not have a TargetType. SysTargetMM delivers this property in this case ant the
        /// HardwareIdType is "SoftMotion Runtime"</remarks>
        public string TargetType
        {
            get { return _stTargetType; }
            set { _stTargetType = value; }
        }

        /// <summary>
        /// Gets or sets the vendor of the target.
        /// </summary>
        public string TargetVendor
        {
            get { return _stTargetVendor; }
            set { _stTargetVendor = value; }
        }

        /// <summary>
        /// Gets or sets the version of the target.
        /// </summary>
        public string TargetVersion
        {
            get { return _stTargetVersion; }
            set { _stTargetVersion = value; }
        }
        #endregion
    }

    /// <summary>
    /// Gives information for the NodeResolverSelect event.
    /// </summary>
    public class NodeResolverInfo
    {
        /// <summary>
        /// The target description.
        /// </summary>
        private ITargetDescription _target;

        /// <summary>
        /// Gets or sets the TargetDescription.
        /// </summary>
        public ITargetDescription TargetDescription
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// the internet protocol address of the gateway.
        /// </summary>
        private System.Net.IPAddress _ip;
        /// <summary>
        /// the tcp port of the gateway.
        /// </summary>
        private ushort _usPort;
        /// <summary>
        /// The blockdriver type.
        /// </summary>
        private GwClient.BlockDriverType _blkDrvType;
        /// <summary>
        /// The blockdriver flags.
        /// </summary>
        private BlockDriverFlags _blkDrvFlags = BlockDriverFlags.ResolveBlkDrvAddressDirectly;
        /// <summary>
        /// The name of the device as it is configured at the server.
        /// </summary>
        private string _stName = string.Empty;
        /// <summary>
        /// The address of the device as it is configured at the server.
        /// </summary>
        private string _stAddress = string.Empty;
        /// <summary>
        /// The device address.
        /// </summary>
        private IDeviceAddress _address;
        /// <summary>
        /// Indicates whether the connected device will get the data of the provider.
        /// </summary>
        private bool _bIsActiveDevice;


        public NodeResolverInfo()
        {
            // With this constructor the block driver is SeACoP and the flags keep
            // ResolveBlkDrvAddressDirectly. IP stays null, port 0, name and address string empty,
            // Address null and IsActiveDevice false.
            _blkDrvType = GwClient.BlockDriverType.SeACoP;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="NodeResolverInfo"/>.
        /// </summary>
        /// <param name="ip">The IP address.</param>
        /// <param name="usPort">The TCP port.</param>
        /// <param name="blkDrvType">The blockdriver type.</param>
        /// <param name="blkDrvFlags">The blockdriver flags.</param>
        /// <param name="stName">The device name.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <param name="bIsActiveDevice">Indicates whether the connected device will get the data of the provider.</param>
        public NodeResolverInfo(System.Net.IPAddress ip, ushort usPort, GwClient.BlockDriverType blkDrvType, BlockDriverFlags blkDrvFlags, 
                                string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
        {
            _ip = ip;
            _usPort = usPort;
            _blkDrvType = blkDrvType;
            // The flags passed in replace the ResolveBlkDrvAddressDirectly initialiser.
            _blkDrvFlags = blkDrvFlags;
            _stName = stName;
            _address = deviceAddress;
            // AddressString is taken from deviceAddress.ToString() once, here. Nothing updates it
            // afterwards. With a null address it stays an empty string, not null.
            if (_address != null)
                _stAddress = deviceAddress.ToString();
            _bIsActiveDevice = bIsActiveDevice;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="NodeResolverInfo"/>.
        /// </summary>
        /// <param name="stName">The device name.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <param name="bIsActiveDevice">Indicates whether the connected device will get the data of the provider.</param>
        public NodeResolverInfo(string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
        {
            // This constructor leaves the block driver type at the enum's zero value, not SeACoP
            // as in the parameterless one. IP stays null, port 0, and the flags keep
            // ResolveBlkDrvAddressDirectly.
            _stName = stName;
            _address = deviceAddress;
            if (_address != null)
                _stAddress = deviceAddress.ToString();
            _bIsActiveDevice = bIsActiveDevice;
        }

        /// <summary>
        /// Gets or sets the blockdriver type.
        /// </summary>
        /// <remarks>The setting PropertyNode.BlockDriver is evaluated to set this value.</remarks>
        public GwClient.BlockDriverType BlockDriver
        {
            get { return _blkDrvType; }
            set { _blkDrvType = value; }
        }

        /// <summary>
        /// Gets or sets the blockdriver flags.
        /// </summary>
        public BlockDriverFlags BlockDriverFlags
        {
            get { return _blkDrvFlags; }
            set { _blkDrvFlags = value; }
        }

        /// <summary>
        /// The device will get the data of the provider.
        /// </summary>
        public bool IsActiveDevice
        {
            get { return _bIsActiveDevice; }
            set { _bIsActiveDevice = value; }
        }

        /// <summary>
        /// Gets or sets the IP property.
        /// </summary>
        public System.Net.IPAddress IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        /// <summary>
        /// Gets or sets the Port property.
        /// </summary>
        public ushort Port
        {
            // Port is a ushort, so the range is 0 to 65535. It stays 0 when a constructor does not
            // set it.
            get { return _usPort; }
            set { _usPort = value; }
        }

        /// <summary>
        /// Gets the name of the device as it is configured at the server.
        /// </summary>
        public string NodeName
        {
            // NodeName, AddressString and Address have no setters. They keep the values fixed by
            // the constructor.
            get { return _stName; }
        }

        /// <summary>
        /// Gets the address of the device as it is configured at the server.
        /// </summary>
        public string AddressString
        {
            get { return _stAddress; }
        }

        /// <summary>
        /// Gets the device address.
        /// </summary>
        public IDeviceAddress Address
        {
            // May be null. AddressString is then an empty string.
            get { return _address; }
        }
    }
}
