// Stands in for the host framework's IServiceReader (the reply of a service: its tags).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceReader : System.Collections.IEnumerable
	{
		IServiceHeader Header { get; }
	}
}
