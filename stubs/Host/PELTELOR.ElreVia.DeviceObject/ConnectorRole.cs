// Stands in for the host framework's ConnectorRole.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum ConnectorRole
	{
		Parent,
		Child,
		CRParent = Parent,
		CRChild = Child,
		Server = Child,
		Master = Parent,
		Host = Parent,
		Device = Child,
		Slave = Child,
	}
}
