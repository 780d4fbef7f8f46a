// Stands in for the host framework's IServiceWriter.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceWriter
	{
	}
}
