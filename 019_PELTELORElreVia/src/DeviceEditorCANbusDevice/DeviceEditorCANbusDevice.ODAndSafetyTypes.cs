/*
 * Identifies the PDO, OD and SRDO editor pages and defines select-all and delete commands.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public enum EditorPageIdentifier
    {
        PDO_PAGE,
        OD_PAGE,
        SRDO_PAGE
    }

    public interface ICommands
    {
        bool CanDelete { get; }
        bool CanSelectAll { get; }
        void SelectAll();
        void DeleteSelectedItems();
    }
}
