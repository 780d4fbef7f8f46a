// Stands in for the host framework's ICustomImageProvider.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomImageProvider
	{
	}
}
