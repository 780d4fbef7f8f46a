// Stands in for the host framework's IEngine3.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine3 : IEngine2
	{
	}
}
