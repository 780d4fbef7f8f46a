// Stands in for the host framework's IPrintPainterEx.
using System;

namespace PELTELOR.ElreVia.Core.Printing
{
	public interface IPrintPainterEx
	{
		/// <summary>
		/// Paints the next sheet; false once the last sheet is painted.
		/// </summary>
		bool PrintPage(IPrintContext ctx, out int nConsumedHeight);
	}
}
