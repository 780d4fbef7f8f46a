using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Helper for the io range things.
	/// </summary>
	public partial class IoRangeHelper
	{
		#region public

		/// <summary>
		/// Creates the helper.
		/// </summary>
		/// <param name="slaveParams">The params of the slave.</param>
		public IoRangeHelper(CANSlaveParameter slaveParams)
		{
			//attach
			_slaveParams = slaveParams;

			//init
			IoRanges = new List<IoRange>();
		}

		/// <summary>
		/// Gets or sets the current list of io ranges.
		/// </summary>
		/// <value>
		/// The list of io ranges.
		/// </value>
		public List<IoRange> IoRanges { get; set; }

		/// <summary>
		/// Checks if a OD object exists.
		/// </summary>
		/// <param name="uiIndex">The index.</param>
		/// <returns>True if existing</returns>
		public bool CheckObjectExisting(uint uiIndex)
		{
			//handle
			return IoRanges?.Exists(item => item.uiIndex == uiIndex) == true;
		}

		/// <summary>
		/// Reads the IO ranges from the OD of the CANOpen Slave.
		/// </summary>
		/// <param name="con">Connector parameter of the CANOpen Slave.</param>
		public void ReadConfig(IConnector con)
		{
			// Ranges are rebuilt from the connector parameters, so any ranges held before this
			// call are discarded.
			CANObjectDictionary od = _slaveParams.OD;
			IoRanges.Clear();
			PDOInfo pdoInfo = new PDOInfo(od);
			// Pass 0 reads the input ranges and pass 1 the output ranges; each block of parameters
			// starts at its own id.
			for (uint direction = 0; direction < 2; direction++)
			{
				long startIndex;
				bool wasInput;
				SortedList<uint, PDOObject> relevantPdoList;
				if (direction == 0)
				{
					startIndex = CANConstants.CAN_DEVICE_INPUTIORANGESTARTID;
					wasInput = true;
					// Input ranges are matched against the Tx PDO list, where AutoMapRanges places
					// them; outputs against the Rx PDO list.
					relevantPdoList = pdoInfo.lTxPDOList;
				}
				else
				{
					startIndex = CANConstants.CAN_DEVICE_OUTPUTIORANGESTARTID;
					wasInput = false;
					relevantPdoList = pdoInfo.lRxPDOList;
				}
				// Parameters are read in consecutive order until the first missing id, so a gap
				// ends the block. At most 32768 entries are read per direction.
				for (long index = startIndex; index < startIndex + 32768L; index++)
				{
					IParameter childParam = con.HostParameterSet.GetParameter(index);
					if (childParam == null)
						break;

					object value;
					TypeClass type;

					//name
					string rangeName = string.Empty;
					// Sub elements that are missing keep the defaults from the constructor: an
					// empty name or type, a count of 0 and a forced new telegram.
					if (childParam.SubElements.Contains("RangeName"))
						rangeName = CANSlaveParameter.conFromIEC.GetSingleByteString(childParam.SubElements["RangeName"].Value);

					//type
					string dataType = string.Empty;
					if (childParam.SubElements.Contains("DataType"))
						dataType = CANSlaveParameter.conFromIEC.GetSingleByteString(childParam.SubElements["DataType"].Value);

					//create range
					IoRange range = new IoRange(rangeName, dataType);

					//count
					if (childParam.SubElements.Contains("Count"))
					{
						CANSlaveParameter.conFromIEC.GetInteger(childParam.SubElements["Count"].Value, out value, out type);
						range.nCount = Convert.ToInt32(value);
					}

					//bForceNewTelegram
					if (childParam.SubElements.Contains("ForceNewPDO"))
						range.bForceNewTelegram = CANSlaveParameter.conFromIEC.GetBoolean(childParam.SubElements["ForceNewPDO"].Value);

					//uiIndex
					if (childParam.SubElements.Contains("ODIndex"))
					{
						CANSlaveParameter.conFromIEC.GetInteger(childParam.SubElements["ODIndex"].Value, out value, out type);
						range.uiIndex = Convert.ToUInt32(value);
					}

					//IOType
					if (wasInput)
						range.IOType = IoRangeType.Input;
					else
						range.IOType = IoRangeType.Output;

					//find PDOs
					foreach (PDOObject pdo in relevantPdoList.Values)
					{
						//check owner
						if (pdo.eOwner != ObjectOwner.IORange)
							continue;
						// Both the PDO and its mapping object must belong to the io ranges; PDOs
						// that a user mapped by hand are never attached to a range.
						if (pdo.MappingObject.Owner != ObjectOwner.IORange)
							continue;

						//search in mappings
						foreach (PDOMappingEntry mapping in pdo.lMappings)
						{
							if (mapping.uiMappedIndex != range.uiIndex)
								continue; //only need one entry

							//add
							range.PDOs.Add(pdo);
							// A PDO is added once per range, even when it maps several sub indices
							// of that range.
							break;
						}
					}//PDOs

					IoRanges.Add(range);
				}
			}
		}

		/// <summary>
		/// Saves the IO Ranges to the OD of the CANOpen Slave.
		/// </summary>
		/// <param name="conToModify">Connector Parameter of the CANOpen Slave.</param>
		public void SaveConfig(IConnector conToModify)
		{
			//first create the pdo mappings
			CreatePDOMappings();
			// The order matters. CreatePDOMappings fills the remove and new lists that SaveToOD
			// uses, and SaveToOD clears them again.
			SaveToOD();
			SaveToConnector(conToModify);
		}


		#endregion public


		#region private

		/// <summary>
		/// Writes the ranges into the connector as ReadConfig reads them back: the inputs from
		/// CAN_DEVICE_INPUTIORANGESTARTID and the outputs from CAN_DEVICE_OUTPUTIORANGESTARTID on, one
		/// parameter each; the parameters left behind the last range of a block are removed.
		/// </summary>
		private void SaveToConnector(IConnector conToModify)
		{
			IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
			foreach (IoRangeType ioType in new[] { IoRangeType.Input, IoRangeType.Output })
			{
				long lId = ioType == IoRangeType.Input ? CANConstants.CAN_DEVICE_INPUTIORANGESTARTID : CANConstants.CAN_DEVICE_OUTPUTIORANGESTARTID;
				foreach (IoRange range in IoRanges.Where(r => r.IOType == ioType))
				{
					WriteRange(conToModify, lId++, "localTypes:Struct_IoRange", new Dictionary<string, string>
					{
						{ "RangeName", conv.GetSingleByteString(range.stRangeName ?? string.Empty) },
						{ "DataType", conv.GetSingleByteString(range.stDatatype ?? string.Empty) },
						{ "Count", range.nCount.ToString() },
						{ "ForceNewPDO", conv.GetBoolean(range.bForceNewTelegram) },
						{ "ODIndex", range.uiIndex.ToString() }
					});
				}
				while (conToModify.HostParameterSet.Contains(lId))
					conToModify.HostParameterSet.RemoveParameter(lId++);
			}
		}

		/// <summary>
		/// Sets the sub-elements of the range parameter with the id (added with the type when missing) to the values.
		/// </summary>
		internal static void WriteRange(IConnector conToModify, long lId, string stType, Dictionary<string, string> values)
		{
			IParameter param = conToModify.HostParameterSet.GetParameter(lId)
				?? conToModify.HostParameterSet.AddParameter(lId, values.ContainsKey("RangeName") ? values["RangeName"].Trim('\'') : string.Empty, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, stType);
			foreach (KeyValuePair<string, string> value in values)
			{
				if (param.SubElements.Contains(value.Key))
					param.SubElements[value.Key].Value = value.Value;
			}
		}

		/// <summary>
		/// These lists are only valid between CreatePDOMappings and SaveToOD within one SaveConfig
		/// call.
		/// </summary>
		private List<PDOObject> _lNewIoRangePDOs;
		private List<PDOObject> _lRxPDOsToRemove;
		private List<PDOObject> _lTxPDOsToRemove;
		private PDOInfo _pdoinfo;
		private readonly CANSlaveParameter _slaveParams;



		/// <summary>
		/// Automatically maps all io ranges to pdos
		/// </summary>
		/// <param name="IoType">Type of the IO.</param>
		private void AutoMapRanges(IoRangeType IoType)
		{
			//clear
			List<PDOObject> lPDOsToRemove;
			SortedList<uint, PDOObject> relevantPdoList;
			// Output ranges are received by the device and so go into Rx PDOs; input ranges are
			// sent and go into Tx PDOs.
			if (IoType == IoRangeType.Output)
			{
				lPDOsToRemove = _lRxPDOsToRemove;
				relevantPdoList = _pdoinfo.lRxPDOList;
			}
			else //Input
			{
				lPDOsToRemove = _lTxPDOsToRemove;
				relevantPdoList = _pdoinfo.lTxPDOList;
			}
			// PDOs that are kept for reuse lose all their old mappings before they are filled
			// again.
			foreach (PDOObject pdo in lPDOsToRemove)
				pdo.lMappings.Clear();

			// Consecutive ranges share the current PDO unless a range forces a new telegram or the
			// next element does not fit.
			PDOObject curPDO = null; //current used pdo
			foreach (IoRange range in IoRanges)
			{
				//only map specified io range
				if (range.IOType != IoType)
					continue;

				//check force pdo creation
				if (range.bForceNewTelegram)
					curPDO = null;

				// Each element of a range becomes one mapping entry. For example, 3 elements of a
				// 2 byte type fill 6 of the 8 bytes, and a fourth element then starts a new PDO.
				uint datatypeSize = ConfigHelper.GetSizeOfDataType(range.stDatatype);
				for (int i = 0; i < range.nCount; i++)
				{
					//check if pdo fits
					if ((curPDO != null) && (8u - curPDO.uiByteSize < datatypeSize))
						curPDO = null;

					//create new pdo if neccessary
					if (curPDO == null)
					{
						// Old io range PDOs are reused first, in list order, so their indexes stay
						// the same. Fresh indexes are only taken once the old PDOs run out.
						if (lPDOsToRemove.Count > 0)
						{
							//reuse old pdos
							curPDO = lPDOsToRemove[0];
							_lNewIoRangePDOs.Add(curPDO);
							lPDOsToRemove.Remove(curPDO);
							// The index is added back to the list it was removed from in
							// CreatePDOMappings, so it cannot already be present there.
							relevantPdoList.Add(curPDO.uiIndex, curPDO);
						}
						else
						{
							//create pdo
							uint uiNextPDOIndex;
							if (IoType == IoRangeType.Output)
								uiNextPDOIndex = _pdoinfo.GetNextFreeRxPDOIdx();
							else
								uiNextPDOIndex = _pdoinfo.GetNextFreeTxPDOIdx();
							curPDO = new PDOObject
							{
								uiIndex = uiNextPDOIndex
							};
							// New PDOs get default settings from the database before they are
							// marked as io range PDOs.
							curPDO.SetDefaultSettings(_slaveParams.Database);
							curPDO.eOwner = ObjectOwner.IORange;
							_lNewIoRangePDOs.Add(curPDO);
							relevantPdoList.Add(curPDO.uiIndex, curPDO);
						}
					}

					//assign to pdo
					PDOMappingEntry pdoMappingEntry = new PDOMappingEntry
					{
						eOwner = ObjectOwner.IORange,
						uiMappedIndex = range.uiIndex,
						byMappedSubIdx = (byte)(i + 1),
						byBitSize = (byte)(datatypeSize * 8)
					};
					// Sub indices start at 1 because sub index 0 holds the number of entries in
					// SaveObjects.
					curPDO.lMappings.Add(pdoMappingEntry);
				}
			}
		}

		/// <summary>
		/// Create PDOs out of io ranges
		/// </summary>
		private void CreatePDOMappings()
		{
			CANObjectDictionary od = _slaveParams.OD;
			_pdoinfo = new PDOInfo(od);
			_lTxPDOsToRemove = new List<PDOObject>();
			_lRxPDOsToRemove = new List<PDOObject>();
			// The lists are recreated on every call, so no state carries over from an earlier
			// save.
			_lNewIoRangePDOs = new List<PDOObject>();

			//search for PDOs mapped to io ranges
			foreach (KeyValuePair<uint, PDOObject> pair in _pdoinfo.lTxPDOList)
			{
				PDOObject pdo = pair.Value;
				if (pdo.eOwner == ObjectOwner.IORange)
					_lTxPDOsToRemove.Add(pdo);
			}
			// The removal is done in a separate loop because the sorted list cannot be changed
			// while it is being enumerated.
			foreach (PDOObject pdo in _lTxPDOsToRemove)
				_pdoinfo.lTxPDOList.Remove(pdo.uiIndex);

			foreach (KeyValuePair<uint, PDOObject> pair in _pdoinfo.lRxPDOList)
			{
				PDOObject pdo = pair.Value;
				if (pdo.eOwner == ObjectOwner.IORange)
					_lRxPDOsToRemove.Add(pdo);
			}
			foreach (PDOObject pdo in _lRxPDOsToRemove)
				_pdoinfo.lRxPDOList.Remove(pdo.uiIndex);

			//create the new pdos
			AutoMapRanges(IoRangeType.Input);
			AutoMapRanges(IoRangeType.Output);
		}

		/// <summary>
		/// Saves the IO ranges to OD
		/// </summary>
		/// <param name="OD">The OD.</param>
		private void SaveObjects(CANObjectDictionary OD)
		{
			//clean up old objects
			List<IODObject> lObjectsToDelete = new List<IODObject>();
			foreach (IODObject obj in OD)
			{
				if (obj.Owner != ObjectOwner.IORange)
					continue;
				// Objects owned by io ranges below index 0x2000 are kept.
				if (obj.Index < 0x2000)
					continue; //omit protected objects
				// Objects are collected first and removed afterwards, so the dictionary is not
				// changed while it is being enumerated.
				lObjectsToDelete.Add(obj);
			}
			foreach (IODObject obj in lObjectsToDelete)
				OD.RemoveObject(obj.Index);

			//save all io ranges
			foreach (IoRange range in IoRanges)
			{
				//arr prefix
				IStructuredObject objHead = OD.AddStructuredObject(range.stRangeName, range.uiIndex, ObjectTypes.ARRAY, ObjectOwner.IORange);
				ISimpleObject subObj = objHead.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
				// Sub index 0 is a constant that holds the element count.
				subObj.DefaultValue = EDSHelper.ConvertStringAsHex((uint)range.nCount, 0x02);

				//create from datatype
				DataTypes dataType;
				ulong ulMinValue;
				ulong ulMaxValue;
				ConfigHelper.GetDataType(range.stDatatype, out dataType, out ulMinValue, out ulMaxValue);

				//build io mapping
				IoChannelSection ioChannelSection = new IoChannelSection();
				StringBuilder stOdDescription = new StringBuilder();
				if (range.IOType == IoRangeType.Input)
					stOdDescription.Append("Tx ");
				else
					stOdDescription.Append("Rx ");
				stOdDescription.Append("IoRange 16#" + range.uiIndex.ToString("X") + ": " + range.stRangeName);
				ioChannelSection.Name = stOdDescription.ToString();
				ioChannelSection.Description = "16#" + range.uiIndex.ToString("X");

				//create from io mapping
				AccessTypes accessType;
				if (range.IOType == IoRangeType.Input)
					accessType = AccessTypes.ACCESS_RO;
				else
					accessType = AccessTypes.ACCESS_RWW;

				//handle count
				for (int i = 0; i < range.nCount; i++)
				{
					string subName = string.Format("{0}_{1}", range.stRangeName, i + 1);
					ISimpleObject obj = objHead.SubObjectList.AddSubObject(Convert.ToUInt32(i + 1), subName, ObjectTypes.VAR, dataType, accessType);
					obj.PDOMapping = true;
					// The channel direction is the reverse of the range type: an input range gets
					// an OUTPUT channel and an output range an INPUT channel.
					obj.CreateDefaultIoChannel(range.IOType == IoRangeType.Input ? ChannelType.Output : ChannelType.Input, false);
					obj.IoChannelDescription.Section = ioChannelSection;
				}
			}
		}

		/// <summary>
		/// Saves the io ranges indirectly to OD.
		/// </summary>
		private void SaveToOD()
		{
			CANObjectDictionary od = _slaveParams.OD;
			CODB_Database database = _slaveParams.Database;

			//remove old
			foreach (PDOObject pdo in _lRxPDOsToRemove)
			{
				// Only PDOs that were not reused are still in these lists, so only their
				// communication and mapping objects are deleted.
				pdo.DeleteCOMObject(od);
				pdo.DeleteMappingObjects(od);
			}
			_lRxPDOsToRemove.Clear();
			foreach (PDOObject pdo in _lTxPDOsToRemove)
			{
				pdo.DeleteCOMObject(od);
				pdo.DeleteMappingObjects(od);
			}
			_lTxPDOsToRemove.Clear();

			try
			{
				// EndUpdate runs in the finally block, so the dictionary leaves update mode even
				// if a save throws.
				od.BeginUpdate();

				//add new
				foreach (PDOObject pdo in _lNewIoRangePDOs)
				{
					pdo.SaveToOD(od, database);
				}
			}
			finally
			{
				od.EndUpdate();
			}
			_lNewIoRangePDOs.Clear();

			//Save the IO Ranges
			SaveObjects(od);
		}
		#endregion private
	}
}
