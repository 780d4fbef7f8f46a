// Stands in for the host framework's IFdtAdditionalControlFactory.
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtIntegration
{
	/// <summary>
	/// Supplies an additional DTM control for a connector.
	/// </summary>
	public interface IFdtAdditionalControlFactory
	{
		int GetMatch(IDeviceObject deviceObject, IConnector connector);

		IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame connEditorFrame);
	}
}
