// Stands in for the host framework's IPOUEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IPOUEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
	}
}
