// Stands in for the host framework's IObjectManagerUtilities3.
using System;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public interface IObjectManagerUtilities3 : IObjectManagerUtilities
	{
		string GetFullApplicationName(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationStub);
	}
}
