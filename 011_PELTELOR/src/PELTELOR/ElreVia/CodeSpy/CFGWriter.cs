using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Helper class that can write a CFG to a string.
    /// </summary>
    public static class CFGWriter
    {
        /// <summary>
        /// Helper function to get a string representation of a <see cref="CFGBlock"/> object.
        /// </summary>
        /// <param name="block">a <see cref="CFGBlock"/> object to be converted into string</param>
        /// <returns>a string representation of the given <see cref="CFGBlock"/> object</returns>
        public static string DumpBlockText(CFGBlock block)
        {
            StringBuilder sb = new StringBuilder();

            int iExprementCount = 0;
            foreach (IExprement expr in block.ExprementList)
            {
                string strExpr = expr.ToString();
                if (expr is IPragmaStatement)
                    strExpr = ((IPragmaStatement)expr).Text.ToString();
                // Expressions that already end in CRLF get no second line break, so each
                // expression takes exactly one numbered line.
                if (strExpr.EndsWith("\r\n"))
                {
                    sb.AppendFormat("   {0}: {1}", iExprementCount + 1, strExpr);
                }
                else
                {
                    sb.AppendFormat("   {0}: {1}\r\n", iExprementCount + 1, strExpr);
                }
                ++iExprementCount;
            }

            if (block.Terminator != null)
            {
                // The line is written only when a terminator is set, even though TerminatorToken
                // could be null for an unknown terminator kind.
                sb.AppendLine("   T: " + block.TerminatorToken);
            }

            // The count comes first and the IDs follow, for example "Predecessors (2):  B3 B7".
            sb.AppendFormat("   Predecessors ({0}): ", block.Predecessors.Count());
            foreach (CFGBlock b in block.Predecessors)
            {
                sb.AppendFormat(" B{0}", b.BlockId);
            }
            sb.AppendLine();

            sb.AppendFormat("   Successors   ({0}): ", block.Successors.Count());
            foreach (CFGBlock b in block.Successors)
            {
                sb.AppendFormat(" B{0}", b.BlockId);
            }
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Helper function to get a string representation of a <see cref="CFG"/> object.
        /// </summary>
        /// <param name="cfg">a <see cref="CFG"/> object to be converted into string</param>
        /// <returns>a string representation of the given <see cref="CFG"/> object</returns>
        public static string DumpCFGText(CFG cfg)
        {
            StringBuilder sb = new StringBuilder();

            // Write the Block in the order entry - unsorted - exit
            sb.AppendLine(string.Format("[ B{0} (ENTRY) ]", cfg.EntryBlock.BlockId));
            sb.Append(DumpBlockText(cfg.EntryBlock));
            sb.AppendLine();
            sb.AppendLine();

            // Entry and exit are skipped here because they are written before and after this loop,
            // so each block appears once.
            foreach (CFGBlock b in cfg.BlockList)
            {
                if (b != cfg.EntryBlock && b != cfg.ExitBlock)
                {
                    sb.AppendLine(string.Format("[ B{0} ]", b.BlockId));
                    sb.Append(DumpBlockText(b));
                    sb.AppendLine();
                    sb.AppendLine();
                }   
            }

            // No blank lines follow the exit block, so the text ends right after its successor
            // line.
            sb.AppendLine(string.Format("[ B{0} (EXIT) ]", cfg.ExitBlock.BlockId));
            sb.Append(DumpBlockText(cfg.ExitBlock));

            return sb.ToString();
        }

        /// <summary>
        /// Helper function to get a string representation of a <see cref="CFGBlock"/> object.
        /// The string representation follows the dot language (graph description language, e.g. for the usage in GraphViz).
        /// </summary>
        /// <param name="block">a <see cref="CFGBlock"/> object to be converted into string</param>
        /// <returns>a string representation of the given <see cref="CFGBlock"/> object</returns>
        public static string DumpBlockDot(CFGBlock block)
        {
            StringBuilder sb = new StringBuilder();

            // A block with no successors gets only this short label, so its expressions and
            // terminator are not shown in the graph.
            if (block.IsExit)
            {
                return string.Format("EXIT(ID: {0})", block.BlockId);
            }

            // Append BlockId
            sb.Append(string.Format("ID: {0}\\l", block.BlockId));
            int iExprementCount = 0;
            foreach (IExprement expr in block.ExprementList)
            {
                string strExpr = expr.ToString();
                if (expr is IPragmaStatement)
                    strExpr = ((IPragmaStatement)expr).Text.ToString();

                // Angle brackets and braces are escaped because they have meaning in record-shaped
                // node labels; CRLF becomes the left-aligned line break.
                string strRepr = strExpr.Replace("<", "\\<").Replace(">", "\\>").Replace("\r\n", "\\l").Replace("{", "\\{").Replace("}", "\\}").Replace("\"", "\\\"").Replace("|", "\\|");
                sb.AppendFormat("{0}: {1}\\l", iExprementCount + 1, strRepr);
                ++iExprementCount;
            }
            // A block with no expressions shows "Empty" so its label is not just the ID line.
            if (!block.ExprementList.Any())
            {
                sb.Append("Empty\\l");
            }

            if (block.Terminator != null)
            {
                sb.AppendFormat("T: {0}\\l", block.TerminatorToken);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Helper function to get a string representation of a <see cref="CFG"/> object.
        /// The string representation follows the dot language (graph description language, e.g. for the usage in GraphViz).
        /// </summary>
        /// <param name="cfg">a <see cref="CFG"/> object to be converted into string</param>
        /// <returns>a string representation of the given <see cref="CFG"/> object</returns>
        public static string DumpCFGDot(CFG cfg)
        {
            StringBuilder sb = new StringBuilder();

            // Write the structure of the nodes
            sb.AppendLine("digraph CFG {");
            sb.AppendLine();
            sb.AppendLine("node [shape=record fontname=\"Courier New\"]");
            sb.AppendLine();
            foreach (CFGBlock b in cfg.BlockList)
            {
                // Node names are built from BlockId, so the edge lines below only match if block
                // IDs are unique.
                sb.AppendLine(string.Format("Block{0} [label=\"{1}\"]", b.BlockId, DumpBlockDot(b)));
            }

            sb.AppendLine();

            // write the edges
            foreach (CFGBlock b in cfg.BlockList)
            {
                // Edges follow successor lists only; predecessor lists hold the same links in
                // reverse and would produce duplicate edges.
                foreach (CFGBlock succ in b.Successors)
                {
                    sb.AppendLine(string.Format("Block{0} -> Block{1}", b.BlockId, succ.BlockId));
                }
            }

            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
