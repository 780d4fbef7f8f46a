// Stands in for the host framework's IParameterSet6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet6 : IParameterSet5
	{
	}
}
