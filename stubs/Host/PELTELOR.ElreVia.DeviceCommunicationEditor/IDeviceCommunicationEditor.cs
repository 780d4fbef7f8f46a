// Stands in for the host framework's IDeviceCommunicationEditor.
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public interface IDeviceCommunicationEditor
	{
	}
}
