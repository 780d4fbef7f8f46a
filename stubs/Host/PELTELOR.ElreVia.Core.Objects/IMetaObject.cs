// Stands in for the host framework's IMetaObject.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObject
	{
		Guid ObjectGuid { get; }

		int ProjectHandle { get; }
	}
}
