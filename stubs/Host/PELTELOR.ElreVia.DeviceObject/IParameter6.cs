// Stands in for the host framework's IParameter6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter6 : IParameter2
	{
		string IecType { get; }
	}
}
