using System.IO;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Extends the AbstractTreeTableModel by the feature to store its contents 
    /// (root nodes and their children) in a csv file.
    /// </summary>
    public abstract class AbstractExportableTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Writes the column titles to the given textStreamWriter and separates them with the
        /// given delimiter.
        /// </summary>
        /// <param name="sw">StreamWriter to write columns to</param>
        /// <param name="stDelimiter">string that separates columns</param>
        internal abstract void ExportColumnTitles(StreamWriter sw, string stDelimiter);

        /// <summary>
        /// Writes the header line containing the column titles.
        /// </summary>
        /// <param name="sw">StreamWriter to write the header line to</param>
        /// <param name="stDelimiter">string that separates columns</param>
        internal void ExportColumns(StreamWriter sw, string stDelimiter)
        {
            // Writes the titles and then ends the header line. ExportNodes writes no trailing
            // newline, so a file that contains no nodes consists of the header line alone.
            ExportColumnTitles(sw, stDelimiter);
            sw.WriteLine();
        }

        internal void ExportNodes(StreamWriter sw, string stDelimiter)
        {
            // This flag becomes true once the first node has been written. After that, it puts a
            // line break between root rows.
            bool bNodeWritten = false;
            ITreeTableNode treeNode = UnderlyingModel.Sentinel;
            for (int rootIndex = 0; rootIndex < treeNode.ChildCount; rootIndex++)
            {
                // Root nodes that are not AbstractExportableNode are skipped without writing a
                // line.
                AbstractExportableNode node = treeNode.GetChild(rootIndex) as AbstractExportableNode;
                if (node != null)
                {
                    if (bNodeWritten)
                    {
                        sw.WriteLine();
                    }
                    node.ExportNodeValues(sw, stDelimiter);
                    bNodeWritten = true;
                }
            }
        }
    }
}
