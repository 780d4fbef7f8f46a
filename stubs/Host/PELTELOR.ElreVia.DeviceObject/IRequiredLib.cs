// Stands in for the host framework's IRequiredLib.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRequiredLib
	{
		string LibName { get; }

		string Vendor { get; }

		string Version { get; }

		IFbInstanceList FbInstances { get; }
	}
}
