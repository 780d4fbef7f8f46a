/*
 * Wraps a structured object's sorted map of sub-objects, keyed by subindex, and keeps each
 * sub-object's links in step as it is added, moved or removed. The map belongs to the parent, so
 * every wrapper built over it reads and writes the same entries. Adding sets a sub-object's
 * subindex, dictionary and parent, then raises the dictionary's added event. Removing raises the
 * removed event before unlinking the object and resetting its address. Subindices run from 0 to
 * 254, and lookups, enumeration and the highest subindex all follow the map's ascending key order.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary {
    /// <summary>
    /// Implementation of a subobjectlist
    /// </summary>
    public sealed class OD_SubObjectList : IODSubObjectList {
        private readonly StructuredObject _ParentObject;
        /// <summary>
        /// Shared with the parent, not copied, so entries added or removed here appear in the
        /// parent's own list.
        /// </summary>
        private readonly SortedList<uint, SimpleObject> _lSubObjectList;

        #region Constructors
        /// <summary>
        /// Constructor of a new subobjectlist
        /// </summary>
        /// <param name="ParentObject">reference to the parentObject.</param>
        /// <param name="lSubObjectList"></param>
        public OD_SubObjectList(StructuredObject ParentObject, SortedList<uint, SimpleObject> lSubObjectList) {
            _ParentObject = ParentObject;
            _lSubObjectList = lSubObjectList;
        }
        #endregion

        #region Add SubObject
        /// <summary>
        /// Builds a SimpleObject at the parent's index with the parent's owner, then adds it
        /// through the checked overload below, so the same subindex and parent rules apply.
        /// </summary>
        public ISimpleObject AddSubObject(uint uiSubindex, string stParameterName, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType) {
            SimpleObject newObject = new SimpleObject(_ParentObject.Index, stParameterName, eObjectType, eDataType, eAccessType, _ParentObject.Owner);
            AddSubObject(uiSubindex, newObject);
            return newObject;
        }

        /// <summary>
        /// Same as the overload above, except that the new sub-object takes the given owner instead
        /// of the parent's.
        /// </summary>
        public ISimpleObject AddSubObject(uint uiSubindex, string stParameterName, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType, ObjectOwner owner) {
            SimpleObject newObject = new SimpleObject(_ParentObject.Index, stParameterName, eObjectType, eDataType, eAccessType, owner);
            AddSubObject(uiSubindex, newObject);
            return newObject;
        }

        /// <summary>
        /// A subindex of 255 or more throws. A sub-object that already has a parent also throws, so
        /// no object sits in two lists. A subindex already in use throws from SortedList.Add. An
        /// ISimpleObject that is not a SimpleObject passes the checks but is not stored.
        /// </summary>
        public void AddSubObject(uint uiSubIndex, ISimpleObject SubObject) {
            if (uiSubIndex >= 255) throw new ArgumentOutOfRangeException("uiSubIndex", "Invalid SubIndex!");
            if (SubObject.ParentObject != null)
                throw new ArgumentException("Object already in a SubObjectList!", "SubObject");

            SimpleObject so = SubObject as SimpleObject;
            if (so != null) {
                // SubIndex is set while Parent is still null, so its setter only stores the number
                // and does not try to move an entry in this list. Parent is assigned only after
                // the entry exists.
                so.SubIndex = (int)uiSubIndex;
                so.OD = _ParentObject.OD;

                _lSubObjectList.Add(uiSubIndex, so);
                so.Parent = _ParentObject;
                // When the parent has no dictionary, so.OD is null and no event is raised.
                so.OD?.OnODObjectAdded(new ODObjectEventArgs(so));
            }
        }
        #endregion

        #region Remove SubObject
        /// <summary>
        /// A subindex with no entry does nothing beyond the range check.
        /// </summary>
        public void RemoveSubObject(uint uiSubIndex) {
            if (uiSubIndex >= 255)
                throw new ArgumentOutOfRangeException("uiSubIndex", "Invalid SubIndex!");

            SimpleObject obj;
            _lSubObjectList.TryGetValue(uiSubIndex, out obj);
            _lSubObjectList.Remove(uiSubIndex);

            if (obj != null) {
                CANObjectDictionary odPrev = obj.OD;
                // The removed event fires while the object still carries its dictionary and
                // parent, so handlers can see where it was.
                if (odPrev != null) 
                    odPrev.OnODObjectRemoved(new ODObjectEventArgs(obj));
                obj.OD = null;
                obj.Parent = null;
                // Parent and OD are already cleared, so these setters only store values and raise
                // no events. Example: removing sub 3 of 0x2000 leaves an unparented object at
                // 0x2000 with subindex 0.
                obj.Index = _ParentObject.Index;
                obj.SubIndex = 0;
            }
        }

        /// <summary>
        /// Matches are first collected into a list, so the map is not changed while it is being
        /// enumerated.
        /// </summary>
        public void RemoveAll(Predicate<ISimpleObject> match) {
            foreach (SimpleObject obj in _lSubObjectList.Values.Where<SimpleObject>(obj => match(obj)).ToList<SimpleObject>())
                _lSubObjectList.Remove((uint)obj.SubIndex);
        }

        public IEnumerable<ISimpleObject> Where(Func<ISimpleObject, bool> predicate) 
            => _lSubObjectList.Values.Where(predicate);
        #endregion

        /// <summary>
        /// Called from SimpleObject.SubIndex before the object's own subindex changes, because the
        /// old entry is found through obj.SubIndex. The new key must be free, or Add throws.
        /// </summary>
        internal void ChangeSubObjectIndex(SimpleObject obj, byte byNewSubIndex) {
            _lSubObjectList.Remove((uint)obj.SubIndex);
            _lSubObjectList.Add(byNewSubIndex, obj);
        }

        public ISimpleObject GetSubObject(uint uiSubIndex) {
            SimpleObject obj;
            _lSubObjectList.TryGetValue(uiSubIndex, out obj);
            return obj;
        }

        #region Subobjectenumerator
        public ISimpleObject Current
            => (_lSubObjectList.Values as IEnumerator<ISimpleObject>)?.Current;

        public void Dispose() 
            => (_lSubObjectList.Values as IEnumerator<ISimpleObject>)?.Dispose();

        object IEnumerator.Current
            => (_lSubObjectList.Values as IEnumerator<ISimpleObject>)?.Current;

        public bool MoveNext()
            => _lSubObjectList != null && ((_lSubObjectList.Values as IEnumerator<ISimpleObject>)?.MoveNext() ?? false);

        public void Reset()
            => (_lSubObjectList.Values as IEnumerator<ISimpleObject>)?.Reset();

        /// <summary>
        /// Enumerates sub-objects in ascending subindex order.
        /// </summary>
        public IEnumerator<ISimpleObject> GetEnumerator()
            => _lSubObjectList.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
            => _lSubObjectList.Values.GetEnumerator();

        /// <summary>
        /// Count is read once and the first key is removed on each pass, so the loop empties the
        /// map even though the remaining keys shift down. Each removal goes through RemoveSubObject
        /// and raises its event.
        /// </summary>
        public void Clear() {
            int iCount = Count;
            for (int iIndex = 0; iIndex < iCount; iIndex++)
                RemoveSubObject(_lSubObjectList.Keys[0]);
        }

        public bool Contains(uint uiSubIndex)
            => _lSubObjectList.ContainsKey(uiSubIndex);

        public int Count
            => _lSubObjectList.Count;

        public ISimpleObject this[uint uiSubIndex]
            => _lSubObjectList[uiSubIndex];
        #endregion

        /// <summary>
        /// The keys are sorted, so the last key is the highest. An empty list gives -1. Example:
        /// keys 0, 1 and 5 give 5.
        /// </summary>
        public int HighestSubIndex {
            get {
                int highestSubIndex = -1;
                if (_lSubObjectList.Keys.Count > 0)
                    highestSubIndex = (int)_lSubObjectList.Keys[_lSubObjectList.Keys.Count - 1];
                return highestSubIndex;
            }
        }

        /// <summary>
        /// Lists every subindex from 0 to 254 that is not in use, in ascending order. An empty list
        /// yields no gaps rather than all 255. Example: keys 0, 1 and 3 give 2, 4, 5 and so on up
        /// to 254.
        /// </summary>
        public Utilities.LList<uint>Gaps {
            get {
                Utilities.LList<uint> gaps = new Utilities.LList<uint>();
                if (_lSubObjectList.Keys.Count > 0)
                    for (uint uiIndex = 0; uiIndex < 255; uiIndex++)
                        if (!_lSubObjectList.Keys.Contains(uiIndex))
                            gaps.Add(uiIndex);
                return gaps;
            }
        }
    }
}
