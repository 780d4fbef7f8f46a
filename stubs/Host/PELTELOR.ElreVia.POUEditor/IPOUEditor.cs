// Stands in for the host framework's IPOUEditor.
using System;

namespace PELTELOR.ElreVia.POUEditor
{
	public interface IPOUEditor
	{
	}
}
