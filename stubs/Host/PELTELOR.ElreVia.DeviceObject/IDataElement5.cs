// Stands in for the host framework's IDataElement5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement5 : IDataElement4, IDataElement2
	{
		bool IsUnion { get; }
	}
}
