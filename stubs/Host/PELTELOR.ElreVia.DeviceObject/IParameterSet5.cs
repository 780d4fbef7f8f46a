// Stands in for the host framework's IParameterSet5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet5 : IParameterSet2
	{
	}
}
