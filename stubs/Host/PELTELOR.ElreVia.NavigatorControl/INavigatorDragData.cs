// Stands in for the host framework's INavigatorDragData: the objects dragged out of a navigator.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public interface INavigatorDragData
	{
		int SourceProjectHandle { get; }

		Guid[] ObjectGuids { get; }
	}
}
