// Stands in for the host framework's IPrintableEx.
using System;

namespace PELTELOR.ElreVia.Core.Printing
{
	public interface IPrintableEx
	{
		IPrintPainterEx CreatePrintPainter(long nPosition, int nLength);
	}
}
