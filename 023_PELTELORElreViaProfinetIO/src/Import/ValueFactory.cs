/*
 * Builds the builder value instances that describe an imported device: submodules, ports,
 * interface, timing, modules, the DAP, redundancy, F-parameters and parameter records. Most
 * methods pass alternating element-name and value pairs to Create. Create asks the builder for an
 * instance of the named type and adds each element as text. CreateFParameter and
 * CreateRecordDataValue instead add elements directly, with no quoting. The input is the GSDML
 * model and the GsdSubmodule entries that RecordDataFactory produces.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Creates the default values of the parameters of an imported PROFINET device, in the types
	/// TypeFactory declares.
	/// </summary>
	internal class ValueFactory
	{
		private readonly IBuilder3 builder;

		internal ValueFactory(IBuilder3 builder)
		{
			this.builder = builder;
		}

		/// <summary>
		/// The elements array must alternate name and value, so an odd count runs past the end.
		/// Strings get single quotes, null becomes "0", and other values use invariant formatting.
		/// Example: ("ID", "D1", "API", 0u) adds ID = 'D1' and API = 0.
		/// </summary>
		private IBuilderValueType Create(string type, params object[] elements)
		{
			IBuilderValueType value = builder.CreateValueType(type);
			for (int i = 0; i < elements.Length; i += 2)
			{
				object element = elements[i + 1];
				value.AddElementValue((string)elements[i], element is string ? "'" + element + "'" : Convert.ToString(element ?? 0, CultureInfo.InvariantCulture));
			}
			return value;
		}

		/// <summary>
		/// Missing I/O data or an empty item list both give 0. Otherwise the converter's length of
		/// each item is added up.
		/// </summary>
		private static int Length(IODataT data)
		{
			int length = 0;
			if (data != null && data.DataItem != null)
			{
				foreach (IODataTDataItem item in data.DataItem)
				{
					length += PNDataTypeConverter.GetLength(item);
				}
			}
			return length;
		}

		internal IBuilderValueType CreateSubmoduleValue(string type, GsdSubmodule submodule)
		{
			// Takes the first item that is set. An entry with none of the three throws when IOData
			// is read, but every RecordDataFactory overload sets one.
			SubmoduleItemBaseT item = submodule.submoduleItem ?? (SubmoduleItemBaseT)submodule.portSubmoduleItem ?? submodule.interfaceSubmoduleItem;
			SubmoduleItemBaseTIOData io = item.IOData;
			// Input and output lengths are 0 when the submodule has no IOData element.
			return Create(type, "SubmoduleIdentNumber", Primitives.ReadIdentNr(item.SubmoduleIdentNumber), "API", item.API,
				"SubslotNumber", submodule.subslot, "InputLength", io == null ? 0 : Length(io.Input), "OutputLength", io == null ? 0 : Length(io.Output));
		}

		internal IBuilderValueType CreatePortSubmoduleValue(PortSubmoduleItemT port)
		{
			return Create(Types.TPortSubmodule, "SubmoduleIdentNumber", Primitives.ReadIdentNr(port.SubmoduleIdentNumber),
				"SubslotNumber", port.SubslotNumber, "MAUTypes", port.MAUTypes ?? string.Empty);
		}

		internal IBuilderValueType CreateInterfaceSubmoduleValue(DeviceAccessPointItemT dapItem, InterfaceSubmoduleItemT item)
		{
			return Create(Types.TInterfaceSubmodule, "SubmoduleIdentNumber", Primitives.ReadIdentNr(item.SubmoduleIdentNumber),
				"SubslotNumber", item.SubslotNumber, "SupportedRTClasses", item.SupportedRT_Classes ?? string.Empty, "DAP", dapItem.ID);
		}

		internal IBuilderValueType CreateRTClass3Value(RT_Class3PropertiesT properties)
		{
			return Create(Types.RT_Class3Properties, "MaxBridgeDelay", properties.MaxBridgeDelay, "MaxNumberIR_FrameData", properties.MaxNumberIR_FrameData);
		}

		internal IBuilderValueType CreateTimingPropertiesValue(TimingProperties props)
		{
			return Create(TypeFactory.GetTimingPropertiesTypeName(props), "SendClock", FormatUtil.CreateIECArray(props.SendClocks),
				"ReductionRatio", FormatUtil.CreateIECArray(props.ReductionRatios));
		}

		internal IBuilderValueType CreateModuleValue(string type, UInt32 identNr, UInt16 slotNr, int submoduleCount)
		{
			return Create(type, "IdentNumber", identNr, "SlotNumber", slotNr, "SubmoduleCount", submoduleCount);
		}

		internal IBuilderValueType CreateModuleValue(UInt32 identNr, int submoduleCount)
		{
			// Plain module parameters always get slot number 0.
			return CreateModuleValue(Types.TModuleParameter, identNr, 0, submoduleCount);
		}

		internal IBuilderValueType CreateDapValue(DeviceAccessPointItemT dapItem)
		{
			return Create(Types.TDeviceAccessPointInfo, "ID", dapItem.ID, "ModuleIdentNumber", Primitives.ReadIdentNr(dapItem.ModuleIdentNumber),
				"DNSCompatibleName", dapItem.DNS_CompatibleName ?? string.Empty, "MinDeviceInterval", dapItem.MinDeviceInterval ?? "0");
		}

		internal IBuilderValueType CreateSRValue(SystemRedundancyT redundancy)
		{
			return Create(Types.TSystemRedundancyInfo, "DeviceType", redundancy.DeviceType ?? string.Empty, "MaxSwitchOverTime", redundancy.MaxSwitchOverTime);
		}

		/// <summary>
		/// The F-parameters with the defaults the GSDML file gives; the others stay 0.
		/// </summary>
		internal IBuilderValueType CreateFParameter(GsdFRecordData fRecordData)
		{
			IBuilderValueType value = builder.CreateValueType(Types.TF_ParameterRecordData);
			F_ParameterRecordDataT item = fRecordData.fRecordDataItem;
			// Walks the public fields of the GSDML F-record type. Each field name becomes the
			// element name in the builder value.
			foreach (System.Reflection.FieldInfo field in typeof(F_ParameterRecordDataT).GetFields())
			{
				FParameterValueT parameter = field.GetValue(item) as FParameterValueT;
				// Parameters without a default are left out, and so are these three names even
				// when they have one.
				if (parameter != null && !string.IsNullOrEmpty(parameter.DefaultValue) && field.Name != "F_CRC_Seed" && field.Name != "F_Passivation" && field.Name != "F_WD_Time_2")
				{
					value.AddElementValue(field.Name, parameter.DefaultValue);
				}
			}
			return value;
		}

		internal IBuilderValueType CreateRecordDataValue(GsdRecordData recordData)
		{
			// The type name ends in the record length, e.g. length 4 selects TParameterRecordData
			// plus "4". The builder must therefore know a type for each length in use.
			IBuilderValueType value = builder.CreateValueType(Types.TParameterRecordData + recordData.length);
			// Added directly rather than through Create, so these values are never quoted.
			value.AddElementValue("Index", recordData.index.ToString(CultureInfo.InvariantCulture));
			value.AddElementValue("Length", recordData.length.ToString(CultureInfo.InvariantCulture));
			value.AddElementValue("Data", FormatUtil.CreateIECArray(recordData.data));
			return value;
		}
	}
}
