// Stands in for the host framework's IHiddenObjectAdorner.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IHiddenObjectAdorner
	{
		bool ShouldBeHidden(IMetaObjectStub metaObjectStub);
	}
}
