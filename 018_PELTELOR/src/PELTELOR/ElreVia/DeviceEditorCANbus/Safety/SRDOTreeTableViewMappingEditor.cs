/*
 * Cell editor that opens the object selection of an object row instead of taking typed input.
 * BeginEdit always reports the edit complete at once. It returns a zero-sized text box only when a
 * new object was chosen. AcceptEdit returns true without reading the control.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    internal class SRDOTreeTableViewMappingEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control newTextBox = null;
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            if(modelNode is SRDOMappingNode)
            {
                SRDOMappingNode tNode = modelNode as SRDOMappingNode;
                // This stops a second selection dialog from opening through BeginEdit while one is
                // already running.
                if (!this._bInEdit)
                {
                    this._bInEdit = true;
                    if (tNode.SelectNewMappingObject())
                    {
                        // The placeholder box has empty bounds and carries the cell's previous
                        // value in Tag.
                        newTextBox = new TextBox() { Bounds = Rectangle.Empty, Tag = node.CellValues[nColumnIndex]};
                    }
                    this._bInEdit = false;
                }
            }
            bEditComplete = true;
            return newTextBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// One instance serves all four columns, so the _bInEdit guard is shared by them.
        /// </summary>
        public static ITreeTableViewEditor SRDOMappingEditor { get; } = new SRDOTreeTableViewMappingEditor();

        private bool _bInEdit = false;
    }
}
