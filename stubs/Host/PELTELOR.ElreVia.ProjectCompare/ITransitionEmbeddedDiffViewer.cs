// Stands in for the host framework's ITransitionEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface ITransitionEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
	}
}
