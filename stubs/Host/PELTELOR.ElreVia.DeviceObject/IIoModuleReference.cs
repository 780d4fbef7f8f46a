// Stands in for the host framework's IIoModuleReference.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoModuleReference
	{
		IIoModuleEditorHelper CreateEditorHelper();

		bool IsConnector { get; }
	}
}
