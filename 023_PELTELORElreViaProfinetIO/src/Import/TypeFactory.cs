using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Declares the struct types of an imported PROFINET device in its description, each once.
	/// </summary>
	internal class TypeFactory
	{
		private readonly IBuilder3 builder;
		private readonly StringRefFactory textFactory;

		internal TypeFactory(IBuilder3 builder, StringRefFactory textFactory)
		{
			this.builder = builder;
			this.textFactory = textFactory;
			AddStruct(builder, Types.TModuleParameter, "IdentNumber", StdTypes.UDInt, "SlotNumber", StdTypes.UInt, "SubmoduleCount", StdTypes.UInt);
			string[] submodule = { "SubmoduleIdentNumber", StdTypes.UDInt, "API", StdTypes.UDInt, "SubslotNumber", StdTypes.UInt,
				"InputLength", StdTypes.UInt, "OutputLength", StdTypes.UInt };
			AddStruct(builder, Types.TVirtualSubmodule, submodule);
			AddStruct(builder, Types.TSubmoduleItem, submodule);
			AddStruct(builder, Types.TPortSubmodule, "SubmoduleIdentNumber", StdTypes.UDInt, "SubslotNumber", StdTypes.UInt, "MAUTypes", StdTypes.String);
			AddStruct(builder, Types.TInterfaceSubmodule, "SubmoduleIdentNumber", StdTypes.UDInt, "SubslotNumber", StdTypes.UInt,
				"SupportedRTClasses", StdTypes.String, "DAP", StdTypes.String);
			AddStruct(builder, Types.RT_Class3Properties, "MaxBridgeDelay", StdTypes.UInt, "MaxNumberIR_FrameData", StdTypes.UInt);
			AddStruct(builder, Types.TDeviceAccessPointInfo, "ID", StdTypes.String, "ModuleIdentNumber", StdTypes.UDInt,
				"DNSCompatibleName", StdTypes.String, "MinDeviceInterval", StdTypes.UInt);
			AddStruct(builder, Types.TSystemRedundancyInfo, "DeviceType", StdTypes.String, "MaxSwitchOverTime", StdTypes.UInt);
		}

		/// <summary>
		/// Declares a struct with the given component names and types, unless the builder holds
		/// it already.
		/// </summary>
		internal static void AddStruct(IBuilder3 builder, string typeName, params string[] components)
		{
			string name = typeName.Substring(Types.PREFIX.Length);
			IBuilder4 builder4 = builder as IBuilder4;
			if (builder4 != null && builder4.ContainsTypeName(name))
			{
				return;
			}
			IBuilderStructType structType = builder.AddStructType(name);
			for (int i = 0; i < components.Length; i += 2)
			{
				structType.AddComponent(components[i], components[i + 1], null, builder.AddStringRef("", components[i], components[i]));
			}
		}

		/// <summary>
		/// The IEC type of a GSDML data item, e.g. Unsigned16 gives "std:UINT"; a string or
		/// octet string gives an array of its length in bytes.
		/// </summary>
		internal string GetIODataType(IODataTDataItem dataItem)
		{
			string type = PNDataTypeConverter.GetIECType(PNDataTypeConverter.GetDataType(dataItem.DataType));
			if (type == null)
			{
				return StdTypes.BuildArrayType(StdTypes.Byte, dataItem.Length);
			}
			return type;
		}

		/// <summary>
		/// A struct with one component for each data item, named after the items' texts.
		/// </summary>
		internal string CreateIOStructType(IODataTDataItem[] dataItems)
		{
			string[] components = new string[dataItems.Length * 2];
			string name = "TIO";
			for (int i = 0; i < dataItems.Length; i++)
			{
				components[2 * i] = "Item" + i.ToString(CultureInfo.InvariantCulture);
				components[2 * i + 1] = GetIODataType(dataItems[i]);
				name += "_" + components[2 * i + 1].Replace("std:", string.Empty).Replace(" ", string.Empty).Replace("[", "_").Replace("]", "_").Replace(".", "_");
			}
			AddStruct(builder, Types.PREFIX + name, components);
			return Types.PREFIX + name;
		}

		/// <summary>
		/// Declares the type of a parameter record of the given length in bytes.
		/// </summary>
		internal void CreateRecordDataType(uint length)
		{
			AddStruct(builder, Types.TParameterRecordData + length, "Index", StdTypes.UDInt, "Length", StdTypes.UInt,
				"Data", StdTypes.BuildArrayType(StdTypes.Byte, (int)length));
		}

		/// <summary>
		/// A struct of the send clocks and reduction ratios a device supports.
		/// </summary>
		internal string CreateTimingPropertiesType(TimingProperties props)
		{
			string name = GetTimingPropertiesTypeName(props);
			AddStruct(builder, name, "SendClock", StdTypes.BuildArrayType(StdTypes.UInt, props.SendClocks.Length),
				"ReductionRatio", StdTypes.BuildArrayType(StdTypes.UInt, props.ReductionRatios.Length));
			return name;
		}

		internal static string GetTimingPropertiesTypeName(TimingProperties props)
		{
			return Types.PREFIX + (props is RT_Class3TimingProperties ? "TTimingPropertiesRTClass3_" : "TTimingProperties_")
				+ props.SendClocks.Length + "_" + props.ReductionRatios.Length;
		}
	}
}
