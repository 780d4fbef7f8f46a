/*
 * Holds an object-dictionary entry of type DEFSTRUCT, ARRAY or RECORD, which owns a sorted map of
 * SimpleObject sub-objects keyed by subindex. It is built from explicit values or from a database
 * entry. For a database entry, the children are filtered and, for arrays, filled up to subindex
 * 254, and subindex 0 is set to the highest subindex kept. The map is exposed through
 * OD_SubObjectList wrappers that share it, and the dictionary and owner set here are pushed down
 * to every sub-object. Index changes go through the attached CANObjectDictionary and raise its
 * events.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary {
    /// <summary>
    /// Implementation for structured objects
    /// </summary>
    public class StructuredObject : IStructuredObject {
        #region Attributes
        private string _stParameterName = string.Empty;
        private uint _uiIndex = 0;
        private ObjectTypes _eObjectType;
        private ObjectAccessTypes _eObjFlags= 0;
        private ObjectOwner _Owner;
        /// <summary>
        /// Keyed by subindex and kept in ascending order. Each entry's Parent points back here, and
        /// each sub-object takes its index from this object.
        /// </summary>
        private SortedList<uint, SimpleObject> _liSubIndex = new SortedList<uint, SimpleObject>();     
        private CANObjectDictionary _OD = null;
        #endregion

        #region Const
        /// <summary>
        /// Constructor for a new structured object
        /// </summary>
        /// <param name="stParameterName">parameter name</param>
        /// <param name="uiIndex">index of the object</param>
        /// <param name="eObjectType">objecttype</param>
        /// <param name="owner">owner of this object</param>
        public StructuredObject(string stParameterName, uint uiIndex, ObjectTypes eObjectType, ObjectOwner owner) {
            // Goes through the setters, so ObjectType is checked. _OD is still null, so no events
            // fire.
            ParameterName = stParameterName;
            Index = uiIndex;
            ObjectType = eObjectType;
            Owner = owner;
        }

        /// <summary>
        /// constructor for a structured object with given database entry
        /// </summary>
        /// <param name="owner">owner of this object</param>
        /// <param name="DatabaseEntry">data base entry for defaults</param>
        public StructuredObject(CODBEntry DatabaseEntry, ObjectOwner owner, bool bOnlyMandatorySubObjects) {
            SimpleObject firstsubObject = null;
            CODBEntry firstsubDBEntry = null;
            // Tracks the highest subindex actually kept, which sets the subindex 0 default. It
            // stays -1 if nothing is kept.
            int iMaxSubIndex=-1;

            _Owner = owner;
            _uiIndex = DatabaseEntry.uiIndex;
            _stParameterName = DatabaseEntry.stParameterName;
            _eObjectType = ObjectTypesExtension.ParseString(DatabaseEntry.stObjectType);
            // prevents from exceptions with erroneous data bases
            // if subentry 001 exists, add the missing subentries up to 254 by cloning its attributes
            if (_eObjectType == ObjectTypes.ARRAY && DatabaseEntry.lChilds.ContainsKey(1)) {
                // The entry is cloned before filling, so the caller's database entry is not
                // extended. Example: an ARRAY with children 0, 1 and 2 gains copies of child 1 for
                // subindices 3 to 254, each marked OPTIONAL.
                DatabaseEntry = DatabaseEntry.Clone() as CODBEntry;
                if (DatabaseEntry != null) {
                    CODBEntry sub001 = DatabaseEntry.lChilds[1];
                    for (uint i = 1; i <= 254; ++i) {
                        if (!DatabaseEntry.lChilds.ContainsKey(i)) {
                            CODBEntry clonedEntry = sub001.Clone() as CODBEntry;
                            if (clonedEntry != null) {
                                clonedEntry.iSubIndex = (int)i;
                                clonedEntry.eObjectKind = ObjectKind.OPTIONAL;
                                DatabaseEntry.lChilds.Add(i, clonedEntry);
                            }
                        }
                    }
                }
            }

            if(DatabaseEntry != null ) {
                foreach (CODBEntry childObject in DatabaseEntry.lChilds.Values) {
                    bool add = true;
                    // Sub-entries of 0x1600–0x17FF or 0x1A00–0x1BFF other than subindex 0 are
                    // dropped when their default is empty.
                    if ((childObject.uiIndex >= 0x1600 && childObject.uiIndex <= 0x17ff || childObject.uiIndex >= 0x1a00 && childObject.uiIndex <= 0x1bff) && childObject.iSubIndex != 0 && (childObject.stDefaultValue == string.Empty))
                        // remove mappable parameter not supported by devices
                        add = false;
                    // With bOnlyMandatorySubObjects, OPTIONAL children are skipped, except
                    // subindex 0 of an ARRAY. The filled-in array copies are OPTIONAL, so none of
                    // them survive this filter.
                    if (add && bOnlyMandatorySubObjects && childObject.eObjectKind == ObjectKind.OPTIONAL && (ObjectType != ObjectTypes.ARRAY || childObject.iSubIndex != 0))
                        // not for ARRAY object with subindex 0 since this is just a dummy entry
                        add = false;
                    if (add) {
                        // Parent and the map are filled in directly. OD is not set yet, so no
                        // added events are raised.
                        SimpleObject obj = new SimpleObject(childObject, owner);
                        obj.Parent = this;
                        _liSubIndex.Add((uint)childObject.iSubIndex, obj);
                        if (obj.SubIndex == 0) {
                            firstsubObject = obj;
                            firstsubDBEntry = childObject;
                        }
                        if (obj.SubIndex > iMaxSubIndex)
                            iMaxSubIndex = obj.SubIndex;
                    }
                }
            }

            // Unless its attribute is EMPTY or CONSTANT, subindex 0 gets the highest kept subindex
            // as two hex digits. Example: with subindices 0 to 5 kept it becomes "0x05", and a
            // fully filled array gives "0xFE".
            if (firstsubObject != null && firstsubDBEntry.eDefaultValueAttribute != ValueAttribute.EMPTY && firstsubDBEntry.eDefaultValueAttribute != ValueAttribute.CONSTANT)
                firstsubObject.DefaultValue = String.Format("0x{0:X2}", iMaxSubIndex);
        }

        #endregion

        /// <summary>
        /// Called on an object change.
        /// </summary>
        private void OnObjectChanged() {
            // Changes are reported only while the object is attached to a dictionary.
            if (_OD != null)
                _OD.OnODObjectChanged(new ODObjectEventArgs(this));
        }

        #region IODObject implementation
        /// <summary>
        /// Name of the parameter
        /// </summary>
        public string ParameterName {
            get { return _stParameterName; }
            set {
                _stParameterName = value;
                OnObjectChanged();
            }
        }
        /// <summary>
        /// Index of the object
        /// </summary>
        public uint Index {
            get { return _uiIndex; }
            set {
                bool bAddressChanged= false;
                // The dictionary is told before _uiIndex changes. Sub-objects read their index
                // from this object, so they follow the new value without being touched.
                if (_OD != null && value != _uiIndex) {
                    _OD.ChangeObjectIndex(this, value);
                    bAddressChanged = true;
                }
                _uiIndex = value;
                if (bAddressChanged) {
                    _OD.OnODObjectAddressChanged(new ODObjectEventArgs(this));
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// SubIndex is always -1 due to that is an object with multiple accesss.
        /// </summary>
        public int SubIndex {
            get {
                return -1;
            }
            set {
                throw new NotImplementedException("Changing SubIndex of a structured object is not possible!");
            }
        }

        /// <summary>
        /// Type of the object
        /// </summary>
        public ObjectTypes ObjectType {
            get { return _eObjectType; }
            set {
                if (value != ObjectTypes.DEFSTRUCT && value != ObjectTypes.ARRAY && value != ObjectTypes.RECORD)
                    throw new ArgumentException("No valid Object Type!");
                _eObjectType = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Access of the object
        /// </summary>
        public ObjectAccessTypes ObjFlags {
            get { return _eObjFlags; }
            set {
                _eObjFlags= value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Each call wraps the same map in a fresh list object. The wrapper holds no state of its
        /// own, so every change lands in _liSubIndex.
        /// </summary>
        internal OD_SubObjectList InternalSubObjectList {
            get {
                return new OD_SubObjectList(this, _liSubIndex);
            }
        }

        /// <summary>
        /// Reference to a subobjectlist
        /// </summary>
        public IODSubObjectList SubObjectList {
            get {
                return InternalSubObjectList;
            }
        }
        #endregion

        #region IStructuredObject Members
        /// <summary>
        /// writes the object to a iniFile
        /// </summary>
        /// <param name="iniFile">The ini file to which the object should be written</param>
        public void Export(IniFile iniFile) {
            string stIndex = _uiIndex.ToString("X");
            iniFile.AddSection(stIndex);
            // SubNumber is the count of sub-objects, not the highest subindex: subindices 0, 1 and
            // 5 give 3. The sub-object sections follow in ascending subindex order.
            iniFile.AddEntry(stIndex, "SubNumber", _liSubIndex.Count.ToString());
            iniFile.AddEntry(stIndex, "ParameterName", this.ParameterName);
            iniFile.AddEntry(stIndex, "ObjectType", EDSHelper.ConvertStringAsHex((uint)this.ObjectType, 2));
            if (_eObjFlags != 0)
                iniFile.AddEntry(stIndex, "ObjFlags", ((uint)this.ObjFlags).ToString());  
            foreach (SimpleObject subObject in _liSubIndex.Values) {
                subObject.Export(iniFile);
            }
        }
        #endregion

        #region IODObject members
        public ObjectOwner Owner {
            get {
                return _Owner;
            }
            set {
                if (_Owner != value) {
                    _Owner = value;
                    OnObjectChanged();
                }
                // Pushes the owner to every sub-object even when this object's own owner was
                // unchanged. Each sub-object raises its own event only if its owner differed.
                foreach (SimpleObject obj in _liSubIndex.Values) {
                    obj.Owner = value;
                }
            }
        }

        public CANObjectDictionary OD {
            get {
                return this._OD;
            }
            set {
                // Sub-objects get the dictionary before this object does. Setting it raises no
                // change event.
                foreach (SimpleObject obj in _liSubIndex.Values) {
                    obj.OD = value;
                }
                this._OD = value;
            }
        }
        #endregion


        #region IComparable Members
        /// <summary>
        /// Orders only by Index. Anything at the same index, or anything that is not an IODObject,
        /// compares as equal.
        /// </summary>
        public int CompareTo(object obj) {
            IODObject od = obj as IODObject;
            if (od != null) {
                if (this.Index != od.Index) {
                    if (this.Index < od.Index) return -1;
                    return 1;
                }
            }
            return 0;
        }
        #endregion

        public IODObject ChangeObjectType(ObjectTypes Type) {
            if (Type == ObjectTypes.DEFSTRUCT || Type == ObjectTypes.RECORD || Type == ObjectTypes.ARRAY) {
                // Between structured types, the type changes in place and the sub-objects are
                // kept.
                ObjectType = Type;
                return this;
            }

            // Any other type becomes a SimpleObject with UNSIGNED32 data and read/write access,
            // which replaces this object in its dictionary. Sub-objects are not carried over. A
            // type that the SimpleObject ObjectType setter rejects throws here, before any
            // replacement.
            SimpleObject newObj = new SimpleObject(this.Index, this.ParameterName, Type, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW, this.Owner);
            newObj.ObjFlags = this.ObjFlags;
            this.OD.ReplaceObject(this, newObj);
            return newObj;
        }

        #region ICloneable Members

        public object Clone() {
            StructuredObject clone = this.MemberwiseClone() as StructuredObject;
            if (clone != null) {
                // The clone is detached from the dictionary and gets its own map of cloned
                // sub-objects. Each copy is re-parented to the clone and keyed by its original
                // subindex, so changes to one copy do not reach the other.
                clone._OD = null;

                if (this._liSubIndex != null) {
                    clone._liSubIndex = new SortedList<uint, SimpleObject>();
                    foreach (SimpleObject obj in this._liSubIndex.Values) {
                        SimpleObject copy = (SimpleObject)obj.Clone();
                        copy.Parent = clone;
                        clone._liSubIndex.Add((uint)obj.SubIndex, copy);
                    }
                }
            }
            return clone;
        }

        #endregion
    }
}
