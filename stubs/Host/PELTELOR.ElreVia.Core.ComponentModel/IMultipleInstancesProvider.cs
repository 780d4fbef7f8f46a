// Stands in for the host framework's IMultipleInstancesProvider.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IMultipleInstancesProvider<T>
	{
		IEnumerable<T> Create();

		T CreateFirst();
		IEnumerable<Guid> TypeGuids { get; }
	}
}
