// Stands in for the host framework's IMetaObjectStub.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObjectStub
	{
	}
}
