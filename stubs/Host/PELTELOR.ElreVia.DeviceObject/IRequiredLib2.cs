// Stands in for the host framework's IRequiredLib2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRequiredLib2 : IRequiredLib
	{
		string Client { get; }
	}
}
