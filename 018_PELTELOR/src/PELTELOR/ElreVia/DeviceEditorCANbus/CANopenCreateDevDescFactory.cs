/*
 * Turns the information an FDT DTM reports about a CANopen device into a device description
 * written to a stream, and returns the folder of the EDS file the DTM names.
 * CreateDtmCANopenDevice first gathers identity data: the EDS path embedded in the DTM's device
 * type XML, plus the vendor, product and revision numbers read from that EDS and any tool library
 * sections in it. It then settles the device identification from the DTM's identity XML, falling
 * back to the DTM's type id or device name. Through the builder it adds strings, icon and image
 * files, one CANopen child connector with required libraries, parameter sections, SDO entries
 * drawn from the EDS, editor pages and DTM attributes. It serializes everything into the given
 * stream only at the end, and any exception escaping the outer block makes the method return an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

    /// <summary>
    /// Factory, control the import of a DFD file and creates a device description files for imported device description
    /// </summary>
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
    {
        /// <summary>
        /// Creates device description for importing of a dtm
        /// </summary>
        /// <param name="stream">Stream of device description</param>
        /// <param name="infoex">IDtmInformationexchange</param>
        /// <param name="nIndex">Device index</param>
        public string CreateDtmCANopenDevice(Stream stream, IDtmInformationExchange infoex, int nIndex)
        {
            // The whole build sits in one try, and nothing reaches the stream before
            // BuildDeviceDescription near the end. An empty return therefore means either that a
            // step threw or that the DTM named no EDS path.
            try
            {
                // The three namespaces are set here, before any string, type or file reference is
                // added below.
                IBuilder2 clsBuilder = APEnvironment.CreateDeviceDescriptionBuilder();
                clsBuilder.SetStringsNamespace(PREFIX_LOCAL);
                clsBuilder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
                clsBuilder.SetFilesNamespace(PREFIX_LOCAL);

                //Check EDS-File
                string sEdsFile = "";
                // Stays null when the device type XML holds no EDS path or reading the EDS fails;
                // the EDS file reference and the supported-functions section below test it for
                // null.
                EdsFiles.CanEdsFile clsEdsFile = null;
                IBuilderDeviceIdentification clsDevId = null;
                // These strings stay empty if the EDS is not read. Empty vendor, product and
                // revision values later skip their parameters, and an empty version lets the DTM
                // identity XML or the DTM itself supply one.
                String szSoftwareVersion = "";
                String szVendorNumber = "";
                String szProductNumber = "";
                String szProductRevision = "";
                // Valid libraries from the EDS tool sections. Whether this list is empty also
                // decides the base FB instance name below.
                List<AdditionalLibrary> lstLibs = new List<AdditionalLibrary>(1);

                // Every tool section found, whether its library is valid or not; the SDO part
                // below reads send lists and timeouts from these.
                List<IniSection> lstLibSections = new List<IniSection>();

                string sDeviceName = infoex.DeviceName;
                // Characters not allowed in file names or paths become underscores, so 'Pump/A'
                // gives 'Pump_A'. The cleaned name is used in the warning, the devicename string
                // and the fallback identification.
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    sDeviceName = sDeviceName.Replace(invalidChar.ToString(), "_");
                }
                foreach (char invalidChar in Path.GetInvalidPathChars())
                {
                    sDeviceName = sDeviceName.Replace(invalidChar.ToString(), "_");
                }

                // Errors while locating or reading the EDS are swallowed here. Values set before
                // the failure are kept, so a device is still built from the DTM data alone.
                try
                {
                    IniFile iniFile = new IniFile();
                    // The EDS path is taken as the first quoted value after the text
                    // deviceTypeInformation. For deviceTypeInformation="C:\eds\dev.eds", nStart
                    // moves past the opening quote, nStop finds the closing one, and the substring
                    // is C:\eds\dev.eds. The test is > 0, so a match at position 0 counts as
                    // absent.
                    int nStart = infoex.FdtDeviceTypeXml.IndexOf("deviceTypeInformation");
                    if (nStart > 0)
                    {
                        UInt32 nRevision = 0;
                        nStart = infoex.FdtDeviceTypeXml.IndexOf("\"", nStart) + 1;
                        int nStop = infoex.FdtDeviceTypeXml.IndexOf("\"", nStart);
                        sEdsFile = infoex.FdtDeviceTypeXml.Substring(nStart, nStop - nStart);

                        clsEdsFile = new EdsFiles.CanEdsFile(sEdsFile);
                        szSoftwareVersion = clsEdsFile.DeviceVersion;
                        // The same out variable is reused for revision, vendor and product number,
                        // and each is turned into decimal text right after its call.
                        clsEdsFile.GetProductRevision(out nRevision);
                        szProductRevision = nRevision.ToString();
                        clsEdsFile.GetVendorNumber(out nRevision);
                        szVendorNumber = nRevision.ToString();
                        clsEdsFile.GetProductNumber(out nRevision);
                        szProductNumber = nRevision.ToString();
                        // The EDS is also loaded as a plain INI file so its tools and toolN
                        // sections can be read by name.
                        iniFile.Load(sEdsFile);
                        
                        int nToolCount = 0;
                        IniSection tls = null;
                        // The tools section's items entry gives the number of tool sections. A
                        // missing section, key or non-numeric value leaves the count at 0, and no
                        // tools are read.
                        if ((tls = iniFile.ReadSection("tools")) != null)
                        {
                            IniSectionEntry ise = tls.GetSectionEntry("items");
                            if (ise != null)
                                Int32.TryParse(ise.GetValue(), out nToolCount);
                        }
                        // Sections are named tool1 to toolN, and a missing one is skipped without
                        // stopping the loop. For example, items=2 with only tool2 present adds one
                        // section.
                        for (int nItem = 0; nItem < nToolCount; nItem++)
                        {
                            IniSection sec = null;
                            if ((sec = iniFile.ReadSection("tool" + (nItem + 1))) != null)
                            {
                                lstLibSections.Add(sec);
                                AdditionalLibrary sLib = new AdditionalLibrary(sec);
                                // Only libraries that report IsValid become required libraries,
                                // but the section itself was already kept above for its SDO
                                // settings.
                                if (sLib.IsValid)
                                    lstLibs.Add(sLib);
                            }

                        }
                    }
                }
                catch
                {
                }

                // A missing EDS file only adds a warning to the message storage; the import goes
                // on.
                if (!AuthFile.Exists(sEdsFile))
                {
                    CANbusMessage Msg = new CANbusMessage("[" + sDeviceName + "] " + Strings.Error_MissingEds, Core.Messages.Severity.Warning);
                    APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, Msg);
                }

                // Set only when a PRODUCT CODE value was appended and parsed as a number.
                // Otherwise the fallback identification below replaces whatever this block
                // produced.
                bool blFoundProductCode = false;
                if (!String.IsNullOrEmpty(infoex.FdtXmlType))
                {
                    try
                    {
                        string sPrefixFDT = string.Empty;
                        string sValue = string.Empty;

                        XmlDocument clsXml = new XmlDocument();
                        clsXml.LoadXml(infoex.FdtXmlType);

                        // The FDT element's prefix for the DTM identity schema namespace is looked
                        // up so attribute names can be qualified. A prefix fdt makes the lookups
                        // below use fdt:value and fdt:protocolSpecificName, while an empty prefix
                        // leaves them unqualified.
                        sPrefixFDT = clsXml.GetElementsByTagName("FDT")[0].GetPrefixOfNamespace("x-schema:DTMIdentSchema.xml");
                        if (sPrefixFDT != string.Empty)
                            sPrefixFDT = sPrefixFDT + ":";
                        // The manufacturer id starts the identification string. A missing
                        // IdManufacturer element or value attribute throws and skips the rest of
                        // this block.
                        sValue = clsXml.GetElementsByTagName("IdManufacturer")[0].Attributes[sPrefixFDT + "value"].Value;

                        foreach (XmlNode clsNode in clsXml.GetElementsByTagName("IdValue"))
                        {
                            XmlAttribute clsAttribute = clsNode.Attributes[sPrefixFDT + "protocolSpecificName"];
                            if (clsAttribute != null)
                            {
                                // Comparison is case-insensitive through ToUpperInvariant, so
                                // Product Code also matches.
                                if (clsAttribute.Value.ToUpperInvariant() == "PRODUCT CODE")
                                {
                                    // The product code is appended to the manufacturer value with
                                    // no separator: manufacturer 12 and product code 345 give
                                    // 12345. Convert.ToUInt64 throws on text that is not a decimal
                                    // number. That lands in the catch with blFoundProductCode
                                    // still false and clsDevId unset, so the fallback below takes
                                    // over.
                                    sValue = sValue + clsNode.Attributes[sPrefixFDT + "value"].Value;
                                    Convert.ToUInt64(sValue);   //check if string is a valid number
                                    blFoundProductCode = true;
                                }
                                else if (szSoftwareVersion == string.Empty && clsAttribute.Value.ToUpperInvariant() == "REVISION NUMBER")
                                {
                                    XmlAttribute clsAttVersion = clsNode.Attributes[sPrefixFDT + "value"];
                                    if (clsAttVersion != null)
                                        szSoftwareVersion = "Revision=" + clsAttVersion.Value;
                                }
                            }
                        }
                        // If neither the EDS nor an IdValue gave a version, the DTM's software and
                        // hardware revisions are combined, for example SoftwareVersion=1.2
                        // HardwareVersion=3. With only a hardware revision, the text starts with a
                        // space.
                        if (szSoftwareVersion == string.Empty)
                        {
                            if (!String.IsNullOrEmpty(infoex.SoftwareRevision))
                                szSoftwareVersion = "SoftwareVersion=" + infoex.SoftwareRevision;
                            if (!String.IsNullOrEmpty(infoex.HardwareRevision))
                                szSoftwareVersion = szSoftwareVersion + " HardwareVersion=" + infoex.HardwareRevision;
                        }
                        // When no PRODUCT CODE node matched, this still runs with the manufacturer
                        // value alone. Because blFoundProductCode stays false, the fallback below
                        // then replaces this identification.
                        clsDevId = clsBuilder.CreateDeviceIdentification(
                            CANConstants.REMOTE_DEVICE, CANConstants.REMOTE_DEVICE + "-" + sValue, szSoftwareVersion);
                    }
                    catch  
                    {
                    }
                }
                if (!blFoundProductCode)
                {
                    // The DTM's version is the last source for the version string.
                    if(szSoftwareVersion == string.Empty)
                        szSoftwareVersion = infoex.Version;

                    // Without a device type id, the device name up to ' (' is used, so 'MyDev
                    // (V2)' gives 'MyDev'. The cut needs nPos > 1, so a name whose ' (' starts at
                    // index 0 or 1 is kept whole.
                    if (infoex.DeviceTypeId == string.Empty)
                    {
                        string s = sDeviceName;
                        int nPos = s.IndexOf(" (");
                        if(nPos > 1)
                            s =  s.Substring(0, nPos);

                        s = CANConstants.REMOTE_DEVICE + "-" + s;

                        clsDevId = clsBuilder.CreateDeviceIdentification(CANConstants.REMOTE_DEVICE, s, szSoftwareVersion);
                    }
                    else
                        clsDevId = clsBuilder.CreateDeviceIdentification(CANConstants.REMOTE_DEVICE,
                           CANConstants.REMOTE_DEVICE + "-" + infoex.DeviceTypeId, szSoftwareVersion);
                }

                //add references to common stuff
                IBuilderStringRef clsDeviceName = clsBuilder.AddStringRef(LANG_EN, "devicename", sDeviceName);
                // The type description names the DTM the device was imported from.
                string sDescription = "CANopen device imported from DTM: " + infoex.DtmName;
                IBuilderStringRef clsDescription = clsBuilder.AddStringRef(LANG_EN, "typedevicedescription", sDescription);
                IBuilderStringRef clsVendor = clsBuilder.AddStringRef(LANG_EN, "vendor", infoex.Vendor);
                IBuilderFileRef clsFileRefDeviceIcon = null;
                IBuilderFileRef clsFileRefDeviceImage = null;
                // Icon and image are written to fixed file names in the temp directory and then
                // referenced. FileMode.Create replaces them on each import, and with no temp
                // directory neither file is added.
                if (!String.IsNullOrEmpty(GetTempDirectory()))
                {
                    if (infoex.Icon != null)
                    {
                        // Icon and image each have their own try, so a failing icon save does not
                        // stop the image.
                        try
                        {
                            string sIconFileName = Path.Combine(GetTempDirectory(), "DeviceIcon.ico");
                            using (AuthFileStream fileStream = new AuthFileStream(sIconFileName, FileMode.Create))
                            {
                                infoex.Icon.Save(fileStream);
                            }
                            clsFileRefDeviceIcon = clsBuilder.AddFileRef(LANG_EN, PREFIX_LOCAL, "DeviceIcon", sIconFileName);
                        }
                        catch  
                        {
                        }
                    }
                    try
                    {
                        if (infoex.Bitmap != null)
                        {
                            string sImgFileName = Path.Combine(GetTempDirectory(), "DeviceImage.bmp");
                            using (AuthFileStream fileStream = new AuthFileStream(sImgFileName, FileMode.Create))
                            {
                                // The bitmap is saved in its own RawFormat even though the file is
                                // named .bmp.
                                infoex.Bitmap.Save(fileStream, infoex.Bitmap.RawFormat);
                            }
                            clsFileRefDeviceImage = clsBuilder.AddFileRef(LANG_EN, PREFIX_LOCAL, "DeviceImage", sImgFileName);
                        }
                    }
                    catch  
                    {
                    }
                }

                //prepare eds-file
                IBuilderFileRef clsFileRefCommonEds = null;
                if (clsEdsFile != null)
                    clsFileRefCommonEds = clsBuilder.AddFileRef(LANG_EN, PREFIX_LOCAL, "EDSFile", clsEdsFile.GetFileName());

                // Device info takes the string and file references made above; an icon or image
                // reference left null is passed as it is.
                IBuilderDeviceInfo clsDevInfo = clsBuilder.CreateDeviceInfo(clsDeviceName, clsDescription, clsVendor, string.Empty, clsFileRefDeviceImage, clsFileRefDeviceIcon);

                //create device with connecter (CharCAN-bus)
                IBuilderDevice2 clsDev = clsBuilder.CreateDevice2(false, clsDevId, clsDevInfo);

                // Slot adapter 1 is the adapter the CANopen connector below is attached to.
                IBuilderSlotAdapter clsSlot = clsDev.CreateSlotAdapter(1, false);

                // The EDS reference is registered under FILEKEY_COMMON_EDS, and only when an EDS
                // was read.
                if (clsFileRefCommonEds != null)
                    clsDevInfo.AddFileRef(CANConstants.FILEKEY_COMMON_EDS, clsFileRefCommonEds);

                //add [Device] no children            
                IBuilderConnector3 clsCon = (IBuilderConnector3)clsDev.AddConnector(CANConstants.REMOTE_DEVICE, "Common.CANopen", clsSlot);
                // The single CANopen connector is a child with id 1 and host path -1. Because id 1
                // is taken, the gateway parent connectors below count up from 2.
                clsCon.SetConnectorRole(ConnectorRole.Child);
                clsCon.SetExplicit(false);
                clsCon.SetHostPath(-1);
                clsCon.SetConnectorId(1);

                IBuilderStringRef clsIFName = clsBuilder.AddStringRef(LANG_EN, "interfaceName", "CANopen");
                clsCon.SetInterfaceName(clsIFName);

                string sRemoteDevFB = CANConstants.REMOTEDEVICE_FB_BASENAME;
                // When the EDS brings valid libraries, the base FB instance gets a _RemoteDevice
                // suffix. This leaves the plain base name for library FBs that give no instance
                // name of their own in the loop below.
                if (lstLibs.Count > 0)
                    sRemoteDevFB = CANConstants.REMOTEDEVICE_FB_BASENAME + @"_RemoteDevice";

                IBuilderExtendedDriverInfo3 clsDrvInfo = (IBuilderExtendedDriverInfo3)clsCon.SetExtendedDriverInfo(false);
                // The CAN configuration library is always required and carries the remote device
                // FB instance with its initialize method.
                IBuilderLib clsRequiredLib = clsDrvInfo.AddRequiredLib(CANConstants.REQUIREDLIB_CANCONFIG, CANConstants.REQUIREDLIB_VENDOR_3S, CANConstants.REQUIREDLIB_CANCONFIG_VERSION, CANConstants.REQUIREDLIB_CANCONFIG, CANConstants.REQUIREDLIB_CANCONFIG);
                IBuilderFB clsFBRemoteDevice = clsRequiredLib.AddFBInstance(CANConstants.REMOTEDEVICE_FB_NAME, sRemoteDevFB);
                clsFBRemoteDevice.SetInitialize(CANConstants.REMOTEDEVICE_FB_INITIALIZE_METHOD);
                
                // Each valid tool library becomes a further required library, given a placeholder
                // only when it names one. It gets one FB instance, whose init method is set only
                // if named.
                foreach (AdditionalLibrary lib in lstLibs)
                {
                    if (lib.LibPlaceholder == string.Empty)
                        clsRequiredLib = clsDrvInfo.AddRequiredLib(lib.LibName, lib.LibVendor, lib.LibVersion, lib.LibIdentifier);
                    else
                        clsRequiredLib = clsDrvInfo.AddRequiredLib(lib.LibName, lib.LibVendor, lib.LibVersion, lib.LibIdentifier, lib.LibPlaceholder);
                    if (lib.FbInstanceName == string.Empty)
                        clsFBRemoteDevice = clsRequiredLib.AddFBInstance(lib.FbName, CANConstants.REMOTEDEVICE_FB_BASENAME);
                    else
                        clsFBRemoteDevice = clsRequiredLib.AddFBInstance(lib.FbName, lib.FbInstanceName);
                    if (lib.FbInitMethod != string.Empty)
                        clsFBRemoteDevice.SetInitialize(lib.FbInitMethod);
                }

                // Runs before any parameter below is created with a localTypes: type name.
                CreateCANopenTypes(clsBuilder);

                //prepare general parameter-section
                IBuilderParameterSection clsSection = clsCon.AddParameterSection(
                    clsBuilder.AddStringRef(LANG_EN, "CANParameter", "CAN-Parameter"));
                IBuilderStringRef clsName = clsBuilder.AddStringRef(LANG_EN, "DeviceAddress", "DeviceAddress");
                // The node address parameter, id 1, defaults to 1, is writable offline and is
                // downloaded.
                IBuilderValueType clsType = clsBuilder.CreateValueType(CANConstants.CAN_RANGETYPE_NODEID);
                clsType.SetDefaultValue("1");

                IBuilderParameter2 clsParam;

                clsParam = (IBuilderParameter2)clsSection.AddParameter(1, CANConstants.CAN_RANGETYPE_NODEID, clsName, clsType);
                clsParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                clsParam.SetAttributeDownload(true);
                clsParam.SetAttributeFunctional(false);
                clsParam.SetDescription(clsName);

                clsName = clsBuilder.AddStringRef(LANG_EN, "GeneralOptions", "General Options");
                // General options are a flag set with every flag defaulting to FALSE; online the
                // parameter is read only.
                clsType = clsBuilder.CreateValueType("localTypes:FLAGS_Options");
                clsType.AddElementValue("FLAG_DCF_Write", "FALSE");
                clsType.AddElementValue("FLAG_CreateAllSDOs", "FALSE");
                clsType.AddElementValue("FLAG_Optional", "FALSE");
                clsType.AddElementValue("FLAG_NotInitialize", "FALSE");
                clsType.AddElementValue("FLAG_ResetNode", "FALSE");

                clsParam = (IBuilderParameter2)clsSection.AddParameter((int)CANConstants.CAN_DEVICE_GENERALOPTIONS, 
                    "localTypes:FLAGS_Options", clsName, clsType);
                clsParam.SetAttributeOnlineAccess(AccessRight.Read);

                if (clsEdsFile != null)
                {
                    // The supported-functions section is added only when the EDS reports the LSS
                    // master bit. The test masks that single bit, so other set bits do not matter.
                    if ((clsEdsFile.SupportedFunctions & LssFunctions.LSS_MASTER) == LssFunctions.LSS_MASTER)
                    {
                        //prepare specific target settings
                        IBuilderParameterSection clsSuppFunktionsSection = clsCon.AddParameterSection(
                            clsBuilder.AddStringRef(LANG_EN, "SupportedFunctions", "Supported Functions"));
                        clsName = clsBuilder.AddStringRef(LANG_EN, "SupportedFunctions", "Supported Functions");
                        clsType = clsBuilder.CreateValueType(CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS);
                        clsType.AddElementValue(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS, "FALSE");

                        clsParam = (IBuilderParameter2)clsSuppFunktionsSection.AddParameter(0,
                            CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS, clsName, clsType);
                        clsParam.SetAttributeOfflineAccess(AccessRight.Read);
                        clsParam.SetAttributeOnlineAccess(AccessRight.Read);
                        clsParam.SetAttributeDownload(false);
                        clsParam.SetAttributeFunctional(false);
                        clsParam.SetDescription(clsName);
                    }

                }

                UInt32 nConvert = 0;
                
                // The vendor number is written as an IEC hex literal, so 255 becomes 16#FF. Text
                // that does not parse as UInt32 skips the parameter.
                if (szVendorNumber != string.Empty && UInt32.TryParse(szVendorNumber, out nConvert))
                {
                    clsName = clsBuilder.AddStringRef(LANG_EN, "Vendor_id", "Vendor ID");
                    clsType = clsBuilder.CreateValueType("std:DWORD");
                    clsType.SetDefaultValue("16#" + Convert.ToString((long)nConvert, 16).ToUpperInvariant());
                    clsParam = (IBuilderParameter2)clsSection.AddParameter(0x11018010,
                        "std:DWORD", clsName, clsType);
                    clsParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    clsParam.SetAttributeOnlineAccess(AccessRight.Read);
                    clsParam.SetAttributeDownload(true);
                    clsParam.SetDescription(clsName);
                }

                // Product code and revision keep their decimal text and are skipped when empty or
                // 0; unlike the vendor id, they are not downloaded.
                if (szProductNumber != string.Empty && szProductNumber != "0")
                {
                    clsName = clsBuilder.AddStringRef(LANG_EN, "Product_code", "Product Code");
                    clsType = clsBuilder.CreateValueType("std:DWORD");
                    clsType.SetDefaultValue(szProductNumber);
                    clsParam = (IBuilderParameter2)clsSection.AddParameter(0x11018020,
                        "std:DWORD", clsName, clsType);
                    clsParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    clsParam.SetAttributeOnlineAccess(AccessRight.Read);
                    clsParam.SetAttributeDownload(false);
                    clsParam.SetDescription(clsName);
                }

                if (szProductRevision != string.Empty && szProductRevision != "0")
                {
                    clsName = clsBuilder.AddStringRef(LANG_EN, "Product_revision", "Product Revision");
                    clsType = clsBuilder.CreateValueType("std:DWORD");
                    clsType.SetDefaultValue(szProductRevision);
                    clsParam = (IBuilderParameter2)clsSection.AddParameter(0x11018030,
                        "std:DWORD", clsName, clsType);
                    clsParam.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    clsParam.SetAttributeOnlineAccess(AccessRight.Read);
                    clsParam.SetAttributeDownload(false);
                    clsParam.SetDescription(clsName);
                }
                
                IBuilderStringRef clsDummyName = null;
                // Five placeholder DWORD parameters sit directly on the connector rather than in a
                // section: ids 6 to 10, named DummyParameter1 to DummyParameter5. They have no
                // offline or online access but are still downloaded.
                for (int i = 6; i <= 10; i++)
                {
                    string sDummy = "DummyParameter" + Convert.ToString(i - 5);
                    clsDummyName = clsBuilder.AddStringRef(null, sDummy, sDummy);
                    clsType = clsBuilder.CreateValueType("std:DWORD");
                    clsType.SetDefaultValue("0"); 
                    clsParam = (IBuilderParameter2)clsCon.AddParameter(i, "std:DWORD", clsDummyName, clsType);
                    clsParam.SetAttributeDownload(true);
                    clsParam.SetAttributeOnlineAccess(AccessRight.None);
                    clsParam.SetAttributeOfflineAccess(AccessRight.None);
                }

                //add DiagString
                IBuilderStringRef clsDiagStringName = clsBuilder.AddStringRef(null, "DiagString", "Diag String");
                // The diagnostic string, id 0x50100, sits on the connector and is read online as
                // an information diagnostic. Its acknowledge flag, id 0x50101, goes into the
                // general section as a request diagnostic.
                IBuilderValueType clsDiagStringType = clsBuilder.CreateValueType("std:STRING(255)");
                clsDiagStringType.SetDefaultValue("");

                IBuilderParameter2 clsDiagParam = (IBuilderParameter2)clsCon.AddParameter(0x50100,
                    "std:STRING(255)", clsDiagStringName, clsDiagStringType);
                clsDiagParam.SetAttributeOfflineAccess(AccessRight.None);
                clsDiagParam.SetAttributeOnlineAccess(AccessRight.Read);
                clsDiagParam.SetAttributeDownload(true);
                clsDiagParam.SetAttributeFunctional(false);
                // Both diagnostic parameters carry CAN_EMPTY_SDO as a custom type.
                clsDiagParam.AddCustomType(CANConstants.CAN_EMPTY_SDO);
                clsDiagParam.SetAttributeDiag(DiagType.INFORMATION);
                clsDiagParam.SetDescription(clsDiagStringName);

                IBuilderStringRef clsDiagAckName = clsBuilder.AddStringRef(null, "DiagAck", "Diag Acknowledge");
                IBuilderValueType clsDiagAckType = clsBuilder.CreateValueType("std:BOOL");
                clsDiagAckType.SetDefaultValue("FALSE");

                IBuilderParameter2 clsDiagAckParam = (IBuilderParameter2)clsSection.AddParameter(0x50101,
                    "std:BOOL", clsDiagAckName, clsDiagAckType);
                clsDiagAckParam.SetAttributeOfflineAccess(AccessRight.None);
                clsDiagAckParam.SetAttributeOnlineAccess(AccessRight.None);
                clsDiagAckParam.SetAttributeDownload(true);
                clsDiagAckParam.SetAttributeFunctional(false);
                clsDiagAckParam.AddCustomType(CANConstants.CAN_EMPTY_SDO);
                clsDiagAckParam.SetAttributeDiag(DiagType.REQUEST);
                clsDiagAckParam.SetDescription(clsDiagAckName);


                IBuilderParameterSection clsSDOsSection = clsCon.AddParameterSection(
                    clsBuilder.AddStringRef(null, "SDOs", "SDOs"));

                // Object entries to send before and after configuration, gathered from every tool
                // section as text such as 1017sub0 or 6000.
                List<string> slBeforeConfigBeforeAdd = new List<string>();
                List<string> slBeforeConfigAfterAdd = new List<string>();

                int nSendbefore;
                int nSendafter;
                int nCount;
                string szType;

                // These counters are set once, outside the loop, so a tool section without a
                // sendbefore or sendafter key keeps the count read from the previous section.
                nSendbefore = 0;
                nSendafter = 0;
                nCount = 0;
                szType = "";

                // The send lists are not cleared between tool sections. Each later section adds to
                // them, and the SDO block below builds every gathered entry once, at the last section.
                foreach (IniSection tl in lstLibSections)
                {
                    string sKey = "sendbefore";
                    IniSectionEntry ise = tl.GetSectionEntry(sKey);
                    if (ise != null)
                    {
                        Int32.TryParse(ise.GetValue(), out nSendbefore);
                    }

                    if (nSendbefore > 0)
                    {
                        // Keys sendbeforeconfig1 to sendbeforeconfigN are read, and a missing key
                        // is skipped, so the list can grow by fewer than N entries.
                        for (int nCfg = 1; nCfg <= nSendbefore; nCfg++)
                        {
                            sKey = "sendbeforeconfig" + nCfg.ToString();
                            ise = tl.GetSectionEntry(sKey);
                            if (ise != null)
                            {
                                string s = ise.GetValue();
                                slBeforeConfigBeforeAdd.Add(s);
                            }
                        }
                    }

                    sKey = "sendafter";
                    ise = tl.GetSectionEntry(sKey);
                    if (ise != null)
                    {
                        Int32.TryParse(ise.GetValue(), out nSendafter);
                    }

                    if (nSendafter > 0)
                    {
                        for (int nCfg = 1; nCfg <= nSendafter; nCfg++)
                        {
                            sKey = "sendafterconfig" + nCfg.ToString();
                            ise = tl.GetSectionEntry(sKey);
                            if (ise != null)
                            {
                                string s = ise.GetValue();
                                slBeforeConfigAfterAdd.Add(s);
                            }
                        }
                    }

                    // A positive sdotimeoutus becomes a UDINT parameter with id 17 and unit us in
                    // the SDO section; 0 or unparsable text adds nothing.
                    sKey = "sdotimeoutus";
                    ise = tl.GetSectionEntry(sKey);
                    if (ise != null)
                    {
                        UInt32 nTimout = 0;
                        UInt32.TryParse(ise.GetValue(), out nTimout);

                        if (clsSDOsSection != null && nTimout > 0)
                        {

                            szType = "std:UDINT";
                            clsType = clsBuilder.CreateValueType(szType);
                            clsType.SetDefaultValue(nTimout.ToString());

                            clsName = clsBuilder.AddStringRef(null, "SDO_Timeout", "ODObject Timeout");
                            IBuilderParameter2 clsParamTimeout = (IBuilderParameter2)clsSDOsSection.AddParameter(17,
                                szType, clsName, clsType);
                            IBuilderStringRef clsUnit = clsBuilder.AddStringRef(null, "unit_us", "us");
                            clsParamTimeout.SetUnit(clsUnit);

                            ((IBuilderParameter)clsParamTimeout).SetAttributeOnlineAccess(AccessRight.Read);
                            ((IBuilderParameter)clsParamTimeout).SetAttributeOfflineAccess(AccessRight.ReadWrite);
                        }
                    }

                    if (clsSDOsSection != null && tl == lstLibSections[lstLibSections.Count - 1])
                    {
                        // This block runs only for the last tool section, when the send lists hold
                        // the entries of all sections, so each parameter id is added once.
                        nCount = 0;
                        // Pass 0 handles the send-before list and pass 1 the send-after list.
                        // nCount runs across both passes, so the parameter ids stay consecutive.
                        for (int nSend = 0; nSend < 2; nSend++)
                        {
                            List<string> slSendConfig = null;
                            if (nSend == 0)
                                slSendConfig = slBeforeConfigBeforeAdd;
                            else
                                slSendConfig = slBeforeConfigAfterAdd;

                            foreach (string so in slSendConfig)
                            {
                                int nObjIndex = 0;
                                int nSubindex = 0;
                                // An entry such as 1017sub2 becomes 1017,2, and both halves are
                                // parsed as hex, giving index 0x1017 and subindex 2. An entry
                                // without sub is an index alone with subindex -1. Text that is not
                                // hex leaves the value at 0.
                                if (so.Contains("sub"))
                                {
                                    string[] s = so.Replace("sub", ",").Split(',');
                                    if (s.Length == 2)
                                    {
                                        Int32.TryParse(s[0], System.Globalization.NumberStyles.AllowHexSpecifier, null, out nObjIndex);
                                        Int32.TryParse(s[1], System.Globalization.NumberStyles.AllowHexSpecifier, null, out nSubindex);
                                    }
                                }
                                else
                                {
                                    Int32.TryParse(so, System.Globalization.NumberStyles.AllowHexSpecifier, null, out nObjIndex);
                                    nSubindex = -1;
                                }

                                // Only objects the EDS contains and that are neither write-only
                                // nor constant are turned into SDO parameters.
                                if (clsEdsFile.HasObject(nObjIndex, nSubindex))
                                {
                                    AccessType clsAccessEntry = clsEdsFile.GetAccessType(nObjIndex, nSubindex);
                                    if (clsAccessEntry != AccessType.WriteOnly && clsAccessEntry != AccessType.Constant)
                                    {
                                        // The EDS default value is lowered, and 0x becomes 16#, so
                                        // 0x1F becomes 16#1f.
                                        string sValue = clsEdsFile.GetValue(nObjIndex, nSubindex).ToLowerInvariant();
                                        string sName = clsEdsFile.GetObjectName(nObjIndex, nSubindex);
                                        if (sValue.Contains("0x"))
                                            sValue = sValue.Replace("0x", "16#");
                                        int nDataTypeIndex = clsEdsFile.GetDataTypeIndex(nObjIndex, nSubindex);
                                        int nDataSize = 0;
                                        // Size in bits from the EDS data type; any type not listed
                                        // leaves 0, and the entry is skipped.
                                        switch (nDataTypeIndex)
                                        {
                                            case EdsDataTypes.BOOLEAN:
                                                nDataSize = 1;
                                                break;
                                            case EdsDataTypes.INTEGER8:
                                            case EdsDataTypes.UNSIGNED8:
                                                nDataSize = 8;
                                                break;
                                            case EdsDataTypes.INTEGER16:
                                            case EdsDataTypes.UNSIGNED16:
                                                nDataSize = 16;
                                                break;
                                            case EdsDataTypes.INTEGER32:
                                            case EdsDataTypes.UNSIGNED32:
                                            case EdsDataTypes.REAL32:
                                                nDataSize = 32;
                                                break;
                                        }

                                        if (nDataSize > 0 && nDataSize <= 32)
                                        {
                                            szType = "localTypes:Struct_SDOParameters";
                                            // Each accepted entry gets id 0x20001000 plus its
                                            // running number, so the third accepted entry, with
                                            // nCount 2, gets 0x20001002.
                                            nConvert = 0x20001000 + (UInt32)nCount;

                                            clsType = clsBuilder.CreateValueType(szType);
                                            // Index and subindex go in as hex literals, so 0x6000
                                            // gives 16#6000, and an index-only entry uses subindex
                                            // 16#0.
                                            clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_INDEX,
                                                "16#" + nObjIndex.ToString("x"));

                                            if (nSubindex == -1)
                                                clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SUBINDEX, "16#0");
                                            else
                                                clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SUBINDEX, "16#" + nSubindex.ToString("x"));

                                            clsName = clsBuilder.AddStringRef(null, "AutomapSDO" + (nCount + 1).ToString(), sName);
                                            
                                            // For REAL32 the struct's value is 0, and the real
                                            // value goes into a separate std:REAL parameter at the
                                            // same id plus 0x10000, so 0x20001002 pairs with
                                            // 0x20011002. A comma decimal separator becomes a
                                            // point, turning 1,5 into 1.5.
                                            if (nDataTypeIndex == EdsDataTypes.REAL32)
                                            {
                                                clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_VALUE, "0");
                                                IBuilderValueType clsValueType = clsBuilder.CreateValueType("std:REAL");
                                                sValue = sValue.Replace(',', '.');
                                                clsValueType.SetDefaultValue(sValue);
                                                clsSDOsSection.AddParameter((int)nConvert + 0x10000, "std:REAL", clsName, clsValueType);
                                            }
                                            else
                                            {
                                                clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_VALUE, sValue);
                                            }

                                            clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SIZE, nDataSize.ToString());
                                            clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR, "FALSE");
                                            clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE, "FALSE");
                                            clsType.AddElementValue(CANConstants.CAN_PARAMETER_SDO_LINE, "16#0");

                                            IBuilderParameter2 clsParamsdo = (IBuilderParameter2)clsSDOsSection.AddParameter((int)nConvert, szType, clsName, clsType);
                                            clsParamsdo.SetAttributeOnlineAccess(AccessRight.Read);
                                            // The custom type records which of the two lists the
                                            // entry came from.
                                            if (nSend == 0)
                                                clsParamsdo.AddCustomType("SendBeforeConfig");
                                            else
                                                clsParamsdo.AddCustomType("SendAfterConfig");
                                            nCount = nCount + 1;
                                        }
                                    }
                                }
                            }
                        }
                        // After both passes, the number of accepted SDO entries is stored at id
                        // 0x20000000, for example 3 when three entries passed the checks.
                        szType = "std:UINT";
                        clsType = clsBuilder.CreateValueType(szType);
                        clsType.SetDefaultValue(nCount.ToString());

                        clsName = clsBuilder.AddStringRef(null, "NumberOfSDOParameters", "Number of ODObject");
                        nConvert = 0x20000000;
                        clsParam = (IBuilderParameter2)clsSDOsSection.AddParameter((int)nConvert,
                            szType, clsName, clsType);
                        clsParam.SetAttributeOnlineAccess(AccessRight.Read);
                    }
                }

                // These editor pages are shown for the connector.
                clsCon.AddShowEditor("DtmMainEditorPage");
                clsCon.AddShowEditor("DtmEditorPage");
                clsCon.AddShowEditor("ParameterEditor");
                clsCon.AddShowEditor("IOMappingEditor");
                clsCon.AddShowEditor("DeviceInformation");
                clsCon.AddShowEditor("StatusPage");

                // The DTM's identity is kept on the device as functional attributes.
                clsDev.AddFunctionalAttribute("dtmName", infoex.DtmName);
                clsDev.AddFunctionalAttribute("dtmVersion", infoex.Version);
                clsDev.AddFunctionalAttribute("dtmVendor", infoex.Vendor);
                clsDev.AddFunctionalAttribute("dtmType", infoex.DtmType);
                clsDev.AddFunctionalAttribute("dtmProgID", infoex.ProgId);
                clsDev.AddFunctionalAttribute("supportedFdtVersion", infoex.FdtVersion);
                clsDev.AddFunctionalAttribute("ignoreDtmProcessChannels", "FALSE");
                clsDev.AddFunctionalAttribute("dtmAllowRename", "TRUE");
                clsDev.AddFunctionalAttribute("dtmAllowLazyAddingRemoving", "FALSE");

                // A gateway DTM gets one parent connector per supported protocol, with host path
                // 1, ids counting up from 2 and interface Common.DTM. followed by the protocol
                // name.
                if (infoex.DtmType == DTM_TYPE_GATEWAY && infoex.SupportedProtocols != null)
                {
                    int i = 2;
                    foreach (string sProt in infoex.SupportedProtocols)
                    {
                        IBuilderVarAdapter clsBuilderVarAdapter = clsDev.CreateVarAdapter();
                        IBuilderConnector3 conDtmParent = (IBuilderConnector3)clsDev.AddConnector(DTM_PARENT_CONNECTOR_ID, 
                            "Common.DTM." + sProt, clsBuilderVarAdapter);
                        conDtmParent.SetConnectorRole(ConnectorRole.Parent);
                        conDtmParent.SetExplicit(false);
                        conDtmParent.SetConnectorId(i++);
                        conDtmParent.SetHostPath(1);
                    }
                }

                // The DTM's FdtXml is written raw, without escaping, inside an FDT root and a
                // DtmInfo element. It must therefore be well-formed XML itself, or LoadXml below
                // throws into the outer catch.
                StringWriter clsStrWriterFdtXml = new StringWriter();

                XmlTextWriter xtw = new XmlTextWriter(clsStrWriterFdtXml);
                xtw.Formatting = Formatting.Indented;
                xtw.WriteStartDocument();
                xtw.WriteStartElement("FDT");
                xtw.WriteAttributeString("xmlns", "x-schema:DTMInformationSchema.xml");
                xtw.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                xtw.WriteAttributeString("xmlns:fdtappid", "x-schema:FDTApplicationIdSchema.xml");
                xtw.WriteStartElement("DtmInfo");
                xtw.WriteRaw(infoex.FdtXml);
                xtw.WriteEndElement();
                xtw.WriteEndElement();
                xtw.WriteEndDocument();

                StringWriter clsStrWriter = new StringWriter();
                XmlTextWriter clsXmlWriter = new XmlTextWriter(clsStrWriter);

                clsXmlWriter.Formatting = Formatting.Indented;

                XmlDocument clsXmlDocument = new XmlDocument();
                clsXmlDocument.LoadXml(clsStrWriterFdtXml.ToString());

                XmlNodeList clsXnDeviceTypes = clsXmlDocument.GetElementsByTagName("DtmDeviceTypes");
                if (clsXnDeviceTypes != null)
                {
                    // With more than one DtmDeviceTypes child, the children are walked from last
                    // to first, and all but the one at position nIndex are removed. Three children
                    // with nIndex 1 keep only the middle one, and an nIndex outside the range
                    // removes them all.
                    if (clsXnDeviceTypes[0].ChildNodes.Count > 1)
                    {
                        XmlNode nodeDetail = clsXnDeviceTypes[0].LastChild;
                        for (int i = clsXnDeviceTypes[0].ChildNodes.Count - 1; i > -1; i--)
                        {
                            if (i != nIndex && nodeDetail != null)
                            {
                                // The previous sibling is taken before RemoveChild, since a
                                // removed node no longer has siblings to step to.
                                XmlNode prevNode = nodeDetail.PreviousSibling;
                                clsXnDeviceTypes[0].RemoveChild(nodeDetail);
                                nodeDetail = prevNode;
                            }
                            else
                                nodeDetail = nodeDetail.PreviousSibling;
                        }
                    }
                }

                clsXmlDocument.WriteTo(clsXmlWriter);
                // The pruned XML is stored in a CDATA block as the dtmDeviceTypeInfo attribute;
                // the string concatenation turns the StringWriter into its text.
                string clsDeviceTypeXml = "<![CDATA[" + clsStrWriter + "]]>";
                clsDev.AddFunctionalAttribute("dtmDeviceTypeInfo", clsDeviceTypeXml);
                // The builder writes the finished description to the caller's stream only here,
                // after every element has been added.
                clsBuilder.BuildDeviceDescription(stream);

                // The return value is the EDS folder, so C:\eds\dev.eds gives C:\eds.
                if (sEdsFile != string.Empty)
                    return sEdsFile.Substring(0, sEdsFile.LastIndexOf(@"\", StringComparison.Ordinal));

            }
            catch 
            {
            }
            // Reached when no EDS path was found or when any step above threw.
            return string.Empty;
        }
    }
}
