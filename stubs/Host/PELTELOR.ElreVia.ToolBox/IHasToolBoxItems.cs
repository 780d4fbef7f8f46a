// Stands in for the host framework's IHasToolBoxItems.
using System;

namespace PELTELOR.ElreVia.ToolBox
{
	public interface IHasToolBoxItems
	{
		IToolBoxItem[] ToolBoxItems { get; }
	}
}
