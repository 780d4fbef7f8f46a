/*
 * Contract for refreshing controls, given the control that triggered it.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.EditorPages
{
    public interface IUpdateControls
    {
        void UpdateControls(Control sender);
    }
}
