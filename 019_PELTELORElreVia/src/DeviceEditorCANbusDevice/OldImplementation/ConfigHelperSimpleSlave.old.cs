/*
 * Moves a simple CAN slave's configuration between a connector's host parameters and a
 * CANSlaveParameter object. ReadConfig copies node ID, names, IO ranges and SDO ranges into the
 * object, builds its object dictionary, and then calls ReadVariableMapping to attach the stored
 * channel descriptions to dictionary entries. SaveConfig writes the same values back and calls
 * CreatePDOMapping to pack the IO ranges into PDOs of at most 64 bits. It then writes the SDO
 * range channels through CreateSdoMappingParameter. Channel parameter IDs in both directions use
 * the same layout: 0x10000000 plus index shifted 12 bits, plus subindex shifted 4 bits, plus 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation
{
    /// <summary>
    /// Stateless helper: all data lives in the connector's parameter set and in the
    /// CANSlaveParameter passed in.
    /// </summary>
    public static class ConfigHelperSimpleSlave
    {
        #region Read/Write Config

        /// <summary>
        /// Each value is read only when its parameter exists, so a field whose parameter is missing
        /// keeps whatever SlaveParameter already held. The access right is recorded even when the
        /// value is empty.
        /// </summary>
        public static void ReadConfig(IConnector con, CANSlaveParameter SlaveParameter)
		{
            // Only used near the end, to turn the IEC text of the all-PDOs-enabled flag into a
            // bool.
            IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

            IParameter param;

            if (con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_NODEID))
            {
                param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_NODEID);
                uint nodeID;
                // The value is parsed into a local first, so text that is not a valid unsigned
                // number leaves the old node ID in place.
                if (string.IsNullOrEmpty(param.Value) == false && UInt32.TryParse(param.Value, out nodeID))
                {
                    SlaveParameter.uiNodeID = nodeID;
                }
                SlaveParameter.nodeIdAccess = param.GetAccessRight(false);
            }
			
			if(con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_VENDORDNAME))
			{
				param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_VENDORDNAME);
				if(string.IsNullOrEmpty(param.Value)==false)
				{
					// Names are stored as quoted IEC strings (SaveConfig wraps them in
					// apostrophes), so every apostrophe is removed, including any inside the name.
					SlaveParameter.stVendorName = ((IDataElement)param).Value.Replace("'", "");
				}
				SlaveParameter.vendorNameAccess = param.GetAccessRight(false);
			}
			
			if(con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_PRODUCTNAME))
			{
				param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_PRODUCTNAME);
				if(string.IsNullOrEmpty(param.Value)==false)
				{
					SlaveParameter.stProductName = ((IDataElement)param).Value.Replace("'", "");
				}
				SlaveParameter.ProductNameAccess = param.GetAccessRight(false);
			}
            // Vendor, product and revision numbers go into this local SlaveInfo rather than into
            // SlaveParameter; they only reach the object dictionary through CreateObjectDictionary
            // below.
            SlaveInfo slaveInfo = new SlaveInfo();

            if(con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_VENDORDID))
            {
                param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_VENDORDID);
                if (string.IsNullOrEmpty(param.Value) == false)
                {
                    // On a failed parse TryParse writes 0 into the field, so malformed text reads
                    // as number 0.
                    UInt32.TryParse(param.Value, out slaveInfo.uiVendorNumber);
                }
                SlaveParameter.VendorNumberAccess = param.GetAccessRight(false);
            }

            if (con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_PRODUCTNUMBER))
            {
                param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_PRODUCTNUMBER);
                if (string.IsNullOrEmpty(param.Value) == false)
                {
                    UInt32.TryParse(param.Value, out slaveInfo.uiProductNumber);
                }
                SlaveParameter.ProductNumberAccess = param.GetAccessRight(false);
            }

            if (con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_REVISIONNUMBER))
            {
                param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_REVISIONNUMBER);
                if (string.IsNullOrEmpty(param.Value) == false)
                {
                    UInt32.TryParse(param.Value, out slaveInfo.uiRevisionNumber);
                }
                SlaveParameter.RevisionNumberAccess = param.GetAccessRight(false);
            }
			
			// Cleared first so that reading twice does not append the ranges a second time.
			SlaveParameter.IoRangeMgr.IoRanges.Clear();
			
			if(con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_NUMBER_IO_RANGES))
			{
				param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_NUMBER_IO_RANGES);
				
				if(string.IsNullOrEmpty(param.Value)==false)
				{
					uint uiMaxIoRanges;
					UInt32.TryParse(param.Value, out uiMaxIoRanges);
					
					// If the count text fails to parse it becomes 0 and no ranges are read.
					for(uint i = 0; i < uiMaxIoRanges; i++)
					{
						IParameter IoRange = null;
						
						// Range i lives at a fixed parameter ID, e.g. the third range (i = 2) at
						// CAN_DEVICE_IORANGESTARTID + 2. An ID that is absent is skipped, so the
						// list can end up shorter than the stored count.
						long lStartID = CANConstantsOld.CAN_DEVICE_IORANGESTARTID + i;
						
						if(con.HostParameterSet.Contains(lStartID))
						{
							IoRange = (IParameter)con.HostParameterSet.GetParameter(lStartID);
						}
						
						if(IoRange!=null)
						{
							string stRangeName = string.Empty;
							string stDatatype = string.Empty;
							
							if(((IDataElement)IoRange).SubElements.Contains(CANConstantsOld.STRUCT_IORANGE_RANGENAME))
							{
								stRangeName = ((IDataElement)IoRange).SubElements[CANConstantsOld.STRUCT_IORANGE_RANGENAME].Value.Replace("'","");
							}
							
							if(((IDataElement)IoRange).SubElements.Contains(CANConstantsOld.STRUCT_IORANGE_DATATYPE))
							{
								stDatatype = ((IDataElement)IoRange).SubElements[CANConstantsOld.STRUCT_IORANGE_DATATYPE].Value.Replace("'","");
							}
							
							IoRanges.IoRange ior = new IoRanges.IoRange(stRangeName, stDatatype);
							
							if(((IDataElement)IoRange).SubElements.Contains(CANConstantsOld.STRUCT_IORANGE_COUNT))
							{
								// A count that fails to parse overwrites nCount with 0, which
								// gives the range no entries in CreatePDOMapping.
								int.TryParse(((IDataElement)IoRange).SubElements[CANConstantsOld.STRUCT_IORANGE_COUNT].Value, out ior.nCount);
							}
							
							if(((IDataElement)IoRange).SubElements.Contains(CANConstantsOld.STRUCT_IORANGE_IOTYPE))
							{
								int iIotype;
								int.TryParse(((IDataElement)IoRange).SubElements[CANConstantsOld.STRUCT_IORANGE_IOTYPE].Value, out iIotype);
								// The integer is cast without a range check; a failed parse yields
								// 0 cast to IoRangeType.
								ior.IOType = (IoRanges.IoRangeType) iIotype;
							}
							
							if(((IDataElement)IoRange).SubElements.Contains(CANConstantsOld.STRUCT_IORANGE_FORCENEWPDO))
							{
								// bool.TryParse takes "True"/"False" as written by bool.ToString
								// in SaveConfig; any other text gives false.
								bool.TryParse(((IDataElement)IoRange).SubElements[CANConstantsOld.STRUCT_IORANGE_FORCENEWPDO].Value, out ior.bForceNewTelegram);
							}
							
							SlaveParameter.IoRangeMgr.IoRanges.Add(ior);
						}
					}
				}
			}
			
			// Same clear-then-read pattern as the IO ranges, using the parameter-range ID block
			// and structure members.
			SlaveParameter.SdoRangeMgr.SDORanges.Clear();

            if (con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_NUMBER_PARAMRANGES))
			{
				param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_NUMBER_PARAMRANGES);
				
				if(string.IsNullOrEmpty(param.Value)==false)
				{
					uint uiMaxParamRanges;
					UInt32.TryParse(param.Value, out uiMaxParamRanges);
					
					for(uint i = 0; i < uiMaxParamRanges; i++)
					{						
						IParameter ParamRange = null;

                        long lStartID = CANConstantsOld.CAN_DEVICE_PARAMRANGESTARTID + i;
						
						if(con.HostParameterSet.Contains(lStartID))
						{
							ParamRange = (IParameter)con.HostParameterSet.GetParameter(lStartID);
						}
						
						if(ParamRange != null)
						{
							string stRangeName = string.Empty;
							string stDatatype = string.Empty;
							
							if(((IDataElement)ParamRange).SubElements.Contains(CANConstantsOld.STRUCT_PARAMETERRANGE_RANGENAME))
							{
								stRangeName = ((IDataElement)ParamRange).SubElements[CANConstantsOld.STRUCT_PARAMETERRANGE_RANGENAME].Value.Replace("'","");
							}
							
							if(((IDataElement)ParamRange).SubElements.Contains(CANConstantsOld.STRUCT_PARAMETERRANGE_DATATYPE))
							{
								stDatatype = ((IDataElement)ParamRange).SubElements[CANConstantsOld.STRUCT_PARAMETERRANGE_DATATYPE].Value.Replace("'","");
							}
							
							SDOParameter PR = new SDOParameter(stRangeName, stDatatype);

                            
							
							if(((IDataElement)ParamRange).SubElements.Contains(CANConstantsOld.STRUCT_PARAMETERRANGE_COUNT))
							{
								int.TryParse(((IDataElement)ParamRange).SubElements[CANConstantsOld.STRUCT_PARAMETERRANGE_COUNT].Value, out PR.nCount);
							}
							
							if(((IDataElement)ParamRange).SubElements.Contains(CANConstantsOld.STRUCT_PARAMETERRANGE_ACCESSTYPE))
							{
								int iAccesstype;
								int.TryParse(((IDataElement)ParamRange).SubElements[CANConstantsOld.STRUCT_PARAMETERRANGE_ACCESSTYPE].Value, out iAccesstype);
								// The stored integer is cast straight to SdoAccessType;
								// CreateSdoMappingParameter treats every value other than Readable
								// as a write channel.
								PR.AccessType = (SdoAccessType) iAccesstype;
							}
							
							SlaveParameter.SdoRangeMgr.SDORanges.Add(PR);
						}
					}
				}
			}
			
			// A missing parameter means all PDOs are enabled. A present but blank value leaves the
			// flag as SlaveInfo initialised it.
			if(con.HostParameterSet.Contains(CANConstantsOld.CAN_DEVICE_ALLPDOSENABLED))
			{
				param = (IParameter)con.HostParameterSet.GetParameter((long)CANConstantsOld.CAN_DEVICE_ALLPDOSENABLED);
				
				if(string.IsNullOrWhiteSpace(param.Value) == false)
				{
					slaveInfo.bAllPDOsEnabled = converter.GetBoolean(param.Value);
				}
			}
			else
			{
				slaveInfo.bAllPDOsEnabled = true;
			}

            // Must come after the ranges are loaded and before ReadVariableMapping, which looks up
            // objects in SlaveParameter.OD.
            SlaveParameter.OD = SimpleSlaveODCreator.CreateObjectDictionary(slaveInfo, SlaveParameter);
            ReadVariableMapping(con, ref SlaveParameter);
				
		}

        /// <summary>
        /// Writes SlaveParameter into the connector's host parameters as ReadConfig reads them back (ranges that have no
        /// parameter of their own are left out), then the PDO mappings and the SDO channels made from the ranges.
        /// </summary>
        public static void SaveConfig(IConnector con, CANSlaveParameter SlaveParameter)
        {
            // SetValue ignores IDs the connector lacks, so a device description without one of
            // these parameters simply does not store that value.
            SetValue(con, CANConstantsOld.CAN_DEVICE_NODEID, SlaveParameter.uiNodeID.ToString());
            SetValue(con, CANConstantsOld.CAN_DEVICE_VENDORDNAME, "'" + SlaveParameter.stVendorName + "'");
            SetValue(con, CANConstantsOld.CAN_DEVICE_PRODUCTNAME, "'" + SlaveParameter.stProductName + "'");

            List<IoRanges.IoRange> ioRanges = SlaveParameter.IoRangeMgr.IoRanges;
            // Ranges whose parameter ID does not exist are silently not written, yet the stored
            // count is still the full list length.
            SetValue(con, CANConstantsOld.CAN_DEVICE_NUMBER_IO_RANGES, ioRanges.Count.ToString());
            for (int i = 0; i < ioRanges.Count; i++)
            {
                // GetParameter may yield null for an ID beyond the declared range parameters;
                // SetSubValue then does nothing.
                IDataElement range = con.HostParameterSet.GetParameter(CANConstantsOld.CAN_DEVICE_IORANGESTARTID + i);
                SetSubValue(range, CANConstantsOld.STRUCT_IORANGE_RANGENAME, "'" + ioRanges[i].stRangeName + "'");
                SetSubValue(range, CANConstantsOld.STRUCT_IORANGE_DATATYPE, "'" + ioRanges[i].stDatatype + "'");
                SetSubValue(range, CANConstantsOld.STRUCT_IORANGE_COUNT, ioRanges[i].nCount.ToString());
                SetSubValue(range, CANConstantsOld.STRUCT_IORANGE_IOTYPE, ((int)ioRanges[i].IOType).ToString());
                SetSubValue(range, CANConstantsOld.STRUCT_IORANGE_FORCENEWPDO, ioRanges[i].bForceNewTelegram.ToString());
            }

            List<SDOParameter> sdoRanges = SlaveParameter.SdoRangeMgr.SDORanges;
            SetValue(con, CANConstantsOld.CAN_DEVICE_NUMBER_PARAMRANGES, sdoRanges.Count.ToString());
            for (int i = 0; i < sdoRanges.Count; i++)
            {
                IDataElement range = con.HostParameterSet.GetParameter(CANConstantsOld.CAN_DEVICE_PARAMRANGESTARTID + i);
                SetSubValue(range, CANConstantsOld.STRUCT_PARAMETERRANGE_RANGENAME, "'" + sdoRanges[i].stRangeName + "'");
                SetSubValue(range, CANConstantsOld.STRUCT_PARAMETERRANGE_DATATYPE, "'" + sdoRanges[i].stDatatype + "'");
                SetSubValue(range, CANConstantsOld.STRUCT_PARAMETERRANGE_COUNT, sdoRanges[i].nCount.ToString());
                SetSubValue(range, CANConstantsOld.STRUCT_PARAMETERRANGE_ACCESSTYPE, ((int)sdoRanges[i].AccessType).ToString());
            }

            IParameter allEnabled = con.HostParameterSet.GetParameter(CANConstantsOld.CAN_DEVICE_ALLPDOSENABLED);
            // Mirrors ReadConfig: a missing or blank flag counts as enabled. Only an IEC false
            // turns on the disabled COB-ID form for PDOs beyond the fourth.
            bool bAllPDOsEnabled = allEnabled == null || string.IsNullOrWhiteSpace(allEnabled.Value)
                || ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC().GetBoolean(allEnabled.Value);
            ArrayList arPDOInputs;
            ArrayList arPDOOutputs;
            CreatePDOMapping(bAllPDOsEnabled, SlaveParameter, out arPDOInputs, out arPDOOutputs);
            // Inputs are handled before outputs; for each direction the PDO configuration is saved
            // before its IO mapping is created.
            foreach (IoRangeParamHelper helper in new[] { new IoRangeParamHelper(false, arPDOInputs), new IoRangeParamHelper(true, arPDOOutputs) })
            {
                helper.SaveToConfig(con);
                helper.CreateIOMapping(con);
            }
            // Every SDO range gets its channels recreated, and leftover channels above its count
            // are removed.
            foreach (SDOParameter sdo in sdoRanges)
                CreateSdoMappingParameter(con, sdo);
        }

        /// <summary>
        /// Writes only when the parameter exists; no parameter is created.
        /// </summary>
        private static void SetValue(IConnector con, long lParameterId, string stValue)
        {
            IParameter param = con.HostParameterSet.GetParameter(lParameterId);
            if (param != null)
                param.Value = stValue;
        }

        /// <summary>
        /// Null-tolerant: a missing structure or member is skipped without error.
        /// </summary>
        private static void SetSubValue(IDataElement element, string stSubElement, string stValue)
        {
            if (element != null && element.SubElements.Contains(stSubElement))
                element.SubElements[stSubElement].Value = stValue;
        }

        /// <summary>
        /// Attaches stored channel descriptions to the PDO mapping targets and to the SDO
        /// sub-objects. It relies on SlaveParameter.OD already built by ReadConfig.
        /// </summary>
        public static void ReadVariableMapping(IConnector con, ref CANSlaveParameter SlaveParameter)
		{
            PDOInfo PDOs = new PDOInfo(SlaveParameter.OD);
			
			// Pass 0 walks the Rx PDO list and pass 1 the Tx list; both are handled the same way.
			for(int j=0; j<2; j++)
			{
				SortedList<uint, PDOObject> sortedPDOList;
				if(j==0)
				{
					sortedPDOList = PDOs.lRxPDOList;
				}
				else
				{
					sortedPDOList = PDOs.lTxPDOList;
				}
				
				foreach(KeyValuePair<uint, PDOObject> p in sortedPDOList)
				{
					foreach(PDOMappingEntry m in p.Value.lMappings)
					{
                        // Same ID layout as the SDO channels. For example, index 0x3000, subindex
                        // 2 gives 0x10000000 + 0x3000000 + 0x20 + 1 = 0x13000021.
                        long lvarindex = ((long)m.PDOMappingObj.Index << 12) + ((long)m.PDOMappingObj.SubIndex << 4) + 0x10000001L;
                        IIoChannelDescription mappedChannel = ParameterHelper.ReadChannelDescription(con.HostParameterSet.GetParameter(lvarindex) as IParameter8);
						
						if(mappedChannel!=null)
						{
							m.MappedObj.IoChannelDescription = mappedChannel;
						}
					}
				}
			}
			
			// Read ChannelDescriptions from SDO Objects
			
			foreach(SDOParameter sdoParam in SlaveParameter.SdoRangeMgr.SDORanges)
			{
                // uiIndex is not set in this method, so the lookup depends on what the object
                // dictionary creator assigned to each SDO range.
                IODObject OD = SlaveParameter.OD.GetObject(sdoParam.uiIndex);
				
				if(OD is IStructuredObject)
				{
					foreach(ISimpleObject so in (OD as IStructuredObject).SubObjectList)
					{
						// Subindex 0 is skipped; CreateSdoMappingParameter only creates channels
						// for subindices 1 to nCount.
						if(so.SubIndex != 0)
						{
                            long lvarindex = 0x10000000L + ((long)so.Index << 12) + ((long)so.SubIndex << 4) + 1; ;
                            IIoChannelDescription mappedChannel = ParameterHelper.ReadChannelDescription(con.HostParameterSet.GetParameter(lvarindex) as IParameter8);
							
							if(mappedChannel != null)
							{
								so.IoChannelDescription = mappedChannel;
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Walks the IO ranges in list order and gives each range the next object index. It appends
        /// one mapping per entry to the current PDO of that range's direction. A new PDO is opened
        /// when the entry would push it past 64 bits, when none is open yet, or when the range asks
        /// for it. Always returns true.
        /// </summary>
        public static bool CreatePDOMapping(bool bEnableAllPDOs, CANSlaveParameter SlaveParameter, out ArrayList arPDOInputs, out ArrayList arPDOOutputs)
		{
			arPDOInputs = new ArrayList();
			arPDOOutputs = new ArrayList();

			// Input ranges are numbered from 0x3800 and output ranges from 0x3000. For example,
			// with ranges Out, In, Out the indices are 0x3000, 0x3800, 0x3001.
			uint uiInputIndex = 0x3800;
			uint uiOutputIndex = 0x3000;
			
			// Output PDOs take object indices from 0x1400 upward and input PDOs from 0x1800
			// upward.
			uint uiTPDOIndex = 0x1400;
			uint uiRPDOIndex = 0x1800;
			
			uint uiRPDOCount = 0;
			uint uiTPDOCount = 0;

			PDOEntry curOutputPDO = null;
			PDOEntry curInputPDO = null;
			
			foreach(IoRanges.IoRange io in SlaveParameter.IoRangeMgr.IoRanges)
			{
				// Reloaded per range and cleared after the first new PDO, so a range's force flag
				// only affects its first entry.
				bool bforceNewPDO = io.bForceNewTelegram;
				
				if(io.IOType == IoRanges.IoRangeType.Input)
				{
					io.uiIndex = uiInputIndex++;
				}
				else
				{
                    io.uiIndex = uiOutputIndex++;
				}

				for(int i=0; i< io.nCount; i ++)
				{
					PDOMapping mapping = new PDOMapping();
					
					// Entries are numbered from 1. For a range named Ai at index 0x3800, the
					// second entry is named Ai_2, its IO mapping is $(DeviceName)_Ai_2 and its
					// description is 16#3800sub002.
					mapping.stName = io.stRangeName + "_" + (i+1);
					mapping.stIOMapping = "$(DeviceName)_" + mapping.stName;
					mapping.stDescription = "16#" + io.uiIndex.ToString("X") + "sub" + (i+1).ToString().PadLeft(3, '0');
					
					mapping.stDataType = io.stDatatype;
					mapping.uiIndex = io.uiIndex;
					mapping.usSubIndex = (ushort)(i+1);
                    // Length in bits. Eight 8-bit entries or four 16-bit entries fill one PDO.
                    mapping.uiLength = Safety.CompilerHelper.GetSizeOfDataType(io.stDatatype) * 8;
					
					uint uiMaxSize = 0;
					if(io.IOType == IoRanges.IoRangeType.Output && curOutputPDO!=null)
					{
						uiMaxSize = curOutputPDO.GetMappingSize;
					}
					if(io.IOType == IoRanges.IoRangeType.Input && curInputPDO != null)
					{
						uiMaxSize = curInputPDO.GetMappingSize;
					}
					
					// For example, three 16-bit entries give 48 bits, and a fourth makes 64, which
					// still fits. A fifth would make 80, so it starts a new PDO.
					if(uiMaxSize + mapping.uiLength > 64)
					{
						bforceNewPDO = true;
					}
					if(io.IOType == IoRanges.IoRangeType.Output && curOutputPDO == null)
					{
						bforceNewPDO = true;
					}
					if(io.IOType == IoRanges.IoRangeType.Input && curInputPDO == null)
					{
						bforceNewPDO = true;
					}
					
					if(bforceNewPDO == true)
					{
						// Only the open PDO of the same direction is closed here; the other
						// direction's PDO stays open across ranges.
						if(curOutputPDO != null &&io.IOType == IoRanges.IoRangeType.Output )
						{
							curOutputPDO.uiNumberOfPdoMapping = (uint)curOutputPDO.pdomapping.Count;
							arPDOOutputs.Add(curOutputPDO);
							curOutputPDO = null;
						}
						if(curInputPDO != null &&io.IOType == IoRanges.IoRangeType.Input)
						{
							curInputPDO.uiNumberOfPdoMapping = (uint)curInputPDO.pdomapping.Count;
							arPDOInputs.Add(curInputPDO);
							curInputPDO = null;
						}
						bforceNewPDO = false;
						
						uint uiCOBID = 0;
						string stGenericCOBID = string.Empty;
						
						PDOEntry pdo = new PDOEntry();
                        pdo.pdodata = new PDOData();
						
						if(io.IOType == IoRanges.IoRangeType.Output)
						{
							uiRPDOCount ++;
							
							// The first four output PDOs get node-relative COB-IDs; for node 5 the
							// first is 0x205 and the fourth 0x505.
							switch(uiRPDOCount)
							{
								case 1:
									uiCOBID = 0x200 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#200";
									break;
								case 2:
									uiCOBID = 0x300 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#300";
									break;
							
								case 3:
									uiCOBID = 0x400 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#400";
									break;
							
								case 4:
									uiCOBID = 0x500 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#500";
									break;
							
								// From the fifth PDO on, output and input PDOs share a block at
								// 0x680. When not all PDOs are enabled, bit 31 is also set, which
								// CANopen uses to mark a PDO as not valid.
								default:
								{
									if(bEnableAllPDOs == true)
									{
										uiCOBID = 0x680u;
									}
									else
									{
										uiCOBID = 0x80000680u;
									}
								
									// Both directions' excess counts are added. For example, the
									// fifth output PDO while inputs are still at four gives 0x680
									// + 1 = 0x681, and the fifth input PDO after that gives 0x680
									// + 1 + 1 = 0x682.
									if(uiRPDOCount > 4)
									{
										uiCOBID += (uiRPDOCount - 4);
									}
									if(uiTPDOCount > 4)
									{
										uiCOBID += (uiTPDOCount - 4);
									}
								
									stGenericCOBID = "16#" + uiCOBID.ToString("X");
								}
								break;
							}
							
							pdo.uiPDOIndex = uiTPDOIndex++;
						}
						else
						{
							// Inputs use the same scheme with bases 0x180, 0x280, 0x380 and 0x480,
							// then the shared 0x680 block.
							uiTPDOCount ++;
							
							switch(uiTPDOCount)
							{
								case 1:
									uiCOBID = 0x180 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#180";
									break;
                            
								case 2:
									uiCOBID = 0x280 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#280";
									break;
                           
								case 3:
									uiCOBID = 0x380 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#380";
									break;
                            
								case 4:
									uiCOBID = 0x480 + SlaveParameter.uiNodeID;
									stGenericCOBID = "$NODEID+16#480";
									break;
							
								default:
								{
									if(bEnableAllPDOs == true)
									{
										uiCOBID = 0x680u;
									}
									else
									{
										uiCOBID = 0x80000680u;
									}
								
									if(uiRPDOCount > 4)
									{
										uiCOBID += (uiRPDOCount - 4);
									}
									if(uiTPDOCount > 4)
									{
										uiCOBID += (uiTPDOCount - 4);
									}
								
									stGenericCOBID = "16#" + uiCOBID.ToString("X");
								}
								break;
							}
							
							pdo.uiPDOIndex = uiRPDOIndex++;
						}
						
						pdo.stDeviceName = SlaveParameter.stProductName;
						// Every generated PDO gets this fixed transmission type.
						pdo.pdodata.usTransmissionType = 0xFE;
						pdo.pdodata.uiCobID = uiCOBID;
						pdo.stGenericCobID = "'" + stGenericCOBID + "'";

						if(io.IOType == IoRanges.IoRangeType.Output)
						{
							curOutputPDO = pdo;			
						}
						else
						{
							curInputPDO = pdo;
						}
					}

					// By this point a PDO of the right direction is always open, because a missing
					// one forced a new PDO above.
					if(io.IOType == IoRanges.IoRangeType.Output)
					{
						if(curOutputPDO != null)
						{
							curOutputPDO.pdomapping.Add(mapping);
						}
					}
					else
					{
						if(curInputPDO!=null)
						{
							curInputPDO.pdomapping.Add(mapping);
						}
					}
				}
			}
			// Flushes the PDOs still open after the last range, so a partly filled PDO is not
			// lost.
			if(curOutputPDO != null)
			{
				curOutputPDO.uiNumberOfPdoMapping = (uint)curOutputPDO.pdomapping.Count;
				arPDOOutputs.Add(curOutputPDO);
			}
			if(curInputPDO != null)
			{
				curInputPDO.uiNumberOfPdoMapping = (uint)curInputPDO.pdomapping.Count;
				arPDOInputs.Add(curInputPDO);
			}
			return true;
		}
		
        /// <summary>
        /// Keeps one channel parameter per SDO subindex 1 to nCount under a section named after the
        /// access type and index. It rebuilds mismatching channels and deletes any left above the
        /// count.
        /// </summary>
        private static void CreateSdoMappingParameter(IConnector con, SDOParameter sdoParam)
        {
            if (con == null)
            {
                return;
            }
        
            IParameterSet2 pars = null;
            IStringTable st = null;
            // If the parameter set is not an IParameterSet2, pars is null and reading StringTable
            // throws. The catch then leaves st null, so no new channels are created.
            try
            {
                pars = con.HostParameterSet as IParameterSet2;
                st = pars.StringTable;
            }
            catch { }
        
            string stParentGroupName;
        
            // Gives section names such as "SDORead 16#2000" or "SDOWrite 16#2000".
            if (sdoParam.AccessType == SdoAccessType.Readable)
            {
                stParentGroupName = "SDORead ";
            }
            else
            {
                stParentGroupName = "SDOWrite ";
            }
        
            stParentGroupName += "16#" + sdoParam.uiIndex.ToString("X");
        
            IParameterSection secGroup = IoRangeParamHelper.GetOrCreateSection(pars, null, stParentGroupName);
        
            ChannelType type;
            if (sdoParam.AccessType == SdoAccessType.Readable)
            {
                type = ChannelType.IEC_RangeSDORead;
            }
            else
            {
                type = ChannelType.IEC_RangeSDOWrite;
            }
            
        
            string baseType = "std:" + sdoParam.stDatatype ;
        
            int i;
            for (i = 0; i < sdoParam.nCount; i++)
            {
                // Base ID of subindex i+1; the channel itself sits at id + 1, matching
                // ReadVariableMapping's layout.
                long id = 0x10000000u + sdoParam.uiIndex * 0x1000 + (i + 1) * 0x10;
        
                IParameter param = null;
                if (con.HostParameterSet.Contains(id + 1))
                {
                    param = (IParameter)con.HostParameterSet.GetParameter(id + 1);
                    string existingBaseType = string.Empty;

                    try
                    {
                        existingBaseType = ((IDataElement)param).BaseType;
                        existingBaseType = "std:" + existingBaseType;
                    }
                    catch { }
                    // An existing channel is dropped when its visible name differs from the range
                    // name or, if its base type could be read, when that type differs. An
                    // unreadable base type stays empty and skips the type check.
                    if (((IDataElement)param).VisibleName != sdoParam.stRangeName ||
                        (existingBaseType != string.Empty && existingBaseType != baseType))
                    {
                        con.HostParameterSet.RemoveParameter(id + 1);
                        param = null;
                    }
                }
                // Creates the channel only when none survived. Creation errors are swallowed,
                // leaving that subindex without a channel.
                if (param == null && st != null)
                {
                    try
                    {
                        string variableName = sdoParam.stRangeName + "_" +(i + 1).ToString() ;
                        string variableMapping = "$(DeviceName)_" + variableName;
                        string index = "16#" + sdoParam.uiIndex.ToString("X") + "sub" + (i + 1).ToString().PadLeft(3, '0');

                        IStringRef object_index = st.CreateStringRef("", "", index);
                        IStringRef mapping_text = st.CreateStringRef("", "", variableName);
                        // The channel is read-only for the host and read-write for the online
                        // side. It is placed in the section found or created above, with
                        // mapping_text and object_index shown as its name and description.
                        param = pars.AddParameter(id + 1, mapping_text, object_index, AccessRight.Read, AccessRight.ReadWrite, type, baseType, secGroup);
                        if (param != null)
                        {
                            param.IoMapping.VariableMappings.AddMapping(variableMapping, true);
                        }
                    }
                    catch { }
                }
            }
            // Removes channels above the current count. For nCount 3 the first loop covers
            // subindices 1 to 3, and this loop removes IDs for subindices 4 through 256.
            for (; i <= 0xFF; i++)
            {
                long id = 0x10000000u + sdoParam.uiIndex * 0x1000 + (i + 1) * 0x10 + 1;
                if (pars != null)
                {
                    if (pars.Contains(id))
                    {
                        pars.RemoveParameter(id);
                    }
                }
            }
        }
    }
}
#endregion
