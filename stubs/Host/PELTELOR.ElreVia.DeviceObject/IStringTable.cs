// Stands in for the host framework's IStringTable.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IStringTable
	{
		IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault);
	}
}
