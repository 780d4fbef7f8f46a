/*
 * Editor that toggles the enable checkbox with one click. BeginEdit returns an invisible,
 * zero-size TextBox whose Tag holds the current cell value and marks the edit as complete at once.
 * AcceptEdit reads that Tag and returns the opposite state.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class MySeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public static readonly MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag is SeveralCheckedStates)
            {
                var checkState = (SeveralCheckedStates)control.Tag;
                if (checkState == SeveralCheckedStates.Checked)
                    return SeveralCheckedStates.Unchecked;
                if (checkState == SeveralCheckedStates.Unchecked)
                    return SeveralCheckedStates.Checked;
                // Disabled states, shown in a read-only view, produce no new value.
                return null;
            }
            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            var textBox = new TextBox();
            textBox.Bounds = System.Drawing.Rectangle.Empty;
            textBox.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return textBox;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
