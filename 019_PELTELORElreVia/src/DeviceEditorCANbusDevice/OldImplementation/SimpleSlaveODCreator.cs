/*
 * Builds the object dictionary for a simple CANopen slave and provides the size and count helpers
 * used alongside it. CreateObjectDictionary first adds the fixed communication objects owned by
 * the EDS, with their defaults and limits. It then gets transmit and receive PDO lists from
 * ConfigHelperSimpleSlave, and CreateMapping turns each list into communication and mapping
 * records plus the mapped I/O objects. Last, it adds one record per user SDO range. Both
 * CreateObjectDictionary and CreateMapping use GetDataType to turn a type name into a CANopen data
 * type. CreateMapping reuses any mapped object already in the dictionary, so the transmit and
 * receive passes build up the same records, and CreateObjectDictionary writes each SDO index back
 * into its SDOParameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation {
    /// <summary>
    /// Creator for configuration in for simple slaves
    /// </summary>
    public static class SimpleSlaveODCreator {
        /// <summary>
        /// Creates the od objects.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="SlaveParameter">The slave parameter.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability",
        "CA1502:AvoidExcessiveComplexity",
        Justification = "It is impossible to split this method.")]
        public static CANObjectDictionary CreateObjectDictionary(SlaveInfo info, CANSlaveParameter SlaveParameter) {
            // The new dictionary is filled in a fixed order: EDS communication objects, then PDO
            // objects, then SDO range records. Each sub-object is created through its parent's
            // SubObjectList and then configured through the returned reference.
            CANObjectDictionary liRet = new CANObjectDictionary();

            //1000 H Device Type
            liRet.AddSimpleObject(
                "Device Type",
                0x1000,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED32,
                AccessTypes.ACCESS_CONST,
                ObjectOwner.EDS
            ).DefaultValue = EDSHelper.ConvertStringAsHex(SlaveParameter.uiDeviceType, 4);

            //1001 H Error Register
            liRet.AddSimpleObject(
                "Error Register",
                0x1001,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED8,
                AccessTypes.ACCESS_RO,
                ObjectOwner.EDS
            ).DefaultValue = "0x0";

            //1003 H Predefined Error Field
            IStructuredObject structObj = liRet.AddStructuredObject(
                "Predefined Error Field",
                0x1003,
                ObjectTypes.ARRAY,
                ObjectOwner.EDS
            );
            ISimpleObject simpObj = structObj.SubObjectList.AddSubObject(
                0, "Number of Errors", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW
            );
            // The count may run from 0 to 3, matching the three Standard Error Field sub-objects
            // added below.
            simpObj.ObjectRange = new ObjectLimits("0", "3");
            simpObj.DefaultValue = "0";
            simpObj = structObj.SubObjectList.AddSubObject(
                1, String.Format("Standard Error Field {0}", String.Empty), ObjectTypes.VAR,
                DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "0";
            simpObj = structObj.SubObjectList.AddSubObject(
                2, String.Format("Standard Error Field {0}", "2"), ObjectTypes.VAR,
                DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "0";
            simpObj = structObj.SubObjectList.AddSubObject(
                3, String.Format("Standard Error Field {0}", "3"), ObjectTypes.VAR,
                DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "0";

            //1005 H Sync COB-ID
            liRet.AddSimpleObject(
                "Sync COB-ID",
                0x1005,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED32,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "0x80";

            //1006 H Communication Cycle Period
            liRet.AddSimpleObject(
                "Communication Cycle Period",
                0x1006,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED32,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "0x0";

            //1018 H Identity Object
            structObj = liRet.AddStructuredObject(
                "Identity Object",
                0x1018,
                ObjectTypes.RECORD,
                ObjectOwner.EDS
            );
            // The Identity record defaults to 3 entries (vendor, product, revision), and its
            // limits allow 1 to 3.
            simpObj = structObj.SubObjectList.AddSubObject(
                0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO
            );
            simpObj.ObjectRange = new ObjectLimits("1", "3");
            simpObj.DefaultValue = "3";
            simpObj = structObj.SubObjectList.AddSubObject(
                1, "Vendor Id", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            // Vendor, product and revision defaults are formatted by EDSHelper.ConvertStringAsHex
            // with the same width argument of 4 that the Device Type default uses.
            simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(info.uiVendorNumber, 4);
            simpObj = structObj.SubObjectList.AddSubObject(
                2, "Product Code", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(info.uiProductNumber, 4);
            simpObj = structObj.SubObjectList.AddSubObject(
                3, "Revision Number", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(info.uiRevisionNumber, 4);

            //100C H Guard Time
            liRet.AddSimpleObject(
                "Guard Time",
                0x100C,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED16,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "0x0";

            //100D H Life Time Factor
            liRet.AddSimpleObject(
                "Life Time Factor",
                0x100D,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED8,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "0";

            //1014 H COB-ID EMCY
            liRet.AddSimpleObject(
                "COB-ID EMCY",
                0x1014,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED32,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "$NODEID+0x80";

            //1016 H Consumer Heartbeat Time
            structObj = liRet.AddStructuredObject(
                "Consumer Heartbeat Time",
                0x1016,
                ObjectTypes.ARRAY,
                ObjectOwner.EDS
            );
            simpObj = structObj.SubObjectList.AddSubObject(
                0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO
            );
            // Min and max are both 1, so the Consumer Heartbeat array is fixed at one entry.
            simpObj.ObjectRange = new ObjectLimits("1", "1");
            simpObj.DefaultValue = "0x1";
            simpObj = structObj.SubObjectList.AddSubObject(
                1, "Consumer Heartbeat Time", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW
            );
            simpObj.DefaultValue = "0x0";

            //1017 H Producer Heartbeat Time
            liRet.AddSimpleObject(
                "Producer Heartbeat Time",
                0x1017,
                ObjectTypes.VAR,
                DataTypes.UNSIGNED16,
                AccessTypes.ACCESS_RW,
                ObjectOwner.EDS
            ).DefaultValue = "0x0";

            //1200 H ServerSdoParameter
            structObj = liRet.AddStructuredObject(
                "ServerSdoParameter",
                0x1200,
                ObjectTypes.RECORD,
                ObjectOwner.EDS
            );
            // The server SDO record is fixed at exactly two entries, the two COB-IDs. Their
            // defaults are expressions in the node ID rather than fixed numbers.
            simpObj = structObj.SubObjectList.AddSubObject(
                0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "0x2";
            simpObj.ObjectRange = new ObjectLimits("2", "2");
            simpObj = structObj.SubObjectList.AddSubObject(
                1, "COB-ID Client->Server", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "$NodeId+0x600";
            simpObj = structObj.SubObjectList.AddSubObject(
                2, "COB-ID Server->Client", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO
            );
            simpObj.DefaultValue = "$NodeId+0x580";

            //PDO Objects
            ArrayList arTxPDO;
            ArrayList arRxPDO;
            // The two PDO lists are filled through out parameters; info.bAllPDOsEnabled is passed
            // through to decide what goes into them.
            ConfigHelperSimpleSlave.CreatePDOMapping(
                info.bAllPDOsEnabled, SlaveParameter, out arTxPDO, out arRxPDO);
            // Transmit PDOs are processed before receive PDOs. Both calls write to the same
            // dictionary, so a mapped object created by the first call is found and extended by
            // the second.
            CreateMapping(liRet, arTxPDO);
            CreateMapping(liRet, arRxPDO);

            //Add user SDO objects
            uint uiSdoTxCounter = 0x5000;
            uint uiSdoRxCounter = 0x5800;

            foreach(SDOParameter sdo in SlaveParameter.SdoRangeMgr.SDORanges) {
                // The index is stored back into the SDOParameter itself, so the input ranges
                // change. For example, ranges Readable, Writeable, Readable get 0x5800, 0x5000 and
                // 0x5801.
                sdo.uiIndex = sdo.AccessType == SdoAccessType.Readable ? uiSdoRxCounter++ : uiSdoTxCounter++;
                structObj = liRet.AddStructuredObject(
                    sdo.stRangeName,
                    sdo.uiIndex,
                    ObjectTypes.RECORD,
                    ObjectOwner.SDORange
                );

                // Sub-index 0 holds the element count as a hex default, and its limits pin it to
                // that count. For example, nCount 4 gives min "4" and max "4".
                simpObj = structObj.SubObjectList.AddSubObject(
                    0, "Number of Entries", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO
                );
                simpObj.DefaultValue = EDSHelper.ConvertStringAsHex((uint)sdo.nCount, 2);
                simpObj.ObjectRange = new ObjectLimits(sdo.nCount.ToString(), sdo.nCount.ToString());

                DataTypes typeClass;
                ulong ulMin;
                ulong ulMax;
                // Only the data type is used here; every element of the range shares it.
                GetDataType(sdo.stDatatype, out typeClass, out ulMin, out ulMax);

                // Elements take sub-indices 1 to nCount and are named after the range with a
                // 1-based suffix, such as Name_1 and Name_2. If nCount is zero or less, the record
                // keeps only sub-index 0.
                for(int index = 0; index < sdo.nCount; index++) {
                    simpObj = structObj.SubObjectList.AddSubObject(
                        (uint)index + 1,
                        sdo.stRangeName + "_" + (index + 1).ToString(),
                        ObjectTypes.VAR,
                        typeClass,
                        (sdo.AccessType == SdoAccessType.Readable) ?
                            AccessTypes.ACCESS_CONST :
                            AccessTypes.ACCESS_WO
                    );
                    // A readable SDO element is const in the dictionary and becomes an Output
                    // channel. Any other element is write-only and becomes an Input channel, the
                    // reverse of the PDO rule in CreateMapping.
                    simpObj.IoChannelDescription.IOChannelType = sdo.AccessType == SdoAccessType.Readable ?
                        PELTELOR.ElreVia.DeviceObject.ChannelType.Output : PELTELOR.ElreVia.DeviceObject.ChannelType.Input;
                    simpObj.IoChannelDescription.stName = simpObj.ParameterName;
                    // The description pairs the hex index with a zero-padded decimal sub-index.
                    // For example, index 0x5800, sub-index 2 gives "16#5800sub002".
                    simpObj.IoChannelDescription.stDescription = "16#" + simpObj.Index.ToString("X") + "sub" +
                        simpObj.SubIndex.ToString().PadLeft(3, '0');
                    simpObj.IoChannelDescription.stDataType = "std:" + sdo.stDatatype;
                    IoChannelSection sect = new IoChannelSection();
                    if(sdo.AccessType == SdoAccessType.Readable) {
                        sect.Name = "SDORead 16#";
                    } else {
                        sect.Name = "SDOWrite 16#";
                    }
                    // A new section is made for each element, but all elements of a range share
                    // the same name, such as "SDORead 16#5800" or "SDOWrite 16#5000".
                    sect.Name = string.Format("{0}{1:X}", sect.Name, sdo.uiIndex);
                    simpObj.IoChannelDescription.Section = sect;
                }
            }

            return liRet;
        }

        /// <summary>
        /// Creates the mapping.
        /// </summary>
        /// <param name="OD">The od.</param>
        /// <param name="arPdo">The ar pdo.</param>
        internal static void CreateMapping(CANObjectDictionary OD, ArrayList arPdo) {
            // Each list item is cast to PDOEntry, so the lists must hold only PDOEntry objects.
            // For each entry it adds a communication record at the entry's index, a mapping record
            // 0x200 above it, and the mapped objects.
            for(int i = 0; i < arPdo.Count; i++) {
                bool bReceivePDO = false;
                PDOEntry pdo = (PDOEntry)arPdo[i];
                IStructuredObject structObj;
                ISimpleObject simpObj;

                // The suffix in the record names comes from the item's position in this list, so
                // numbering starts at 1 again for each call.
                string stInc = (i + 1).ToString();

                // Only indices from 0x1400 up to but not including 0x1600 are treated as receive
                // PDOs. Every other index is handled as a transmit PDO.
                if(pdo.uiPDOIndex >= 0x1400 && pdo.uiPDOIndex < 0x1600) {
                    bReceivePDO = true;
                }

                structObj = bReceivePDO ?
                    OD.AddStructuredObject(String.Format("Receive PDO Communication Parameter {0}", stInc),
                        pdo.uiPDOIndex, ObjectTypes.RECORD, ObjectOwner.IORange) :
                    OD.AddStructuredObject(String.Format("Transmit PDO Communication Parameter {0}", stInc),
                        pdo.uiPDOIndex, ObjectTypes.RECORD, ObjectOwner.IORange);
                simpObj = structObj.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR,
                    DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO);
                // A receive record has 2 entries (COB-ID, transmission type) and a transmit record
                // has 5. The lower limit is 2 in both cases.
                simpObj.DefaultValue = bReceivePDO ? "0x2" : "0x5";
                simpObj.ObjectRange = new ObjectLimits("2", bReceivePDO ? "2" : "5");
                // The COB-ID text loses any apostrophes, and its 16# prefix becomes 0x. For
                // example, "16#180" becomes "0x180".
                string stCobID = pdo.stGenericCobID.Replace("'", "").Replace("16#", "0x");
                simpObj = structObj.SubObjectList.AddSubObject(1, "COB-ID", ObjectTypes.VAR,
                    DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW);
                simpObj.DefaultValue = stCobID;
                simpObj.ObjectRange = new ObjectLimits("0x1", "0xffffffff");
                simpObj = structObj.SubObjectList.AddSubObject(2, "Transmission Type", ObjectTypes.VAR,
                    DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW);
                // The transmission type default is written as 2-digit hex, with limits covering
                // the whole UNSIGNED8 range.
                simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(pdo.pdodata.usTransmissionType, 2);
                simpObj.ObjectRange = new ObjectLimits("0x0", "0xff");
                if(!bReceivePDO) {
                    simpObj = structObj.SubObjectList.AddSubObject(3, "Inhibit Time", ObjectTypes.VAR,
                        DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW);
                    simpObj.DefaultValue = "0x0";
                    // Sub-index 4 is added only to keep the sub-index sequence through 5; it gets
                    // no default value.
                    structObj.SubObjectList.AddSubObject(4, "Reserved", ObjectTypes.VAR,
                        DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW);
                    simpObj = structObj.SubObjectList.AddSubObject(5, "Event Timer", ObjectTypes.VAR,
                        DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW);
                    simpObj.DefaultValue = "0x0";
                }

                //Receive PDO Mappings
                if(bReceivePDO) {
                    // The mapping record is at the communication index plus 0x200. For example,
                    // 0x1400 gives 0x1600 and 0x1800 gives 0x1A00.
                    structObj = OD.AddStructuredObject(String.Format("Receive PDO Mapping Parameter {0}", stInc),
                        pdo.uiPDOIndex + 0x200, ObjectTypes.RECORD, ObjectOwner.IORange);
                } else {
                    structObj = OD.AddStructuredObject(String.Format("Transmit PDO Mapping Parameter {0}", stInc),
                        pdo.uiPDOIndex + 0x200, ObjectTypes.RECORD, ObjectOwner.IORange);
                }
                simpObj = structObj.SubObjectList.AddSubObject(0, "Number of Entries", ObjectTypes.VAR,
                    DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                // The count default comes from uiNumberOfPdoMapping, and the limits allow 0 to
                // 0x40 (64) mapping entries.
                simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(pdo.uiNumberOfPdoMapping, 2);
                simpObj.ObjectRange = new ObjectLimits("0x0", "0x40");

                // The loop reads the first uiNumberOfPdoMapping items of pdo.pdomapping and casts
                // each one to PDOMapping, so that list must hold at least that many such items.
                for(int j = 0; j < pdo.uiNumberOfPdoMapping; j++) {
                    PDOMapping map = (PDOMapping)pdo.pdomapping[j];
                    // The entry packs index, sub-index and bit length into one 32-bit value. For
                    // example, index 0x6000, sub-index 1 and length 8 give 0x60000108.
                    uint uiMappingEntry = (map.uiIndex << 16) | ((uint)map.usSubIndex << 8) | map.uiLength;
                    simpObj = structObj.SubObjectList.AddSubObject((uint)(j + 1), "Mapping Entry",
                        ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_CONST);
                    simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(uiMappingEntry, 8);
                    simpObj.ObjectRange = new ObjectLimits("0x0", "0xffffffff");
                    // The mapped object is looked up first, so several PDO mappings to the same
                    // index add sub-objects to one shared record instead of creating a new one
                    // each time.
                    IStructuredObject mappingObj = OD.GetObject(map.uiIndex) as IStructuredObject;
                    if(mappingObj == null) {
                        mappingObj = OD.AddStructuredObject(map.stName, map.uiIndex, ObjectTypes.RECORD,
                            ObjectOwner.IORange);
                        // A newly created mapped record and its count sub-object are flagged to
                        // refuse both reads and writes, and the count starts at 0.
                        mappingObj.ObjFlags = ObjectAccessTypes.REFUSE_WRITE |
                            ObjectAccessTypes.REFUSE_READ;
                        simpObj = mappingObj.SubObjectList.AddSubObject(0, "Number of Entries",
                            ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST);
                        simpObj.DefaultValue = EDSHelper.ConvertStringAsHex(0, 2);
                        simpObj.ObjFlags = ObjectAccessTypes.REFUSE_WRITE |
                            ObjectAccessTypes.REFUSE_READ;
                    }

                    DataTypes dt;
                    ulong ulMin;
                    ulong ulMax;
                    GetDataType(map.stDataType, out dt, out ulMin, out ulMax);

                    // The mapped object is added at the sub-index given by the mapping. A receive
                    // PDO gives a read-write Input channel, and a transmit PDO gives a const
                    // Output channel.
                    simpObj = mappingObj.SubObjectList.AddSubObject((uint)map.usSubIndex, map.stName, ObjectTypes.VAR,
                        dt, bReceivePDO ? AccessTypes.ACCESS_RW : AccessTypes.ACCESS_CONST);
                    simpObj.IoChannelDescription.IOChannelType = bReceivePDO ? 
                        PELTELOR.ElreVia.DeviceObject.ChannelType.Input : PELTELOR.ElreVia.DeviceObject.ChannelType.Output;
                    simpObj.IoChannelDescription.stDataType = "std:" + map.stDataType;
                    simpObj.IoChannelDescription.stDescription = map.stDescription;
                    simpObj.IoChannelDescription.stName = map.stName;
                    IoChannelSection sect = new IoChannelSection();
                    if(bReceivePDO) {
                        sect.Name = "RxPDO 16#";
                    } else {
                        sect.Name = "TxPDO 16#";
                    }
                    // The section is named after the PDO's communication index, such as "RxPDO
                    // 16#1400" or "TxPDO 16#1800".
                    sect.Name = string.Format("{0}{1:X}", sect.Name, pdo.uiPDOIndex);
                    simpObj.IoChannelDescription.Section = sect;
                    // Each mapped sub-object is flagged to refuse reads and writes and marked as
                    // PDO-mapped.
                    simpObj.ObjFlags = ObjectAccessTypes.REFUSE_WRITE | ObjectAccessTypes.REFUSE_READ;
                    simpObj.PDOMapping = true;

                    //increment number of mapped objects
                    simpObj = mappingObj.SubObjectList.GetSubObject(0);
                    // If parsing fails, TryParse leaves n2 at 0, so the count becomes 1. The new
                    // count is stored as decimal text, so later passes on the same record use the
                    // decimal branch: a record mapped three times ends at "3".
                    UInt32 n2;
                    if(simpObj.DefaultValue.StartsWith("0x",
                        System.StringComparison.InvariantCultureIgnoreCase)) {
                        UInt32.TryParse(simpObj.DefaultValue,
                            System.Globalization.NumberStyles.AllowHexSpecifier, null, out n2);
                    } else {
                        UInt32.TryParse(simpObj.DefaultValue, out n2);
                    }
                    simpObj.DefaultValue = (++n2).ToString();
                }
            }
        }

        internal static void GetDataType(string stDatatype, out DataTypes typeClass, out ulong ulMinimum,
            out ulong ulMaximum) {
            // If the type class matches no case, the result stays INTEGER16 with both limits at 0.
            typeClass = DataTypes.INTEGER16;
            // The type name is first sorted into a TypeClass by CompilerHelper, and the switch
            // maps each class to a CANopen data type with limits.
            TypeClass tc = CompilerHelper.GetClassDataType(stDatatype);
            ulMaximum = 0;
            ulMinimum = 0;
            Int64 iMin;
            switch(tc) {
                case TypeClass.Int:
                    typeClass = DataTypes.INTEGER16;
                    // For signed types the minimum is stored as an unsigned bit pattern.
                    // Int16.MinValue masked with 0xffff gives 0x8000 (32768), and the maximum is
                    // 65535 / 2 = 32767.
                    ulMinimum = (ulong)(iMin = (Int16.MinValue & 0xffff));
                    ulMaximum = UInt16.MaxValue / 2;
                    break;
                case TypeClass.UInt:
                    typeClass = DataTypes.UNSIGNED16;
                    ulMinimum = 0;
                    ulMaximum = UInt16.MaxValue;
                    break;
                case TypeClass.SInt:
                    typeClass = DataTypes.INTEGER8;
                    // SByte.MinValue masked with 0xff gives 0x80 (128), and the maximum is 255 / 2
                    // = 127.
                    ulMinimum = (ulong)(iMin = (SByte.MinValue & 0xff));
                    ulMaximum = Byte.MaxValue / 2;
                    break;
                case TypeClass.USInt:
                    typeClass = DataTypes.UNSIGNED8;
                    ulMinimum = 0;
                    ulMaximum = Byte.MaxValue;
                    break;
                case TypeClass.DInt:
                    typeClass = DataTypes.INTEGER32;
                    // No mask is applied here, so Int32.MinValue is sign-extended when cast to
                    // ulong. The maximum is 4294967295 / 2 = 2147483647.
                    ulMinimum = (ulong)(iMin = Int32.MinValue);
                    ulMaximum = UInt32.MaxValue / 2;
                    break;
                case TypeClass.UDInt:
                    typeClass = DataTypes.UNSIGNED32;
                    ulMinimum = 0;
                    ulMaximum = UInt32.MaxValue;
                    break;
                case TypeClass.LInt:
                    typeClass = DataTypes.INTEGER64;
                    ulMinimum = (ulong)(iMin = Int64.MinValue);
                    ulMaximum = UInt64.MaxValue / 2;
                    break;
                case TypeClass.ULInt:
                    typeClass = DataTypes.UNSIGNED64;
                    ulMinimum = 0;
                    ulMaximum = UInt64.MaxValue;
                    break;
                case TypeClass.Real:
                    typeClass = DataTypes.REAL32;
                    // REAL32 uses the same limits as INTEGER32, and REAL64 below uses the same
                    // limits as INTEGER64.
                    ulMinimum = (ulong)(iMin = Int32.MinValue);
                    ulMaximum = UInt32.MaxValue / 2;
                    break;
                case TypeClass.LReal:
                    typeClass = DataTypes.REAL64;
                    ulMinimum = (ulong)(iMin = Int64.MinValue);
                    ulMaximum = UInt64.MaxValue / 2;
                    break;
            }
        }

        /// <summary>
        /// Gets the number bytes tx pdos.
        /// </summary>
        /// <param name="liIoRange">The li io range.</param>
        /// <returns></returns>
        public static UInt32 GetNumberBytesTxPdos(List<IoRangeBase> liIoRange) {
            // Transmit PDOs carry the Input ranges, and receive PDOs below carry the Output
            // ranges. Both use the same packing in CalcNumberBytesPdos.
            return CalcNumberBytesPdos(liIoRange, PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Input);
        }

        /// <summary>
        /// Gets the number bytes rx pdos.
        /// </summary>
        /// <param name="liIoRange">The li io range.</param>
        /// <returns></returns>
        public static UInt32 GetNumberBytesRxPdos(List<IoRangeBase> liIoRange) {
            return CalcNumberBytesPdos(liIoRange, PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Output);
        }

        /// <summary>
        /// Calcs the number bytes pdos.
        /// </summary>
        /// <param name="liIoRange">The li io range.</param>
        /// <param name="eType">Type of the e.</param>
        /// <returns></returns>
        private static UInt32 CalcNumberBytesPdos(List<IoRangeBase> liIoRange, IoRangeType eType) {
            // The count is in bytes, as GetSizeOfDataType gives them; a PDO carries 8 of them.
            UInt32 uiByteCount = 0;

            // Ranges of the other I/O type are skipped, and the total keeps building across all
            // matching ranges in list order.
            foreach(IoRangeBase range in liIoRange) {
                if(range.IOType == eType) {
                    // Bytes already used in the current PDO.
                    UInt32 uiBytesInPdo = uiByteCount % 8;
                    //is it necessary to start at new byte?
                    if(range.bForceNewTelegram && uiBytesInPdo != 0) {
                        // Rounds up to the next PDO boundary, e.g. 13 becomes 16.
                        uiByteCount = ((uiByteCount + 7) / 8) * 8;
                        uiBytesInPdo = 0;
                    }

                    // The element size comes from CompilerHelper.GetSizeOfDataType, and every
                    // element of a range uses it.
                    UInt32 uiSizeOfType = CompilerHelper.GetSizeOfDataType(range.stDatatype);
                    for(int i = 0; i < range.nCount; i++) {
                        //will there be more bytes used?
                        if(uiBytesInPdo + uiSizeOfType > 8) {
                            uiByteCount = ((uiByteCount + 7) / 8) * 8;
                        }

                        uiByteCount += uiSizeOfType;
                    }
                }
            }

            // For an empty list, or one with no matching ranges, the result is 0.
            return uiByteCount;
        }

        /// <summary>
        /// Calculates the number of SDOs
        /// </summary>
        /// <param name="liSDORange">The Sdo ranges</param>
        /// <returns></returns>
        public static UInt32 GetNumberSDOInput(List<SDOParameter> liSDORange) {
            // Only ranges whose AccessType equals Readable are counted. This matches the 0x5800
            // counter used in CreateObjectDictionary.
            UInt32 number = 0;

            foreach(SDOParameter sdo in liSDORange) {
                if(sdo.AccessType == SdoAccessType.Readable) {
                    ++number;
                }
            }

            return number;
        }

        /// <summary>
        /// Calculates the number of SDOs
        /// </summary>
        /// <param name="liSDORange">The Sdo ranges</param>
        /// <returns></returns>
        public static UInt32 GetNumberSDOOutput(List<SDOParameter> liSDORange) {
            // Only Writeable ranges are counted, so a range counted here is never counted by
            // GetNumberSDOInput.
            UInt32 number = 0;

            foreach(SDOParameter sdo in liSDORange) {
                if(sdo.AccessType == SdoAccessType.Writeable) {
                    ++number;
                }
            }

            return number;
        }
    }
}
