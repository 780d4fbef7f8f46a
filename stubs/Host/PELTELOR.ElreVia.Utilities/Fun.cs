// Stands in for the host framework's Fun helpers.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public static class Fun
	{
		/// <summary>
		/// The first item the predicate holds for, or the default value when it holds for none.
		/// </summary>
		public static T Find<T>(Fun1<T, bool> predicate, IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				if (predicate(item))
					return item;
			}
			return default(T);
		}
	}
}
