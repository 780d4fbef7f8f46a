// Stands in for the host framework's IProjectView.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectView
	{
		ISVNode GetNode(Guid objectGuid);
	}
}
