// Stands in for the host framework's ParameterChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class ParameterChangedEventArgs : EventArgs
	{
	}
}
