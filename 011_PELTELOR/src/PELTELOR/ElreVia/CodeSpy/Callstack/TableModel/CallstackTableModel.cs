using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.CodeSpy.Callstack.Nodes;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Callstack.TableModel
{
  /// <summary>
  /// The call stack table model contains the call stack hirarchie.
  /// </summary>
  public sealed class CallstackTableModel : AbstractExportableTableModel
  {
    #region constructor
    internal CallstackTableModel ()
    {
      // The order of these columns must match the width indices in CallstackView.SetTableModel and
      // the export titles. Only the address column passes true as the last argument.
      base.UnderlyingModel.AddColumn (Strings.Address, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true) ;
      base.UnderlyingModel.AddColumn (Strings.ColumnPOU_Titel, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false) ;
      base.UnderlyingModel.AddColumn (Strings.ColumnOffsetInPou, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false) ;
      base.UnderlyingModel.AddColumn (Strings.ColumnLibrary_Titel, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false) ;
    }
    #endregion
    #region internal methods
    /// <summary>
    /// Adds a new CallstackNode to the root node.
    /// </summary>
    /// <param name="varNode">The new callstack node.</param>
    internal void AddNode (CallstackNode varNode)
    {
      // Rows are flat: every node is a root node, with no nesting.
      base.UnderlyingModel.AddRootNode (varNode) ;
    }
    /// <summary>
    /// Removes the callstack node from the root node.
    /// </summary>
    /// <param name="varNode">The current callstack node.</param>
    internal void RemoveNode (CallstackNode varNode)
    {
      // Does nothing useful for a node that belongs to a different table model.
      base.UnderlyingModel.RemoveRootNode (varNode) ;
    }
    /// <summary>
    /// Check if the root has a child node.
    /// </summary>
    /// <returns>false if there is more than 0 childs</returns>
    internal bool IsEmpty
    {
      // Counts only root nodes, which holds every row here.
      get { return base.UnderlyingModel.Sentinel.ChildCount == 0 ; }
    }
    #endregion
    #region overrides
    internal override void ExportColumnTitles (StreamWriter sw, string stDelimiter)
    {
      // Titles follow the column order of the constructor.
      sw.Write (Strings.Address) ;
      sw.Write (stDelimiter) ;
      sw.Write (Strings.ColumnPOU_Titel) ;
      sw.Write (stDelimiter) ;
      sw.Write (Strings.ColumnOffsetInPou) ;
      sw.Write (stDelimiter) ;
      sw.Write (Strings.ColumnLibrary_Titel) ;
      // A delimiter is also written after the last title.
      sw.Write (stDelimiter) ;
    }
    #endregion
  }

}
