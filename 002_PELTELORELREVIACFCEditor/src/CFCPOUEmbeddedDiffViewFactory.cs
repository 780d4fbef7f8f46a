/*
 * Builds the compare view for a POU whose body is CFC, with the POU diff viewer wrapping a CFC
 * diff viewer. AcceptsObjectType applies to POU objects carrying a declaration and a CFC body.
 * Create initializes the CFC viewer with a POU-specific provider, then passes it with the same
 * handles, GUIDs, flags and labels to the POU viewer, which is what callers receive.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{1BEF20B9-AA7B-4962-A229-A6C821B0EA86}")]
	public class CFCPOUEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Checks position, not just presence: the array must have exactly two entries, index 0
			// a variable declaration and index 1 a CFC implementation.
			return
				typeof(IPOUObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		private static readonly ICFCImplementationObjectProvider CFC_OBJECT_PROVIDER = new CFCPOUImplementationObjectProvider(); 

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IPOUEmbeddedDiffViewer pouDiffViewer = APEnvironment.CreatePOUEmbeddedDiffViewer();
            Debug.Assert(pouDiffViewer != null);

			ICFCEmbeddedDiffViewer cfcViewr = APEnvironment.CreateCFCEmbeddedDiffViewer();
			Debug.Assert(cfcViewr != null);

			cfcViewr.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, CFC_OBJECT_PROVIDER);
			pouDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, cfcViewr);

			return pouDiffViewer;
		}

		#endregion

	}
}
