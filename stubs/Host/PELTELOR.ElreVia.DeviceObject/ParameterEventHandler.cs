// Stands in for the host framework's ParameterEventHandler.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public delegate void ParameterEventHandler(object sender, ParameterEventArgs e);
}
