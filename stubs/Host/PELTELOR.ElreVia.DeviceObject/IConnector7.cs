// Stands in for the host framework's IConnector7.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector7 : IConnector6
	{
		PELTELOR.ElreVia.Utilities.LList<string> AdditionalInterfaces { get; }
	}
}
