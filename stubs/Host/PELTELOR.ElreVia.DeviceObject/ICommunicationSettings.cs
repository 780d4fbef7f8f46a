// Stands in for the host framework's ICommunicationSettings.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings
	{
		PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; set; }

		Guid Gateway { get; set; }

		bool PromptAtLogin { get; }
	}
}
