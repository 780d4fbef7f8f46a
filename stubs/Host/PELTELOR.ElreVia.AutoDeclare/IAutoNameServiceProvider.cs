// Stands in for the host framework's IAutoNameServiceProvider.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoNameServiceProvider
	{
		IAutoNameService AutoNameSerice { get; }
	}
}
