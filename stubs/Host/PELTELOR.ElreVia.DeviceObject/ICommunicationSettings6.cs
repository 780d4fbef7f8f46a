// Stands in for the host framework's ICommunicationSettings6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICommunicationSettings6 : ICommunicationSettings5
	{
		bool IsCommunicationEncrypted { get; set; }
	}
}
