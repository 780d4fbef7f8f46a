/*
 * Checkbox renderer that draws only on group rows, leaving the enable cell of signal rows blank.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class PgOnlyCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        public static readonly PgOnlyCheckboxTreeTableViewRenderer Singleton = new PgOnlyCheckboxTreeTableViewRenderer();

        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            var modelNode = node.View.GetModelNode(node);
            if (modelNode is ConfigPgNode)
            {
                base.DrawCell(node, nModelColumnIndex, g);
            }
        }
    }
}
