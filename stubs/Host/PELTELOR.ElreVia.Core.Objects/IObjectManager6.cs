// Stands in for the host framework's IObjectManager6.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager6 : IObjectManager
	{
		event EventHandler ProjectLoading;

		void FinishLoadProject(int nProjectHandle);

		ISVNode GetStructuredView(int nProjectHandle, Guid structuredViewGuid);
	}
}
