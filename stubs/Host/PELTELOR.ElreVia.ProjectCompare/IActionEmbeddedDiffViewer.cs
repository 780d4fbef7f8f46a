// Stands in for the host framework's IActionEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IActionEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
	}
}
