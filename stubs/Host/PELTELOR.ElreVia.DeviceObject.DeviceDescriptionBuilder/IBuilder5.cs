// Stands in for the host framework's IBuilder5.
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder5 : IBuilder4
	{
		void SetImportPluginVersion(Version version);
	}
}
