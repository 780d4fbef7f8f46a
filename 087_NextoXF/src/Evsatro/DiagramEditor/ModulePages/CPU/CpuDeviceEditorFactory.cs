/*
 * Offers the CPU parameters page as the editor for devices matching this family's CPU look,
 * scoring them 1000 and every other device -1. Create ignores both arguments and asks AP for a
 * page on each call.
 */
namespace Evsatro.DiagramEditor.ModulePages.CPU
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.DeviceObject;

	[TypeGuid("{98F68DD9-D1B0-4251-A421-257CE6B91827}")]
	public class CpuDeviceEditorFactory : IDeviceEditorFactory
	{
		public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
		{
			return NextoXF.AP.Deps.CreateCpuParametersPage();
		}

		public int GetMatch(IDeviceObject deviceObject)
		{
			if (!NextoXF.AP.NextoXF.Looks.Cpu.IsDevice(deviceObject))
			{
				return -1;
			}

			return 1000;
		}
	}
}
