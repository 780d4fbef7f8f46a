// Stands in for the host framework's ICustomItem.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomItem
	{
		string Name { get; }

		string Data { get; }
	}
}
