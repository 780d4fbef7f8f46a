// Stands in for the host framework's IPOUEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUEditor
{
	public interface IPOUEditor : IEditor
	{
	}
}
