using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// We need the function UpdateControls from control and its UserControl
    /// </summary>
    public interface IUpdateControls
    {
        void UpdateControls(Control sender);
    }

    /// <summary>
    /// Edit commands; callers check CanDelete or CanSelectAll before running the matching action.
    /// </summary>
    public interface ICommands
    {
        bool CanDelete { get; }
        bool CanSelectAll { get; }
        void SelectAll();
        void DeleteSelectedItems();
    }
}
