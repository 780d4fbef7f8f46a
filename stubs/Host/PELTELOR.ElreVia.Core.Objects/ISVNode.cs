// Stands in for the host framework's ISVNode (a node of a structured view).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface ISVNode
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		Type ObjectType { get; }

		ISVNode[] Children { get; }

		ISVNode Parent { get; }

		IMetaObject GetObjectToRead();

		IMetaObjectStub GetMetaObjectStub();

		ISVNode AddObject(Guid objectGuid, IObject obj, string stName, int nIndex);

		string Name { get; }
	}
}
