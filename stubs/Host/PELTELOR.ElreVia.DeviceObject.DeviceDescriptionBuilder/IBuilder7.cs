// Stands in for the host framework's IBuilder7.
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilder7 : IBuilder5
	{
	}
}
