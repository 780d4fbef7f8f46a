// Stands in for the host framework's ITargetSettingsCollection.
using System;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public interface ITargetSettingsCollection
	{
		ITargetSettings GetTargetSettingsById(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);
	}
}
