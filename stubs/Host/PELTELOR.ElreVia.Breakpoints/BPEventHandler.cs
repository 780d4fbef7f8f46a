// Stands in for the host framework's BPEventHandler.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public delegate void BPEventHandler(object sender, BPEventArgs e);
}
