using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCConnectionPathTable4 : ICFCConnectionPathTable3
	{
		/// <summary>
		/// The line segment at the grid point on the page (null: outside pages).
		/// </summary>
		ICFCLineSegment GetLineSegment(System.Drawing.Point pointGrid, long? nPageId);
	}
}
