/*
 * Defines a lazy holder whose value can be thrown away and rebuilt. The factory runs on the first
 * read of Value, and after Reset the next read runs it again.
 */
using System;
using NetExtensions;

namespace CodeDependency {

    public interface ILazyResettable {

        Type ValueType { get; }

        bool IsValueCreated { get; }

        void Reset();
    }

    public interface ILazy<TValue> {

        Type ValueType { get; }

        bool IsValueCreated { get; }

        TValue Value { get; }
    }

    public class LazyResettable<TValue> : ILazy<TValue>, ILazyResettable {
        private readonly Func<TValue> valueFactory;
        private TValue value;

        public Type ValueType { get; } = typeof(TValue);

        public LazyResettable(Func<TValue> valueFactory) {
            valueFactory.RequireArgNotNull(nameof(valueFactory));
            this.valueFactory = valueFactory;
        }

        public bool IsValueCreated { get; private set; }

        public TValue Value {
            get {
                if (!IsValueCreated) {
                    // The flag is set before the factory runs. If the factory throws, the flag
                    // stays true, and later reads return the default value without calling the
                    // factory again.
                    IsValueCreated = true;
                    value = valueFactory();
                }

                return value;
            }
        }

        public void Reset() {
            IsValueCreated = false;
            value = default(TValue);
        }
    }
}
