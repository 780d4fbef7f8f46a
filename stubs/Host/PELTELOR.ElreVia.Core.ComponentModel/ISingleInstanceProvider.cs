// Stands in for the host framework's ISingleInstanceProvider.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface ISingleInstanceProvider<T>
	{
		Guid TypeGuid { get; }

		T Create();
	}
}
