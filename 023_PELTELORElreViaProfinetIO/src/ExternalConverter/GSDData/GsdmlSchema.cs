using System;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML_Schema
{
	/// <summary>
	/// The GSDML file as read by the XmlSerializer: its profile body with the device access
	/// points, modules and submodules.
	/// </summary>
	[XmlRoot(ElementName="ISO15745Profile", Namespace="http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
	[Serializable]
	public class ISO15745Profile
	{
	}

	[Serializable]
	public class DeviceAccessPointItemT
	{
	}

	[Serializable]
	public class ModuleItemT
	{
	}

	[Serializable]
	public class ModuleInfoT
	{
	}

	[Serializable]
	public class SubmoduleItemBaseT
	{
	}

	[Serializable]
	public class SubmoduleItemT : SubmoduleItemBaseT
	{
	}

	[Serializable]
	public class PortSubmoduleItemT : SubmoduleItemBaseT
	{
	}

	[Serializable]
	public class IODataTDataItem
	{
	}

	[Serializable]
	public enum FamilyEnumT
	{
		[XmlEnum("General")]
		General,
		[XmlEnum("Drives")]
		Drives,
		[XmlEnum("Switching Devices")]
		SwitchingDevices,
		[XmlEnum("I/O")]
		IO,
		[XmlEnum("Valves")]
		Valves,
		[XmlEnum("Controllers")]
		Controllers,
		[XmlEnum("HMI")]
		HMI,
		[XmlEnum("Encoders")]
		Encoders,
		[XmlEnum("NC/RC")]
		NCRC,
		[XmlEnum("Gateway")]
		Gateway,
		[XmlEnum("PLCs")]
		PLCs,
		[XmlEnum("Ident Systems")]
		IdentSystems,
		[XmlEnum("PA Profiles")]
		PAProfiles,
		[XmlEnum("Network Components")]
		NetworkComponents,
		[XmlEnum("Sensors")]
		Sensors
	}

}

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
	/// <summary>
	/// A submodule of a GSDML device as the builder plugs it: its item and the slot it sits in.
	/// </summary>
	internal class GsdSubmodule
	{
	}

	/// <summary>
	/// The F-parameter record of a safety submodule.
	/// </summary>
	internal class GsdFRecordData
	{
	}
}
