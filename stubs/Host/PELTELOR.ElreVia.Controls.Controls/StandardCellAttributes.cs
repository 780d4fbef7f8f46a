// Stands in for the host framework's StandardCellAttributes: the names of the attributes every cell paints with.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public static class StandardCellAttributes
	{
		public const string FORE_COLOR = "ForeColor";

		public const string BACK_COLOR = "BackColor";

		public const string FONT = "Font";
	}
}
