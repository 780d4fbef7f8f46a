// Stands in for the host framework's IDriverInfo13.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo13 : IDriverInfo12
	{
		DiagnosisCheckboxEnum DiagnosisCheckboxMode { get; }
	}
}
