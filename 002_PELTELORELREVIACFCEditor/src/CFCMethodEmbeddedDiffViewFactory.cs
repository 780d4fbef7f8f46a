/*
 * Builds the compare view for a method whose body is CFC, nesting a CFC diff viewer inside the
 * method diff viewer. Create gives both viewers the same project handles, object GUIDs, ignore
 * flags and labels. The CFC viewer is initialized first, with a provider that reads the method's
 * implementation, and is then handed to the method viewer as its embedded part.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{8FAD9360-DF04-450A-83DA-5A563F0E0226}")]
	public class CFCMethodEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Order matters: the first embedded type must be a variable declaration and the second
			// the CFC implementation, so a reversed pair or a single type returns false.
			return
				typeof(IPOUMethodObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		private static readonly ICFCImplementationObjectProvider CFC_OBJECT_PROVIDER = new CFCMethodImplementationObjectProvider(); 

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IMethodEmbeddedDiffViewer methodDiffViewer = APEnvironment.CreateMethodEmbeddedDiffViewer();
			Debug.Assert(methodDiffViewer != null);

			ICFCEmbeddedDiffViewer cfcViewr = APEnvironment.CreateCFCEmbeddedDiffViewer();
			Debug.Assert(cfcViewr != null);

			cfcViewr.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, CFC_OBJECT_PROVIDER);
			methodDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, cfcViewr);

			return methodDiffViewer;
		}

		#endregion
	}
}
