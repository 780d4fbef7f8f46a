// Stands in for the host framework's ICommunicationSettings.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings
	{
	}
}
