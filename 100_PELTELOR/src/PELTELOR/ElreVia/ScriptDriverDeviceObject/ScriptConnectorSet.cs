/*
 * Exposes a device's connectors to scripts as a read-only list. The list is backed either by a
 * live script device object or by a static device description: each constructor sets one of the
 * two fields and leaves the other null. Every lookup reads the current connector collection again
 * and wraps the match in a new ScriptDeviceConnector that keeps only this set and the connector
 * id. Those wrappers later resolve their connector through Connectors, Connectors2 and
 * PerformWithWriteableCopy here. Equality and hashing follow the backing source, which lets a
 * connector test whether it belongs to this set. Writes go through a writeable copy of the device
 * object and only happen in device-object mode.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    /// <summary>
    /// Provides methods for accessing the device connectors.
    /// </summary>
    public class ScriptConnectorSet : IScriptDeviceConnectorSet, IList<IScriptDeviceConnector>, IEquatable<IScriptDeviceConnectorSet>, IEquatable<ScriptConnectorSet>
    {
        /// <summary>
        /// Set only by the device-object constructor; null when the set wraps a description.
        /// </summary>
        readonly ScriptDeviceObject _scriptDeviceObject;
        /// <summary>
        /// Set only by the description constructor; the getters test it for non-null to choose
        /// description mode.
        /// </summary>
        readonly IDeviceDescription _deviceDescription;

        internal ScriptConnectorSet(ScriptDeviceObject scriptDeviceObject)
        {
            this._scriptDeviceObject = scriptDeviceObject;
            this._deviceDescription = null;
        }

        internal ScriptConnectorSet(IDeviceDescription deviceDescription)
        {
            this._scriptDeviceObject = null;
            this._deviceDescription = deviceDescription;
        }


        /// <summary>
        /// Returns the description, or null in device-object mode; Equals reads the other set's
        /// description through it.
        /// </summary>
        internal IDeviceDescription DevDesc()
        {
            return this._deviceDescription;
        }


        /// <summary>
        /// Returns null in description mode, because there is no device object; otherwise it
        /// returns the extender of the device object's base object. Equals uses this null to tell
        /// the two modes apart.
        /// </summary>
        public IExtendedObject<IScriptObject> get_device_object()
        {
            if (this._deviceDescription != null)
                return null;
            else
                return _scriptDeviceObject.BaseObject.Extender;
        }

        /// <summary>
        /// Takes the collection from a fresh GetReadable call on each access rather than caching
        /// it.
        /// </summary>
        internal IConnectorCollection Connectors
        {
            get
            {
                if (this._deviceDescription != null)
                    return this._deviceDescription.Connectors;
                else
                    return this._scriptDeviceObject.GetReadable().Connectors;
            }
        }

        /// <summary>
        /// The same collection seen as IConnectorCollection2, which offers lookup by id. In
        /// description mode the as-cast yields null when the collection lacks that interface, and
        /// callers then fall back to a linear scan by ConnectorId.
        /// </summary>
        internal IConnectorCollection2 Connectors2
        {
            get
            {
                if (this._deviceDescription != null)
                    return this._deviceDescription.Connectors as IConnectorCollection2;
                else
                    return (IConnectorCollection2)this._scriptDeviceObject.GetReadable().Connectors;
            }
        }

        /// <summary>
        /// The argument goes to the collection's own indexer, the same one IndexOf walks with
        /// positions 0 to Count-1, so it selects by position; by_id is the lookup that matches
        /// ConnectorId.
        /// </summary>
        public IScriptDeviceConnector this[int id]
        {
            get
            {
                IConnector conn = Connectors[id];

                return new ScriptDeviceConnector(this, conn);
            }
            set
            {

                // The set reports IsReadOnly as true; assignment, like Insert, RemoveAt, Add,
                // Clear and Remove below, is forwarded to Common.READONLY and never touches the
                // connector collection.
                Common.READONLY[id] = value;
            }
        }

        /// <summary>
        /// Matches ConnectorId rather than position, using GetById when the collection offers it
        /// and otherwise the linear scan in ScriptDeviceConnector.GetConnectorById.
        /// </summary>
        public IScriptDeviceConnector by_id(int id)
        {
             if (Connectors2 != null)
                return new ScriptDeviceConnector(this, Connectors2.GetById(id));
            else
                 return new ScriptDeviceConnector(this, ScriptDeviceConnector.GetConnectorById(id, this.Connectors));
        }

        /// <summary>
        /// Returns the first connector whose visible interface name equals the argument under
        /// ordinal, case-sensitive string equality, and throws KeyNotFoundException carrying the
        /// name when none matches.
        /// </summary>
        public IScriptDeviceConnector this[string visible_name]
        {
            get
            {
                foreach (IConnector connector in Connectors)
                    if (connector.VisibleInterfaceName == visible_name)
                        return new ScriptDeviceConnector(this, connector);
                throw new KeyNotFoundException(visible_name);
            }
        }

        #region IEnumerable

        /// <summary>
        /// Lazily yields a new wrapper per connector in collection order; the collection is fetched
        /// when enumeration starts.
        /// </summary>
        public IEnumerator<IScriptDeviceConnector> GetEnumerator()
        {
            foreach (IConnector connector in Connectors)
                yield return new ScriptDeviceConnector(this, connector);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Same two-way lookup as by_id, but it reports whether the id exists instead of wrapping
        /// the connector.
        /// </summary>
        public bool contains(int id)
        {
            if (Connectors2 != null)
                return Connectors2.ContainsConnectorId(id);
            else
                 return ScriptDeviceConnector.GetConnectorById(id, this.Connectors) != null;
        }


        public bool contains(string visible_name)
        {
            foreach (IConnector connector in Connectors)
                if (connector.VisibleInterfaceName == visible_name)
                    return true;
            return false;
        }
        
        /// <summary>
        /// The __contains__ overloads back Python's in operator; each forwards to the matching
        /// contains overload.
        /// </summary>
        public bool __contains__(int id)
        {
            return contains(id);
        }

        public bool __contains__(string visible_name)
        {
            return contains(visible_name);
        }

        #region IList<IScriptDeviceConnector>

        /// <summary>
        /// An item counts as a member only when its parent set equals this one by Equals(object);
        /// its connector_id is then searched by position, so the result is the position that the
        /// int indexer accepts. Example: ids 7, 3, 9 and an item with id 3 from an equal set give
        /// 1.
        /// </summary>
        public int IndexOf(IScriptDeviceConnector item)
        {
            if (!Equals(item.parent))
                return -1;
            
            var conns = Connectors; 
            for (int i = 0; i < conns.Count; i++)
            {
                if (item.connector_id.Equals(conns[i].ConnectorId))
                    return i;
            }
            return -1;
        }

        public void Insert(int index, IScriptDeviceConnector item)
        {
            Common.READONLY.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Common.READONLY.RemoveAt(index);
        }
        #endregion
        #region ICollection<IScriptDeviceConnector>

        public void Add(IScriptDeviceConnector item)
        {
            Common.READONLY.Add(item);
        }

        public void Clear()
        {
            Common.READONLY.Clear();
        }

        public bool Contains(IScriptDeviceConnector item)
        {
            return IndexOf(item) >= 0;
        }

        public bool contains(IScriptDeviceConnector item)
        {
            return IndexOf(item) >= 0;
        }
        public bool __contains__(IScriptDeviceConnector item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Checks up front that all Count wrappers fit, so nothing is written when they don't.
        /// Example: array length 5, arrayIndex 3 and Count 3 give 6 &gt; 5, which throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void CopyTo(IScriptDeviceConnector[] array, int arrayIndex)
        {
            var conns = Connectors;
            if (arrayIndex + conns.Count > array.Length)
                throw new IndexOutOfRangeException(string.Format("arrayIndex={0} + Count={1} > array.Length={2}", arrayIndex, conns.Count, array.Length));

            foreach (IConnector connector in conns)
            {
                array[arrayIndex] = new ScriptDeviceConnector(this, connector);
                ++arrayIndex;
            }
            
        }

        public int Count
        {
            get { return Connectors.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(IScriptDeviceConnector item)
        {
            return Common.READONLY.Remove(item);
        }
        #endregion

        #region IEquatable<> implementation

        /// <summary>
        /// Any object that is not a ScriptConnectorSet becomes null here and compares unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as ScriptConnectorSet);
        }

        public bool Equals(ScriptConnectorSet other)
        {
            if (other == null)
                return false;

            // Non-null when other wraps a device object; in that case this set must also wrap one,
            // and the two base objects must be equal.
            var orTarget = other.get_device_object();
            if (orTarget != null)
            {

                var otherBaseObjectIsNull = orTarget.BaseObject is null;
                if (otherBaseObjectIsNull)
                    return false;

                return this._scriptDeviceObject != null && this._scriptDeviceObject.BaseObject.Equals(orTarget.BaseObject);

            }

            // Other has no device object here: the sets are equal only when this set is also in
            // description mode and both descriptions are equal.
            return this._scriptDeviceObject == null && this._deviceDescription != null && other.DevDesc() != null && this._deviceDescription.Equals(other.DevDesc());
        }

        /// <summary>
        /// Hashes the same source that Equals compares: the description in description mode,
        /// otherwise the device object's base object.
        /// </summary>
        public override int GetHashCode()
        {
            if (this._deviceDescription != null)
                return this._deviceDescription.GetHashCode();
            else
                return this._scriptDeviceObject.BaseObject.GetHashCode();
        }

        public bool Equals(IScriptDeviceConnectorSet other)
        {
            return Equals(other as ScriptConnectorSet);
        }
        #endregion

        /// <summary>
        /// Runs the action on the connector collection of a writeable copy of the device object. In
        /// description mode there is no device object and the action is not invoked.
        /// </summary>
        internal void PerformWithWriteableCopy(Action<IConnectorCollection2> action)
        {
            if (this._scriptDeviceObject != null)
            {
                _scriptDeviceObject.PerformWithWriteableCopy((deviceObject) =>
                    {
                        action((IConnectorCollection2)deviceObject.Connectors);
                    }
                );
            }
        }

        /// <summary>
        /// Returns null in description mode; unlike Connectors, it never falls back to the
        /// description.
        /// </summary>
        internal IConnectorCollection2 GetReadable()
        {
            if (this._scriptDeviceObject != null)
                return (IConnectorCollection2)this._scriptDeviceObject.GetReadable().Connectors;
            else
                return null;
        }
    }
}
