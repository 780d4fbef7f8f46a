using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// How the slots of a group take their modules: fixed modules, one chosen module a slot, or
	/// any number of modules up to the group's size.
	/// </summary>
	internal enum SlotType
	{
		Fixed,
		Slot,
		Auto
	}

	/// <summary>
	/// A module (or submodule) that a device access point or module may hold, with the slots it
	/// may be, is and must be plugged in.
	/// </summary>
	internal class ModuleRef
	{
		internal readonly string moduleItemTarget;
		internal readonly ValueList<ushort> allowedInSlots;
		internal readonly ValueList<ushort> usedInSlots;
		internal readonly ValueList<ushort> fixedInSlots;

		internal ModuleRef(ModuleItemRefT moduleRef)
			: this(moduleRef.ModuleItemTarget, moduleRef.AllowedInSlots, moduleRef.UsedInSlots, moduleRef.FixedInSlots)
		{
		}

		internal ModuleRef(UseableSubmodulesTSubmoduleItemRef submoduleRef)
			: this(submoduleRef.SubmoduleItemTarget, submoduleRef.AllowedInSubslots, submoduleRef.UsedInSubslots, submoduleRef.FixedInSubslots)
		{
		}

		private ModuleRef(string target, string allowed, string used, string fixedIn)
		{
			moduleItemTarget = target;
			allowedInSlots = ValueList<ushort>.Create(allowed, TypeCode.UInt16);
			usedInSlots = ValueList<ushort>.Create(used, TypeCode.UInt16);
			fixedInSlots = ValueList<ushort>.Create(fixedIn, TypeCode.UInt16);
		}

		internal bool MatchSlot(ushort slot)
		{
			return allowedInSlots.Contains(slot) || usedInSlots.Contains(slot) || fixedInSlots.Contains(slot);
		}
	}

	/// <summary>
	/// Neighbouring slots of one slot type that take the same modules.
	/// </summary>
	internal class ModuleGroup
	{
		internal SlotType AdapterType { get; set; }
		internal List<ushort> Slots { get; private set; }
		internal List<ModuleRef> ModuleRefs { get; private set; }

		internal ModuleGroup(SlotType type, List<ModuleRef> refs)
		{
			AdapterType = type;
			Slots = new List<ushort>();
			ModuleRefs = refs;
		}
	}

	/// <summary>
	/// The physical slots of a device access point (or subslots of a module) and the modules
	/// that may be plugged in them.
	/// </summary>
	internal class SlotManager
	{
		internal List<UInt16> PhysicalSlots { get; private set; }
		internal List<ModuleRef> ModuleRefs { get; private set; }

		/// <summary>
		/// The slots of a device access point's modules: its physical slots but its own (the first it is fixed in, else slot 0), so
		/// that the first module's position gives the first of them.
		/// </summary>
		internal SlotManager(DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			ushort ownSlot = Primitives.ReadValueList(dapItem.FixedInSlots).FirstOrDefault();
			PhysicalSlots = ValueList<ushort>.Create(dapItem.PhysicalSlots, TypeCode.UInt16).GetValues(x => x).Where(slot => slot != ownSlot).ToList();
			ModuleRefs = new List<ModuleRef>();
			if (dapItem.UseableModules != null)
			{
				ModuleRefs.AddRange(dapItem.UseableModules.Select(x => new ModuleRef(x)));
			}
		}

		internal SlotManager(ModuleItemT moduleItem, ISO15745Profile gsd)
		{
			PhysicalSlots = ValueList<ushort>.Create(moduleItem.PhysicalSubslots, TypeCode.UInt16).GetValues(x => x).ToList();
			ModuleRefs = new List<ModuleRef>();
			if (moduleItem.UseableSubmodules != null)
			{
				ModuleRefs.AddRange(moduleItem.UseableSubmodules.Select(x => new ModuleRef(x)));
			}
		}

		/// <summary>
		/// Groups neighbouring slots that take the same modules the same way. A slot with a fixed
		/// module is fixed; a named slot (up to maxSlot) or one with a module used in it is a slot
		/// of its own; the others are free. Slots that take no module are left out.
		/// </summary>
		internal List<ModuleGroup> GroupSlots(List<UInt16> slots, List<ModuleRef> refs, ushort maxSlot)
		{
			List<ModuleGroup> groups = new List<ModuleGroup>();
			ModuleGroup last = null;
			foreach (ushort slot in slots)
			{
				List<ModuleRef> slotRefs = refs.FindAll(x => x.MatchSlot(slot));
				if (slotRefs.Count == 0)
				{
					last = null;
					continue;
				}
				SlotType type = SlotType.Auto;
				if (slotRefs.Exists(x => x.fixedInSlots.Contains(slot)))
				{
					type = SlotType.Fixed;
				}
				else if (slot <= maxSlot || slotRefs.Exists(x => x.usedInSlots.Contains(slot)))
				{
					type = SlotType.Slot;
				}
				if (last == null || last.AdapterType != type || !last.ModuleRefs.SequenceEqual(slotRefs))
				{
					last = new ModuleGroup(type, slotRefs);
					groups.Add(last);
				}
				last.Slots.Add(slot);
			}
			return groups;
		}
	}

	/// <summary>
	/// Creates the connectors of a device access point that its modules plug into. A module's
	/// child connector has the interface CreateInterfaceName gives; the parent connector lists
	/// the interfaces of all modules its group takes.
	/// </summary>
	internal class ModuleConnectorManager
	{
		private readonly DeviceBuilder builder;
		private readonly ISO15745Profile gsd;
		private int nextConnectorID = DeviceBuilder.LegacyParentConnectorID + 1;

		internal ModuleConnectorManager(DeviceBuilder builder, ISO15745Profile gsd)
		{
			this.builder = builder;
			this.gsd = gsd;
		}

		internal static string CreateInterfaceName(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, string moduleID)
		{
			return string.Format("Profinet.{0:X4}_{1:X4}.{2}", Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID),
				Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID), moduleID);
		}

		internal string CreateMainInterfaceName(DeviceAccessPointItemT dapItem)
		{
			return CreateInterfaceName(gsd, dapItem, dapItem.ID) + ".Slots";
		}

		internal IBuilderConnector3 CreateConnector(IBuilderDevice2 device, string interfaceName, object adapter, List<string> moduleIDs)
		{
			IBuilderConnector3 connector = AddConnector(device, (int)ConnectorClass.PROFINETModule, interfaceName, adapter);
			connector.SetInterfaceName(builder.Builder.AddStringRef("", "Modules", "Modules"));
			connector.SetConnectorRole(ConnectorRole.CRParent);
			connector.SetExplicit(true);
			connector.SetConnectorId(nextConnectorID++);
			connector.SetHostPath(DeviceBuilder.ParentConnectorID);
			foreach (string moduleID in moduleIDs)
			{
				connector.AddAdditionalInterface(CreateInterfaceName(gsd, null, moduleID));
			}
			return connector;
		}

		internal static IBuilderConnector3 AddConnector(IBuilderDevice device, int moduleType, string interfaceName, object adapter)
		{
			if (adapter is IBuilderFixedAdapter)
			{
				return (IBuilderConnector3)device.AddConnector(moduleType, interfaceName, (IBuilderFixedAdapter)adapter);
			}
			if (adapter is IBuilderSlotAdapter)
			{
				return (IBuilderConnector3)device.AddConnector(moduleType, interfaceName, (IBuilderSlotAdapter)adapter);
			}
			return (IBuilderConnector3)device.AddConnector(moduleType, interfaceName, (IBuilderVarAdapter)adapter);
		}
	}

	/// <summary>
	/// Creates the connectors of a module that its submodules plug into, as ModuleConnectorManager
	/// does for the modules of a device access point.
	/// </summary>
	internal class SubmoduleConnectorManager
	{
		private readonly DeviceBuilder builder;
		private readonly ISO15745Profile gsd;
		private int nextConnectorID = 16;

		internal SubmoduleConnectorManager(DeviceBuilder builder, ISO15745Profile gsd)
		{
			this.builder = builder;
			this.gsd = gsd;
		}

		internal static string CreateInterfaceName(ISO15745Profile gsd, DeviceAccessPointItemT dapItem, string submoduleID)
		{
			return string.Format("Profinet.Submodule.{0:X4}_{1:X4}.{2}", Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID),
				Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID), submoduleID);
		}

		internal string CreateMainInterfaceName(ModuleItemT moduleItem)
		{
			return CreateInterfaceName(gsd, null, moduleItem.ID) + ".Subslots";
		}

		internal IBuilderConnector3 CreateConnector(int hostPath, IBuilderModuleDevice2 device, string interfaceName, object adapter, List<string> submoduleIDs)
		{
			IBuilderConnector3 connector = ModuleConnectorManager.AddConnector(device, (int)ConnectorClass.PROFINETSubmodule, interfaceName, adapter);
			connector.SetInterfaceName(builder.Builder.AddStringRef("", "Submodules", "Submodules"));
			connector.SetConnectorRole(ConnectorRole.CRParent);
			connector.SetExplicit(true);
			connector.SetConnectorId(nextConnectorID++);
			connector.SetHostPath(hostPath);
			foreach (string submoduleID in submoduleIDs)
			{
				connector.AddAdditionalInterface(CreateInterfaceName(gsd, null, submoduleID));
			}
			return connector;
		}
	}
}
