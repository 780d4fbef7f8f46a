// Stands in for the host framework's IStringRef.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IStringRef
	{
	}
}
