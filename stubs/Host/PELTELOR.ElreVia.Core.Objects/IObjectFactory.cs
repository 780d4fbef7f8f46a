// Stands in for the host framework's IObjectFactory.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectFactory
	{
	}
}
