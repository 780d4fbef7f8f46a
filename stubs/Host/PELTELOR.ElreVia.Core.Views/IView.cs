// Stands in for the host framework's IView.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IView
	{
	}
}
