/*
 * Keeps the list of SDO parameter ranges of a CAN slave. It loads them from the connector's host
 * parameters and writes them back both into the slave's object dictionary and into the connector.
 * Readable ranges sit in a block of consecutive parameter ids starting at
 * CAN_DEVICE_READPARAMRANGESTARTID, and writeable ones in a block starting at
 * CAN_DEVICE_WRITEPARAMRANGESTARTID. ReadConfig rebuilds SDORanges from both blocks. SaveConfig
 * first regenerates the dictionary objects owned by SDO ranges and then rewrites both blocks.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.SdoRanges
{
    public partial class SdoRangeHelper
    {
        /// <summary>
        /// Gives SaveToOD access to the slave's object dictionary.
        /// </summary>
        private readonly CANSlaveParameter _slaveParams;

        public SdoRangeHelper(CANSlaveParameter slaveParams)
        {
            _slaveParams = slaveParams;
            SDORanges = new List<SDOParameter>();
        }

	/// <summary>
	/// True when any range uses uiIndex as its dictionary index. A null SDORanges yields false.
	/// </summary>
	public bool CheckObjectExisting(UInt32 uiIndex)
	{
            return SDORanges?.Exists(item => item.uiIndex == uiIndex) ?? false;
	}

        public List<SDOParameter> SDORanges { get; set; }

        public void ReadConfig(IConnector con)
        {
            // The list is rebuilt from scratch, so ranges removed from the connector do not
            // survive a reload.
            SDORanges.Clear();

            // Parameter für SDO Read- und Write-Ranges einlesen:
            for (uint i = 0; i < 2; i ++)
            {
                bool bReadRange;
                long start, max;

                // Pass 0 reads the readable block and pass 1 the writeable block. The access type
                // of each range comes only from the block it was found in.
                if (i == 0)
                {
                    start = CANConstants.CAN_DEVICE_READPARAMRANGESTARTID;
                    bReadRange = true;
                }
                else
                {
                    start = CANConstants.CAN_DEVICE_WRITEPARAMRANGESTARTID;
                    bReadRange = false;
                }
                max = 32768;

                // Each block may hold up to 32768 ids, but reading stops at the first missing id.
                // For example, with start and start+1 present and start+2 absent, only two ranges
                // are loaded and any after the gap are ignored.
                for (long p = start; p < start + max; p++)
                {
                    object value;
                    TypeClass cls;
                    
                    // Lese SDO Range Parameterbehälter
		    IParameter frp = con.HostParameterSet.GetParameter(p);
                    if (frp == null)
                    {
                        break;
                    }

                    // A sub-element that is missing leaves an empty name or data type, and Count
                    // and ODIndex keep whatever defaults SDOParameter sets.
                    string rangeName = string.Empty;
                    string dataType = string.Empty;

                    // Lese den Namen des Ranges
                    if (frp.SubElements.Contains("RangeName"))
                    {
                        rangeName = CANSlaveParameter.conFromIEC.GetSingleByteString(frp.SubElements["RangeName"].Value);
                    }
                    // Lese den Datentyp des Ranges
                    if (frp.SubElements.Contains("DataType"))
                    {
                        dataType = CANSlaveParameter.conFromIEC.GetSingleByteString(frp.SubElements["DataType"].Value);
                    }

                    // Erzeuge einen SDO Range
                    SDOParameter tpar = new SDOParameter(rangeName, dataType);

                    if (frp.SubElements.Contains("Count"))
                    {
                        CANSlaveParameter.conFromIEC.GetInteger(frp.SubElements["Count"].Value, out value, out cls);
                        tpar.nCount = Convert.ToInt32(value);
                    }

                    if (frp.SubElements.Contains("ODIndex"))
                    {
                        CANSlaveParameter.conFromIEC.GetInteger(frp.SubElements["ODIndex"].Value, out value, out cls);
                        tpar.uiIndex = Convert.ToUInt32(value);
                    }

                    if (bReadRange)
                    {
                        tpar.AccessType = SdoAccessType.Readable;
                    }
                    else
                    {
                        tpar.AccessType = SdoAccessType.Writeable;
                    }

                    SDORanges.Add(tpar);
                }
            }
        }
        
        /// <summary>
        /// Writes the ranges into the connector as ReadConfig reads them back: the readable ones from
        /// CAN_DEVICE_READPARAMRANGESTARTID and the writeable ones from CAN_DEVICE_WRITEPARAMRANGESTARTID on; the
        /// parameters left behind the last range of a block are removed.
        /// </summary>
        private void SaveToConnector(IConnector conToModify)
        {
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);
            // Readable ranges are written first, then writeable ones, each into its own block with
            // consecutive ids.
            foreach (SdoAccessType access in new[] { SdoAccessType.Readable, SdoAccessType.Writeable })
            {
                long lId = access == SdoAccessType.Readable ? CANConstants.CAN_DEVICE_READPARAMRANGESTARTID : CANConstants.CAN_DEVICE_WRITEPARAMRANGESTARTID;
                foreach (SDOParameter range in SDORanges.FindAll(r => r.AccessType == access))
                {
                    // The post-increment places the first range at the block's start id and moves
                    // lId on to the next free slot.
                    IoRanges.IoRangeHelper.WriteRange(conToModify, lId++, "localTypes:Struct_ParameterRange", new Dictionary<string, string>
                    {
                        { "RangeName", conv.GetSingleByteString(range.stRangeName ?? string.Empty) },
                        { "DataType", conv.GetSingleByteString(range.stDatatype ?? string.Empty) },
                        { "Count", range.nCount.ToString() },
                        { "ODIndex", range.uiIndex.ToString() }
                    });
                }
                // Removes the trailing parameters left over from a longer earlier list. For
                // example, three stored readable ranges cut down to one removes start+1 and
                // start+2, and stops at the first id that is not present.
                while (conToModify.HostParameterSet.Contains(lId))
                    conToModify.HostParameterSet.RemoveParameter(lId++);
            }
        }

        public void SaveConfig(IConnector conToModify)
        {
            // The dictionary is updated before the connector is rewritten.
            SaveToOD();
            SaveToConnector(conToModify);
        }

        /// <summary>
        /// Rebuilds every SDO-range object at index 0x2000 or above from SDORanges. SDO-range
        /// objects below 0x2000 and objects with other owners are left untouched.
        /// </summary>
        private void SaveToOD()
        {
            CANObjectDictionary od = _slaveParams.OD;
            List<IODObject> sdoRangesToDelete = new List<IODObject>();

            // Alle SDOObjekte in eine Liste schreiben
            foreach (IODObject obj in od)
            {
                if (obj.Owner == ObjectOwner.SDORange && obj.Index >= 0x2000)
                {
                    sdoRangesToDelete.Add(obj);
                }
            }

            // SDOs löschen
            foreach (IODObject objod in sdoRangesToDelete)
            {
                od.RemoveObject(objod.Index);
            }

            // SDOs neu erzeugen
            foreach (SDOParameter par in SDORanges)
            {
                DataTypes dt;
                AccessTypes access;
                ulong low, high;

                IStructuredObject structObj = od.AddStructuredObject(par.stRangeName, par.uiIndex, ObjectTypes.ARRAY, ObjectOwner.SDORange);
                // Sub-index 0 is a constant UNSIGNED8 holding the entry count, and the entries
                // follow from sub-index 1.
                ISimpleObject simpleObj = structObj.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                simpleObj.DefaultValue = EDSHelper.ConvertStringAsHex((UInt32)par.nCount, 2);
                // dt is used for every entry; the low and high bounds are not used here.
                ConfigHelper.GetDataType(par.stDatatype, out dt, out low, out high);

                IoChannelSection sec = new IoChannelSection();
                if (par.AccessType == SdoAccessType.Readable)
                {
                    sec.Name = "RO ";
                }
                else
                {
                    sec.Name = "R/W ";
                }
                // For example, a readable range at 0x2100 named Temp gets the section name "RO
                // SDORange 16#2100: Temp" and the description "16#2100".
                sec.Name = String.Format("{0}SDORange 16#{1:X}: {2}", sec.Name, par.uiIndex, par.stRangeName);
                sec.Description = "16#" + par.uiIndex.ToString("X");

                if (par.AccessType == SdoAccessType.Readable)
                {
                    access = AccessTypes.ACCESS_RO;
                }
                else
                {
                    access = AccessTypes.ACCESS_RW;
                }

                // Entry i + 1 is named after the range, as in Temp_1 to Temp_nCount; a count of 0
                // or less creates no entries.
                for (int i = 0; i < par.nCount; i++)
                {
                    simpleObj = structObj.SubObjectList.AddSubObject((uint)i + 1, par.stRangeName + "_" + (i + 1).ToString(), ObjectTypes.VAR, dt, access);
                    simpleObj.PDOMapping = false;

                    
                    // Readable ranges become Output channels and writeable ranges become Input
                    // channels.
                    if (par.AccessType == SdoAccessType.Readable)
                    {
                        simpleObj.IoChannelDescription.IOChannelType = ChannelType.Output;
                    }
                    else
                    {
                        simpleObj.IoChannelDescription.IOChannelType = ChannelType.Input;
                    }
                    // The data type gets the "std:" prefix, so an empty stDatatype yields just
                    // "std:".
                    simpleObj.IoChannelDescription.stDataType = "std:" + par.stDatatype;
                    simpleObj.IoChannelDescription.Section = sec;
                    // For example, the tenth entry (i = 9) of range 0x2100 is described as
                    // "16#2100:16#A".
                    simpleObj.IoChannelDescription.stDescription = "16#" + par.uiIndex.ToString("X") + ":16#" + (i + 1).ToString("X");
                    simpleObj.IoChannelDescription.stName = simpleObj.ParameterName;
                }
            }
        }
    }
}
