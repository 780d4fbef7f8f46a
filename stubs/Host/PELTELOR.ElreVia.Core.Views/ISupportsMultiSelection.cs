// Stands in for the host framework's ISupportsMultiSelection.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ISupportsMultiSelection
	{
	}
}
