// Stands in for the host framework's IUIFactory: the plug-in that creates the device editors' forms and pages.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IUIFactory
	{
		IWaitProgressForm CreateWaitProgressForm();

		IModbusChannelPage CreateModbusChannelPage();

		IModbusChannelEditorForm CreateModbusChannelEditorForm(IParameter parameter);

		IModbusInitPage CreateModbusInitPage();

		IModbusInitEditorForm CreateModbusInitEditorForm(IParameter parameter);
	}
}
