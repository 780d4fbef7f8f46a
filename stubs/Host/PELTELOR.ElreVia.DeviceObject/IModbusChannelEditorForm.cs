// Stands in for the host framework's IModbusChannelEditorForm: the dialog that edits one Modbus channel.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IModbusChannelEditorForm
	{
		string CycleTime { get; }

		string Comment { get; }

		DialogResult ShowDialog();
	}
}
