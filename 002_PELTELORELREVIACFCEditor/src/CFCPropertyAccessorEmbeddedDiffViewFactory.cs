/*
 * Builds the compare view for a property accessor whose body is CFC, with a CFC diff viewer
 * embedded in the property accessor diff viewer. Create initializes the CFC viewer with a provider
 * that reads the accessor's implementation. It then passes the same handles, GUIDs, ignore flags
 * and labels, plus that CFC viewer, to the accessor viewer and returns it.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{00A2CC29-714C-430A-83E8-435480CB818F}")]
	public class CFCPropertyAccessorEmbeddedDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Accepts only an accessor type with exactly two embedded types in this order:
			// variable declaration, then CFC implementation; a null array returns false rather
			// than throwing.
			return
				typeof(IPropertyAccessorObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		/// <summary>
		/// A single provider instance is shared by all viewers this factory creates.
		/// </summary>
		private static readonly ICFCImplementationObjectProvider CFC_OBJECT_PROVIDER = new CFCPropertyAccessorImplementationObjectProvider(); 

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IPropertyAccessorEmbeddedDiffViewer propAccDiffViewer = APEnvironment.CreatePropertyAccessorEmbeddedDiffViewer();
			Debug.Assert(propAccDiffViewer != null);

			ICFCEmbeddedDiffViewer cfcViewr = APEnvironment.CreateCFCEmbeddedDiffViewer();
			Debug.Assert(cfcViewr != null);

			cfcViewr.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, CFC_OBJECT_PROVIDER);
			propAccDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, cfcViewr);

			return propAccDiffViewer;
		}

		#endregion
	}
}
