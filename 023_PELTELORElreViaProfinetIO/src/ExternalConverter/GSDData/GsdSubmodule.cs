/*
 * Turns the module and device-access-point items of a deserialized GSDML file into flat
 * GsdSubmodule entries. GetDAPConfig delegates to GetModuleConfig, because a device access point
 * is a ModuleItemT, and then tags every entry with its DAP. GetModuleConfig walks virtual
 * submodules first, then the interface submodule, then the built-in ports, and keeps that order in
 * its result. Every path goes through CreateSubmodule, which fills the API, the subslot and the
 * parameter record buffers. The public overloads then set exactly one item reference and, for
 * plain submodules, the safety data.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
	/// <summary>
	/// A submodule of a GSDML device as the builder plugs it: exactly one of its plain, port or
	/// interface item, with its parameter records.
	/// </summary>
	internal class GsdSubmodule
	{
		/// <summary>
		/// Exactly one of these three is set by the factory, matching the overload that built the
		/// entry. ValueFactory.CreateSubmoduleValue takes the first non-null in this order.
		/// </summary>
		internal SubmoduleItemBaseT submoduleItem;
		internal PortSubmoduleItemT portSubmoduleItem;
		internal InterfaceSubmoduleItemT interfaceSubmoduleItem;
		internal DeviceAccessPointItemT dapItem;
		internal List<RecordData> recordData = new List<RecordData>();
		internal GsdFRecordData fRecordData;
		internal bool PROFIsafeSupported;
		internal uint api;
		internal int subslot;
	}

	/// <summary>
	/// The F-parameter record of a safety submodule.
	/// </summary>
	internal class GsdFRecordData
	{
		internal uint f_ParamDescCRC;
		internal F_ParameterRecordDataT fRecordDataItem;
	}

	/// <summary>
	/// A parameter record of a submodule as its GSDML file gives it: its length and name.
	/// </summary>
	internal class GsdRecordData : RecordData
	{
		internal uint length;
		internal TextRefT Name;
	}

	/// <summary>
	/// Collects the submodules of a device access point or module with their parameter records.
	/// </summary>
	internal static class RecordDataFactory
	{
		internal static List<GsdSubmodule> GetDAPConfig(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, bool withPorts)
		{
			// The DAP is passed as its ModuleItemT base, so DAP and ordinary modules share the
			// same collection logic.
			List<GsdSubmodule> list = GetModuleConfig(gsd, dapItem);
			foreach (GsdSubmodule submodule in list)
			{
				submodule.dapItem = dapItem;
			}
			return list;
		}

		internal static List<GsdSubmodule> GetModuleConfig(ISO15745Profile gsd, ModuleItemT moduleItem)
		{
			List<GsdSubmodule> list = new List<GsdSubmodule>();
			if (moduleItem.VirtualSubmoduleList != null)
			{
				foreach (SubmoduleItemT item in moduleItem.VirtualSubmoduleList)
				{
					// Every virtual submodule is given subslot 1, whatever its position in the
					// list.
					list.Add(GetSubmodule(gsd, item, 1));
				}
			}
			SystemDefinedSubmoduleListT system = moduleItem.SystemDefinedSubmoduleList;
			if (system != null)
			{
				if (system.InterfaceSubmoduleItem != null)
				{
					// Interface and port submodules take their subslot from their own
					// SubslotNumber attribute instead.
					GsdSubmodule submodule = CreateSubmodule(system.InterfaceSubmoduleItem, system.InterfaceSubmoduleItem.SubslotNumber);
					submodule.interfaceSubmoduleItem = system.InterfaceSubmoduleItem;
					list.Add(submodule);
				}
				if (system.PortSubmoduleItem != null)
				{
					foreach (BuiltInPortSubmoduleItemT port in system.PortSubmoduleItem)
					{
						// Built-in ports derive from PortSubmoduleItemT, so the port overload is
						// chosen and no safety data is read for them.
						list.Add(GetSubmodule(port, port.SubslotNumber));
					}
				}
			}
			return list;
		}

		internal static GsdSubmodule GetSubmodule(ISO15745Profile gsd, SubmoduleItemT item, int subslot)
		{
			GsdSubmodule submodule = CreateSubmodule(item, subslot);
			submodule.submoduleItem = item;
			submodule.PROFIsafeSupported = item.PROFIsafeSupported;
			// Only submodules that carry an F-parameter record get fRecordData; for all others it
			// stays null.
			if (item.RecordDataList != null && item.RecordDataList.F_ParameterRecordDataItem != null)
			{
				submodule.fRecordData = new GsdFRecordData();
				submodule.fRecordData.fRecordDataItem = item.RecordDataList.F_ParameterRecordDataItem;
				submodule.fRecordData.f_ParamDescCRC = item.RecordDataList.F_ParameterRecordDataItem.F_ParamDescCRC;
			}
			return submodule;
		}

		internal static GsdSubmodule GetSubmodule(PortSubmoduleItemT item, int subslot)
		{
			GsdSubmodule submodule = CreateSubmodule(item, subslot);
			submodule.portSubmoduleItem = item;
			return submodule;
		}

		private static GsdSubmodule CreateSubmodule(SubmoduleItemBaseT item, int subslot)
		{
			GsdSubmodule submodule = new GsdSubmodule();
			submodule.api = item.API;
			submodule.subslot = subslot;
			if (item.RecordDataList != null && item.RecordDataList.ParameterRecordDataItem != null)
			{
				foreach (ParameterRecordDataItemT record in item.RecordDataList.ParameterRecordDataItem)
				{
					GsdRecordData data = new GsdRecordData();
					data.index = record.Index;
					data.length = (uint)record.Length;
					data.Name = record.Name;
					// The buffer starts zero-filled at the declared length. Bytes not covered by a
					// Const entry stay 0.
					data.data = new byte[record.Length];
					if (record.Const != null)
					{
						foreach (ConstT c in record.Const)
						{
							byte[] bytes = Util.Primitives.ReadByteList(c.Data);
							// The copy count is clamped to the space left after ByteOffset, so
							// surplus constant bytes are dropped. Example: Length 4, ByteOffset 2,
							// three bytes of data copies only two, into positions 2 and 3.
							Array.Copy(bytes, 0, data.data, c.ByteOffset, Math.Min(bytes.Length, data.data.Length - c.ByteOffset));
						}
					}
					// Records keep the order in which they appear in the file.
					submodule.recordData.Add(data);
				}
			}
			return submodule;
		}
	}
}
