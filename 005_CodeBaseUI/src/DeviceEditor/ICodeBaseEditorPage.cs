/*
 * Editor page that can also reload, save and check whether a position and length can be selected.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    public interface ICodeBaseEditorPage : IEditorPage3
    {
        void Reload();
        void Save();
        bool CanSelect(long position, int length);
    }
}
