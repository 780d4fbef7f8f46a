// Stands in for the host framework's ParameterEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class ParameterEventArgs : EventArgs
	{
	}
}
