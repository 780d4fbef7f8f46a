// Stands in for the host framework's DiagnosisCheckboxEnum.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum DiagnosisCheckboxEnum
	{
		ShouldBeEnabledForWarning,

		ShouldBeDisabledForInfo,

		ShouldBeEnabledForInfo
	}
}
