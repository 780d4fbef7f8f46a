// Stands in for the host framework's IToolBoxCategory.
using System;

namespace PELTELOR.ElreVia.ToolBox
{
	public interface IToolBoxCategory
	{
	}
}
