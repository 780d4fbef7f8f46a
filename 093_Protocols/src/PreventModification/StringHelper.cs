/*
 * Maps a StringComparison value to the StringComparer with the same rules, for code that has only
 * a comparison value but needs a comparer, for example to build a dictionary or a set.
 */
using System;

namespace Protocols.PreventModification
{
	internal static class StringHelper
	{
		/// <summary>
		/// The comparer that compares strings as the comparison does.
		/// </summary>
		public static StringComparer ToComparer(StringComparison comparison)
		{
			switch (comparison)
			{
				case StringComparison.CurrentCulture:
					return StringComparer.CurrentCulture;
				case StringComparison.CurrentCultureIgnoreCase:
					return StringComparer.CurrentCultureIgnoreCase;
				case StringComparison.InvariantCulture:
					return StringComparer.InvariantCulture;
				case StringComparison.InvariantCultureIgnoreCase:
					return StringComparer.InvariantCultureIgnoreCase;
				case StringComparison.Ordinal:
					return StringComparer.Ordinal;
				case StringComparison.OrdinalIgnoreCase:
					return StringComparer.OrdinalIgnoreCase;
				// Any value outside the six named members, such as an integer cast to the enum,
				// throws instead of falling back to some comparer.
				default:
					throw new ArgumentOutOfRangeException(nameof(comparison));
			}
		}
	}
}
