/*
 * Builds the compare view for a transition whose body is CFC, nesting a CFC diff viewer inside the
 * transition diff viewer. Create makes both viewers and initializes the CFC one with a
 * transition-specific provider. It then initializes the transition viewer with the same handles,
 * GUIDs, ignore flags and labels plus the CFC viewer, and returns the outer viewer.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TransitionObject;
using System.Diagnostics;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{40532C7A-922D-4EC9-B58F-1FB2FF7AFC2E}")]
	public class CFCTransitionEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// As with actions, a transition carries a single embedded object, so exactly one
			// embedded type is accepted and it must be a CFC implementation; null or any other
			// count returns false.
			return
				typeof(ITransitionObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 1 &&
				typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		private static readonly ICFCImplementationObjectProvider CFC_OBJECT_PROVIDER = new CFCTransitionImplementationObjectProvider(); 

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			ITransitionEmbeddedDiffViewer transDiffViewer = APEnvironment.CreateTransitionEmbeddedDiffViewer();
			Debug.Assert(transDiffViewer != null);

			ICFCEmbeddedDiffViewer cfcViewr = APEnvironment.CreateCFCEmbeddedDiffViewer();
			Debug.Assert(cfcViewr != null);

			cfcViewr.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, CFC_OBJECT_PROVIDER);
			transDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, cfcViewr);

			return transDiffViewer;
		}

		#endregion

	}
}
