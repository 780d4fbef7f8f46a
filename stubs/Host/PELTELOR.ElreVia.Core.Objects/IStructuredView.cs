// Stands in for the host framework's IStructuredView.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IStructuredView
	{
		Guid StructuredViewGuid { get; }

		ISVNode GetNode(Guid objectGuid);

		ISVNode AddObject(Guid objectGuid, IObject obj, string stName);
	}
}
