/*
 * Draws the cells of the find result table: first the background, then the language-model node's
 * icon when it has one, then the cell text. When a filter is set and occurs in the text, ignoring
 * case, its first occurrence gets a yellow background before the text is drawn over it.
 */
using System;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
	#region class SignatureNodeRenderer

	internal sealed class SignatureNodeRenderer : LabelTreeTableViewRenderer
	{
		#region public static LabelTreeTableViewRenderer Renderer

		internal static LabelTreeTableViewRenderer Renderer
		{
			get { return s_renderer; }
		}

		/// <summary>
		/// Shared instance exposed by Renderer; FindResultModel creates its own renderer instead,
		/// so a filter set there does not affect this one.
		/// </summary>
		private static LabelTreeTableViewRenderer s_renderer = new SignatureNodeRenderer();

		#endregion

		#region private member variables

		private string _stFilter;

		#endregion

		#region public constructors

		public SignatureNodeRenderer()
            
			: base(false)
		{ }

		#endregion

		internal string Filter
		{
			set
			{
				_stFilter = value;
			}
		}
		#region override public methods

		public override void DrawCell(
			TreeTableViewNode node,
			int iColumnIndex,
			Graphics g)
		{
			TreeTableView view = node.View;

			Rectangle bounds = node.GetBounds(
				iColumnIndex, CellBoundsPortion.EntireCellWithoutExpandBox);
			string text = (string)base.ConvertToString(node.CellValues[iColumnIndex]);
			base.GetStringFormat(view, iColumnIndex);

			using (Brush backgroundBrush = GetBackColorBrush(node, iColumnIndex))
			{
				g.FillRectangle(backgroundBrush, bounds);
			}

			Icon icon = null;
			PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode languageModelNode = null;
			// The row's model node is expected to be a FindResultSignatureNode; its language-model
			// node supplies the icon.
			languageModelNode = (node.View.GetModelNode(node) as FindResultSignatureNode).LanguageModelNode;
			if ((languageModelNode != null))
			{
				icon = languageModelNode.GetIcon();
				Size size = Size.Empty;
				if (icon != null)
				{
					size = icon.Size;
					// Centers the icon vertically: a 16-pixel icon in a 20-pixel cell gets an
					// offset of 2, and an icon as tall as the cell or taller gets none.
					int nicoDif = 0;
					if (size.Height < bounds.Height)
					{
						nicoDif = (bounds.Height - size.Height) / 2;
					}
					g.DrawIcon(icon, bounds.Left, bounds.Top + nicoDif);
					// The text starts after the icon plus a 4-pixel gap.
					bounds.X += size.Width + 4;
					bounds.Width -= size.Width;
				}
			}

			bounds.X += 2;
			TextFormatFlags nFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

			using (Brush foreColorBrush = GetForeColorBrush(node, iColumnIndex))
			{
				using (Font font = new Font(view.Font, GetFontStyle(node, iColumnIndex)))
				{
					bool bValidFilterWord = true;


					int iStart = -1;
					if (bValidFilterWord)
					{
						// Only the first match is highlighted, found with an ordinal
						// case-insensitive comparison.
						iStart = string.IsNullOrEmpty(_stFilter) ? -1 : text.IndexOf(_stFilter, StringComparison.OrdinalIgnoreCase);
						bValidFilterWord = iStart >= 0;
					}

					if (bValidFilterWord)
					{
						string stLeft = text.Substring(0, iStart);
						string stWord = text.Substring(iStart, _stFilter.Length);
						// Measuring the text between "<" and ">" and subtracting the width of "<>"
						// cancels the padding that MeasureText adds, leaving only the width of the
						// enclosed text. Example: text "MyFooBar" with filter "foo" gives iStart
						// 2, so the highlight starts at the width of "My" and spans the width of
						// "Foo".
						int iXCorrL = TextRenderer.MeasureText("<" + stLeft + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
						int iXCorrW = TextRenderer.MeasureText("<" + stWord + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
						Rectangle rectSearchTerm = new Rectangle(bounds.X + iXCorrL, bounds.Y, iXCorrW, bounds.Height);
						// The intersection keeps the highlight inside the cell, 2 pixels short of
						// its right edge, when the match lies past the visible area.
						rectSearchTerm = Rectangle.Intersect(new Rectangle(bounds.X, bounds.Y, bounds.Width - 2, bounds.Height), rectSearchTerm);
						g.FillRectangle(Brushes.Yellow, rectSearchTerm);
					}

					// Black is used when the foreground brush is not a SolidBrush.
					Color color = Color.Black;

					if (foreColorBrush is SolidBrush)
					{
						color = ((SolidBrush)foreColorBrush).Color;
					}

					// EndEllipsis shortens text that does not fit the remaining bounds.
					TextRenderer.DrawText(g,
						text,
						font,
						bounds,
						color,
						nFlags);

				}
			}

		}
		#endregion
    
	}
	#endregion
}
