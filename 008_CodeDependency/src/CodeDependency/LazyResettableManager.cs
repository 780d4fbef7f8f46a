/*
 * Keeps every lazy holder it creates or is given, so that all of them can be reset together.
 * Holders are never removed, and a holder added twice is reset twice.
 */
using System;
using System.Collections.Generic;
using NetExtensions;

namespace CodeDependency {

    public class LazyResettableManager {
        private List<ILazyResettable> lazies = new List<ILazyResettable>();

        public void Add(ILazyResettable lazy) {
            lazy.RequireArgNotNull(nameof(lazy));
            lazies.Add(lazy);
        }

        public LazyResettable<TValue> Create<TValue>(Func<TValue> valueFactory) {
            valueFactory.RequireArgNotNull(nameof(valueFactory));
            var lazy = new LazyResettable<TValue>(valueFactory);
            Add(lazy);
            return lazy;
        }

        public LazyResettable<TValue> Create<TValue>() where TValue : new() {
            // Uses the parameterless constructor as the factory, so after each reset the next read
            // builds a fresh instance.
            return Create(() => new TValue());
        }

        public void ResetValues() {
            foreach (var lazyResettable in lazies) {
                lazyResettable.Reset();
            }
        }
    }
}
