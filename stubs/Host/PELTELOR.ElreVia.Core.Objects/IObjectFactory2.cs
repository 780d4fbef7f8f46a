// Stands in for the host framework's IObjectFactory2.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectFactory2 : IObjectFactory
	{
		void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stBatchArguments);
	}
}
