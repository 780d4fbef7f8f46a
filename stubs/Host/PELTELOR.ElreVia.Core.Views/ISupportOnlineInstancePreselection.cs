// Stands in for the host framework's ISupportOnlineInstancePreselection.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ISupportOnlineInstancePreselection
	{
	}
}
