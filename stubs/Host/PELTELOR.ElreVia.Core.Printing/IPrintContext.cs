// Stands in for the host framework's IPrintContext.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
	public interface IPrintContext
	{
		Graphics Graphics { get; }
		Rectangle FullPageRect { get; }
		Rectangle ThisPageRect { get; }
	}
}
