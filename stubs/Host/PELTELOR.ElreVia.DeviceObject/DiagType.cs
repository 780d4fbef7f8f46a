// Stands in for the host framework's DiagType.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum DiagType
	{
		None,
		Diag,
		DiagAck,
		DiagData = Diag,
		AcknowlegeData = DiagAck,
		INFORMATION = Diag,
		REQUEST = DiagAck,
	}
}
