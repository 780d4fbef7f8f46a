/*
 * Label renderer for the SRDO add dialog's tree. SRDO rows are drawn bold. Mapping rows are grey
 * when the owning SRDO's mapping is read-only. Everything else falls back to the base renderer.
 * SRDONodeModel uses the single NormalString instance for all four of its columns.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    /// <summary>
    /// user interface renderer for editing
    /// </summary>
    class MySRDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Renderer for displaying parameter value nodes regardless.
        /// Displays text.
        /// </summary>
        /// <value>Renderer to display parameter value nodes regardless.</value>
        public static ITreeTableViewRenderer NormalString { get; } = new MySRDOLabelTreeTableViewRenderer(false);

        public MySRDOLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // The view maps the visual node back to its model node, which tells SRDO rows apart
            // from mapping rows.
            ITreeTableNode parNode = node.View.GetModelNode(node);
            if (parNode is SRDONode)
                return FontStyle.Bold;
            return base.GetFontStyle(node, nColumnIndex);
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.View.GetModelNode(node) is SRDOMappingNode mappingNode)
            {
                if (mappingNode.MappingItem.Parent.IsMappingReadOnly)
                {
                    // A new brush is created on each call for read-only mapping rows.
                    return new SolidBrush(SystemColors.GrayText);
                }
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }
}
