// Stands in for the host framework's ISuppressStandardControlHandling.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ISuppressStandardControlHandling
	{
		bool HandleStandardCommandByView(Guid commandGuid);
	}
}
