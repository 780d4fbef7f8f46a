// Stands in for the host framework's IEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IEmbeddedDiffViewer
	{
	}
}
