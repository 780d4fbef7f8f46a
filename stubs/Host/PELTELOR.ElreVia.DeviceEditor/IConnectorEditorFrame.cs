// Stands in for the host framework's IConnectorEditorFrame.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IConnectorEditorFrame
	{
		event ParameterChangedEventHandler ParameterChanged;

		event ParameterEventHandler ParameterAdded;

		event ParameterEventHandler ParameterRemoved;

		event EventHandler OnlineStateChanged;

		IConnector GetConnector(int nConnectorId, bool bToModify = true);
		IDeviceObject GetAssociatedDeviceObject(bool bToModify);

		PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }
	}
}
