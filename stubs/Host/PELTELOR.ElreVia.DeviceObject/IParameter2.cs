// Stands in for the host framework's IParameter2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter2 : IParameter
	{
		DiagType DiagType { get; }

		void SetParameterId(long lId);
	}
}
