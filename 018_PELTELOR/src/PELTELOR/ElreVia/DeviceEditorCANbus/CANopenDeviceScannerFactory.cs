/*
 * Implements the CANopen bus-scan plug-in. It tells the scan dialog which device types it serves
 * and what extra per-device parameters (node ID, device type, module ident number and position) a
 * scan row carries. It then turns the flat scan result into a header/module tree, looks up
 * matching device descriptions in the repository and EDS files, and matches scanned rows to
 * existing project objects. State is carried between calls: Enabled caches whether the selected
 * manager has a safety connector, and FindMatchingDevdescs records whether the last header lookup
 * was profile-based, which FindMatchingHeaderDevice later reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.CanEdsFile;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Scanner factory for CANopen managers. Its instance fields hold results of earlier calls, so
	/// the order in which the host calls Enabled, ScanDevicesToTree and FindMatchingDevice affects
	/// the outcome.
	/// </summary>
	[ TypeGuid("{EFE7B717-27E9-452f-9C3D-FE965FFDA961}") ]
    public class CANopenDeviceScannerFactory : IDeviceScannerFactory, IScannerBusPositionIndependent, IDeviceScannerTree2
    {

        /// <summary>
        /// Used only by SaveData to write a scanned node ID into a device's connector.
        /// </summary>
        private readonly CANConfigurationManager _configmanager = new CANConfigurationManager();
        /// <summary>
        /// Set by FindMatchingDevdescs when the scanned header supplied a parseable device type.
        /// FindMatchingHeaderDevice reads it later, so a match uses whatever the most recent header
        /// lookup left here.
        /// </summary>
        private bool _bProfileBasedScan;
		/// <summary>
		/// Cached by Enabled from the selected manager. When true, safe remote device descriptions
		/// are also offered as candidates in FindMatchingDevdescs and passed on to the
		/// preferred-description choice.
		/// </summary>
		private bool _bSafety;

        
		#region IScanner Members

        /// <summary>
        /// Returns true with bMatch set only for a CANopen manager. With no primary project, no
        /// single selected node, or a selection that is not an IDeviceObject2, it still enables
        /// scanning; only a resolvable device lets CANHelper decide.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = false;
            // only for CANbus devices
            if (iDeviceType == CANConstants.CANOPEN_MANAGER)
            {
                bMatch = true;

                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    return true;
                ISVNode[] selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (selectedSVNodes == null || selectedSVNodes.Length != 1)
                    return true;
                IDeviceObject2 dev = DeviceObjectHelper.GetDeviceObject(selectedSVNodes[0].GetObjectToRead()) as IDeviceObject2;
                if (dev != null)
                {
                    // Side effect: the safety flag is refreshed only on this path, so a previous
                    // value survives when the device cannot be resolved.
                    IConnector safetyConnector = CANHelper.GetSafetyManagerConnector(dev);
                    _bSafety = safetyConnector != null;
                    // Check if the selected node support ScanBus
                    return CANHelper.IsDeviceScanSupported(dev);
                }
                return true;

            }

            return false;
        }
        /// <summary>
        /// Accepts the inclusive range CAN_TYPE to CAN_MODULE plus the safe remote device type;
        /// every other type is rejected.
        /// </summary>
        public bool GetMatch(int iDeviceType)
        {
            // only for CANbus devices
            if ((iDeviceType >= CANConstants.CAN_TYPE && iDeviceType <= CANConstants.CAN_MODULE)
                || iDeviceType == CANConstants.SAFE_REMOTE_DEVICE)
                return true;
            return false;
        }

        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            // no inputfield available
            return true;
        }

        public List<System.Windows.Forms.Control> GetAdditionalControls(int iDeviceType)
        {
            // no controls
            return new List<Control>();
        }

        /// <summary>
        /// Parameter ID 100 means different things by device type: the visible node ID column for
        /// remote and safe remote devices, but the hidden module ident number for modules. All
        /// later lookups by 100L depend on this split.
        /// </summary>
        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            if (iDeviceType == CANConstants.REMOTE_DEVICE || iDeviceType == CANConstants.SAFE_REMOTE_DEVICE)
            {
                List<DeviceScanAdditionalParameters> list = new List<DeviceScanAdditionalParameters>();

                // Parameter: NodeID
                DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
                // Column 2 shows the node ID in the scan table; the hidden entries use -1 and have
                // no column.
                param.nColumnIndex = 2;
                param.stColumnName = Strings.TreetableColumnNodeId;
                param.lParameterID = 100L;
                param.wType = 4;
                param.factory = this;
                param.stValue = "";

                list.Add(param);

                // Parameter DeviceType: not visible for user, but required for matching
                param = new DeviceScanAdditionalParameters();
                param.nColumnIndex = -1;
                param.stColumnName = "Device Type";
                param.lParameterID = CANConstants.CAN_DEVICE_DEVICETYPE;
                param.wType = 4;
                param.factory = this;
                param.stValue = "";
                param.bHidden = true;

                list.Add(param);

                return list;
            }

            // Module rows carry two hidden values: the ident number (ID 100) and the slot position
            // (ID 101), which FindMatchingModuleDevice compares with the object's index.
            if (iDeviceType == CANConstants.CAN_MODULE)
            {
                List<DeviceScanAdditionalParameters> list = new List<DeviceScanAdditionalParameters>();

                DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
                param.nColumnIndex = -1;
                param.stColumnName = "ModuleID";
                param.lParameterID = 100L;
                param.wType = 4;
                param.factory = this;
                param.stValue = "";
                param.bHidden = true;

                list.Add(param);

                param = new DeviceScanAdditionalParameters();
                param.nColumnIndex = -1;
                param.stColumnName = "ModulePos";
                param.lParameterID = 101L;
                param.wType = 4;
                param.factory = this;
                param.stValue = "";
                param.bHidden = true;

                list.Add(param);

                return list;

            }
            // no other parameter available
            return new List<DeviceScanAdditionalParameters>();
        }

        /// <summary>
        /// Returns false for a null device or one without connectors. Only parameter 100 is acted
        /// on; an empty list or one without it returns true. A value that is not a byte (e.g. "300"
        /// or "") fails the whole save.
        /// </summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            if (device == null || device.Connectors.Count == 0)
                return false;

            // search the parameter which value should be saved
            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                if (param.lParameterID == 100L)
                {
                    byte rack = 0;
                    
                    if (byte.TryParse(param.stValue, out rack))
                    {
                        // set the nodeid parameter of the connector
						if(device.DeviceIdentification is IModuleIdentification || _configmanager.SetNodeID(device, rack))
							continue; 
                        return false; 
                    }
                    return false;
                }
            }
            return true;
        }

        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            return true;
        }

        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {

        }

        public bool IdentifyButtonAvailable(int iDeviceType) { return false; }

        public bool NominateButtonAvailable(int iDeviceType) { return false; }

        public bool UploadDeviceDescriptionAvailable(int iDeviceType) { return false; }

        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            return string.Empty;
        }

        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            return new byte[0];
        }

        /// <summary>
        /// Builds the scanned device ID as uppercase hex vendor and product with no prefix, e.g.
        /// vendor 418 and product 48 give "1A2_30". FindMatchingDevdescs splits this form on '_'.
        /// </summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return iVendorID.ToString("X") + "_" + iProductID.ToString("X");
        }

        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc) { return false; }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc) { return false; }

		public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc) { }
		#endregion

		#region IScannerHost Members

		/// <summary>
		/// Matching relies on node ID or module position rather than bus position, so the host may
		/// match devices regardless of where they appear on the bus.
		/// </summary>
		public bool BusPositionIndependent
		{
			get { return true; }
		}
        /// <summary>
        /// Walks the candidates in order and picks the first whose description ID equals the
        /// scanned type (case-insensitive) and whose remote connector node ID equals the scanned
        /// node ID string exactly.
        /// </summary>
        private Guid FindMatchingHeaderDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids)
        {
          
            foreach (Guid configObjectGuid in MatchingObjectGuids)
            {
                //Compare the node-id
                IDeviceObject devObject = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObjectGuid));
				if (devObject != null && devObject.DeviceIdentification.Id.ToUpperInvariant().Equals(scannerDeviceItem.DeviceType.ToUpperInvariant()))
				{
					IConnector remoteConnector = CANHelper.GetRemoteDeviceConnector(devObject);
					// check if device contains node-id, else it would be a safety device
					if (remoteConnector == null || !remoteConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
						continue;

					DeviceScanAdditionalParameters nodeIdParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 100L);
					if (nodeIdParam != null && nodeIdParam.stValue.Equals(remoteConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value))
					{
						if (!_bProfileBasedScan)
							return configObjectGuid;
						// In a profile-based scan the device type must also agree. A mismatch
						// returns Guid.Empty at once instead of trying further candidates, since
						// the node ID already picked this object.
						DeviceScanAdditionalParameters deviceTypeParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, CANConstants.CAN_DEVICE_DEVICETYPE);
						if(deviceTypeParam != null && !CheckDeviceType(deviceTypeParam, remoteConnector))
							return Guid.Empty;
						return configObjectGuid;
					}
				}
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Uses the hidden position parameter (101). A missing or non-numeric position gives
        /// Guid.Empty.
        /// </summary>
        private Guid FindMatchingModuleDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids)
        {
            DeviceScanAdditionalParameters modulePosParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 101L);
            if (modulePosParam == null)
                return Guid.Empty;

            int modulePos;
            if (int.TryParse(modulePosParam.stValue, out modulePos))
            {
                foreach (Guid configObjectGuid in MatchingObjectGuids)
                {
                    // compare the position of the module
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObjectGuid);
                    if (DeviceObjectHelper.GetDeviceObject(metaObject) != null && modulePos == metaObject.Index)
                    {
                        // The first object at the same index decides the result: if its module
                        // identity does not match, the search stops instead of looking at later
                        // candidates.
                        if (!CheckModuleEquality(scannerDeviceItem, nProjectHandle, configObjectGuid))
                            break;
                        return configObjectGuid;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Rows without additional parameters cannot be matched. Headers dispatch by node ID,
        /// modules by position, and any other device type yields Guid.Empty.
        /// </summary>
        public Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids)
        {
            if (scannerDeviceItem.AdditionalParams == null)
                return Guid.Empty;

            bool bHeader = scannerDeviceItem.iDeviceType == CANConstants.REMOTE_DEVICE || scannerDeviceItem.iDeviceType == CANConstants.SAFE_REMOTE_DEVICE;
            bool bModule = scannerDeviceItem.iDeviceType == CANConstants.CAN_MODULE;

            if (bHeader)
                return FindMatchingHeaderDevice(scannerDeviceItem, nProjectHandle, MatchingObjectGuids);
            if (bModule)
                return FindMatchingModuleDevice(scannerDeviceItem, nProjectHandle, MatchingObjectGuids);
            return Guid.Empty;
        }

        /// <summary>
        /// Linear search returning the first parameter with the ID, or null. The list itself must
        /// not be null.
        /// </summary>
        private static DeviceScanAdditionalParameters GetAdditionalParameter(List<DeviceScanAdditionalParameters> lParams, long lParamID)
        {
            foreach (DeviceScanAdditionalParameters param in lParams)
            {
                if (param.lParameterID == lParamID)
                    return param;
            }
            return null;
        }

        /// <summary>
        /// Opens the EDS of the module's parent device and checks whether any EDS module ID for the
        /// scanned ident number equals the stored module ID plus one. Any exception, such as an
        /// object without a numeric module identification, results in false.
        /// </summary>
        private bool CheckModuleEquality(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid configObjectGuid)
        {
            bool bEqual = false;
            try
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, configObjectGuid);
                if (metaObject == null)
                    return false;
                IModuleIdentification moduleIdent = DeviceObjectHelper.GetDeviceObject(metaObject).DeviceIdentification as IModuleIdentification;
                IMetaObject parentObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, metaObject.ParentObjectGuid);
                DeviceScanAdditionalParameters identNrParam = GetAdditionalParameter(scannerDeviceItem.AdditionalParams, 100L);
                if (identNrParam != null)
                {
                    EDSFileHelper edsHelper = new EDSFileHelper(parentObject);
                    ICanEdsFile6 eds = edsHelper.OpenEdsFile() as ICanEdsFile6;
                    ushort identNr;
                    if (eds != null && ushort.TryParse(identNrParam.stValue, out identNr))
                    {
                        ushort moduleId = ushort.Parse(moduleIdent != null ? moduleIdent.ModuleId : null);
                        foreach (ushort id in eds.GetModuleIdsByIdentNr(identNr))
                        {
                            // Stored module IDs are one lower than the EDS numbering: EDS ID 3
                            // matches ModuleId "2". GetModuleDevdescs applies the same shift by
                            // subtracting 1.
                            if (id == moduleId + 1)
                            {
                                bEqual = true;
                                break;
                            }
                        }
                    }
                }
                return bEqual;
            }
            catch {}
            return bEqual;
        }

        /// <summary>
        /// Always reports equality, so no per-parameter check is done here.
        /// </summary>
        public bool GetParameterEquality(DeviceScanAdditionalParameters parameter, int nProjectHandle, Guid ConfigObjectGuid)
        {
            return true;
        }

        /// <summary>
        /// Collects repository descriptions for a scanned remote or safe remote header. Results are
        /// split into exact matches (ID prefix equals the scanned ID) and similar ones (ID prefix
        /// equals the decimal form). Any exception returns whatever was gathered so far, and other
        /// device types give an empty list.
        /// </summary>
        public List<IDeviceDescription> FindMatchingDevdescs(IScannedDevice scannerItem)
        {
            List<IDeviceDescription> exact = new List<IDeviceDescription>();
            List<IDeviceDescription> similar = new List<IDeviceDescription>();
            try
            {
                string stDevIdWithoutRev = string.Empty;
				uint iVendor, iProdCode;
				string[] arrayID = scannerItem.DeviceID.Split(new char[] { '_' });
				if (arrayID.Length >= 2 && uint.TryParse(arrayID[0], NumberStyles.AllowHexSpecifier, null, out iVendor) && uint.TryParse(arrayID[1], NumberStyles.AllowHexSpecifier, null, out iProdCode))
				{
					// Decimal concatenation without a separator: "1A2_30" gives vendor 418 and
					// product 48, so the prefix is "41848". Unparseable IDs leave it empty, which
					// disables similar matching.
					stDevIdWithoutRev = iVendor.ToString() + iProdCode.ToString();
				}

	            //Search for EDS-Files which match the scanned device
                if (scannerItem.DeviceType == CANConstants.REMOTE_DEVICE || scannerItem.DeviceType == CANConstants.SAFE_REMOTE_DEVICE)
                {
					// Reset for every header so a previous row's profile mode does not carry over.
					// It becomes true only if the device type parameter converts without error.
					_bProfileBasedScan = false;
                    uint uiDeviceType = 0;

					DeviceScanAdditionalParameters deviceTypeParam = GetAdditionalParameter(scannerItem.AdditionalParams, CANConstants.CAN_DEVICE_DEVICETYPE);
					if(deviceTypeParam != null)
					{
						try
						{
							if(!string.IsNullOrEmpty(deviceTypeParam.stValue))
							{
								object convertedValue;
								TypeClass type;
								// The device type value is parsed by the IEC converter. A failure
								// is swallowed and leaves the scan non-profile-based with type 0.
								APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(deviceTypeParam.stValue, out convertedValue, out type);
													
								uiDeviceType = Convert.ToUInt32(convertedValue);
								_bProfileBasedScan = true;
							}
						}
						catch{}
						
					}
					
                    foreach (IDeviceDescription devdesc in APEnvironment.DeviceRepository.GetAllDevices())
                    {
                        // Plain remote device descriptions are always eligible; safe remote ones
                        // only when the selected manager has a safety connector.
                        if (devdesc.DeviceIdentification.Type != CANConstants.REMOTE_DEVICE && !(_bSafety && devdesc.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE))
                            continue;

                        if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(scannerItem.DeviceID.ToUpperInvariant()))
                        {
							// Descriptions whose ID ends in "_DCF" (case-sensitive) are skipped in
							// both lists.
							if (!devdesc.DeviceIdentification.Id.EndsWith("_DCF"))
								exact.Add(devdesc);
                        }
						else if(!string.IsNullOrEmpty(stDevIdWithoutRev) && devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(stDevIdWithoutRev))
                        {
							if (!devdesc.DeviceIdentification.Id.EndsWith("_DCF"))
								similar.Add(devdesc);
                        }
                    }

					// In profile mode the description's CANopen device type (object 0x1000) must
					// equal the scanned one. Exact matches are tried first and similar ones only
					// if none fit. If nothing fits, the unfiltered lists are kept.
					if(_bProfileBasedScan)
					{
						// first filter by absolute match
						List<IDeviceDescription> usefulDevdescList = new List<IDeviceDescription>();
						foreach (IDeviceDescription devdesc in exact)
						{
							if(CheckDeviceType(uiDeviceType, devdesc))
								usefulDevdescList.Add(devdesc);
						}
						// find match in similar
						if(usefulDevdescList.Count == 0)
							usefulDevdescList.AddRange(similar.Cast<IDeviceDescription>().Where(devdesc => CheckDeviceType(uiDeviceType, devdesc)));
						// if we found a match, then only our devices should show up
						if (usefulDevdescList.Count > 0)
						{
							exact.Clear();
							similar.Clear();
							exact.AddRange(usefulDevdescList);
						}
					}
                    // Similar descriptions are a fallback only when no exact one remains.
                    if (exact.Count == 0)
                        exact.AddRange(similar);

					if (exact.Count > 0) // set id even if a similar eds is used
					{
						// Rewrites the scanned row's ID to the first candidate's ID, so later
						// steps see the description ID instead of the "vendor_product" form.
						scannerItem.DeviceID = exact[0].DeviceIdentification.Id;
					}
                }
            }
            catch {}
            return exact;
        }

        /// <summary>
        /// Finds module descriptions under the header's chosen description. The first ident number
        /// parameter (ID 100) is mapped through the header's EDS to module IDs, which are then
        /// matched against the module identifications in the repository. Failures and non-module
        /// rows give an empty list.
        /// </summary>
        private List<IDeviceDescription> GetModuleDevdescs(IScannedDevice headerStation, IScannedDevice module)
        {
            List<IDeviceDescription> matchList = new List<IDeviceDescription>();

			try
            {
                if ( module.DeviceType != CANConstants.CAN_MODULE )
					return matchList;
                IDeviceDescription devdescLocal;
 
				devdescLocal = headerStation.DevDesc;
				if (devdescLocal == null)
					return matchList;
				
				ICanEdsFile4 edsfilesLocal = EDSFileHelper.OpenEdsFile(devdescLocal);
				//search for module entries for identification list 
				List<string> moduleids = new List<string>();
                if (edsfilesLocal != null)
                {
                    foreach (DeviceScanAdditionalParameters param in module.AdditionalParams)
                    {
                        //Module ID (Parameter)
                        if (param.lParameterID == 100L)
                        {
                            ushort moduleId;
                            if (!ushort.TryParse(param.stValue, out moduleId))
                                break;
                            // EDS files offering the newer interface may map one ident number to
                            // several module IDs; older ones return a single ID, where 0 or less
                            // means not found.
                            if (edsfilesLocal is ICanEdsFile6)
                            {
                                foreach( ushort id in (edsfilesLocal as ICanEdsFile6).GetModuleIdsByIdentNr( moduleId ))
                                    moduleids.Add((id-1).ToString().ToUpperInvariant());
                                break;
                            }
                            else
                            {
								int id = edsfilesLocal.GetModuleIdByIdentNr(moduleId);
								// There exists no device with module id 0
								if (id <= 0)
									break;
                                moduleids.Add((id-1).ToString().ToUpperInvariant());
                                break;
                            }
                        }
                    }
                }

                if (moduleids.Count == 0)
					return matchList;
				//scan eds files for module entries
				foreach (IDeviceDescription moduleDevdesc in APEnvironment.DeviceRepository.GetAllDevices(devdescLocal.DeviceIdentification))
				{
					if (!(moduleDevdesc.DeviceIdentification is IModuleIdentification))
						continue;
					IModuleIdentification moduleinfo = (IModuleIdentification)moduleDevdesc.DeviceIdentification;
					// A description is added once for each entry in moduleids that equals its
					// module ID (case-insensitive), so duplicate IDs add it more than once.
					matchList.AddRange(moduleids.Where(stModuleId => moduleinfo.ModuleId.ToUpperInvariant().Equals(stModuleId)).Select(stModuleId => moduleDevdesc));
				}	
            }
            catch {}
            return matchList;
        }

        /// <summary>
        /// Reads the default value of object 0x1000 from the description's EDS and compares it
        /// numerically with the scanned type. A missing EDS, an empty value or a conversion error
        /// gives false.
        /// </summary>
        private static bool CheckDeviceType(uint uiDeviceType, IDeviceDescription devdesc)
		{
			ICanEdsFile5 eds = EDSFileHelper.OpenEdsFile(devdesc) as ICanEdsFile5;
			if(eds != null)
			{       
				try
				{
					IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					object convertedValue;
					TypeClass type;
					string stDeviceType = eds.GetDefaultValue(0x1000, -1);
					if(!string.IsNullOrEmpty(stDeviceType))
					{
						// EDS values use C-style hex such as "0x191"; rewriting to "16#191" lets
						// the IEC converter parse them.
						converter.GetInteger(stDeviceType.ToUpperInvariant().Replace("0X", "16#"), out convertedValue, out type);
											
						if(Convert.ToUInt32(convertedValue) == uiDeviceType)
							return true;
					}
				}
				catch{}
			}          	
			return false;
		}

		/// <summary>
		/// Compares the device type stored in the configured connector with the scanned value,
		/// after normalizing both to IEC hex. A missing parameter or a conversion error (including
		/// a null scanned value) counts as different.
		/// </summary>
		private static bool CheckDeviceType(DeviceScanAdditionalParameters deviceTypeParam, IConnector con)
        {
            IParameter devIdParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE);
			if(devIdParam != null)
			{       
				try
				{
					IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					object convertedValue;
					TypeClass type;
					converter.GetInteger(devIdParam.Value.ToUpperInvariant().Replace("0X", "16#"), out convertedValue, out type);
					uint eds = Convert.ToUInt32(convertedValue);

					converter.GetInteger(deviceTypeParam.stValue.ToUpperInvariant().Replace("0X", "16#"), out convertedValue, out type);
					
					if (Convert.ToUInt32(convertedValue) == eds)
						return true;
				}
				catch{}
			}          	
			return false;
        }
        #endregion

        #region IScannerTree Members

        /// <summary>
        /// Hands the selected devices to ScanDevicesToTree, which expects a
        /// List&lt;IScannedDevice&gt;.
        /// </summary>
        public IList<IScannedDevice> ScanDevicesToTreeAfterMultiSelect(IList<IScannedDevice> scannedDevices)
        {
            return ScanDevicesToTree(scannedDevices as List<IScannedDevice>);
        }

        /// <summary>
        /// Relies on scan order: every non-module row starts a new header, and each following
        /// module row is attached to the most recent header. Module rows before any header stay out
        /// of the returned list but are still labelled and indexed.
        /// </summary>
        private List<IScannedDevice> CreateTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> treeList = new List<IScannedDevice>();

            IScannedDevice parent = null;
            for(int i = 0; i<scannedDevices.Count; i++)
            {
                IScannedDevice scannedDevice = scannedDevices[i];
                if (scannedDevice.DeviceType == CANConstants.CAN_MODULE)
                {
                    if(parent != null)
                    {
                        parent.AddSubDevice(scannedDevice);
                        // Modules take over the header's device ID as it is at this point, before
                        // FindMatchingDevdescs may replace the header's ID.
                        scannedDevice.DeviceID = parent.DeviceID;
                    }
                    

                    // Every row starts as "not found"; ScanDevicesToTree overwrites the names only
                    // when descriptions are found.
                    scannedDevice.DeviceName = Strings.DeviceNotFound;
                    scannedDevice.DeviceTypeName = String.Empty;
                    DeviceScanAdditionalParameters identnrParam = GetAdditionalParameter(scannedDevice.AdditionalParams, 100L);
                    if (identnrParam != null)
                    {
                        IConverterFromIEC2 conv2 = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
                        if (conv2 != null)
                        {
                            object convertedValue;
                            TypeClass type;
                            conv2.GetInteger(identnrParam.stValue, out convertedValue, out type);
                            Int32 identnr = Convert.ToInt32(convertedValue);
                            // The ident number is shown in IEC hex, e.g. a value of 26 gives
                            // "Identity Number: 16#1A". This text is later wrapped in parentheses
                            // after the module's description name.
                            scannedDevice.DeviceTypeName = String.Format("Identity Number: 16#{0:X}", identnr);
                        }
                    
                    }
                }
                else
                {
                    parent = scannedDevice;
                    treeList.Add(scannedDevice);
                    
                    scannedDevice.DeviceName = Strings.DeviceNotFound;
                    scannedDevice.DeviceTypeName = String.Format("Vendor-ID: 16#{0:X}, Product Code: 16#{1:X}, Revision: 16#{2:X}", scannedDevice.VendorId, scannedDevice.ProductID, scannedDevice.Revision);
                }
                // Index records the position in the flat scan list, not in the tree.
                scannedDevice.Index = i;
            }

            return treeList;
        }
        /// <summary>
        /// Builds the tree first, then resolves each header's descriptions, and only then its
        /// modules. Module lookup reads the header's selected DevDesc, so headers without
        /// descriptions leave all their modules marked as errors. Each tree entry must implement
        /// IScannedDevice2.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> treeList = CreateTree(scannedDevices);

            foreach (IScannedDevice2 scannedDevice in treeList)
            {
                List<IDeviceDescription> list = FindMatchingDevdescs(scannedDevice);
                if (list.Count > 0)
                {
					// The preferred description is moved to the front of the list before it is
					// handed to the row.
					IDeviceDescription defaultDevdesc = DeviceDescriptionHelper.GetPreferredDeviceScanDevdesc(scannedDevice, list, _bSafety);
					if (defaultDevdesc != null)
					{
						list.Remove(defaultDevdesc);
						list.Insert(0, defaultDevdesc);
					}
                    scannedDevice.AddMultiDevDesc(list);
                    if (scannedDevice.DevDesc != null)
                    {
                        scannedDevice.DeviceName = scannedDevice.BuildIecIdentifier(scannedDevice.DevDesc.DeviceInfo.Name);
                        if (scannedDevice.DevDesc != null)
                            scannedDevice.DeviceTypeName = scannedDevice.DevDesc.DeviceInfo.Name + " (" + scannedDevice.DevDesc.DeviceIdentification.Version + ")";
                    }
                }
                else
                {
					// Headers without any candidate are flagged; their modules are still processed
					// and fail too, because no DevDesc is set.
					scannedDevice.DeviceError = true;
                }
                foreach (IScannedDevice2 submod in scannedDevice.SubDevices)
                {
                    List<IDeviceDescription> moduleList = GetModuleDevdescs(scannedDevice, submod);
                    if (moduleList.Count > 0)
                    {
                        submod.AddMultiDevDesc(moduleList);
                        submod.DeviceName = submod.BuildIecIdentifier(submod.DevDesc.DeviceInfo.Name);
                        // Combines the description name with the earlier text, e.g. "Name
                        // (Identity Number: 16#1A)".
                        submod.DeviceTypeName = submod.DevDesc.DeviceInfo.Name + " (" + submod.DeviceTypeName + ")";
                    }
                    else
                    {
                        submod.DeviceError = true;
                    }
                }
            }
            return treeList;
        }

        #endregion
    }
}
