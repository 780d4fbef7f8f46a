// Stands in for the host framework's IStructuredView.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IStructuredView : IProjectView
	{
		Guid StructuredViewGuid { get; }

		ISVNode AddObject(Guid objectGuid, IObject obj, string stName);
	}
}
