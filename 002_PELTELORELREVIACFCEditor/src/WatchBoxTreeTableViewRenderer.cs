using System;

using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Provides functionality for drawing table nodes on for example the Watchbox tab on the parameter page.
    /// </summary>
    internal class WatchBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private WatchBoxTreeTableViewRenderer()
            : base(false)
        {
        }

        /// <summary>
        /// Draws the actual Watchbox.
        /// </summary>
        /// <param name="node">A node from which the reference to the Watchbox is retrieved and drawn on the specific 
        ///     location handled by the cell bounds</param>
        /// <param name="nModelColumnIndex">The column index of the specific parameter table.</param>
        /// <param name="g">A graphics reference for drawing</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            // If the shown cell value differs from the model's current value, the model is told
            // the row changed so the view refreshes its cached cell values; drawing still
            // continues with the old cached values for this pass.
            ParameterNode modelNode = node.View.GetModelNode(node) as ParameterNode;
            if (modelNode != null)
                if (!node.CellValues[nModelColumnIndex].Equals(modelNode.GetValue(nModelColumnIndex)))
                    node.View.Model.RaiseChanged(new TreeTableModelEventArgs(node.View.GetModelNode(node.Parent), node.Index, node.View.GetModelNode(node)));

            // The base class draws the value text itself; everything below is drawn to the right
            // of that text and only in the value column.
            base.DrawCell(node, nModelColumnIndex, g);

            if (nModelColumnIndex != ParameterNode.COLUMNINDEX_VALUE)
                return;

            if (node.View.Model is ParameterModel)
            {
                ICFCParameterPresenter oPresenter = (node.View.Model as ParameterModel).Presenter;
            }

            if (modelNode != null)
            {
                int nTextWidth = this.GetTextWidth(node, nModelColumnIndex, g);

                Rectangle cellBounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Everything);

                // Draw Prepared String immediately after the Value (actually, draw Value this way)
                String p = modelNode.PreparedString;
                // The prepared string starts 3 pixels after the value text, or 3 pixels from the
                // cell's left edge when the value is empty; it sits 2 pixels lower so it lines up
                // with the base text.
                Point stringDrawLocation = new Point(cellBounds.Left + ((nTextWidth > 0) ? nTextWidth + 3 : 3), cellBounds.Top + 2);
                // Really the width of the string, ignoring the left location
                int pWidth = (int)g.MeasureString(p, node.View.Font).Width + 5;
                // The watch box follows the prepared string, e.g. value width 40 and prepared
                // width 30 (25 measured + 5) gives Left + 30 + 3 + 40 = Left + 73.
                Point watchBoxLocation = new Point(cellBounds.Left + pWidth + 3 /* Some space between them */ + nTextWidth, cellBounds.Top);
                g.DrawString(p, node.View.Font, Brushes.Black, stringDrawLocation);

                if (modelNode.WatchBox != null)
                {
                    // Draw actual watchbox
                    modelNode.WatchBox.Location = watchBoxLocation;
                    // The height of 16 and the white background are shared with GetPreferredWidth,
                    // so measured and painted box sizes agree.
                    modelNode.WatchBox.Paint(g, s_WatchBoxHeight, s_WatchBoxBackgroundColor);
                }
            }
        }

        /// <summary>
        /// Area covered by the value text: the whole cell outside the value column or when the text
        /// is empty, otherwise text width plus 5 pixels of padding.
        /// </summary>
        private Rectangle GetBoundsValue(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            int nTextWidth = GetTextWidth(node, nModelColumnIndex, g);
            Rectangle cellBounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Everything);
            if (nModelColumnIndex != ParameterNode.COLUMNINDEX_VALUE)
                return cellBounds;

            if (nTextWidth == 0)
                return cellBounds;
            return new Rectangle(cellBounds.Left, cellBounds.Top, nTextWidth + 5, cellBounds.Height);
        }

        /// <summary>
        /// Area of the prepared string placed after the value; empty when the row is not a
        /// parameter or nothing is prepared, so its width then adds 0 to the preferred width.
        /// </summary>
        private Rectangle GetBoundsPreparedValue(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            ParameterNode modelNode = node.View.GetModelNode(node) as ParameterNode;
            Rectangle cellBounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Everything);
            if (nModelColumnIndex != ParameterNode.COLUMNINDEX_VALUE)
                return cellBounds;

            if (modelNode != null)
            {
                int nTextWidth = (int)g.MeasureString(modelNode.PreparedString, node.View.Font).Width;

                if (nTextWidth == 0)
                    return Rectangle.Empty;

                Rectangle bounds = GetBoundsValue(node, nModelColumnIndex, g);

                return new Rectangle(bounds.Left + 3, cellBounds.Top, nTextWidth + 5, cellBounds.Height);

            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Measured with the view font so widths match what the base renderer draws; fractional
        /// widths are truncated.
        /// </summary>
        private int GetTextWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            String str = ConvertToString(node.CellValues[nColumnIndex]);

            // Get width of string from graphics object in points
            return (int)g.MeasureString(str, node.View.Font).Width;
        }

        /// <summary>
        /// Provides a singelton which can be used for displaying watchbox in a <see cref="TreeTableView"/> 
        /// </summary>
        public static ITreeTableViewRenderer WatchBoxLabel
        {
            get
            {
                return WatchBoxTreeTableViewRenderer.s_WatchBoxLabel;
            }
        }

        /// <summary>
        /// returns the area which needs to be handled as editable area when using TreetableViews
        /// (TreeTableView)
        /// This method is overridden to draw the specific area of
        /// the cell row
        /// </summary>
        /// <param name="node">A node from which the specific parameter and location are retrieved/handled</param>
        /// <param name="nColumnIndex">The column index of the table</param>
        /// <param name="g">A graphics reference for drawing</param>
        /// <returns></returns>
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // With a watch box, only the value text is editable, so clicks on the prepared string
            // or the box do not open the editor.
            Rectangle rect = base.GetEditableArea(node, nColumnIndex, g);

            if (nColumnIndex != ParameterNode.COLUMNINDEX_VALUE)
                return rect;

            ParameterNode modelNode = node.View.GetModelNode(node) as ParameterNode;
            if (modelNode != null)
                if (modelNode.WatchBox == null)
                    return rect;
                else
                {
                    int valueWidth = GetTextWidth(node, nColumnIndex, g);
                    // An empty value yields width 0, which leaves no editable area in this cell.
                    rect.Width = (valueWidth > 0) ? valueWidth + 5 : 0;
                    return rect;
                }
            else
                return rect;
        }

        /// <summary>
        /// returns the preferred width which is needed to display the watch box in the cell of the table
        /// The preffered width is the width of the Parameter's cell plus the width of the watch box.
        /// </summary>
        /// <param name="node">A node from which the specific parameter and location are retrieved</param>
        /// <param name="nColumnIndex">The column index of the table</param>
        /// <param name="g">A graphics reference for drawing</param>
        /// <returns></returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Value column width is the base width plus the prepared string and, when present, the
            // value text, watch box and 5 pixels of spacing.
            int iWidthFromBaseClass = base.GetPreferredWidth(node, nColumnIndex, g);

            if (nColumnIndex != ParameterNode.COLUMNINDEX_VALUE)
                return iWidthFromBaseClass;

            ParameterNode modeNode = node.View.GetModelNode(node) as ParameterNode;
            if (modeNode != null)
            {
                int nCurrentValueWidth = GetBoundsPreparedValue(node, nColumnIndex, g).Width;

                if(modeNode.WatchBox == null)
                    return iWidthFromBaseClass + nCurrentValueWidth;

                int nTextWidth = GetTextWidth(node, nColumnIndex, g);

                // A watch box that has never been painted has no size yet; painting it once here
                // gives it a size to measure.
                if (modeNode.WatchBox.Size == Size.Empty)
                    modeNode.WatchBox.Paint(g, s_WatchBoxHeight, s_WatchBoxBackgroundColor);
                return nTextWidth + modeNode.WatchBox.Size.Width + 5 + nCurrentValueWidth + iWidthFromBaseClass;
            }
            return iWidthFromBaseClass;
        }

        /// <summary>
        /// Shared by all tables; the private constructor leaves this as the only instance.
        /// </summary>
        static ITreeTableViewRenderer s_WatchBoxLabel = new WatchBoxTreeTableViewRenderer();
        private static Color s_WatchBoxBackgroundColor = Color.White;
        private static int s_WatchBoxHeight = 16; // Hardcoded height value of Watchbox
    }
}
