/*
 * Check-box tree table editor whose OneClickEdit always returns false, so one click never starts
 * editing; Instance is a single shared copy.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport
{
    public class MultiSelectCheckBoxTreeTableViewEditor : CheckBoxTreeTableViewEditor
    {
        public static readonly MultiSelectCheckBoxTreeTableViewEditor Instance = new MultiSelectCheckBoxTreeTableViewEditor();

        public override bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
