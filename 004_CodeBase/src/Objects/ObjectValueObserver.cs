/*
 * Caches a value computed from an object's stub. The callback is called only when the wrapped
 * ObjectObserver reports a change in handle, guid or modification counter; otherwise the last
 * value is returned.
 */
namespace CodeBase.Objects
{
    using System;

    using PELTELOR.ElreVia.Core.Objects;

    public class ObjectValueObserver<TValue>
    {
        private readonly ObjectObserver objectObserver;

        private readonly GetValueCallback getValue;

        /// <summary>
        /// The new observer starts empty, so UpdateValue with a null stub reports no change and
        /// Value stays default(TValue) until a real stub is passed.
        /// </summary>
        public ObjectValueObserver(GetValueCallback getValue)
            : this(new ObjectObserver(), getValue)
        {
        }

        public ObjectValueObserver(ObjectObserver objectObserver, GetValueCallback getValue)
        {
            if (objectObserver == null)
            {
                throw new ArgumentNullException("objectObserver");
            }

            if (getValue == null)
            {
                throw new ArgumentNullException("getValue");
            }

            this.objectObserver = objectObserver;
            this.getValue = getValue;
        }

        public TValue Value { get; private set; }

        public TValue UpdateValue()
        {
            // Re-reads the stub for the identity the observer last stored.
            return this.UpdateValue(this.objectObserver.GetMetaObjectStub());
        }

        public TValue UpdateValue(IMetaObjectStub stub)
        {
            return this.UpdateValue(stub as IMetaObjectStub3);
        }

        public TValue UpdateValue(IMetaObjectStub3 stub)
        {
            if (this.objectObserver.Updated(stub))
            {
                // The callback receives null when a tracked object is gone, because that is still
                // reported as a change.
                this.Value = this.getValue(stub);
            }

            return this.Value;
        }

        public delegate TValue GetValueCallback(IMetaObjectStub stub);
    }
}
