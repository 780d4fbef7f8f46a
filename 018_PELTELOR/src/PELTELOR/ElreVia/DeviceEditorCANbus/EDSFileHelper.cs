/*
 * Loads a device's CANopen EDS or DCF description and turns it into an object dictionary for the
 * CAN bus device editor. DefaultCanEdsFile adapts the EdsFiles.CanEdsFile parser to the versioned
 * ICanEdsFile interfaces by forwarding each call and casting enum results to int. EDSFileHelper
 * finds the EDS file for a device in two steps: first through a factory that matches the device,
 * then through the device's common EDS file reference. EDSBuffer caches both the parsed files and
 * the built dictionaries. CreateObjectDirectory reads local objects, then each submodule's fixed
 * objects, then extended objects whose sub-entries are shared among modules either bit by bit or
 * one sub-entry per module.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EdsFiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Each member forwards to the wrapped parser, so CanEdsFile(stream, path) must be called
    /// first. Until then _edsfile is null and every other member throws NullReferenceException.
    /// Enum results such as access and data types are cast to int to fit the interface signatures.
    /// </summary>
    public class DefaultCanEdsFile : ICanEdsFile8
    {
        /// <summary>
        /// Parser instance set by CanEdsFile and replaced if CanEdsFile is called again.
        /// </summary>
        EdsFiles.CanEdsFile _edsfile;

        /// <summary>
        /// The whole stream is parsed inside the parser's constructor. Both callers in
        /// EDSFileHelper close the stream as soon as this returns, so the parser cannot read it
        /// later.
        /// </summary>
        public void CanEdsFile(Stream stream, string stFilePath)
        {
            _edsfile = new EdsFiles.CanEdsFile(stream, stFilePath);
        }

        #region ICanEdsFile Members

        public bool HasModules
        {
            get
            {
                return _edsfile.bHasModules;
            }
        }

        public Hashtable Modules
        {
            get
            {
                return _edsfile.Modules;
            }
        }

        public int NbrSupportedObjects
        {
            get 
            { 
                return _edsfile.nSupportedObjects; 
            }
        }

        public int GetAccessType(int nIndex, int nSubIndex)
        {
            return (int)_edsfile.GetAccessType(nIndex, nSubIndex);
        }

        public string GetAccessTypeString(int nIndex, int nSubIndex)
        {
            return _edsfile.GetAccessTypeString(nIndex, nSubIndex);
        }

        /// <summary>
        /// Static on the parser, so this works before any file is loaded. str is passed by
        /// reference and may come back changed.
        /// </summary>
        public int GetBase(ref string str)
        {
            return EdsFiles.CanEdsFile.GetBase(ref str);
        }

        public int GetDataType(int nIndex, int nSubIndex)
        {
            return (int)_edsfile.GetDataType(nIndex, nSubIndex);
        }

        public int GetDataTypeIndex(int nIndex, int nSubIndex)
        {
            return _edsfile.GetDataTypeIndex(nIndex, nSubIndex);
        }

        public string GetDefaultValue(int nIndex, int nSubIndex)
        {
            return _edsfile.GetDefaultValue(nIndex, nSubIndex);
        }

        public int GetHighLimit(int nIndex, int nSubIndex)
        {
            return _edsfile.GetHighLimit(nIndex, nSubIndex);
        }

        public int GetLowLimit(int nIndex, int nSubIndex)
        {
            return _edsfile.GetLowLimit(nIndex, nSubIndex);
        }

        public uint GetNrOfRXPDO()
        {
            return _edsfile.GetNrOfRXPDO();
        }

        public int GetNrOfSupportedModules()
        {
            return _edsfile.GetNrOfSupportedModules();
        }

        public int GetNrOfSupportedObjects(int iSubModule)
        {
            return _edsfile.GetNrOfSupportedObjects(iSubModule);
        }

        public uint GetNrOfTXPDO()
        {
            return _edsfile.GetNrOfTXPDO();
        }

        /// <summary>
        /// EDSFileHelper calls this with iNum running from 1 to NbrSupportedObjects to turn the
        /// i-th supported object in 0x0000..0xFFFF into its index.
        /// </summary>
        public uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum)
        {
            return _edsfile.GetObjectIndexInRange(nLowerBound, nUpperBound, iNum);
        }

        public int GetObjectIndexModule(int iSubModule, int iEntry)
        {
            return _edsfile.GetObjectIndexModule(iSubModule, iEntry);
        }

        /// <summary>
        /// bDataInBit is passed back from the parser. EDSFileHelper uses it to choose bit-wise
        /// mapping or one whole sub-entry per module slot.
        /// </summary>
        public int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit)
        {
            return _edsfile.GetObjectModuleCount(iSubModule, iIndex, out bDataInBit);
        }

        /// <summary>
        /// Fixes the parser's two extra arguments at -1 and false; callers of this interface cannot
        /// choose them.
        /// </summary>
        public int GetParameterIntValue(int nIndex, int nSubIndex)
        {
            return _edsfile.GetParameterIntValue(nIndex, nSubIndex, -1, false);
        }

        public string GetParameterName(int nIndex, int nSubIndex)
        {
            return _edsfile.GetParameterName(nIndex, nSubIndex);
        }

        public bool GetPDOMapping(int nIndex, int nSubIndex)
        {
            return _edsfile.GetPDOMapping(nIndex, nSubIndex);
        }

        public string GetProductName()
        {
            return _edsfile.GetProductName();
        }

        public string GetProductNameOfModule(int modulnr)
        {
            return _edsfile.GetProductNameOfModule(modulnr);
        }

        public int GetSubNumber(int nIndex, bool bAllowGaps)
        {
            return _edsfile.GetSubNumber(nIndex, bAllowGaps);
        }

        public string GetValue(int nIndex, int nSubIndex)
        {
            return _edsfile.GetValue(nIndex, nSubIndex);
        }

        public bool HasObject(int nIndex, int nSubIndex)
        {
            return _edsfile.HasObject(nIndex, nSubIndex);
        }

        public int ReadIntValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return _edsfile.ReadIntValue(nIndex, nSubIndex, pszDefault);
        }

        public int GetNrOfFixedObjects(int iSubModule)
        {
            return _edsfile.GetNrOfFixedObjects(iSubModule);
        }

        public int GetFixedObjectModule(int iSubModule, int iEntry)
        {
            return _edsfile.GetFixedObjectModule(iSubModule, iEntry);
        }

        /// <summary>
        /// DCF members read node id, baud rate, name and module list straight from the parser.
        /// </summary>
        public byte DCFGetNodeId()
        {
            return _edsfile.DCFGetNodeId();
        }

        public ushort DCFGetBaudrate()
        {
            return _edsfile.DCFGetBaudrate();
        }

        public string DCFGetNodeName()
        {
            return _edsfile.DCFGetNodeName();
        }

        public bool DCFHasModuleList()
        {
            return _edsfile.DCFHasModuleList();
        }

        public List<ushort> DCFGetModuleList()
        {
            return _edsfile.DCFGetModuleList();
        }

        public bool IsCANopenDCF
        {
            get
            {
                return _edsfile.IsCANopenDCF;
            }
        }

        public bool IsCANopenEDS
        {
            get
            {
                return _edsfile.IsCANopenEDS;
            }
        }

        #endregion

        #region ICanEdsFile2 Members

        public string GetObjectName(int nIndex, int nSubIndex)
        {
            return _edsfile.GetObjectName(nIndex, nSubIndex);
        }

        #endregion

        #region ICanEdsFile3 Members

        /// <summary>
        /// Copies the parser's AccessType sequence into a new list of their integer values, keeping
        /// the order. An empty sequence gives an empty list.
        /// </summary>
        public List<int> GetSDOServerChannelAccessRights()
        {
            List<int> r = new List<int>();
            foreach (EdsFiles.AccessType a in _edsfile.GetSDOServerChannelAccessRights())
            {
                r.Add((int)a);
            }
            return r;
        }

        #endregion

        #region ICanEdsFile5 Members

        public int GetModuleIdByIdentNr(ushort uiIdentNumber)
        {
            return _edsfile.GetModuleIdByIdentNr(uiIdentNumber);
        }

        /// <summary>
        /// Module-aware overloads pass iModule and bSubExtends to the parser unchanged.
        /// EDSFileHelper passes -1 as iModule for objects that belong to no module.
        /// </summary>
        public bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetPDOMapping(nIndex, nSubIndex,iModule, bSubExtends);
        }

        public int GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return (int)_edsfile.GetAccessType(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetDataTypeIndex(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetDefaultValue(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetParameterName(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public int GetSubNumber(int nIndex, int iModule, bool bAllowGaps)
        {
            return _edsfile.GetSubNumber(nIndex, iModule, bAllowGaps);
        }

        public string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetValue(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.HasObject(nIndex, nSubIndex, iModule, bSubExtends);
        }

        #endregion

        #region ICanEdsFile6 Members

        public string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetObjectName(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetHighLimitString(nIndex, nSubIndex, iModule, bSubExtends);
        }

        public string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
        {
            return _edsfile.GetLowLimitString(nIndex, nSubIndex, iModule, bSubExtends);
        }

        #endregion

        #region ICanEdsFile7 Members

        public IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber)
        {
            return _edsfile.GetModuleIdsByIdentNr(usIdentNumber);
        }

        #endregion

        #region ICanEdsFile8 Members

        public bool GetProductRevision(out uint uiProductRevision)
        {
            return _edsfile.GetProductRevision(out uiProductRevision);
        }

        public bool GetFileVersion(out byte byFileVersion)
        {
            return _edsfile.GetFileVersion(out byFileVersion);
        }

        public bool GetFileRevision(out byte byFileRevision)
        {
            return _edsfile.GetFileRevision(out byFileRevision);
        }

        /// <summary>
        /// EDSFileHelper reads this through ICanEdsFile7 as the limit on entries per index for
        /// extended objects.
        /// </summary>
        public byte GetObjectExtendInfo(int iSubModule, int iIndex)
        {
            return _edsfile.GetObjectExtendInfo(iSubModule, iIndex);
        }

        public uint ReadUIntValue(int nIndex, int nSubIndex, string pszDefault)
        {
            return _edsfile.ReadUIntValue(nIndex, nSubIndex, pszDefault);
        }

        #endregion
    }

    /// <summary>
    /// Holds one device and caches, lazily, its EDS file and its object dictionary, so later calls
    /// reuse them. Module data comes from the SubModuleHelper base: LoadSubModules, Modules,
    /// GetSubModuleCount and GetSubModule.
    /// </summary>
    public class EDSFileHelper : SubModuleHelper
    {
        /// <summary>
        /// Data-type codes returned by GetDataTypeIndex and mapped in GetDataType. Any code not
        /// listed here falls to the default case there.
        /// </summary>
        private const int TYPE_BOOLEAN = 1;
        private const int TYPE_INTEGER8 = 2;
        private const int TYPE_INTEGER16 = 3;
        private const int TYPE_INTEGER32 = 4;
        private const int TYPE_UNSIGNED8 = 5;
        private const int TYPE_UNSIGNED16 = 6;
        private const int TYPE_UNSIGNED32 = 7;
        private const int TYPE_REAL32 = 8;
        private const int TYPE_TIME_OF_DAY = 12;
        private const int TYPE_TIME_DIFFERENCE = 13;
        private const int TYPE_INTEGER24 = 16;
        private const int TYPE_REAL64 = 17;
        private const int TYPE_INTEGER40 = 18;
        private const int TYPE_INTEGER48 = 19;
        private const int TYPE_INTEGER56 = 20;
        private const int TYPE_INTEGER64 = 21;
        private const int TYPE_UNSIGNED24 = 22;
        private const int TYPE_UNSIGNED40 = 24;
        private const int TYPE_UNSIGNED48 = 25;
        private const int TYPE_UNSIGNED56 = 26;
        private const int TYPE_UNSIGNED64 = 27;

        private IMetaObject _deviceMetaObj;
        private IDeviceObject _device;
        /// <summary>
        /// Built once by CreateObjectDirectory and returned unchanged on every later call.
        /// </summary>
        private ObjectDictionary _OD;

        /// <summary>
        /// _EdsFile caches the opened file. _bFileMissing is true while an open is running and
        /// after an open that found nothing; this stops the EDSFile getter from retrying.
        /// </summary>
        private ICanEdsFile _EdsFile = null;
        private bool _bFileMissing = false;

        /// <summary>
        /// When the cached device has lost its MetaObject, the meta object is read again by project
        /// handle and GUID and the device is rebuilt from it.
        /// </summary>
        public IDeviceObject Device
        {
            get
            {
                if (_device.MetaObject == null)
                {
                    _deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(_deviceMetaObj.ProjectHandle, _deviceMetaObj.ObjectGuid);
                    _device = DeviceObjectHelper.GetDeviceObject(_deviceMetaObj);
                }
                return _device;
            }
        }

        /// <summary>
        /// Reads the meta object again through the object manager instead of keeping the instance
        /// passed in. The EDS file is opened on first use, not here.
        /// </summary>
        public EDSFileHelper(IMetaObject DeviceMetaObj)
        {
            _deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(DeviceMetaObj.ProjectHandle, DeviceMetaObj.ObjectGuid);
            _device = DeviceObjectHelper.GetDeviceObject(_deviceMetaObj);
        }

        /// <summary>
        /// Returns the cached file if there is one. Otherwise it tries the first factory whose
        /// GetMatch accepts the device, then the device's common EDS reference.
        /// </summary>
        public ICanEdsFile OpenEdsFile()
        {
            // Set first so that any EDSFile access made while opening returns at once instead of
            // starting a second open. It is cleared only once a file has been found.
            _bFileMissing = true;
            if (_EdsFile == null)
            {                
                // Any exception from creating or querying factories is swallowed, so the
                // reference-based fallback below still runs.
                try
                {
                    var factory = APEnvironment.CreateCANEdsFactories().FirstOrDefault(f => f.GetMatch(this.Device));
                    if (factory != null)
                    {
                        _EdsFile = factory.GetEdsFile(this.Device);
                    }
                }
                catch
                {
                }

                if (_EdsFile == null && this.Device != null && this.Device.DeviceInfo != null && this.Device.DeviceInfo.AdditionalFiles != null)
                {
                    // The common EDS file is stored under a fixed key among the device's
                    // additional files. A missing entry leaves _EdsFile null.
                    IRepositoryFileReference reference = this.Device.DeviceInfo.AdditionalFiles[CANConstants.FILEKEY_COMMON_EDS];
                    if (reference != null)
                    {
                        // Reuses a file already parsed for the same reference before parsing
                        // again.
                        _EdsFile = EDSBuffer.GetEDSFile(reference);

                        if (_EdsFile == null)
                        {
                            try
                            {
                                // Only a FileStream is accepted, since its Name serves as the
                                // fallback path; any other stream type leaves _EdsFile null.
                                FileStream stream = reference.OpenFileStream() as FileStream;
                                if (stream != null)
                                {
                                    _EdsFile = new DefaultCanEdsFile();
                                    string path = string.Empty;
                                    // Prefers the repository's own file path when the reference
                                    // provides one.
                                    if (reference is IRepositoryFileReference2)
                                        path = (reference as IRepositoryFileReference2).GetFilePath;
                                    else
                                        path = stream.Name;
                                    _EdsFile.CanEdsFile(stream, path);
                                    stream.Close();
                                }

                                // Save the file to the buffer even if loading the file failed
                                EDSBuffer.SaveToBuffer(_EdsFile, reference);
                            }
                            catch (Exception)
                            {
                                // On any failure the file is dropped and an error message is
                                // shown; _bFileMissing stays true.
                                _EdsFile = null;
                                APEnvironment.MessageService.Error(Strings.EDSFileNotFound, MessageKeys.EDSFileNotFound);
                            }
                        }
                    }
                } 
            }

            // If no file was found, the getter stops trying, but calling OpenEdsFile directly
            // tries again.
            if (_EdsFile != null)
                _bFileMissing = false;
            return _EdsFile;
        }

        /// <summary>
        /// Static variant for a device description without an EDSFileHelper instance. It follows
        /// the same buffer-then-parse path, with no factories, no caching in fields and no error
        /// message. A buffered file that does not implement ICanEdsFile4 counts as absent and is
        /// parsed and buffered again.
        /// </summary>
        public static ICanEdsFile4 OpenEdsFile(IDeviceDescription devdesc)
        {
            // devdesc, its DeviceInfo and its AdditionalFiles are used without null checks, unlike
            // in the instance method.
            IRepositoryFileReference reference = devdesc.DeviceInfo.AdditionalFiles[CANConstants.FILEKEY_COMMON_EDS];

            if (reference != null)
            {
                var result = EDSBuffer.GetEDSFile(reference) as ICanEdsFile4;
                if (result == null)
                {
                    try
                    {
                        // A stream that is not a FileStream leaves result null, and that null is
                        // then buffered and returned.
                        FileStream stream = reference.OpenFileStream() as FileStream;
                        if (stream != null)
                        {
                            result = new DefaultCanEdsFile(); 
                            string path = string.Empty;
                            if (reference is IRepositoryFileReference2)
                                path = (reference as IRepositoryFileReference2).GetFilePath;
                            else
                                path = stream.Name;
                            result.CanEdsFile(stream, path);
                            stream.Close();
                        }

                        // Save the file to the buffer even if loading the file failed
                        EDSBuffer.SaveToBuffer(result, reference);
                        return result;
                    }
                    catch (Exception)
                    {
                        // Parsing errors give null silently, with no message to the user.
                        return null;
                    }
                }
                else
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Forces an open attempt first, so this retries even after an earlier miss. The result is
        /// true only when the module flag is set and at least one module entry exists.
        /// </summary>
        public bool HasModules()
        {
            bool hasModules = false;
            OpenEdsFile();
            if (EDSFile != null)
            {
                hasModules = EDSFile.HasModules && EDSFile.Modules.Count > 0;
            }
            return hasModules;
        }

        /// <summary>
        /// Lazy access to the file: it is opened once when there is a device and no earlier attempt
        /// marked it missing. This can still return null.
        /// </summary>
        public ICanEdsFile EDSFile
        {
            get
            {
                if (_EdsFile == null && _device != null && !_bFileMissing)
                    OpenEdsFile();
                return _EdsFile;
            }
        }

        /// <summary>
        /// Sets the type fields of item from the EDS data-type code. Standard sizes get an
        /// eDataType; 24-, 40-, 48- and 56-bit integers become byte arrays with an explicit
        /// uiBitSize and sDataType. The module-aware lookup is used when the file implements
        /// ICanEdsFile5; otherwise iModule and bExtendedObj are ignored.
        /// </summary>
        public void GetDataType(ODObject item, int iIndex, int iSubIndex, int iModule, bool bExtendedObj)
        {
            int nType;
            if (EDSFile is ICanEdsFile5)
                nType = (EDSFile as ICanEdsFile5).GetDataTypeIndex(iIndex, iSubIndex, iModule, bExtendedObj);
            else
                nType = EDSFile.GetDataTypeIndex(iIndex, iSubIndex);
            
            if (item == null)
                item = new ODObject();
            switch (nType)
            {
                case TYPE_BOOLEAN:
                    item.eDataType = TypeClass.Bit;
                    break;
                case TYPE_INTEGER8:
                    item.eDataType = TypeClass.SInt;
                    break;
                case TYPE_INTEGER16:
                    item.eDataType = TypeClass.Int;
                    break;
                case TYPE_INTEGER32:
                    item.eDataType = TypeClass.DInt;
                    break;
                case TYPE_UNSIGNED8:
                    item.eDataType = TypeClass.USInt;
                    break;
                case TYPE_UNSIGNED16:
                    item.eDataType = TypeClass.UInt;
                    break;
                case TYPE_UNSIGNED32:
                    item.eDataType = TypeClass.UDInt;
                    break;
                // Odd widths have no elementary type here, so they are held as arrays of 8-bit
                // elements. For example, code 16 gives uiBitSize 24 and ARRAY [1..3] OF SINT.
                case TYPE_INTEGER24:
                    item.uiBitSize = 24;
                    item.sDataType = "ARRAY [1..3] OF SINT";
                    break;
                case TYPE_UNSIGNED24:
                    item.uiBitSize = 24;
                    item.sDataType = "ARRAY [1..3] OF USINT";
                    break;
                case TYPE_REAL32:
                    item.eDataType = TypeClass.Real;
                    break;
                case TYPE_REAL64:
                    item.eDataType = TypeClass.LReal;
                    break;
                case TYPE_INTEGER64:
                    item.eDataType = TypeClass.LInt;
                    break;
                case TYPE_UNSIGNED64:
                    item.eDataType = TypeClass.ULInt;
                    break;
                case TYPE_INTEGER40:
                    item.uiBitSize = 40;
                    item.sDataType = "ARRAY [1..5] OF SINT";
                    break;
                case TYPE_UNSIGNED40:
                    item.uiBitSize = 40;
                    item.sDataType = "ARRAY [1..5] OF USINT";
                    break;
                case TYPE_INTEGER48:
                    item.uiBitSize = 48;
                    item.sDataType = "ARRAY [1..6] OF SINT";
                    break;
                case TYPE_UNSIGNED48:
                    item.uiBitSize = 48;
                    item.sDataType = "ARRAY [1..6] OF USINT";
                    break;
                case TYPE_INTEGER56:
                    item.uiBitSize = 56;
                    item.sDataType = "ARRAY [1..7] OF SINT";
                    break;
                case TYPE_UNSIGNED56:
                    item.uiBitSize = 56;
                    item.sDataType = "ARRAY [1..7] OF USINT";
                    break;
                case TYPE_TIME_OF_DAY:
                    item.eDataType = TypeClass.TimeOfDay;
                    break;
                // Stored by type name with a 48-bit size instead of an eDataType.
                case TYPE_TIME_DIFFERENCE:
                    item.uiBitSize = 48;
                    item.sDataType = "TIME_DIFFERENCE";
                    break;
                // Unknown codes leave size 0 and an empty type name. CreateObjectDirectory skips
                // extended sub-entries whose size is 0.
                default:
                    item.uiBitSize = 0;
                    item.sDataType = "";
                    break;
            }
        }

        /// <summary>
        /// Builds one dictionary entry through the module-aware interface, falling back to the
        /// two-argument overload when the file lacks ICanEdsFile5. A null module means a local
        /// object and is passed on as module id -1.
        /// </summary>
        private ODObject GetItemData(int iIndex, int iSubIndex,RemoteModules module, bool bExtendedObj)
        {
            if (!(EDSFile is ICanEdsFile5))
                return GetItemData(iIndex, iSubIndex);

            ICanEdsFile5 EDSFile5 = EDSFile as ICanEdsFile5;
            ODObject item = new ODObject();
            int iModuleID = -1;
            if (module != null)
                iModuleID = (int)module.uiModuleID;
            string sObjName = EDSFile5.GetObjectName(iIndex, iSubIndex, iModuleID, bExtendedObj);
            // An extended entry uses its own name as group name. A simple object (sub-index below
            // 0) has no group name. A sub-entry takes the name of its parent, read at sub-index
            // -1.
            if (bExtendedObj)
                item.sGroupName = sObjName;
            else if (iSubIndex < 0)
                item.sGroupName = null;
            else
                item.sGroupName = EDSFile5.GetObjectName(iIndex, -1, iModuleID, false);
            // Adds the module's configuration name to the display name, so object name X under
            // module configuration M becomes "X : M".
            if (module != null)
                sObjName = sObjName + " : " + module.stConfigName;
            item.sName = sObjName;
            item.uiIndex = (uint)iIndex;
            item.bIsMappable = EDSFile5.GetPDOMapping(iIndex, iSubIndex, iModuleID, bExtendedObj);
            item.eAccessRights = (EdsFiles.AccessType)EDSFile5.GetAccessType(iIndex, iSubIndex, iModuleID, bExtendedObj);

            GetDataType(item, iIndex, iSubIndex, iModuleID, bExtendedObj);

            item.sDefault = EDSFile5.GetDefaultValue(iIndex, iSubIndex, iModuleID, bExtendedObj); ;
            // An empty or blank default becomes "0"; anything else is rewritten from C-style
            // literals into IEC form.
            if (String.IsNullOrWhiteSpace(item.sDefault))
                item.sDefault = "0";
            else
            {
                // Hex is replaced first, so "0x1A" becomes "16#1A" and "0x10" becomes "16#10",
                // which is then not mistaken for octal. A leading 0 followed by a digit marks
                // octal, so "017" becomes "8#17". "0" alone and "0.5" stay unchanged.
                item.sDefault = item.sDefault.ToUpperInvariant().Replace("0X", "16#");
                if ((item.sDefault.StartsWith("0")) && (item.sDefault.Length > 1) && (Char.IsNumber(item.sDefault[1])))
                {
                    item.sDefault = "8#" + item.sDefault.Substring(1);
                }
            }
            // Value, low limit and high limit get the same hex and octal rewriting as the default,
            // but an empty string stays empty instead of becoming "0".
            item.sValue = EDSFile5.GetValue(iIndex, iSubIndex, iModuleID, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");
            if ((item.sValue.StartsWith("0")) && (item.sValue.Length > 1) && (Char.IsNumber(item.sValue[1])))
            {
                item.sValue = "8#" + item.sValue.Substring(1);
            }
            item.sLowLimit=EDSFile5.GetLowLimitString(iIndex, iSubIndex, iModuleID, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");
            if ((item.sLowLimit.StartsWith("0")) && (item.sLowLimit.Length > 1) && (Char.IsNumber(item.sLowLimit[1])))
            {
                item.sLowLimit = "8#" + item.sLowLimit.Substring(1);
            }
            item.sHighLimit = EDSFile5.GetHighLimitString(iIndex, iSubIndex, iModuleID, bExtendedObj).ToUpperInvariant().Replace("0X", "16#");
            if ((item.sHighLimit.StartsWith("0")) && (item.sHighLimit.Length > 1) && (Char.IsNumber(item.sHighLimit[1])))
            {
                item.sHighLimit = "8#" + item.sHighLimit.Substring(1);
            }
            
            // Sub-index -1 stands for a simple object and is stored as 0, only after every lookup
            // above has used -1.
            if (iSubIndex == -1)
                iSubIndex = 0;
            item.usSubIndex = (ushort)iSubIndex;
            
            return item;
        }

        /// <summary>
        /// Fallback when the file lacks ICanEdsFile5, so module and extended flags do not apply.
        /// Names come from ICanEdsFile2 if present, otherwise from parameter names. Without
        /// ICanEdsFile2 the default is "0" and value and limits are null.
        /// </summary>
        private ODObject GetItemData(int iIndex, int iSubIndex)
        {
            ODObject item = new ODObject();
            item.uiIndex = (uint)iIndex;
            
            ICanEdsFile2 EDSFile2 = EDSFile as ICanEdsFile2;
            if (EDSFile2 != null)
                item.sGroupName = EDSFile2.GetObjectName(iIndex, -1);
            else
                item.sGroupName = EDSFile.GetParameterName(iIndex, -1);
            item.bIsMappable = EDSFile.GetPDOMapping(iIndex, iSubIndex);
            item.eAccessRights = (EdsFiles.AccessType)EDSFile.GetAccessType(iIndex, iSubIndex);

            GetDataType(item, iIndex, iSubIndex, -1, false);
  
            item.sDefault = EDSFile2 != null ? EDSFile2.GetDefaultValue(iIndex, iSubIndex) : null;
            if (String.IsNullOrWhiteSpace(item.sDefault))
                item.sDefault = "0";
            else
            {
                item.sDefault = item.sDefault.ToUpperInvariant().Replace("0X", "16#");
                if ((item.sDefault.StartsWith("0")) && (item.sDefault.Length > 1) && (Char.IsNumber(item.sDefault[1])))
                {
                    item.sDefault = "8#" + item.sDefault.Substring(1);
                }
            }

            // Null when ICanEdsFile2 is missing, hence the null check before the octal test.
            item.sValue = EDSFile2 != null ? EDSFile2.GetValue(iIndex, iSubIndex).ToUpperInvariant().Replace("0X", "16#") : null;
            if ((item.sValue != null) && (item.sValue.StartsWith("0")) && (item.sValue.Length > 1) && (Char.IsNumber(item.sValue[1])))
            {
                item.sValue = "8#" + item.sValue.Substring(1);
            }

            if (EDSFile2 != null)
                item.sName = EDSFile2.GetObjectName(iIndex, iSubIndex);
            else
                item.sName = EDSFile.GetParameterName(iIndex, iSubIndex);
            // Runs after the name lookups so they still see -1. The limits below are then read at
            // sub-index 0.
            if (iSubIndex == -1)
            {
                iSubIndex = 0;
                item.sGroupName = null;
            }

            // Limits are integers turned into decimal strings, so they are not rewritten into 16#
            // or 8# form as in the module-aware overload.
            item.sHighLimit = EDSFile2 != null ? EDSFile2.GetHighLimit(iIndex, iSubIndex).ToString() : null;
            item.sLowLimit = EDSFile2 != null ? EDSFile2.GetLowLimit(iIndex, iSubIndex).ToString() : null;

            item.usSubIndex = (ushort)iSubIndex;
            return item;
        }

        /// <summary>
        /// Appends the entry to the list kept for its index, creating that list on first use.
        /// Entries of one index stay in the order they are added.
        /// </summary>
        private void AddObject(int iIndex, int iSubIndex, RemoteModules module)
        {
            ODObject item = GetItemData(iIndex, iSubIndex, module, false);
            ArrayList items = _OD.GetObject(iIndex);
            if (items == null)
            {
                items = new ArrayList();
                _OD.AddObject(iIndex, items);
            }
            items.Add(item);
        }

        /// <summary>
        /// Builds the object dictionary once and keeps it in _OD; returns null when no EDS file
        /// could be opened. Submodules are loaded before the buffer lookup because that lookup is
        /// keyed on Modules.
        /// </summary>
        public ObjectDictionary CreateObjectDirectory()
        {
            int i, j, iTotCount, iModCount, iModuleId;
            
            if (EDSFile == null)
            {
                return null;
            }
            if (_OD != null)
                return _OD;

            if (EDSFile.HasModules == true && EDSFile.Modules.Count > 0)
            {
                // Fills the base class's module list from the device; Modules and the submodule
                // loop below depend on it.
                LoadSubModules(_device);
            }
            // A dictionary already built for the same file and module set is reused without
            // rebuilding.
            _OD = EDSBuffer.GetObjectDictionary(EDSFile, Modules);
            if (_OD != null)
                return _OD;
            CANConfigurationManager MyCANopenConfigManager = new CANConfigurationManager();
            IDeviceObject dev = this.Device;

            // A granularity of 0 is raised to 1 before the dictionary is created.
            uint iGranularity = MyCANopenConfigManager.ReadGranularity(dev);
            _OD = new ObjectDictionary((uint)((iGranularity > 0 ? iGranularity : 1)));
            _OD.EDSFile = EDSFile;
            // The new, still empty dictionary is registered in the buffer before it is filled
            // below.
            EDSBuffer.SaveToBuffer(EDSFile, Modules, _OD);

            // local objects
            iTotCount = EDSFile.NbrSupportedObjects;
            // Object numbers run from 1 to the supported-object count. Each one is turned into an
            // index by searching 0x0000..0xFFFF.
            for (i = 1; i <= iTotCount; i++)
            {
                int iIndex =(int) EDSFile.GetObjectIndexInRange(0x0000, 0xFFFF, i);
                // With gaps allowed, every sub-index below usSubNum is tested with HasObject, and
                // missing ones are skipped.
                int usSubNum = EDSFile.GetSubNumber(iIndex, true);
                for (j = 0; j < usSubNum; j++)
                {
                    if (EDSFile.HasObject(iIndex, j) == true)
                    {
                        AddObject(iIndex, j, null);
                    }
                }
                // No sub-entries means a simple object, added at sub-index -1 and stored as 0.
                if (usSubNum == 0 && EDSFile.HasObject(iIndex, -1) == true)
                {
                    AddObject(iIndex, -1, null);
                }
            }

            // remote objects
            ICanEdsFile5 EDSFile5 = EDSFile as ICanEdsFile5;
            // Module objects need the module-aware interface and at least one module; otherwise
            // only local objects are returned.
            if (EDSFile5 == null || EDSFile5.HasModules == false || EDSFile5.Modules.Count <= 0)
            {
                return _OD;
            }
            int iSubCount = GetSubModuleCount;
            for (int k = 0; k < iSubCount; k++)
            {
                RemoteModules module = GetSubModule(k);
                iModuleId = (int)module.uiModuleID;
                // fixed objects
                iTotCount = EDSFile5.GetNrOfFixedObjects(iModuleId);
                // Fixed objects of each module: an index already in the dictionary is skipped, so
                // whatever was added first under that index, local or from an earlier module, is
                // kept.
                for (i = 1; i <= iTotCount; i++)
                {
                    int iNum = EDSFile5.GetFixedObjectModule(iModuleId, i);
                    if (iNum > 0 && EDSFile5.HasObject(iNum, -1, iModuleId, false))
                    {
                        if (_OD.GetObject(iNum) == null)
                        {
                            // A fixed object without sub-entries is added once as a simple object.
                            int usSubNum = EDSFile5.GetSubNumber(iNum, iModuleId, true);
                            if (usSubNum > 0)
                            {
                                for (j = 0; j < usSubNum; j++)
                                {
                                    if (EDSFile5.HasObject(iNum, j, iModuleId, false) == true)
                                    {
                                        AddObject(iNum, j, module);
                                    }
                                }
                            }
                            else
                            {
                                AddObject(iNum, -1, module);
                            }
                        }
                    }
                }
                // extended objects
                iTotCount = EDSFile.GetNrOfSupportedObjects(iModuleId);
                // Extended objects listed for this module id count only if they have an extended
                // sub-index 1. Their sub-entries are then shared out to the module.
                for (i = 1; i <= iTotCount; i++)
                {
                    int lIndex = EDSFile.GetObjectIndexModule(iModuleId, i);
                    if (lIndex > 0 && EDSFile5.HasObject(lIndex, 1, iModuleId, true))
                    {
                        bool bInBit;
                        // iModCount is how many slots the module takes at this index. bInBit says
                        // whether each slot is one bit of a shared sub-entry or a whole sub-entry.
                        iModCount = EDSFile.GetObjectModuleCount(iModuleId, lIndex, out bInBit);
                        if (iModCount > 0)
                        {
                            ODObject item;
                            ArrayList date;
                            if (bInBit == true)
                            {
                                // each bit defines a module
                                uint uiRestModCount;
                                uint uiFreeNr;
                                uiRestModCount = (uint)iModCount;
                                // Gets the entry list that still has room, possibly at a higher
                                // index. Its last element is the latest sub-entry, or just the sub
                                // 0 header.
                                date = GetNextFreeExtendedObject(module, lIndex);
                                if (date != null)
                                {
                                    item = (ODObject)date[date.Count - 1];
                                    // When the last entry is not extended, for example a fresh sub
                                    // 0 header, the first extended sub-entry is created at the
                                    // next sub-index. It takes the group name and index of the
                                    // list, which can differ from lIndex when the list moved to a
                                    // higher index.
                                    if (item.IsExtendedObject == false)
                                    {
                                        ODObject newitem = GetItemData(lIndex, item.usSubIndex + 1, module, true);
                                        newitem.sGroupName = item.sGroupName;
                                        newitem.uiIndex = item.uiIndex;
                                        newitem.ExtendedObjectInfo = new ExtendedObject();
                                        if (newitem.uiBitSize == 0)
                                        {
                                            // Zero-size sub-entries come from unknown data types.
                                            // Debug builds report index and sub-index, and then
                                            // this index is skipped for the module.
                                            Debug.Assert(newitem.uiBitSize != 0, String.Format("Object dictionary entry with zero length 0x{0:X4}:sub{1:X2}", newitem.uiIndex, newitem.usSubIndex));
                                            continue;
                                        }
                                        date.Add(newitem);
                                        item = newitem;
                                    }
                                    if (item.uiBitSize == 0)
                                    {
                                        Debug.Assert(item.uiBitSize != 0, String.Format("Object dictionary entry with zero length 0x{0:X4}:sub{1:X2}", item.uiIndex, item.usSubIndex));
                                        continue;
                                    }
                                    // Packs the module's bits into sub-entries: each pass either
                                    // fills the free bits of the current sub-entry or, when none
                                    // are free, appends the next one. For example, with 10 bits an
                                    // empty 8-bit sub-entry first takes bits 0..7; once its
                                    // uiCurrentBitSize reaches 8, a new sub-entry is appended and
                                    // takes bits 0..1.
                                    do
                                    {
                                        uiFreeNr = item.uiBitSize - item.ExtendedObjectInfo.uiCurrentBitSize;
                                        // The number placed this pass is the smaller of the bits
                                        // still to place and the bits still free.
                                        uint uiNewBitCount = (uiRestModCount > uiFreeNr ? uiFreeNr : uiRestModCount);
                                        if (uiFreeNr == 0)
                                        {
                                            date = GetNextFreeExtendedObject(module, lIndex);
                                            // No list with room is left, so the remaining bits of
                                            // this module are not placed.
                                            if (date == null) break;
                                            item = (ODObject)date[date.Count - 1];
                                            ODObject newitem;
                                            newitem = GetItemData(lIndex, item.usSubIndex + 1, module, true);
                                            newitem.sGroupName = item.sGroupName;
                                            newitem.uiIndex = item.uiIndex;
                                            newitem.ExtendedObjectInfo = new ExtendedObject();
                                            if (newitem.uiBitSize == 0)
                                            {
                                                Debug.Assert(newitem.uiBitSize != 0, String.Format("Object dictionary entry with zero length 0x{0:X4}:sub{1:X2}", newitem.uiIndex, newitem.usSubIndex));
                                                break;
                                            }
                                            date.Add(newitem);
                                            item = newitem;
                                        }
                                        else
                                        {
                                            ModuleMappingInfo mappingInfo = new ModuleMappingInfo();
                                            // A new range starts right after the last mapped one:
                                            // after 0..2, three more bits give 3..5.
                                            if (item.ExtendedObjectInfo.ModuleInfo.Count > 0)
                                            {
                                                mappingInfo.uiStartBit = item.ExtendedObjectInfo.ModuleInfo[item.ExtendedObjectInfo.ModuleInfo.Count - 1].uiEndBit + 1;
                                                mappingInfo.uiEndBit = mappingInfo.uiStartBit + uiNewBitCount - 1;
                                            }
                                            else
                                            {
                                                mappingInfo.uiStartBit = 0;
                                                mappingInfo.uiEndBit = uiNewBitCount - 1;
                                            }
                                            mappingInfo.module = module;
                                            item.ExtendedObjectInfo.ModuleInfo.Add(mappingInfo);
                                            // The loop ends once every bit of this module is
                                            // placed. uiNewBitCount is never 0 here, because
                                            // uiFreeNr and uiRestModCount are both above 0.
                                            uiRestModCount -= uiNewBitCount;
                                        }
                                    } while (uiRestModCount > 0);
                                }
                            }
                            else
                            {
                                // Whole-entry mode: each of the iModCount slots appends one new
                                // sub-entry mapped entirely to this module, bits 0 to size-1.
                                // Zero-size entries are not added, and the loop stops when no list
                                // has room.
                                for (int k1 = iModCount, iMod = 0; iMod < k1; iMod++)
                                {
                                    date = GetNextFreeExtendedObject(module, lIndex);
                                    if (date == null)
                                    {
                                        break;
                                    }
                                    item = (ODObject)date[date.Count - 1];
                                    // EDS data is read at lIndex, while the stored index follows
                                    // the list actually returned.
                                    ODObject newitem = GetItemData(lIndex, item.usSubIndex + 1, module, true);
                                    if (newitem != null && newitem.uiBitSize != 0)
                                    {
                                        ModuleMappingInfo mappingInfo = new ModuleMappingInfo();
                                        mappingInfo.uiStartBit = 0;
                                        mappingInfo.uiEndBit = (uint)(newitem.uiBitSize - 1);
                                        mappingInfo.module = module;
                                        newitem.sGroupName = item.sGroupName;
                                        newitem.uiIndex = item.uiIndex;
                                        newitem.ExtendedObjectInfo = new ExtendedObject();
                                        newitem.ExtendedObjectInfo.ModuleInfo.Add(mappingInfo);
                                        date.Add(newitem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return _OD;
        }

        /// <summary>
        /// Returns the entry list at index that can take another sub-entry, creating it with a sub
        /// 0 header when the index is empty. The per-list limit comes from GetObjectExtendInfo when
        /// the file implements ICanEdsFile7. A value in 1..255 is the limit and allows moving on to
        /// following indices once a list is full; 0 or less means 255 entries and no moving on.
        /// </summary>
        private ArrayList GetNextFreeExtendedObject(RemoteModules module, int index)
        {
            int iExt = 0;
            if (EDSFile is ICanEdsFile7)
                iExt = (EDSFile as ICanEdsFile7).GetObjectExtendInfo((int)module.uiModuleID, index);
            // Values over 0xFF are capped at 255 but still allow moving on, since bIncrementIndex
            // only checks iExt > 0.
            int limit = (iExt <= 0 || iExt > 0xFF ? 0xFF : iExt);
            bool bIncrementIndex = iExt > 0;
            // Header for sub-index 0, built from EDS data and then reduced to a non-mappable USINT
            // with no access rights and empty default and value. It is used only when a new list
            // is created.
            ODObject byte3 = GetItemData(index, 0, module, true);
            byte3.bIsMappable = false;
            byte3.eAccessRights = 0;
            byte3.eDataType = TypeClass.USInt;
            byte3.sDefault = "";
            byte3.sValue = "";
            ArrayList vec = null;
            // Example with iExt 4: index 0x2000 holding 4 entries is full, so 0x2001 is tried, and
            // if that index is empty a new list with just the header is returned. The scan stops
            // at 0xFFFF and returns null when every list up to there is full.
            while (vec == null)
            {
                vec = _OD.GetObject(index);
                if (vec == null)
                {
                    // The header takes the index actually used, not the one first asked for.
                    byte3.uiIndex = (uint)index;
                    vec = new ArrayList();
                    vec.Add(byte3);
                    _OD.AddObject(index, vec);
                    break;
                }
                else if (vec.Count < limit) break;
                else
                {
                    vec = null;
                    // Without a per-file limit, a full list ends the search with null.
                    if (!bIncrementIndex) break;
                    if (index >= 0xFFFF) break;
                    index++;
                }
            }

            return vec;
        }
    }
}
