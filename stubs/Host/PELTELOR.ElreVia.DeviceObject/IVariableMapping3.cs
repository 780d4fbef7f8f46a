// Stands in for the host framework's IVariableMapping3.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVariableMapping3 : IVariableMapping2
	{
		new string DefaultVariable { get; set; }

		string IoChannelFBInstance { get; set; }
	}
}
