// Stands in for the host framework's IBuilder7.
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder7 : IBuilder
	{
		IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);

		void SetImportPluginVersion(Version version);
	}
}
