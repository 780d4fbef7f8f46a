// Stands in for the host framework's IPrintPainterEx.
using System;

namespace PELTELOR.ElreVia.Core.Printing
{
	public interface IPrintPainterEx
	{
	}
}
