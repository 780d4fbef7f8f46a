// Stands in for the host framework's ISharedSingleInstanceProvider.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface ISharedSingleInstanceProvider<T>
	{
		T Value { get; }

		Guid TypeGuid { get; }
	}
}
