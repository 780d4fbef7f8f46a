// Stands in for the host framework's IServiceReader.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceReader
	{
	}
}
