using System.IO;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Extends AbstractTreeTableNode by ToString() functionality.
    /// </summary>
    abstract class AbstractExportableNode : AbstractTreeTableNode
    {
        /// <summary>
        /// Creates a comma separated string line containing node's columns' values.
        /// </summary>
        /// <returns>a string representation of the node's columns' values</returns>
        internal void ExportNodeValues(StreamWriter sw, string stDelimiter)
        {
            // Writes the cells delimited with nothing escaped, so a value containing the delimiter
            // or a line break shifts the columns. A null value writes as empty text.
            for (int iColIndex = 0; iColIndex < ColumnCount; iColIndex++)
            {
                string value = string.Empty;
                if (iColIndex > 0)
                {
                    value += stDelimiter;
                }
                object oValue = GetValue(iColIndex);
                value += oValue;
                sw.Write(value);
            }
            for (int iChildIndex = 0; iChildIndex < ChildCount; iChildIndex++)
            {
                AbstractExportableNode child = GetChild(iChildIndex) as AbstractExportableNode;

                ExportChildNode(sw, stDelimiter, child);
            }
        }
        private void ExportChildNode(StreamWriter sw, string stDelimiter, AbstractExportableNode child)
        {
            if (child != null)
            {
                // Children that hold only empty values are skipped, unless they carry the
                // alwaysExportIfEmptyNode marker.
                if (!(child is alwaysExportIfEmptyNode) && child.NodeValueIsEmpty(stDelimiter))
                {
                        return;
                }
                string value = string.Empty;
                value += "\r\n";
                // Child rows go on a new line and are indented by level + 1 delimiters. A child of
                // a level-0 node therefore starts in the second column.
                for (int iIndent = 0;
                    iIndent <= GetLevel(); iIndent++)
                {
                    value += stDelimiter;
                }
                sw.Write(value);
                child.ExportNodeValues(sw, stDelimiter);
            }
        }

        /// <summary>
        /// Override this to determine if the node is valid for export
        /// </summary>
        /// <returns></returns>
        internal virtual bool NodeValueIsEmpty(string stDelimiter)
        {
            // Returns true only when every column's text is empty. The delimiter argument has no
            // effect on the result.
            for (int iColIndex = 0; iColIndex < ColumnCount; iColIndex++)
            {
                string value = string.Empty;
                if (iColIndex > 0)
                {
                    value += stDelimiter;
                }
                object oValue = GetValue(iColIndex);
                // A null column value throws NullReferenceException here.
                value = oValue.ToString();
                // we reject Nodes, that have only one empty column value.
                if (!string.IsNullOrEmpty(value))
                {
                    return false;
                }
            }
            return true;
        }
    }

    interface alwaysExportIfEmptyNode { }
}
