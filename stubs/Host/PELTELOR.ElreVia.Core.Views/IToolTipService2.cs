// Stands in for the host framework's IToolTipService2.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IToolTipService2
	{
	}
}
