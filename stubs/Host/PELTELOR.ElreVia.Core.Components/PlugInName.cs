// Stands in for the host framework's PlugInName: a plug-in's guid and version.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public class PlugInName
	{
		public PlugInName(Guid guid, Version version)
		{
			Guid = guid;
			Version = version;
		}

		public Guid Guid { get; }

		public Version Version { get; }

		public override bool Equals(object obj)
		{
			PlugInName other = obj as PlugInName;
			return other != null && other.Guid == Guid && Equals(other.Version, Version);
		}

		public override int GetHashCode()
		{
			return Guid.GetHashCode();
		}
	}
}
