// Stands in for the host framework's IServiceTagReader.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceTagReader
	{
	}
}
