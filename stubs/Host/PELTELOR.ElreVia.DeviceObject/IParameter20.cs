// Stands in for the host framework's IParameter20.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter20 : IParameter10
	{
		bool DisableMapping { get; }
	}
}
