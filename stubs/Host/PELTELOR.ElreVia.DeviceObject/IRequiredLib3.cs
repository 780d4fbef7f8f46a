// Stands in for the host framework's IRequiredLib3.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRequiredLib3 : IRequiredLib2
	{
		string PlaceHolderLib { get; }
	}
}
