/*
 * Tree-table renderer that treats nodes whose model is an ISrdoMappingLabelDecorator by the mode
 * fixed at construction: BUTTON draws them as buttons through DrawButton, BOLD_LABEL bolds them,
 * LABEL leaves them to the base renderer. In every mode a read-only view draws the other nodes in
 * gray. The three static instances are shared and created without path ellipses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CANopenCommon
{
    internal class SrdoTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private readonly RenderMode _eMode;
        public static ITreeTableViewRenderer BoldLabel { get; } = new SrdoTreeTableViewRenderer(RenderMode.BOLD_LABEL, false);
        public static ITreeTableViewRenderer Button { get; } = new SrdoTreeTableViewRenderer(RenderMode.BUTTON, false);
        public static ITreeTableViewRenderer Label { get; } = new SrdoTreeTableViewRenderer(RenderMode.LABEL, false);

        public SrdoTreeTableViewRenderer(RenderMode eMode, bool bPathEllipses)
            : base(bPathEllipses)
        {
            _eMode = eMode;
        }

        public enum RenderMode
        {
            BUTTON,
            BOLD_LABEL,
            LABEL
        };

        /// <summary>
        /// Fills the cell background, draws a button sized to the text and pressed while the cell
        /// is being edited, then draws the label over the whole content bounds with the cell's
        /// alignment. Nothing is drawn when the cell value converts to null or the bounds are
        /// empty.
        /// </summary>
        public void DrawButton(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            //tree view to which the node belongs
            TreeTableView view = node.View;

            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            ITreeTableNode modelNode = view.GetModelNode(node);

            string strLabel = ConvertToString(node.CellValues[nColumnIndex]);

            if (strLabel != null)
            {
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

                StringFormat StrFormat = GetStringFormat(view, nColumnIndex);

                if (bounds.Width <= 0) return;
                if (bounds.Height <= 0) return;

                using (Brush gridlineBrush = GetBackColorBrush(node, nColumnIndex))
                    g.FillRectangle(gridlineBrush, bounds);

                // Button width is measured from the model node's value as a string in the view
                // font.
                var textWidth = g.MeasureString(modelNode.GetValue(nColumnIndex) as string, view.Font);

                Rectangle buttonRectangle = new Rectangle();
                // Text width plus 10 pixels, capped at the cell width.
                buttonRectangle.Width = Math.Min((int)textWidth.Width + 10, bounds.Width);
                buttonRectangle.Height = bounds.Height;

                // Centered only for center alignment when narrower than the cell: bounds X 10,
                // width 101 and button width 41 give X = 10 + (50 - 20) = 40.
                if (buttonRectangle.Width == bounds.Width || StrFormat.Alignment != StringAlignment.Center)
                    buttonRectangle.X = bounds.X;
                else
                    buttonRectangle.X = bounds.X + (int)((bounds.Width - 1) / 2f - (buttonRectangle.Width - 1) / 2f);

                buttonRectangle.Y = bounds.Y;

                if (node.IsEditing(nColumnIndex))
                    ControlPaint.DrawButton(g, buttonRectangle, ButtonState.Pushed);
                else
                    ControlPaint.DrawButton(g, buttonRectangle, ButtonState.Normal);

                // Brush and font are created for each call and disposed here.
                using (Brush textColorBrush = GetForeColorBrush(node, nColumnIndex))
                using (Font extendedFont = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    g.DrawString(strLabel, extendedFont, textColorBrush, bounds, StrFormat);
            }
        }


        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            // Only BUTTON mode with a decorator node takes the button path; every other case goes
            // to the base renderer.
            if (_eMode == RenderMode.BUTTON)
            {
                if (node.View.GetModelNode(node) is ISrdoMappingLabelDecorator)
                {
                    DrawButton(node, nModelColumnIndex, g);
                    return;
                }
            }

            // fall back to regular rendering
            base.DrawCell(node, nModelColumnIndex, g);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (_eMode == RenderMode.BOLD_LABEL)
            {
                ITreeTableNode modelNode = node.View.GetModelNode(node);

                if (modelNode is ISrdoMappingLabelDecorator)
                    return FontStyle.Bold;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);

            // Returns a new brush for each call; DrawButton disposes what it receives.
            if (node.View.ReadOnly && !(modelNode is ISrdoMappingLabelDecorator))
                return new SolidBrush(Color.Gray);
            else
                return base.GetForeColorBrush(node, nColumnIndex);
        }
    }
}
