/*
 * Link between a control's state handler and the manager, which sets the save callback and calls
 * Restore.
 */
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    public interface IControlUserStatusHandler
    {
        Control Control { get; }

        SaveOptionCallback SaveControlStatus { get; set; }

        void Restore(IOptionKey controlSubKey);
    }

    public delegate void SaveOptionCallback(Control control, string name, object value);
}
