/*
 * Builds, stores and maps the CANopen PDO configuration of one device for one direction, receive
 * or transmit, chosen at construction. PDOs are loaded into one working list, either from the
 * device's EDS object dictionary (LoadPDOFromEDS) or from the remote connector's host parameters
 * (LoadPDOFromConfig). SaveToConfig writes that list back as communication and mapping parameters.
 * CreateIOMapping turns the enabled mappings into I/O channel parameters on the master connector
 * and, for EDS files with modules, on each sub-module's connector. CreateAutoConfig chains these
 * steps: it reloads the config, generates PDOs from EDS default mappings or device profiles,
 * assigns COB-IDs, then saves and remaps when something changed; the static ConvertTo methods
 * rebuild a configuration at a new config version and carry module variable mappings across.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using System.Diagnostics;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// 
	/// </summary>
	public class PDOHelper
	{
		#region Fields and Properties

		/// <summary>
		/// 
		/// </summary>
		protected bool _bReceivePDO;

		/// <summary>
		/// -1 means the supported count has not been read yet. MaxNumberOfPDO fills it on first use
		/// and caches it. It stays -1 when the host parameter set lacks the count entry, so in that
		/// case the lookup is repeated on every read.
		/// </summary>
		private int _iMaxNumberOfPDO = -1;
		/// <summary>
		/// 
		/// </summary>
		protected List<PDO> _pdoParameter = new List<PDO>();

	    /// <summary>
	    /// Source of the EDS object dictionary and the module list. It may be null; the loaders,
	    /// CreateNewPdo and GetIndexOfNextModifiablePDO then work without a dictionary and fall
	    /// back to config values or MaxNumberOfPDO.
	    /// </summary>
	    private readonly EDSFileHelper _helper;

        /// <summary>
        /// Device whose remote connector holds the PDO parameters; its node ID and object name are
        /// copied into PDOs loaded from the config, and its node ID feeds COB-ID calculation in
        /// CreateNewPdo.
        /// </summary>
        public IDeviceObject Device { get; }

        #endregion Fields and Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bReceivePDO">
        /// true  == Receive PDOs
        /// false == Transmit PDOs
        /// </param>
        public PDOHelper(bool bReceivePDO, IDeviceObject device, EDSFileHelper helper)
		{
		    // The PDO list starts empty here, so LoadPDOFromEDS or LoadPDOFromConfig must run
		    // before SaveToConfig or CreateIOMapping, which take their PDOs from that list.
		    Device = device;
			_bReceivePDO = bReceivePDO;
		    _helper = helper;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        public PDOHelper(bool bReceivePDO, IDeviceObject device, List<PDO> pdoParameter, EDSFileHelper helper)
		{
			Device = device;
			_bReceivePDO = bReceivePDO;
			// The caller's list is kept by reference, not copied: LoadPDOFromConfig clears and
			// refills that same list, while LoadPDOFromEDS and CreateAutoConfig replace it with a
			// new list object.
			_pdoParameter = pdoParameter;
		    _helper = helper;
		}
                
        /// <summary>
        /// <para>Extracts the PDO communication parameter index from a parameter</para>
        /// </summary>
        /// <param name="param">PDO parameter</param>
        /// <returns>-1: invalid PDO parameter</returns>
        public static int GetPDOCommunicationIndex(IParameter param)
        {
            int iRet = -1;

            if (IsPdoParameter(param))
            {
                // First id layout: shifting right by 12 bits gives the index itself, e.g. 20971520
                // >> 12 = 0x1400 and 25165824 >> 12 = 0x1800. Each range spans 2097152 ids, which
                // is 0x200 index values, so results stay below 0x1600 or 0x1A00.
                if ((param.Id >= 20971520L && param.Id < 23068672L) ||
                    (param.Id >= 25165824L && param.Id < 27262976L))
                {
                    iRet = (int)(param.Id >> 12);
                }
                else if ((param.Id >= 291504128L && param.Id < 293601280L) ||
                    (param.Id >= 295698432L && param.Id < 297795584L))
                {
                    // Second id layout: the shifted id lies 0x10200 above the index, e.g.
                    // 291504128 >> 12 = 0x11600, minus 0x10200 gives 0x1400; 295698432 >> 12 =
                    // 0x11A00 gives 0x1800. Ids in none of the four ranges keep -1.
                    iRet = (int)(param.Id >> 12) - 0x10200;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Checks if the given paramter id is a PDO parameter
        /// </summary>
        /// <param name="param">PDO parameter</param>
        /// <returns>true or false.</returns>
        public static bool IsPdoParameter(IParameter param)
        {
            // isPDO is true when the id lies outside all four ranges, each clause meaning 'below
            // the start or at/after the end'. Its negation, returned below, is therefore true
            // exactly for ids in one of the ranges GetPDOCommunicationIndex decodes. Ranges are
            // half-open, so 23068672 itself is not accepted.
            bool isPDO = (param.Id < 20971520L || param.Id >= 23068672L)
                          && (param.Id < 291504128L || param.Id >= 293601280L)
                          && (param.Id < 25165824L || param.Id >= 27262976L)
                          && (param.Id < 295698432L || param.Id >= 297795584L);

            return !isPDO;
        } // Helper.IsPdoParameter()

        /// <summary>
        /// To decide if the auto generation of PDOs is enabled.
        /// </summary>
        public bool AutoPDOMappingEnabled
        {
            get
            {
                // Stays false for a null or non-modular device and when there is no remote
                // connector. With the auto-config parameter present, its value decides and an
                // empty or blank value counts as disabled; without that parameter the feature is
                // enabled.
                bool bRet = false;

                if(Device != null && CANHelper.IsModularCANDevice(Device))
	            {
	                IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(Device);
					
	                if (deviceCon != null)
	                {
	                    if (deviceCon.HostParameterSet.Contains(CANConstants.CAN_PDO_AUTOCONFIG))
	                    {
	                        // Possibility only if PDO_AUTOCONFIG parameter exists
	                        LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
	                    
							string pdoauto = deviceCon.HostParameterSet.GetParameter(CANConstants.CAN_PDO_AUTOCONFIG).Value;
							if(!string.IsNullOrWhiteSpace(pdoauto))
							{
								bRet = conv.GetBoolean(pdoauto);
							}
	                    }
	                    else
	                    {
                            // Possibility set to default -> enabled
                            bRet = true;
	                    }
	                }
	            }
	            return bRet;
            } // get
        } // Helper.AutoPDOMappingEnabled

		/// <summary>
		/// Returns the maximum supported number of PDOs
		/// </summary>
		public int MaxNumberOfPDO
		{
			get
			{
				// The count parameter differs per direction. int.TryParse writes 0 into the field
				// when the text is not a number, so a bad value caches 0; any exception, for
				// example from a null connector, also caches 0.
				if (_iMaxNumberOfPDO == -1)
				{
					try
					{
						IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(Device);
						long lParamID = _bReceivePDO ? CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED : CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED;
						if (deviceCon.HostParameterSet.Contains(lParamID))
						{
							int.TryParse(deviceCon.HostParameterSet.GetParameter(lParamID).Value, out _iMaxNumberOfPDO);
						}
					}
					catch
					{
						_iMaxNumberOfPDO = 0;
					}
				}
				return _iMaxNumberOfPDO;
			}	// get
		}	// Helper.MaxNumberOfPDO

		/// <summary>
		/// Returns the number of defined PDOs
		/// </summary>
		public int GetActNumberOfPDO
		{
			get
			{
				return _pdoParameter.Count;
			}	//	get
		}	// Helper.GetActNumberOfPDO
		
		/// <summary>
		/// Returns a list of PDOs.
		/// </summary>
		public List<PDO> GetPDOParameter
		{
			get
			{
				// The live list is returned, so a caller that adds or removes entries changes what
				// SaveToConfig and CreateIOMapping later write.
				return _pdoParameter;
			}
		}	// Helper.GetPDOParameter

        /// <summary>
        /// Filled by LoadSupportedPDOs with the device's supported PDO numbers for this direction.
        /// </summary>
        public List<uint> SupportedPDOs { get; set; }

        #endregion Properties

        #region Methods

		///<summary>
		///
		///</summary>
		public void LoadSupportedPDOs()
		{
			// Reset first, so the property reflects only this read.
			SupportedPDOs = null;
			
			IConnector parameters = CANHelper.GetRemoteDeviceConnector(Device);

			// set list of supported pdos
			if (_bReceivePDO)
			{
				// The array parameter for receive or transmit is chosen by the helper's direction.
				SupportedPDOs = parameters.ReadArrayParam<uint>(CANConstants.CAN_DEVICE_SUPPORTED_RPDOS);
			}
			else
			{
				SupportedPDOs = parameters.ReadArrayParam<uint>(CANConstants.CAN_DEVICE_SUPPORTED_TPDOS);
			}

		    // A missing list becomes an empty one only when the device supports no PDOs at all;
		    // otherwise it stays null.
		    if (SupportedPDOs == null && MaxNumberOfPDO == 0)
		        SupportedPDOs = new List<uint>();
		}
                
        /// <summary>
        /// Loads the list of PDOs from the EDS-File
        /// </summary>
        public void LoadPDOFromEDS()
        {
            // A new list object replaces the old one, so a list passed to the constructor is not
            // changed by this load. Communication objects start at 0x1400 for receive and 0x1800
            // for transmit.
            _pdoParameter = new List<PDO>();
            uint uiPDOType = (uint)(_bReceivePDO ? 0x1400 : 0x1800);

            // Without a helper or dictionary the PDO list stays empty, but LoadSupportedPDOs still
            // runs at the end.
            ObjectDictionary OD = _helper?.CreateObjectDirectory();
            if (OD != null)
            {
                // Each entry is the subindex list of one object, whose element 0 carries the
                // object index; the early break below relies on the entries being ordered by
                // ascending index.
                foreach (ArrayList curSortedList in OD.SortedObjectList)
                {
                    if (curSortedList.Count > 0)
                    {
                        var objectEntry = (ODObject)curSortedList[0];

                        // With uiPDOType 0x1400 the accepted window is 0x1400..0x15FF; the first
                        // object above 0x15FF ends the scan, and objects below 0x1400 are skipped
                        // by the next check.
                        if (objectEntry.uiIndex > uiPDOType + 511)
                            break; // not a Receive PDO -> leave loop

                        if (objectEntry.uiIndex >= uiPDOType)
                        {
                            // ReadPDOFromEDS returns null when the object is absent or its
                            // communication data cannot be read, and such objects are left out.
                            var pdo = ReadPDOFromEDS(OD, objectEntry.uiIndex);

                            if (pdo != null)
                                _pdoParameter.Add(pdo);
                        }// if
                    }// if
                }// foreach
            }

            // SupportedPDOs is refreshed from the connector after every EDS load.
            LoadSupportedPDOs();
        }// Helper.LoadPDOFromEDS()

        /// <summary>
        /// Loads the list of PDOs 
        /// </summary>
        public void LoadPDOFromConfig()
        {
			// load the list of supported PDOs
			LoadSupportedPDOs();

            ObjectDictionary OD = null;
            string stExpressionToConvert;
            ICanEdsFile edsfile = null;
		    // Converter used below to parse the IEC literals stored in config parameters into
		    // numbers and booleans.
		    LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
	        LanguageModel.TypeClass resType;
	        IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(Device);
	        object convertedValue;
		    bool bModular = CANHelper.IsModularCANDevice(Device);
	        long[] lModuleMappingAddress = null;
	        Core.Objects.IMetaObject[] moduleArray = null;
            // Without a remote connector nothing more happens; the PDO list keeps its previous
            // content because it is cleared further down.
            if (deviceCon == null)
				return;
			
			if (_helper != null)
            {
                edsfile = _helper.EDSFile;
                OD = _helper.CreateObjectDirectory();
            }

            // For modular devices each sub-module gets its own cursor into its connector's channel
            // parameters, starting at 0x101 for receive and 0x10000101 for transmit. moduleArray
            // caches module objects so each is fetched at most once.
            if (bModular && _helper != null)
            {
                lModuleMappingAddress = new long[_helper.GetSubModuleCount];
                moduleArray = new Core.Objects.IMetaObject[_helper.GetSubModuleCount];
                for (int i = 0; i < _helper.GetSubModuleCount; i++)
                {
                    if (_bReceivePDO)
                        lModuleMappingAddress[i] = 0x101;
                    else
                        lModuleMappingAddress[i] = 0x10000101;
                }
            }

            // Every loaded PDO is stamped with this node ID, truncated to 16 bits, and the device
            // name.
            uint uiDefaultNodeID = CANConfigurationManager.GetNodeID(Device);
			// Cleared in place, so a list shared through the second constructor or GetPDOParameter
			// sees the reloaded content.
			if (_pdoParameter.Count > 0)
			    _pdoParameter.Clear();

			long startAddress, startMappingAddress;
			// Communication and mapping areas have different base addresses per direction; both
			// cursors move slot by slot in the loop below.
			if (_bReceivePDO)
			{
				startAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
				startMappingAddress = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
			}
			else
			{
				startAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
				startMappingAddress = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
			}

			// Covers 512 slots: slot n sits at startAddress + n * increment, so the last slot
			// checked is n = 511.
			long endAddress = startAddress + 511 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

			// A slot counts as present when its generic COB-ID string exists at address + 1; empty
			// slots are skipped but the mapping cursor is still advanced at the end of the loop
			// body.
			for (long address = startAddress; address <= endAddress; address += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO)
			{
				if (deviceCon.HostParameterSet.Contains(address + 1))
				{
                    // The index is the address divided by 0x1000, so for example an address of
                    // 0x1401000 yields index 0x1401.
                    PDO pdo = new PDO
                    {
                        pdodata = new PDOData(),
                        usNodeId = (ushort)uiDefaultNodeID,
                        stDeviceName = Device.MetaObject.Name,
                        uiPDOIndex = (uint)(address / 0x1000)
                    };

				    IParameter param;

					param = deviceCon.HostParameterSet.GetParameter(address + 1);
					// The generic COB-ID is normalised to the form SaveToConfig writes back inside
					// quotes: upper-cased, quotes stripped, and a 0X prefix turned into the IEC
					// 16# prefix, e.g. '$NODEID+0x200' becomes $NODEID+16#200.
					pdo.stGenericCobID = param.Value;
					pdo.stGenericCobID = pdo.stGenericCobID.ToUpperInvariant();
					pdo.stGenericCobID = pdo.stGenericCobID.Replace("'", "");
					if (pdo.stGenericCobID.Contains("0X"))
						pdo.stGenericCobID = pdo.stGenericCobID.Replace("0X", "16#");

					// address + 2 holds the 'process by CANopen manager' flag; configs without it
					// are read as processed.
					if (deviceCon.HostParameterSet.Contains(address + 2))
						pdo.bProcessByCANopenManager = conv.GetBoolean(deviceCon.HostParameterSet.GetParameter(address + 2).Value);
                    else pdo.bProcessByCANopenManager = true;

                    // Name and EDS default COB-ID come from the dictionary when one exists; errors
                    // while reading them are swallowed and the PDO is still loaded.
                    if (OD != null)
					{
						try
						{
							int iObjIndex = (int)pdo.uiPDOIndex;
							// get all Information from the Subindex 0
							ODObject objEntry = OD.GetObject(iObjIndex, 0);
							if (objEntry != null)
							{
								pdo.stName = objEntry.sGroupName;
							}
							else
							{
		                        // Without subindex 0 the name is taken from the EDS file with
		                        // subindex -1; if that is also empty a generic name such as
		                        // 'Receive PDO 16#1401' is built.
		                        pdo.stName = OD.EDSFile.GetParameterName((int)pdo.uiPDOIndex, -1);
							}
							if (string.IsNullOrEmpty(pdo.stName))
							{
                                pdo.stName = string.Format("{0} 16#{1}", _bReceivePDO?"Receive PDO":"Transmit PDO", pdo.uiPDOIndex.ToString("X"));
							}
							// get all Information from the Subindex1 (COB-ID)
							ODObject objEntryCOBID = OD.GetObject(iObjIndex, 1);
							if (objEntryCOBID != null)
							{
								pdo.stEDSCOBIDDefault = objEntryCOBID.sDefault;
							}

						}
						catch
						{
						}
					}

					// The communication struct at the slot address itself is required: a slot with
					// a COB-ID string but no struct is not added to the list.
					if (deviceCon.HostParameterSet.Contains(address))
					{
						IParameter group = deviceCon.HostParameterSet.GetParameter(address);
						IDataElement child;

						if (group != null)
						{
							// With a dictionary, access rights come from EDS subindices 1, 2, 3
							// and 5 and from subindex 0 of the mapping object at index + 512, e.g.
							// 0x1401 -> 0x1601. Without one, only a read-only struct marks the
							// mapping as read-only and other rights keep their defaults.
							if (OD != null)
							{
								ODObject item = OD.GetObject((int)pdo.uiPDOIndex, 1);
								if (item != null)
								{
									pdo.eCOBIDAccess = item.eAccessRights;
								}
								ODObject transmissionTypeEntry = OD.GetObject((int)pdo.uiPDOIndex, 2);
								if (transmissionTypeEntry != null)
								{
									pdo.eTransmissionTypeAccess = transmissionTypeEntry.eAccessRights;
								}
								ODObject inhibitTimeEntry = OD.GetObject((int)pdo.uiPDOIndex, 3);
								if (inhibitTimeEntry != null)
								{
									pdo.eInhibitTimeAccess = inhibitTimeEntry.eAccessRights;
								}
								ODObject eventTimeEntry = OD.GetObject((int)pdo.uiPDOIndex, 5);
								if (eventTimeEntry != null)
								{
									pdo.eEventTimeAccess = eventTimeEntry.eAccessRights;
								}
								ODObject mapItem = OD.GetObject((int)pdo.uiPDOIndex + 512, 0);
								if (mapItem != null)
								{
									pdo.ePDOMappingAccessType = mapItem.eAccessRights;
								}
							}
							else if (group.GetAccessRight(false) == AccessRight.ReadOnly)
							{
								pdo.ePDOMappingAccessType = EdsFiles.AccessType.ReadOnly;
							}

							// Any exception in this block drops the whole PDO, because the Add at
							// its end is then skipped.
							try
							{
								// COB-ID
								stExpressionToConvert = group.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value;
								if (!string.IsNullOrEmpty(stExpressionToConvert))
								{
									// Each struct member is parsed as an IEC integer and
									// converted; an empty member leaves the PDOData default in
									// place.
									conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
									pdo.pdodata.uiCobID = Convert.ToUInt32(convertedValue);
								}

								// transmission type
								stExpressionToConvert = group.SubElements[CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE].Value;
								if (!string.IsNullOrEmpty(stExpressionToConvert))
								{
									conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
									pdo.pdodata.usTransmissionType = Convert.ToUInt16(convertedValue);
								}

								// event time
								stExpressionToConvert = group.SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIME].Value;
								if (!string.IsNullOrEmpty(stExpressionToConvert))
								{
									conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
									pdo.pdodata.uiEventTimer = Convert.ToUInt32(convertedValue);
								}

								// inhibit time
								stExpressionToConvert = group.SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIME].Value;
								if (!string.IsNullOrEmpty(stExpressionToConvert))
								{
									conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
									pdo.pdodata.uiInhibitTime = Convert.ToUInt32(convertedValue);
								}

								// check if available
								if (group.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].HasSubElements)
								{
									// The availability flags are read only when the struct has the
									// nested 'available' member; otherwise both keep their
									// defaults.
									child = group.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE];
									stExpressionToConvert = child.Value;
									pdo.pdodata.bPDOInhibitTimeAvailable = conv.GetBoolean(stExpressionToConvert);

									// EventTime available
									child = group.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE];
									stExpressionToConvert = child.Value;
									pdo.pdodata.bPDOEventTimerAvailable = conv.GetBoolean(stExpressionToConvert);
								}
								// Transmission type limits default to 0..0xFF and are narrowed
								// from EDS subindex 2 when an EDS file is loaded; -1 is passed as
								// the 'no limit' default, so a result of -1 keeps the default
								// bound.
								pdo.pdodata.uiTransmissionMinValue = 0;
								pdo.pdodata.uiTransmissionMaxValue = 0xFF;
                                if (edsfile != null)
                                {
                                    try
                                    {
                                        int iMinMaxValue;
                                        ODObject serviceDataObject = OD.GetObject((int)pdo.uiPDOIndex, 2);
                                        if (serviceDataObject != null)
                                        {
                                            iMinMaxValue = serviceDataObject.GetIntLowLimit(-1);
                                            if (iMinMaxValue != -1)
                                                pdo.pdodata.uiTransmissionMinValue = (uint)iMinMaxValue;
                                            iMinMaxValue = serviceDataObject.GetIntHighLimit(-1);
                                            if (iMinMaxValue != -1)
                                                pdo.pdodata.uiTransmissionMaxValue = (uint)iMinMaxValue;
                                        }
                                    }
                                    catch { }
                                }
                                // Up to 255 mapping descriptors are read, stopping at the first
                                // missing address. They are stored in slot order, which
                                // SaveToConfig and UpdateMappings rely on to address the same
                                // descriptors again.
                                for (int i =0; i < 0xFF; i++)
								{
									long mappingAddress = startMappingAddress +  (i * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM);
									if(!deviceCon.HostParameterSet.Contains(mappingAddress))
									{
										break;
									}
									var mapGroup = deviceCon.HostParameterSet.GetParameter(mappingAddress);
									if (mapGroup != null)
									{
										var mapping = new PDOMapping();
										try
										{
											// The descriptor's visible name is the default mapping
											// name; for EDS files with modules it is replaced by
											// the dictionary name, or 'N/A' when the object is
											// unknown.
											mapping.stName = mapGroup.VisibleName;
											// Index
											stExpressionToConvert = mapGroup.SubElements["Index"].Value;
											if (!string.IsNullOrEmpty(stExpressionToConvert))
											{
												conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
												mapping.uiIndex = Convert.ToUInt32(convertedValue);
											}

											// subindex
											stExpressionToConvert = mapGroup.SubElements["SubIndex"].Value;
											if (!string.IsNullOrEmpty(stExpressionToConvert))
											{
												conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
												mapping.usSubIndex = Convert.ToUInt16(convertedValue);
											}

											// object length
											stExpressionToConvert = mapGroup.SubElements["ObjectLength"].Value;
											if (!string.IsNullOrEmpty(stExpressionToConvert))
											{
												conv.GetInteger(stExpressionToConvert, out convertedValue, out resType);
												mapping.uiLength = Convert.ToUInt32(convertedValue);
											}
											if (OD != null && _helper != null && _helper.HasModules())
											{
												ODObject objEntry = OD.GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);
												if (objEntry != null)
												{
													mapping.stName = objEntry.sName;
												}
												else
												{
													mapping.stName = "N/A";
												}
                                            }

										    // The I/O channel normally lies one address above its
										    // descriptor. For modular devices without such a
										    // channel, the sub-module claiming the object supplies
										    // it: the module's cursor reads its next channel and
										    // then moves on by 2, so the n-th mapping a module
										    // claims reads that module's n-th channel.
										    IParameter groupIo = deviceCon.HostParameterSet.GetParameter(mappingAddress + 1);

                                            if (bModular && groupIo == null && moduleArray != null)
                                            {
                                                for (int iModule = 0; iModule < _helper.GetSubModuleCount; iModule++)
                                                {
                                                    var module = _helper.GetSubModule(iModule);
                                                    // ModuleCheck also writes the object name and the
                                                    // module's start and end bits into the mapping when
                                                    // it returns true.
                                                    if (ModuleCheck(OD, mapping, module.uiModuleNumber))
                                                    {
                                                        long mAddress = lModuleMappingAddress[iModule];
                                                        var meta = moduleArray[iModule];
                                                        // The module object is fetched once and cached in
                                                        // moduleArray for later mappings of the same module.
                                                        if (meta == null)
                                                        {
                                                            meta = APEnvironment.ObjectMgr.GetObjectToRead(module.iProjectHandle, module.guidObject);
                                                            moduleArray[iModule] = meta;
                                                        }
                                                        if (meta != null)
                                                        {
                                                            IConnector con =
                                                                CANHelper.GetCANModuleConnector(
                                                                    DeviceObjectHelper.GetDeviceObject(meta));
                                                            if (con != null)
                                                                groupIo = con.HostParameterSet.GetParameter(mAddress);
                                                        }
                                                        lModuleMappingAddress[iModule] += 2;
                                                        break;
                                                    }
                                                }
                                            }

											// Loading the channel keeps its names, comments and
											// variable mappings with the PDO mapping, so
											// UpdateMappings can recreate them later.
											if (groupIo != null)
											{
												mapping.IoChannel = new IOChannelDescription();
												mapping.IoChannel.LoadFromConfig(groupIo);
											}

											// A mapping that throws while parsing is left out, but
											// the following descriptors are still read.
											pdo.pdomapping.Add(mapping);
										}
										catch
										{
										}
									}
								}
								_pdoParameter.Add(pdo);
							}
							catch
							{
							}
						}
					}
				}

				// Advanced once per slot whether or not a PDO was found there, keeping the mapping
				// address on the same slot as the communication address.
				startMappingAddress += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

				// If we are already at the maximum number of supported PDOs we are done.
				if (_pdoParameter.Count >= MaxNumberOfPDO)
					break;
			}

            // update the list of supported pdos
			LoadSupportedPDOs();
		}
		
		/// <summary>
		/// Keeps a sub-module's channel count parameter, at 0 for receive and 0x10000000 for
		/// transmit, equal to iNewNumber and removes channel pairs beyond it. Pair i sits at base +
		/// 256 + 2*i and the address after it, so going from 5 to 3 receive channels removes
		/// 0x106/0x107 and 0x108/0x109. When the count parameter has to be created, iOldNumber
		/// stays 0 and nothing is removed.
		/// </summary>
		private void DeleteOrphanedModuleMapping(IConnector con, int iNewNumber, Version ConfigVersion)
		{
			if (con == null)
				return;
			int iOldNumber = 0;
			long startAddress, endAddress;
			try
			{
				long lParamID = _bReceivePDO ? 0 : 0x10000000;
				if (con.HostParameterSet.Contains(lParamID))
				{
					string val = con.HostParameterSet.GetParameter(lParamID).Value;
					if (!string.IsNullOrEmpty(val))
						int.TryParse(val, out iOldNumber);
					if (iNewNumber != iOldNumber)
						con.HostParameterSet.GetParameter(lParamID).Value = iNewNumber.ToString();
				}
				else
				{
					IParameter param = con.HostParameterSet.AddParameter(lParamID, CANConstants.CAN_PARAMETER_PDO_NUMBER, AccessRight.ReadOnly, AccessRight.ReadWriteOnline, ChannelType.NotAssigned, "std:UINT");
					if (param != null)
					{
						param.Value = iNewNumber.ToString();
						if(ConfigVersion >= new Version("3.5.1.0"))
                        {
                            (param as IParameter4)?.SetDownload(false);
                        }
					}
				}

				// An unchanged or growing count needs no removals.
				if (iNewNumber >= iOldNumber)
					return;

				for (int i = iNewNumber; i < iOldNumber; i++)
				{
					startAddress = lParamID + 256 + i * 2;
					endAddress = startAddress + 1;
					con.HostParameterSet.RemoveParameter(startAddress);
					con.HostParameterSet.RemoveParameter(endAddress);
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Returns true when the module's stored channels no longer match what UpdateModuleMappings
        /// would generate for this PDO. iChannels is passed by ref so numbering continues over all
        /// enabled PDOs exactly as UpdateModuleMappings numbers them; CreateIOMapping then compares
        /// the final value with the module's stored channel count.
        /// </summary>
        private bool CheckMappingModuleParameter(RemoteModules module, List<PDOMapping> lModuleMappings, IConnector con, PDO pdo, ObjectDictionary OD,
            Version ConfigVersion, ref int iChannels)
		{
		    long lParamID = 0;
		    // PDO number within its direction, e.g. 0x1802 - 0x1800 = 2; it is packed into the
		    // DriverSpecific value compared below.
		    uint pdoIndex = _bReceivePDO ? pdo.uiPDOIndex - 0x1400 : pdo.uiPDOIndex - 0x1800;

			if (!_bReceivePDO)
				lParamID = 0x10000000;

			// A missing connector or PDO reports that no update is needed.
			if (con == null || pdo == null)
				return false;
			// uiOffset sums the bit lengths of earlier mappings in the PDO, including mappings of
			// other modules, so bit windows can be expressed relative to the whole PDO.
			uint uiOffset = 0;
			for (int i = 0; i < pdo.uiNumberOfPdoMapping; i++)
			{
				// ModuleCheck both tests ownership and writes start bit, end bit and name into the
				// mapping, which the comparisons below then read.
				var mapping = pdo.pdomapping[i];
                // check if mapping belongs to module
                if (!ModuleCheck(OD, mapping, module.uiModuleNumber))
				{
					uiOffset += mapping.uiLength;
					continue;
				}

				var lMappings = GenerateIoChannelListForModule(mapping, ConfigVersion);

				try
				{
					uint uiStartbit = mapping.usStartbit;
					// ------------------------------------------
					// Loop through Mappings
					foreach (var pdoMapping in lMappings)
					{
						iChannels++;

						long IOMappingAddress = lParamID + 256 + (iChannels - 1) * 2;
						// Fewer stored entries than generated channels means the module lacks
						// channels and must be regenerated.
						if (lModuleMappings.Count < iChannels)
							return true;
						// The stored entry at the same channel position must match index,
						// subindex, name and the bit window; the k-th part spans uiStartbit ..
						// uiStartbit + length - 1, with uiStartbit advancing by each part's
						// length.
						PDOMapping KeyMapping = lModuleMappings[iChannels - 1];

						// check for name, index, subindex
						if (KeyMapping.uiIndex != mapping.uiIndex || KeyMapping.usSubIndex != mapping.usSubIndex || 
                            KeyMapping.usStartbit != uiStartbit || KeyMapping.usEndbit != (uiStartbit + pdoMapping.uiBitLength - 1) ||
                            KeyMapping.stName != mapping.stName)
						{
							return true;
						}

                        // update io channel
                        if (ConfigVersion != null && ConfigVersion >= new Version("3.5.1.0"))
                        {
                            if (con.HostParameterSet.Contains(IOMappingAddress + 1))
                            {
                                IParameter13 iop13 = con.HostParameterSet.GetParameter(IOMappingAddress + 1) as IParameter13;
                                if (iop13 != null && !string.Equals(PDOHelper.CalculateDriverSpecific(pdoIndex, (ushort)(uiOffset + uiStartbit), (ushort)(uiOffset + uiStartbit + pdoMapping.uiBitLength - 1)), iop13.DriverSpecific))
                                {
                                    return true; // needs to be regenerated
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }

						uiStartbit += pdoMapping.uiBitLength;
					} // foreach
				}
				catch
				{
					// ignored
				}
				uiOffset += mapping.uiLength;
			} // foreach
			// All owned mappings matched; exceptions inside the per-mapping check are swallowed
			// and count as a match.
			return false;
		}

        /// <summary>
        /// Finds the previously stored mapping matching mapping, so its I/O channel settings can be
        /// carried over. Candidates share the object index and are matched by their distance from
        /// the lowest subindex in each list. Example: stored subindices 1, 2, 3 of 0x6000 and
        /// current 4, 5: current 5 is one above 4, so stored 2 is picked, provided both I/O
        /// channels exist with the same data type, compared case-insensitively. The first candidate
        /// at that distance decides; a type mismatch returns null.
        /// </summary>
        private PDOMapping FindPreviousPDOMapping(PDOMapping mapping, List<PDOMapping> lPreviousModuleMappings, List<PDOMapping> lCurrentModuleMappings)
        {
            PDOMapping retVal = null;
            int iLowestSubIndexOld = -1;
            ushort currentSubIndex = mapping.usSubIndex;

            // collect old mappings with Equal Index as mapping
            List<PDOMapping> previousFittingMappings = new List<PDOMapping>();
            foreach(PDOMapping oldMapping in lPreviousModuleMappings)
			{
                if (oldMapping.uiIndex == mapping.uiIndex)
                {
                    previousFittingMappings.Add(oldMapping);
					
                    if (oldMapping.usSubIndex < iLowestSubIndexOld || iLowestSubIndexOld == -1)
                        iLowestSubIndexOld = oldMapping.usSubIndex;
                }
			}

            // find lowest subindex of new mappings
            foreach (PDOMapping curMapping in lCurrentModuleMappings)
			{
				if(curMapping.uiIndex == mapping.uiIndex && curMapping.usSubIndex < currentSubIndex)
			    {
                    currentSubIndex = curMapping.usSubIndex;
			    }
			}


            // find matching previous mapping
            foreach (var oldMapping in previousFittingMappings)
			{
				// a previous mapping must have the same gap between subindices as our current mapping
				if (oldMapping.usSubIndex - iLowestSubIndexOld == mapping.usSubIndex - currentSubIndex)
				{
					// type must be same aswell
					if (oldMapping.IoChannel == null ||
					    mapping.IoChannel == null ||
					    !oldMapping.IoChannel.stDataType.Equals(mapping.IoChannel.stDataType,
					                                            StringComparison.InvariantCultureIgnoreCase))
					    break;
                    retVal = oldMapping;
						break;
				}
			}

            return retVal;
        }

	    /// <summary>
	    /// Collects, for one module, every mapping of an enabled and manager-processed PDO that
	    /// ModuleCheck assigns to the module, keyed by the mapping object and pointing at its PDO.
	    /// Because ModuleCheck runs on each mapping here, their start bits, end bits and names are
	    /// updated before UpdateModuleMappings reads them.
	    /// </summary>
	    private Dictionary<PDOMapping, PDO> GetEnabledPDOMappingsByModule(RemoteModules module, ObjectDictionary OD)
	    {
            Dictionary<PDOMapping, PDO> DictEnabledMappingsByModule = new Dictionary<PDOMapping, PDO>();
	        
            foreach (PDO pdo in _pdoParameter)
            {
                if (pdo.Enabled && pdo.bProcessByCANopenManager)
                {
                    Predicate<PDOMapping> CheckModule = delegate(PDOMapping pdoMapping)
                                                            {
                                                                return ModuleCheck(OD, pdoMapping, module.uiModuleNumber);
                                                            };

                    foreach (PDOMapping mapping in (from PDOMapping pdomapping in pdo.pdomapping where CheckModule(pdomapping) select pdomapping))
                    {
                        DictEnabledMappingsByModule.Add(mapping, pdo);
                    }
                }
            }
	        return DictEnabledMappingsByModule;
	    }

		/// <summary>
		/// Rewrites one sub-module's channel parameters from the PDO list. Channels are numbered in
		/// PDO order over every mapping the module owns; channel n has a descriptor struct at base
		/// + 256 + 2*(n-1) and its I/O channel at the next address, base being 0 for receive and
		/// 0x10000000 for transmit. Existing parameters are kept when name, type, index and
		/// subindex still fit, so variable mappings survive; otherwise they are replaced and, where
		/// possible, filled from the matching previous mapping. Finally the module's count is set
		/// and surplus channels removed.
		/// </summary>
		private void UpdateModuleMappings(RemoteModules module, List<PDOMapping> lModuleMappings, IConnector conToModify, ObjectDictionary OD, Version ConfigVersion)
		{
		    long lParamID = 0;
		    int iChannels = 0;

            IStringTable strings = null;
			try
			{
				// The string table is needed for renaming; when it cannot be obtained,
				// UpdateIOChannelInfo skips names and descriptions.
				strings = ((IParameterSet2) conToModify.HostParameterSet).StringTable;
			}
			catch
			{
			}
			if(conToModify == null)
				return;

			// Received PDOs drive module outputs and transmitted PDOs feed module inputs.
			var ct = _bReceivePDO ? ChannelType.Output : ChannelType.Input;
		    
			if (_bReceivePDO == false)
				lParamID = 0x10000000;

			// BeginUpdate here and EndUpdate in the finally block bracket all changes, so the
			// update ends even when an exception escapes.
			if (conToModify.HostParameterSet is IParameterSet5)
			    (conToModify.HostParameterSet as IParameterSet5).BeginUpdate();
		    
			try
			{
                Dictionary<PDOMapping, PDO> DictEnabledPdoMappingsByModule = GetEnabledPDOMappingsByModule(module, OD);

				// ------------------------------------------
				// Hauptloop durch die PDOs
				foreach (PDO pdo in _pdoParameter)
				{
					// Mappings of PDOs that are disabled or not processed by the CANopen manager
					// lose their I/O channel description.
					if (!pdo.Enabled || !pdo.bProcessByCANopenManager)
					{
						foreach (PDOMapping mapping in pdo.pdomapping)
						{
						    mapping.IoChannel = null;
						}
						continue;
					}

					// pdoOffset is the bit position of the current mapping inside its PDO,
					// advanced by every mapping's length, including mappings of other modules.
					uint pdoOffset = 0;
					uint pdoIndex = _bReceivePDO ? pdo.uiPDOIndex - 0x1400 : pdo.uiPDOIndex - 0x1800;
                    
                    foreach (PDOMapping mapping in pdo.pdomapping)
					{
                        if (!DictEnabledPdoMappingsByModule.ContainsKey(mapping))
                        {
                            // PDO or Entry not enabled, skip it
                            pdoOffset += mapping.uiLength;
                            continue;
                        }
                        // Each generated part becomes one channel; the split depends on the config
                        // version, see GenerateIoChannelListForModule.
                        List<MappingInfo> lMappings = GenerateIoChannelListForModule(mapping, ConfigVersion); 
						// ------------------------------------------
						// Einzelmappings
						uint uiStartbit = mapping.usStartbit;
                        IParameter subparamItem = null;
						foreach (MappingInfo pdoMapping in lMappings)
						{
                            iChannels++;

                            // Example: the third transmit channel uses 0x10000000 + 256 + 4 =
                            // 0x10000104 for its descriptor and 0x10000105 for its I/O channel.
                            long IOMappingAddress = lParamID + 256 + (iChannels - 1) * 2;
                            uint newStartBit = uiStartbit;
                            uint uiEndbit = uiStartbit + pdoMapping.uiBitLength -1;
                            subparamItem = null;
						    
							// wenn name des mappings nicht dem eintrag im konfigfile entspricht, löschen.
							if (conToModify.HostParameterSet.Contains(IOMappingAddress))
							{
                                subparamItem = conToModify.HostParameterSet.GetParameter(IOMappingAddress);
							    // A descriptor with another name or a non-read-only access right
							    // is removed and recreated below.
							    if (subparamItem.VisibleName != mapping.stName || subparamItem.GetAccessRight(true) != AccessRight.ReadOnly)
							    {
							        conToModify.HostParameterSet.RemoveParameter(IOMappingAddress);
							        subparamItem = null;
							    }
                            }
							// wenn er noch nicht existiert -> NEW
                            if (subparamItem == null)
                            {
                                subparamItem = conToModify.HostParameterSet.AddParameter(IOMappingAddress, mapping.stName, AccessRight.ReadOnly, AccessRight.ReadWriteOnline, ChannelType.NotAssigned, "localTypes:Struct_PDOParameters");
						    }
						    // The descriptor records index, subindex and the part's bit window;
						    // Startbit/Endbit here are positions within the mapped object,
						    // starting at the module's start bit, not within the PDO.
						    // ReadModuleIoChannelInfo later derives the bit size from them.
						    if(subparamItem != null && subparamItem.HasSubElements)
						    {
						        LanguageModel.IConverterToIEC tmp = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, LanguageModel.DisplayMode.Hexadecimal);

						        string index = tmp.GetInteger(mapping.uiIndex, LanguageModel.TypeClass.UInt);
						        subparamItem.SubElements["Index"].Value = index;
						        index = tmp.GetInteger(mapping.usSubIndex, LanguageModel.TypeClass.USInt);
						        subparamItem.SubElements["Subindex"].Value = index;
						        subparamItem.SubElements["Startbit"].Value = newStartBit.ToString();
						        subparamItem.SubElements["Endbit"].Value = uiEndbit.ToString();
                                if (ConfigVersion >= new Version("3.5.1.0"))
                                {
                                    (subparamItem as IParameter4).SetDownload(false);
                                }
						    }
							// ------------------------------------------
							// Beschreibungen
                            subparamItem = null;
							// bRename replaces the I/O channel when its position no longer matches
							// the stored mapping list, its type differs from the generated part,
							// or it is not read-only; a mere name change is applied in place so
							// the channel's variable mappings stay.
							bool bRename = false;
							if (conToModify.HostParameterSet.Contains(IOMappingAddress + 1))
							{
							    subparamItem =
							        conToModify.HostParameterSet.GetParameter(IOMappingAddress + 1);

								if (lModuleMappings == null || lModuleMappings.Count < iChannels ||
								    lModuleMappings[iChannels - 1].uiIndex != mapping.uiIndex ||
								    lModuleMappings[iChannels - 1].usSubIndex != mapping.usSubIndex ||
								    "std:" + subparamItem.BaseType != pdoMapping.stDataType ||
								    subparamItem.GetAccessRight(true) != AccessRight.ReadOnly)
									bRename = true;

								if (bRename)
								{
                                    conToModify.HostParameterSet.RemoveParameter(IOMappingAddress + 1);
                                    subparamItem = null;
                                }
								else if (subparamItem.VisibleName != mapping.stName)
								{
									// update name
									IParameter3 subparamItem3 = subparamItem as IParameter3;
									IParameterSet2 itemIoset2 = conToModify.HostParameterSet as IParameterSet2;
									if(itemIoset2 != null && subparamItem3 != null)
									{
										subparamItem3.SetName(itemIoset2.StringTable.CreateStringRef("", "", mapping.stName));
									}
								}
							}
							if (subparamItem == null)
							{
								subparamItem = conToModify.HostParameterSet.AddParameter(
                                    IOMappingAddress + 1,
									mapping.stName,
									AccessRight.ReadOnly, AccessRight.ReadWriteOnline, ct, pdoMapping.stDataType);
								// A new channel also gets a fresh description on the mapping with
								// the generated type and name.
								mapping.IoChannel = new IOChannelDescription();
								mapping.IoChannel.stDataType = pdoMapping.stDataType;
								mapping.IoChannel.stName = mapping.stName;
							}

							// For replaced or shifted channels (changed bit window or too few
							// stored entries) the settings of the matching previous mapping are
							// copied onto the channel, so variables survive a regrouping.
							if (lModuleMappings != null && subparamItem != null)
							{
                                //do not change io channel and driver, if startbit/endbit in config file is equal to current one.
                                if (bRename || lModuleMappings.Count < iChannels || lModuleMappings[iChannels - 1].usStartbit != mapping.usStartbit || lModuleMappings[iChannels - 1].usEndbit != mapping.usEndbit)
								{
									// The current-mapping list passed here is the set of this
									// module's enabled mappings, used to find the lowest current
									// subindex.
									var prevMapping = FindPreviousPDOMapping(mapping, lModuleMappings, DictEnabledPdoMappingsByModule.Keys.ToList());
									if (prevMapping != null)
									{
										UpdateIOChannelInfo(subparamItem, strings, prevMapping.IoChannel);
									}
								}
							}
							// DriverSpecific packs the PDO number and the bit window measured from
							// the start of the PDO, e.g. pdoOffset 16 with object bits 0..7 gives
							// start 16 and end 23.
							if (ConfigVersion >= new Version("3.5.1.0"))
							{
								if (subparamItem is IParameter13)
								{
									(subparamItem as IParameter13).DriverSpecific = CalculateDriverSpecific(pdoIndex, (ushort)(newStartBit + pdoOffset), (ushort)(uiEndbit + pdoOffset));
								}
							}
                            // Bits beyond the part's length are hidden among the channel's bit
                            // sub-elements.
                            UpdateBitVisibility(subparamItem, pdoMapping);
						    uiStartbit += pdoMapping.uiBitLength;
                        } // end foreach mappings of mapping
                        pdoOffset += mapping.uiLength;
                    }	// end case check mapping belongs to dataelement
				} // end foreach pdo

				// iChannels now holds the module's total channel count, which becomes its count
				// parameter; higher-numbered leftovers are removed.
				DeleteOrphanedModuleMapping(conToModify, iChannels, ConfigVersion);
			}
			finally
			{
				if (conToModify.HostParameterSet is IParameterSet5)
				    (conToModify.HostParameterSet as IParameterSet5).EndUpdate();
			}
		}

        /// <summary>
        /// Makes the first uiBitLength sub-elements accessible and hides the rest, clearing their
        /// variable mappings. Example: a WORD channel carrying 12 bits keeps sub-elements 0..11 and
        /// hides 12..15. iBit counts every sub-element, also those that are not IDataElement8, so
        /// positions follow sub-element order.
        /// </summary>
        private static void UpdateBitVisibility(IParameter param, MappingInfo mapping)
        {
            if (!param.HasSubElements)
                return;

            int iBit = 0;
            foreach (IDataElement child in param.SubElements)
            {
	            IDataElement8 subChild = child as IDataElement8;
				if(subChild != null)
                {
                    if (iBit < mapping.uiBitLength)
                    {
                        subChild.SetAccessRight(false, AccessRight.ReadWriteOnline);
                        subChild.SetAccessRight(true, AccessRight.ReadOnly);
                    }
                    else
                    {
                        subChild.SetAccessRight(false, AccessRight.NoAccess);
                        subChild.SetAccessRight(true, AccessRight.NoAccess);
                        while (subChild.IoMapping.VariableMappings.Count > 0)
                        {
                            subChild.IoMapping.VariableMappings.RemoveAt(0);
                        }
                    }
                }

                    iBit++;
                }
        }

        /// <summary>
        /// Packs a bit window into one DWORD: start bit in bits 0..7, stop bit in bits 8..15, PDO
        /// number from bit 16; start and stop are cut to 8 bits. Example: PDO 1 with bits 8..15
        /// gives 0x00010F08, returned as a hexadecimal IEC literal. ConvertTo03050100 unpacks start
        /// and stop the same way.
        /// </summary>
        public static string CalculateDriverSpecific(uint uiPDOIndex, ushort usStartBitInPDO, ushort usStopBitInPdo)
        {    
            LanguageModel.IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, LanguageModel.DisplayMode.Hexadecimal);
            uint uiRes = (uint)((usStartBitInPDO & 0xFF));
            uiRes += (((uint)(usStopBitInPdo & 0xFF)) << 8);
	        uiRes += (uiPDOIndex << 16);
            return conv.GetInteger(uiRes, LanguageModel.TypeClass.DWord);
        }

        /// <summary>
        /// Cleans the master's mapping area after UpdateMappings. PDOs are looked up by slot, index
        /// &amp; 0x1FF, e.g. 0x1802 -&gt; 2. For a disabled or unprocessed PDO the I/O channels at
        /// descriptor + 1 are removed while descriptors stay. For each slot, descriptor/channel
        /// pairs from the PDO's mapping count onwards are removed until a position with neither is
        /// found; slots without a PDO use count 0 and lose all pairs.
        /// </summary>
        private void DeleteOrphanedMappings(IConnector conToModify)
        {
            if (conToModify == null)
                return;

            try
            {
                long startAddress;
                if (_bReceivePDO)
                    startAddress = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
                else
                    startAddress = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;


                uint currentPdoindex = 0;
                Dictionary<uint, PDO> dictPDOs = new Dictionary<uint,PDO>();
                uint uiMaxPDO = 0;
                foreach(PDO currentPDO in _pdoParameter)
                {
                    try
                    {
                        uint ucurrentPdoindex = currentPDO.uiPDOIndex & 0x1FF;
                        uiMaxPDO = Math.Max(ucurrentPdoindex, uiMaxPDO);
                        // Dictionary.Add throws for a second PDO in the same slot; the catch skips
                        // it, so the first one wins.
                        dictPDOs.Add(ucurrentPdoindex, currentPDO);
                    }
                    catch { }
                }
                for(currentPdoindex = 0; currentPdoindex < 0x1FF; currentPdoindex++)
                {
                    int iMappingsLength = 0;
                    bool bDisabled = false;
                    
                    try
                    {
                        PDO currentPdo;
                        if (dictPDOs.TryGetValue(currentPdoindex, out currentPdo) && currentPdo != null)
                        {
                            iMappingsLength = (int)currentPdo.uiNumberOfPdoMapping;
                            if (!currentPdo.Enabled || !currentPdo.bProcessByCANopenManager)
                                bDisabled = true;
                        }
                    }
                    catch { }


                    // delete mappings of disabled pdos
                    if (bDisabled)
                    {
                        // Removal stops at the first mapping without a channel.
                        for (int mappingindex = 0; mappingindex < iMappingsLength; mappingindex++)
                        {
                            long iMappingAddress = startAddress + currentPdoindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + mappingindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                            if(!conToModify.HostParameterSet.Contains(iMappingAddress + 1))
                            {
                                break;
                            }
                            conToModify.HostParameterSet.RemoveParameter(iMappingAddress + 1);
                        }
                    }

					// delete all following mappingparams next pdo within this context
                    for (int mappingindex = iMappingsLength; mappingindex < 0xFF; mappingindex++)
                    {
                        long iMappingAddress = startAddress + currentPdoindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + mappingindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                        bool bRemoved = false;
                        if(conToModify.HostParameterSet.Contains(iMappingAddress))
                        {
                            bRemoved = true;
                            conToModify.HostParameterSet.RemoveParameter(iMappingAddress);
                        }
                        if(conToModify.HostParameterSet.Contains(iMappingAddress + 1))
                        {
                            bRemoved = true;
                            conToModify.HostParameterSet.RemoveParameter(iMappingAddress + 1);
                        }
                        // A position holding neither descriptor nor channel ends the cleanup of
                        // this slot.
                        if (!bRemoved)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

        }
                
        /// <summary>
        /// Creates or refreshes the master's I/O channel for each mapping of each enabled PDO, one
        /// address above the descriptor SaveToConfig wrote. Mappings that belong to modules are
        /// skipped but still consume a descriptor slot and their bit length, so addresses and bit
        /// offsets stay in step. An existing channel is reused when it still fits, keeping its
        /// variable mappings; otherwise it is replaced. Unless bNoDelete is set, orphaned channels
        /// are removed afterwards.
        /// </summary>
        private void UpdateMappings(IConnector conToModify, ObjectDictionary OD, bool bNoDelete, Version ConfigVersion)
        {
            if (conToModify == null)
                return;

	        // For DTM devices the name of an existing channel is not compared.
	        var isDtmDevice = CANHelper.IsDTMDevice(conToModify.GetDeviceObject());
            
            long startAddress;
            if (_bReceivePDO)
                startAddress = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
            else
                startAddress = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;

		    var ct = _bReceivePDO ? ChannelType.Output : ChannelType.Input;

            if (conToModify.HostParameterSet is IParameterSet5)
                (conToModify.HostParameterSet as IParameterSet5).BeginUpdate();
            try
			{
                // ------------------------------------------
                // Hauptloop durch die PDOs
                foreach (PDO pdo in _pdoParameter)
                {
                    // foreach disabled pdo do not delete but delete each mapping  
                    if (!pdo.Enabled || !pdo.bProcessByCANopenManager)
                    {
                        foreach(PDOMapping mapping in pdo.pdomapping)
						{
						    mapping.IoChannel = null;
						}
						continue;
                    }

                    uint pdoOffset = 0;
					uint pdoIndex = _bReceivePDO ? pdo.uiPDOIndex - 0x1400 : pdo.uiPDOIndex - 0x1800;
                    // Slot number of the PDO, e.g. 0x1401 & 0x1FF = 1; it selects the same mapping
                    // area SaveToConfig writes to.
                    int iPdoMappingCount = (int) pdo.uiPDOIndex & 0x1FF;
					int iCurSubIndex = 0;

                    // ------------------------------------------
                    // Einzelmappings
                    foreach (PDOMapping mapping in pdo.pdomapping)
                    {
                        // check for extended mappings
                        if (OD != null && OD.EDSFile.HasModules)
                        {
                            // With modules, a mapping is left to the modules when its object is
                            // unknown or marked as extended.
                            ODObject objEntry  = OD.GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);
                            if (objEntry == null || objEntry.IsExtendedObject)
                            {
                                pdoOffset += mapping.uiLength;
                                iCurSubIndex++;
                                continue; // handled by modules
                            }
                        }

                        // iCurSubIndex is the mapping's position in the PDO, matching the
                        // descriptor index j that SaveToConfig uses.
                        long Address = startAddress + iPdoMappingCount * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + iCurSubIndex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;

                        // A master channel always covers the whole mapped object, bits 0 .. length
                        // - 1.
                        mapping.usStartbit = 0;
                        mapping.usEndbit = (ushort) (mapping.uiLength - 1);

                        // GenerateIoChannelList picks one IEC type for the whole mapping.
                        MappingInfo mappingInfoItem = GenerateIoChannelList(OD, mapping);

                        // ------------------------------------------
                        // Einzelmappings
                        IParameter subparamItem = null;

						if (conToModify.HostParameterSet.Contains(Address + 1))
						{
							bool bRename = false;
							subparamItem = conToModify.HostParameterSet.GetParameter(Address + 1);
							string sType = string.Empty;
							try
							{
								// The declared parameter type is preferred; BaseType with a std:
								// prefix is used when that is unavailable or empty.
								sType = ((subparamItem as IParameter10)).ParamType;
							}
							catch { }
							try
							{
								if (string.IsNullOrEmpty(sType))
									sType = "std:" + subparamItem.BaseType;
							}
							catch {}

							// Without stored channel info, the channel is replaced when its type
							// differs from the generated one or, for non-DTM devices, when its
							// name differs from the mapping name.
							if (mapping.IoChannel == null)
							{
								if (isDtmDevice)
								{
									// we need only to check if the data type is different:
									if (sType != string.Empty && sType != mappingInfoItem.stDataType)
										bRename = true;
								}
								else
								{
									// the name has changed:
									if (subparamItem.VisibleName != mapping.stName || (sType != string.Empty && sType != mappingInfoItem.stDataType))
										bRename = true;
								}
							}
							else
							{
								// With stored channel info a non-DTM channel is always recreated
								// so the info is applied from scratch. A DTM channel is recreated
								// only on a type or user-comment change; otherwise the existing
								// settings are merged with the stored ones and written back in
								// place.
								if (isDtmDevice)
								{
									// we need only to check if the user comment has changed :
									if (sType != mappingInfoItem.stDataType || subparamItem.UserComment != mapping.IoChannel.stUserComment)
										bRename = true;
									else
									{
										// we need to update the io channel => delete the 2nd subparam (it will be created anyway with AddParameter)
										IStringTable itemStrings = null;
										try
										{
											itemStrings = ((IParameterSet2)(object)conToModify.HostParameterSet).StringTable;
										}
										catch
										{
										}
										// The channel's current config is loaded first so the
										// merge keeps what the stored description does not carry.
										IOChannelDescription tmpChannel = new IOChannelDescription();
										tmpChannel.LoadFromConfig(subparamItem);

										// merge the config with my pdo mapping description.
										tmpChannel.MergeIOVariables(mapping.IoChannel, subparamItem.ChannelType);
										UpdateIOChannelInfo(subparamItem, itemStrings, tmpChannel);
									}
								}
								else
								{
									bRename = true;
								}
							}
							if (bRename)
							{
								conToModify.HostParameterSet.RemoveParameter(Address + 1);
								subparamItem = null;
							}
						}
						if (subparamItem == null)
						{
							try
							{
								// A new channel is named after the mapping, or after the stored
								// channel description when there is one, whose other settings are
								// then applied.
								if (mapping.IoChannel == null)
								{
									subparamItem =
                                    conToModify.HostParameterSet.AddParameter(Address + 1,
											mapping.stName,
											AccessRight.ReadOnly, AccessRight.ReadWriteOnline, ct, mappingInfoItem.stDataType);
								}
								else
								{
									IStringTable itemStrings = null;
									try
									{
										itemStrings = ((IParameterSet2)(object)conToModify.HostParameterSet).StringTable;
									}
									catch
									{
									}
								    subparamItem =
								        conToModify.HostParameterSet.AddParameter(Address + 1,
								                                                 mapping.IoChannel.stName,
								                                                 AccessRight.ReadOnly,
								                                                 AccessRight.ReadWriteOnline, ct,
								                                                 mappingInfoItem.stDataType) as IParameter3;
							
								    UpdateIOChannelInfo(subparamItem, itemStrings, mapping.IoChannel);
								}
							}
							catch { }
						}
						if (subparamItem is IParameter13)
						{
							if (ConfigVersion >= new Version("3.5.1.0"))
							{
								(subparamItem as IParameter13).DriverSpecific = CalculateDriverSpecific(pdoIndex, (ushort)(pdoOffset + mapping.usStartbit), (ushort)(pdoOffset + mapping.usEndbit));
							}
						}
						pdoOffset += mapping.uiLength;
                        iCurSubIndex++;
                    } // Mappings Loop
                } // pdo loop

				if(!bNoDelete)
					DeleteOrphanedMappings(conToModify);
			}
			finally
			{
                if (conToModify.HostParameterSet is IParameterSet5)
				    (conToModify.HostParameterSet as IParameterSet5).EndUpdate();
			}
		}

        /// <summary>
        /// Copies a channel description onto a parameter and, recursively, onto its sub-elements.
        /// Texts are set only when a string table is given; variable mappings are always replaced
        /// by the description's, and the IEC address is automatic or taken from the manual address.
        /// Sub-elements beyond the description's sub-channels get a default: automatic address, no
        /// channel variables, and the parent's name.
        /// </summary>
        private static void UpdateIOChannelInfo(IDataElement param, IStringTable strings, IOChannelDescription channeldesc)
        {
            if (strings != null)
            {
                if (param is IDataElement8 && !string.IsNullOrEmpty(channeldesc.stName))
				    (param as IDataElement8).SetName(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stName));

                if (param is IDataElement8 && channeldesc.stDescription != null)
				    (param as IDataElement8).SetDescription(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stDescription));
                    
                if (param is IParameter12 && channeldesc.stUnit != null)
                    (param as IParameter12).SetUnit(strings.CreateStringRef(string.Empty, string.Empty, channeldesc.stUnit));

                if (param is IDataElement8 && channeldesc.stUserComment != null)
                    (param as IDataElement8).UserComment = channeldesc.stUserComment;
            }

            // Removing index 0 iCount times empties the list while the remaining entries shift
            // down.
            int iCount = param.IoMapping.VariableMappings.Count;
            for(int i = 0; i < iCount ; i++)
            {
                param.IoMapping.VariableMappings.RemoveAt(0);
            }
            for (int i = 0; i < channeldesc.lMappings.Count; i++)
            {
                param.IoMapping.VariableMappings.AddMapping(((IVariableMapping)channeldesc.lMappings[i]).Variable, ((IVariableMapping)channeldesc.lMappings[i]).CreateVariable);
            }

            param.IoMapping.AutomaticIecAddress = channeldesc.bAutomaticIECAddress;
            if(!channeldesc.bAutomaticIECAddress)
                param.IoMapping.IecAddress = channeldesc.stManualAddress;

            // Sub-channels are paired with sub-elements by position; extra sub-channels without a
            // sub-element are ignored.
            if(param.HasSubElements)
            {
                int iSub;
                for (iSub = 0; iSub < channeldesc.lSubChannels.Count; iSub++)
                {
                    if (iSub >= param.SubElements.Count)
                        break;

				    var subParam = param.SubElements[iSub];
                    var subChannel = channeldesc.lSubChannels[iSub];

                    UpdateIOChannelInfo(subParam, strings, subChannel);
                }

                for (; iSub < param.SubElements.Count; iSub++)
                {
                    var subParam = param.SubElements[iSub];
                    var subChannel = new IOChannelDescription();
                    subChannel.bAutomaticIECAddress = true;
                    subChannel.bContainsChannelVariables = false;
                    subChannel.stName = channeldesc.stName;
                    UpdateIOChannelInfo(subParam, strings, subChannel);
                }
            }
        }
        /// <summary>
        /// One channel part: its IEC type with namespace and its bit count. It is a struct, so
        /// adding it to a list stores a copy and the same variable can be reused for the next part.
        /// </summary>
        private struct MappingInfo
        {
            private string _stDataType;
            public string stDataType
            {
                get
                {
                    return _stDataType;
                }
                set
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // The assert only fires in debug builds; a type without namespace is still
                        // stored.
                        Debug.Assert(value.Contains(":"), "MappingInfo: Datatype with no namespace detected!");
                    }
                    this._stDataType = value;
                }
            }
            public uint uiBitLength;
        }
        
        /// <summary>
        /// Picks the channel type for a master mapping. With a dictionary the object's type and bit
        /// size are used; without one, the stored channel's type and the mapping length.
        /// </summary>
        private MappingInfo GenerateIoChannelList(ObjectDictionary OD, PDOMapping pdoMapping)
        {
            // step one is to determine the datatype of one of the variables
            string Datatype = string.Empty;
            uint uiMaximumBitsize = 0;
            MappingInfo retval = new MappingInfo();
            // With a dictionary but no entry for the object, type stays empty and size 0, which
            // leads to the length-based fallback below.
            if (OD != null)
			{
				ODObject objEntry = OD.GetObject((int)pdoMapping.uiIndex, (byte)pdoMapping.usSubIndex);
				if (objEntry != null && !string.IsNullOrWhiteSpace(objEntry.sDataType))
				{
                    Datatype = "std:" + objEntry.sDataType;
                    // measure maximum bitsize of object -> length is always given
                    uiMaximumBitsize = objEntry.uiBitSize;                    
				}
			}
            else
            {
		        // we really have no Maps:
                if (pdoMapping.IoChannel != null)
				{
					// load the infos from config here!
					Datatype = pdoMapping.IoChannel.stDataType;
					uiMaximumBitsize = pdoMapping.uiLength;
				}
            }

            // if there is no dictionary and nothing in the config file we have to guess what be smartest to do.
            if (string.IsNullOrEmpty(Datatype) || pdoMapping.uiLength > uiMaximumBitsize)
            {
                // check to which IEC Datatype our field size can fit best.
                uint bytes = ((pdoMapping.uiLength + 7) / 8) * 8;
				// Fallback when no type was found or the mapping is longer than the object: the
				// length is rounded up to whole bytes in bits, e.g. 12 -> 16 -> WORD. Sizes
				// matching no case, such as 40 bits, become LWORD with 64 bits; only that default
				// case changes the bit length.
				switch (bytes)
				{
				    case 1:
                        Datatype = "std:BIT";
				        break;
				    case 8:
                        Datatype = "std:BYTE";
				        break;
				    case 16:
                        Datatype = "std:WORD";
				        break;
				    case 32:
				        Datatype = "std:DWORD";
				        break;
				    case 64:
				        Datatype = "std:LWORD";
				        break;
				    default:
                        // largest datatype fits anyway
				        Datatype = "std:LWORD";
                        uiMaximumBitsize = 64;
				        break;
				}
            }

            retval.stDataType = Datatype;
            retval.uiBitLength =uiMaximumBitsize;
            return retval;
        }


        /// <summary>
        /// Generates a list of mappings for a given PDOMapping
        /// In Version &lt; 3.5.1.0 a single PDOMapping is represented by mutliple mappings.
        /// </summary>
        /// <param name="pdoMapping">Mapping to split up</param>
        /// <returns>List of Channel that a single PDO entry is mapped to </returns>
        private List<MappingInfo> GenerateIoChannelListForModule(PDOMapping pdoMapping, Version ConfigVersion)
        {
            List<MappingInfo> lMappings = new List<MappingInfo>();

            uint uiChannelMultiplier = 1;

            // should not happen
            Debug.Assert(pdoMapping.usStartbit <= pdoMapping.usEndbit, "PDO Mapping Startbit is greater than Endbit");
            // An inverted bit window yields no channels; in debug builds the assert reports it
            // first.
            if (pdoMapping.usEndbit < pdoMapping.usStartbit)
            {
                return lMappings;
            }

            // bitSize is the module's share of the object, e.g. bits 8..15 give 8.
            uint bitSize = (uint)(pdoMapping.usEndbit) - (uint)(pdoMapping.usStartbit) + 1;
            // if the PDOmapping is an output --> handle it like single bits to fit dictionary design
            string sDataType;
            
            if (ConfigVersion >= new Version("3.5.1.0"))
            {
                uint uiBytes = ((bitSize + 7) / 8);

                if (bitSize == 1 && pdoMapping.uiLength == 1)
                {
                    MappingInfo item = new MappingInfo();
                    item.stDataType = "std:BIT";
                    item.uiBitLength = 1;
                    lMappings.Add(item);
                }
                else
                {
                    switch (uiBytes)
                    {
                        case 1:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:BYTE";
                                item.uiBitLength = bitSize;
                                lMappings.Add(item);
                                break;
                            }
                        case 2:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:WORD";
                                item.uiBitLength = bitSize;
                                lMappings.Add(item);
                                break;
                            }
                        case 3:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:WORD";
                                item.uiBitLength = 16;
                                lMappings.Add(item);

                                item.stDataType = "std:BYTE";
                                item.uiBitLength = bitSize - 16;
                                lMappings.Add(item);
                                break;
                            }
                        case 4:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:DWORD";
                                item.uiBitLength = bitSize;
                                lMappings.Add(item);
                                break;
                            }
                        case 5:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:DWORD";
                                item.uiBitLength = 32;
                                lMappings.Add(item);

                                item.stDataType = "std:BYTE";
                                item.uiBitLength = bitSize - 32;
                                lMappings.Add(item);
                                break;
                            }
                        case 6:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:DWORD";
                                item.uiBitLength = 32;
                                lMappings.Add(item);

                                item.stDataType = "std:WORD";
                                item.uiBitLength = bitSize - 32;
                                lMappings.Add(item);
                                break;
                            }
                        case 7:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:DWORD";
                                item.uiBitLength = 32;
                                lMappings.Add(item);

                                item.stDataType = "std:WORD";
                                item.uiBitLength = 16;
                                lMappings.Add(item);

                                item.stDataType = "std:BYTE";
                                item.uiBitLength = bitSize - 48;
                                lMappings.Add(item);
                                break;
                            }
                        case 8:
                            {
                                MappingInfo item = new MappingInfo();
                                item.stDataType = "std:LWORD";
                                item.uiBitLength = bitSize;
                                lMappings.Add(item);
                                break;
                            }
                        default:
                            {
                                MappingInfo item = new MappingInfo();
                                item.uiBitLength = 1;
                                item.stDataType = "std:BIT";
                                lMappings.Add(item);
                                break;
                            }
                    }
                }
                return lMappings;
            }
            if (pdoMapping.uiIndex >= 0x6000 && pdoMapping.uiIndex < 0x6400)
            {
                uiChannelMultiplier = bitSize;
                bitSize = 1;
                sDataType = "std:BIT";
            }
            else
            {
                switch (bitSize)
                {
                    case 1:
                        {
                            sDataType = "std:BIT";
                            break;
                        }
                    case 8:
                        {
                            sDataType = "std:BYTE";
                            break;
                        }
                    case 16:
                        {
                            sDataType = "std:WORD";
                            break;
                        }
                    case 32:
                        {
                            sDataType = "std:DWORD";
                            break;
                        }
                    case 64:
                        {
                            sDataType = "std:LWORD";
                            break;
                        }
                    default:
                        {
                            uiChannelMultiplier = bitSize;
                            bitSize = 1;
                            sDataType = "std:BIT";
                            break;
                        }
                }
            }

            for (int bitrun = 0; bitrun < uiChannelMultiplier; bitrun++)
            {
                MappingInfo item = new MappingInfo();
                item.stDataType = sDataType;
                item.uiBitLength = bitSize;
                lMappings.Add(item);
			}
            return lMappings;

        }

        #endregion Methods

        #region Public Interface

        /// <summary>
        /// Creates the IOMapping for the CANopen master device
        /// </summary>
        public void CreateIOMapping(IConnector conToModify)
        {
        	// Defaults: no forced module recreation, deletion allowed, no modules already open,
        	// config version read from the device.
        	CreateIOMapping(conToModify, null, false, false, null);
        } // Helper.CreateIOMapping()

        /// <summary>
        /// Creates the IOMapping for the CANopen master device
        /// </summary>
        public void CreateIOMapping(IConnector conToModify, List<IDeviceObject> lModulesToModify, bool bForceRecreation, bool bNoDelete, Version ConfigVersion)
        {
            // check if generation is allowed
            if (IsGenerateIoMappingEnabled(conToModify) == false || conToModify == null)
                return;

            CANConfigurationManager manager = new CANConfigurationManager();
            // A missing version is read from the device, so the version checks further on compare
            // against a real value.
            if (ConfigVersion == null)
            {
                ConfigVersion = CANConfigVersionManager.GetConfigVersion(conToModify.GetDeviceObject());
            }
            // The dictionary is created once and passed to every module step and to
            // UpdateMappings.
            ObjectDictionary OD = _helper != null ? _helper.CreateObjectDirectory() : null;
            // Module channels exist only for EDS files that declare modules.
            if(_helper != null && _helper.EDSFile != null && _helper.EDSFile.HasModules && _helper.EDSFile.Modules.Count > 0)
            {
				// open editor only once for all modules
				var editors = APEnvironment.Engine.EditorManager.GetEditors();
				
				// Module Loop
                IConnector modCon = null;
                // Each sub-module is checked and, if needed, regenerated; modCon from the check is
                // replaced when the module is taken from lModulesToModify or opened for editing.
                for (int i = 0; i < _helper.GetSubModuleCount; i++)
                {
                    var subModule = _helper.GetSubModule(i);

                    List<PDOMapping> moduleMappings = null;
                    bool bNeedsUpdate = false;
                    IDeviceObject curModuleDev;
                    // Without forcing, a module is updated only when one of its stored channels
                    // differs from the generated layout or its stored channel count differs from
                    // the number of channels the layout needs.
                    if (!bForceRecreation)
                    {
                        // read the relevant old mapping from module
                        var projectModule = APEnvironment.ObjectMgr.GetObjectToRead(subModule.iProjectHandle, subModule.guidObject);

                        if (projectModule != null)
                        {
                            curModuleDev = DeviceObjectHelper.GetDeviceObject(projectModule);
                            manager.ReadModuleMappings(curModuleDev, _bReceivePDO, out moduleMappings);

                            modCon = CANHelper.GetCANModuleConnector(curModuleDev);

                            if (modCon != null)
                            {
                                // check Master
                                int iCounter = 0;
                                // iCounter runs over all enabled PDOs and ends as the channel
                                // count the module would need.
                                foreach (var pdo in _pdoParameter)
                                {
                                    if (pdo.Enabled && pdo.bProcessByCANopenManager)
                                    {
                                        bNeedsUpdate = CheckMappingModuleParameter(subModule, moduleMappings, modCon, pdo,
                                                                                   OD, ConfigVersion, ref iCounter);
                                        // one changed -> all changed
                                        if (bNeedsUpdate)
                                            break;
                                    }
                                }

                                // 3.5 Support: check if mapping count is equal 
                                if (!bNeedsUpdate)
                                {
                                    int iMappingCount = 0;
                                    long lParamID = 0;
                                    if (!_bReceivePDO)
                                        lParamID = 0x10000000;
                                    // The stored count lives at 0 for receive and 0x10000000 for
                                    // transmit, where DeleteOrphanedModuleMapping writes it.
                                    if (modCon.HostParameterSet.Contains(lParamID))
                                    {
                                        string val = modCon.HostParameterSet.GetParameter(lParamID).Value;
                                        if (!string.IsNullOrEmpty(val))
                                            int.TryParse(val, out iMappingCount);
                                    }
                                    if (iCounter != iMappingCount)
                                    {
                                        bNeedsUpdate = true;
                                    }
                                }
                            }
                        }


                    }
                    else
                        // force recreation
                        bNeedsUpdate = true;

                    // if needed recreate mappings and save it to the modules
                    if (bNeedsUpdate)
                    {
                        // A module the caller already has open is modified directly and not saved
                        // here; otherwise it is opened through the editors, updated and written
                        // back with SetObject.
                        bool bRestoreModule = true;
                        // module is already open (and newly configured)
                        if (lModulesToModify != null)
                            foreach (IDeviceObject item in lModulesToModify)
                            {
                                if (item.MetaObject.ObjectGuid == subModule.guidObject)
                                {
                                    curModuleDev = item;
                                    modCon = CANHelper.GetCANModuleConnector(curModuleDev);

                                    bRestoreModule = false;
                                }
                            }
                        if (bRestoreModule)
                        {
                            try
                            {
                                using (ModifiableDeviceObjectFromEditor modifiableDevice =
                                    new ModifiableDeviceObjectFromEditor(subModule.iProjectHandle, subModule.guidObject, editors))
                                {
                                    modCon = CANHelper.GetCANModuleConnector(modifiableDevice.Device);
                                    UpdateModuleMappings(subModule, moduleMappings, modCon, OD, ConfigVersion);
                                    modifiableDevice.SetObject(true, false);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            try
                            {
                                UpdateModuleMappings(subModule, moduleMappings, modCon, OD, ConfigVersion);
                            }
                            catch {}
                        }
                    }
                }// end module loop
            }
            // The master's own channels are updated after all modules, and errors there are
            // swallowed.
            try
            {
                UpdateMappings(conToModify, OD, bNoDelete, ConfigVersion);
            }
            catch { }
        }// Helper.CreateIOMapping()

	    /// <summary>
	    /// Generation is off only when the disable parameter exists with the exact text "1"; any
	    /// other value, or no parameter, leaves it on.
	    /// </summary>
	    public static bool IsGenerateIoMappingEnabled(IConnector con)
	    {
	        if (con.HostParameterSet.Contains(CANConstants.DISABLEGENERATEIOMAPPING_ID) &&
	            con.HostParameterSet.GetParameter(CANConstants.DISABLEGENERATEIOMAPPING_ID).Value == "1")
	        {
	            return false;
	        }
	        return true;
	    }

	    /// <summary>
	    /// Tells whether the dictionary assigns the mapped object, at least partly, to the module
	    /// with the given number. For the first module entry with that number whose start bit lies
	    /// within the mapping length, it writes the object name and the entry's bit window into the
	    /// mapping and returns true. The end bit is the entry's end bit when the mapping is longer,
	    /// else the mapping length, e.g. entry 8..15 of a 32-bit object gives 8..15. OD must not be
	    /// null.
	    /// </summary>
	    private bool ModuleCheck(ObjectDictionary OD, PDOMapping pdomapping, uint uiModuleNumber)
        {
            var ODEntry = OD.GetObject((int)pdomapping.uiIndex, (byte)pdomapping.usSubIndex);
            if (ODEntry != null && ODEntry.ExtendedObjectInfo != null)
            {
                foreach (var moduleentry in ODEntry.ExtendedObjectInfo.ModuleInfo)
                {
                    if (moduleentry.module.uiModuleNumber == uiModuleNumber && pdomapping.uiLength >= moduleentry.uiStartBit)
                    {
                        pdomapping.stName = ODEntry.sName;
                        pdomapping.usStartbit = (ushort)moduleentry.uiStartBit;
                        if (pdomapping.uiLength > moduleentry.uiEndBit)
                            pdomapping.usEndbit = (ushort)(moduleentry.uiEndBit);
                        else
                            pdomapping.usEndbit = (ushort)pdomapping.uiLength;
                        return true;
                    }
                }
            }
            else
                return false;
            return false;
        }


        /// <summary>
        /// Writes all PDOs to the config file
        /// </summary>
        public void SaveToConfig(IConnector con, bool bNoDelete, Version ConfigVersion)
        {
            if (con == null)
                return;

	        // All changes to the set are bracketed by BeginUpdate/EndUpdate, with EndUpdate in the
	        // finally block.
	        if (con.HostParameterSet is IParameterSet5)
		        (con.HostParameterSet as IParameterSet5).BeginUpdate();

	        try
	        {
				if (ConfigVersion == null)
				{
					ConfigVersion = CANConfigVersionManager.GetConfigVersion(con.GetDeviceObject());
				}
				
				LanguageModel.IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, LanguageModel.DisplayMode.Hexadecimal);

				// is something at the outside forbids the modification of a specific PDO, bNoDelete will plug all holes.
	            try
	            {
		            // Slot n of the communication area is at startAddress + n * per-PDO increment;
		            // its mapping descriptors follow at mappingStartAddress + n * per-PDO
		            // increment + m * per-parameter increment.
		            long lParamID, startAddress, mappingStartAddress;
		            if (_bReceivePDO)
		            {
			            lParamID = CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED;
			            startAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
			            mappingStartAddress = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
		            }
		            else
		            {
			            lParamID = CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED;
			            startAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
			            mappingStartAddress = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
		            }

		            // Delete unneeded Parameters if someone feels to delete!
		            if (!bNoDelete)
		            {
			            // Slots are identified by index & 0x1FF. Every slot 0..0x1FE that is above
			            // the highest used slot or unused is emptied: its COB-ID string, flag and
			            // struct, and its mapping descriptors up to the first missing one. The I/O
			            // channels one address above the descriptors are not removed by this loop.
			            HashSet<uint> setPDOSPresent = new HashSet<uint>();
			            uint currentPdoindex = 0;
			            uint uiMaxPDO = 0;
			            foreach (var currentPDO in _pdoParameter)
			            {
				            try
				            {
					            uint ucurrentPdoindex = currentPDO.uiPDOIndex & 0x1FF;
					            uiMaxPDO = Math.Max(ucurrentPdoindex, uiMaxPDO);
					            setPDOSPresent.Add(ucurrentPdoindex);
				            }
				            catch
				            {
				            }
			            }
			            for (currentPdoindex = 0; currentPdoindex < 0x1FF; currentPdoindex++)
			            {
				            if (currentPdoindex > uiMaxPDO || setPDOSPresent.Contains(currentPdoindex) == false)
				            {
					            // removed the whole pdo
					            long pdoaddress = startAddress + currentPdoindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
					            // communication parameter
					            con.HostParameterSet.RemoveParameter(pdoaddress + 1);
					            con.HostParameterSet.RemoveParameter(pdoaddress + 2);
					            con.HostParameterSet.RemoveParameter(pdoaddress);
					            for (int mappingindex = 0; mappingindex < 0xFF; mappingindex++)
					            {
						            long mappingaddress = mappingStartAddress + currentPdoindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + mappingindex * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
						            if(con.HostParameterSet.Contains(mappingaddress) == false)
						            {
							            break;
						            }
						            con.HostParameterSet.RemoveParameter(mappingaddress);
					            }
				            }
			            }
		            }

		            // An explicit cast throws rather than returning null when the set lacks
		            // IParameterSet2; the outer catch then ends the save.
		            var pdoManagerSet = (IParameterSet2) con.HostParameterSet;

		            if (pdoManagerSet == null)
			            return;
		            var itemStrings = pdoManagerSet.StringTable;


		            // Parameters are grouped under PDOs / RxPDOs or TxPDOs; the 'available' and
		            // 'Mappings' subsections are created only when there are PDOs. If section
		            // creation fails the sections stay null and are passed on as they are.
		            IParameterSection2 rootPDOSection, communcationPDOSection = null,
		                               mappingPDOSection = null, typePDOSection = null;
		            try
		            {
			            rootPDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, null, "PDOs");
			            if (rootPDOSection != null)
			            {
				            if (_bReceivePDO)
				            {
					            typePDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, rootPDOSection, "RxPDOs");
					            if (typePDOSection != null && _pdoParameter.Count > 0)
					            {
						            communcationPDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, typePDOSection,
						                                                                        "available RxPDOs");
						            mappingPDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, typePDOSection,
						                                                                   "RxPDO-Mappings");
					            }
				            }
				            else
				            {
					            typePDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, rootPDOSection, "TxPDOs");
					            if (typePDOSection != null && _pdoParameter.Count > 0)
					            {
						            communcationPDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, typePDOSection,
						                                                                        "available TxPDOs");
						            mappingPDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, typePDOSection,
						                                                                   "TxPDO-Mappings");
					            }
				            }
			            }
		            }
		            catch
		            {
		            }

		            IStringRef emptyComment = itemStrings.CreateStringRef("", "", "");
		            // number of Supported PDOs
		            IParameter param = null;
		            // The supported-count parameter is created with the current PDO count only
		            // when missing; afterwards only DTM devices get it overwritten with the count.
		            // It is excluded from download whenever it supports that flag.
		            if (con.HostParameterSet.Contains(lParamID) == false)
		            {
			            IStringRef comment;
			            if (_bReceivePDO)
				            comment = itemStrings.CreateStringRef("", "", "NrOfRXPDO");
			            else
				            comment = itemStrings.CreateStringRef("", "", "NrOfTXPDO");

			            param = pdoManagerSet.AddParameter(lParamID, comment,
			                                               emptyComment,
			                                               AccessRight.ReadOnly,
			                                               AccessRight.ReadOnly,
			                                               ChannelType.NotAssigned, "std:UINT", typePDOSection);
			            if (param != null)
			            {
				            param.Value = _pdoParameter.Count.ToString();
			            }
		            }
		            else
		            {
			            param = con.HostParameterSet.GetParameter(lParamID);
		            }
		            if (param != null)
		            {
			            // DTM Generation has to know the number of PDOS (which is basically the MaxPDO but with errors)
			            if (CANHelper.IsDTMDevice(con.GetDeviceObject()))
			            {
				            param.Value = _pdoParameter.Count.ToString();
			            }

			            if (param is IParameter4)
			            {
				            (param as IParameter4).SetDownload(false);
			            }
		            }

		            // Each PDO in the list is written at its own slot, so list order does not
		            // affect addresses.
		            for (int i = 0; i < _pdoParameter.Count; i++)
		            {
			            // ------------------------------------------
			            // Hauptloop durch die PDOs
			            PDO pdo = _pdoParameter[i];
			            // Slot number, e.g. 0x1803 & 0x1FF = 3, which places this PDO's
			            // parameters.
			            uint pdoOffset = pdo.uiPDOIndex & 0x1FF;
			            long pdoAddress = startAddress + pdoOffset * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;

			            // The generic COB-ID is stored as a quoted string; LoadPDOFromConfig
			            // strips the quotes again.
			            string sValue = "'" + pdo.stGenericCobID + "'";
			            string tmp = conv.GetInteger(pdo.uiPDOIndex, LanguageModel.TypeClass.UInt);
			            tmp = "PDO " + tmp;
			            // Each PDO gets a section named 'PDO ' plus its index as hexadecimal
			            // literal, in both the communication and the mapping group.
			            var PDOSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, communcationPDOSection, tmp);
			            var mappingPDOTypeSection = ParameterHelper.GetOrCreateSection(pdoManagerSet, mappingPDOSection, tmp);

			            // The generic COB-ID string is created once, never downloaded, and its
			            // value refreshed on every save.
			            if (
							pdoManagerSet.Contains(pdoAddress + 1) == false)
			            {
				            itemStrings = pdoManagerSet.StringTable;
				            IStringRef comment = itemStrings.CreateStringRef("", "", CANConstants.CAN_NAME_GENERIC_COBID);

                            param =
                                pdoManagerSet.AddParameter(
                                    pdoAddress + 1, comment,
						               emptyComment,
						               AccessRight.ReadOnly,
						               AccessRight.ReadOnly,
						               ChannelType.NotAssigned, "std:STRING", PDOSection);
				            if (param is IParameter4)
				            {
					            IParameter4 parameter = param as IParameter4;
					            if (parameter != null)
					            {
						            parameter.SetDownload(false);
					            }
				            }
			            }
			            else
			            {
				            param = pdoManagerSet.GetParameter(pdoAddress + 1);
			            }
			            if (param != null)
			            {
				            param.Value = sValue;
			            }
			            // The communication struct is created when missing; its members are
			            // overwritten below on every save.
			            if (pdoManagerSet.Contains(pdoAddress) == false)
			            {
				            itemStrings = pdoManagerSet.StringTable;
				            IStringRef comment = itemStrings.CreateStringRef("", "", CANConstants.CAN_NAME_SETTINGS);

                            param =
                                pdoManagerSet.AddParameter(
                                    pdoAddress,
                                    comment, emptyComment, AccessRight.ReadOnly,
						               AccessRight.ReadWriteOnline, ChannelType.NotAssigned,
						               "localTypes:" + CANConstants.CAN_STRUCT_PDO_COMMUNICATION_PARAMETER, PDOSection);
			            }
			            else
			            {
				            param = pdoManagerSet.GetParameter(pdoAddress);
			            }

			            if (param != null)
			            {
				            tmp = conv.GetInteger(pdo.pdodata.uiCobID, LanguageModel.TypeClass.DWord);

                            if (param is IParameter4)
				            {
					            IParameter4 parameter = param as IParameter4;
					            if (parameter != null)
					            {
						            // The communication struct is downloaded only for PDOs that
						            // are enabled and processed by the CANopen manager.
						            bool bDownload = pdo.Enabled && pdo.bProcessByCANopenManager;
						            parameter.SetDownload(bDownload);
					            }
				            }

				            param.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value = tmp;
				            tmp = conv.GetInteger(pdo.pdodata.usTransmissionType, LanguageModel.TypeClass.USInt);

				            param.SubElements[CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE].Value = tmp;
				            param.SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIME].Value = pdo.pdodata.uiEventTimer.ToString();
				            param.SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIME].Value = pdo.pdodata.uiInhibitTime.ToString();


				            // check if available
				            if (
							param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].HasSubElements)
				            {
					            // Booleans are written as TRUE/FALSE, the upper-cased form of
					            // bool.ToString().
					            param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE].
					                Value = pdo.pdodata.bPDOInhibitTimeAvailable.ToString().ToUpperInvariant();
					            param.SubElements[CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE].SubElements[CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE].Value =
					                pdo.pdodata.bPDOEventTimerAvailable.ToString().ToUpperInvariant();
				            }
				            if (param is IParameter13)
				            {
					            if (ConfigVersion >= new Version("3.5.1.0"))
					            {
						            (param as IParameter13).DriverSpecific = conv.GetInteger(pdo.PDOLength,
						                                                                     LanguageModel.TypeClass.DWord);
					            }
				            }

			            }
                        // download the PDO Enable flag	
			            if (pdoManagerSet.Contains(pdoAddress + 2) == false)
			            {
				            // The process flag parameter is created without download; its value is
				            // refreshed on every save.
				            itemStrings = pdoManagerSet.StringTable;
				            IStringRef comment = itemStrings.CreateStringRef("", "", CANConstants.CAN_NAME_PROCESS_BY_CANOPENMANAGER);

                            param =
                                pdoManagerSet.AddParameter(
                                    pdoAddress + 2,
						               comment, emptyComment, AccessRight.ReadOnly,
						               AccessRight.ReadOnly, ChannelType.NotAssigned,
						               "std:BOOL", PDOSection);
				            if (param is IParameter4)
				            {
					            IParameter4 parameter = param as IParameter4;
					            if (parameter != null)
					            {
						            parameter.SetDownload(false);
					            }
				            }
			            }
			            else
			            {
				            param = pdoManagerSet.GetParameter(pdoAddress + 2);
			            }

			            if (param != null)
			            {
                            param.Value = conv.GetBoolean(pdo.bProcessByCANopenManager);
			            }

			            int j;
			            // Descriptor j of the PDO goes to the j-th mapping address of its slot.
			            for (j = 0; j < pdo.uiNumberOfPdoMapping; j++)
			            {
				            long mappingAddress = mappingStartAddress + pdoOffset * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;

				            var mapping = pdo.pdomapping[j];

                            try
                            {
	                            // Unnamed mappings take the dictionary name, or 'N/A' when there
	                            // is none; a new dictionary is built for each such mapping.
	                            if (string.IsNullOrEmpty(mapping.stName))
	                            {
		                            mapping.stName = "N/A";
		                            if (_helper != null)
		                            {
			                            var objEntry = _helper.CreateObjectDirectory().GetObject((int) mapping.uiIndex, (byte) mapping.usSubIndex);
			                            if (objEntry != null)
			                            {
				                            mapping.stName = objEntry.sName;
			                            }
		                            }
	                            }

	                            IParameter subparamItem = null;
	                            if (pdoManagerSet.Contains(mappingAddress))
	                            {
		                            subparamItem = pdoManagerSet.GetParameter(mappingAddress);
		                            // A descriptor whose name changed or that is not read-only is
		                            // replaced; the I/O channel at the next address is left alone.
		                            if (subparamItem.VisibleName != mapping.stName || subparamItem.GetAccessRight(true) != AccessRight.ReadOnly)
		                            {
			                            pdoManagerSet.RemoveParameter(mappingAddress);
			                            subparamItem = null;
		                            }
	                            }
	                            if (subparamItem == null)
	                            {
		                            itemStrings = pdoManagerSet.StringTable;
		                            IStringRef comment = itemStrings.CreateStringRef("", "", mapping.stName);

		                            subparamItem =
		                                pdoManagerSet.AddParameter(
		                                    mappingAddress, comment,
		                                    emptyComment, AccessRight.ReadOnly,
		                                    AccessRight.ReadWriteOnline, ChannelType.NotAssigned,
		                                    "localTypes:" + CANConstants.CAN_STRUCT_PDO_MAPPING, mappingPDOTypeSection);
	                            }
	                            if (subparamItem != null)
	                            {

		                            if (subparamItem is IParameter4)
		                            {
			                            IParameter4 parameter = subparamItem as IParameter4;
			                            if (parameter != null)
			                            {
				                            bool bDownload = pdo.Enabled && pdo.bProcessByCANopenManager && ConfigVersion < new Version("3.5.1.0");
				                            parameter.SetDownload(bDownload);
			                            }
		                            }

		                            tmp = conv.GetInteger(mapping.uiIndex, LanguageModel.TypeClass.UInt);
		                            subparamItem.SubElements["Index"].Value = tmp;
		                            tmp = conv.GetInteger(mapping.usSubIndex, LanguageModel.TypeClass.USInt);
		                            subparamItem.SubElements["SubIndex"].Value = tmp;
		                            // Index and subindex are written as hexadecimal literals and
		                            // the length as a decimal bit count, the three members
		                            // LoadPDOFromConfig parses back.
		                            subparamItem.SubElements["ObjectLength"].Value = mapping.uiLength.ToString();
	                            }
                            }
                            catch { }
			            }
			            // remove unnecessary pdomappings
				        for (; j < 0xFF; j++)
				        {
				            // Descriptors left from a longer mapping list are removed up to the
				            // first missing address.
				            long iMappingAddress = mappingStartAddress + pdoOffset * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
                            if (con.HostParameterSet.Contains(iMappingAddress) == false)
				            {
				                break;
				            }
				            con.HostParameterSet.RemoveParameter(iMappingAddress);
				        }
                    } // end pdo loop
	            }
	            catch
	            {
	                // Noob Protection to prevent behaviour against older projects
	            }
	        }
            finally
            {
				if (con.HostParameterSet is IParameterSet5)
					(con.HostParameterSet as IParameterSet5).EndUpdate();
			}
        }


		/// <summary>
		/// Writes all PDOs to the config file
		/// </summary>
		public void SaveToConfig(IConnector con)
		{
			// Defaults: deletion allowed, config version read from the device.
			SaveToConfig(con, false, null);
		}

        /// <summary>
        /// Reads the IO channel information of the mappings of the modules.
        /// </summary>
        /// <param name="lModuleList">modules to read</param>
        public static List<IOChannelModuleDescription> ReadModuleIoChannelInfo(List<IDeviceObject> lModuleList)
        {
            // Result element i belongs to lModuleList[i]: the first pass creates it with the
            // outputs, the second reuses it for the inputs.
            List<IOChannelModuleDescription> retVal = new List<IOChannelModuleDescription>();
            long paramStartAddress = 0x101;
            LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // iterate outputs and then inputs
            for (int j = 0; j < 2; j++ )
            {
                if (j == 1)
                    paramStartAddress = 0x10000101;
                // iterate devices
                for(int i = 0; i < lModuleList.Count; i++)
                {
                    var device = lModuleList[i];
                    IOChannelModuleDescription currentModuleMappings = j == 0 ? new IOChannelModuleDescription() : retVal[i];
                    long currentAddress = paramStartAddress;
                    // Channels are read at odd addresses in steps of 2 until one is missing; the
                    // descriptor just below each gives the bit size, e.g. Startbit 8 and Endbit 15
                    // give 8, and it stays 0 when they cannot be read.
                    IConnector con = CANHelper.GetCANModuleConnector(device);
                    // iterate mappings of modules
                    while (con.HostParameterSet.Contains(currentAddress))
                    {
                        ExtendedIOChannelDescription ioChannel = new ExtendedIOChannelDescription();
                        IParameter subparamItem = con.HostParameterSet.GetParameter(currentAddress);
                        uint uiBitsize = 0;
                        try
                        {
                            // get start and end bit
                            var itemParam = con.HostParameterSet.GetParameter(currentAddress - 1);

                            object itemFactor;
                            LanguageModel.TypeClass itemConv;
                            conv.GetLiteralValue(itemParam.SubElements["Startbit"].Value, out itemFactor, out itemConv);
                            uint uiTemp = Convert.ToUInt32(itemFactor);
                            conv.GetLiteralValue(itemParam.SubElements["Endbit"].Value, out itemFactor, out itemConv);
                            uiBitsize = Convert.ToUInt32(itemFactor) - uiTemp + 1;
                        }
                        catch { }
                        
                        ioChannel.LoadFromConfig(subparamItem);
                        ioChannel.uiBitSize = uiBitsize;
                        if (j == 0)
                            currentModuleMappings.lOutputs.Add(ioChannel);
                        else
                            currentModuleMappings.lInputs.Add(ioChannel);
                        currentAddress += 2;
                    }// end mapping loop
                    if(j == 0)
                        retVal.Add(currentModuleMappings);
                }// end device loop
            } // end io loop

            return retVal;
        }
                #endregion Public Interface

        /// <summary>
        /// triggers the generation process
        /// </summary>
        public void CreateAutoConfig(bool bForce, bool bModuleConfigurationChanged)
        {
            // The stored configuration is reloaded first, even when auto mapping then turns out to
            // be disabled.
            EDSFileHelper edsHelper = new EDSFileHelper(Device.MetaObject);
            LoadPDOFromConfig();
            if (!bForce && AutoPDOMappingEnabled == false)
            {
                return;
            }

            // Listeners are notified with the generated list, also when it is null.
            List<PDO> lAutoPDO = GetAutoPDOMapping(edsHelper);
            CANNotification.SystemInstance.OnAutoPDOMappingGeneration(Device.MetaObject, lAutoPDO, _bReceivePDO ? PDOType.Receive : PDOType.Transmit);
            if (lAutoPDO == null)
                return;

            try
            {
                // Lists are compared position by position, see ComparePDOConfig.
                bool bPDOChanged = !ComparePDOConfig(lAutoPDO, _pdoParameter);

                IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(Device);
                if (bPDOChanged)
                {
                    // Generated PDOs take generic COB-ID and PDO data from configured PDOs of the
                    // same index, so existing communication settings survive while mappings come
                    // from generation.
                    MergePdoConfig(lAutoPDO, _pdoParameter);
                    _pdoParameter = lAutoPDO;
                    if(deviceCon != null)
                        SaveToConfig(deviceCon);
                }
                // The I/O mapping is rebuilt when the PDOs changed or when the caller reports a
                // changed module configuration, even if the PDOs are equal.
                if ((bPDOChanged || bModuleConfigurationChanged) && deviceCon != null)
                {
                    CreateIOMapping(deviceCon);
                }
            }
			catch
			{
				// we need a spezial handling of errors here, since there posibility exists that the 
				// user has not registered all CANopen Managers, thus no mapping will be possible.
			}
        }

	    private delegate List<PDO> AutoMappingFunction(IConnector con, ObjectDictionary OD, bool bReceivePDO);
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private List<PDO> GetAutoPDOMapping(EDSFileHelper edshelper)
        {
            List<PDO> retVal = null;
            IConnector con = CANHelper.GetRemoteDeviceConnector(Device);
            // Automatic generation needs a connector and an EDS file that declares modules;
            // otherwise null is returned and CreateAutoConfig stops.
            if (con == null || edshelper == null || edshelper.EDSFile == null || edshelper.EDSFile.HasModules == false )
                return null;

            ObjectDictionary OD = edshelper.CreateObjectDirectory();

            AutoMappingFunction usedMethod = null;
			// A customisation flag selects profile-based generation; otherwise EDS default
			// mappings are used, with profiles as fallback when none exist.
			bool bProfileBased = CANopenCustomization.ProfileBasedAutoPDOMapping;
            if (OD == null)
                return null;

            // check if profile based autoconfiguration should be used.
            usedMethod = bProfileBased ? CreateAutoPDOMappingWithProfile : new AutoMappingFunction(CreateAutoPDOMapping);

			retVal = usedMethod(con, OD, _bReceivePDO);

			if (_bReceivePDO)
		    {				
				// Receive PDOs get COB-ID suggestions for every entry that fails the COB-ID check.
				SetAutomaticCOBIDs(Device, retVal);
            }
			else // check, if COB-IDs are available in both pre-defined set and connection set, if not generate them
			{
				List<PDO> addedPDOs = null;
				List<PDO> allPDOs = new List<PDO>();
				foreach(var pdo in retVal)
				{
					// For transmit PDOs, once one COB-ID fails the check, a second generated list
					// receives COB-IDs first, then the combined list is passed through
					// SetAutomaticCOBIDs so suggestions take the CAN IDs of both lists into
					// account.
					if (!CobIdHelper.CheckPdoCobId(pdo.pdodata.uiCobID))
					{
						addedPDOs = usedMethod(con, OD, false); //Even the COBID was not existed, we should always clean the normal pdo list.
						SetAutomaticCOBIDs(Device, addedPDOs);
						allPDOs.AddRange(addedPDOs);
						allPDOs.AddRange(retVal);
						SetAutomaticCOBIDs(Device, allPDOs);
						break;
					}
				}				
			}

            return retVal;
        }

		/// <summary>
		/// Suggests COB-IDs for PDOs whose COB-ID fails CobIdHelper.CheckPdoCobId. CAN IDs of other
		/// devices' PDOs under the same CANopen manager, and every ID in the given list, are
		/// excluded; each suggestion's value and formula are written into the PDO2 wrapper. Nothing
		/// happens when every COB-ID passes.
		/// </summary>
		private static void SetAutomaticCOBIDs(IDeviceObject device, List<PDO> pdos)
		{
			List<PDO2> allPdos = pdos.Select(pdo => PDO2.PdoToPdo2(pdo, device.MetaObject)).ToList();
		    List<ICanIdProvider> providerList =
		        allPdos.Where(pdo => !CobIdHelper.CheckPdoCobId(((IPDOCOBID2)pdo.COBID).Value)).OfType<ICanIdProvider>().ToList();            	            
            
            if (providerList.Any())
            {
                HashSet<uint> prohibitedCanIds = new HashSet<uint>();
                // first add all pdos in device, but only from CANOpenManager
               CobIdHelper.GetAllPdoCobId(CANHelper.GetCanOpenManagerDevice(device), false).
                    Where(pdoItem => ((ICanIdProvider)pdoItem).MetaObject.ObjectGuid != device.MetaObject.ObjectGuid).
                    ToList().
                    ForEach(pdoItem => prohibitedCanIds.Add(pdoItem.COBID.CANID));
                // add all pdo of list
                allPdos.ForEach(pdo => prohibitedCanIds.Add(pdo.CanId));
    
                foreach(var suggestion in CheckCANbusSettings.GetCobIdSuggestions(providerList, prohibitedCanIds))
                {
                    IPDO pdo = suggestion.Key as IPDO;
                    ((IPDOCOBID2)pdo.COBID).Value = suggestion.Value.CobId;
                    pdo.COBID.COBIDFormula = suggestion.Value.Formula;
                }
            }
		}

	    /// <summary>
	    /// Builds a PDO for communication index uiComIndex: null when the object is missing or
	    /// FillPDOComData fails. Failures in the mapping data are not reported, leaving an empty or
	    /// partial mapping list.
	    /// </summary>
	    public static PDO ReadPDOFromEDS(ObjectDictionary OD, uint uiComIndex)
        {
            PDO retval = null;

            if (OD.GetObject((int)uiComIndex) != null)
            {
                retval = new PDO();
                retval.pdodata = new PDOData();
                retval.uiPDOIndex = uiComIndex;

                if (!FillPDOComData(OD, retval))
                    return null;
                FillPDOMappingData(OD, retval);
            }

            return retval;
        }

        public int FirstCommunicationObject
        {
            get
            {
                if (_bReceivePDO)
                    return 0x1400;
                else
                    return 0x1800;
            }
        }

	    /// <summary>
	    /// Scans slots from iPDOStartIdx up to 511 and returns the first whose EDS PDO exists with
	    /// a writable mapping; -1 when none is found, no dictionary is available, or an error
	    /// occurs. A new dictionary is built per call and a PDO per slot scanned.
	    /// </summary>
	    public int GetIndexOfNextModifiablePDO(int iPDOStartIdx)
	    {
            int retVal = -1;
            try
            {
                ObjectDictionary OD = null;
                if (_helper != null)
                    OD = _helper.CreateObjectDirectory();

                if (OD != null)
                {
                    for (int i = iPDOStartIdx; i < 512; i++)
                    {
                        uint iPdoIndex = (uint)(FirstCommunicationObject + i);
                        var readOnlyPDO = ReadPDOFromEDS(OD, iPdoIndex);
                        if (readOnlyPDO != null && readOnlyPDO.IsPDOMappingReadonly == false)
                        {
                            // index found
                            retVal = i;
                            break;
                        }
                    }
                }
            }
            catch { }
            return retVal;
	    }

	    /// <summary>
	    /// Creates an empty PDO for slot iPDOIdx, index = first communication object + slot. With a
	    /// helper the EDS object must exist; without one the slot must be below MaxNumberOfPDO.
	    /// Communication data and a node-based COB-ID are filled only when the dictionary provides
	    /// them, so without a helper the PDO keeps default data. Returns null when the slot is not
	    /// available.
	    /// </summary>
	    public PDO CreateNewPdo(int iPDOIdx)
	    {
            PDO retval = null;
            int iPdoIndex = FirstCommunicationObject + iPDOIdx;
            ObjectDictionary OD = null;
            if (_helper != null)
            {
                OD = _helper.CreateObjectDirectory();
                if (OD != null && OD.GetObject(iPdoIndex) != null)
                    retval = new PDO();
            }
            else
            {
                if (iPDOIdx < MaxNumberOfPDO)
                    retval = new PDO();
            }
            if (retval != null)
            { 
                retval.pdodata = new PDOData();
                retval.uiPDOIndex = (uint)iPdoIndex;
			    if (FillPDOComData(OD, retval))
			    {
				    CobIdHelper.CalcCobId(CANConfigurationManager.GetNodeID(Device), retval);
			    }
            }
	        return retval;
	    }

	    /// <summary>
	    /// Fills communication data and access rights from the EDS entries of the PDO's index;
	    /// returns false when OD is null or reading throws, e.g. when subindex 1 is missing.
	    /// </summary>
	    private static bool FillPDOComData(ObjectDictionary OD, PDO pdo)
	    {
            if (OD == null )
                return false;

            LanguageModel.IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, LanguageModel.DisplayMode.Hexadecimal);

			try
			{
				int iObjIndex = (int)pdo.uiPDOIndex;

				ODObject item = OD.GetObject(iObjIndex, 1);
                // The COB-ID default is turned into a number, reduced to its low 16 bits (e.g.
                // 0x80000201 -> 0x201) and stored as '$NODEID+' plus a hexadecimal literal; a zero
                // result leaves the generic COB-ID empty.
                string stCOBCID = item.sDefault.ToUpperInvariant();
				if (!string.IsNullOrWhiteSpace(stCOBCID))
				{
					// clear old value
					pdo.stGenericCobID = string.Empty;

					// generate new generic id
					uint uiCobID = CobIdHelper.CalcCobId(stCOBCID);
					uiCobID &= 0x0FFFF;
					if (uiCobID != 0)
					{
						stCOBCID = conv.GetInteger(uiCobID, LanguageModel.TypeClass.UInt);
						pdo.stGenericCobID = "$NODEID+";
						pdo.stGenericCobID += stCOBCID;
					}
				}

				// Missing subindices make the matching field read-only; the mapping object is
				// index + 0x200.
				ODObject subEntry = OD.GetObject((int)pdo.uiPDOIndex, 1);
				pdo.eCOBIDAccess = subEntry != null ? subEntry.eAccessRights : EdsFiles.AccessType.ReadOnly;

				ODObject transmissionTypeEntry = OD.GetObject((int)pdo.uiPDOIndex, 2);
				pdo.eTransmissionTypeAccess = transmissionTypeEntry != null ? transmissionTypeEntry.eAccessRights : EdsFiles.AccessType.ReadOnly;

				ODObject inhibitTimeEntry = OD.GetObject((int)pdo.uiPDOIndex, 3);
				pdo.eInhibitTimeAccess = inhibitTimeEntry != null ? inhibitTimeEntry.eAccessRights : EdsFiles.AccessType.ReadOnly;

				ODObject eventTimeEntry = OD.GetObject((int)pdo.uiPDOIndex, 5);
				pdo.eEventTimeAccess = eventTimeEntry != null ? eventTimeEntry.eAccessRights : EdsFiles.AccessType.ReadOnly;

                ODObject odMapParamEntry = OD.GetObject((int)(pdo.uiPDOIndex) + 0x200, 0);
				pdo.ePDOMappingAccessType = odMapParamEntry != null ? odMapParamEntry.eAccessRights : EdsFiles.AccessType.ReadOnly;

				// get all Information from the Subindex 0
				item = OD.GetObject(iObjIndex, 0);

				// Groupname, normally not saved in EDS
			    pdo.stName = string.Empty;
                // Name fallback: group name of subindex 0, else the EDS parameter name, else
                // 'Receive PDO 16#…' or 'Transmit PDO 16#…' depending on the PDO's type.
                pdo.stName = item != null ? item.sGroupName : OD.EDSFile.GetParameterName((int)pdo.uiPDOIndex, -1);
				if (pdo.stName == string.Empty)
				{
					if (pdo.Type == PDOType.Receive)
					{
						pdo.stName = "Receive PDO " + "16#" + pdo.uiPDOIndex.ToString("X");
					}
					else
					{
						pdo.stName = "Transmit PDO " + "16#" + pdo.uiPDOIndex.ToString("X");
					}
				}

				// get Inhibit Time
				subEntry = OD.GetObject(iObjIndex, 3);
				// Inhibit time (subindex 3) and event timer (subindex 5) are marked available only
				// when their entry exists.
				if (subEntry != null)
				{
					pdo.pdodata.bPDOInhibitTimeAvailable = true;
					pdo.pdodata.uiInhibitTime = subEntry.GetUintValue(0);
				}

				// get Event Time
				subEntry = OD.GetObject(iObjIndex, 5);
				if (subEntry != null)
				{
					pdo.pdodata.bPDOEventTimerAvailable = true;
					pdo.pdodata.uiEventTimer = subEntry.GetUintValue(0);
				}

                // Get Transmission Type + Limits
                item = OD.GetObject(iObjIndex, 2);
                // Without subindex 2 the transmission type is 255; with it, missing values and
                // limits default to 255 and 0..255.
                if (item != null)
                {
                    pdo.pdodata.usTransmissionType = (ushort)item.GetUintValue(255);
                    pdo.pdodata.uiTransmissionMinValue = item.GetUintLowLimit(0);
                    pdo.pdodata.uiTransmissionMaxValue = item.GetUintHighLimit(255);
                }
                else
				    pdo.pdodata.usTransmissionType = 0xFF;

				return true;
			}
			catch
			{
			}
			return false;
		}

        /// <summary>
        /// Reads the mapping object at index + 0x200. Subindex 0 gives the entry count; a writable
        /// mapping with count 0 is scanned up to 255 entries. Reading stops at the first missing
        /// subindex, and entries whose referenced object is not in the dictionary are dropped.
        /// Returns false when the mapping object is missing, leaving the new empty list.
        /// </summary>
        private static bool FillPDOMappingData(ObjectDictionary OD, PDO pdo)
        {
            if (OD == null) 
                return false;

            try
            {
                pdo.pdomapping = new List<PDOMapping>();

                // get PDO Mapping Parameter at subindex 0
                ODObject odMapParamEntry = OD.GetObject((int)pdo.uiPDOIndex + 0x200, 0);
                pdo.ePDOMappingAccessType = odMapParamEntry.eAccessRights;
                uint uiNumOfMapItems = odMapParamEntry.GetUintValue(0);
				if(uiNumOfMapItems == 0 && pdo.IsPDOMappingReadonly == false)
				{
					uiNumOfMapItems = 255;
				}
                for (uint i = 1; i <= uiNumOfMapItems; i++)
                {
                    odMapParamEntry = OD.GetObject((int)pdo.uiPDOIndex + 0x200, (byte)i);
                    if(odMapParamEntry == null)
                        break;

                    PDOMapping curEntry = new PDOMapping();
                    // The raw mapping value is assigned; the index and subindex read just below
                    // are taken back from the entry.
                    curEntry.ODMappingEntry = odMapParamEntry.GetUintValue(0);

                    ODObject obEntry = OD.GetObject((int)curEntry.uiIndex, (byte)curEntry.usSubIndex);
                    if (obEntry != null)
                    {
                        curEntry.stName = obEntry.sName;
                        pdo.pdomapping.Add(curEntry);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Autoconfig
        /// </summary>
	    private static List<PDO> CreateAutoPDOMappingWithProfile(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // Combines profile and default mappings: profile PDOs come first, read-only default
            // PDOs are kept unchanged, and mappings of writable default PDOs that fall in a
            // profiled logical device's range are dropped. What remains of each writable default
            // PDO is moved into the next free writable PDO. An exception ends the combination and
            // returns what was collected so far.
            SortedList<uint,PDO> retval = new SortedList<uint, PDO>();
            List<int> logicalDeviceWithProfile;

            // create pdo helper
            IDeviceObject dev = con.GetDeviceObject();

            PDOHelper pdoHelper = new PDOHelper(bReceivePDO, dev, new EDSFileHelper(dev.MetaObject));
            if(OD.EDSFile != null && OD.EDSFile.HasModules && OD.EDSFile.Modules.Count > 0)
            {
                try
                {
                    retval = GetProfilePDOMapping(con, OD, bReceivePDO, out logicalDeviceWithProfile);
                    try
                    {
                        SortedList<uint,PDO> defaultMapping = GetDefaultPDOMapping(con, OD, bReceivePDO);
                        List<PDO> deleteList = new List<PDO>();

                        foreach (var pdo in defaultMapping.Values)
                        {
                            // if pdo is not modifyable --> so keep it (it shouldn't be in profile)
                            if(pdo.IsPDOMappingReadonly == true)
                            {
                                // A read-only default PDO is kept as it is and taken out of the
                                // leftover list.
                                retval.Add(pdo.uiPDOIndex, pdo);
                                deleteList.Add(pdo);
                            }
                            else
                            {
                                // check if mapping exists in profile
                                List<PDOMapping> lmappingInProfile = new List<PDOMapping>();
                                if(logicalDeviceWithProfile.Count > 0)
                                {
                                    foreach(var mapping in pdo.pdomapping)
                                    {
                                        foreach(int ldwp in logicalDeviceWithProfile)
                                        {
                                            // Logical device n covers 0x6000 + n*0x800 up to 0x7FF
                                            // above it, e.g. n = 1 gives 0x6800..0x6FFF.
                                            uint udsLdiStart = (uint)(0x6000 + ldwp * 0x800);
                                            uint udsLdiEnd = (uint)(0x6000 + (ldwp + 1) * 0x800 - 1);
                                            if (mapping.uiIndex >= udsLdiStart && mapping.uiIndex <= udsLdiEnd)
                                            {
                                                lmappingInProfile.Add(mapping);
                                            }
                                        }
                                    }
                                }
                                // remove mappings which exist in profiles and loop for rest
                                foreach(var mapping in lmappingInProfile)
                                {
                                    pdo.pdomapping.Remove(mapping);
                                }

                                // mapping empty for pdo? -> drop it
                                if(pdo.pdomapping.Count == 0)
                                {
                                    deleteList.Add(pdo);
                                }
                            }
                        }

                        // delete all without missing index / no mapping
                        foreach (var pdotodelete in deleteList)
                        {
                            defaultMapping.Remove(pdotodelete.uiPDOIndex);
                        }

                        // mix all mappings without fitting profile mapping in to device
                        foreach(var unconfiguredMapping in defaultMapping.Values)
                        {
                            // search next configurable PDO
                            PDO remain = pdoHelper.GetNextModifiablePDO(retval);
                            // Each leftover default PDO fills one new PDO; when no writable slot
                            // is left, the remaining ones are dropped.
                            if(remain == null)
                                break;
                            
                            // add all mappings an pdo
                            remain.pdomapping.AddRange(unconfiguredMapping.pdomapping);
                            retval.Add(remain.uiPDOIndex, remain);
                        }
                    }
                    catch { }
                }
                catch { }
            }

            return retval.Values.ToList();
        }

	    /// <summary>
	    /// Returns a new PDO for the lowest writable slot not yet in currentPDOs, or null. From the
	    /// first unused index it asks GetIndexOfNextModifiablePDO for the next writable slot; if
	    /// that slot is taken, the scan continues after it.
	    /// </summary>
	    private PDO GetNextModifiablePDO(SortedList<uint, PDO> currentPDOs)
	    {
            PDO remain = null;
            for (uint x = (uint)FirstCommunicationObject; x <= FirstCommunicationObject + 511; x++)
            {
                if (currentPDOs.Keys.Contains(x) == false)
                {
                    int iResIndex = GetIndexOfNextModifiablePDO((int)(x - FirstCommunicationObject));
                    if (iResIndex < 0)
                        break;

                    x = (uint)(FirstCommunicationObject + iResIndex);
                    
                    if (currentPDOs.Keys.Contains(x) == false)
                    {
                        remain = CreateNewPdo(iResIndex);
                        break;
                    }
                }
            }
            return remain;
        }

        /// <summary>
        /// Gets the available PDO mapping on a device
        /// </summary>
        /// <param name="con"></param>
        /// <param name="OD"></param>
        /// <param name="bReceivePDO"></param>
        /// <param name="lLogicalDeviceWithProfile">all logical devices with profile</param>
        /// <returns></returns>
	    private static SortedList<uint,PDO> GetProfilePDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO, out List<int> lLogicalDeviceWithProfile)
	    {
	        IDeviceObject dev = con.GetDeviceObject();
            PDOHelper pdoHelper = new PDOHelper(bReceivePDO, dev, new EDSFileHelper(dev.MetaObject));
            SortedList<uint,PDO> retval = new SortedList<uint, PDO>();
            lLogicalDeviceWithProfile = new List<int>();

            try
            {
                // Profile numbers are listed per logical device in order, which the position
                // counter below relies on.
                IList<ushort> dplist = OD.GetDeviceProfiles();

                // will contain index of logical devices which have open profile
                // logical device 1 --> 0
                int index = -1; 

                // index is the 0-based logical device of each profile; only profiles
                // DeviceProfile.GetProfile knows are used and recorded in
                // lLogicalDeviceWithProfile.
                foreach (ushort profileNumber in dplist)
                {
                    index++;
                    try
                    {
                        DeviceProfile dp = DeviceProfile.GetProfile(profileNumber);

                        if (dp != null)
                        {
                            // collect structure
                            lLogicalDeviceWithProfile.Add(index);
                            // Receive PDOs take the profile's output objects, transmit PDOs its
                            // input objects. For each profile entry, the first listed object that
                            // exists for this logical device, offset by 0x800 per device, supplies
                            // the subindices to map.
                            foreach (DeviceProfile.DeviceProfileEntry profileEntry in bReceivePDO ? dp.lOutputDeviceProfiles : dp.lInputDeviceProfiles)
                            {
                                // search only in first info with data
                                ArrayList eds_pdoList = null;
                                foreach (int iIndex in profileEntry.lObjectList)
                                {
                                    // multiple instances: offset of 0x800 per logical device
                                    eds_pdoList = OD.GetObject(iIndex + index*2048);
                                    if (eds_pdoList != null && eds_pdoList.Count > 0)
                                        break;
                                    eds_pdoList = null;
                                }

                                if(eds_pdoList != null)
                                {
                                    // -----------------------------------------------------------------
                                    // Create a new PDO Entry
                                    PDO editPDO = pdoHelper.GetNextModifiablePDO(retval);
                                    if(editPDO == null)
                                        break;
                                    // ------------------------------------------
                                    // Update the PDO Entry
                                    // Adding new Mappings
                                    foreach (ODObject mapping in eds_pdoList)
                                    {
                                        // ignore subindex 0
                                        if (mapping.usSubIndex == 0)
                                            continue;

                                        // Mappable subindices are packed into PDOs of at most 64
                                        // bits: a PDO already holding 56 bits cannot take a 16-bit
                                        // object (72 > 64), so it is stored and the object starts
                                        // a new PDO.
                                        uint length = mapping.uiBitSize;
                                        // StructureType found ?!
                                        if (mapping.bIsMappable && length > 0)
                                        {
                                            // check for maximal number of free datains
                                            if(editPDO.PDOBitLength + length > 64)
                                            {
                                                // add finished pdo and search for new one
                                                if(editPDO != null)
                                                    retval.Add(editPDO.uiPDOIndex, editPDO);
                                                editPDO = pdoHelper.GetNextModifiablePDO(retval);
                                                if(editPDO == null)
                                                    break;
                                            }
                                            //-------------------------------------------
                                            // Add the new mapping
                                            PDOMapping loopmapping = new PDOMapping();
                                            loopmapping.uiIndex = mapping.uiIndex;
                                            loopmapping.usSubIndex = mapping.usSubIndex;
                                            loopmapping.stName = mapping.sName;
                                            loopmapping.uiLength = length;
                                            loopmapping.usStartbit = 0;
                                            loopmapping.usEndbit = (ushort)(length - 1);
                                            if(editPDO != null)
                                                editPDO.pdomapping.Add(loopmapping);
                                        }
                                    }// end mapping loop

                                    // ------------------------------------------
                                    // Close the PDO Entry
                                    if (editPDO != null)
                                        retval.Add(editPDO.uiPDOIndex, editPDO);
                                }
                            }
                        }
                    }
                    catch {}
                }
            }
            catch { }

	        return retval;
        }


        /// <summary>
        /// Autoconfig
        /// </summary>
	    private static List<PDO> CreateAutoPDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // Uses the EDS default mappings and falls back to profile-based generation only when
            // they yield no PDO; without modules the result is empty.
            SortedList<uint,PDO> retval = new SortedList<uint, PDO>();
            if(OD.EDSFile != null && OD.EDSFile.HasModules && OD.EDSFile.Modules.Count > 0)
            {
                // use default mapping
				retval = GetDefaultPDOMapping(con, OD, bReceivePDO);
				if (retval.Count == 0)
				{
					// use profile based pdo mapping
					List<int> lLogicalDeviceWithProfile;
					retval = GetProfilePDOMapping(con, OD, bReceivePDO, out lLogicalDeviceWithProfile);
				}
			}
            return retval.Values.ToList();
			
        }

        private static SortedList<uint,PDO> GetDefaultPDOMapping(IConnector con, ObjectDictionary OD, bool bReceivePDO)
        {
            // create pdo helper
            IDeviceObject dev = con.GetDeviceObject();
            PDOHelper pdoHelper = new PDOHelper(bReceivePDO, dev, new EDSFileHelper(dev.MetaObject));
            SortedList<uint,PDO> retval = new SortedList<uint, PDO>();
            var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                // Use default mapping created by CANFieldbusSpecification
                int iReceivePDOStart = bReceivePDO ? 0x1600 : 0x1A00;

                // Mapping objects from 0x1600 (receive) or 0x1A00 (transmit) up to 511 above are
                // read; earlier objects are skipped and the first later one ends the scan.
                foreach (ArrayList curSortedList in OD.SortedObjectList)
                {
                    // if the object does not contain any entries ignore this iteration
                    if(curSortedList.Count == 0)
                        continue;
                    
                    // limit upperbounds
                    if((((ODObject)curSortedList[0]).uiIndex) > (iReceivePDOStart + 511))
                        break;

                    // abort if limited lowbound not reached
                    if((((ODObject)curSortedList[0]).uiIndex) < (iReceivePDOStart))
                        continue;
                    uint uiCurrentPDO = (((ODObject)curSortedList[0]).uiIndex);

                    // Found a PDO description
                    List<PDOMapping> currentSubindizes = new List<PDOMapping>();
                    // create entry for every mapplable subindex
                    foreach (ODObject currentOdEntry in curSortedList)
                    {
                        // ignore subindex 0
                        if(currentOdEntry.usSubIndex == 0)
                            continue;

                        // 1. Compute mapping info
                        // get detail info

                        // if no value is physical available -> break
                        if(string.IsNullOrWhiteSpace(currentOdEntry.sValue))
                            break;

                        object dwrefVal;
                        LanguageModel.TypeClass type;
                        conv.GetInteger(currentOdEntry.sValue, out dwrefVal, out type);
                        uint uiRefVal = Convert.ToUInt32(dwrefVal);

                        // no object -> break
                        if(uiRefVal == 0)
                            break;
                        
                        // A mapping value packs length, subindex and index, e.g. 0x60000108 is
                        // index 0x6000, subindex 1, 8 bits. Reading a mapping object stops at its
                        // first empty or zero entry.
                        byte length = (byte)(uiRefVal);
                        byte subindex = (byte)(uiRefVal >> 8);
                        int iObjIndex = (int)(uiRefVal >> 16);

                        ODObject refObj = OD.GetObject(iObjIndex, subindex);

                        // mappable and not the head of the entry for subindexzero
                        if (refObj != null && refObj.bIsMappable && length > 0)
                        {
                            PDOMapping buf = new PDOMapping();
                            buf.uiIndex = (uint)iObjIndex;
                            buf.usSubIndex = subindex;
                            buf.stName = refObj.sName;
                            buf.uiLength = length;
                            buf.usStartbit = 0;
                            buf.usEndbit = (ushort) (length - 1);
                            currentSubindizes.Add(buf);
                        }
                    }

                    // The mapping object's offset selects the slot, e.g. 0x1A01 - 0x1A00 = 1 gives
                    // PDO 0x1801; slots the EDS lacks are skipped.
                    if (currentSubindizes.Count > 0)
                    {
                        // Create next entry
                        PDO buf = pdoHelper.CreateNewPdo((int) (uiCurrentPDO - iReceivePDOStart));
						if (buf != null)
						{
							buf.pdomapping.AddRange(currentSubindizes);
							retval.Add(buf.uiPDOIndex, buf);							
						}
                    }
                }
            }
            catch {}
            return retval;
        }

        /// <summary>
        /// Centralized comparison method
        /// </summary>
        /// <param name="pdo1"></param>
        /// <param name="pdo2"></param>
        /// <returns></returns>
        private bool ComparePDOConfig(List<PDO> pdo1, List<PDO> pdo2)
	    {
            // check for equal amount of pdos
            if(pdo1.Count != pdo2.Count)
                return false;

	        // PDOs are compared pairwise by position, so equal PDOs in another order count as
	        // changed. Only index, generic and numeric COB-ID, mapping count, and each mapping's
	        // index, subindex, length and name are compared; timing and transmission type are not.
	        for (int i = 0; i < pdo1.Count; i++)
	        {
	            PDO CompPDO1, CompPDO2;
	            try
	            {
	                CompPDO1 = pdo1[i];
	                CompPDO2 = pdo2[i];
	            }
	            catch
	            {
                    return false;
	            }

	            if (CompPDO1.uiPDOIndex != CompPDO2.uiPDOIndex)
	                return false;
	            if (CompPDO1.stGenericCobID != CompPDO2.stGenericCobID)
	                return false;
	            if (CompPDO1.pdodata.uiCobID != CompPDO2.pdodata.uiCobID)
	                return false;
	            if (CompPDO1.uiNumberOfPdoMapping != CompPDO2.uiNumberOfPdoMapping)
	                return false;
	            for (int j = 0; j < CompPDO1.pdomapping.Count; j++)
	            {
	                PDOMapping CompMapping1, CompMapping2;

	                try
	                {
	                    CompMapping1 = CompPDO1.pdomapping[j];
	                    CompMapping2 = CompPDO2.pdomapping[j];
	                }
	                catch
	                {
                        return false;
	                }
	                if (CompMapping1.uiIndex != CompMapping2.uiIndex)
	                    return false;
	                if (CompMapping1.usSubIndex != CompMapping2.usSubIndex)
	                    return false;
	                if (CompMapping1.uiLength != CompMapping2.uiLength)
	                    return false;
	                if (CompMapping1.stName != CompMapping2.stName)
	                    return false;
	            }
	        }            

	        return true;
	    }

	    /// <summary>
	    /// For each generated PDO with a configured PDO of the same index, the configured generic
	    /// COB-ID and PDOData are assigned to it; its mappings stay as generated.
	    /// </summary>
	    private void MergePdoConfig(List<PDO> pdo1, List<PDO> pdo2)
	    {
            // only use communication parameter
	        foreach (PDO loadedpdo in pdo1)
	        {
	            foreach (PDO config in pdo2)
	            {
	                if(config.uiPDOIndex == loadedpdo.uiPDOIndex)
	                {
	                    loadedpdo.stGenericCobID = config.stGenericCobID;
	                    loadedpdo.pdodata = config.pdodata;
	                    break;
	                }
	            }
	        }
	    }

        /// <summary>
        /// Sets flags for all master and module parameters that control the values to be downloaded
        /// </summary>
        /// <param name="deviceToModify">The master</param>
        /// <param name="lModulesToModify">list of all slaves</param>
        /// <param name="bDownload">flag for loading</param>
        private static void SetPDOMappingDownloadFlag(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify, bool bDownload)
        {
            // Transmit PDOs are handled first, then receive. A PDO whose COB-ID has bit 31 set
            // (0x80000000) gets its mapping descriptors excluded from download when bDownload is
            // true; otherwise descriptors take bDownload. Slots are found at base + 0x1000*j and
            // descriptors at steps of 0x10 until one is missing.
            LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            // loop receive and transmit pdo
            for (int i = 0; i < 2; i++)
            {
                // Loop through PDOs
                long lAddress, lMappingAddress;
                if (i == 0)
                {
                    lAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
                    lMappingAddress = CANConstants.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;
                }
                else
                {
                    lAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
                    lMappingAddress = CANConstants.CAN_PDORECEIVE_MAPPING_START_ADDRESS;
                }

                for (int j = 0; j < 0x1FF; j++)
                {
                    // locate pdo and check validity
                    long lPDOAddress = lAddress + 0x1000 * j;
                    if (deviceCon.HostParameterSet.Contains(lPDOAddress))
                    {
                        bool bModify = true;
                        bool bPDODownload = bDownload;
                        try
                        {
                            var item = deviceCon.HostParameterSet.GetParameter(lPDOAddress);

                            if (item.SubElements.Contains(CANConstants.CAN_PARAMETER_PDO_COBID))
                            {
                                string val = item.SubElements[CANConstants.CAN_PARAMETER_PDO_COBID].Value;
                                if (!string.IsNullOrWhiteSpace(val))
                                {
                                    object value;
                                    LanguageModel.TypeClass type;
                                    conv.GetInteger(val, out value, out type);
                                    // An unparsable COB-ID leaves bModify true, so the PDO follows
                                    // bDownload.
                                    bModify = (Convert.ToUInt32(value) & 0x80000000) == 0;
                                }
                            }
                        }
                        catch { }

                        if (!bModify && bDownload)
                        {
                            bPDODownload = false;
                        }

                        // update mappings for this pdo
                        int mappingindex = 0;
                        while (j < 0xFF)
                        {
                            long mappingaddress = lMappingAddress +
                                                  0x1000 * j + 0x10 * mappingindex;
                            if (deviceCon.HostParameterSet.Contains(mappingaddress) == false)
                            {
                                break;
                            }
                            var param = deviceCon.HostParameterSet.GetParameter(mappingaddress) as IParameter4;
                            if (param != null)
                                param.SetDownload(bPDODownload);
                            mappingindex++;
                        }
                    }
                }
            }

            // update communication parameters of modules
            if (lModulesToModify == null)
                return;
            // For modules, the channel count parameters at 0 and 0x10000000 and the descriptors at
            // 0x100, 0x102, … and 0x10000100, 0x10000102, … get bDownload; the I/O channels at odd
            // addresses are not changed.
            foreach(var moduledev in lModulesToModify)
            {
                IConnector con = CANHelper.GetCANModuleConnector(moduledev);
                // loop output and inputs
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        if (con.HostParameterSet.Contains(0))
                        {
                            var con0 = con.HostParameterSet.GetParameter(0) as IParameter4;
                            if(con0 != null)
                                con0.SetDownload (bDownload);
                        }
                        long n = 0x100;
                        while (con.HostParameterSet.Contains(n))
                        {
                            var con0 = con.HostParameterSet.GetParameter(n) as IParameter4;
                            if (con0 != null)
                                con0.SetDownload(bDownload);
                            n += 2;
                        }
                    }
                    if (i == 1)
                    {
                        if (con.HostParameterSet.Contains(0x10000000))
                        {
                            var con0 = con.HostParameterSet.GetParameter(0x10000000) as IParameter4;
                            if (con0 != null)
                                con0.SetDownload(bDownload);
                        }

                        long n = 0x10000100;
                        while (con.HostParameterSet.Contains(n))
                        {
                            var con0 = con.HostParameterSet.GetParameter(n) as IParameter4;
                            if (con0 != null)
                                con0.SetDownload(bDownload);
                            n += 2;
                        }                         
                    }
                }
            }
        }

        /// <summary>
        /// Converts the PDO configuration to version 3.5.0.0
        /// </summary>
        /// <param name="deviceToModify"></param>
        /// <param name="lModulesToModify"></param>
        public static void ConvertTo03050000(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify)
        {
            Version newVersion = new Version(3, 5, 0, 0);
            EDSFileHelper edsFileHelper = new EDSFileHelper(deviceToModify.MetaObject);
            IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            SetPDOMappingDownloadFlag(deviceToModify, lModulesToModify, true);
            if (lModulesToModify != null)
            {
                // Captured before regeneration, which replaces the module channel parameters.
                List<IOChannelModuleDescription> res = ReadModuleIoChannelInfo(lModulesToModify);

                // update PDOs:
                var helper = new PDOHelper(true, deviceToModify, edsFileHelper);
                helper.LoadPDOFromConfig();
                helper.SaveToConfig(deviceCon, true, newVersion);
                helper.CreateIOMapping(deviceCon, lModulesToModify, true, true, newVersion);

                helper = new PDOHelper(false, deviceToModify, edsFileHelper);
                helper.LoadPDOFromConfig();
                helper.SaveToConfig(deviceCon, true, newVersion);
                helper.CreateIOMapping(deviceCon, lModulesToModify, true, true, newVersion);


                if (res != null)
                {
                    for (int j = 0; j < lModulesToModify.Count; j++)
                    {
                        var device = lModulesToModify[j];
                        IOChannelModuleDescription currentModuleMappings = res[j];
                        // iterate outputs and then inputs
                        for (int i = 0; i < 2; i++)
                        {
                            long paramStartAddress;
                            List<ExtendedIOChannelDescription> channeldesclist;
                            // Inputs are restored first from 0x10000101, then outputs from 0x101;
                            // res[j] belongs to lModulesToModify[j].
                            if (i == 0)
                            {
                                if (currentModuleMappings.lInputs.Count <= 0)
                                    continue;
                                paramStartAddress = 0x10000101;
                                channeldesclist = currentModuleMappings.lInputs;
                            }
                            else
                            {
                                if (currentModuleMappings.lOutputs.Count <= 0)
                                    continue;
                                paramStartAddress = 0x101;
                                channeldesclist = currentModuleMappings.lOutputs;
                            }
                            for (int k = 0; k < channeldesclist.Count; k++)
                            {
                                bool bBreak = false;
                                IConnector con = CANHelper.GetCANModuleConnector(device);
                                IParameter iomapmap = con.HostParameterSet.GetParameter(paramStartAddress);
                                ExtendedIOChannelDescription channeldesc = channeldesclist[k];

                                if (iomapmap == null)
                                    break;

                                string sType = string.Empty;
                                try
                                {
                                    sType = "STD:" + iomapmap.BaseType.ToUpperInvariant();
                                }
                                catch
                                {
                                }
                                // create one mapping per bit
                                if (sType.ToUpperInvariant().Equals("STD:BIT") && !channeldesc.stDataType.ToUpperInvariant().Equals("STD:BIT"))
                                {
                                    // When a former multi-bit channel now corresponds to BIT
                                    // parameters, each bit's former sub-channel variable goes to
                                    // the next BIT parameter, stepping by 2; the walk stops at a
                                    // non-BIT parameter. Otherwise the former channel just
                                    // advances one parameter.
                                    for (int iChannelIndex = 0; iChannelIndex < channeldesc.uiBitSize; iChannelIndex++)
                                    {
                                        IOChannelDescription mapping = null;
                                        if (iChannelIndex < channeldesc.lSubChannels.Count)
                                            mapping = channeldesc.lSubChannels[iChannelIndex];
                                        // avoid errors in config
                                        if (iomapmap == null)
                                        {
                                            // in above cases we have to take a look again
                                            iomapmap = con.HostParameterSet.GetParameter(paramStartAddress);
                                            if(iomapmap == null)
                                            {
                                                bBreak = true;
                                                break;
                                            }
                                            try
                                            {
                                                sType = "STD:" + iomapmap.BaseType.ToUpperInvariant();
                                            }
                                            catch
                                            {
                                            }
                                            if (sType.ToUpperInvariant().Equals("STD:BIT") == false)
                                            {
                                                // this must have been a basic mapping already
                                                break;
                                            }
                                        }
                                        // update mapping if necessary
                                        if (mapping != null && mapping.lMappings.Count > 0 && !string.IsNullOrEmpty(mapping.lMappings[0].Variable))
                                        {
                                            iomapmap.IoMapping.VariableMappings.AddMapping(mapping.lMappings[0].Variable,
                                                                                           mapping.lMappings[0].CreateVariable);
                                        }
                                        iomapmap = null;
                                        paramStartAddress += 2;
                                    }
                                }
                                else
                                {
                                    paramStartAddress += 2;
                                }
                                if (bBreak)
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts the PDO configuration to version 3.5.1.0
        /// </summary>
        /// <param name="deviceToModify"></param>
        /// <param name="lModulesToModify"></param>
        public static void ConvertTo03050100(IDeviceObject deviceToModify, List<IDeviceObject> lModulesToModify)
        {
            Version newVersion = new Version(3, 5, 1, 0);
            List<IOChannelModuleDescription> res = null;
            IConnector deviceCon = CANHelper.GetRemoteDeviceConnector(deviceToModify);
            SetPDOMappingDownloadFlag(deviceToModify, lModulesToModify, false);
            if (deviceToModify is IDeviceObject11)
            {
                (deviceToModify as IDeviceObject11).CreateBitChannels = true;
            }
            if (lModulesToModify != null)
            {
                try
                {
                    foreach (var item in lModulesToModify)
                    {
                        if (item is IDeviceObject11)
                        {
                            (item as IDeviceObject11).CreateBitChannels = true;
                        }

                    }
                }
                catch
                {
                }

                if (lModulesToModify.Count > 0)
                {
                    // Module channel info is captured only for a non-empty list, before
                    // regeneration replaces the channels.
                    res = ReadModuleIoChannelInfo(lModulesToModify);
                }
            }
            EDSFileHelper edshelper = new EDSFileHelper(deviceToModify.MetaObject);
            
            var helper = new PDOHelper(true, deviceToModify, edshelper);
            helper.LoadPDOFromConfig();
            helper.SaveToConfig(deviceCon, true, newVersion);
            helper.CreateIOMapping(deviceCon, lModulesToModify, true, true, newVersion);
            
            helper = new PDOHelper(false, deviceToModify, edshelper);
            helper.LoadPDOFromConfig();
            helper.SaveToConfig(deviceCon, true, newVersion);
            helper.CreateIOMapping(deviceCon, lModulesToModify, true, true, newVersion);
            
            if (res != null)
            {
                LanguageModel.IConverterFromIEC conv =
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                for (int j = 0; j < lModulesToModify.Count; j++)
                {
                    var device = lModulesToModify[j];
                    IConnector con = CANHelper.GetCANModuleConnector(device);
                    IOChannelModuleDescription currentModuleMappings = res[j];
                    // iterate outputs and then inputs
                    for (int i = 0; i < 2; i++)
                    {
                        long paramStartAddress;
                        List<ExtendedIOChannelDescription> channeldesclist;
                        if (i == 0)
                        {
                            if (currentModuleMappings.lInputs.Count <= 0)
                                continue;
                            // Inputs are restored first from 0x10000101, then outputs from 0x101;
                            // res[j] belongs to lModulesToModify[j].
                            paramStartAddress = 0x10000101;
                            channeldesclist = currentModuleMappings.lInputs;
                        }
                        else
                        {
                            if (currentModuleMappings.lOutputs.Count <= 0)
                                continue;
                            paramStartAddress = 0x101;
                            channeldesclist = currentModuleMappings.lOutputs;
                        }
                        uint currentchannelindex = 0;
                        while (con.HostParameterSet.Contains(paramStartAddress))
                        {
                            // Restoring stops when the captured channels run out, even if more
                            // parameters exist.
                            if (currentchannelindex >= channeldesclist.Count)
                                break;
                            IParameter iomapmap = con.HostParameterSet.GetParameter(paramStartAddress);
                            IOChannelDescription channeldesc = channeldesclist[(int)currentchannelindex];
                            string sType = string.Empty;
                            try
                            {
                                sType = "STD:" + iomapmap.BaseType.ToUpperInvariant();
                            }
                            catch
                            {
                            }

                            // Former per-bit channels now merged into one parameter: the bit count
                            // comes from DriverSpecific as stop bit - start bit + 1, e.g.
                            // 16#00010F08 -> 15 - 8 + 1 = 8, so former channels i..i+7 feed
                            // sub-elements 0..7 and the channel index advances by 8.
                            if (channeldesc.stDataType.ToUpperInvariant().Equals("STD:BIT") &&
                                !sType.Equals("STD:BIT"))
                            {
                                ulong ulStartStopBit = 0;
                                uint bitsize = 0;
                                // 3.5.1.0 Support: find Startbit and Endbit
                                if (iomapmap is IParameter13)
                                {
                                    string expression = (iomapmap as IParameter13).DriverSpecific;
                                    if (!string.IsNullOrEmpty(expression))
                                    {
                                        object st;
                                        LanguageModel.TypeClass tc;
                                        conv.GetInteger(expression, out st, out tc);
                                        try
                                        {
                                            ulStartStopBit = Convert.ToUInt64(st);
                                        }
                                        catch { }
                                        if (ulStartStopBit != 0)
                                            bitsize = (uint)((ulStartStopBit >> 8 & 0xFF) - (ulStartStopBit & 0xFF) + 1);
                                    }
                                }
                                // update also mappings of those, since system will complain again in next config mode
                                if (iomapmap.HasSubElements)
                                {
                                    for (int k = 0; k < bitsize; k++)
                                    {
                                        if (k + currentchannelindex >= channeldesclist.Count)
                                            break;
                                        if (k >= iomapmap.SubElements.Count)
                                            break;
                                        channeldesc = channeldesclist[(int)(currentchannelindex + k)];
                                        if (channeldesc.bContainsChannelVariables && channeldesc.lMappings.Count > 0 &&
                                                !string.IsNullOrEmpty(channeldesc.lMappings[0].Variable))
                                        {
                                            iomapmap.SubElements[k].IoMapping.VariableMappings.AddMapping(
                                                channeldesc.lMappings[0].Variable, channeldesc.lMappings[0].CreateVariable);
                                        }
                                    }
                                }
                                currentchannelindex += bitsize;
                            }
                            else
                            {
                                // A one-to-one channel gets the former variable only when it has
                                // none yet, and likewise each sub-element from the former
                                // sub-channel at the same position.
                                if (channeldesc.bContainsChannelVariables)
                                {
                                    if (iomapmap.IoMapping.VariableMappings.Count == 0 && channeldesc.lMappings.Count > 0 &&
                                        !string.IsNullOrEmpty(channeldesc.lMappings[0].Variable))
                                    {
                                        iomapmap.IoMapping.VariableMappings.AddMapping(
                                            channeldesc.lMappings[0].Variable, channeldesc.lMappings[0].CreateVariable);
                                    }
                                    if (iomapmap.HasSubElements && channeldesc.lSubChannels.Count > 0)
                                    {
                                        // add subelements as well 
                                        // noob protection: it is not guaranteed that lSubChannels.Count == SubElements.Count
                                        for (int k = 0; k < iomapmap.SubElements.Count; k++)
                                        {
                                            if (iomapmap.SubElements[k].IoMapping.VariableMappings.Count == 0)
                                            {
                                                IOChannelDescription subchannel = null;
                                                if( k < channeldesc.lSubChannels.Count)
                                                    subchannel = channeldesc.lSubChannels[k];
                                                if (subchannel != null && subchannel.lMappings.Count > 0 &&
                                                    !string.IsNullOrEmpty(subchannel.lMappings[0].Variable))
                                                {
                                                    iomapmap.SubElements[k].IoMapping.VariableMappings.AddMapping(
                                                        subchannel.lMappings[0].Variable, subchannel.lMappings[0].CreateVariable);
                                                }
                                            }
                                        }

                                    }
                                    
                                }
                                currentchannelindex++;
                            }

                            // Each channel occupies a descriptor/channel pair, so the next channel
                            // is two addresses on.
                            paramStartAddress += 2;
                        }
                    }
                }
            }
        }
    }
}
