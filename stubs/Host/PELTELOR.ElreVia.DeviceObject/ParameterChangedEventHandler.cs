// Stands in for the host framework's ParameterChangedEventHandler.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);
}
