/*
 * Builds dictionaries from tuple sequences or other dictionaries, and looks up keys while filling
 * in or defaulting missing ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NetExtensions {
	public static class DictionaryExtension {
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<(TKey, TValue)> source) {
			// Calls LINQ's ToDictionary with Item1 as key and Item2 as value, so a repeated key
			// throws ArgumentException.
			return source.ToDictionary(item => item.Item1, item => item.Item2);
		}

		public static SortedDictionary<TKey, TValue> ToSortedDictionary<TKey, TValue>(
			this IDictionary<TKey, TValue> source) {
			return new SortedDictionary<TKey, TValue>(source);
		}

		public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(
			this IDictionary<TKey, TValue> source) {
			// ReadOnlyDictionary wraps source without copying it, so later changes to source show
			// through the result.
			return new ReadOnlyDictionary<TKey, TValue>(source);
		}

		public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(
			this IEnumerable<(TKey, TValue)> source) {
			// The wrapped dictionary is a fresh one built from the tuples, so no other code holds
			// a reference to it.
			return source.ToDictionary().ToReadOnlyDictionary();
		}

		public static TValue GetValueOrCreate<TKey, TValue>(
			this IDictionary<TKey, TValue> dict,
			TKey key,
			Func<TKey, TValue> createValue) {
			Contracts.RequireArgNotNull(dict, nameof(dict));
			Contracts.RequireArgNotNull(createValue, nameof(createValue));

			// The factory runs only on a miss, and its result is stored, so the next lookup of
			// that key returns it without calling the factory again.
			if (dict.TryGetValue(key, out TValue value)) {
				return value;
			}

			dict[key] = value = createValue(key);
			return value;
		}

		public static TValue GetValueOrCreate<TKey, TValue>(
			this IDictionary<TKey, TValue> dict,
			TKey key,
			Func<TValue> createValue) {
			Contracts.RequireArgNotNull(dict, nameof(dict));
			Contracts.RequireArgNotNull(createValue, nameof(createValue));

			if (dict.TryGetValue(key, out TValue value)) {
				return value;
			}

			dict[key] = value = createValue();
			return value;
		}

		public static TValue GetValueOrNew<TKey, TValue>(
			this IDictionary<TKey, TValue> dict,
			TKey key) where TValue : new() {
			return dict.GetValueOrCreate(key, k => new TValue());
		}

		public static TValue GetValueOrDefault<TKey, TValue>(
			this IDictionary<TKey, TValue> dict,
			TKey key) {
			// No argument checks run here; a missing key yields default(TValue), such as null or
			// 0, which looks the same as a stored default.
			if (dict.TryGetValue(key, out TValue value)) {
				return value;
			}

			return default(TValue);
		}
	}
}
