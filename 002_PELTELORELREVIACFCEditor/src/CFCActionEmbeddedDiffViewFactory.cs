/*
 * Builds the compare view for an action whose body is CFC, nesting a CFC diff viewer inside the
 * action diff viewer. AcceptsObjectType decides whether this factory applies. Create makes both
 * viewers and initializes the CFC viewer with the handles, GUIDs, ignore flags and labels, plus a
 * provider that extracts the action's CFC body. It then passes that CFC viewer to the outer
 * viewer's Initialize.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{6DA9061E-CB80-4D2B-8709-A2543474938A}")]
	public class CFCActionEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Requires exactly one embedded type, and it must be a CFC implementation; a null
			// array, an empty one or two embedded types all return false.
			return
				typeof(IActionObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 1 &&
				typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		private static readonly ICFCImplementationObjectProvider CFC_OBJECT_PROVIDER = new CFCActionImplementationObjectProvider(); 

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IActionEmbeddedDiffViewer actDiffViewer = APEnvironment.CreateActionEmbeddedDiffViewer();
			Debug.Assert(actDiffViewer != null);

			ICFCEmbeddedDiffViewer cfcViewr = APEnvironment.CreateCFCEmbeddedDiffViewer();
			Debug.Assert(cfcViewr != null);

			cfcViewr.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, CFC_OBJECT_PROVIDER);
			actDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, cfcViewr);

			return actDiffViewer;
		}

		#endregion

	}
}
