// Stands in for the host framework's IActionEditor.
using System;

namespace PELTELOR.ElreVia.ActionEditor
{
	public interface IActionEditor
	{
	}
}
