// Stands in for the host framework's IEmbeddedDiffViewer2.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IEmbeddedDiffViewer2 : IEmbeddedDiffViewer
	{
	}
}
