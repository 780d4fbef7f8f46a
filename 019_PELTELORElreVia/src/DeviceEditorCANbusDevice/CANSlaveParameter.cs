using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.SdoRanges;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>
    /// The CANSlaveParameter class stores the settings of a CAN slave device
    /// </summary>
    public class CANSlaveParameter
    {
        #region Private fields
        private CANObjectDictionary _OD;
        private uint _uiNodeID;
        private CODB_Database _database = null;
        private List<uint> _lProfiles;
        #endregion

        #region Public Properties
        /// <summary>
        /// true if the configuration was changed
        /// </summary>
        public bool bChanged;

        /// <summary>
        /// Reference of the CAN slave editor
        /// </summary>
        public CANBusLocalDeviceEditor Editor;

        /// <summary>
        /// true if device description containing this objects device structure is available
        /// </summary>
        public bool IsDevdescAvailable { get; private set; }

        /// <summary>
        /// Node-ID of the slave
        /// </summary>
        public uint uiNodeID
        {
            get { return _uiNodeID; }
            set
            {
                // A changed node ID discards the loaded database and builds a fresh one, but only
                // if one was already built; otherwise it stays lazy until Database is read. Note
                // the rebuild runs before _uiNodeID is assigned, so the new database sees the old
                // value.
                if (_uiNodeID != value && _database != null)
                {
                    _database = null;
                    UpdateDatabase();
                }
                _uiNodeID = value;
            }
        }

        /// <summary>
        /// Database of the profiles used by the slave
        /// </summary>
        public CODB_Database Database 
        { 
            // Recomputes the profile list on every read so the database follows the current device
            // type object and safety flag.
            get
            {
                UpdateProfiles();
                UpdateDatabase();
                return _database;
            }
        }

        /// <summary>
        /// Device type of the slave
        /// </summary>
        public uint uiDeviceType;

        /// <summary>
        /// Name of the vendor
        /// </summary>
        public string stVendorName;

        /// <summary>
        /// Name of the product
        /// </summary>
        public string stProductName;

        /// <summary>
        /// access right of the node id parameter
        /// </summary>
        public AccessRight nodeIdAccess;

        /// <summary>
        /// access right of the vendor name parameter
        /// </summary>
        public AccessRight vendorNameAccess;

        /// <summary>
        /// access right of the vendor number
        /// </summary>
        public AccessRight VendorNumberAccess;

        /// <summary>
        /// access right of the product name parameter
        /// </summary>
        public AccessRight ProductNameAccess;

        /// <summary>
        /// access right of the product number
        /// </summary>
        public AccessRight ProductNumberAccess;

        /// <summary>
        /// access right of the revision number
        /// </summary>
        public AccessRight RevisionNumberAccess;

        /// <summary>
        /// Namespace of the the datatype of the object dictionary object, that the output/input configuration is mapped to.
        /// </summary>
        public string DatatypeNamespace { get; set; } = "_3SCSS";

        /// <summary>
        /// io range helper which is responsible for managing io range objects
        /// </summary>
        public IoRangeHelper IoRangeMgr;

        /// <summary>
        /// sdo range helper which is repsonsible for managing sdo range objects of the user interface
        /// </summary>
        public SdoRangeHelper SdoRangeMgr;

        /// <summary>
        /// Object Dictionary of the slave
        /// </summary>
        public CANObjectDictionary OD
        {
            get 
            {
                return _OD; 
            }
            set 
            { 
                // Unsubscribe from the old dictionary before replacing it, so a discarded
                // dictionary can no longer raise changes on this slave.
                if(_OD != null)
                    _OD.ODChanged -= new ODChangedHandler(_OD_ODChanged);
                _OD = value;
                if (_OD != null)
                    _OD.ODChanged += new ODChangedHandler(_OD_ODChanged);
            }
        }

        /// <summary>
        /// Shared converters, resolved once per process from the language model manager at type
        /// initialisation.
        /// </summary>
        public static readonly IConverterFromIEC2 conFromIEC = (IConverterFromIEC2)APEnvironment.LanguageModelMgr.GetConverterFromIEC();
        public static readonly IConverterToIEC4 convToIEC = (IConverterToIEC4)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.GloballyQualified);

        /// <summary>
        /// handle of the project containing the device
        /// </summary>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// object guid of the associated device
        /// </summary>
        public Guid ObjectGuid { get; private set; }



        /// <summary>
        /// true if the slave is a safety device
        /// </summary>
        public virtual bool IsSafety { get { return false; } }
        #endregion

        #region Constructor
        /// <summary>
        /// This constructor initializes a CANSlaveParameter project object
        /// </summary>
        /// <param name="editor">
        /// Type of the CANBusLocalDeviceEditor class, see description of the editor variable.
        /// </param>
        public CANSlaveParameter(CANBusLocalDeviceEditor editor) 
        {
            Editor = editor;
            // Without an editor (as in the checker), the project handle and object guid keep their
            // defaults and IsDevdescAvailable stays false.
            if (editor != null && editor.ConnectorEditorFrame != null)
            {
                IDeviceObject oDevice = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                if (oDevice != null)
                {
                    ProjectHandle = oDevice.MetaObject.ProjectHandle;
                    ObjectGuid = oDevice.MetaObject.ObjectGuid;
                    IsDevdescAvailable = APEnvironment.DeviceRepository.GetDevice(oDevice.DeviceIdentification) != null;
                }
            }

            // Helpers are created even without an editor, so ReadConfig and SaveConfig can always
            // use them.
            IoRangeMgr = new IoRangeHelper(this);
            SdoRangeMgr = new SdoRangeHelper(this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Checks if object index is configured on slave
        /// </summary>
        /// <param name="uiIndex">Index to check</param>
        /// <returns>
        /// True when given index was configured
        /// </returns>
        public virtual bool CheckObjectExisting(uint uiIndex)
        {
            // An index counts as configured if the dictionary holds it or if either the IO or SDO
            // range helper claims it.
            CANObjectDictionary od = OD;
            if (od == null || od.GetObject(uiIndex) == null)
            {
                if (IoRangeMgr != null && IoRangeMgr.CheckObjectExisting(uiIndex))
                    return true;

                if (SdoRangeMgr != null && SdoRangeMgr.CheckObjectExisting(uiIndex))
                    return true;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the slave settings, the object dictionary and the IO and SDO ranges from the connector
        /// </summary>
        /// <param name="con">
        /// Type of IConnector.
        /// </param>
        public virtual void ReadConfig(IConnector con)
        {
            // read configuration options
            ConfiguratorOptions options = new ConfiguratorOptions(con);

            IParameter par;
            //read device specific configuration data
            if (con.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_NODEID))
            {
                par = con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_NODEID);
                uint uiTmp;
                // An empty or non-numeric node ID leaves the previous value unchanged; the access
                // right is read anyway.
                if (!string.IsNullOrEmpty(par.Value) && uint.TryParse(par.Value, out uiTmp))
                    uiNodeID = uiTmp;
                nodeIdAccess = par.GetAccessRight(false);
            }
            if (con.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_VENDORDNAME))
            {
                par = con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_VENDORDNAME);
                if (!string.IsNullOrEmpty(par.Value))
                    stVendorName = par.Value.Replace("'", "");
                vendorNameAccess = par.GetAccessRight(false);
            }
            if (con.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_PRODUCTNAME))
            {
                par = con.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_PRODUCTNAME);
                if (!string.IsNullOrEmpty(par.Value))
                    stProductName = par.Value.Replace("'", "");
                ProductNameAccess = par.GetAccessRight(false);
            }

            //read additional options
            VendorNumberAccess = AccessRight.Write | AccessRight.Read;
            ProductNumberAccess = AccessRight.Write | AccessRight.Read;
            RevisionNumberAccess = AccessRight.Write | AccessRight.Read;

            if (options.VendorNumberReadOnly)
                VendorNumberAccess = AccessRight.Read;
            if (options.ProductNumberReadOnly)
                ProductNumberAccess = AccessRight.Read;
            if (options.RevisionNumberReadOnly)
                RevisionNumberAccess = AccessRight.Read;

            DatatypeNamespace = options.ConfigTypesNamespace;

            // The dictionary is fully loaded before assignment so the change handler is attached
            // only to a complete dictionary.
            CANObjectDictionary od = new CANObjectDictionary();
            od.LoadFromConfig(con);
            OD = od;

            //Read IO-Range Settings
            IoRangeMgr.ReadConfig(con);

            //Read SDO-Range Settings
            SdoRangeMgr.ReadConfig(con);
        }

        /// <summary>
        /// Writes the slave settings, the IO and SDO ranges and the object dictionary into the connector
        /// </summary>
        /// <param name="contomodify">
        /// Type of IConnector.
        /// </param>
        public virtual void SaveConfig(IConnector contomodify)
        {
            SaveGeneralSettings(contomodify);
            IoRangeMgr.SaveConfig(contomodify);
            SdoRangeMgr.SaveConfig(contomodify);
           
            // OD must have been set, for example by ReadConfig, or this throws.
            OD.SaveToConfig(this, contomodify);
        }

        /// <summary>
        /// Marks the configuration as changed when the connector can be obtained; otherwise, unless
        /// told not to, the editor is reloaded and null is returned.
        /// </summary>
        internal IConnector SetProjectChange(bool reloadOnError = true)
        {
            IConnector con = Editor?.ConnectorEditorFrame?.GetConnector(Editor.ConnectorId) as IConnector;
            if (con == null)
            {
                if (reloadOnError)
                    Editor?.ConnectorEditorFrame?.Editor.Reload();
            }
            else
                bChanged = true;

            return con;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when the dictionary was changed
        /// </summary>
        protected virtual void _OD_ODChanged(object sender, ODObjectEventArgs e)
        {
            // A null object means the whole dictionary changed; index 0x1000 holds the device type
            // from which the extra profile is derived.
            if (e.Object == null || e.Object.Index == 0x1000)
            {
                UpdateProfiles();
                UpdateDatabase();
            }
            // Object 0x1008 mirrors the product name, but only when it is a visible string.
            if (e.Object != null && e.Object.Index == 0x1008)
            {
                ISimpleObject so = e.Object as ISimpleObject;
                if (so != null && so.DataType == DataTypes.VISIBLE_STRING)
                    stProductName = so.DefaultValue;
            }

            SetProjectChange();
        }

        #endregion

        #region Private Methods

        private void SaveGeneralSettings(IConnector contomodify)
        {
            if (contomodify.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_NODEID))
                contomodify.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_NODEID).Value = this.uiNodeID.ToString();
            if (contomodify.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_VENDORDNAME))
                contomodify.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_VENDORDNAME).Value = "'" + this.stVendorName + "'";
            if (contomodify.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_PRODUCTNAME))
                contomodify.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_PRODUCTNAME).Value = "'" + this.stProductName + "'";
        }

        private void UpdateDatabase()
        {                        
            // Profiles are unloaded all at once if any loaded one is no longer wanted; then every
            // wanted profile is loaded again. Relies on _lProfiles having been set by
            // UpdateProfiles first.
            if (_database == null)
                _database = new CODB_Database(this);

            foreach(uint profile in _database.CurrentProfiles)
                if (!_lProfiles.Contains(profile))
                {
                    _database.UnloadProfiles();
                    break;
                }

            foreach (uint profile in _lProfiles)
                _database.LoadProfile(profile);
        }

        private void UpdateProfiles()
        {
            // Profile 301 is always present; 304 is added for safety slaves.
            _lProfiles = new List<uint>()
            {
                301u,
            };

            if(IsSafety)
                _lProfiles.Add(304u);

            if (_OD != null)
            {
                ISimpleObject so = OD.GetObject(0x1000u) as ISimpleObject;
                if (so != null)
                {
                    uint uiProfile = ODValueConverter.GetUIntValue(so, 0);
                    // Only the low 16 bits of the device type are the profile number, e.g.
                    // 0x00020191 gives 0x0191 = 401. Zero adds no profile.
                    uiProfile = uiProfile & 65535;
                    if (uiProfile != 0)
                        _lProfiles.Add(uiProfile);
                }
            }
        }
        #endregion
    }
}
