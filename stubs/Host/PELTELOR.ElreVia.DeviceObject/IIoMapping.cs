// Stands in for the host framework's IIoMapping.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoMapping
	{
		string IecAddress { get; set; }
		IVariableMappingCollection VariableMappings { get; }
		bool AutomaticIecAddress { get; set; }
	}
}
