// Stands in for the host framework's ILoggerPageFilterFactory: the plug-ins' factories of logger-page filters, found by the host by their [TypeGuid].
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface ILoggerPageFilterFactory
	{
		ILoggerPageFilter CreateLoggerPageFilter(IConnector connector);
	}
}
