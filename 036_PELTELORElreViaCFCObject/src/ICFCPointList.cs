using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// PointList class, MS like, enhanced with joints
	/// </summary>
	[ReleasedInterface]
	public interface ICFCPointList : IList<ICFCPoint>, IGenericObject
	{
		/// <summary>
		/// Looks a point up by coordinates instead of by reference, matching on position.
		/// </summary>
		int IndexOf(int x, int y);
	};
}
