// Stands in for the host framework's IIoModuleEditorHelper.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoModuleEditorHelper : IDisposable
	{
		IConnector GetConnector(bool bCreateIfNotExists);
	}
}
