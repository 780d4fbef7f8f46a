// Stands in for the host framework's IParameterSection.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSection
	{
		string Name { get; }

		string Description { get; }

		IParameterSection Section { get; }
	}
}
