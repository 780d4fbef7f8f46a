// Stands in for the host framework's IToolBoxView.
using System;

namespace PELTELOR.ElreVia.ToolBox
{
	public interface IToolBoxView
	{
		IToolBoxItem SelectedItem { get; set; }
	}
}
