/*
 * Single shared editor used for every mapping column. Instead of editing inline, BeginEdit opens
 * the mapping dialog through SRDOMappingNode.SelectNewMappingObject. When a new object is picked,
 * it returns a zero-size TextBox tagged with the old cell value; otherwise it returns null. It
 * always reports the edit as complete, and _bInEdit blocks a second dialog while one is open.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    internal class SRDOTreeTableViewMappingEditor : ITreeTableViewEditor
    {
        bool _bInEdit = false;

        public static ITreeTableViewEditor SRDOMappingEditor { get; } = new SRDOTreeTableViewMappingEditor();

        /// <summary>
        /// Always returns true and ignores the control.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return true;
        }

        // Create the editor control
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control lControl = null;
            ITreeTableNode lNode = node.View.GetModelNode(node);
            if (lNode is SRDOMappingNode)
            {
                SRDOMappingNode lMappingNode = lNode as SRDOMappingNode;
                if (!_bInEdit)
                {
                    _bInEdit = true;
                    if (lMappingNode.SelectNewMappingObject())
                    {
                        lControl = new TextBox()
                        {
                            Bounds = Rectangle.Empty,
                            Tag = node.CellValues[nColumnIndex]
                        };
                    }

                    _bInEdit = false;
                }
            }

            // Set even when no control is returned, so the view never waits for further input.
            bEditComplete = true;

            return lControl;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
