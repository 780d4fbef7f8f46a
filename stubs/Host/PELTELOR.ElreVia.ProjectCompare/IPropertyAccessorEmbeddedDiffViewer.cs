// Stands in for the host framework's IPropertyAccessorEmbeddedDiffViewer.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IPropertyAccessorEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
	}
}
