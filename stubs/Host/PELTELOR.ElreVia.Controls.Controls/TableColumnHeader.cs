// Stands in for the host framework's TableColumnHeader: a column of a TableView.
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TableColumnHeader : Component
	{
		public TableColumnHeader(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public string Text { get; set; }

		public int Width { get; set; }

		public object Value { get; set; }

		public object Editor { get; set; }

		public object Renderer { get; set; }

		public object Sorter { get; set; }
	}
}
