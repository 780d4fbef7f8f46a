/*
 * SummaryNode holds one row of the comparison summary: a criterion plus the matching values from
 * the two compared compile infos. It hands these to a tree table by column index and writes them
 * as delimited text on export. CheckMarkTreeTableViewRenderer draws boolean cells. A true cell
 * gets its background filled and a check icon centered on it. A false cell is left undrawn. Any
 * other value falls back to the label renderer. One shared renderer instance is exposed through
 * the static Renderer property.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    #region Rows

    internal class SummaryNode : AbstractExportableNode, ITreeTableNode
    {
        /// <summary>
        /// Criterion text, then the value from the first compile info, then the value from the
        /// second; these map to columns 0, 1 and 2.
        /// </summary>
        private string _stKriterium, _stCompileinfo1, _stCompileinfo2;
        private CompareCompileInfoModelSummary _model;
        internal SummaryNode(string stKriterium, string stCompileinfo1, string stCompileinfo2, CompareCompileInfoModelSummary model)
        {
            _stKriterium = stKriterium; _stCompileinfo1 = stCompileinfo1; _stCompileinfo2 = stCompileinfo2; _model = model;
        }

        internal override void ExportNodeValues(System.IO.StreamWriter sw, string stDelimiter)
        {
            // Every value is followed by the delimiter, including the last one, and no line break
            // is written. With ";" the values "A", "x", "y" become "A;x;y;", so the caller has to
            // end the line.
            string stContent = string.Empty;
            {
                stContent += _stKriterium;
                stContent += stDelimiter;
                stContent += _stCompileinfo1;
                stContent += stDelimiter;
                stContent += _stCompileinfo2;
                stContent += stDelimiter;
            }
            sw.Write(stContent);
        }

        #region ITreeTableNode Members
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _stKriterium;
                case 1:
                    return _stCompileinfo1;
                case 2:
                    return _stCompileinfo2;
                default:
                    // Only columns 0 to 2 exist; any other index throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex Summary");
            }
        }
        #endregion
    }

    #endregion

    #region Renderer

    internal sealed class CheckMarkTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region data

        /// <summary>
        /// A single instance is created when the type is initialized and is returned by Renderer.
        /// </summary>
        private static ITreeTableViewRenderer s_renderer = new CheckMarkTreeTableViewRenderer();

        #endregion

        #region public methods

        public CheckMarkTreeTableViewRenderer()
            : base(false)
        {
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            if (null == g)
            {
                throw new ArgumentNullException("g");
            }

            if (null == node.View)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Cells whose value is not a bool are drawn as ordinary labels by the base renderer.
            if (!(node.CellValues[nColumnIndex] is bool))
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            // A false value draws nothing at all, not even the cell background.
            if ((bool)node.CellValues[nColumnIndex])
            {
                Rectangle rectCell = node.GetBounds(nColumnIndex, CellBoundsPortion.Renderer);
                using (Brush br = this.GetBackColorBrush(node, nColumnIndex))
                {
                    g.FillRectangle(br, rectCell);
                }

                System.Drawing.Icon icon = Utils.GetIcon(Utils.ICON_CHECK);
                System.Drawing.Size szIcon = icon.Size;

                // Each offset stays 0 when the icon is as large as or larger than the cell in that
                // direction. For example, a 16 px icon in a 20 px high cell gives nTop = (20 - 16)
                // / 2 = 2.
                int nTop = 0;
                int nLeft = 0;
                if (szIcon.Height < rectCell.Height)
                {
                    nTop = (rectCell.Height - szIcon.Height) / 2;
                }
                if (szIcon.Width < rectCell.Width)
                {
                    nLeft = (rectCell.Width - szIcon.Width) / 2;
                }
                g.DrawIcon(icon, rectCell.Left + nLeft, rectCell.Top + nTop);
            }
        }

        public static ITreeTableViewRenderer Renderer
        {
            get { return CheckMarkTreeTableViewRenderer.s_renderer; }
        }
        #endregion
    }

    #endregion
}
