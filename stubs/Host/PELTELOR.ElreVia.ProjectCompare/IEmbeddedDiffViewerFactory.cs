// Stands in for the host framework's IEmbeddedDiffViewerFactory.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IEmbeddedDiffViewerFactory
	{
		bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

		IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);
	}
}
