// Stands in for the host framework's IEmbeddedDiffViewerFactory.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IEmbeddedDiffViewerFactory
	{
	}
}
