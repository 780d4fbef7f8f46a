// Stands in for the host framework's IBuilder7.
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder7 : IBuilder5
	{
		IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification identification, IBuilderDeviceInfo info);
	}
}
