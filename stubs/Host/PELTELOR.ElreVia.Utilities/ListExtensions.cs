// Stands in for the host framework's list extensions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Utilities
{
	public static class ListExtensions
	{
		public static IList<T> ToReadonlyList<T>(this IList<T> list)
		{
			return new ReadOnlyCollection<T>(list);
		}

		public static LList<T> ToLList<T>(this IEnumerable<T> source)
		{
			return new LList<T>(source);
		}
	}
}
