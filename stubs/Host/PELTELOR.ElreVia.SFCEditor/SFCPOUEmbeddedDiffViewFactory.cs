// Stands in for the SFC graphical editor's embedded diff viewer factory (the editor is not in the repository; its type guid is chosen here): the host asks it for the viewer of two versions of an SFC POU.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.SFCEditor
{
	[TypeGuid("{5FCD0F9A-E420-4BCC-9F54-4C968A9F7459}")]
	public class SFCPOUEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// A program unit of a declaration and an SFC chart, in this order.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return
				typeof(IPOUObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			SFCEmbeddedDiffViewer viewer = new SFCEmbeddedDiffViewer();
			viewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
			return viewer;
		}
	}
}
