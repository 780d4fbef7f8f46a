// Stands in for the host framework's DeviceEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceEventArgs : EventArgs
	{
	}
}
