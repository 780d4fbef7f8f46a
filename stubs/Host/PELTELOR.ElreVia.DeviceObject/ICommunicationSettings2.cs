// Stands in for the host framework's ICommunicationSettings2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings2 : ICommunicationSettings
	{
		string Name { get; set; }

		bool SecureOnlineMode { get; }
	}
}
