// Stands in for the host framework's IFbInstance5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFbInstance5 : IFbInstance3
	{
		string BaseName { get; set; }
	}
}
