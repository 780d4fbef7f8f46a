/*
 * Lets a view report whether delete and select all apply, and perform them.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public interface ICommands
    {
        bool CanDelete { get; }

        bool CanSelectAll { get; }

        void SelectAll();

        void DeleteSelectedItems();
    }
}
