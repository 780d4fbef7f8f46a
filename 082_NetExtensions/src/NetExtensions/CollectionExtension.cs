using System.Collections.Generic;

namespace NetExtensions {
	public static class CollectionExtension {
		/// <summary>
		/// Items are added one at a time in enumeration order, so if Add throws, the earlier items
		/// stay added.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
			Contracts.RequireArgNotNull(collection, nameof(collection));
			Contracts.RequireArgNotNull(items, nameof(items));

			foreach (T item in items) {
				collection.Add(item);
			}
		}

		/// <summary>
		/// Runs the action on each item in enumeration order.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> items, System.Action<T> action) {
			Contracts.RequireArgNotNull(items, nameof(items));
			Contracts.RequireArgNotNull(action, nameof(action));

			foreach (T item in items) {
				action(item);
			}
		}

		/// <summary>
		/// Copies the items, so later changes to the source do not show in the result.
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> items) {
			Contracts.RequireArgNotNull(items, nameof(items));

			return new List<T>(items).AsReadOnly();
		}

		/// <summary>
		/// Joins the sequences into one, in their order.
		/// </summary>
		public static IEnumerable<T> SelectMany<T>(this IEnumerable<IEnumerable<T>> sequences) {
			Contracts.RequireArgNotNull(sequences, nameof(sequences));

			return System.Linq.Enumerable.SelectMany(sequences, items => items);
		}

	}
}
