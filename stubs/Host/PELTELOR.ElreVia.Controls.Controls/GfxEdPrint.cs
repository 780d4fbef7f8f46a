// Stands in for the host framework's GfxEdPrint: prints the canvas of a graphics editor control.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxEdPrint
	{
		public GfxEdPrint(GfxEdControl control)
		{
			Control = control;
		}

		public GfxEdControl Control { get; }
	}
}
