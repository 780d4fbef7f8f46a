// Stands in for the host framework's IAnyInstanceProvider.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IAnyInstanceProvider<T>
	{
		T Create(Guid typeGuid);

		T TryCreate(Guid typeGuid);
	}
}
