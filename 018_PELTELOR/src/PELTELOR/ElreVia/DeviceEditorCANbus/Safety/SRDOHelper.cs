/*
 * Static helpers that gather SRDOs and turn them into configuration. SRDOs are read from a
 * device's connector for comm indexes 0x1301 to 0x1340, or from an object dictionary. They are
 * collected per safety sub-device of a master, indexed by COB-ID or comm index, and counted.
 * GetSRDOConfigSDOs converts one SRDO into an ordered list of SDO writes: first disable it, then
 * write its parameters and its mapping, then enable it again. The other helpers copy EDS values,
 * recompute CRCs, check safety data types, and write the SRDO count parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ObjectSet;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObjectExtension;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public static class SRDOHelper
    {
        /// <summary>
        /// Pairs SRDOs by comm object index; a configured SRDO with no EDS entry at the same index
        /// keeps its values unchanged.
        /// </summary>
        public static void ApplyEDSSettings(SortedList<uint, SRDO> ConfigSRDOs, SortedList<uint, SRDO> EDSSRDOs)
        {
            foreach (SRDO configSRDO in ConfigSRDOs.Values)
            {
                SRDO edsSRDO;
                if (EDSSRDOs.TryGetValue(configSRDO.CommObjectIndex, out edsSRDO))
                {
                    configSRDO.CloneEDSValues(edsSRDO);
                }
            }
        }

        /// <summary>
        /// Parses the type name with the language model. For integer types it returns the
        /// SAFE-prefixed name, e.g. "INT" becomes "SAFEINT" and "SafeInt" is kept. REAL maps to
        /// SAFEDWORD and LREAL to SAFELWORD. Every other type, and text that does not parse,
        /// returns false with an empty output.
        /// </summary>
        public static bool CheckSafetyDataType(string stUnsafeType, out string stSafeType)
        {
            bool result = false;
            stSafeType = String.Empty;

            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stUnsafeType, false, false, false, false);
            var type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
            if (type != null)
            {
                if (type.IsInteger)
                {
                    // The prefix test ignores case, so a name that already has the prefix is not
                    // prefixed a second time.
                    if (stUnsafeType.StartsWith("SAFE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        stSafeType = stUnsafeType;
                    }
                    else
                    {
                        stSafeType = "SAFE" + stUnsafeType;
                    }
                    result = true;
                }
                else if (type.Class == TypeClass.Real)
                {
                    stSafeType = "SAFEDWORD";
                    result = true;
                }
                else if (type.Class == TypeClass.LReal)
                {
                    stSafeType = "SAFELWORD";
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Indexes every SRDO under both of its COB-IDs. A key whose list holds more than one entry
        /// means that several SRDO channels use that COB-ID. An SRDO whose two COB-IDs are equal
        /// appears twice in the same list.
        /// </summary>
        public static SortedList<uint, List<SRDO>> GetAllSRDOCobIDs(SortedList<Guid, List<SRDO>> lSRDOs)
        {
            SortedList<uint, List<SRDO>> lCobIdSRDOs = new SortedList<uint, List<SRDO>>();
            List<SRDO> lCobIds;
            foreach (List<SRDO> lSRDO in lSRDOs.Values)
            {
                foreach (SRDO srdo in lSRDO)
                {
                    // The same lCobIds variable is reused for both lookups; each TryGetValue
                    // overwrites it before it is used.
                    if (!lCobIdSRDOs.TryGetValue(srdo.COBID1, out lCobIds))
                    {
                        lCobIds = new List<SRDO>();
                        lCobIdSRDOs[srdo.COBID1] = lCobIds;
                    }
                    lCobIds.Add(srdo);
                    if (!lCobIdSRDOs.TryGetValue(srdo.COBID2, out lCobIds))
                    {
                        lCobIds = new List<SRDO>();
                        lCobIdSRDOs[srdo.COBID2] = lCobIds;
                    }
                    lCobIds.Add(srdo);
                }
            }
            return lCobIdSRDOs;
        }

        /// <summary>
        /// Returns one SRDO list per safety remote device below the master, keyed by that device's
        /// object GUID; a null master gives an empty list.
        /// </summary>
        public static SortedList<Guid, List<SRDO>> GetAllSRDOs(IDeviceObject master)
        {
            SortedList<Guid, List<SRDO>> lSRDOs = new SortedList<Guid, List<SRDO>>();

            if (master == null)
            {
                return lSRDOs;
            }

            foreach (Guid guidSubDevice in master.MetaObject.SubObjectGuids)
            {
                // if editor is open, use the current state for the safety device, otherwise use the file state (.dev)
                IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(master.MetaObject.ProjectHandle, guidSubDevice);
                IDeviceObject devReference;
                // An open device editor takes priority, so unsaved edits are included; otherwise
                // the stored object is read.
                if (editors != null && editors.Length > 0 && editors[0] is IDeviceEditorFrame)
                {
                    devReference = (editors[0] as IDeviceEditorFrame).GetDeviceObject(false);
                }
                else
                {
                    devReference = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(master.MetaObject.ProjectHandle, guidSubDevice));
                }

                // Sub-devices of any other type, and ones that cannot be resolved, are skipped.
                if (devReference != null && devReference.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
                {
                    List<SRDO> lSRDOs1 = LoadFromConfig(CANHelper.GetSafetyRemoteDeviceConnector(devReference));
                    lSRDOs.Add(devReference.MetaObject.ObjectGuid, lSRDOs1);
                }
            }
            return lSRDOs;
        }

        /// <summary>
        /// Keys by CommObjectIndex; SortedList.Add throws on a duplicate key, so each SRDO in the
        /// input must have its own comm index.
        /// </summary>
        public static SortedList<uint, SRDO> GetSortedSRDOList(List<SRDO> lSRDOs)
        {
            SortedList<uint, SRDO> Sorted = new SortedList<uint, SRDO>();

            foreach (SRDO srdo in lSRDOs)
            {
                Sorted.Add(srdo.CommObjectIndex, srdo);
            }
            return Sorted;
        }

        /// <summary>
        /// Returns an empty list when no IEC converter is available. Values are formatted as
        /// hexadecimal IEC literals. Writes for read-only parameters are left out.
        /// </summary>
        public static List<ODObject> GetSRDOConfigSDOs(ImplicitSDOFactory factory, SRDO srdo)
        {
            IConverterToIEC3 converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC3;
            List<ODObject> lSDOs = new List<ODObject>();
            if (converter != null)
            {
                // Subindex 1 is written to 0 first, so the SRDO is disabled while the writes below
                // change it.
                ODObject sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 1); //object 1
                sdo.uiBitSize = 8;
                sdo.sName = "Disable SRDO{0}";
                // The SRDO number is the comm index minus 0x1300, e.g. 0x1301 gives "Disable
                // SRDO1".
                sdo.sName = String.Format(sdo.sName, srdo.CommObjectIndex - 0x1300);
                sdo.sValue = converter.GetInteger((byte)(0x00), TypeClass.Byte);
                lSDOs.Add(sdo);

                // Subindex 2 holds the refresh time for TX and the SCT for RX, so only one of the
                // two is written.
                if (srdo.Direction == InformationDirection.TX)
                {
                    if (!srdo.IsRefreshTimeReadonly)
                    {
                        sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 2); //object 2
                        sdo.uiBitSize = 16;
                        sdo.sName = "Set Refresh-Time";
                        sdo.sValue = converter.GetInteger(srdo.RefreshTime, TypeClass.UInt);
                        lSDOs.Add(sdo);
                    }
                }
                else
                {
                    if (!srdo.IsSCTReadonly)
                    {
                        sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 2); //object 2
                        sdo.uiBitSize = 16;
                        sdo.sName = "Set SCT";
                        sdo.sValue = converter.GetInteger(srdo.SCT, TypeClass.UInt);
                        lSDOs.Add(sdo);
                    }
                }

                if (!srdo.IsSRVTReadOnly)
                {
                    sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 3); //object 3
                    sdo.uiBitSize = 8;
                    sdo.sName = "Set SRVT";
                    sdo.sValue = converter.GetInteger(srdo.SRVT, TypeClass.Byte);
                    lSDOs.Add(sdo);
                }

                if (!srdo.IsCOBID1ReadOnly)
                {
                    sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 5); //object 5
                    sdo.uiBitSize = 32;
                    sdo.sName = "Set COB-ID 1";
                    sdo.sValue = converter.GetInteger(srdo.COBID1, TypeClass.UDInt);
                    lSDOs.Add(sdo);
                }

                if (!srdo.IsCOBID2ReadOnly)
                {
                    sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 6); //object 6
                    sdo.uiBitSize = 32;
                    sdo.sName = "Set COB-ID 2";
                    sdo.sValue = converter.GetInteger(srdo.COBID2, TypeClass.UDInt);
                    lSDOs.Add(sdo);
                }

                // The mapping object lies 0x80 above the comm object, e.g. 0x1301 maps at 0x1381.
                // Its count in subindex 0 is set to 0 before the entries are written and is set to
                // the real count only afterwards.
                if (!srdo.IsMappingReadOnly)
                {
                    sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, 0x0); //object 0
                    sdo.uiBitSize = 8;
                    sdo.sName = "Disable mapping";
                    sdo.sValue = converter.GetInteger(0, TypeClass.Byte);
                    lSDOs.Add(sdo);

                    if (srdo.MappingList.Count > 0)
                    {
                        //set mapping objects
                        for (int i = 0; i < srdo.MappingList.Count; i++)
                        {
                            SRDOMapping mapping = srdo.MappingList[i];

                            // Each mapping takes two subindexes, plain then inverse: mapping 0
                            // uses 1 and 2, mapping 1 uses 3 and 4.
                            sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, (ushort)(i * 2 + 1)); //object 1,3,...
                            sdo.uiBitSize = 32;
                            sdo.sName = "Set plain mapping";
                            sdo.sValue = converter.GetInteger(mapping.PlainObject.ODMappingEntry, TypeClass.UDInt);
                            lSDOs.Add(sdo);

                            sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, (ushort)(i * 2 + 2)); //object 2,4,...
                            sdo.uiBitSize = 32;
                            sdo.sName = "Set inverse mapping";
                            sdo.sValue = converter.GetInteger(mapping.InverseObject.ODMappingEntry, TypeClass.UDInt);
                            lSDOs.Add(sdo);
                        }

                        //number of objects
                        sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex + 0x80, 0); //object 0
                        sdo.uiBitSize = 8;
                        sdo.sName = "Enable mapping";
                        // With 3 mappings the count written is 6. With an empty mapping list this
                        // write is skipped, so the mapping stays disabled with count 0.
                        sdo.sValue = converter.GetInteger(srdo.MappingList.Count * 2, TypeClass.Byte); //2 objects for each mapping
                        lSDOs.Add(sdo);
                    }
                }

                // When the SRDO is disabled, or its direction is read-only, no enable write
                // follows, and subindex 1 keeps the 0 written at the start.
                if (srdo.Enabled && !srdo.IsDirectionReadonly)
                {
                    sdo = factory.CreateImplicitSDO(srdo.CommObjectIndex, 1); //object 1
                    sdo.uiBitSize = 8;
                    sdo.sName = "Enable SRDO{0} ";
                    if (srdo.Direction == InformationDirection.TX)
                    {
                        sdo.sName += "(Tx)";
                    }
                    else
                    {
                        sdo.sName += "(Rx)";
                    }
                    sdo.sName = String.Format(sdo.sName, srdo.CommObjectIndex - 0x1300);
                    // The enable value is the numeric value of the direction enum.
                    sdo.sValue = converter.GetInteger((byte)srdo.Direction, TypeClass.Byte);
                    lSDOs.Add(sdo);
                }

            }
            return lSDOs;
        }

        /// <summary>
        /// Counts only SRDOs that have DownloadComSettings set, split by RX and TX; a device that
        /// cannot be read gives zero counts.
        /// </summary>
        public static SRDOStatistic GetSRDOStatistics(int nProjectHandle, Guid managerGuid)
        {
            SRDOStatistic result = new SRDOStatistic();
            result.RxSRDOCount = 0;
            result.TxSRDOCount = 0;

            IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, managerGuid));
            if (deviceObject == null)
            {
                return result;
            }

            SortedList<Guid, List<SRDO>> lSRDOs = GetAllSRDOs(deviceObject);
            foreach (List<SRDO> lSubdeviceSRDOs in lSRDOs.Values)
            {
                foreach (SRDO srdo in lSubdeviceSRDOs)
                {
                    if (srdo.DownloadComSettings)
                    {
                        if (srdo.Type == SrdoType.RX)
                        {
                            result.RxSRDOCount++;
                        }
                        else if (srdo.Type == SrdoType.TX)
                        {
                            result.TxSRDOCount++;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Probes all 64 comm indexes from 0x1301 to 0x1340 and keeps the SRDOs that
        /// LoadSRDOFromConfig returns as non-null.
        /// </summary>
        public static List<SRDO> LoadFromConfig(IConnector con)
        {
            List<SRDO> lSRDOs = new List<SRDO>();
            for (uint uiCommObjectIndex = 0x1301; uiCommObjectIndex <= 0x1340; uiCommObjectIndex++)
            {
                SRDO srdo = SRDO.LoadSRDOFromConfig(con, uiCommObjectIndex);
                if (srdo != null)
                {
                    lSRDOs.Add(srdo);
                }
            }
            return lSRDOs;
        }

        /// <summary>
        /// Each entry of SortedObjectList is a list of sub-objects, and its first element gives the
        /// index; an empty entry would fail at that access.
        /// </summary>
        public static List<SRDO> LoadFromOD(Guid deviceGuid, ObjectDictionary OD)
        {
            List<SRDO> lSRDOs = new List<SRDO>();

            foreach (ArrayList alObjects in OD.SortedObjectList)
            {
                uint uiIndex = ((ODObject)alObjects[0]).uiIndex;
                if (uiIndex >= 0x1301 && uiIndex <= 0x1340)
                {
                    ArrayList alComObjects = alObjects;
                    //mapping communication parameter
                    ArrayList alMappings = OD.GetObject((int)uiIndex + 0x80);
                    //mapping objects header
                    ODObject HeaderObject = OD.GetObject(0x13FF, (byte)(uiIndex - 0x1300));
                    // An SRDO is built only when both its mapping object (index + 0x80) and its
                    // header entry exist. The header is 0x13FF at the SRDO number as subindex; for
                    // example 0x1305 needs 0x1385 and 0x13FF subindex 5.
                    if (alMappings != null && HeaderObject != null)
                    {
                        lSRDOs.Add(new SRDO(deviceGuid, alComObjects, alMappings, HeaderObject, OD));
                    }
                }
                else if (((ODObject)alObjects[0]).uiIndex > 0x1340)
                {
                    // The loop ends at the first index above 0x1340, so no entry after it is
                    // examined; this relies on the list being in ascending index order.
                    break;
                }
            }

            return lSRDOs;
        }

        /// <summary>
        /// Stores the result of each SRDO's own CalcCRC in its CRC property.
        /// </summary>
        public static void UpdateCRC(List<SRDO> lSRDOs)
        {
            foreach (SRDO srdo in lSRDOs)
            {
                srdo.CRC = srdo.CalcCRC();
            }
        }

        public static void SetConfigSRDOCount(IConnector conToModify, byte bySRDOCount)
        {
            // The SRDO count lives in host parameter ID 1 and is written as a decimal string, e.g.
            // 3 becomes "3". If the parameter is missing, nothing is written.
            IParameter parSRDOCount = conToModify.HostParameterSet.GetParameter(1L);
            if (parSRDOCount != null)
            {
                parSRDOCount.Value = bySRDOCount.ToString();
            }
        }
    }
}
