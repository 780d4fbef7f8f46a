// Stands in for the host framework's IDeviceDescriptionConverterMessages.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescriptionConverterMessages
	{
		List<ConverterMessage> Messages { get; }
	}
}
