/*
 * Provides scoped memoization: Start opens a scope, GetValue caches each create result per source
 * object and result type while a scope is open, and disposing the outermost scope empties the
 * cache. Nested scopes share the first scope's dictionary, and open scopes form a stack in one
 * static field for the whole process, so they must be disposed in reverse order of Start.
 */
namespace Utility
{
    using System;
    using System.Collections.Generic;

    public sealed class TempCache : IDisposable
    {
        private static TempCache lastTempCache;

        private TempCache parentCache;
        private EntryCache entryCache;

        private TempCache(TempCache parentCache)
        {
            this.parentCache = parentCache;
            // A nested scope reuses its parent's dictionary, so values cached inside it stay
            // visible to the outer scope after it ends.
            this.entryCache = parentCache?.entryCache ?? new EntryCache();
        }

        private static Dictionary<CacheKey, object> CachedValues => lastTempCache?.entryCache.CachedValues;

        public static TempCache Start()
        {
            lastTempCache = new TempCache(lastTempCache);
            return lastTempCache;
        }

        public static TValue GetValue<TSource, TValue>(TSource source, Func<TSource, TValue> create)
        {
            var cachedValues = CachedValues;
            if (cachedValues == null)
            {
                // With no open scope nothing is cached and create runs on every call.
                return create(source);
            }

            var key = new CacheKey(source, typeof(TValue));
            if (!cachedValues.TryGetValue(key, out var value))
            {
                value = create(source);
                cachedValues.Add(key, value);
            }

            return (TValue)value;
        }

        public static void ClearCachedValues()
            => CachedValues?.Clear();

        public void Dispose()
        {
            lastTempCache = this.parentCache;
            if (lastTempCache == null)
            {
                // Only the outermost scope clears the shared entries; inner scopes leave them for
                // the enclosing ones.
                this.entryCache.CachedValues.Clear();
            }

            this.parentCache = null;
            this.entryCache = null;
        }

        private struct CacheKey : IEquatable<CacheKey>
        {
            private readonly int hashCode;

            public CacheKey(object source, Type valueType)
            {
                this.Source = source;
                this.ValueType = valueType;
                this.hashCode = CreateHashCode(source, valueType);
            }

            public object Source { get; }

            public Type ValueType { get; }

            public override bool Equals(object obj)
                => obj is CacheKey key ? this.Equals(key) : false;

            /// <summary>
            /// Keys match when the source objects are equal and the requested value type is the
            /// same, so one source can hold one cached value per result type.
            /// </summary>
            public bool Equals(CacheKey other)
                => this.Source.Equals(other.Source) && this.ValueType.Equals(other.ValueType);

            public override int GetHashCode()
                => this.hashCode;

            private static int CreateHashCode(object source, Type valueType)
                => ((unchecked(17 * 23) ^ source.GetHashCode()) * 23) ^ valueType.GetHashCode();
        }

        private class EntryCache
        {
            public Dictionary<CacheKey, object> CachedValues { get; } = new Dictionary<CacheKey, object>();
        }
    }
}
