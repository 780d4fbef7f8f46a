/*
 * Snapshots, once at construction, whether the injected Vickie finder reports a target; Value
 * never re-reads it.
 */
using CommunityToolkit.Diagnostics;

using NextoSet;

namespace NextoVickie.Services {
	internal class IsNextoVickieTarget : IIsNextoVickieTarget {
		public IsNextoVickieTarget(INextoFinder<INextoVickieTag> nextoVickieFinder) {
			Guard.IsNotNull(nextoVickieFinder);
			Value = nextoVickieFinder.IsTarget;
		}

		public bool Value { get; }
	}
}
