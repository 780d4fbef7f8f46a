// Stands in for the host framework's IActionEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ActionEditor
{
	public interface IActionEditor : IEditor
	{
	}
}
