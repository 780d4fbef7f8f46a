// Stands in for the host framework's MouseTool.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum MouseTool
	{
		Pointer
	}
}
