/*
 * Builds a CAN object dictionary from an EDS file, opened either from a path or from the EDS file
 * attached to a device. GetObjectDictionary walks the EDS objects and adds simple objects
 * directly, and compound objects as a structured parent whose sub-entries are added through
 * AddObject; any entry that throws is recorded in SkippedObjects instead. It then rebuilds PDO and
 * SRDO views of the filled dictionary, trims empty mapping entries, sets sub-index 0 counts and
 * makes valid mapping entries constant. Last, it deletes communication and mapping objects in the
 * PDO and SRDO index ranges that no kept PDO or SRDO uses. All of these edits run between
 * BeginUpdate and EndUpdate.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.EdsFiles;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    class EDSImport
    {
        /// <summary>
        /// Stays null when the device constructor finds no attached file or no FileStream;
        /// ProductName, VendorName and GetObjectDictionary all check for null before use.
        /// </summary>
        private readonly EdsFiles.CanEdsFile _EdsFile;

        #region CONSTRUCTORS

        //Constructor for EDS import
        public EDSImport(string stFilePath)
        {
            _EdsFile = new EdsFiles.CanEdsFile(stFilePath);            
        }

        //Constructor for import from the EDS file attached to a device
        public EDSImport(IDeviceObject device)
        {
            // The key is built in EDSConstants and reads "Common.File.EDS.NativeDescription".
            var fileRef = device.DeviceInfo.AdditionalFiles[EDSConstants.FILEKEY_COMMON_EDS];
            if (fileRef != null)
            {
                // The 'as' cast gives null for any stream that is not a FileStream, which leaves
                // _EdsFile null.
                var fileStream = fileRef.OpenFileStream() as FileStream;
                if (fileStream != null)
                {
                    string path;
                    // The repository file path is preferred; the FileStream name is only the
                    // fallback.
                    IRepositoryFileReference2 fileRefAsIRF2 = fileRef as IRepositoryFileReference2;
                    if (fileRefAsIRF2 != null)
                        path = fileRefAsIRF2.GetFilePath;
                    else
                        path = fileStream.Name;
                    this._EdsFile = new EdsFiles.CanEdsFile(fileStream, path);
                    // The stream is closed as soon as CanEdsFile has been constructed from it.
                    fileStream.Close();
                }
            }
        }
        #endregion CONSTRUCTORS

        public string ProductName
        {
            get
            {
                return _EdsFile != null ? _EdsFile.GetProductName() : null;
            }
        }
        public string VendorName
        {
            get
            {
                return _EdsFile != null ? _EdsFile.GetVendorName() : null;
            }
        }
        //Generates the OD based on the EDS file
        public CANObjectDictionary GetObjectDictionary(out List<string> SkippedObjects)
        {
            CANObjectDictionary OD = new CANObjectDictionary();
            SkippedObjects = new List<string>();
            // Without an EDS file the caller gets an empty dictionary and an empty skipped list.
            if (_EdsFile == null) return OD;
            try
            {
                // EndUpdate sits in the finally block, so it runs on the normal return and also
                // when an exception escapes the loops.
                OD.BeginUpdate();

                //Start pass through all Object numbers                
                for (int i = 1; i <= _EdsFile.nSupportedObjects; i++)
                {
                    // i counts from 1 up to nSupportedObjects inclusive and is passed with the
                    // full 16-bit index range.
                    int ObjIndex = (int)_EdsFile.GetObjectIndexInRange(0, 0xFFFF, i);
                    
                    // Fetch data of Object:
                    int iSubNumber = _EdsFile.GetSubNumber(ObjIndex, true);                    
                    // A sub number of 0 marks a simple object; -1 is used as the sub-index when
                    // the object itself is meant.
                    if (iSubNumber == 0)
                    {
                        // Simple object:
                        if (_EdsFile.HasObject(ObjIndex, -1)) 
                        {
                            // simple objects may be located inside a subindex of compound MPDOs and MAPPs so pass null as parent
                            try
                            {
                                AddObject(OD, null, ObjIndex, -1);
                            }
                            catch
                            {     
                                //ignore every errors. the desired item will be missing, which hopefully cause a compile error
                                SkippedObjects.Add("16#" + ObjIndex.ToString("X"));
                            }
                        }
                    }
                    else
                    {
                        //handle compound data types
                        string ObjName = _EdsFile.GetObjectName(ObjIndex, -1);
                        int ObjType = _EdsFile.GetObjectType(ObjIndex, -1);
                        try
                        {
                            // If the parent cannot be created, the whole object with all its
                            // sub-entries is missing and is recorded once, e.g. index 0x1A00 gives
                            // "16#1A00"; a failing sub 3 inside the loop would give
                            // "16#1A00sub16#3".
                            IStructuredObject parent = OD.AddStructuredObject(ObjName, (uint)ObjIndex, (ObjectTypes)ObjType, ObjectOwner.EDS);
                            // Sub-indexes 0 to iSubNumber-1 are tried; those the EDS lacks are
                            // left out without being recorded as skipped.
                            for (int iSub = 0; iSub < iSubNumber; iSub++)
                            {
                                if (_EdsFile.HasObject(ObjIndex, iSub))
                                {
                                    try
                                    {
                                        AddObject(OD, parent, ObjIndex, iSub);
                                    }
                                    catch
                                    {     
                                        //ignore every errors. the desired item will be missing, which hopefully cause a compile error
                                        SkippedObjects.Add("16#" + ObjIndex.ToString("X") + "sub16#" + iSub.ToString("X"));
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //ignore every errors. the desired item will be missing, which hopefully cause a compile error
                            SkippedObjects.Add("16#" + ObjIndex.ToString("X"));
                        }
                    }
                }
                
                // check for PDO Mapping objects where the pdo mapping entries is not set correctly
                PDOInfo PDO = new PDOInfo(OD);
                
                System.Collections.Generic.IList<PDOObject> objList = null;
                // Collects the indexes of communication and mapping objects that survive the final
                // deletion step.
                HashSet<uint> ComObjectsToKeep = new HashSet<uint>();

                // Pass 0 handles the transmit PDO list, pass 1 the receive PDO list.
                for (int ioType=0; ioType<2; ioType++)
                {
                    switch (ioType)
                    {
                        case 0:
                            objList = PDO.lTxPDOList.Values;
                            break;                      
                        case 1:
                            objList = PDO.lRxPDOList.Values;
                            break;
                    }
                    if (objList == null) continue;
                    foreach (PDOObject PDOObj in objList)
                    {
                        int MappingEntries = 0;
                        bool bObjectMissing = false;
                        bool bEmptyMapping = false;
                        foreach (PDOMappingEntry MappingObj in PDOObj.lMappings)
                        {
                            // Once a mapping entry with index 0 is met, that entry and every later
                            // one are removed from the mapping object; e.g. entries mapping
                            // 0x6000, 0, 0x6001 leave only the first, and MappingEntries ends at
                            // 1.
                            if (MappingObj.uiMappedIndex == 0 | bEmptyMapping == true)
                            {
                                bEmptyMapping = true;
                                PDOObj.MappingObject.SubObjectList.RemoveSubObject((uint)MappingObj.PDOMappingObj.SubIndex);
                                continue;
                            }

                            // A mapping to an object absent from the dictionary stops the scan;
                            // the PDO is then not kept, so its objects get deleted below.
                            if (MappingObj.MappedObj == null)
                            {
                                //error mapped object not found in OD!!!
                                bObjectMissing = true;
                                break;
                            }

                            // Each valid mapping entry becomes constant and is counted.
                            MappingObj.PDOMappingObj.AccessType = AccessTypes.ACCESS_CONST;
                            MappingEntries++;
                        }
                        if (PDOObj.MappingObject != null && PDOObj.MappingObject.SubObjectList.Count > 0)
                        {
                            //set subindex0 to number of real mappings
                            ISimpleObject subObj0 = null;
                            subObj0 = PDOObj.MappingObject.SubObjectList[0];
                            if (subObj0 != null)
                            {
                                // Sub-index 0 is only overwritten with the counted entries when it
                                // reads as 0; it is made constant in either case.
                                if (ODValueConverter.GetUIntValue(subObj0, 0) == 0)
                                {
                                    subObj0.DefaultValue = MappingEntries.ToString();
                                }
                                subObj0.AccessType = AccessTypes.ACCESS_CONST;
                            }
                        }
                        if (!bObjectMissing)
                        {
                            //only serialize TPDO if some mappings exist
                            if (!(PDOObj.lMappings.Count == 0 | MappingEntries == 0))
                            {
                                if (PDOObj.MappingObject != null)
                                    ComObjectsToKeep.Add(PDOObj.MappingObject.Index);

                                ComObjectsToKeep.Add(PDOObj.ComObj.Index);
                            }
                        }                        
                    }
                }

                //handle SRDO correctly
                SRDOInfo sd = new SRDOInfo(OD);
                foreach (SRDOObject sdObject in sd.lSRDOList.Values)
                {
                    bool bEmptyMapping = false;
                    bool bObjectMissing = false;
                    int MappingEntries = 0;
                    // SRDOs without a direction are skipped entirely and never added to the keep
                    // set, so their objects are deleted below.
                    if (sdObject.InformationDirection == Safety.ObjectDictionary.InformationDirection.NONE)
                        continue;

                    OD.SetSRDODirection(sdObject.uiIndex, sdObject.InformationDirection);

                    foreach (SRDOMapping MappingObj in sdObject.lMappings)
                    {
                        // Each SRDO mapping is a plain/inverse pair; if either half is absent, the
                        // scan stops and the SRDO is not kept.
                        if (MappingObj.MappingPlainObject == null || MappingObj.MappingInverseObject == null)
                        {
                            bObjectMissing = true;
                            break;
                        }

                        // If either half maps index 0, both halves of this pair and of every later
                        // pair are removed.
                        if (MappingObj.MappingInverseObject.uiMappedIndex == 0 ||
                            MappingObj.MappingPlainObject.uiMappedIndex == 0 |
                            bEmptyMapping == true)
                        {
                            bEmptyMapping = true;

                            sdObject.MappingObject.SubObjectList.RemoveSubObject((uint)MappingObj.MappingInverseObject.PDOMappingObj.SubIndex);
                            sdObject.MappingObject.SubObjectList.RemoveSubObject((uint)MappingObj.MappingPlainObject.PDOMappingObj.SubIndex);
                            continue;
                        }

                        if (MappingObj.MappingPlainObject.MappedObj == null ||
                            MappingObj.MappingInverseObject.MappedObj == null)
                        {
                            //error mapped object not found in OD!!!
                            bObjectMissing = true;
                            break;
                        }

                        MappingObj.MappingPlainObject.PDOMappingObj.AccessType = AccessTypes.ACCESS_CONST;
                        MappingObj.MappingInverseObject.PDOMappingObj.AccessType = AccessTypes.ACCESS_CONST;
                        // Objects that are mapped into an SRDO are flagged to refuse reads and
                        // writes.
                        MappingObj.MappingPlainObject.MappedObj.ObjFlags = ObjectAccessTypes.REFUSE_READ | ObjectAccessTypes.REFUSE_WRITE;
                        MappingObj.MappingInverseObject.MappedObj.ObjFlags = ObjectAccessTypes.REFUSE_READ | ObjectAccessTypes.REFUSE_WRITE;
                        // Each valid pair counts as two entries, so three valid pairs give a
                        // sub-index 0 value of 6.
                        MappingEntries += 2;
                    }
                    //set subindex0 to number of real mappings
                    if (sdObject.MappingObject.SubObjectList.Count > 0)
                    {
                        ISimpleObject subObj0 = null;
                        subObj0 = sdObject.MappingObject.SubObjectList[0];
                        if (subObj0 != null)
                        {
                            if (ODValueConverter.GetUIntValue(subObj0, 0) == 0)
                            {
                                subObj0.DefaultValue = MappingEntries.ToString();
                            }
                            subObj0.AccessType = AccessTypes.ACCESS_CONST;
                        }
                    }
                    if (!bObjectMissing)
                    {
                        //only serialize SRDO if some mappings exist
                        if (!(sdObject.lMappings.Count == 0 | MappingEntries == 0))
                        {
                            ComObjectsToKeep.Add(sdObject.ComObj.Index);
                            ComObjectsToKeep.Add(sdObject.MappingObject.Index);
                        }
                    }

                }

                
                //remove not needed SRDO and PDO communication and mapping parameters
                HashSet<uint> ObjectsToDelete = new HashSet<uint>();
                // These are the SRDO communication (0x1301-0x1340), SRDO mapping (0x1381-0x13C0)
                // and PDO (0x1400-0x1BFF) ranges; e.g. a TPDO at 0x1800/0x1A00 with no valid
                // mappings loses both objects.
                foreach (IODObject ODO in OD.Cast<IODObject>().Where(obj =>
                    (obj.Index >= 0x1301 && obj.Index <= 0x1340)
                    || (obj.Index >= 0x1381 && obj.Index <= 0x13C0)
                    || (obj.Index >= 0x1400 && obj.Index <= 0x1BFF))
                    .Where(obj => !ComObjectsToKeep.Contains(obj.Index)))
                    ObjectsToDelete.Add(ODO.Index);

                // The indexes are collected first and removed here, so the dictionary is not
                // changed while the query above enumerates it.
                foreach (uint uiObjectToDelete in ObjectsToDelete)
                {
                    OD.RemoveObject(uiObjectToDelete);
                }
                return OD;
            }
            finally
            {
                OD.EndUpdate();
            }
        }

        //Add an object using the data in the EDS file
        //errors are passed on to the caller, which records the item as skipped
        private void AddObject(CANObjectDictionary OD, IStructuredObject parent, int iIndex, int iSubIndex)
        {
            //Obtain object properties
            string ObjName = _EdsFile.GetObjectName(iIndex, iSubIndex);
            AccessTypes Access = (AccessTypes)_EdsFile.GetAccessType(iIndex, iSubIndex);
            DataTypes DataType = (DataTypes)_EdsFile.GetDataTypeIndex(iIndex, iSubIndex);
            // The raw EDS values are cast straight to the enums; right after, an unsupported data
            // type makes AddObject return without adding anything, and the caller does not record
            // that as skipped.
            int ObjType = _EdsFile.GetObjectType(iIndex, iSubIndex);
            //Check supported Data Types
            if (!CANObjectDictionary.SupportedDataTypes.Contains(DataType)) return;

            //Create object in OD
            ISimpleObject obj = null;
            // With a parent, the entry is added as a sub-object keyed by its sub-index; otherwise
            // it is added as a top-level object keyed by its index.
            if (parent != null)
            {                    
                obj = parent.SubObjectList.AddSubObject((uint)iSubIndex,
                    ObjName,
                    (ObjectTypes)ObjType,
                    DataType,
                    Access);
            }
            else
            {
                obj = OD.AddSimpleObject(ObjName, (uint)iIndex, (ObjectTypes)ObjType, DataType, Access, ObjectOwner.EDS);
            }
            // Set here because AddSubObject takes no owner argument, unlike AddSimpleObject.
            obj.Owner = ObjectOwner.EDS;
            //Fetch object value and limits
            obj.PDOMapping = _EdsFile.GetPDOMapping(iIndex, iSubIndex);
            obj.DefaultValue = _EdsFile.GetDefaultValue(iIndex, iSubIndex);
            String sLowLimit = _EdsFile.GetLowLimitString(iIndex, iSubIndex, -1, false);
            String sHighLimit = _EdsFile.GetHighLimitString(iIndex, iSubIndex, -1, false);
            // A range is set only when both limits are non-blank; a one-sided limit is ignored.
            if (!(String.IsNullOrWhiteSpace(sHighLimit) || String.IsNullOrWhiteSpace(sLowLimit)))
            {
                obj.ObjectRange = new ObjectLimits(sLowLimit, sHighLimit);
            }
        }        
    }

    public static class EDSConstants
    {
        public static readonly string PREFIX_COMMON = "Common";
        public static readonly string INTERFACE_EDS = "EDS";
        public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";


        /// <summary>
        /// Evaluates to "Common.File.EDS.NativeDescription", the key used to find the attached EDS
        /// file.
        /// </summary>
        public static readonly String FILEKEY_COMMON_EDS = PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;

    }
}
