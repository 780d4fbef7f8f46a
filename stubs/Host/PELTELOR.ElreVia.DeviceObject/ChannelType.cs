// Stands in for the host framework's ChannelType.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum ChannelType
	{
		None,
		Input,
		Output,
		input = Input,
		output = Output,
		NotAssigned,
		OutputReadOnly,
	}
}
