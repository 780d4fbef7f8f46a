// Stands in for the host framework's ISharedMultipleInstancesProvider.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface ISharedMultipleInstancesProvider<T>
	{
		IEnumerable<T> Value { get; }
	}
}
