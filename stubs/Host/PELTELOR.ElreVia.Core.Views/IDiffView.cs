// Stands in for the host framework's IDiffView.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IDiffView
	{
	}
}
