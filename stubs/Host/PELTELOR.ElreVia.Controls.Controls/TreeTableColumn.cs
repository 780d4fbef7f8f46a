// Stands in for the host framework's column description of a tree table model.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableColumn
	{
		public TreeTableColumn(string stText, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
		{
			Text = stText;
			Alignment = alignment;
			Renderer = renderer;
			Editor = editor;
			Resizable = bResizable;
		}

		public string Text { get; }

		public HorizontalAlignment Alignment { get; }

		public ITreeTableViewRenderer Renderer { get; }

		public ITreeTableViewEditor Editor { get; }

		public bool Resizable { get; }
	}
}
