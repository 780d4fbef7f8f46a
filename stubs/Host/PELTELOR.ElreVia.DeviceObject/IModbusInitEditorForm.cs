// Stands in for the host framework's IModbusInitEditorForm: the dialog that edits one initial value a Modbus master writes.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IModbusInitEditorForm
	{
		string InitValue { get; }

		string Comment { get; }

		DialogResult ShowDialog();
	}
}
