/*
 * A cell editor that provides no real editing. BeginEdit returns a zero-size TextBox tagged with
 * the cell's value and reports the edit as already complete. AcceptEdit always returns true as the
 * accepted value. One shared instance is exposed through Icon.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// TreeTableViewEditor für Labelzeilen
    /// </summary>
    internal class IconClickTreeTableViewEditor : ITreeTableViewEditor
    {
        public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox control = new TextBox();
            control.Bounds = System.Drawing.Rectangle.Empty;
            control.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return control;
        }

        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        public static ITreeTableViewEditor Icon { get; } = new IconClickTreeTableViewEditor();
    }
}
