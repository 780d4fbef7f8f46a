/*
 * Tree model for the SRDO mapping dialog, with four columns that all use the shared mapping editor
 * and one root row per added label node. It keeps the editor and the view so that rows can reach
 * the object dictionary and use the view as owner of the selection dialog.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    internal class SRDOMappingNodeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The column indexes match the order in which the constructor adds the columns.
        /// </summary>
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;
        public const int COLUMN_DATATYPE = 2;
        public const int COLUMN_BITLENGTH = 3;

        public SRDOMappingNodeModel(TreeTableView view, CANopenSafetyEditor editor)
        {
            this.Editor = editor;
            this.View = view;

            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, HorizontalAlignment.Left, SrdoTreeTableViewRenderer.BoldLabel, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, HorizontalAlignment.Left, SrdoTreeTableViewRenderer.Label, SRDOTreeTableViewMappingEditor.SRDOMappingEditor, true);
        }

        public CANopenSafetyEditor Editor { get; }
        public TreeTableView View { get; }

        /// <summary>
        /// The form calls this once per half, plain first and then inverse, and keeps the returned
        /// rows.
        /// </summary>
        public SRDOMappingLabelNode AddSRDOMapping(Boolean bPlainObject, SRDOMapping item)
        {
            var node = new SRDOMappingLabelNode(this, bPlainObject, item);

            base.UnderlyingModel.AddRootNode(node);
            return node;
        }
    }
}
