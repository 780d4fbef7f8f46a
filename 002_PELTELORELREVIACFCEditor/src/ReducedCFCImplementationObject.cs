using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Used in <see cref="CreateReducedCFCImplementation"/> to create sub-CFCs
    /// </summary>
    [StorageVersion("3.5.0.0"), TypeGuid("{775B6A5D-F4A8-4E98-A804-EF6488660DF8}")]
    internal class ReducedCFCImplementationObject : GenericObject2, ICFCRoutingImplementationObject
    {
        private ICFCImplementationObject _implObjOriginal;
        private CFCItemList _reducedItemList;
        private long _selectedPageId;
        private bool _includesPage;
        private LDictionary<long, ICFCItem> _idToPins = new LDictionary<long, ICFCItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="implObjOriginal"></param>
        /// <param name="reducedItemList"></param>
        /// <param name="selectedPageId"></param>
        /// <param name="includesPage"></param>
        internal ReducedCFCImplementationObject(ICFCImplementationObject implObjOriginal, LList<ICFCItem> reducedItemList, long selectedPageId, bool includesPage)
        {
            if (implObjOriginal == null)
                throw new ArgumentNullException("implObjOriginal");
            if (reducedItemList == null)
                throw new ArgumentNullException("reducedItemList");
            _implObjOriginal = implObjOriginal;
            _reducedItemList = new CFCItemList(this, reducedItemList);
            _selectedPageId = selectedPageId;
            _includesPage = includesPage;
            // Pins are not in the reduced list itself, so they are gathered once here and kept by
            // id for Find. This must run after _reducedItemList is set, because Accept passes this
            // object to the visitor.
            CollectItemsVisitor visitor = new CollectItemsVisitor(delegate(ICFCItem p) { return p is ICFCPin; });
            Accept(visitor);
            foreach (ICFCItem item in visitor.Result)
            {
                // Indexing rather than Add means a pin id met twice keeps the last pin and does
                // not throw.
                _idToPins[item.Id] = item;
            }
        }

        #region API for ECS Factory

        /// <summary>
        /// Default constructor used by the factory
        /// </summary>
        public ReducedCFCImplementationObject()
        { 
        }


        #endregion

        #region ICFCImplementationObject Members

        /// <summary>
        /// The collection of items used in the CFC
        /// </summary>
        public ICFCItemList Items
        {
            get 
            {
                return _reducedItemList;
            }
        }

        /// <summary>
        /// Return the item with the given id
        /// </summary>
        public ICFCItem Find(long id)
        {
            // Top-level items win over pins; a linear scan, so each lookup costs one pass over the
            // reduced list.
            foreach (ICFCItem item in _reducedItemList)
            {
                if (item.Id == id)
                    return item;
            }
            //search too for pins:
            ICFCItem pin;
            // On a miss TryGetValue leaves pin at its default, so an unknown id returns null
            // instead of throwing.
            _idToPins.TryGetValue(id, out pin);
            return pin;
        }

        /// <summary>
        /// Determine a position s.t. item is executed before the item with the returned position,
        /// but after any other items that must be executed before item.
        /// </summary>
        public int GetExecutionOrder(ICFCItem item)
        {
            // Ordering is decided by the full diagram, so positions match those of the original
            // and not of the subset.
            return _implObjOriginal.GetExecutionOrder(item);
        }

        /// <summary>
        /// Obtain information about the CFC by passing a visitor
        /// </summary>
        public void Accept(ICFCItemVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");

            visitor.Visit(this);
        }

        /// <summary>
        /// no events
        /// </summary>
        public event CFCItemEventHandler ItemAdded;
        public event CFCItemEventHandler ItemRemoved;
        public event CFCItemChangedEventHandler ItemChanged;

        #endregion

        #region IEmbeddedObject Members

        /// <summary>
        /// The owner of this object
        /// </summary>
        public IObject OwnerObject
        {
            get
            {
                return _implObjOriginal.OwnerObject;
            }
            set
            {
                // Ownership stays with the original implementation; this view only reports it.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Return a string that describes symbolic what is at position pos
        /// </summary>
        public string GetPositionText(long position)
        {
            return _implObjOriginal.GetPositionText(position);
        }

        /// <summary>
        /// Return string representation of the content of the CFC
        /// </summary>
        public string GetContentString(ref long position, ref int length, bool word)
        {
            return _implObjOriginal.GetContentString(ref position, ref length, word);
        }

        #endregion

        #region IGenericObject Members

        /// <summary>
        /// Creates a reduced copy based on a clone of the original implementation
        /// </summary>
        public override object Clone()
        {
            // The original is cloned first and the subset is rebuilt from that clone with the same
            // page id and flag. The copy therefore points at the cloned items and not at the items
            // of this instance.
            ICFCImplementationObject newImpl = (ICFCImplementationObject)_implObjOriginal.Clone();
            ReducedCFCImplementationObjectBuilder builder = new ReducedCFCImplementationObjectBuilder(_selectedPageId, _includesPage);
            newImpl.Accept(builder);
            return new ReducedCFCImplementationObject(newImpl, builder.Items, _selectedPageId, _includesPage);
        }

        #endregion

        #region ILanguageModelSnippetProvider Members


        /// <summary>
        /// Gets the contents of the declaration part of the object.
        /// </summary>
        public string GetDeclarationSnippet()
        {
            return _implObjOriginal.GetDeclarationSnippet();
        }

        /// <summary>
        /// Gets the contents of the implementation part of the object.
        /// </summary>
        public string GetImplementationSnippet()
        {
            return _implObjOriginal.GetImplementationSnippet();
        }

        #endregion

        /// <summary>
        /// The cast assumes the original also implements ICFCRoutingImplementationObject; otherwise
        /// both accessors throw InvalidCastException. Setting writes through to the full diagram.
        /// </summary>
        public ICFCConnectionPathTable RoutingPaths
        {
            get
            {
                return ((ICFCRoutingImplementationObject)_implObjOriginal).RoutingPaths;
            }
            set
            {
                ((ICFCRoutingImplementationObject)_implObjOriginal).RoutingPaths = value;
            }
        }

        #region CFCItemList

        /// <summary>
        /// This is a read-only wrapper over the given list. Every mutating member throws
        /// NotSupportedException, and the list is held by reference, not copied.
        /// </summary>
        [StorageVersion("3.5.0.0"), TypeGuid("{64F091E1-5E34-45BC-8008-BACB4225254B}")]
        private class CFCItemList : GenericObject2, ICFCItemList
        {
            private object _owner;
            private LList<ICFCItem> _items;

            #region API for ECS Factory

            public CFCItemList()
            {
            }

            #endregion

            /// <summary>
            /// The owner may be null; only the items are checked.
            /// </summary>
            internal CFCItemList(object owner, LList<ICFCItem> items)
            {
                if (items == null)
                    throw new ArgumentNullException("items");

                _owner = owner;
                _items = items;
            }

            #region ICFCItemList Members

            /// <summary>
            /// The owner of this cfc item list
            /// </summary>
            public object Owner
            {
                get
                {
                    return _owner;
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Get the number of elements
            /// </summary>
            public int Count
            {
                get { return _items.Count; }
            }

            /// <summary>
            /// Check, whether the given item is in the list
            /// </summary>
            /// <param name="item">the item</param>
            /// <returns>true if the list contains the item</returns>
            public bool Contains(ICFCItem item)
            {
                return _items.Contains(item);
            }

            public bool Contains(long id)
            {
                return IndexOf(id) >= 0;
            }

            public int IndexOf(ICFCItem item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");
                // This matches by id, not by reference, so a different instance with the same id
                // is found. Contains(ICFCItem) compares the items themselves.
                return IndexOf(item.Id);
            }

            public int IndexOf(long id)
            {
                for (int i = 0; i < _items.Count; ++i)
                {
                    // Returns the first match, so with duplicate ids later entries are never
                    // reached.
                    if (_items[i].Id == id)
                        return i;
                }
                return -1;
            }

            public ICFCItem this[int index]
            {
                get
                {
                    return _items[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            public int Add(ICFCItem item)
            {
                throw new NotSupportedException();
            }

            public void Insert(int nIndex, ICFCItem item)
            {
                throw new NotSupportedException();
            }

            public void Remove(ICFCItem item)
            {
                throw new NotSupportedException();
            }

            public void Remove(long nId)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int nIndex)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Goes through the non-generic ICollection, so the target array must have a compatible
            /// element type.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                ((ICollection)_items).CopyTo(array, index);
            }

            public event CFCItemEventHandler ItemAdded;

            public event CFCItemEventHandler ItemRemoved;

            #endregion

            #region IEnumerable Members

            /// <summary>
            /// Return an enumerator for this collection
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                // Iterating with yield keeps callers from casting the enumerator back to the inner
                // list.
                foreach (ICFCItem item in _items)
                    yield return item;
            }
            #endregion
        }

        #endregion
    }
}
