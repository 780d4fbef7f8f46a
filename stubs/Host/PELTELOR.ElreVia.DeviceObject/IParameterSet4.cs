// Stands in for the host framework's IParameterSet4.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet4 : IParameterSet2
	{
		bool AlwaysMapping { get; set; }
	}
}
