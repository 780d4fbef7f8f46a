// Stands in for the host framework's device identification: type, id and version; two equal identifications are equal (a module's
// identification is a HostModuleIdentification).
using System;

namespace PELTELOR.ElreVia.Core.Device
{
	public class HostDeviceIdentification : IDeviceIdentification
	{
		public HostDeviceIdentification(int nType, string stId, string stVersion)
		{
			Type = nType;
			Id = stId;
			Version = stVersion;
		}

		public int Type { get; }

		public string Id { get; }

		public string Version { get; }

		public override bool Equals(object obj)
		{
			IDeviceIdentification other = obj as IDeviceIdentification;
			return other != null && other.Type == Type && other.Id == Id && other.Version == Version && (other as IModuleIdentification)?.ModuleId == (this as IModuleIdentification)?.ModuleId;
		}

		public override int GetHashCode()
		{
			return Type ^ (Id ?? string.Empty).GetHashCode() ^ (Version ?? string.Empty).GetHashCode();
		}
	}
}
