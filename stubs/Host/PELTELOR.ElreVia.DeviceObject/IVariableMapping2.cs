// Stands in for the host framework's IVariableMapping2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVariableMapping2 : IVariableMapping
	{
		string DefaultVariable { get; set; }
	}
}
