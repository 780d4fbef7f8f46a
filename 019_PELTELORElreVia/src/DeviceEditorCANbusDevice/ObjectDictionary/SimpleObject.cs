/*
 * Holds one object-dictionary entry with a single value: its name, object, data and access types,
 * default value string, range, flags, owner and I/O channel mapping. It is built either from
 * explicit values or from a database entry; for database entries, fixed rules for the PDO index
 * ranges override the database's access type and default value. Once it is attached to a
 * CANObjectDictionary through OD, each setter that changes data reports to that dictionary. A
 * change to Index or SubIndex first lets the dictionary or the parent's sub-object list re-key the
 * object. As a sub-object it takes its index from its parent, and it can be replaced by a
 * structured object when its type changes.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary {
    public class SimpleObject : ISimpleObject {
        #region AttributesContructors
        private string _stParameterName = string.Empty;
        private StructuredObject _oParentObject = null;
        private ObjectTypes _eObjectType;
        private DataTypes _DataType = DataTypes.BOOLEAN;
        private AccessTypes _AccessType = new AccessTypes();
        private string _stDefaultValue = string.Empty;
        private bool _bPdoMapping = false;
        private ObjectLimits _ObjectRange = null;
        public ObjectAccessTypes _eObjectFlags = 0;
        private uint _uiIndex;
        private int _iSubIndex = -1;
        private ObjectOwner _Owner;

        #region Constructors
        /// <summary>
        /// Goes through the property setters. OD is still null here, so no change events fire, but
        /// the ObjectType setter still rejects types other than DEFTYPE, VAR, DOMAIN and NULL.
        /// SubIndex stays -1 until a list or a caller sets it.
        /// </summary>
        public SimpleObject(uint uiIndex, string stParameterName, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType, ObjectOwner owner) {
            Index = uiIndex;
            ParameterName = stParameterName;
            ObjectType = eObjectType;
            DataType = eDataType;
            AccessType = eAccessType;
            Owner = owner;
        }

        /// <summary>
        /// constructor for a simple object with given database entry
        /// </summary>
        /// <param name="owner">owner of this object</param>
        /// <param name="DatabaseEntry">data base entry for defaults</param>
        public SimpleObject(CODBEntry DatabaseEntry, ObjectOwner owner) {
            // Fields are written directly, so no change events fire and the ObjectType setter's
            // check is not applied to the parsed type.
            _Owner = owner;
            _uiIndex = DatabaseEntry.uiIndex;
            _iSubIndex = DatabaseEntry.iSubIndex;
            _stParameterName = DatabaseEntry.stParameterName;
            _bPdoMapping = DatabaseEntry.bPDOMappable;

            // A range is created when either limit is given. With both limits empty, ObjectRange
            // stays null, and Export then writes no limits.
            if (!(string.IsNullOrEmpty(DatabaseEntry.stLowLimit) && string.IsNullOrEmpty(DatabaseEntry.stHighLimit)))
                _ObjectRange = new ObjectLimits(DatabaseEntry.stLowLimit, DatabaseEntry.stHighLimit);

            _eObjectType = ObjectTypesExtension.ParseString(DatabaseEntry.stObjectType);
            // The access type chosen next ignores the database inside the three listed ranges.
            // Example: 0x1A00 becomes ACCESS_CONST, while 0x1380 and 0x13C1 fall outside the third
            // range and keep the parsed type.
            _DataType = DataTypesExtension.ParseString(DatabaseEntry.stDataType);

            //PDO related parameter have to be constant, because they are handled by
            //communucation parameters and not directly at node level.
            if ((_uiIndex >= 0x1600 && _uiIndex <= 0x17ff)
                || (_uiIndex >= 0x1a00 && _uiIndex <= 0x1bff)
                || (_uiIndex >= 0x1381 && _uiIndex <= 0x13c0))
                _AccessType = AccessTypes.ACCESS_CONST;
            else
                _AccessType = AccessTypesExtension.ParseString(DatabaseEntry.stAccessType);

            //PDO COB-IDs should have the bit 31 set meaning "PDO does exist/is valid.
            if ((_uiIndex >= 0x1404 && _uiIndex <= 0x15ff) || (_uiIndex >= 0x1804 && _uiIndex <= 0x19ff)) {
                // Only subindex 1 of 0x1404–0x15FF or 0x1804–0x19FF gets the fixed value, and the
                // early return skips every database default below. Indices 0x1400–0x1403 and
                // 0x1800–0x1803 keep their database defaults. Example: 0x1405 sub 1 becomes
                // "0x80000000".
                if (_iSubIndex == 1) {
                    _stDefaultValue = "0x80000000";
                    return;
                }
            }

            // A value is picked from the allowed values only when the attribute is LIMITED and no
            // explicit default is given. In every other case stDefaultValue is copied as it is,
            // possibly empty.
            if (DatabaseEntry.eDefaultValueAttribute == ValueAttribute.LIMITED && string.IsNullOrEmpty(DatabaseEntry.stDefaultValue)) {
                if ((_uiIndex >= 0x1400 && _uiIndex <= 0x15ff) || (_uiIndex >= 0x1800 && _uiIndex <= 0x19ff)) {
                    // Subindex 2 of 0x1400–0x15FF or 0x1800–0x19FF gets "0xFF" instead of a listed
                    // value.
                    if (_iSubIndex == 2) {
                        _stDefaultValue = "0xFF";
                        return;
                    }
                }
                // Otherwise the first listed value that is non-empty and has no '.' wins, in list
                // order. If no value qualifies, the default stays string.Empty.
                foreach (string value in DatabaseEntry.lDefaultValues)
                    if (!value.Contains('.') && !string.IsNullOrEmpty(value)) {
                        _stDefaultValue = value;
                        return;
                    }
            }
            else

                _stDefaultValue = DatabaseEntry.stDefaultValue;
        }

        /// <summary>
        /// Builds a placeholder sub-object for a subindex. Subindex 0 becomes a read-only UNSIGNED8
        /// "Highest SubIndex". A negative subindex gets a name like "Object 2000" and keeps
        /// SubIndex -1. A positive one copies a sibling from the parent when one exists, and
        /// otherwise falls back to a read-only UNSIGNED32 VAR.
        /// </summary>
        internal static SimpleObject GetDefaultObject(uint uiIndex, int iSubIndex, ObjectOwner owner, IODObject parent) {
            SimpleObject newSubObject = null;
            string stParameterName;
            if(iSubIndex==0) {
                stParameterName = "Highest SubIndex";
                newSubObject = new SimpleObject(uiIndex, stParameterName, ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO, owner);
            }
            else if (iSubIndex > 0) {
                // Example: index 0x2000 with subindex 3 gives "Object 2000sub03". With a parent
                // named "Outputs" the name becomes "Outputs_3".
                stParameterName = string.Format("Object {0:X4}sub{1:X2}", uiIndex, iSubIndex);

                if (parent != null) {
                    ISimpleObject lastSubObj = null;
                    stParameterName = parent.ParameterName + "_" + iSubIndex.ToString();
                    IODSubObjectList subList = (parent as IStructuredObject)?.SubObjectList;

                    if (subList != null) {
                        // Walks the sub-objects in list order and skips subindex 0. For an ARRAY
                        // the first one found is taken as the template. Otherwise the scan
                        // advances while subindices rise and stops at the first that does not, so
                        // in the sorted list it ends on the highest.
                        foreach (ISimpleObject subObj in subList) {
                            if (subObj.SubIndex > 0) {
                                if (lastSubObj == null) {
                                    lastSubObj = subObj;
                                    if (parent.ObjectType == ObjectTypes.ARRAY)
                                        break;
                                }
                                else if(lastSubObj.SubIndex < subObj.SubIndex)
                                    lastSubObj = subObj;
                                else
                                    break;
                            }
                        }
                    }

                    if (lastSubObj != null) {
                        // The clone has no parent or dictionary, so renaming it raises no event.
                        // For an ARRAY the name is the template's trimmed name plus the subindex
                        // in hex. Example: template "Value_1" with subindex 10 gives "Value_1_A".
                        newSubObject = lastSubObj.Clone() as SimpleObject;
                        if (parent.ObjectType == ObjectTypes.ARRAY)
                            stParameterName = lastSubObj.ParameterName.Trim() + "_" + iSubIndex.ToString("X");
                        if (newSubObject != null)
                            newSubObject.ParameterName = stParameterName;
                    }
                }
            }
            else {
                stParameterName = string.Format("Object {0:X4}", uiIndex);
            }
            if (newSubObject == null) 
                newSubObject = new SimpleObject(uiIndex, stParameterName, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO , owner);

            // Written to the field because the clone still carries the template's subindex and is
            // not yet in any list.
            if(iSubIndex>=0)
                newSubObject._iSubIndex = iSubIndex;

            return newSubObject;
        }
        #endregion
        #endregion

        /// <summary>
        /// Events go out only while the object belongs to a dictionary; a detached object changes
        /// silently.
        /// </summary>
        private void OnObjectChanged() {
            if (OD != null)
                OD.OnODObjectChanged(new ODObjectEventArgs(this));
        }
        #region ISimpleObject Attributes and Properties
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
        /// Type of the object
        /// </summary>
        public ObjectTypes ObjectType {
            get { return _eObjectType; }
            set {
                if (value != ObjectTypes.DEFTYPE &&
                    value != ObjectTypes.VAR &&
                    value != ObjectTypes.DOMAIN &&
                    value != ObjectTypes.NULL)
                    throw new ArgumentException("No valid Object Type!");

                _eObjectType = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Type of the datatyp
        /// </summary>
        public DataTypes DataType {
            get { return _DataType; }
            set {
                _DataType = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Type of the access
        /// </summary>
        public AccessTypes AccessType {
            get { return _AccessType; }
            set {
                _AccessType = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Defaultvalue as string representation (C-Notation)
        /// </summary>
        public string DefaultValue {
            get { return _stDefaultValue; }
            set {
                _stDefaultValue = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Default Value as string representation (IEC Notation)
        /// </summary>
        public string IECDefaultValue {
            // VISIBLE_STRING goes through the platform's IEC string converter, and the result is
            // null if that converter is not an IConverterToIEC3. Other types only swap the hex
            // prefix, so "0x1F" reads as "16#1F".
            get {
                if (_DataType == DataTypes.VISIBLE_STRING)
                    return (((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC3)?.GetSingleByteString(DefaultValue, true);
                else
                    return DefaultValue.Replace("0x", "16#");
            }
            // Does the reverse mapping, so "16#1F" is stored as "0x1F". For VISIBLE_STRING nothing
            // is stored if the converter is not an IConverterFromIEC2.
            set {
                if (_DataType == DataTypes.VISIBLE_STRING) {
                    if ((((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC() as IConverterFromIEC2) is IConverterFromIEC2 cv)
                        DefaultValue = cv.GetSingleByteString(value);
                }
                else
                    DefaultValue = value.Replace("16#", "0x");
            }
        }

        /// <summary>
        /// Is this object mappable in a pdo?
        /// </summary>
        public bool PDOMapping {
            get { return _bPdoMapping; }
            set {
                // Setting the value it already has raises no event.
                if (_bPdoMapping != value) {
                    _bPdoMapping = value;
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Range limits defined for this object
        /// </summary>
        public ObjectLimits ObjectRange {
            get { return _ObjectRange; }
            set {
                _ObjectRange = value;
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Access of the object
        /// </summary>
        public ObjectAccessTypes ObjFlags {
            get { return _eObjectFlags; }
            set {
                _eObjectFlags= value;
                OnObjectChanged();
            }
        }
        #endregion

        #region IODObject
        /// <summary>
        /// Index of the object
        /// </summary>
        public uint Index {
            // A sub-object reports its parent's index; its own _uiIndex matters only while it is
            // detached.
            get {
                if (ParentObject != null)
                    return ParentObject.Index;

                return _uiIndex;
            }
            set {
                bool bAddressChanged = false;
                // ChangeObjectIndex runs before _uiIndex is updated, so during that call this
                // object still reports the old index. The address and change events follow only
                // when the dictionary was told.
                if (OD != null && value != _uiIndex) {
                    OD.ChangeObjectIndex(this, value);
                    bAddressChanged = true;
                }
                _uiIndex = value;

                if (bAddressChanged) {
                    OD.OnODObjectAddressChanged(new ODObjectEventArgs(this));
                    OnObjectChanged();
                }
            }
        }
        #endregion

        #region ISimpleObject
        /// <summary>
        /// Parent of this object
        /// </summary>
        public StructuredObject Parent {
            get { return _oParentObject; }
            set {
                _oParentObject = value;
            }
        }

        /// <summary>
        /// Internal SubIndex
        /// </summary>
        public int SubIndex {
            get {
                return _iSubIndex;
            }
            set {
                bool bAddressChanged= false;
                // The parent's list is re-keyed before _iSubIndex changes, because
                // ChangeSubObjectIndex finds the old entry through the current SubIndex. Without
                // both a parent and a dictionary, the value is only stored.
                if (Parent != null && OD != null && value != _iSubIndex) {
                    Parent.InternalSubObjectList.ChangeSubObjectIndex(this, (byte)value);
                    bAddressChanged = true;
                }
                _iSubIndex = value;
                if (bAddressChanged) {
                    OD.OnODObjectAddressChanged(new ODObjectEventArgs(this));
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Reference to the parent object
        /// </summary>
        public IStructuredObject ParentObject {
            get {
                return Parent;
            }
        }
        #endregion

        #region ISimpleObject members

        /// <summary>
        /// Stores the object into the iniFile
        /// </summary>
        /// <param name="iniFile">the ini file to store in</param>
        public void Export(IniFile iniFile) {
            // The section name is the hex index, plus "sub" and the hex subindex for a sub-object,
            // without padding. Example: index 0x1800 with subindex 10 gives "1800subA".
            string stIndex = Index.ToString("X");
            if (ParentObject != null)
                stIndex += "sub" + this.SubIndex.ToString("X");
            iniFile.AddSection(stIndex);
            iniFile.AddEntry(stIndex, "ParameterName", this.ParameterName);
            iniFile.AddEntry(stIndex, "ObjectType", EDSHelper.ConvertStringAsHex((uint)this.ObjectType, 2));
            iniFile.AddEntry(stIndex, "DataType", EDSHelper.ConvertDataTypeclass(this.DataType));
            iniFile.AddEntry(stIndex, "AccessType", EDSHelper.ConvertAccessType(AccessType));
            if(DefaultValue!=string.Empty)
                iniFile.AddEntry(stIndex, "DefaultValue", DefaultValue);
            if (this.PDOMapping)
                iniFile.AddEntry(stIndex, "PDOMapping", "1");
            else
                iniFile.AddEntry(stIndex, "PDOMapping", "0");
            if (ObjectRange != null) {
                // Limits are upper-cased and the x is then lowered again, so "0xff" is written as
                // "0xFF".
                iniFile.AddEntry(stIndex, "LowLimit", this.ObjectRange.LowLimit.ToUpperInvariant().Replace("X", "x"));
                iniFile.AddEntry(stIndex, "HighLimit", this.ObjectRange.HighLimit.ToUpperInvariant().Replace("X", "x"));
            }
            // Flags are written in decimal, and only when they are non-zero.
            if (_eObjectFlags != 0)
                iniFile.AddEntry(stIndex, "ObjFlags", ((uint)this.ObjFlags).ToString());
        }

        #endregion

        #region IODObject members
        /// <summary>
        /// Owner of this Object
        /// </summary>
        public ObjectOwner Owner {
            get {
                return _Owner;
            }
            set {
                // As with PDOMapping, only a real change raises an event.
                if (_Owner != value) {
                    _Owner = value;
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Reference to the Node
        /// </summary>
        public CANObjectDictionary OD { get; set; }
        #endregion

        #region Channel Mapping
        //Variable for IEC VariableMapping
        private string _stIECVariable = string.Empty;

        /// <summary>
        /// Gets the IEC variable.
        /// </summary>
        /// <value>The IEC variable.</value>
        public string IECVariable {
            get { return _stIECVariable; }
            set {
                _stIECVariable = value;
                OnObjectChanged();
            }
        }

        private IoChannelDescription _channeldescription = new IoChannelDescription();

        /// <summary>
        /// Gets the channel description.
        /// </summary>
        /// <value>The channel description.</value>
        public IIoChannelDescription IoChannelDescription {
            get { return _channeldescription; }
            set {
                // Copies the given description's fields into the existing instance rather than
                // replacing it, so the getter keeps returning the same reference. Null throws.
                if (value != null) {
                    _channeldescription.IOChannelType = value.IOChannelType;
                    _channeldescription.Section = value.Section;
                    _channeldescription.stDataType = value.stDataType;
                    _channeldescription.stDescription = value.stDescription;
                    _channeldescription.stName = value.stName;
                    _channeldescription.SubVariableMapping = value.SubVariableMapping;
                    _channeldescription.VariableMapping = value.VariableMapping;
                    _channeldescription.Safety = value.Safety;
                }
                else
                    throw new ArgumentNullException("value", "IoChannel Description should not be null.");
            }
        }

        /// <summary>
        /// Creates the default io channel.
        /// </summary>
        /// <param name="IoChannelType">Type of the io channel.</param>
        public void CreateDefaultIoChannel(ChannelType IoChannelType, bool bSafety) {
            // The setter copies the new description into the stored one. The assignments that
            // follow then go through the getter to that stored instance.
            IoChannelDescription = new IoChannelDescription();

            IoChannelDescription.IOChannelType = IoChannelType;

            IoChannelDescription.stName = ParameterName;
            IoChannelDescription.stDescription = String.Empty;
            IoChannelDescription.Safety = bSafety;

            IoChannelSection section = new IoChannelSection();
            // Example: an input channel for sub-object 1 of index 0x6000, whose parent is
            // "Inputs", gets section "Rx Object 16#6000: Inputs" and description "16#6000:16#1".
            // With bSafety the section starts with "Safe " and the IEC type comes from the safety
            // type table.
            if (IoChannelType == ChannelType.Input)
                section.Name = "Rx Object 16#" + Index.ToString("X") + ": ";
            else
                section.Name = "Tx Object 16#" + Index.ToString("X") + ": ";
            if (bSafety) {
                section.Name = "Safe " + section.Name;
                IoChannelDescription.stDataType = SafetyDatatypesExtension.GetSafeIECType(DataType);
            }
            else
                IoChannelDescription.stDataType = DataTypesExtension.GetIECType(DataType);

            if (ParentObject != null)
                section.Name += ParentObject.ParameterName;
            else
                section.Name += ParameterName;

            section.Description = "16#" + Index.ToString("X");

            IoChannelDescription.Section = section;
            IoChannelDescription.stDescription = "16#" + Index.ToString("X") + (SubIndex != -1 ? ":16#" + SubIndex.ToString("X") : string.Empty) ;

            OnObjectChanged();
        }
        #endregion
        #region IComparable Members
        /// <summary>
        /// Implementation of the ICompare interface for sorting the object pool.
        /// </summary>
        /// <param name="obj">object to compare with this instance</param>
        /// <returns> as specified below. Value   Meaning Less than zero   This instance is less than obj.Zero
        /// This instance is equal to obj.Greater than zero   This instance is greater than obj. </returns> 
        public int CompareTo(object obj) {
            //check only for the general OD object
            IODObject od = obj as IODObject;
            //they aren't on the same index
            if (od != null && this.Index != od.Index) {
                // Two objects with different Index values are ordered by Index alone, whatever
                // their subindices. Example: 0x1000 sub 5 sorts before 0x1001 sub 0.
                if (this.Index < od.Index)
                    return -1;
                return 1;
            }
            //they are on the same index
            if (obj is ISimpleObject) {
                // At equal Index, simple objects are ordered by SubIndex, so one with -1 sorts
                // ahead of one with 0. Anything else at the same index counts as equal.
                ISimpleObject subObj = obj as ISimpleObject;
                if (this.SubIndex < subObj.SubIndex)
                    return -1;
                else if (this.SubIndex == subObj.SubIndex)
                    return 0;
                else return 1;

            }
            //unknow type (maybe subobject) return equal
            return 0;
        }
        #endregion

        /// <summary>
        /// A structured target type replaces this object in its dictionary with a new, empty
        /// StructuredObject that has the same name, index, owner and flags; a sub-object cannot be
        /// converted this way. Any other type is set in place and must pass the ObjectType check.
        /// </summary>
        public IODObject ChangeObjectType(ObjectTypes Type) {
            if (Type == ObjectTypes.DEFSTRUCT || Type == ObjectTypes.RECORD || Type == ObjectTypes.ARRAY) {
                if (this.Parent != null)
                    throw new InvalidOperationException("Converting a SubObject to a structured object is not possible!");
                IStructuredObject newObj = new StructuredObject(this.ParameterName, this.Index, Type, this.Owner);
                newObj.ObjFlags = this.ObjFlags;
                this.OD.ReplaceObject(this, newObj);
                return newObj;
            }

            ObjectType = Type;
            return this;
        }

        #region ICloneable Members

        public object Clone() {
            // MemberwiseClone shares reference fields, so the ones that must not be shared are
            // reset. The clone is detached, gets an empty channel description and receives its own
            // copy of the range. Value fields and strings, including SubIndex and IECVariable, are
            // copied as they are.
            SimpleObject clone = this.MemberwiseClone() as SimpleObject;
            if (clone != null) {
                clone.Parent = null;
                clone.OD = null;
                clone._channeldescription = new IoChannelDescription();
                clone._ObjectRange = (ObjectLimits) this._ObjectRange?.Clone();
            }
            return clone;
        }
        #endregion
    }
}
