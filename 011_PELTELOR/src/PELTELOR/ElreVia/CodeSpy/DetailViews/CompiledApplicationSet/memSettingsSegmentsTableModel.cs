/*
 * Defines a tree-table model whose constructor sets up eight fixed columns, after which callers
 * feed rows in through AddNode as root nodes. Every column uses the same left alignment,
 * plain-string renderer and text-box editor, so the columns differ only in their header text.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    public class MemSettingsSegmentsTableModel : AbstractTreeTableModel
    {
        #region Constructor

        internal MemSettingsSegmentsTableModel()
        {
            // The order of these calls sets the left-to-right column order, running from segment
            // through to number of gaps.
            base.UnderlyingModel.AddColumn(Strings.Segment, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Area, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Address, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Size, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Type, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Segments_AllocatedSpace, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Segments_HighestUsedAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Segments_NumberOfGaps, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Each call appends a top-level row, with no nesting under earlier nodes; nothing here
        /// checks for null or duplicate nodes, so those pass straight to the underlying model.
        /// </summary>
        internal void AddNode(ITreeTableNode node)
        {
            base.UnderlyingModel.AddRootNode(node);
        }

        #endregion
    }
}
