// Stands in for the host framework's ISupportsUpdatePins.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface ISupportsUpdatePins
	{
	}
}
