// Stands in for the host framework's IObjectFactory.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectFactory
	{
		string Name { get; }

		IObject Create();

		IObject Create(string[] stBatchArguments);
	}
}
