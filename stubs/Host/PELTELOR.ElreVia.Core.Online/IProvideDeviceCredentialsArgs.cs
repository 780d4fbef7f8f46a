// Stands in for the host framework's IProvideDeviceCredentialsArgs.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IProvideDeviceCredentialsArgs : IProvideCredentialsArgs
	{
		int DeviceObjectProjectHandle { get; }

		Guid DeviceObjectGuid { get; }
	}
}
