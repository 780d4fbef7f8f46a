/*
 * Copies a list of PDO entries into a connector's host parameter set, each entry carrying an
 * index, communication data and PDOMapping items, for receive or transmit PDOs as chosen at
 * construction. SaveToConfig first removes the parameters of PDO slots that no entry uses. It then
 * builds a PDOs > RxPDOs/TxPDOs section tree, a count parameter and, for each entry, a Settings
 * struct, a COB-ID string and one struct per mapping. CreateIOMapping adds one I/O channel
 * parameter per mapping at the mapping ID + 1, then clears positions above each PDO's mapping
 * count. Exceptions inside these methods are caught and dropped, so a call can stop part way with
 * the set partly updated.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation
{
	/// <summary>
	/// Summary description for IoRangeParamHelper.
	/// </summary>
	public class IoRangeParamHelper
	{
		/// <summary>
		/// True selects receive base IDs and input channels; false selects transmit base IDs and
		/// output channels.
		/// </summary>
		private readonly bool _bReceivePDO;
		/// <summary>
		/// Stored by reference, so later changes to the caller's list are seen by each call; every
		/// element is cast to PDOEntry.
		/// </summary>
		private readonly ArrayList _pdoParameter;

	    public IoRangeParamHelper(bool bReceivePDO, ArrayList pdoParameter)
		{
			_bReceivePDO = bReceivePDO;
			_pdoParameter = pdoParameter;
		}

		/// <summary>
		/// Removes the parameters at the mapping ID and ID + 1 for positions from each slot's
		/// mapping count up to 254, over slots 0 to 510; a slot with no entry keeps count 0 and is
		/// cleared entirely. Example: receive index 0x1401 with 3 mappings clears slot 1 from
		/// 0x11601040 upward.
		/// </summary>
		private void DeleteOrphanedMapping(PELTELOR.ElreVia.DeviceObject.IConnector con)
		{
			if (con == null)
				return;
			try
			{
				long lMappingAddress;
				if (_bReceivePDO)
					lMappingAddress = CANConstantsOld.CAN_PDORECEIVE_MAPPING_START_ADDRESS;  // PDOMapping
				else
					lMappingAddress = CANConstantsOld.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;  // PDOMapping
			
				int iCounter = 0;
				for (int i = 0; i < 511; i++)
				{
					int iNumberOfParameter = 0;
					iCounter = i;
					try
					{
						for (int j = 0; j < _pdoParameter.Count; j++)
						{
							PDOEntry entry = (PDOEntry)_pdoParameter[j];
							// If several entries share the same low nine bits, the last one in the
							// list sets the count.
							if ((entry.uiPDOIndex & 511u) == i)
								iNumberOfParameter = (int)entry.uiNumberOfPdoMapping;
						}
					}
					catch
					{
					}
					for (int j = iNumberOfParameter; j < 255; j++)
					{
						// Uses the receive stride constants for both directions, so the layout
						// matches CreateIOMapping and SaveToConfig.
						long lTempMappingAddress = lMappingAddress + iCounter * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
						if (con.HostParameterSet.Contains(lTempMappingAddress))
							con.HostParameterSet.RemoveParameter(lTempMappingAddress);    // Index
						if (con.HostParameterSet.Contains(lTempMappingAddress + 1))
							con.HostParameterSet.RemoveParameter(lTempMappingAddress + 1);  // Name
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Ensures a channel parameter at lMappingAddress + 1 with the mapping's name and "std:"
		/// data type inside topsection. An existing one is removed and recreated when its visible
		/// name differs or its readable base type differs. A matching one is kept as is, including
		/// its variable mapping. A new one is an input for receive and an output for transmit, and
		/// gets stIOMapping added as its variable mapping.
		/// </summary>
		private void AddMappingParameter(PELTELOR.ElreVia.DeviceObject.IConnector con, long lMappingAddress, PDOMapping pdoMapping, PELTELOR.ElreVia.DeviceObject.IParameterSection topsection)
		{
			if (con == null)
				return;

			IParameterSet2 param = null;
			IStringTable stringTable = null;
			try
			{
				// If the set isn't IParameterSet2, param is null and reading StringTable throws;
				// the catch leaves stringTable null, which skips creation below.
				param = con.HostParameterSet as IParameterSet2;
				stringTable = param.StringTable;
			}
			catch
			{
			}

			ChannelType lChannel;
			if (_bReceivePDO)
				lChannel = ChannelType.Input;
			else
				lChannel = ChannelType.Output;

			string stDataType = "std:" + pdoMapping.stDataType;

			IParameter iParameter = null;
			if (con.HostParameterSet.Contains(lMappingAddress + 1) == true)
			{
				iParameter = con.HostParameterSet.GetParameter(lMappingAddress + 1);
				string stExistingDataType = string.Empty;
				try
				{
					stExistingDataType = (iParameter as IDataElement).BaseType;
					stExistingDataType = "std:" + stExistingDataType;
				}
				catch
				{
				}
				// A matching name with a different type still forces recreation; when the type
				// couldn't be read, only the name decides.
				if ((iParameter as IDataElement).VisibleName != pdoMapping.stName || (stExistingDataType != string.Empty && stExistingDataType != stDataType))
				{
					con.HostParameterSet.RemoveParameter(lMappingAddress + 1);    
					iParameter = null;
				}
			}
			if ((iParameter == null) && stringTable != null)
			{
				try
				{
					IStringRef stringRDescription	= stringTable.CreateStringRef("","", pdoMapping.stDescription);
					IStringRef stringRName			= stringTable.CreateStringRef("","", pdoMapping.stName);
					iParameter = param.AddParameter(lMappingAddress + 1, stringRName, stringRDescription,
						AccessRight.Read, AccessRight.ReadWrite, lChannel, stDataType, 
						topsection);
					if (iParameter != null)
					{
						(iParameter as IDataElement).IoMapping.VariableMappings.AddMapping(pdoMapping.stIOMapping, true);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// For each entry, finds or creates a top-level section named "RxPDO 16#&lt;hex index&gt;"
		/// for indexes 0x1400–0x15FF and "TxPDO 16#…" otherwise, then adds one channel per mapping.
		/// Example: transmit index 0x1802 with 2 mappings gives parameters 0x11A02011 and
		/// 0x11A02021. Positions past each count are trimmed last.
		/// </summary>
		public void CreateIOMapping(PELTELOR.ElreVia.DeviceObject.IConnector con)
		{
			long lMappingAddress;
			if (_bReceivePDO)
				lMappingAddress = CANConstantsOld.CAN_PDORECEIVE_MAPPING_START_ADDRESS;  // PDOMapping
			else
				lMappingAddress = CANConstantsOld.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;  // PDOMapping
			
			try
			{
				IParameterSet2 param = null;
	
				// A direct cast, so a null connector or a set that isn't IParameterSet2 throws
				// here, and the outer catch ends the method with nothing done.
				param = (IParameterSet2)con.HostParameterSet;
			
				for (int i = 0; i < _pdoParameter.Count; i++)
				{
					PDOEntry entry = (PDOEntry)_pdoParameter[i];
							
					string stBuf = string.Empty;
					if (entry.uiPDOIndex >= 0x1400 && entry.uiPDOIndex < 0x1600) 
						stBuf = "RxPDO ";
					else 
						stBuf = "TxPDO ";
					stBuf = stBuf + "16#" + entry.uiPDOIndex.ToString("X");
					
					IParameterSection2 section = GetOrCreateSection(param, null, stBuf);

					for (int j = 0; j < entry.uiNumberOfPdoMapping; j++)
					{
						int iIndex = (int)entry.uiPDOIndex & 511;
						long lTempMappingAddress = lMappingAddress + iIndex * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * (long)CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;

						// entry.pdomapping must hold at least uiNumberOfPdoMapping items;
						// otherwise the indexing throws and DeleteOrphanedMapping is skipped.
						PDOMapping mapping = (PDOMapping)entry.pdomapping[j];
						
						AddMappingParameter(con, lTempMappingAddress, mapping, (PELTELOR.ElreVia.DeviceObject.IParameterSection)section);
					}
				}
				DeleteOrphanedMapping(con);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Linear, case-sensitive search by Name that returns the earliest match or null.
		/// </summary>
		public static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
		{
			foreach (IParameterSection2 section in sections)
			{
				if (section.Name == stName)
					return section;
			}
			return null;
		}

		/// <summary>
		/// Searches the top-level sections when subsection is null, otherwise that section's
		/// children, and adds stName there with an empty description if it is missing. A null
		/// parent therefore places the child at top level. Returns null when the section is absent
		/// and the set has no string table.
		/// </summary>
		public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
		{
			IParameterSection2 section;
			IParameterSection2[] subsections;
			if(subsection == null)
				subsections = param.GetTopLevelSections();
			else
				subsections = subsection.SubSections;

			section = FindSection(subsections, stName);
			if(section == null && param.StringTable != null)
			{
				IStringTable stringTable = param.StringTable;
				if(subsection == null)
					section = param.AddParameterSection(stringTable.CreateStringRef("","",stName), stringTable.CreateStringRef("","",""), -1);
				else
					section = subsection.AddSubSection(stringTable.CreateStringRef("","",stName), stringTable.CreateStringRef("","",""), -1);
			}
			return section;
		}

		/// <summary>
		/// Works in two phases. First, for each slot that no entry maps to, it removes the
		/// Settings, COB-ID name and all 255 mapping struct IDs. Then it builds the section tree,
		/// sets the count parameter to the list size and creates or updates each entry's
		/// parameters. Existing parameters keep their IDs and only have their values rewritten.
		/// </summary>
		public void SaveToConfig(PELTELOR.ElreVia.DeviceObject.IConnector con) 
		{
			if (con == null)
				return;

			// Formats integers as IEC literals in hexadecimal mode; it is fetched outside the try,
			// so a failing cast here reaches the caller.
			PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC converterToIEC = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
			try
			{
				long lNumberInstanceId;
				long lDataInstanceStart;
				long lMappingInstanceStart;
				if (_bReceivePDO)
				{
					// The supported-count constant doubles as the parameter ID of the count
					// parameter.
					lNumberInstanceId = CANConstantsOld.CAN_PDORECEIVE_NUMBER_SUPPORTED;  
					lDataInstanceStart =  CANConstantsOld.CAN_PDORECEIVE_START_ADDRESS;   
					lMappingInstanceStart = CANConstantsOld.CAN_PDORECEIVE_MAPPING_START_ADDRESS;  // PDOMapping
				}
				else
				{
					lNumberInstanceId = CANConstantsOld.CAN_PDOTRANSMIT_NUMBER_SUPPORTED;  
					lDataInstanceStart =  CANConstantsOld.CAN_PDOTRANSMIT_START_ADDRESS;   
					lMappingInstanceStart = CANConstantsOld.CAN_PDOTRANSMIT_MAPPING_START_ADDRESS;  
				}
	
				int i = 0;
				// delete PDO-Parameter, that are not contained in _pdoParameter but exist in Config
				for (i = 0; i < 511; i++)
				{
					bool bDeletePdo = true;
					for (int j = 0; j < _pdoParameter.Count; j++)
					{
						PDOEntry entry = (PDOEntry)_pdoParameter[j];
						if ((entry.uiPDOIndex & 511u) == i)
							bDeletePdo = false;
					}
					
					if (bDeletePdo)
					{
						// Example: receive slot 3 with no entry removes 0x01403001, 0x01403000 and
						// mapping IDs 0x11603010 through 0x11603FF0.
						long lTempDataInstance =  lDataInstanceStart + i * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
						if(con.HostParameterSet.Contains(lTempDataInstance + 1))
							con.HostParameterSet.RemoveParameter(lTempDataInstance + 1);  // Name of generic COB-ID		
						if(con.HostParameterSet.Contains(lTempDataInstance))
							con.HostParameterSet.RemoveParameter(lTempDataInstance);
						for (int j = 0; j < 255; j++)
						{
							long lTempMappingAddress = lMappingInstanceStart + i * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
							if (con.HostParameterSet.Contains(lTempMappingAddress))
								con.HostParameterSet.RemoveParameter(lTempMappingAddress);
						}
					}
				}

				// create parameters
				PELTELOR.ElreVia.DeviceObject.IParameterSet2 param = null;
				IStringTable stringTable = null;
	
				try
				{
					param = (PELTELOR.ElreVia.DeviceObject.IParameterSet2)con.HostParameterSet;
					stringTable = param.StringTable;
				}
				catch
				{
				}

				// When the set or string table is missing nothing is created, although the
				// removals above have already happened.
				if (param != null && stringTable != null)
				{
					IParameterSection2 sectionPDOs, sectionAvailable = null, sectionMapping = null, sectionType = null;
					try
					{
						sectionPDOs = GetOrCreateSection(param, null, "PDOs");
						if(sectionPDOs != null)
						{
							if(_bReceivePDO)
							{
								sectionType = GetOrCreateSection(param, sectionPDOs, "RxPDOs");
								if(sectionType != null)
								{
									sectionAvailable = GetOrCreateSection(param, sectionType, "available RxPDOs");
									sectionMapping = GetOrCreateSection(param, sectionType, "RxPDO-Mappings");
								}
							}
							else
							{
								sectionType = GetOrCreateSection(param, sectionPDOs, "TxPDOs");
								if(sectionType != null)
								{
									sectionAvailable = GetOrCreateSection(param, sectionType, "available TxPDOs");
									sectionMapping = GetOrCreateSection(param, sectionType, "TxPDO-Mappings");
								}
							}
						}
					}
					catch
					{
					}
					IStringRef stringREmpty = stringTable.CreateStringRef("","","");
					IStringRef stringRTemp;
					IParameter iParamBuff = null;
					if(!param.Contains(lNumberInstanceId))
					{
						IStringRef stringRName;
						if (_bReceivePDO)
							stringRName	= stringTable.CreateStringRef("","","NrOfRXPDO");
						else
							stringRName = stringTable.CreateStringRef("","","NrOfTXPDO");

						iParamBuff = param.AddParameter(lNumberInstanceId, stringRName, stringREmpty,
							AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UINT", 
							sectionType);
					}
					else
					{
						iParamBuff = (PELTELOR.ElreVia.DeviceObject.IParameter)param.GetParameter(lNumberInstanceId);
					}

					// The value is rewritten on every call, including when the parameter already
					// existed.
					if (iParamBuff != null)
						(iParamBuff as IDataElement).Value = _pdoParameter.Count.ToString();

					for (int iEntry = 0; iEntry < _pdoParameter.Count; iEntry++)
					{
						PDOEntry entry = (PDOEntry)_pdoParameter[iEntry];
						// The slot is the index's low nine bits, for example 0x1401 & 511 = 1.
						i = (int)entry.uiPDOIndex & 511;

						long lTempDataStructInstance =  lDataInstanceStart + i * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
						string stBuf = string.Empty;
						// Single quotes make the value a string literal for the STRING parameter.
						string stInput	= "'" + entry.stGenericCobID + "'";
						
						stBuf = converterToIEC.GetInteger(entry.uiPDOIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT);
						stBuf = "PDO " + stBuf;
						
						// The same "PDO <index>" name is used under both the available and the
						// mapping sections.
						IParameterSection2 sectionPDOEntry = GetOrCreateSection(param, sectionAvailable, stBuf);
						IParameterSection2 sectionPDOEntryMapping = GetOrCreateSection(param, sectionMapping, stBuf);

						if(!param.Contains(lTempDataStructInstance + 1))
						{
							stringRTemp = stringTable.CreateStringRef("","",CANConstantsOld.CAN_NAME_GENERIC_COBID);
							iParamBuff = param.AddParameter(lTempDataStructInstance + 1, stringRTemp, stringREmpty,
								AccessRight.Read, AccessRight.Read, ChannelType.None, "std:STRING", 
								sectionPDOEntry);
							// Download is turned off only when the COB-ID name parameter is first
							// created.
							if(iParamBuff is IParameter4)
							{
								IParameter4 param4 = iParamBuff as IParameter4;
								if(param4 != null)
									param4.SetDownload(false);
							}
							
						}
						else
						{
							iParamBuff = (PELTELOR.ElreVia.DeviceObject.IParameter)param.GetParameter(lTempDataStructInstance + 1);
						}
						if (iParamBuff != null)
							(iParamBuff as IDataElement).Value = stInput;

						if(!param.Contains(lTempDataStructInstance))
						{
							stringRTemp = stringTable.CreateStringRef("","",CANConstantsOld.CAN_NAME_SETTINGS);
							iParamBuff = param.AddParameter(lTempDataStructInstance, stringRTemp, stringREmpty,
								AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:" + CANConstantsOld.CAN_STRUCT_PDO_COMMUNICATION_PARAMETER, 
								sectionPDOEntry);
						}
						else
						{
							iParamBuff = (PELTELOR.ElreVia.DeviceObject.IParameter)param.GetParameter(lTempDataStructInstance);
						}
						if (iParamBuff != null)
						{
						    // COB-ID is written as DWORD and transmission type as USINT through
						    // the converter; event and inhibit times are plain decimal text.
						    stBuf = converterToIEC.GetInteger(entry.pdodata.uiCobID, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWORD);
							((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_COBID].Value = stBuf;
							stBuf = converterToIEC.GetInteger(entry.pdodata.usTransmissionType, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT);
							((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_TRANSMISSIONTYPE].Value = stBuf;
							((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_EVENTTIME].Value = entry.pdodata.uiEventTimer.ToString();
							((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_INHIBITTIME].Value = entry.pdodata.uiInhibitTime.ToString();
						}

						int j;
						for (j = 0; j < entry.uiNumberOfPdoMapping; j++)
						{
							long lTempMappingAddress = lMappingInstanceStart + i * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;

							PDOMapping mapping = (PDOMapping)entry.pdomapping[j];

							try
							{
								IParameter iParamBuff2 = null;
								if (param.Contains(lTempMappingAddress) == true)
								{
									iParamBuff2 = (PELTELOR.ElreVia.DeviceObject.IParameter)param.GetParameter(lTempMappingAddress);
									// An existing mapping struct is replaced when its name changed
									// or GetAccessRight(true) isn't Read.
									if ((iParamBuff2 as IDataElement).VisibleName != mapping.stName || iParamBuff2.GetAccessRight(true) != AccessRight.Read)
									{
										param.RemoveParameter(lTempMappingAddress);
										iParamBuff2 = null;
									}
								}
								if (iParamBuff2 == null)
								{
									stringRTemp = stringTable.CreateStringRef("","", mapping.stName);
									iParamBuff2 = param.AddParameter(lTempMappingAddress, stringRTemp, stringREmpty,
										AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:" + CANConstantsOld.CAN_STRUCT_PDO_MAPPING, 
										sectionPDOEntryMapping);
								}
								if (iParamBuff2 != null)
								{
									stBuf = converterToIEC.GetInteger(mapping.uiIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT);
									((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff2).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_MAPPING_INDEX].Value = stBuf;
									stBuf = converterToIEC.GetInteger(mapping.usSubIndex, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT);
									((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff2).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_MAPPING_SUBINDEX].Value = stBuf;
									((PELTELOR.ElreVia.DeviceObject.IDataElement)iParamBuff2).SubElements[CANConstantsOld.CAN_PARAMETER_PDO_MAPPING_OBJECTLENGTH].Value = mapping.uiLength.ToString();
								}
							}
							catch
							{
							}
						}
						// j continues from the mapping count and removes leftover struct IDs up to
						// position 254; the channel IDs at +1 are not touched here.
						for (; j < 255; j++)	// delete olds
						{
							long lTempMappingAddress = lMappingInstanceStart + i * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO + j * CANConstantsOld.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM;
							if (con.HostParameterSet.Contains(lTempMappingAddress))
								con.HostParameterSet.RemoveParameter(lTempMappingAddress);
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
