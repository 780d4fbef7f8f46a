/*
 * Presents one or more object dictionary entries in a property grid and applies edits made there
 * back to those entries. Each entry is wrapped in a holder that picks a strategy from the entry's
 * runtime kind (simple or structured). The strategy builds the entry's properties, tests a
 * proposed value for conflicts and applies it. The adaptor merges the holders' properties into one
 * shared container and handles its value-changing event in two passes: every holder is tested and
 * conflicts are counted by type, then the user is asked about each conflict and each holder is
 * updated. Replacing a holder's object marks the merged list stale, so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Extensions;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Shared adaptor behind one property grid; a single selected entry and a multi-selection use
    /// the same merge and change path.
    /// </summary>
    class ObjectPropertyViewAdaptor : IODObjectPropertyViewAdaptor
    {
        #region data members
        /// <summary>
        /// Holder order is kept everywhere: it fixes which holder seeds the merged list and the
        /// 1-based number put in place of {count}.
        /// </summary>
        private List<IObjectPropertyHolder> _lObjects = new List<IObjectPropertyHolder>();
        private PropertyContainer _PropertyList;

        /// <summary>
        /// Starts true, is set again by OnObjectHolderChanged and is cleared only at the end of
        /// InitProperties.
        /// </summary>
        private bool _bPropertiesInvalid = true;

        /// <summary>
        /// Matched case-insensitively, so "{SubIndex}" in an entered string is replaced as well.
        /// </summary>
        private readonly Regex _subindexRegex = new Regex("{subindex}", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private readonly Regex _countRegex = new Regex("{count}", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        #endregion


        #region c'tor
        /// <summary>
        /// The holders and the merged list are built before the change handler is attached. The
        /// view is kept as given and may be null; every use of it in this class checks for null
        /// first.
        /// </summary>
        internal ObjectPropertyViewAdaptor(ODView view, List<IODObject> lObjects)
        {
            this.view = view;
            _PropertyList = new PropertyContainer();
            foreach (IODObject obj in lObjects)
                _lObjects.Add(new ObjectPropertyHolder(obj, this));
            InitProperties();
            _PropertyList.PropertyValueChanging += new PropertyValueChangingHandler(OnPropertyValueChanging);
        }
        #endregion



        #region Properties
        /// <summary>
        /// Builds a new list on each read, in holder order, so adding to or removing from the
        /// returned list leaves the selection unchanged.
        /// </summary>
        public List<IODObject> Objects
        {
            get
            {
                List<IODObject> retval = new List<IODObject>();
                foreach (ObjectPropertyHolder holder in _lObjects)
                    retval.Add(holder.Object);
                return retval;
            }
        }

        /// <summary>
        /// Rebuilds the merged list lazily when a holder's object was replaced since the last
        /// build, and otherwise returns the cached container.
        /// </summary>
        public PropertyContainer Properties
        {
            get
            {
                if (_bPropertiesInvalid)
                    InitProperties();
                return _PropertyList;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// The first holder's properties seed the list, and keys 1 and 2 are left out when more
        /// than one object is open. Each further holder narrows it: a key that holder lacks is
        /// removed, a read-only property makes the merged one read-only, and differing values set
        /// the merged value to null. Example: names "A", "A", "B" give a null name after the third
        /// holder.
        /// </summary>
        private void InitProperties()
        {
            bool bFirst = true;
            _PropertyList.Clear();
            foreach (ObjectPropertyHolder holder in _lObjects)
            {
                if (bFirst)
                {
                    foreach (CustomProperty prop in holder.Properties.Values)
                        if (_lObjects.Count <= 1 || (prop.Key != 1 && prop.Key != 2))
                            _PropertyList.Add(prop);

                    bFirst = false;
                }
                else
                {
                    // Keys are collected and removed after the scan because the container is being
                    // enumerated and cannot be changed inside that loop.
                    List<uint> lKeys = new List<uint>();
                    PropertyContainer thisPropertylist = holder.Properties;

                    foreach (uint key in _PropertyList.Keys)
                    {
                        if (!thisPropertylist.Keys.Contains(key))
                            lKeys.Add(key);  //different property count -> no unified properties.
                        else
                        {
                            if (thisPropertylist[key].IsReadOnly)
                                _PropertyList[key].IsReadOnly = true;

                            if (!Object.Equals(_PropertyList[key].Value, thisPropertylist[key].Value))
                                _PropertyList[key].Value = null;
                        }
                    }
                    foreach (uint key in lKeys)
                        _PropertyList.Remove(key);
                }
                //properties already empty -> could not unify them. -> no need to ask the object itself
                if (_PropertyList.Count == 0) break;
            }
            // Also reached when the loop stops early on an empty list, so an empty result is
            // cached and not recomputed on the next read.
            _bPropertiesInvalid = false;
        }

        /// <summary>
        /// Handles every edit from the grid. Setting e.Cancel rejects the change; it is set when
        /// the project cannot be marked as changed, when a permission or value check fails, when an
        /// exception is thrown, or when a strategy reports failure.
        /// </summary>
        private void OnPropertyValueChanging(object sender, PropertyValueChangingEventArgs e)
        {
            if (view != null)
            {
                // The change is rejected when this null-conditional call yields null, which
                // includes the case where the view has no slave parameter.
                if (view.SlaveParameter?.SetProjectChange(false) == null)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Captured before GetConflicts, which may normalize e.NewValue. For string-typed
            // properties SetValue rebuilds the value from e.NewValue, so it gets the normalized
            // text; other types are applied as captured here.
            object newValue = e.NewValue;
            // Holds one dialog per conflict type so that it can be reused across holders. The
            // finally block disposes every dialog that was created, even after an exception.
            var dtConflictForms = new Dictionary<Conflicts, FormConflictedObject>();

            // Any exception, such as a failed unboxing cast in a strategy, cancels the whole edit
            // and does not leave it half applied.
            try
            {
                // get conflicts
                GetConflicts(e, out Dictionary<IObjectPropertyHolder, List<Conflict>> dtConflicts, out Dictionary<Conflicts, uint> dtConflictsCount);

                // GetConflicts has already rejected the edit for a missing permission or an
                // invalid value, so no holder is changed.
                if (e.Cancel) 
                    return;

                // do actual value setting
                SetValue(e, newValue, dtConflicts, dtConflictsCount, dtConflictForms);
            }
            catch
            {
                e.Cancel = true; // there was an exception in setting a new property
            }
            finally
            {
                foreach (FormConflictedObject form in dtConflictForms.Values)
                    form.Dispose();
            }
        }

        /// <summary>
        /// Goes through the list of objects that were opened and collects the conflicts the change about to happen would cause on each underlying object
        /// </summary>
        private void GetConflicts(PropertyValueChangingEventArgs e, out Dictionary<IObjectPropertyHolder, List<Conflict>> dtConflicts, out Dictionary<Conflicts, uint> dtConflictsCount)
        {
            // Walks every holder before any change is made. Conflicts are stored per holder and
            // counted per type across all holders, so the dialogs later know how many of each type
            // are still to come.
            dtConflicts = new Dictionary<IObjectPropertyHolder, List<Conflict>>();
            dtConflictsCount = new Dictionary<Conflicts, uint>();

            foreach (IObjectPropertyHolder holder in _lObjects)
            {
                // A default-value edit on a PDO communication object skips the permission check.
                // On an SRDO communication object it skips the check unless the object is a
                // direction sub-object. Edits to any other key are always checked.
                bool bIsPdoCommunicationObjectColumnChange = e.Property.Key == (uint)ObjectPropertyKeys.DEFAULT_VALUE_KEY && holder.Object.IsPdoCommunicationObject();
                bool bIsSrdoCommunicationObjectColumnChange = e.Property.Key == (uint)ObjectPropertyKeys.DEFAULT_VALUE_KEY && holder.Object.IsSrdoCommunicationObject();

                if (!bIsPdoCommunicationObjectColumnChange && (!bIsSrdoCommunicationObjectColumnChange || holder.Object.IsSrdoDirectionSubObject()))
                {
                    if (view != null && !view.CheckPermission(holder.Object))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                //normalize default values of visible strings
                if (holder.Object is ISimpleObject)
                {
                    // e.NewValue is shared by all holders, so a visible-string entry normalizes
                    // the value every later holder tests and receives.
                    ISimpleObject simpleObject = holder.Object as ISimpleObject;
                    if (e.Property.Key == (uint)ObjectPropertyKeys.DEFAULT_VALUE_KEY)
                    {
                        if (simpleObject.DataType == DataTypes.VISIBLE_STRING)
                            e.NewValue = StringNormalizer.Normalize(e.NewValue as string);
                    }
                }

                // Conflicts are tested with the value as it stands after any normalization done
                // for this holder.
                GetConflictsOnChanging(e, holder, dtConflicts, dtConflictsCount);

                // The count is cumulative, so checking it after each holder stops at the first
                // holder that yields an invalid value, before later holders are tested.
                if (dtConflictsCount.ContainsKey(Conflicts.INVALID_VALUE))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Asks the holder's strategy for conflicts and records them only when there are some. A
        /// holder without conflicts gets no entry, which CheckSkipOnConflicts later reads as "apply
        /// without asking".
        /// </summary>
        private static void GetConflictsOnChanging(PropertyValueChangingEventArgs e, IObjectPropertyHolder holder, Dictionary<IObjectPropertyHolder, List<Conflict>> dtConflicts, Dictionary<Conflicts, uint> dtConflictsCount)
        {
            List<Conflict> holderConflicts = holder.TestObjectChange((ObjectPropertyKeys)e.Property.Key, e.NewValue);

            if (holderConflicts.Count > 0)
            {
                // Add would throw on a repeated holder; each holder object appears only once in
                // the adaptor's list.
                dtConflicts.Add(holder, holderConflicts);

                // Example: two holders that each report DUPLICATE_OBJECT leave the count for that
                // type at 2.
                foreach(var conflict in holderConflicts)
                {
                    if (!dtConflictsCount.ContainsKey(conflict.eType))
                        dtConflictsCount.Add(conflict.eType, 1);
                    else
                        dtConflictsCount[conflict.eType]++;
                }
            }
        }

        /// <summary>
        /// Applies the edit to each holder in order inside one BeginUpdate/EndUpdate pair on the
        /// view, so the view is not redrawn between objects.
        /// </summary>
        private void SetValue(PropertyValueChangingEventArgs e, object newValue, Dictionary<IObjectPropertyHolder, List<Conflict>> dtConflicts, Dictionary<Conflicts, uint> dtConflictsCount, Dictionary<Conflicts, FormConflictedObject> dtConflictForms)
        {
            try 
            { 
                if (view != null)
                    view.BeginUpdate();

                foreach (IObjectPropertyHolder holder in _lObjects)
                {
                    // Starts false for each holder, so a "No" for one object skips only that
                    // object.
                    bool bSkipChange = false;

                    // ask the user about conflicts
                    bSkipChange = CheckSkipOnConflicts(e, dtConflicts, dtConflictsCount, dtConflictForms, holder, bSkipChange);

                    // handle patterns
                    if (!bSkipChange)
                    {
                        // Placeholders are filled per object. Example: for the second of three
                        // entries, with sub-index 5, "Par_{subindex}_{count}" becomes "Par_5_2".
                        if (e.Property.DataType == typeof(string))
                        {
                            string newString = e.NewValue as string;
                            newString = _subindexRegex.Replace(newString, holder.Object.SubIndex.ToString());
                            // IndexOf finds the holder's position in the adaptor's list, and one
                            // is added to make {count} start at 1.
                            newString = _countRegex.Replace(newString, (_lObjects.IndexOf(holder)+1).ToString());
                            newValue = newString;
                        }
                        // e.Cancel is set from each holder's result in turn.
                        e.Cancel = !holder.DoObjectChange((ObjectPropertyKeys)e.Property.Key, newValue);
                    }
                }
            }
            finally 
            { 
                // EndUpdate runs only once the view's window handle exists, and it also runs after
                // an exception inside the loop.
                if (view != null && view.IsHandleCreated) 
                    view.EndUpdate(); 
            }
        }

        /// <summary>
        /// Shows a dialog for each conflict of this holder, reusing one form per conflict type. The
        /// count passed is how many conflicts of that type are still pending across all holders; it
        /// is reduced after each dialog. Example: three duplicates are shown with 3, then 2, then
        /// 1.
        /// </summary>
        private static bool CheckSkipOnConflicts(PropertyValueChangingEventArgs e, Dictionary<IObjectPropertyHolder, List<Conflict>> dtConflicts, Dictionary<Conflicts, uint> dtConflictsCount, Dictionary<Conflicts, FormConflictedObject> dtConflictForms, IObjectPropertyHolder holder, bool bSkip)
        {
            if (dtConflicts.TryGetValue(holder, out List<Conflict> holderConflicts))
            {
                foreach (var conflict in holderConflicts)
                {
                    FormConflictedObject fco;
                    if (!dtConflictForms.ContainsKey(conflict.eType))
                    {
                        fco = new FormConflictedObject();
                        dtConflictForms.Add(conflict.eType, fco);
                    }
                    else
                        fco = dtConflictForms[conflict.eType];

                    DialogResult res = fco.ShowConflictedObjectDialog(conflict.eType, conflict.conflictedObject, dtConflictsCount[conflict.eType], APEnvironment.FrameForm);

                    dtConflictsCount[conflict.eType]--;

                    // Any answer except No lets the change go ahead. No skips this holder, cancels
                    // the edit and leaves this holder's remaining conflicts unasked.
                    if (res == DialogResult.No)
                    {
                        bSkip = true;
                        e.Cancel = true;
                        break;
                    }
                }
            }

            return bSkip;
        }


        /// <summary>
        /// Only marks the list stale; the rebuild waits for the next read of Properties, so several
        /// replacements cost one rebuild.
        /// </summary>
        public void OnObjectHolderChanged(IObjectPropertyHolder holder)
        {
            _bPropertiesInvalid = true;
        }

        /// <summary>
        /// May be null. The strategies dereference it through the holder when a duplicate index or
        /// sub-index is being replaced.
        /// </summary>
        public ODView view { get; }

        #endregion
    }
    #region object holder
    /// <summary>
    /// Wraps one entry for the adaptor. It caches the entry's property container and routes tests
    /// and changes to the strategy chosen by the entry's current kind.
    /// </summary>
    internal class ObjectPropertyHolder : IObjectPropertyHolder
    {
        #region members
        private IODObject _obj;
        private PropertyContainer _PropertyList;
        #endregion

        #region c'tor
        public ObjectPropertyHolder(IODObject obj, IODObjectPropertyViewAdaptor adaptor)
        {
            _obj = obj;
            this.adaptor = adaptor;
        }
        #endregion

        #region properties
        public IODObject Object
        {
            get { return _obj; }
            // Replacing the object drops the cached properties and tells the adaptor. An object
            // type change replaces the object this way, so both lists are rebuilt on the next
            // read.
            set
            {
                _obj = value;
                _PropertyList = null;
                adaptor.OnObjectHolderChanged(this);
            }
        }

        public PropertyContainer Properties
        {
            get
            {
                if (_PropertyList == null)
                    _PropertyList = Strategy.GetPropertyContainer(this);
                return _PropertyList;
            }
        }

        /// <summary>
        /// A new strategy is created on each access from the object's current type. It is null for
        /// an object that is neither simple nor structured.
        /// </summary>
        public IODObjectPropertyAdaptorStrategy Strategy
        {
            get
            {
                if (_obj is ISimpleObject)
                    return new SimpleObjectPropertyViewAdaptorStrategy();
                else if (_obj is IStructuredObject)
                    return new StructuredObjectPropertyViewAdaptorStrategy();
                else
                    return null;
            }
        }

        public IODObjectPropertyViewAdaptor adaptor { get; }
        #endregion
        #region methods
        public List<Conflict> TestObjectChange(ObjectPropertyKeys eKey, object NewValue)
        {
            return Strategy.TestObjectChange(this, eKey, NewValue);
        }

        public bool DoObjectChange(ObjectPropertyKeys eKey, object NewValue)
        {
            return Strategy.DoObjectChange(this, eKey, NewValue);
        }
        #endregion
    }

    /// <summary>
    /// Pairs a conflict type with the object it concerns, which is the other object for a duplicate
    /// and the edited object itself otherwise; the dialogs receive both.
    /// </summary>
    public class Conflict
    {
        public Conflicts        eType;
        public IODObject        conflictedObject;

        public Conflict(Conflicts eType, IODObject conflictedObject)
        {
            this.eType = eType;
            this.conflictedObject = conflictedObject;
        }
    }


    #region strategy
    /// <summary>
    /// Holds the properties, checks and changes common to all entries. The simple and structured
    /// strategies add to it by calling these members first.
    /// </summary>
    abstract class ObjectPropertyViewAdaptorStrategyBase : IODObjectPropertyAdaptorStrategy
    {
        #region methods
        /// <summary>
        /// Builds a new container on each call with name, index, object type and the two refuse
        /// flags. Callers add their own properties afterwards and look them up by key.
        /// </summary>
        public virtual PropertyContainer GetPropertyContainer(IObjectPropertyHolder holder)
        {
            IODObject obj = holder.Object;

            PropertyContainer rRet = new PropertyContainer();
            StringCustomProperty propName = new StringCustomProperty((uint)ObjectPropertyKeys.PARAMETER_NAME_KEY, Strings.ODName, string.Empty, Strings.CategoryGeneral, obj.ParameterName);
            rRet.Add(propName);
            GenericCustomProperty propIndex = new GenericCustomProperty((uint)ObjectPropertyKeys.INDEX_KEY, Strings.ODIndex, string.Empty, Strings.CategoryAddress, obj.Index, typeof(uint));
            // Accepts 0 through 0xFFFFF (1048575) in the grid.
            propIndex.SetRange(0, 0xFFFFF);
            propIndex.SetCustomConverter(new UnsignedIntegerConverter(true));
            rRet.Add(propIndex);

            List<string> allObjectTypes = Enum.GetNames(typeof(ObjectTypes)).ToList();
            // A simple object that has a parent is a sub-object, so the structured types
            // DEFSTRUCT, RECORD and ARRAY are taken out of its type list.
            if (obj is ISimpleObject && (obj as ISimpleObject).ParentObject != null)
            {
                allObjectTypes.Remove(ObjectTypes.DEFSTRUCT.ToString());
                allObjectTypes.Remove(ObjectTypes.RECORD.ToString());
                allObjectTypes.Remove(ObjectTypes.ARRAY.ToString());
            }
            allObjectTypes.Sort();
            StringCustomProperty propObjType = new StringCustomProperty((uint)ObjectPropertyKeys.OBJECTTYPE_KEY, Strings.ODObjectType, string.Empty, Strings.CategoryType, obj.ObjectType.ToString());
            propObjType.SetDropDownStyle(allObjectTypes.ToArray(),false);
            rRet.Add(propObjType);

            // Each flag is shown as a bool that is true when its bit is set in ObjFlags.
            GenericCustomProperty propRefRead = new GenericCustomProperty((uint)ObjectPropertyKeys.REFUSE_READ_KEY, Strings.ODRefuseRead, string.Empty, Strings.CategoryAccess, (obj.ObjFlags & ObjectAccessTypes.REFUSE_READ) != 0, typeof(bool));
            propRefRead.SetCustomEditor(new CheckBoxInPropertyGridEditor());
            rRet.Add(propRefRead);

            GenericCustomProperty propRefWrite = new GenericCustomProperty((uint)ObjectPropertyKeys.REFUSE_WRITE_KEY, Strings.ODRefuseWrite, string.Empty, Strings.CategoryAccess, (obj.ObjFlags & ObjectAccessTypes.REFUSE_WRITE) != 0, typeof(bool));
            propRefWrite.SetCustomEditor(new CheckBoxInPropertyGridEditor());
            rRet.Add(propRefWrite);  

            return rRet;
        }

        /// <summary>
        /// Only the index is checked here. Moving to an index that another object already holds
        /// reports that object as a duplicate, and an unchanged index reports nothing.
        /// </summary>
        public virtual List<Conflict> TestObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue)
        {
            List<Conflict> conflictList = new List<Conflict>();
            IODObject obj = holder.Object;

            switch (eKey)
            {
                case ObjectPropertyKeys.INDEX_KEY:
                    // Unboxing needs a boxed uint; any other type throws, and the adaptor then
                    // cancels the edit.
                    uint index = (uint)NewValue;  
                    if (obj.Index != index)
                    {
                        IODObject dup = obj.OD.GetObject(index);
                        if (dup != null)
                            conflictList.Add(new Conflict(Conflicts.DUPLICATE_OBJECT, dup));
                    }
                    break;
            }
            return conflictList;
        }

        /// <summary>
        /// Returns false to cancel the whole edit and true otherwise, including for keys it does
        /// not handle.
        /// </summary>
        public virtual bool DoObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue)
        {
            IODObject obj = holder.Object;
            CANObjectDictionary od = obj.OD;

            switch (eKey)
            {
                case ObjectPropertyKeys.PARAMETER_NAME_KEY:
                    obj.ParameterName = NewValue as string;
                    break;
                case ObjectPropertyKeys.INDEX_KEY:
                    {
                        uint index = (uint)NewValue;
                        // An object already at the target index is removed from the dictionary,
                        // after the view's permission check on it, before this object takes the
                        // index.
                        IODObject dup = od.GetObject(index);
                        if (dup != null)
                        {
                            if(!holder.adaptor.view.CheckPermission(dup))
                                return false; //cancel entire change;
                            od.RemoveObject(index);
                        }
                        obj.Index = (uint)NewValue;
                        break;
                    }
                case ObjectPropertyKeys.OBJECTTYPE_KEY:
                    {
                        ObjectTypes newObjectType = (ObjectTypes)Enum.Parse(typeof(ObjectTypes), (string)NewValue);
                        // ChangeObjectType returns an object that is put back through the holder's
                        // setter, so the holder and the merged list refresh on the next read.
                        holder.Object = obj.ChangeObjectType(newObjectType);
                        break;
                    }

                case ObjectPropertyKeys.REFUSE_READ_KEY:
                    {
                        if ((bool)NewValue)
                            obj.ObjFlags |= ObjectAccessTypes.REFUSE_READ;
                        else
                            obj.ObjFlags &= ~ObjectAccessTypes.REFUSE_READ;
                        break;
                    }
                case ObjectPropertyKeys.REFUSE_WRITE_KEY:
                    {
                        if ((bool)NewValue)
                            obj.ObjFlags |= ObjectAccessTypes.REFUSE_WRITE;
                        else
                            obj.ObjFlags &= ~ObjectAccessTypes.REFUSE_WRITE;
                        break;
                    }

                // Sub-index changes are applied by the simple strategy after this base call.
                case ObjectPropertyKeys.SUBINDEX_KEY:
                    break;
            }

            return true;
        }
        #endregion
    }

    class SimpleObjectPropertyViewAdaptorStrategy : ObjectPropertyViewAdaptorStrategyBase
    {
        #region methods
        /// <summary>
        /// Adds the sub-index for sub-objects and the data type, access, value and mapping
        /// properties for simple objects.
        /// </summary>
        public override PropertyContainer GetPropertyContainer(IObjectPropertyHolder holder)
        {
            PropertyContainer rRet = base.GetPropertyContainer(holder);
            ISimpleObject obj = holder.Object as ISimpleObject;

            if (obj != null && obj.ParentObject != null)
            {
                GenericCustomProperty propSubIndex = new GenericCustomProperty((uint)ObjectPropertyKeys.SUBINDEX_KEY, Strings.ODSubIndex, string.Empty, Strings.CategoryAddress, obj.SubIndex, typeof(byte));

                // Accepts sub-indices 0 through 254 and marks the property with key 1 as read-only
                // for sub-objects.
                propSubIndex.SetRange(0, 254);
                propSubIndex.SetCustomConverter(new UnsignedIntegerConverter(true));
                rRet.Add(propSubIndex);
                rRet[1].IsReadOnly = true;
            }

            if (obj != null)
            {
                StringCustomProperty propDataType = new StringCustomProperty((uint)ObjectPropertyKeys.DATATYPE_KEY, Strings.ODDatatype, string.Empty, Strings.CategoryType, obj.DataType.ToString());
                // The drop-down lists only the dictionary's supported data types, sorted by name.
                List<string> storedDataTypesAsStringEnum = CANObjectDictionary.SupportedDataTypes.ToArray().Select(dt => dt.ToString()).ToList();
                storedDataTypesAsStringEnum.Sort();
                propDataType.SetDropDownStyle(storedDataTypesAsStringEnum.ToArray(), false);
                rRet.Add(propDataType);

                StringCustomProperty propAccessType = new StringCustomProperty((uint)ObjectPropertyKeys.ACCESSTYPE_KEY, Strings.ODAccessType, string.Empty, Strings.CategoryAccess, EDSHelper.ConvertAccessType(obj.AccessType));
                // For these three index ranges the access type is shown read-only.
                if (obj.Index >= 0x1600 && obj.Index <= 0x17FF || obj.Index >= 0x1A00 && obj.Index <= 0x1BFF || obj.Index >= 0x1381 && obj.Index <= 0x13C0)
                {
                    propAccessType.IsReadOnly = true;
                }
                // Every access type value is offered, shown through the same conversion used for
                // the current value and sorted as text.
                Array allAccessTypes = Enum.GetValues(typeof(AccessTypes));
                List<string> allAccessTypesStrings = new List<string>();
                foreach (AccessTypes accessType in allAccessTypes)
                {
                    allAccessTypesStrings.Add(EDSHelper.ConvertAccessType(accessType));
                }
                allAccessTypesStrings.Sort();
                propAccessType.SetDropDownStyle(allAccessTypesStrings.ToArray(), false);
                rRet.Add(propAccessType);

                StringCustomProperty propDefaultValue = new StringCustomProperty((uint)ObjectPropertyKeys.DEFAULT_VALUE_KEY, Strings.ODDefaultValue, string.Empty, Strings.CategoryValue, obj.IECDefaultValue);


                propDefaultValue.SetCustomConverter(new DefaultValueTypeConverter());
                rRet.Add(propDefaultValue);

                // An object without a range shows empty limits, and setting either limit later
                // creates the range.
                string sMin = string.Empty;
                string sMax = string.Empty;
                if (obj.ObjectRange != null)
                {
                    sMin = obj.ObjectRange.LowLimit;
                    sMax = obj.ObjectRange.HighLimit;
                }
                StringCustomProperty propMinVal = new StringCustomProperty((uint)ObjectPropertyKeys.MIN_VALUE_KEY, Strings.OD_LowLimit, string.Empty, Strings.CategoryValue, sMin);
                propMinVal.SetCustomConverter(new UnsignedIntegerConverter());
                rRet.Add(propMinVal);

                StringCustomProperty propMaxVal = new StringCustomProperty((uint)ObjectPropertyKeys.MAX_VALUE_KEY, Strings.OD_HighLimit, string.Empty, Strings.CategoryValue, sMax);
                propMaxVal.SetCustomConverter(new UnsignedIntegerConverter());
                rRet.Add(propMaxVal);

                GenericCustomProperty propPDOMap = new GenericCustomProperty((uint)ObjectPropertyKeys.PDOMAPPING_KEY, Strings.OD_Mappable, string.Empty, Strings.CategoryAccess, obj.PDOMapping, typeof(bool));
                propPDOMap.SetCustomEditor(new CheckBoxInPropertyGridEditor());
                propPDOMap.IsReadOnly = true;
                rRet.Add(propPDOMap);
            }
            return rRet;
        }

        /// <summary>
        /// Adds two checks to the base one: a sub-index already in use under the same index is a
        /// duplicate, and a default value that does not fit the data type is invalid. An invalid
        /// value makes the adaptor cancel the edit before any change.
        /// </summary>
        public override List<Conflict> TestObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue)
        {
            List<Conflict> conflictList = base.TestObjectChange(holder, eKey, NewValue);
            ISimpleObject obj = holder.Object as ISimpleObject;

            switch (eKey)
            {
                case ObjectPropertyKeys.SUBINDEX_KEY:
                    byte subindex = (byte)NewValue;
                    if (obj != null && obj.SubIndex != subindex)
                    {
                        IODObject dup = obj.OD.GetObject(obj.Index, subindex);
                        if (dup != null)
                            conflictList.Add(new Conflict(Conflicts.DUPLICATE_OBJECT, dup));
                    }
                    break;
                case ObjectPropertyKeys.DEFAULT_VALUE_KEY:
                {
                    string sDefaultValue = NewValue as string;
                    // The third argument is passed as true here and in DoObjectChange.
                    if (obj != null && !TypeChecker.CheckType(sDefaultValue, obj.DataType, true))
                    {
                        conflictList.Add(new Conflict(Conflicts.INVALID_VALUE, obj));
                    }
                    break;
                }
            }
            return conflictList;
        }

        /// <summary>
        /// Runs the base change first and stops when it fails. Returns false when the entry is not
        /// a simple object, which the adaptor reports as a cancelled edit.
        /// </summary>
        public override bool DoObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue)
        {
            if (!base.DoObjectChange(holder, eKey, NewValue))
                return false;

            ISimpleObject obj = holder.Object as ISimpleObject;
            if (obj == null)
                return false;

            CANObjectDictionary od = obj.OD;
            switch (eKey)
            {
                case ObjectPropertyKeys.SUBINDEX_KEY:
                    {
                        byte subindex = (byte)NewValue;
                        // Handled like an index change: an object at the same index and target
                        // sub-index is removed once permission is granted, then the sub-index is
                        // set.
                        IODObject dup = od.GetObject(obj.Index, subindex);
                        if (dup != null)
                        {
                            if(!holder.adaptor.view.CheckPermission(dup))
                                return false; //cancel entire change;
                            od.RemoveObject(obj.Index, subindex);
                        }
                        obj.SubIndex = (byte)NewValue;
                        break;
                    }
                case ObjectPropertyKeys.DATATYPE_KEY:
                    {
                        obj.DataType = (DataTypes)Enum.Parse(typeof(DataTypes), (string)NewValue);

                        //check the default value in IEC notation
                        string sValue = obj.DefaultValue.Replace("0x", "16#");
                        if (!TypeChecker.CheckType(sValue, obj.DataType, true))
                        {
                            //reset the value
                            holder.Properties[(uint)ObjectPropertyKeys.DEFAULT_VALUE_KEY].Value = string.Empty;
                        }
                        break;
                    }
                case ObjectPropertyKeys.ACCESSTYPE_KEY:
                    {
                        obj.AccessType = AccessTypesExtension.ParseString((string)NewValue);
                        break;
                    }
                case ObjectPropertyKeys.DEFAULT_VALUE_KEY:
                    {
                        if (obj.Index >= 0x1301 && obj.Index <= 0x1340) // SRDO communication parameter
                        {
                            if (obj.SubIndex == 5 || obj.SubIndex == 6) // COB-IDs
                            {
                                // Both results count: a COB-ID entry that needs calculation or is
                                // a user literal is refused here, and the edit is cancelled.
                                if (COBIDFormulaParser.NeedsCalculation(NewValue as string, out bool bUserLiteral) | bUserLiteral)
                                    return false; // no handling in the property view
                            }
                        }
                        obj.IECDefaultValue = NewValue as string;
                        break;
                    }
                case ObjectPropertyKeys.MIN_VALUE_KEY:
                    {
                        // A missing range is created with only the edited side filled and the
                        // other side empty.
                        if (obj.ObjectRange == null)
                            obj.ObjectRange = new ObjectLimits(NewValue as string, string.Empty);
                        else
                            obj.ObjectRange.LowLimit = NewValue as string;
                        break;
                    }
                case ObjectPropertyKeys.MAX_VALUE_KEY:
                    {
                        if (obj.ObjectRange == null)
                            obj.ObjectRange = new ObjectLimits(string.Empty, NewValue as string);
                        else
                            obj.ObjectRange.HighLimit = NewValue as string;
                        break;
                    }
                case ObjectPropertyKeys.PDOMAPPING_KEY:
                    {
                        obj.PDOMapping = Convert.ToBoolean(NewValue);
                        break;
                    }
            }

            return true;
        }
        #endregion
    }

    class StructuredObjectPropertyViewAdaptorStrategy : ObjectPropertyViewAdaptorStrategyBase
    {
        #region methods
        /// <summary>
        /// Adds a sub-index count that starts at the number of existing sub-objects and accepts 0
        /// through 255.
        /// </summary>
        public override PropertyContainer GetPropertyContainer(IObjectPropertyHolder holder)
        {
            PropertyContainer rRet = base.GetPropertyContainer(holder);
            IStructuredObject obj = holder.Object as IStructuredObject;

            if (obj != null)
            {
                GenericCustomProperty propSubIndexCount = new GenericCustomProperty((uint)ObjectPropertyKeys.SUBINDEX_COUNT_KEY, Strings.SubIndexCount, string.Empty, Strings.CategoryGeneral, obj.SubObjectList.Count, typeof(byte));
                propSubIndexCount.SetRange(0, 255);
                rRet.Add(propSubIndexCount);
            }

            return rRet;
        }

        /// <summary>
        /// Reports a delete request when an object that has sub-objects would lose them. That
        /// happens on a change to a non-structured type or on a lower sub-index count; a change
        /// among DEFSTRUCT, RECORD and ARRAY keeps them.
        /// </summary>
        public override List<Conflict> TestObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue)
        {
            List<Conflict> conflictList = base.TestObjectChange(holder, eKey, NewValue);
            IStructuredObject obj = holder.Object as IStructuredObject;

            switch (eKey)
            {
                case ObjectPropertyKeys.OBJECTTYPE_KEY:
                    if (obj != null)
                    {
                        if(obj.SubObjectList.Count > 0)
                        {
                            ObjectTypes newObjectType = (ObjectTypes)Enum.Parse(typeof(ObjectTypes), (string)NewValue);
                            switch(newObjectType)
                            {
                                case ObjectTypes.DEFSTRUCT:
                                case ObjectTypes.RECORD:
                                case ObjectTypes.ARRAY:
                                    break; //no deletion on this sub index para
                                default:
                                    conflictList.Add(new Conflict(Conflicts.SUBOBJECTS_DELETE_REQUEST, obj));
                                    break;
                            }
                        }
                    }
                    break;
                case ObjectPropertyKeys.SUBINDEX_COUNT_KEY:
                    {
                        byte newSubIndexCount = (byte)NewValue;
                        if (obj != null)
                        {
                            if (newSubIndexCount < obj.SubObjectList.Count)
                                conflictList.Add(new Conflict(Conflicts.SUBOBJECTS_DELETE_REQUEST, obj));
                        }
                        break;
                    }
            }
            return conflictList;
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Converts the default-value text for the grid. It reads the data type property of the same
    /// container, so the result depends on the type shown alongside the value.
    /// </summary>
    public class DefaultValueTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(String))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// For display, a non-visible-string value is shown in IEC notation: "0x1A" and "0X1A"
        /// become "16#1A". Any exception, such as a missing data type property, falls back to the
        /// base conversion.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                PropertyContainer container = context.Instance as PropertyContainer;
                if (container != null)
                {
                    DataTypes dataType = DataTypesExtension.ParseString((string)container[(uint)ObjectPropertyKeys.DATATYPE_KEY].Value);
                    if (dataType != DataTypes.VISIBLE_STRING && destinationType == typeof(String) && value is IConvertible)
                    {
                        return (value as string)?.Replace("0x", "16#").Replace("0X", "16#");
                    }
                }
            }
            catch
            {
                
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Edited text is normalized as a string for visible-string types and as a COB-ID formula
        /// otherwise. Without a container instance, or when an exception is thrown, the base
        /// conversion is used.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try 
            { 
                PropertyContainer container = context.Instance as PropertyContainer;
                if (container != null)
                {
                    DataTypes dataType = DataTypesExtension.ParseString((string)container[(uint)ObjectPropertyKeys.DATATYPE_KEY].Value);
                    if (dataType == DataTypes.VISIBLE_STRING && value is string)
                        return StringNormalizer.Normalize(value as string);
                    else if (value is string)
                        return COBIDFormulaParser.NormalizeFormula(value as string, false);
                }
            }
            catch
            {
                // ignore
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
    #endregion
}
