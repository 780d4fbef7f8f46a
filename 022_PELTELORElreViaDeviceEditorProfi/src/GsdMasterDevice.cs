/*
 * Builds the device description of a DP master from the loaded GSD file and adds the libraries
 * that a connector needs. CreateGsdMasterDevice creates a new builder and registers it in
 * _devdescbuilders. It then fills in identity, info and file reference, adds one master connector,
 * and declares on it the I/O counts, the master parameter struct, the identity strings, the
 * baudrate tables and two flags. Parameters go through SetDownloadParameter or
 * SetNoDownloadParameter depending on which group they belong to. AddSafetyLibs works on any
 * connector: it adds the safety I/O library and one function block instance that depends on the
 * safety flag.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceEditorProfibus {
	public partial class GsdDeviceDescriptionConverter {
		/// <summary>
		/// Builds the description of a DP master (station type 1): identity, info, the GSD file,
		/// and the DP master connector with the master parameter set, the supported baudrates and
		/// the baudrate specific defaults read from the file.
		/// </summary>
		private void CreateGsdMasterDevice(string stVersion, long lIdentNumber, string stCulture) {
			// The builder is added to the list before anything is built, so it is registered even
			// if a later step throws.
			IBuilder4 builder = APEnvironment.CreateDeviceDescriptionBuilder();
			_devdescbuilders.Add(builder);
			// Strings, types and files all use PREFIX_LOCAL, so the references created below
			// resolve within one namespace.
			builder.SetStringsNamespace(PREFIX_LOCAL);
			builder.SetTypesNamespace(PREFIX_LOCAL);
			builder.SetFilesNamespace(PREFIX_LOCAL);

			// The device id comes from BuildDeviceId applied to the GSD ident number, together
			// with the given version text.
			IBuilderDeviceIdentification deviceId = builder.CreateDeviceIdentification(ModuleTypeIds.DpMaster, this.BuildDeviceId(lIdentNumber), stVersion);
			IBuilderStringRef stringrefModelName = builder.AddStringRef(string.Empty, "ModelName", _gsdfile.ModelName);
			IBuilderStringRef stringrefDescription = builder.AddStringRef(string.Empty, "DeviceDescription", CreateDeviceInfoDescriptionText(ModuleTypeIds.DpMaster, _gsdfile));
			IBuilderStringRef stringrefVendorName = builder.AddStringRef(string.Empty, "VendorName", _gsdfile.VendorName);
			IBuilderDeviceInfo deviceinfo = builder.CreateDeviceInfo(stringrefModelName, stringrefDescription, stringrefVendorName, _gsdfile.OrderNumber, this.BuildDeviceImage(builder), null);
			// The GSD file itself is attached to the device info as its native description, under
			// the key FILEKEY_COMMON_DP.
			IBuilderFileRef filerefDevicedescription = builder.AddFileRef(string.Empty, PREFIX_LOCAL, FILEID_NATIVEDESCRIPTION, _gsdfile.FileName);
			deviceinfo.AddFileRef(FILEKEY_COMMON_DP, filerefDevicedescription);

			IBuilderDevice devMaster = builder.CreateDevice(deviceId, deviceinfo);
			// The device has exactly one connector, placed through a slot adapter for slot 1. Its
			// id is set to 1 below.
			IBuilderConnector conDPMaster = devMaster.AddConnector(ModuleTypeIds.DpMaster, INTERFACE_COMMON_DP, devMaster.CreateSlotAdapter(1, false));
			conDPMaster.SetInterfaceName(builder.AddStringRef(string.Empty, INTERFACEID_DP, INTERFACENAME_DP));
			conDPMaster.SetConnectorRole(ConnectorRole.Master);
			conDPMaster.SetExplicit(false);
			conDPMaster.SetConnectorId(1);
			conDPMaster.SetHostPath(-1);

			// Input and output counts start at "0" and are read-only download parameters.
			IBuilderValueType valuetype = builder.CreateValueType(MasterParams.NumberOfInputs.Type);
			valuetype.SetDefaultValue("0");
			SetDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.NumberOfInputs, valuetype), AccessRight.ReadOnly);
			valuetype = builder.CreateValueType(MasterParams.NumberOfOutputs.Type);
			valuetype.SetDefaultValue("0");
			SetDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.NumberOfOutputs, valuetype), AccessRight.ReadOnly);

			// The components are added in the order of this array, which is the order of the
			// struct's members.
			IBuilderStructType structMasterPrmSet = builder.AddStructType(MasterParams.MasterPrmSet.Type);
			foreach (BaseParameter component in new BaseParameter[] {
				MasterPrmComponents.busParaLen, MasterPrmComponents.fdlAdd, MasterPrmComponents.baudrate, MasterPrmComponents.tSlot,
				MasterPrmComponents.minTsdr, MasterPrmComponents.maxTsdr, MasterPrmComponents.tQui, MasterPrmComponents.tSetup,
				MasterPrmComponents.ttr, MasterPrmComponents.g, MasterPrmComponents.hsa, MasterPrmComponents.maxRetryLimit,
				MasterPrmComponents.bpFlag, MasterPrmComponents.minSlaveInterval, MasterPrmComponents.pollTimeout, MasterPrmComponents.dataControlTime }) {
				AddComponent(builder, structMasterPrmSet, component);
			}
			// BuildMasterPrmSetDefault may return null. In that case the struct type is still
			// declared, but no master parameter set parameter is added to the connector.
			valuetype = BuildMasterPrmSetDefault(builder);
			if (valuetype != null) {
				SetDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.MasterPrmSet, valuetype), AccessRight.ReadWrite);
			}

			valuetype = builder.CreateValueType(MasterParams.IdentNumber.Type);
			// The invariant culture keeps the ident number free of locale separators; for example,
			// 2048 becomes "2048" everywhere.
			valuetype.SetDefaultValue(lIdentNumber.ToString(CultureInfo.InvariantCulture));
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.IdentNumber, valuetype));
			valuetype = builder.CreateValueType(MasterParams.Vendor.Type);
			// Vendor and model name are given as quoted string literals; for example, a vendor
			// name ABC gives the default 'ABC'.
			valuetype.SetDefaultValue("'" + _gsdfile.VendorName + "'");
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.Vendor, valuetype));
			valuetype = builder.CreateValueType(MasterParams.ModelName.Type);
			valuetype.SetDefaultValue("'" + _gsdfile.ModelName + "'");
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.ModelName, valuetype));

			// The baudrates the file names are marked TRUE in the supported baudrates, the
			// others FALSE; the max. TSDR of each baudrate is its default.
			AddBaudrateDefaultTypes(builder);
			// Both value types get one element per baudrate in GsdFile.Baudrates, whether or not
			// the file supports it, so their element sets always match.
			IBuilderValueType supported = builder.CreateValueType(MasterParams.SupportedBaudrates.Type);
			IBuilderValueType maxTsdr = builder.CreateValueType(MasterParams.DefaultsMaxTsdr.Type);
			foreach (BaudrateType baudrate in GsdFile.Baudrates) {
				string stComponent = BuildBaudrateComponent(baudrate);
				supported.AddElementValue(stComponent, _gsdfile.SupportedBaudrates.Contains(baudrate) ? "TRUE" : "FALSE");
				// Each maximum TSDR comes from the GSD file for that baudrate and is written as a
				// decimal text.
				maxTsdr.AddElementValue(stComponent, _gsdfile.GetMaxTsdr(baudrate).ToString("d"));
			}
			// Both tables are registered as no-download parameters, unlike the master parameter
			// set above.
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.SupportedBaudrates, supported));
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.DefaultsMaxTsdr, maxTsdr));

			// UseDefaults is a writable no-download flag and AutoStart a writable download flag,
			// both TRUE by default.
			valuetype = builder.CreateValueType(MasterParams.UseDefaults.Type);
			valuetype.SetDefaultValue("TRUE");
			SetNoDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.UseDefaults, valuetype), AccessRight.ReadWrite);
			valuetype = builder.CreateValueType(MasterParams.AutoStart.Type);
			valuetype.SetDefaultValue("TRUE");
			SetDownloadParameter(AddParameter(builder, conDPMaster, MasterParams.AutoStart, valuetype), AccessRight.ReadWrite);
		}
		/********************************************************************************************/

		/// <summary>
		/// The libraries the connector needs in the application: the safety I/O library always,
		/// and for a fail-safe device the PROFIsafe host library with its host instance, otherwise
		/// a non-safe I/O instance, each named after the device.
		/// </summary>
		private static void AddSafetyLibs(IBuilderConnector connector, bool bSafety) {
			// If the driver info does not support IBuilderExtendedDriverInfo3, nothing is added
			// and the connector keeps no library requirement.
			IBuilderExtendedDriverInfo3 info = ((IBuilderConnector2)connector).SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3;
			if (info == null) {
				return;
			}
			string stCompany = "System";
			string stName = "SafetySystemIO";
			// The safety I/O library is required in both cases. It only gets an instance of its
			// own in the non-safe branch.
			IBuilderLib lib = info.AddRequiredLibEx(stName, stCompany, "*", string.Empty, string.Empty, stName);
			if (bSafety) {
				string stHostName = "SafetyProfisafeHost";
				IBuilderLib hostLib = info.AddRequiredLibEx(stHostName, stCompany, "*", string.Empty, string.Empty, stHostName);
				// LoadAsSystemLibrary(false) is called only when the library builder supports
				// IBuilderLib3.
				if (hostLib is IBuilderLib3) {
					(hostLib as IBuilderLib3).LoadAsSystemLibrary(false);
				}
				hostLib.AddFBInstance("ProfisafeHost", "$(DeviceName)");
			} else {
				lib.AddFBInstance("NonSafeIO", "$(DeviceName)");
			}
		}
	}
}
