/*
 * Builds an InvocationInterface document for one object of a project and serializes it as indented
 * UTF-8 XML into a file. CreateTpf fills the header from the supplied program interface, the UI
 * culture, the PLC and the project, then descends the hierarchy. ExportPnDevices writes the device
 * the editor is open on, and ExportPnModules writes its modules. ExportPnSubModules and
 * AddSubModule write their submodules with record data, and GetLogicalDevice with
 * FindLogicalParameter add F-parameters decoded from a mapped device's parameter bytes. Every
 * value is stored as a named string parameter through AddParameter, and the objectGuid passed in
 * at the top decides which items are flagged as selected.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.InterfaceExtension;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.ProfinetIO.NativeBridge;
using System.Xml.Serialization;
using System.Xml;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;
using PELTELOR.ElreVia.ProfinetIO.Tci.Tpf;
using PELTELOR.ElreVia.ProfinetIO.Tci.Pid;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.ProfinetIO.TCI;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
	/// <summary>
	/// All members are static and no state is kept between calls, so each export reads fresh data
	/// from APEnvironment.
	/// </summary>
	internal static class TciTPfExport
	{
		// <SubElement Name="NativeDeviceDescription"/>
		public  const string NATIVE_DESCRIPTION = "NativeDeviceDescription";

		#region public methods

		#region CreateTpf

		/// <summary>
		/// Returns true only when the whole document was serialized, and any exception while
		/// building or writing it is swallowed and reported as false. FileMode.Create truncates an
		/// existing file at stTpfPath before the PLC and configuration lookups, so a false result
		/// can leave an empty or partial file behind.
		/// </summary>
		internal static bool CreateTpf(int nProjectHandle, Guid objectGuid, string stTpfPath, string stEntryPointId, ProgramInterface pid)
        {
			AuthFileStream fileStream = AuthFile.Open(stTpfPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
			if (fileStream == null)
				return false;

			Encoding doEncoding = Encoding.GetEncoding("utf-8");
			XmlTextWriter xmlWriter = new XmlTextWriter(fileStream, doEncoding);
			xmlWriter.Formatting = Formatting.Indented;

			// Both lookups use null-conditional access, so a missing device manager interface or
			// config controller is treated like a missing object: the stream is closed and the
			// export returns false.
			IMetaObjectStub plcObj = (APEnvironment.DeviceMgr as IDeviceManager10)?.GetPlcDevice(nProjectHandle, objectGuid);
			PNIOConfig pnConfig = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuid);
			if (plcObj == null || pnConfig == null)
			{
				fileStream.Close();
				return false;
			}

			try
			{
				XmlSerializer serial = new XmlSerializer(typeof (InvocationInterface));
				InvocationInterface TPF_RootEntry = new InvocationInterface();


				// Create TPF/DocumentInfo element
				TPF_RootEntry.DocumentInfo = new DocumentInfoT();
				// pid must be non-null and have DocumentInfo and ConformanceClass set. A null here
				// throws inside the try block, and the method returns false.
				TPF_RootEntry.DocumentInfo.Version = pid.DocumentInfo.Version;

				// Create TPF/ConformanClass element
				TPF_RootEntry.ConformanceClass = new ConformanceClass();
				TPF_RootEntry.ConformanceClass.Name = pid.ConformanceClass.Name;

				// Create TPF/General element
                TPF_RootEntry.General = new General();
                // The two-letter ISO code of the effective UI culture, for example "en" for an
                // English culture.
                TPF_RootEntry.General.CurrentLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
				TPF_RootEntry.General.SelectedEntryPoint = stEntryPointId;
				TPF_RootEntry.General.CommServer_ProgID = TCISupportCOMServer.Contract.GetProgID();
				TPF_RootEntry.General.ProjectRelatedPath = GetProjectPath(nProjectHandle);
				TPF_RootEntry.General.PlcID = plcObj.ObjectGuid.ToString();
				TPF_RootEntry.General.PlcName = plcObj.Name;
				TPF_RootEntry.General.DisplayNameES = ComponentManager.Singleton.ActiveProfileName;
                TPF_RootEntry.General.SchemaPath = "C:\\ProgramData\\ELREVIA\\TCI\\Schema";

				// Create TPF/SubsystemList element
				TPF_RootEntry.SubsystemList = new SubsystemList();
				// Exactly one subsystem is written, identified by the configuration's guid and
				// device name.
				SubsystemItemT subsystemItem = new SubsystemItemT();
				TPF_RootEntry.SubsystemList.SubsystemItemCollection.Add(subsystemItem);
				subsystemItem.ID = pnConfig.guid.ToString();
				subsystemItem.Name = pnConfig.deviceName;
                subsystemItem.BusCategory = "DFC98364-DAB8-493B-BB92-23B3F92FEBCD";
				
				subsystemItem.DeviceList = new DeviceList();
				// Must run before Serialize, because the serializer writes whatever the device
				// list holds at that moment.
				ExportPnDevices(nProjectHandle, objectGuid, pnConfig, subsystemItem.DeviceList);

				// Save the TPF data into a file.
				serial.Serialize(xmlWriter, TPF_RootEntry);

				return true;
			}
			catch
			{
				return false;
			}
			finally 
			{ 
				// Runs on success, on the early return of true and after a caught exception, so
				// the stream is closed on every path that entered the try block.
				fileStream.Close();
			}
		}
		#endregion

		#region private methods

		#region General

		/// <summary>
		/// Exports only slave entries whose guid equals the device found for objectGuid. If no such
		/// device is found, nothing is added and the device list stays empty.
		/// </summary>
		private static void ExportPnDevices(int nProjectHandle, Guid objectGuid, PNIOConfig pnConfig, DeviceList deviceList)
		{
			PNIODevice pnEditDevice = TciCommandHelper.FindDevice(nProjectHandle, objectGuid);
			if (pnEditDevice == null)
				return;

			foreach (SlaveConfig pnDevice in pnConfig.slaveDevices)
			{
				//only add the device to TCI TPF that is the same in PNIODevice editor
				if (pnDevice.guid != pnEditDevice.guid)
					continue;

				DeviceItemT deviceItem = new DeviceItemT();
				deviceList.Add(deviceItem);

				deviceItem.Name = pnDevice.deviceName;
				// True only when the export was started on the device itself. When it was started
				// on a module, this flag is false and the matching module or submodule carries the
				// selection instead.
				deviceItem.IsSelected = pnDevice.guid == objectGuid;
				deviceItem.DeviceReference = pnDevice.guid.ToString();
				deviceItem.DeviceCommReference = "";

				deviceItem.ParameterList = new ParameterList();
                // The hex ID is zero-padded to at least four digits: vendorID 42 gives "2A",
                // padded to "002A", written as "0x002A". PadLeft never shortens a value, so a
                // five-digit ID keeps all five digits.
                AddParameter(deviceItem.ParameterList, "VendorID", "0x" + pnDevice.slaveParams.vendorID.ToString("X").PadLeft(4, '0'));
                AddParameter(deviceItem.ParameterList, "IdentNumber", "0x" + pnDevice.slaveParams.deviceID.ToString("X").PadLeft(4, '0'));
                AddParameter(deviceItem.ParameterList, "ObjectUUID_LocalIndex", pnDevice.slaveParams.ObjectUUID_LocalIndex.ToString());
				AddParameter(deviceItem.ParameterList, "NameOfStation", pnDevice.PNIODeviceID.StationName);
				AddParameter(deviceItem.ParameterList, "IPAddress", FormatUtil.CreateIECArray(pnDevice.PNIODeviceID.IPAddress));
				AddParameter(deviceItem.ParameterList, "SubnetMask", FormatUtil.CreateIECArray(pnDevice.PNIODeviceID.SubnetMask));
				AddParameter(deviceItem.ParameterList, "DefaultGateway", FormatUtil.CreateIECArray(pnDevice.PNIODeviceID.DefaultGateway));
                // Empty string when the repository holds no native description file for this
                // device.
                AddParameter(deviceItem.ParameterList, "UsedConfigFile", GetGSDMLPath(pnDevice.deviceID));

				deviceItem.ModuleList = new ModuleList();
				// The device's own module, with its slot and ident number, is written as the first
				// module item, before the configured modules that ExportPnModules appends.
				ModuleItemT moduleItem = new ModuleItemT();
				deviceItem.ModuleList.Add(moduleItem);
				moduleItem.Name = pnDevice.deviceName;
				moduleItem.IsSelected = pnDevice.guid == objectGuid;
				moduleItem.ModuleReference = pnDevice.guid.ToString();
				
				moduleItem.ParameterList = new ParameterList();
                AddParameter(moduleItem.ParameterList, "Slot", pnDevice.module.slotNumber.ToString());
                // Module and submodule ident numbers are padded to eight hex digits, so 0x1234
                // becomes "0x00001234".
                AddParameter(moduleItem.ParameterList, "IdentNumber", "0x" + pnDevice.module.identNr.ToString("X").PadLeft(8, '0'));

				ExportPnModules(objectGuid, pnDevice, deviceItem.ModuleList);
			}
		}

		/// <summary>
		/// Appends one item per configured module, in configuration order. The selection flag is
		/// true only for the module whose guid equals objectGuid.
		/// </summary>
		private static void ExportPnModules(Guid objectGuid, SlaveConfig pnDevice, ModuleList moduleList)
		{
			foreach (ModuleConfig pnModule in pnDevice.moduleDevices)
			{
				ModuleItemT moduleItem = new ModuleItemT();
				moduleList.Add(moduleItem);
				moduleItem.Name = pnModule.deviceName;
				moduleItem.IsSelected = pnModule.guid == objectGuid;
				moduleItem.ModuleReference = pnModule.guid.ToString();

				moduleItem.ParameterList = new ParameterList();
                AddParameter(moduleItem.ParameterList, "Slot", pnModule.module.slotNumber.ToString());
                AddParameter(moduleItem.ParameterList, "IdentNumber", "0x" + pnModule.module.identNr.ToString("X").PadLeft(8, '0'));

				// A SubmoduleList is created only when the module has internal or configured
				// submodules, so a module without any gets no SubmoduleList element.
				if (pnModule.submoduleDevices.Count > 0 || pnModule.internalSubmodules.Count > 0)
				{
					moduleItem.SubmoduleList = new SubmoduleList();
					// The module's own ParameterList is passed down, so record data and
					// F-parameters from every submodule are also copied onto the module.
					ExportPnSubModules(objectGuid, pnModule, moduleItem.ParameterList, moduleItem.SubmoduleList);
				}

			}
		}

		/// <summary>
		/// Internal submodules are written first, then configured submodule devices. Both are
		/// attributed to pnModule, so their selection flag and their reference come from the
		/// module's guid, not the submodule's.
		/// </summary>
		private static void ExportPnSubModules(Guid objectGuid, ModuleConfig pnModule, 
											ParameterList moduleParamList, SubmoduleList submoduleList)
		{
			foreach (Data.Submodule pnSubModule in pnModule.internalSubmodules)
			{
				AddSubModule(objectGuid, pnSubModule, pnModule, moduleParamList, submoduleList);
			}

			foreach (SubmoduleConfig pnDevice in pnModule.submoduleDevices)
			{
				AddSubModule(objectGuid, pnDevice.submodule, pnModule, moduleParamList, submoduleList);
			}

		}

		private static void AddSubModule(Guid objectGuid, Data.Submodule pnSubModule, 
								PNIODevice pnModule, ParameterList moduleParamList, SubmoduleList submoduleList)
		{
			SubmoduleItemT subModuleItem = new SubmoduleItemT();
			submoduleList.Add(subModuleItem);
			subModuleItem.Name = pnSubModule.submoduleName;
			subModuleItem.IsSelected = pnModule.guid == objectGuid;
			// There is no separator between subslot and guid: subslot 1 on a module with guid G
			// gives "Submodule.1" directly followed by G's string.
			subModuleItem.SubmoduleReference = "Submodule." + pnSubModule.subslotNumber.ToString() + pnModule.guid.ToString();

			subModuleItem.ParameterList = new ParameterList();
            AddParameter(subModuleItem.ParameterList, "Subslot", pnSubModule.subslotNumber.ToString());
            AddParameter(subModuleItem.ParameterList, "IdentNumber", "0x" + pnSubModule.identNr.ToString("X").PadLeft(8, '0'));
            AddParameter(subModuleItem.ParameterList, "API", pnSubModule.api.ToString());

			// Each record data entry becomes one RecordDataObject parameter, written to both the
			// submodule's and the module's list.
			if (pnSubModule.recordDataCount > 0)
			{
				foreach (RecordData recordData in pnSubModule.recordData)
				{
					// The index is formatted as eight uppercase hex digits and the data bytes are
					// appended as hex: index 16 with bytes 01 AB gives "00000010" + "01AB" =
					// "0000001001AB".
					string index = string.Format("{0:X8}", Convert.ToInt32(recordData.index));
					string stRecordDataObject = index + ConvertRecordData(recordData.data);
					AddParameter(moduleParamList, subModuleItem.ParameterList, "RecordDataObject", stRecordDataObject);
				}
			}

			//如果此子模块安全，则向TPF写入FSModule逻辑设备信息
			if (pnSubModule.profiSafeSupported)
			{
                GetLogicalDevice(objectGuid, pnModule, moduleParamList, subModuleItem.ParameterList);
            }

        }

        /// <summary>
        /// Reads the module's own object as a logical device and continues only if it is physical.
        /// Every mapped entry then contributes its F-parameters, so several mapped devices each
        /// append a full set to the same lists.
        /// </summary>
        private static void GetLogicalDevice(Guid objectGuid, PNIODevice pnModule, ParameterList moduleParamList, ParameterList subModuleParamList)
        {
            ILogicalDevice logicalDevice = APEnvironment.ObjectMgr.GetObjectToRead(pnModule.projectHandle, pnModule.guid)?.Object as ILogicalDevice;
            if (logicalDevice == null || !logicalDevice.IsPhysical)
                return;

            bool logicalFound = false;
            foreach (IMappedDevice item in logicalDevice.MappedDevices)
            {
                if (item.IsMapped)
                {
                    logicalFound = true;
                    IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(pnModule.projectHandle, item.GetMappedDevice)?.Object as IDeviceObject;
                    FindLogicalParameter(deviceObject, moduleParamList, subModuleParamList);
                }
            }

            // The warning is raised only when no mapped device was found and the export was
            // started on this module, so other modules of the same device add no message.
            if (!logicalFound && pnModule.guid == objectGuid)
            {
                CompileError compileError = new CompileError(Guid.Empty, TCIResources.Error_NoLogicalDevice, Severity.Warning, pnModule.guid, -1);
                APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, compileError);

                // Blocks for about one second, in ten 100 ms sleeps, while pumping the Windows
                // message loop between sleeps.
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// 根据传入的连接器寻找逻辑参数,并写入tpf
        /// </summary>
        private static void FindLogicalParameter(IDeviceObject logicalDevice, ParameterList moduleParamList, ParameterList subModuleParamList)
        {
            if (logicalDevice == null)
                return;

            // Each connector is searched separately, so a device with several connectors carrying
            // F-parameters adds one set per connector.
            foreach (IConnector connector in logicalDevice.Connectors)
            {
                // On each connector, only the first host parameter that is flagged logical, has
                // channel type 0 and lists an "FParameter" sub-element is used.
                IParameter FParameter = connector.HostParameterSet.Cast<IParameter>().FirstOrDefault(p => (p as IParameter9).LogicalParameter && p.ChannelType == 0 && p.SubElements.Contains("FParameter"));
                if (FParameter != null)
                {
                    ParameterSetAdapter adapter = new ParameterSetAdapter((connector.HostParameterSet as IParameterSet2));
                    StructParameter sp = adapter.ReadStruct(FParameter.Id);
                    ArrayParameter<Byte> fparameter = sp.ReadArray<Byte>("FParameter");
                    // Reads bit fields from the first two bytes. For byte 0 = 0x16 (binary 0001
                    // 0110), bit 1 is 1 ("Check"), bits 2–3 give 1 as the SIL enum value, and bits
                    // 4–5 give 1 ("4-Byte-CRC"; any nonzero value does). In byte 1, bits 3–5 hold
                    // the block id and bits 6–7 the version.
                    int checkiparvalue = ((fparameter.ArrayElements[0] >> 1) & 0x1);
                    FSILValue silValue = (FSILValue)((fparameter.ArrayElements[0] >> 2) & 0x3);
                    int crcValue = (fparameter.ArrayElements[0] >> 4) & 0x3;
                    int blockId = (fparameter.ArrayElements[1] >> 3) & 0x7;
                    int iparVersion = (fparameter.ArrayElements[1] >> 6) & 0x3;
                    // Multi-byte fields are read most-significant byte first, because the bytes
                    // are reversed before BitConverter: on a little-endian host, bytes 2–3 of
                    // 0x00, 0x64 read as 100. The array needs at least 14 elements, covering bytes
                    // 0 to 13.
                    ushort fSourceAdd = BitConverter.ToUInt16(fparameter.ArrayElements.Skip(2).Take(2).Reverse().ToArray(), 0);
                    ushort fDestInAdd = BitConverter.ToUInt16(fparameter.ArrayElements.Skip(4).Take(2).Reverse().ToArray(), 0);
                    ushort fWdTime = BitConverter.ToUInt16(fparameter.ArrayElements.Skip(6).Take(2).Reverse().ToArray(), 0);
                    uint fiParameterCRC = BitConverter.ToUInt32(fparameter.ArrayElements.Skip(8).Take(4).Reverse().ToArray(), 0);
                    ushort fParameterCRC = BitConverter.ToUInt16(fparameter.ArrayElements.Skip(12).Take(2).Reverse().ToArray(), 0);

                    AddParameter(moduleParamList, subModuleParamList, "F_Check_iPar", checkiparvalue == 0 ? "NoCheck" : "Check");
                    AddParameter(moduleParamList, subModuleParamList, "F_SIL", GetSilValue(silValue));
                    AddParameter(moduleParamList, subModuleParamList, "F_CRC_Length", crcValue == 0 ? "3-Byte-CRC" : "4-Byte-CRC");
                    // The seed is written as fixed text and is not read from the parameter bytes.
                    AddParameter(moduleParamList, subModuleParamList, "F_CRC_Seed", "CRC-Seed16");
                    AddParameter(moduleParamList, subModuleParamList, "F_Block_ID", blockId.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_iPar_CRC", fiParameterCRC.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Par_CRC", fParameterCRC.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Par_Version", iparVersion.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Source_Add", fSourceAdd.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Dest_Add", fDestInAdd.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_WD_Time", fWdTime.ToString());
                }
            }
        }


        /// <summary>
        /// Maps the four listed enum members to their text. Any other value, including a number
        /// from the two SIL bits that matches no member, gives an empty string.
        /// </summary>
        private static string GetSilValue(FSILValue value)
		{
			switch (value)
			{
				case FSILValue.Not_Applicable:
					return "NoSIL";
				case FSILValue.SIL1:
					return "SIL1";
				case FSILValue.SIL2:
					return "SIL2";
				case FSILValue.SIL3:
					return "SIL3";
				default:
					return string.Empty;
			}
		}
		
		/// <summary>
		/// Writes the same name and value to both lists through the single-list overload, creating
		/// one new parameter object per list.
		/// </summary>
		private static void AddParameter(ParameterList parameterList1, ParameterList parameterList2, string stName, string stValue)
		{
			AddParameter(parameterList1, stName, stValue);
			AddParameter(parameterList2, stName, stValue);
		}
		/// <summary>
		/// Always appends and never replaces, so a second call with the same name leaves two
		/// parameters of that name in the list.
		/// </summary>
		private static void AddParameter(ParameterList parameterList, string stName, string stValue)
		{
			StringParameterT Parameter = new StringParameterT();
			parameterList.Add(Parameter);
			Parameter.Name = stName;
			Parameter.ValuePrim = stValue;
		}

		/// <summary>
		/// Each byte becomes exactly two uppercase hex digits, so 0x0A gives "0A". An empty array
		/// gives an empty string.
		/// </summary>
		private static string ConvertRecordData(byte[] byData)
		{
			StringBuilder sText = new StringBuilder();
			
			for (int i = 0; i < byData.Length; i++)
			{
				sText.Append(byData[i].ToString("X").PadLeft(2, '0'));
			}

			return sText.ToString();
		}

		#endregion

		#region Download Description File

		/// <summary>
		/// Looks the device up in the repository and returns the path of the additional file stored
		/// under NATIVE_DESCRIPTION. Returns an empty string when the device or file reference is
		/// not found, or when the reference is not an IRepositoryFileReference2.
		/// </summary>
		private static string GetGSDMLPath(IDeviceIdentification deviceIdentification)
		{
			string filePath = string.Empty;

			IRepositorySource repositorySource = null;
			IDeviceDescription deviceDescription = APEnvironment.DeviceRepository.GetDevice(deviceIdentification, out repositorySource);
			if(deviceDescription != null)
			{
				IRepositoryFileReference2 repositoryFileReference = deviceDescription.DeviceInfo.AdditionalFiles[NATIVE_DESCRIPTION] as IRepositoryFileReference2;
				if(repositoryFileReference != null)
				{
					filePath = repositoryFileReference.GetFilePath;
				}
			}

			return filePath;
		}

        /// <summary>
        /// Called inside CreateTpf's try block, so any exception here makes the export return
        /// false.
        /// </summary>
        private static string GetProjectPath(int nProjectHandle)
        {
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return proj.Path;
        }
        #endregion

        #endregion

        #endregion
    }
}
