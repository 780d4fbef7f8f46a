using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Interface of the IEC Comparer, can be used to enhance the Comparer
	/// </summary>
	[ReleasedInterface]
	public interface ICFCItemComparer : IDiffComparer
	{
		/// <summary>
		/// Both sides must be set through Initialize before any comparison call.
		/// </summary>
		void Initialize(ICFCImplementationObject implObjLeft, ICFCImplementationObject implObjRight);
		/// <summary>
		/// The three flags choose which differences are ignored when deciding that only the
		/// execution order differs.
		/// </summary>
		bool OnlyExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}
}
