/*
 * Holds a CANopen object dictionary as top-level objects sorted by index. It loads the dictionary
 * from a device connector's host parameters, saves it back, and exports it as an EDS ini file.
 * Connectors whose ModuleType is the local-device type take the unsafe path, with objects,
 * sub-objects and PDO-driven IO channels. All other connectors take the safety path, with SRDO
 * directions and safe IO channels. Edits go through AddObject, RemoveObject and the internal
 * change methods, which raise events; BeginUpdate/EndUpdate nest and hold back the summary
 * ODChanged until the outermost EndUpdate. Saving records every object-related parameter it
 * writes, so parameters of objects no longer mapped are removed on the next save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using PELTELOR.ElreVia.IniFiles;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Acts as both the collection and the enumerator of its top-level objects. A foreach over an
    /// instance goes through GetEnumerator, which hands out an enumerator over the sorted values.
    /// </summary>
    public class CANObjectDictionary : IEnumerable<IODObject>, IEnumerator<IODObject>
    {
        #region Implementation of IEnumerator
        /// <summary>
        /// Top-level objects keyed by index. The SortedList keeps them in ascending index order,
        /// which fixes the order of the EDS export and of every walk over the dictionary.
        /// Sub-objects are not stored here but inside their structured parent. LoadFromUnsafeConfig
        /// replaces this instance with a new empty list.
        /// </summary>
        SortedList<uint, IODObject> _lIODObjects = new SortedList<uint, IODObject>();

        public IODObject Current
        {
            get { return (_lIODObjects.Values as IEnumerator<IODObject>)?.Current; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            (_lIODObjects.Values as IEnumerator<IODObject>)?.Dispose();
        }

        object IEnumerator.Current
        {
            get { return (_lIODObjects.Values as IEnumerator<IODObject>)?.Current; }
        }

        public bool MoveNext()
        {
            return _lIODObjects != null && ((IEnumerator<IODObject>)_lIODObjects.Values).MoveNext();
        }

        public void Reset()
        {
            (_lIODObjects.Values as IEnumerator<IODObject>)?.Reset();
        }
        #endregion

        #region Implementation of IEnumerable
        /// <summary>
        /// Returns an enumerator over the sorted top-level objects, so foreach yields them in
        /// ascending index order. As with any SortedList view, changing the list while iterating
        /// makes the enumerator throw.
        /// </summary>
        public IEnumerator<IODObject> GetEnumerator()
        {
            return _lIODObjects.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (_lIODObjects.Values as IEnumerable<IODObject>)?.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Set by LoadFromConfig before loading is attempted, so it refers to the connector even
        /// when loading fails.
        /// </summary>
        public IConnector Connector { get; private set; }

        /// <summary>
        /// Nesting depth of BeginUpdate calls; InUpdate is true while it is above zero.
        /// </summary>
        private int _nUpdateCount = 0;
        /// <summary>
        /// Set when a change touches a PDO mapping parameter index. It is cleared when OnODChanged
        /// runs UpdatePDOObjects outside an update.
        /// </summary>
        private bool _bPDOChanged = false;
        /// <summary>
        /// Records that a change arrived while updates were suspended, so the outermost EndUpdate
        /// raises one summary ODChanged.
        /// </summary>
        private bool _bODChangedInUpdate = false;
        /// <summary>
        /// Re-entrancy guard. While OnODChanged runs, nested calls return at once without raising
        /// events; one source of such calls is UpdatePDOObjects ending its own update.
        /// </summary>
        private bool _bInODChanged = false;
        /// <summary>
        /// Re-entrancy guard for UpdateSRDOObjects.
        /// </summary>
        private bool _bInUpdateSRDOObjects = false;

        /// <summary>
        /// Host parameter IDs written for an unsafe connector, each mapped to the simple object it
        /// came from. UpdateAllObjectRelatedParameters compares the next write against these keys
        /// and deletes parameters that were not written again. UpdatePDOObjects also reads it to
        /// find objects that have an IO channel.
        /// </summary>
        private Dictionary<long, ISimpleObject> _dtObjectRelatedParameters = new Dictionary<long, ISimpleObject>();
        /// <summary>
        /// The same bookkeeping for safety connectors. Values may be null: LoadFromSafeConfig
        /// registers each channel parameter ID before it knows the mapped object, so the ID is
        /// still swept later even when the lookup fails.
        /// </summary>
        private Dictionary<long, ISimpleObject> _dtObjectRelatedSafetyParameters = new Dictionary<long, ISimpleObject>();

        private static HashSet<DataTypes> _hsSupportedDataTypes;
        /// <summary>
        /// Holds the data types the dictionary supports, 20 entries in all. The set is created on
        /// first access and cached in the static field, so every caller shares, and could modify,
        /// the same set.
        /// </summary>
        public static HashSet<DataTypes> SupportedDataTypes
        {
            get
            {
                if (_hsSupportedDataTypes == null)
                {
                    _hsSupportedDataTypes = new HashSet<DataTypes>();
                    _hsSupportedDataTypes.Add(DataTypes.BOOLEAN);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER8);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER16);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER32);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED8);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED16);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED32);
                    _hsSupportedDataTypes.Add(DataTypes.REAL32);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER24);
                    _hsSupportedDataTypes.Add(DataTypes.REAL64);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER40);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER48);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER56);
                    _hsSupportedDataTypes.Add(DataTypes.INTEGER64);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED24);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED40);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED48);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED56);
                    _hsSupportedDataTypes.Add(DataTypes.UNSIGNED64);
                    _hsSupportedDataTypes.Add(DataTypes.VISIBLE_STRING);
                }
                return _hsSupportedDataTypes;
            }
        }


        #region Controlling Events
        /// <summary>
        /// Suspends the summary ODChanged event and the AddressChanged, Replaced and Changed
        /// events. Calls nest, and each needs a matching EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            _nUpdateCount++;
        }

        public bool InUpdate
        {
            get { return (_nUpdateCount > 0); }
        }

        /// <summary>
        /// Decrements the depth but never below zero, so an extra EndUpdate does nothing. Only when
        /// the depth returns to zero and a change was recorded meanwhile does it raise one
        /// ODChanged with a null object, which also lets a pending PDO refresh run. Example:
        /// BeginUpdate twice, three AddObject calls, then EndUpdate twice gives one ODChanged, on
        /// the second EndUpdate.
        /// </summary>
        public void EndUpdate()
        {
            _nUpdateCount = Math.Max(0, _nUpdateCount - 1);
            if (_nUpdateCount == 0)
            {
                if (_bODChangedInUpdate)
                {
                    _bODChangedInUpdate = false;
                    OnODChanged(new ODObjectEventArgs(null));
                }
            }
        }

        /// <summary>
        /// Central sink of every change notification. The index test covers the CANopen RPDO
        /// mapping range 0x1600–0x17FF and the TPDO mapping range 0x1A00–0x1BFF; a change there
        /// marks PDO-derived IO channels as stale. Outside an update, the PDO refresh runs before
        /// ODChanged, so handlers see refreshed channels. Inside an update, only the flags are kept
        /// for EndUpdate.
        /// </summary>
        internal void OnODChanged(ODObjectEventArgs e)
        {
            // Returning here drops the nested notification entirely; the outer call is the one
            // that raises ODChanged.
            if (_bInODChanged)
                return;

            try
            {
                _bInODChanged = true;
                // e.Object is null for the summary event from EndUpdate, so that event alone never
                // sets the PDO flag.
                if (e != null && e.Object != null && ((e.Object.Index >= 0x1600 && e.Object.Index <= 0x17ff) || (e.Object.Index >= 0x1a00 && e.Object.Index <= 0x1bff)))
                    _bPDOChanged = true;

                if (!this.InUpdate)
                {
                    if (_bPDOChanged)
                    {
                        _bPDOChanged = false;
                        // UpdatePDOObjects brackets itself in Begin/EndUpdate. While it runs, the
                        // guard makes any nested notification, including the one from its own
                        // EndUpdate, return at once.
                        this.UpdatePDOObjects();
                    }

                    if (ODChanged != null)
                        ODChanged(this, e);
                }
                else
                    _bODChangedInUpdate = true;
            }
            finally
            {
                // Reset in finally, so an exception from a handler or from the PDO refresh does
                // not leave notifications blocked.
                _bInODChanged = false;
            }
        }

        /// <summary>
        /// Added and Removed are raised even inside an update; only the summary ODChanged is
        /// deferred.
        /// </summary>
        internal void OnODObjectAdded(ODObjectEventArgs e)
        {
            if (ODObjectAdded != null)
                ODObjectAdded(this, e);

            OnODChanged(e);
        }

        internal void OnODObjectRemoved(ODObjectEventArgs e)
        {
            if (ODObjectRemoved != null)
                ODObjectRemoved(this, e);

            OnODChanged(e);
        }

        /// <summary>
        /// Raised only outside an update. Inside one, listeners get only the deferred ODChanged.
        /// </summary>
        internal void OnODObjectAddressChanged(ODObjectEventArgs e)
        {
            if (ODObjectAddressChanged != null)
                if (!this.InUpdate)
                    ODObjectAddressChanged(this, e);

            OnODChanged(e);
        }

        internal void OnODObjectReplaced(ODObjectEventArgs e)
        {
            if (ODObjectReplaced != null)
            {
                if (!InUpdate)
                    ODObjectReplaced(this, e);
            }

            OnODChanged(e);
        }

        /// <summary>
        /// Follows the same suppression rule as address changes and replacements.
        /// </summary>
        internal void OnODObjectChanged(ODObjectEventArgs e)
        {
            if (ODObjectChanged != null)
            {
                if (!this.InUpdate)
                    ODObjectChanged(this, e);
            }

            OnODChanged(e);
        }

        public event ODObjectAddedHandler ODObjectAdded;
        public event ODObjectRemovedHandler ODObjectRemoved;
        public event ODObjectAddressChangedHandler ODObjectAddressChanged;
        public event ODObjectReplacedHandler ODObjectReplaced;
        public event ODObjectChangedHandler ODObjectChanged;
        public event ODChangedHandler ODChanged;
        #endregion

        #region Safety
        /// <summary>
        /// Maps an SRDO index to its configured information direction. The property is publicly
        /// settable; LoadFromSafeConfig replaces it with a fresh dictionary, and UpdateSRDOObjects
        /// writes into it through SetSRDODirection.
        /// </summary>
        public Dictionary<uint, InformationDirection> dtSRDODirection { get; set; } = new Dictionary<uint, InformationDirection>();

        public InformationDirection GetSRDODirection(uint uiSRDOIndex)
        {
            InformationDirection eDirection = InformationDirection.NONE;
            dtSRDODirection.TryGetValue(uiSRDOIndex, out eDirection);
            return eDirection;
        }

        /// <summary>
        /// Inserts or overwrites, so repeated calls for one index keep only the last direction.
        /// </summary>
        public void SetSRDODirection(uint uiSRDOIndex, InformationDirection eDirection)
        {
            if (dtSRDODirection.ContainsKey(uiSRDOIndex))
            {
                dtSRDODirection[uiSRDOIndex] = eDirection;
                return;
            }
            dtSRDODirection.Add(uiSRDOIndex, eDirection);
        }
        #endregion

        /// <summary>
        /// Builds an object for the given index and sub-index without adding it to the dictionary.
        /// When a database is given it is asked first. If that yields nothing, SimpleObject
        /// supplies a default, with the top-level object already at uiIndex (or null) passed in as
        /// context.
        /// </summary>
        public IODObject CreateObject(uint uiIndex, int iSubIndex, CODB.CODB_Database database, ObjectOwner owner)
        {
            IODObject obj = null;

            if (database != null)
                obj = database.CreateCODBObject(uiIndex, iSubIndex, owner, true);
            if (obj == null)
                obj = SimpleObject.GetDefaultObject(uiIndex, iSubIndex, owner, GetObject(uiIndex));

            return obj;
        }

        #region Add/Remove/Access
        /// <summary>
        /// Creates a structured object and registers it through AddObject. A duplicate index
        /// therefore throws there, and ODObjectAdded fires on success.
        /// </summary>
        public IStructuredObject AddStructuredObject(string stParameterName, uint uiIndex, ObjectTypes eObjectType, ObjectOwner owner)
        {
            StructuredObject obj = new StructuredObject(stParameterName, uiIndex, eObjectType, owner);
            this.AddObject(obj);

            return obj;
        }

        /// <summary>
        /// Creates a simple object from the given attributes and registers it through AddObject.
        /// AddObject decides from the object's SubIndex whether it becomes a top-level entry.
        /// </summary>
        public ISimpleObject AddSimpleObject(string stParameterName, uint uiIndex, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType, ObjectOwner owner)
        {
            SimpleObject obj = new SimpleObject(uiIndex, stParameterName, eObjectType, eDataType, eAccessType, owner);
            this.AddObject(obj);

            return obj;
        }

        /// <summary>
        /// Objects with a sub-index of zero or more go into the SubObjectList of the structured
        /// object already stored at their index. If no such parent exists, they are dropped without
        /// error or event. Objects with a negative sub-index become top-level entries: OD is set,
        /// they are keyed by Index, and ODObjectAdded plus ODChanged follow. A second top-level
        /// object with an existing index makes SortedList.Add throw.
        /// </summary>
        public void AddObject(IODObject obj)
        {
            // Both checks run before any change, so a rejected object leaves the dictionary
            // untouched.
            if (obj is ISimpleObject && ((obj as ISimpleObject).ParentObject != null))
                throw new ArgumentException("Object is already in a SubObjectList!", "obj");

            if (obj.OD != null)
                throw new ArgumentException("This object is already part of an Object Dictionary!", "obj");

            // Sub-objects are routed to their parent's list rather than stored in the sorted list.
            if (obj.SubIndex >= 0)
            {
                IStructuredObject structuredObj = this.GetObject(obj.Index) as IStructuredObject;
                if (structuredObj != null)
                    structuredObj.SubObjectList.AddSubObject((uint)obj.SubIndex, obj as ISimpleObject);
            }
            else
            {
                // OD is set before the insertion and the events, so handlers see the object
                // attached.
                obj.OD = this;
                _lIODObjects.Add(obj.Index, obj);

                OnODObjectAdded(new ODObjectEventArgs(obj));
            }
        }

        /// <summary>
        /// An unknown index is a no-op. The object's OD link is cleared before the removed event,
        /// so handlers see it detached.
        /// </summary>
        public void RemoveObject(uint uiIndex)
        {
            int nPos = _lIODObjects.IndexOfKey(uiIndex);
            if (nPos >= 0)
            {
                IODObject obj = _lIODObjects.Values[nPos];
                obj.OD = null;
                _lIODObjects.RemoveAt(nPos);

                OnODObjectRemoved(new ODObjectEventArgs(obj));
            }
        }

        /// <summary>
        /// A negative sub-index removes the whole top-level object. Otherwise only the sub-object
        /// is removed from a structured parent; nothing happens if the parent is missing or not
        /// structured.
        /// </summary>
        public void RemoveObject(uint uiIndex, int iSubIndex)
        {
            if (iSubIndex < 0)
                this.RemoveObject(uiIndex);
            else
            {
                int nPos = _lIODObjects.IndexOfKey(uiIndex);
                if (nPos >= 0)
                {
                    IStructuredObject structuredObj = _lIODObjects.Values[nPos] as IStructuredObject;
                    if (structuredObj != null)
                        structuredObj.SubObjectList.RemoveSubObject((uint)iSubIndex);
                }
            }
        }

        /// <summary>
        /// Counts top-level objects only; sub-objects are not included.
        /// </summary>
        public int ObjectCount
        {
            get { return _lIODObjects.Count; }
        }

        /// <summary>
        /// Moves the entry to a new key and raises no event. It must be called while obj.Index
        /// still returns the old index, since that is the key removed. If uiNewIndex is already
        /// taken, Add throws after the old entry is gone.
        /// </summary>
        internal void ChangeObjectIndex(IODObject obj, uint uiNewIndex)
        {
            _lIODObjects.Remove(obj.Index);
            _lIODObjects.Add(uiNewIndex, obj);
        }

        /// <summary>
        /// Puts replace under original's key, detaching original and attaching replace. The
        /// ODObjectReplaced event carries the original object, not the replacement.
        /// </summary>
        internal void ReplaceObject(IODObject original, IODObject replace)
        {
            _lIODObjects.Remove(original.Index);
            original.OD = null;

            // Reuses original.Index as the key, so the entry keeps its position even if replace
            // reports another index.
            _lIODObjects.Add(original.Index, replace);
            replace.OD = this;

            this.OnODObjectReplaced(new ODObjectEventArgs(original));
        }

        /// <summary>
        /// Returns null for an absent index, since TryGetValue sets the out value to its default on
        /// a miss.
        /// </summary>
        public IODObject GetObject(uint uiIndex)
        {
            IODObject obj;
            _lIODObjects.TryGetValue(uiIndex, out obj);

            return obj;
        }

        /// <summary>
        /// Sub-index -1 returns the top-level object itself. Any other value is looked up among a
        /// structured parent's sub-objects, and a missing or non-structured parent gives null.
        /// Example: GetObject(0x1018, 2) returns sub-object 2 of a structured object at 0x1018.
        /// </summary>
        public virtual IODObject GetObject(uint uiIndex, int iSubIndex)
        {
            IODObject ParentObj = this.GetObject(uiIndex);
            IODObject obj = null;

            if (iSubIndex != -1)
            {
                if (ParentObj is IStructuredObject)
                    obj = (ParentObj as IStructuredObject).SubObjectList.GetSubObject((uint)iSubIndex);
            }
            else
                obj = ParentObj;

            return obj;
        }
        #endregion

        #region Loading/Updating Configuration
        /// <summary>
        /// Remembers the connector, then loads through the unsafe path for the local-device module
        /// type and through the safety path otherwise. Any exception is swallowed, leaving whatever
        /// had been loaded up to that point.
        /// </summary>
        public void LoadFromConfig(IConnector con)
        {
            try
            {
                Connector = con;
                if (con.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
                    this.LoadFromUnsafeConfig(con);
                else
                    this.LoadFromSafeConfig(con);
            }
            catch
            { }
        }

        /// <summary>
        /// Rebuilds the dictionary from two host array parameters. One has an element per object
        /// with its index and sub-object count; the other is a flat array with all sub-objects in
        /// object order. Names, types, limits and flags come from ODOfflineInfo on the same
        /// connector, while the arrays supply index, count, data type and sub-index. It runs inside
        /// Begin/EndUpdate, so the many additions produce a single ODChanged at the end.
        /// </summary>
        private void LoadFromUnsafeConfig(IConnector UnsafeCon)
        {
            try
            {
                this.BeginUpdate();

                LanguageModel.IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                ODOfflineInfo od = new ODOfflineInfo(UnsafeCon);

                // The previous content is discarded before parsing. If either array is missing,
                // the method returns with an empty dictionary, and EndUpdate still runs in
                // finally.
                _lIODObjects = new SortedList<uint, IODObject>();
                // Only the unsafe parameter map is reset; the safety map is left as it is.
                _dtObjectRelatedParameters = new Dictionary<long, ISimpleObject>();

                IParameter HostPara = UnsafeCon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_OD_OBJECT_ARRAY);
                IParameter HostSubPara = UnsafeCon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_ARRAY);

                if ((HostPara == null) || !HostPara.HasSubElements || (HostSubPara == null) || !HostSubPara.HasSubElements)
                    return;

                // Running offset into the flat sub-object array. Example: objects with sub-counts
                // 3 and 2 read elements 0–2 and then 3–4, with the offset going 0, 3, 5.
                uint ulSubparamCount = 0;
                foreach (IDataElement ObjHostPara in HostPara.SubElements)
                {
                    // Each element value is an IEC structure initializer. Wrapping it in a dummy
                    // variable declaration lets the IEC parser turn it into a structure
                    // initialization whose member assignments can be read by name.
                    string st = "dummy:dummytype :=" + ObjHostPara.Value + ";";
                    LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                    // The casts follow the parsed declaration down to its structure initializer. A
                    // different shape yields null, and the resulting exception ends the load
                    // through LoadFromConfig's catch.
                    LanguageModel.IStructureInitialization SI = (((APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3).ParseVariableDeclarationList() as LanguageModel.ISequenceStatement).Statements[0]
                        as LanguageModel.IVariableDeclarationStatement).InitializationExpression as LanguageModel.IStructureInitialization;

                    uint index = 0;
                    uint subcnt = 0;
                    foreach (LanguageModel.IAssignmentExpression entry in SI.CompoInits)
                    {
                        // Member names are compared in lower case. Unknown members are ignored,
                        // and a missing one leaves index or subcnt at 0.
                        switch (entry.LValue.ToString().ToLowerInvariant())
                        {
                            case "windex":
                                object value; LanguageModel.TypeClass valueType;
                                // The converter parses the right-hand IEC integer literal into a
                                // boxed value, which is then converted to uint.
                                converter.GetInteger(entry.RValue.ToString(), out value, out valueType);
                                index = Convert.ToUInt32(value);
                                break;
                            case "bysubcnt":
                                object subcntValue; LanguageModel.TypeClass subcntValueType;
                                converter.GetInteger(entry.RValue.ToString(), out subcntValue, out subcntValueType);
                                subcnt = Convert.ToUInt32(subcntValue);
                                break;
                        }
                    }
                    // With no offline info for the index, no structured parent is created. The
                    // sub-objects below then become top-level simple objects instead.
                    ObjectOfflineInfo objOfflineInfo = od.GetObjectOfflineInfo(index);

                    IStructuredObject structObj = null;
                    if (objOfflineInfo != null)
                    {
                        structObj = this.AddStructuredObject(objOfflineInfo.stParameterName, objOfflineInfo.uiIndex, objOfflineInfo.eObjectType, objOfflineInfo.eObjectOwner);
                        structObj.ObjFlags = objOfflineInfo.eObjectFlags;
                    }

                    // The unsigned difference i - ulSubparamCount runs from 0 to subcnt-1, so the
                    // loop reads exactly subcnt elements starting at the offset; a count of 0
                    // reads nothing.
                    for (uint i = ulSubparamCount; i - ulSubparamCount < subcnt; i++)
                    {
                        // These are the defaults when the element lacks the member: BOOLEAN and
                        // sub-index 0.
                        DataTypes datatype = DataTypes.BOOLEAN;
                        uint subindex = 0;

                        IDataElement subObjHostPara = HostSubPara.SubElements[(int)i];
                        st = "dummy:dummytype :=" + subObjHostPara.Value + ";";
                        scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);

                        foreach (LanguageModel.IAssignmentExpression entry in ((((APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3).ParseVariableDeclarationList() as LanguageModel.ISequenceStatement).Statements[0]
                        as LanguageModel.IVariableDeclarationStatement).InitializationExpression as LanguageModel.IStructureInitialization).CompoInits)
                        {
                            switch (entry.LValue.ToString().ToLowerInvariant())
                            {
                                case "edatatype":
                                    object value; LanguageModel.TypeClass valueType;
                                    converter.GetInteger(entry.RValue.ToString(), out value, out valueType);
                                    // The integer is cast straight to the DataTypes enum, so the
                                    // stored numbers must use the same numbering.
                                    datatype = (DataTypes)(Convert.ToUInt32(value));
                                    break;
                                case "bysubidx":
                                    object subindexValue; LanguageModel.TypeClass subindexValueType;
                                    converter.GetInteger(entry.RValue.ToString(), out subindexValue, out subindexValueType);
                                    subindex = Convert.ToUInt32(subindexValue); ;
                                    break;
                            }
                        }

                        {
                            ISimpleObject simpObj = null;
                            {
                                ObjectLimits objLimits = null;
                                {
                                    // Sub-objects without offline info are skipped entirely.
                                    SubObjectOfflineInfo subObjOfflineInfo = od.GetSubObjectOfflineInfo(index, (byte)subindex);
                                    if (subObjOfflineInfo != null)
                                    {
                                        // With a structured parent, the sub-object is added to its
                                        // list; otherwise it becomes a top-level simple object.
                                        if (structObj != null)
                                            simpObj = structObj.SubObjectList.AddSubObject((uint)subObjOfflineInfo.bySubIndex, subObjOfflineInfo.stParameterName, subObjOfflineInfo.eObjectType, datatype, subObjOfflineInfo.eAccessType, subObjOfflineInfo.eObjectOwner);
                                        else
                                            simpObj = this.AddSimpleObject(subObjOfflineInfo.stParameterName, subObjOfflineInfo.uiIndex, subObjOfflineInfo.eObjectType, datatype, subObjOfflineInfo.eAccessType, subObjOfflineInfo.eObjectOwner);

                                        // Limits are attached when at least one of minimum and
                                        // maximum is non-blank.
                                        if (!(string.IsNullOrWhiteSpace(subObjOfflineInfo.stMinValue) && string.IsNullOrWhiteSpace(subObjOfflineInfo.stMaxValue)))
                                        {
                                            objLimits = new ObjectLimits(subObjOfflineInfo.stMinValue, subObjOfflineInfo.stMaxValue);
                                            simpObj.ObjectRange = objLimits;
                                        }

                                        simpObj.IECVariable = subObjOfflineInfo.stIECVariable;
                                        simpObj.DefaultValue = subObjOfflineInfo.stDefaultValue;
                                        simpObj.PDOMapping = subObjOfflineInfo.bPDOMapping;

                                        simpObj.ObjFlags = subObjOfflineInfo.eObjectFlags;

                                        // An IO channel parameter for this sub-object means it had
                                        // a channel, and its ID is recorded so later saves can
                                        // update or remove it. Without one, the channel type is
                                        // set to None, which UpdateIOChannel skips.
                                        long lID = ParameterHelper.EncodeObjectRelatedParamId(ObjectRelatedParamType.UNSAFE_IO_CHANNEL, index, (byte)subindex);
                                        if (UnsafeCon.HostParameterSet.Contains(lID))
                                        {
                                            // The channel description is read back from the stored
                                            // parameter. A null result keeps the object's existing
                                            // description, but the ID is recorded either way.
                                            IIoChannelDescription iod = ParameterHelper.ReadChannelDescription(UnsafeCon.HostParameterSet.GetParameter(lID) as IParameter8);
                                            if (iod != null)
                                                simpObj.IoChannelDescription = iod;
                                            _dtObjectRelatedParameters.Add(lID, simpObj);
                                        }
                                        else
                                            simpObj.IoChannelDescription.IOChannelType = ChannelType.None;

                                        // Object data parameters are recorded too, so a save that
                                        // no longer writes them removes them.
                                        lID = ParameterHelper.EncodeObjectRelatedParamId(ObjectRelatedParamType.OBJECT_DATA, index, (byte)subindex);
                                        if (UnsafeCon.HostParameterSet.Contains(lID))
                                            _dtObjectRelatedParameters.Add(lID, simpObj);
                                    }
                                }
                            }
                        }
                    }
                    // The offset advances even when the object had no offline info, keeping later
                    // objects aligned with their own sub-objects.
                    ulSubparamCount += subcnt;
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Loads safety settings: SRDO directions from one direction parameter, then safe IO
        /// channels from every host parameter that has a channel type. Channels whose objects
        /// cannot be found are skipped. Unlike the unsafe load, this path is not wrapped in
        /// Begin/EndUpdate.
        /// </summary>
        private void LoadFromSafeConfig(IConnector SafeCon)
        {
            dtSRDODirection = new Dictionary<uint, InformationDirection>();
            IParameter HostPara = SafeCon.HostParameterSet.GetParameter(CANopenSafetyConstants.SRDO_DIRECTION_ID);
            if (HostPara != null)
            {
                // The stored value is a two-DWORD array literal. Wrapping it in an ARRAY [0..1] OF
                // DWORD declaration lets the IEC parser return its elements.
                string st = "dummy : ARRAY [0..1] OF DWORD := " + HostPara.Value + ";";
                LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                LanguageModel.IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3;
                if (parser != null)
                {
                    LanguageModel.ISequenceStatement listStmnt = parser.ParseVariableDeclarationList() as LanguageModel.ISequenceStatement;
                    if (listStmnt != null)
                    {
                        LanguageModel.IVariableDeclarationStatement varDecl = listStmnt.Statements[0] as LanguageModel.IVariableDeclarationStatement;
                        if (varDecl != null)
                        {
                            LanguageModel.IArrayInitialization arr = varDecl.InitializationExpression as LanguageModel.IArrayInitialization;
                            if (arr != null)
                            {
                                // Each DWORD carries one direction bit per SRDO: bit i of element
                                // n covers SRDO_BASE_IDX + n*32 + i, where a set bit means RX and
                                // a clear bit TX. Example: n = 1, i = 3 gives SRDO_BASE_IDX + 35.
                                // CreateSrdos writes the same layout.
                                for (uint n = 0; n < 2; n++)
                                {
                                    LanguageModel.ILiteralExpression literal = arr.InitValues[(int)n] as LanguageModel.ILiteralExpression;
                                    if (literal != null)
                                    {
                                        // GetBytes of the long supplies 64 bits; only the low 32
                                        // are read.
                                        BitArray ba = new BitArray(BitConverter.GetBytes(literal.LongValue));
                                        for (int i = 0; i < 32; i++)
                                        {
                                            uint uiSRDOIndex = (uint)(CANopenSafetyConstants.SRDO_BASE_IDX + n * 32 + i);
                                            InformationDirection dir = ba[i] ? InformationDirection.RX : InformationDirection.TX;
                                            dtSRDODirection.Add(uiSRDOIndex, dir);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Cleared and rebuilt so it lists exactly the channel parameters on this connector.
            _dtObjectRelatedSafetyParameters.Clear();

            foreach (IParameter hostParam in SafeCon.HostParameterSet)
            {
                if (hostParam.ChannelType != ChannelType.None)
                {
                    try
                    {
                        // Registered with null first, so the ID is known and can be swept later
                        // even if anything below fails or is skipped.
                        _dtObjectRelatedSafetyParameters.Add(hostParam.Id, null);

                        IIoChannelDescription ioChDesc = ParameterHelper.ReadChannelDescription(hostParam as IParameter8);
                        if (ioChDesc == null)
                            continue;

                        ISimpleObject loadedSO = null;

                        uint objIndex;
                        int objSubIndex;
                        // The parameter ID encodes the location of an SRDO mapping entry, not the
                        // mapped object itself; true selects the safety decoding.
                        ParameterHelper.DecodeObjectRelatedParamId(hostParam.Id, true, out objIndex, out objSubIndex);
                        loadedSO = this.GetObject(objIndex, objSubIndex) as ISimpleObject;

                        if (loadedSO == null)
                            continue;

                        // Reads the mapping entry stored in that object to find the object it
                        // maps, which then receives the channel description.
                        PDOMappingEntry pme = new PDOMappingEntry();
                        pme.ReadFromOD(this, loadedSO);
                        // Records the mapped object, which UpdateSRDOObjects later treats as
                        // currently carrying a safe channel.
                        _dtObjectRelatedSafetyParameters[hostParam.Id] = pme.MappedObj;

                        if (pme.MappedObj != null)
                            pme.MappedObj.IoChannelDescription = ioChDesc;
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Saves the dictionary into the connector, with the same module-type split as
        /// LoadFromConfig. The dictionary, and the parameter set where supported, stay in update
        /// mode for the whole save, so notifications are batched. Both updates are ended in
        /// finally, and exceptions are swallowed.
        /// </summary>
        public void SaveToConfig(CANSlaveParameter slaveparams, IConnector ConToModify)
        {
            try
            {
                this.BeginUpdate();

                // IParameterSet5 allows parameter changes to be batched; sets without it are
                // changed directly.
                if (ConToModify.HostParameterSet is IParameterSet5)
                    (ConToModify.HostParameterSet as IParameterSet5).BeginUpdate();

                if (ConToModify.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
                    this.SaveToUnsafeConfig(slaveparams, ConToModify);
                else
                    this.SaveToSafeConfig(ConToModify);
            }
            catch
            { }
            finally
            {
                // Checks for null here, and ends the update only on sets that support
                // IParameterSet5, matching the begin above.
                if (ConToModify != null && ConToModify.HostParameterSet is IParameterSet5)
                    (ConToModify.HostParameterSet as IParameterSet5).EndUpdate();
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Order matters. PDO mappings are first turned into IO channel descriptions, IEC variables
        /// are cleared if the target cannot map them, and only then is the IEC definition generated
        /// from the updated objects. Generated parameters are removed and added again so their
        /// types follow the current definition. Offline info is saved next and IO channel
        /// parameters last. Any exception ends the save quietly, possibly after some parameters
        /// were already removed.
        /// </summary>
        private void SaveToUnsafeConfig(CANSlaveParameter slaveParams, IConnector UnsafeConToModify)
        {
            try
            {
                var options = new ConfiguratorOptions(UnsafeConToModify);

                //update view variables, pdo mappings etc. ...
                this.UpdatePDOObjects();

                this.UpdateVariableMappings(options);

                IParameter HostPara = null;
                // The converter uses hexadecimal display mode for the integers it formats.
                LanguageModel.IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                OD_IEC_Converter od_Conv = new OD_IEC_Converter(slaveParams, this);
                OD_IEC_Definition od_Def = od_Conv.GetIECDefinition();

                // The object count parameter is created on first save and kept afterwards. Its
                // value is the number of object array entries, or 0 without a definition.
                HostPara = UnsafeConToModify.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_OD_NUMBER_OBJECTS);
                if (HostPara == null)
                    HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_NUMBER_OBJECTS, "OD_ObjectCount", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UINT");

                if (od_Def != null)
                    HostPara.Value = converter.GetInteger(od_Def.lObjectArray_Values.Count, TypeClass.UInt);
                else
                    HostPara.Value = converter.GetInteger(0, TypeClass.UInt);

                //remove parameters
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_OBJECT_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_OBJECT_FB_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_FB_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_LWORDOBJECTDATA_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_OD_LWORDOBJECTDEFAULTDATA_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_RPDO_CTX_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_TPDO_CTX_ARRAY);
                UnsafeConToModify.HostParameterSet.RemoveParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMING_CTX_ARRAY);

                // Without a definition the arrays stay removed, leaving only an object count of 0.
                if (od_Def != null)
                {
                    //create parameters
                    HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_OBJECT_ARRAY, "Objects", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stObjectArray_Type);
                    // AddParameter creates the array from the type string, and values are copied
                    // by position. The value list must therefore have at least as many entries as
                    // the type has elements.
                    if (HostPara.HasSubElements)
                    {
                        for (int n = 0; n < HostPara.SubElements.Count; n++)
                            HostPara.SubElements[n].Value = od_Def.lObjectArray_Values[n];
                    }

                    HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_ARRAY, "SubObjects", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stSubObjectArray_Type);
                    if (HostPara.HasSubElements)
                    {
                        for (int n = 0; n < HostPara.SubElements.Count; n++)
                            HostPara.SubElements[n].Value = od_Def.lSubObjectArray_Values[n];
                    }

                    // only needed for non third party stacks
                    if (!options.ThirdPartyStack)
                    {
                        // FB arrays get only a type, no values. The NO_BLOB_INIT custom item is
                        // added when the parameter's custom items support ICustomItemList2.
                        HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_OBJECT_FB_ARRAY, "ObjectFBs", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stObjectFBArray_Type);
                        (HostPara.CustomItems as ICustomItemList2)?.Add("<NO_BLOB_INIT />", -1);

                        HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_SUBOBJECT_FB_ARRAY, "SubObjectFBs", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stSubObjectFBArray_Type);
                        (HostPara.CustomItems as ICustomItemList2)?.Add("<NO_BLOB_INIT />", -1);
                    }

                    // Large data arrays are created only when the definition names a type for
                    // them.
                    if (!string.IsNullOrEmpty(od_Def.stLWORDObjectDataImage_Type))
                        UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_LWORDOBJECTDATA_ARRAY, "LargeObjectDataArray", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stLWORDObjectDataImage_Type);

                    if (!string.IsNullOrEmpty(od_Def.stLWORDObjectDefaultDataImage_Type))
                    {
                        HostPara = UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_OD_LWORDOBJECTDEFAULTDATA_ARRAY, "LargeObjectDefaultDataArray", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stLWORDObjectDefaultDataImage_Type);
                        if (HostPara != null)
                        {
                            // Joins the default values into an IEC array literal: values a, b, c
                            // give "[a,b,c]", and an empty list gives "[]".
                            StringBuilder sb = new StringBuilder("[");
                            for (int n = 0; n < od_Def.lLWORDObjectDefaultDataImage_Values.Count; n++)
                            {
                                sb.Append(od_Def.lLWORDObjectDefaultDataImage_Values[n]);
                                if (n < od_Def.lLWORDObjectDefaultDataImage_Values.Count - 1)
                                    sb.Append(",");
                            }
                            sb.Append("]");
                            HostPara.Value = sb.ToString();
                        }
                    }

                    // only needed for non third party stacks
                    if (!options.ThirdPartyStack)
                    {
                        if (!string.IsNullOrEmpty(od_Def.stRPDOCtx_Type))
                            UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_RPDO_CTX_ARRAY, "RPDOCtx_Array", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stRPDOCtx_Type);
                        if (!string.IsNullOrEmpty(od_Def.stTPDOCtx_Type))
                            UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_TPDO_CTX_ARRAY, "TPDOCtx_Array", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stTPDOCtx_Type);
                        if (!string.IsNullOrEmpty(od_Def.stHeartbeatConsumerCtx_Type))
                            UnsafeConToModify.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMING_CTX_ARRAY, "HeartbeatConsumer_Array", AccessRight.Read, AccessRight.Read, ChannelType.None, od_Def.stHeartbeatConsumerCtx_Type);
                    }
                }

                //save offline information
                ODOfflineInfo OffInfo = new ODOfflineInfo();
                // Offline info is taken from the dictionary after the PDO and mapping updates
                // above. It is written so that LoadFromUnsafeConfig can restore names, types and
                // limits.
                OffInfo.LoadInfoFromOD(this);
                OffInfo.SaveToConfig(UnsafeConToModify);

                // update branched IO Channels from configuration from updated od info
                UpdateIOChannels(UnsafeConToModify);
            }
            catch
            { }
        }

        /// <summary>
        /// Clears the IEC variable of every simple object when the connector options do not support
        /// variable mapping; otherwise it changes nothing. A top-level object that is neither
        /// structured nor simple throws, which aborts the rest of SaveToUnsafeConfig through its
        /// catch.
        /// </summary>
        private void UpdateVariableMappings(ConfiguratorOptions options)
        {
            if (!options.SupportVariableMapping)
            {
                foreach (IODObject objOD in this)
                {
                    if (objOD is IStructuredObject)
                    {
                        foreach (ISimpleObject objSub in (objOD as IStructuredObject).SubObjectList)
                        {
                            objSub.IECVariable = string.Empty;
                        }
                    }
                    else if (objOD is ISimpleObject)
                    {
                        (objOD as ISimpleObject).IECVariable = string.Empty;
                    }
                    else
                        throw new InvalidOperationException("Unknown OD Object Type!");
                }
            }
        }

        /// <summary>
        /// Builds the SRDO information from this dictionary once and uses it for every step.
        /// Channel descriptions are set first and then written to parameters. Finally, the SRDO
        /// configuration and direction parameters are written.
        /// </summary>
        private void SaveToSafeConfig(IConnector SafeConToModify)
        {
            // All bits start false, so any SRDO not marked later is stored as TX.
            BitArray SRDODirections = new BitArray(64);

            LanguageModel.IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            SRDOInfo SRDO_Info = new SRDOInfo(this);
            this.UpdateSRDOObjects(SRDO_Info);
            this.UpdateAllObjectRelatedParameters(SafeConToModify, SRDO_Info);

            CreateSrdos(SafeConToModify, SRDODirections, converter, SRDO_Info);
        }

        /// <summary>
        /// Walks every SRDO index from SRDO_BASE_IDX to SRDOMAX_IDX. A parameter whose SRDO no
        /// longer exists is removed, an existing one is reused, and a missing one is added. Length
        /// and CRC sub-index are written only for SRDOs with at least one mapping, and only those
        /// can set an RX bit. The direction parameter is then recreated from the bit array.
        /// </summary>
        private static void CreateSrdos(IConnector SafeConToModify, BitArray SRDODirections, LanguageModel.IConverterToIEC conv, SRDOInfo SRDOInfo)
        {
            for (uint uiSRDOIndex = CANopenSafetyConstants.SRDO_BASE_IDX; uiSRDOIndex <= CANopenSafetyConstants.SRDOMAX_IDX; uiSRDOIndex++)
            {
                IParameter param = null;
                // Each SRDO's configuration parameter ID is its index shifted left by
                // SRDO_INDEX_BITSHIFT.
                long objID = uiSRDOIndex << CANopenSafetyConstants.SRDO_INDEX_BITSHIFT;

                SRDOObject SRDO;
                SRDOInfo.lSRDOList.TryGetValue(uiSRDOIndex, out SRDO);

                if (SafeConToModify.HostParameterSet.Contains(objID))
                {
                    if (SRDO == null)
                        SafeConToModify.HostParameterSet.RemoveParameter(objID);
                    else
                        param = SafeConToModify.HostParameterSet.GetParameter(objID);
                }
                else
                {
                    // The parameter name shows the SRDO index formatted by the converter as a
                    // WORD.
                    if (SRDO != null)
                        param = SafeConToModify.HostParameterSet.AddParameter(objID, "SRDO " + conv.GetInteger(uiSRDOIndex, TypeClass.Word), AccessRight.Read, AccessRight.Read, ChannelType.None, CANopenSafetyConstants.SRDO_CONFIG_TYPE);
                }

                // param is non-null only when an SRDO was found, so SRDO is set whenever this
                // branch runs.
                if ((param != null) && SRDO.lMappings.Count > 0)
                {
                    SRDODirections[(int)uiSRDOIndex - CANopenSafetyConstants.SRDO_BASE_IDX] = (SRDO.AllowedInformationDirection == InformationDirection.RX);

                    SRDOMapping lastMappingEntry = SRDO.lMappings[SRDO.lMappings.Count - 1];
                    // The byte length is the end bit of the last mapping entry, rounded up to
                    // whole bytes. Example: a last mapping at start bit 24 with 8 bits gives (24 +
                    // 8 + 7) / 8 = 4.
                    uint uiLength = (lastMappingEntry.uiStartBit + lastMappingEntry.MappingPlainObject.byBitSize + 7) / 8;

                    // Only sub-elements present in the configuration type are written.
                    if (param.SubElements.Contains(CANopenSafetyConstants.SRDO_CONFIG_LENGTH))
                        param[CANopenSafetyConstants.SRDO_CONFIG_LENGTH].Value = conv.GetInteger(uiLength, TypeClass.Byte);
                    // The CRC sub-index is the SRDO's position plus one, so the first SRDO gets 1.
                    if (param.SubElements.Contains(CANopenSafetyConstants.SRDO_CONFIG_CRCSUBINDEX))
                        param[CANopenSafetyConstants.SRDO_CONFIG_CRCSUBINDEX].Value = conv.GetInteger(uiSRDOIndex - CANopenSafetyConstants.SRDO_BASE_IDX + 1, TypeClass.Byte);
                }
            }

            // Packs the 64 bits into two DWORDs: the first covers SRDOs base to base+31, the
            // second base+32 to base+63. They are written as the two-element array literal that
            // LoadFromSafeConfig parses.
            byte[] ui64 = new byte[8];
            SRDODirections.CopyTo(ui64, 0);
            uint n = BitConverter.ToUInt32(ui64, 0);
            uint n2 = BitConverter.ToUInt32(ui64, 4);

            // Removed and added again rather than updated, so the parameter always has the current
            // type.
            SafeConToModify.HostParameterSet.RemoveParameter(CANopenSafetyConstants.SRDO_DIRECTION_ID);
            IParameter directionParam = SafeConToModify.HostParameterSet.AddParameter(CANopenSafetyConstants.SRDO_DIRECTION_ID, "SRDO Direction", AccessRight.Read, AccessRight.Read, ChannelType.None, CANopenSafetyConstants.SRDO_DIRECTION_TYPE);
            directionParam.Value = "[" + conv.GetInteger(n, TypeClass.DWord) + ", " + conv.GetInteger(n2, TypeClass.DWord) + "]";
        }

        /// <summary>
        /// Rewrites object-related parameters without SRDO information. SaveToUnsafeConfig calls it
        /// as its last step.
        /// </summary>
        public void UpdateIOChannels(IConnector conToModify)
        {
            //Direction should be known to the conToModify, so we pass null for SRDO_Info here
            this.UpdateAllObjectRelatedParameters(conToModify, null);
        }


        /// <summary>
        /// Performs a mark and sweep of object-related host parameters. The map for the connector's
        /// kind is swapped for an empty one, and every simple object, top-level or sub-object,
        /// writes its parameters and records their IDs. Any ID from the previous map that was not
        /// recorded again is removed from the connector. Object data parameters are written only
        /// for unsafe connectors, and SRDO_Info is used when safe channels are written.
        /// </summary>
        public void UpdateAllObjectRelatedParameters(IConnector conToModify, SRDOInfo SRDO_Info)
        {
            bool bisSafe = false;
            if (conToModify.ModuleType == CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE)
                bisSafe = true;

            Dictionary<long, ISimpleObject> dtNewParameters = new Dictionary<long, ISimpleObject>();
            Dictionary<long, ISimpleObject> dtParameters;
            if (bisSafe)
            {
                dtParameters = _dtObjectRelatedSafetyParameters;
                // Swapped before writing, so the field already collects the new IDs as they are
                // added.
                _dtObjectRelatedSafetyParameters = dtNewParameters;
            }
            else
            {
                dtParameters = _dtObjectRelatedParameters;
                _dtObjectRelatedParameters = dtNewParameters;
            }

            foreach (IODObject objOD in _lIODObjects.Values)
            {
                if (objOD is IStructuredObject)
                {
                    foreach (ISimpleObject objSub in (objOD as IStructuredObject).SubObjectList)
                    {
                        UpdateIOChannel(conToModify, objSub, SRDO_Info, dtNewParameters);
                        if (!bisSafe)
                            UpdateObjectParameters(conToModify, objSub, dtNewParameters);
                    }
                }
                else
                {
                    UpdateIOChannel(conToModify, objOD as ISimpleObject, SRDO_Info, dtNewParameters);
                    if (!bisSafe)
                        UpdateObjectParameters(conToModify, objOD as ISimpleObject, dtNewParameters);
                }
            }

            //remove all no longer used control/status/data objects from oc
            foreach (long lID in dtParameters.Keys)
            {
                // An ID present last time but not written now belongs to an object that lost its
                // channel or data parameter.
                if (!dtNewParameters.ContainsKey(lID))
                    conToModify.HostParameterSet.RemoveParameter(lID);
            }
        }

        /// <summary>
        /// Sets safe IO channel descriptions from SRDO mappings. Objects currently carrying a safe
        /// channel start in a reset set. Each object mapped by an SRDO, with both plain and inverse
        /// entries resolved, leaves the set, and any object still in it gets an empty channel
        /// description. Explicit SRDO directions are copied to AllowedInformationDirection and
        /// stored through SetSRDODirection.
        /// </summary>
        private void UpdateSRDOObjects(SRDOInfo SRDO_Info)
        {
            if (_bInUpdateSRDOObjects)
                return;

            try
            {
                _bInUpdateSRDOObjects = true;

                HashSet<ISimpleObject> setSOToReset = new HashSet<ISimpleObject>(_dtObjectRelatedSafetyParameters.Values);
                // Removes the null placeholder registered by LoadFromSafeConfig.
                setSOToReset.Remove(null);
                foreach (SRDOObject SRDO in SRDO_Info.lSRDOList.Values)
                {
                    ChannelType type = ChannelType.None;
                    if (SRDO.InformationDirection != InformationDirection.NONE)
                    {
                        SRDO.AllowedInformationDirection = SRDO.InformationDirection;
                        SetSRDODirection(SRDO.uiIndex, SRDO.AllowedInformationDirection);
                    }
                    // RX maps to an input channel and TX to an output channel; any other direction
                    // leaves None.
                    if (SRDO.AllowedInformationDirection == InformationDirection.RX)
                        type = ChannelType.Input;
                    else if (SRDO.AllowedInformationDirection == InformationDirection.TX)
                        type = ChannelType.Output;

                    foreach (SRDOMapping mapping in SRDO.lMappings)
                    {
                        if (mapping.MappingPlainObject.MappedObj != null && mapping.MappingInverseObject.MappedObj != null)
                        {
                            // Objects owned by SafeIORange keep their existing channel. Others get
                            // a fresh default channel of the SRDO's type, with their variable
                            // mappings copied back so user mappings survive.
                            if (mapping.MappingPlainObject.MappedObj.Owner != ObjectOwner.SafeIORange)
                            {
                                var varMapping = mapping.MappingPlainObject.MappedObj.IoChannelDescription.VariableMapping;
                                var subvarMapping = mapping.MappingPlainObject.MappedObj.IoChannelDescription.SubVariableMapping;
                                mapping.MappingPlainObject.MappedObj.CreateDefaultIoChannel(type, true);
                                mapping.MappingPlainObject.MappedObj.IoChannelDescription.VariableMapping = varMapping;
                                mapping.MappingPlainObject.MappedObj.IoChannelDescription.SubVariableMapping = subvarMapping;
                            }
                            if (setSOToReset.Contains(mapping.MappingPlainObject.MappedObj))
                                setSOToReset.Remove(mapping.MappingPlainObject.MappedObj);
                        }
                    }
                }

                foreach (ISimpleObject SOToReset in setSOToReset)
                {
                    // Objects no longer mapped by any SRDO lose their safe channel, so the sweep
                    // removes their parameters on the next write.
                    SOToReset.IoChannelDescription = new IoChannelDescription();
                }
            }
            finally
            {
                _bInUpdateSRDOObjects = false;
            }
        }

        /// <summary>
        /// Derives unsafe IO channels from PDO mappings. It first collects user or unspecified
        /// objects that were flagged as PDO-mapped or have an unsafe IO channel parameter, and
        /// clears the PDOMapping flag on simple objects. Every object in a receive PDO then gets an
        /// input channel and every one in a transmit PDO an output channel, keeping variable
        /// mappings and setting the flag again. Collected objects no longer mapped lose their
        /// channel description.
        /// </summary>
        private void UpdatePDOObjects()
        {
            try
            {
                // Held in update mode, so the many flag and channel changes raise no events until
                // the end.
                this.BeginUpdate();

                // Get a set of objects which are possibly PDO mapped
                HashSet<ISimpleObject> pdoMappableObjects = new HashSet<ISimpleObject>();
                foreach (IODObject objOD in _lIODObjects.Values)
                {
                    if (objOD is IStructuredObject)
                    {
                        foreach (ISimpleObject objSub in (objOD as IStructuredObject).SubObjectList)
                        {
                            // The owner test uses the structured parent's owner, while the flag is
                            // cleared on every sub-object.
                            if (objOD.Owner == ObjectOwner.User || objOD.Owner == ObjectOwner.UNSPECIFIED)
                            {
                                if (objSub.PDOMapping)
                                    pdoMappableObjects.Add(objSub);
                            }
                            objSub.PDOMapping = false;
                        }
                    }
                    else
                    {
                        if ((objOD as ISimpleObject) != null)
                        {
                            if (objOD.Owner == ObjectOwner.User || objOD.Owner == ObjectOwner.UNSPECIFIED)
                            {
                                if ((objOD as ISimpleObject).PDOMapping)
                                    pdoMappableObjects.Add(objOD as ISimpleObject);
                            }
                        }
                        if ((objOD as ISimpleObject) != null)
                            (objOD as ISimpleObject).PDOMapping = false;
                    }
                }

                // include objects that have an io channel
                foreach (KeyValuePair<long, ISimpleObject> pair in _dtObjectRelatedParameters)
                {
                    uint uiIndex; int iSubIndex;
                    if (ParameterHelper.DecodeObjectRelatedParamId(pair.Key, false, out uiIndex, out iSubIndex) == ObjectRelatedParamType.UNSAFE_IO_CHANNEL)
                    {
                        ISimpleObject so = pair.Value;
                        if (so.Owner == ObjectOwner.User || so.Owner == ObjectOwner.UNSPECIFIED)
                            pdoMappableObjects.Add(so);
                    }
                }

                // Built after the flags were cleared, from the mapping objects currently in the
                // dictionary.
                PDOInfo PDO_Info = new PDOInfo(this);

                foreach (PDOObject objPDO in PDO_Info.lRxPDOList.Values)
                {
                    foreach (PDOMappingEntry mappingEntry in objPDO.lMappings)
                    {
                        if (mappingEntry.MappedObj != null)
                        {
                            if (mappingEntry.MappedObj.Owner == ObjectOwner.User || mappingEntry.MappedObj.Owner == ObjectOwner.UNSPECIFIED)
                            {
                                var varMapping = mappingEntry.MappedObj.IoChannelDescription.VariableMapping;
                                var subvarMapping = mappingEntry.MappedObj.IoChannelDescription.SubVariableMapping;
                                mappingEntry.MappedObj.CreateDefaultIoChannel(ChannelType.Input, false);
                                mappingEntry.MappedObj.IoChannelDescription.VariableMapping = varMapping;
                                mappingEntry.MappedObj.IoChannelDescription.SubVariableMapping = subvarMapping;
                                if (pdoMappableObjects.Contains(mappingEntry.MappedObj))
                                    pdoMappableObjects.Remove(mappingEntry.MappedObj);
                            }
                            // The flag is set for every mapped object, whatever its owner; only
                            // the channel rebuild is limited to user or unspecified objects.
                            mappingEntry.MappedObj.PDOMapping = true;
                        }
                    }
                }

                foreach (PDOObject objPDO in PDO_Info.lTxPDOList.Values)
                {
                    foreach (PDOMappingEntry mappingEntry in objPDO.lMappings)
                    {
                        if (mappingEntry.MappedObj != null)
                        {
                            // For transmit PDOs, the owner test reads the mapping entry's eOwner.
                            if (mappingEntry.eOwner == ObjectOwner.User || mappingEntry.eOwner == ObjectOwner.UNSPECIFIED)
                            {
                                var varMapping = mappingEntry.MappedObj.IoChannelDescription.VariableMapping;
                                var subvarMapping = mappingEntry.MappedObj.IoChannelDescription.SubVariableMapping;
                                mappingEntry.MappedObj.CreateDefaultIoChannel(ChannelType.Output, false);
                                mappingEntry.MappedObj.IoChannelDescription.VariableMapping = varMapping;
                                mappingEntry.MappedObj.IoChannelDescription.SubVariableMapping = subvarMapping;
                                if (pdoMappableObjects.Contains(mappingEntry.MappedObj))
                                    pdoMappableObjects.Remove(mappingEntry.MappedObj);
                            }
                            mappingEntry.MappedObj.PDOMapping = true;
                        }
                    }
                }

                // Objects that lost all PDO mappings get an empty channel description, so the next
                // sweep drops their IO channel parameter.
                foreach (ISimpleObject objSO in pdoMappableObjects)
                {
                    objSO.IoChannelDescription = new IoChannelDescription();
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Writes an object data parameter, in the ObjectData section, only for VISIBLE_STRING
        /// objects and records its ID; other data types write nothing. The name comes from index
        /// and sub-index: index 0x2001 with sub-index 3 gives "2001sub03_Data", and a negative
        /// sub-index shows as 00.
        /// </summary>
        private void UpdateObjectParameters(IConnector conToModify, ISimpleObject obj, Dictionary<long, ISimpleObject> dtNewParameters)
        {
            //Data Parameter
            if (obj.DataType == DataTypes.VISIBLE_STRING)
            {
                long lIDData = ParameterHelper.EncodeObjectRelatedParamId(ObjectRelatedParamType.OBJECT_DATA, obj.Index, obj.SubIndex);
                string stDataName = obj.Index.ToString("X4") + "sub" + (obj.SubIndex > 0 ? obj.SubIndex : 0).ToString("X2") + "_Data";

                /* std:ARRAY[0..1] OF STRING[<objlength>] */
                string stDataType = "std:ARRAY[0..{0}] OF STRING{1}";
                string stInit = "[{0}]";

                string defaultValue = obj.IECDefaultValue;

                // With a mapped IEC variable or constant access, the parameter is one string sized
                // to DefaultValue: "abc" gives std:ARRAY[0..0] OF STRING(3). Otherwise it is two
                // strings with no length given, both initialised with the IEC default, for example
                // [d,d].
                if (!string.IsNullOrWhiteSpace(obj.IECVariable) || obj.AccessType == AccessTypes.ACCESS_CONST)
                    stDataType = string.Format(stDataType, 0, "(" + obj.DefaultValue.Length.ToString() + ")");
                else
                {
                    stDataType = string.Format(stDataType, 1, string.Empty);
                    defaultValue = defaultValue + "," + defaultValue;
                }

                stInit = string.Format(stInit, defaultValue);

                // The ObjectData section is found or created at top level, with a null parent.
                IParameterSection section = ParameterHelper.GetOrCreateSection(conToModify.HostParameterSet as IParameterSet2, null, "ObjectData");
                ParameterHelper.UpdateParameter(conToModify, section, lIDData, stDataName, stDataType, stInit, ChannelType.None, AccessRight.Read, AccessRight.Read, string.Empty);

                dtNewParameters.Add(lIDData, obj);
            }
        }

        /// <summary>
        /// Writes one IO channel parameter for an object and records its ID. Objects whose channel
        /// safety flag does not match the connector kind, or whose channel type is None, are
        /// skipped. Safe channels are keyed by the location of their SRDO mapping entry and also
        /// get their bit range in DriverSpecific. Unsafe channels are keyed by the object's own
        /// index and sub-index.
        /// </summary>
        private static void UpdateIOChannel(IConnector conToModify, ISimpleObject obj, SRDOInfo SRDO_Info, Dictionary<long, ISimpleObject> dtNewParameters)
        {
            bool bIsSafe = conToModify.ModuleType == CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE;

            SRDOMapping mapping = null;
            // Checked first, so an unsafe channel is never written to a safety connector and vice
            // versa.
            if (bIsSafe != obj.IoChannelDescription.Safety)
                return;
            if (obj.IoChannelDescription.IOChannelType == ChannelType.None)
                return;

            long objID;
            IParameterSection sec = null;
            // The channel's section chain, if any, is created in the parameter set first.
            if (obj.IoChannelDescription.Section != null)
                sec = CreateSection(conToModify.HostParameterSet as IParameterSet2, obj.IoChannelDescription.Section);

            if (bIsSafe)
            {
                // A negative sub-index is looked up as 0.
                mapping = SRDO_Info.GetMapping(obj.Index, (byte)(obj.SubIndex >= 0 ? obj.SubIndex : 0));
                objID = ParameterHelper.EncodeObjectRelatedParamId(ObjectRelatedParamType.SAFE_IO_CHANNEL, mapping.MappingPlainObject.PDOMappingObj.Index, mapping.MappingPlainObject.PDOMappingObj.SubIndex);
            }
            else
                objID = ParameterHelper.EncodeObjectRelatedParamId(ObjectRelatedParamType.UNSAFE_IO_CHANNEL, obj.Index, obj.SubIndex);

            // Creates or updates the parameter with read-write access and the channel's name, type
            // and description; no initial value is given.
            IParameter param = ParameterHelper.UpdateParameter(conToModify, sec, objID, obj.IoChannelDescription.stName, obj.IoChannelDescription.stDataType, string.Empty, obj.IoChannelDescription.IOChannelType, AccessRight.ReadWrite, AccessRight.ReadWrite, obj.IoChannelDescription.stDescription);

            if (obj.IoChannelDescription.VariableMapping != null
                && !(string.IsNullOrEmpty(obj.IoChannelDescription.VariableMapping.stVariable)))
            {
                // A mapping is added only when the parameter has none, so an existing mapping is
                // kept. The default variable is updated on every call when supported.
                if (param.IoMapping.VariableMappings.Count == 0)
                    param.IoMapping.VariableMappings.AddMapping(obj.IoChannelDescription.VariableMapping.stVariable, obj.IoChannelDescription.VariableMapping.bCreateVariable);

                if (param.IoMapping.VariableMappings[0] is IVariableMapping2)
                    (param.IoMapping.VariableMappings[0] as IVariableMapping2).DefaultVariable = obj.IoChannelDescription.VariableMapping.stDefaultVariable;
            }


            // Sub-mappings are matched to sub-elements by position. Sub-elements beyond the list,
            // and null entries, are left as they are.
            if (param.HasSubElements
                && obj.IoChannelDescription.SubVariableMapping != null
                && obj.IoChannelDescription.SubVariableMapping.Count > 0)
            {
                int subindex = 0;
                foreach (IDataElement subelement in param.SubElements)
                {

                    if (subindex < obj.IoChannelDescription.SubVariableMapping.Count)
                    {
                        VariableMapping subMapping = obj.IoChannelDescription.SubVariableMapping[subindex];
                        if (subMapping != null)
                        {
                            if (subelement.IoMapping.VariableMappings.Count == 0)
                                subelement.IoMapping.VariableMappings.AddMapping(subMapping.stVariable, subMapping.bCreateVariable);

                            if (subelement.IoMapping.VariableMappings[0] is IVariableMapping2)
                                (subelement.IoMapping.VariableMappings[0] as IVariableMapping2).DefaultVariable = subMapping.stDefaultVariable;
                        }

                    }
                    subindex++;
                }
            }

            if (bIsSafe)
            {
                LanguageModel.IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                IParameter13 param13 = param as IParameter13;
                uint uiStartBit = mapping.uiStartBit;
                // Packs the end bit into bits 8 and up and the start bit into the low bits.
                // Example: start 16 with 8 bits gives end 23, so (23 << 8) + 16 = 0x1710.
                uint uiEndBit = ((uiStartBit + mapping.MappingPlainObject.byBitSize - 1) << 8) + uiStartBit;
                if (param13 != null)
                    param13.DriverSpecific = converter.GetInteger(uiEndBit, TypeClass.DWord);
            }

            // Recorded so the sweep in UpdateAllObjectRelatedParameters keeps this parameter.
            dtNewParameters.Add(objID, obj);
        }

        /// <summary>
        /// Creates the parent chain root-first by recursion, then gets or creates this section
        /// under its parent, so nested sections map one to one. A description is copied when the
        /// section supports it.
        /// </summary>
        private static IParameterSection CreateSection(IParameterSet2 paramset, IParameterSection section)
        {
            IParameterSection paramSec = null;
            if (section.Section != null)
                paramSec = CreateSection(paramset, section.Section);
            paramSec = ParameterHelper.GetOrCreateSection(paramset, paramSec as IParameterSection2, section.Name);
            if (section.Description != null)
                (paramSec as IParameterSection3)?.SetDescription(paramset.StringTable.CreateStringRef("", "", section.Description));
            return paramSec;
        }
        #endregion

        #region EDS Export
        /// <summary>
        /// Builds the creator string from a fixed tool prefix plus this assembly's name and
        /// version; it is used for both CreatedBy and ModifiedBy.
        /// </summary>
        private string GetCreatorInfo()
        {
            AssemblyName objAssemblyName = Assembly.GetAssembly(this.GetType()).GetName();
            return string.Format("ELREVIA V3.X, {0}, V{1}", objAssemblyName.Name, objAssemblyName.Version);
        }

        /// <summary>
        /// Writes the EDS to the given stream; disposing the StreamWriter also closes the stream.
        /// Any failure, in building or in writing, returns false instead of throwing.
        /// </summary>
        public bool Export(string stFileName, System.IO.Stream stream, string stVendorName, string stProductName, bool bIsSafety)
        {
            try
            {
                // The using block disposes the writer even when Write throws.
                using (var writer = new StreamWriter(stream))
                {
                    IniFile file = CreateIniFile(stFileName, stVendorName, stProductName, bIsSafety);
                    file.Write(writer);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the EDS to a file path. Only the write is guarded here: an exception while
        /// building the content propagates to the caller.
        /// </summary>
        public bool Export(string stFileName, string stVendorName, string stProductName, bool bSafety)
        {
            IniFile file = this.CreateIniFile(stFileName, stVendorName, stProductName, bSafety);

            try
            {
                //write file
                file.Write(stFileName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the EDS content in this order: comments, file info, device info, dummy usage, the
        /// three object lists, the sections from each object's Export, and, for safety devices, a
        /// tool section. Normalize is turned off before any section is added.
        /// </summary>
        private IniFile CreateIniFile(string stFileName, string stVendorName, string stProductName, bool bSafety)
        {
            IniFile file = new IniFile();
            file.Normalize = false;

            //Comments
            string stSection = "Comments";
            file.AddSection(stSection);

            file.AddEntry(stSection, "Lines", "0");

            //FileInfo
            stSection = "FileInfo";
            file.AddSection(stSection);

            // Only the file name part is stored, not the path.
            file.AddEntry(stSection, "FileName", System.IO.Path.GetFileName(stFileName));
            file.AddEntry(stSection, "FileVersion", "1");
            file.AddEntry(stSection, "FileRevision", "0");
            file.AddEntry(stSection, "EDSVersion", "4.0");
            file.AddEntry(stSection, "Description", stProductName);

            DateTime CurrentTime = DateTime.Now;
            DateTimeFormatInfo usDtfi = new CultureInfo("en-US", false).DateTimeFormat;
            // The time uses en-US formatting, so the AM/PM designator is always English; the date
            // uses a fixed pattern. Both values double as modification time and date.
            string stCreationTime = CurrentTime.ToString("hh:mmtt", usDtfi);
            string stCreationDate = CurrentTime.ToString("MM-dd-yyyy");
            file.AddEntry(stSection, "CreationTime", stCreationTime);
            file.AddEntry(stSection, "CreationDate", stCreationDate);

            string stCreator = this.GetCreatorInfo();

            file.AddEntry(stSection, "CreatedBy", stCreator);
            file.AddEntry(stSection, "ModificationTime", stCreationTime);
            file.AddEntry(stSection, "ModificationDate", stCreationDate);
            file.AddEntry(stSection, "ModifiedBy", stCreator);

            //DeviceInfo
            stSection = "DeviceInfo";
            file.AddSection(stSection);

            file.AddEntry(stSection, "VendorName", stVendorName);

            // Built from this dictionary; it supplies vendor ID, product code and revision.
            IdentityObject IODVendorID = new IdentityObject(this);

            file.AddEntry(stSection, "VendorNumber", EDSHelper.ConvertStringAsHex(IODVendorID.uiVendorID, 4));
            file.AddEntry(stSection, "ProductName", stProductName);
            file.AddEntry(stSection, "ProductNumber", EDSHelper.ConvertStringAsHex(IODVendorID.uiProductCode, 4));
            file.AddEntry(stSection, "RevisionNumber", EDSHelper.ConvertStringAsHex(IODVendorID.uiRevision, 4));

            file.AddEntry(stSection, "OrderCode", "0");
            // All listed baud rates are advertised as supported.
            file.AddEntry(stSection, "BaudRate_10", "1");
            file.AddEntry(stSection, "BaudRate_20", "1");
            file.AddEntry(stSection, "BaudRate_50", "1");
            file.AddEntry(stSection, "BaudRate_125", "1");
            file.AddEntry(stSection, "BaudRate_250", "1");
            file.AddEntry(stSection, "BaudRate_500", "1");
            file.AddEntry(stSection, "BaudRate_800", "1");
            file.AddEntry(stSection, "BaudRate_1000", "1");
            file.AddEntry(stSection, "DynamicChannelsSupported", "0");
            file.AddEntry(stSection, "GroupMessaging", "0");
            file.AddEntry(stSection, "LSS_Supported", "0");
            file.AddEntry(stSection, "Granularity", "0");
            file.AddEntry(stSection, "SimpleBootUpSlave", "0");
            file.AddEntry(stSection, "SimpleBootUpMaster", "0");

            PDOInfo pdoInfo = new PDOInfo(this);

            // Receive and transmit PDO counts come from the current mapping objects via PDOInfo.
            uint uiPDOCountTx = pdoInfo.uiNrOfTxPDOs;
            uint uiPDOCountRx = pdoInfo.uiNrOfRxPDOs;
            file.AddEntry(stSection, "NrOfRXPDO", uiPDOCountRx.ToString());
            file.AddEntry(stSection, "NrOfTXPDO", uiPDOCountTx.ToString());

            //DummyUsage
            stSection = "DummyUsage";
            file.AddSection(stSection);
            // All dummy types are declared unused.
            file.AddEntry(stSection, "Dummy0001", "0");
            file.AddEntry(stSection, "Dummy0002", "0");
            file.AddEntry(stSection, "Dummy0003", "0");
            file.AddEntry(stSection, "Dummy0004", "0");
            file.AddEntry(stSection, "Dummy0005", "0");
            file.AddEntry(stSection, "Dummy0006", "0");
            file.AddEntry(stSection, "Dummy0007", "0");

            //MandatoryObjects
            stSection = "MandatoryObjects";
            file.AddSection(stSection);
            // Counted first because the count entry precedes the numbered list. Numbering then
            // runs from 1 with no gaps: with only the error register and identity object present,
            // they become entries 1 and 2.
            uint uiMandatoryCount = 0;
            if (_lIODObjects.ContainsKey((uint)ObjectType.DEVICE_TYPE_OBJECT))
                uiMandatoryCount++;
            if (_lIODObjects.ContainsKey((uint)ObjectType.ERROR_REGISTER))
                uiMandatoryCount++;
            if (_lIODObjects.ContainsKey((uint)ObjectType.IDENTITY_OBJECT))
                uiMandatoryCount++;
            file.AddEntry(stSection, "SupportedObjects", uiMandatoryCount.ToString());

            // Numbering restarts at 1 for each list section.
            uint uiObjectCount = 1;
            if (_lIODObjects.ContainsKey((uint)ObjectType.DEVICE_TYPE_OBJECT))
            {
                file.AddEntry(stSection, uiObjectCount.ToString(), "0x" + ((uint)ObjectType.DEVICE_TYPE_OBJECT).ToString("X4"));
                uiObjectCount++;
            }
            if (_lIODObjects.ContainsKey((uint)ObjectType.ERROR_REGISTER))
            {
                file.AddEntry(stSection, uiObjectCount.ToString(), "0x" + ((uint)ObjectType.ERROR_REGISTER).ToString("X4"));
                uiObjectCount++;
            }
            if (_lIODObjects.ContainsKey((uint)ObjectType.IDENTITY_OBJECT))
                file.AddEntry(stSection, uiObjectCount.ToString(), "0x" + ((uint)ObjectType.IDENTITY_OBJECT).ToString("X4"));

            //OptionalObjects
            uint uiOptionalCount = 0;
            // Counts with the same filter as the listing below. It covers indexes from one above
            // ERROR_REGISTER through 0x1FFF and from 0x6000 through 0xFFFF, excluding
            // IDENTITY_OBJECT, which is listed as mandatory.
            foreach (IODObject objOD in _lIODObjects.Values.Cast<IODObject>().Where(obj =>
                    ((obj.Index >= (uint)ObjectType.ERROR_REGISTER + 1 && obj.Index <= 0x1FFF)
                    || (obj.Index >= 0x6000 && obj.Index <= 0xFFFF))
                    && !(obj.Index == (uint)ObjectType.IDENTITY_OBJECT)))
            {
                uiOptionalCount++;
            }

            stSection = "OptionalObjects";
            file.AddSection(stSection);
            file.AddEntry(stSection, "SupportedObjects", uiOptionalCount.ToString());
            uiObjectCount = 1;
            foreach (IODObject objOD in _lIODObjects.Values.Cast<IODObject>().Where(obj =>
                    ((obj.Index >= (uint)ObjectType.ERROR_REGISTER + 1 && obj.Index <= 0x1FFF)
                    || (obj.Index >= 0x6000 && obj.Index <= 0xFFFF))
                    && !(obj.Index == (uint)ObjectType.IDENTITY_OBJECT)))
            {
                file.AddEntry(stSection, uiObjectCount.ToString(), EDSHelper.ConvertStringAsHex(objOD.Index, 4));
                uiObjectCount++;
            }

            //ManufacturerObjects
            uint uiManufacturerCount = 0;
            // Covers the manufacturer-specific range 0x2000 to 0x5FFF, counted here and listed
            // below with the same bounds.
            foreach (IODObject objOD in _lIODObjects.Values)
            {
                if (objOD.Index >= 0x2000 && objOD.Index <= 0x5FFF)
                    uiManufacturerCount++;
            }

            stSection = "ManufacturerObjects";
            file.AddSection(stSection);
            file.AddEntry(stSection, "SupportedObjects", uiManufacturerCount.ToString());

            uiObjectCount = 1;
            foreach (IODObject objOD in _lIODObjects.Values.Cast<IODObject>().Where(obj =>
                (obj.Index >= 0x2000) && (obj.Index <= 0x5FFF)))
            {
                file.AddEntry(stSection, uiObjectCount.ToString(), EDSHelper.ConvertStringAsHex(objOD.Index, 4));
                uiObjectCount++;
            }

            // Objects export their own sections in ascending index order, the SortedList order.
            foreach (IODObject objOD in _lIODObjects.Values)
                objOD.Export(file);

            // A safety export adds a single tool entry that flags the device as a safety device.
            if (bSafety)
            {
                string stSectionTools = "Tools";
                string stSectionTool = "Tool1";
                file.AddSection(stSectionTools);
                file.AddEntry(stSectionTools, "Items", "1");
                file.AddSection(stSectionTool);
                file.AddEntry(stSectionTool, "Name", "ELREVIA");
                file.AddEntry(stSectionTool, "IsSafetyDevice", "1");
            }

            // Stores the target file name in the ini object before returning it.
            file.WriteFileName(stFileName);
            return file;
        }
        #endregion
    }
}
