// Stands in for the host framework's IExplicitConProperty: the property of an explicit connector's meta object.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IExplicitConProperty : IObjectProperty
	{
		int ModuleType { get; }
	}
}
