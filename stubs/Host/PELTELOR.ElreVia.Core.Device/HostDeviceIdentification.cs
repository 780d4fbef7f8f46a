// Stands in for the host framework's device identification: type, id, version and, for a module, its module id; two equal identifications are equal.
using System;

namespace PELTELOR.ElreVia.Core.Device
{
	public class HostDeviceIdentification : IModuleIdentification
	{
		public HostDeviceIdentification(int nType, string stId, string stVersion, string stModuleId = null)
		{
			Type = nType;
			Id = stId;
			Version = stVersion;
			ModuleId = stModuleId;
		}

		public int Type { get; }

		public string Id { get; }

		public string Version { get; }

		public string ModuleId { get; }

		public override bool Equals(object obj)
		{
			IDeviceIdentification other = obj as IDeviceIdentification;
			return other != null && other.Type == Type && other.Id == Id && other.Version == Version && (other as IModuleIdentification)?.ModuleId == ModuleId;
		}

		public override int GetHashCode()
		{
			return Type ^ (Id ?? string.Empty).GetHashCode() ^ (Version ?? string.Empty).GetHashCode();
		}
	}
}
