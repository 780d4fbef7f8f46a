// Stands in for the host framework's IMethodEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IMethodEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
	}
}
