/*
 * Wraps a device data element for scripts, exposing its metadata, sub-elements, offline value,
 * enumeration choices, range limits, online read and write, and I/O mapping from one base class.
 * The class stores only the identifier. Every getter reaches the element through the abstract
 * DataElement, and every change goes through PerformWithWriteableCopy, so derived classes decide
 * how the element is found and how edits are committed. Sub-elements are wrapped on demand by the
 * static Create factory, which picks the wrapper type from the element's shape, and list mutations
 * are handed to Common.READONLY. Online access checks watchability and the primary project before
 * connecting, and it disconnects and releases whatever it acquired in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    public abstract class ScriptBaseDataElement : IEquatable<ScriptBaseDataElement>, IEquatable<IScriptDataElement>
    {
        /// <summary>
        /// Only the identifier is kept, not the element itself; derived classes use it to look the
        /// element up again whenever DataElement is read.
        /// </summary>
        private readonly string _identifier;

        protected ScriptBaseDataElement(IDataElement element)
        {
            _identifier = element.Identifier;
        }

        /// <summary>
        /// Chooses the wrapper by shape and checks sub-elements first, so an element with
        /// sub-elements becomes a compound even if it is also an enumeration. Otherwise an
        /// enumeration becomes a range enum or a plain enum, and anything else becomes a range or a
        /// plain value. For example, an element with no sub-elements that is both an enumeration
        /// and a range type yields ScriptRangeEnumDataElement.
        /// </summary>
        private static ScriptDataElement Create(ScriptBaseDataElement parentElement, IDataElement element)
        {
            if (element.HasSubElements)
                return new ScriptCompoundDataElement(parentElement, element);
            if (element.IsEnumeration)
                return element.IsRangeType ? new ScriptRangeEnumDataElement(parentElement, element) : (ScriptDataElement)new ScriptEnumDataElement(parentElement, element);
            return element.IsRangeType ? new ScriptRangeDataElement(parentElement, element) : (ScriptDataElement)new ScriptValueDataElement(parentElement, element);
        }

        /// <summary>
        /// Wraps a sub-element with this element as its parent; it is used as the method group in
        /// GetEnumerator and by CopyTo.
        /// </summary>
        private ScriptDataElement Create(IDataElement iElement)
        {
            return Create(this, iElement);
        }

        #region IScriptDataElement

        public string identifier { get { return _identifier; } }
        public string visible_name { get { return DataElement.VisibleName; } }
        public string description { get { return DataElement.Description; } }
        public string unit { get { return DataElement.Unit; } }
        public long bit_size { get { return DataElement.GetBitSize(); } }
        /// <summary>
        /// Writing the comment changes a writeable copy through PerformWithWriteableCopy rather
        /// than the element returned by DataElement, so the derived class controls how the edit is
        /// applied.
        /// </summary>
        public string user_comment { get { return DataElement.UserComment; } set { PerformWithWriteableCopy(element => element.UserComment = value); } }

        internal abstract ScriptBaseDataElement ParentElement { get; }
        internal abstract ScriptDeviceParameter DeviceParameter { get; }

        public bool has_sub_elements { get { return DataElement.HasSubElements; } }
        public bool is_range_type { get { return DataElement.IsRangeType; } }
        public bool is_enumeration { get { return DataElement.IsEnumeration; } }
        /// <summary>
        /// The union and watch flags exist only on extended element interfaces; when the element
        /// does not implement them the answer is false rather than an error.
        /// </summary>
        public bool is_union { get { IDataElement5 e5 = DataElement as IDataElement5; return e5 != null && e5.IsUnion; } }
        public bool can_access_online { get { IDataElement2 e2 = DataElement as IDataElement2; return e2 != null && e2.CanWatch; } }
        /// <summary>
        /// Looks the sub-element up by identifier on the live element and wraps it with this as
        /// parent. A new wrapper is built on every access, so results should be compared with
        /// Equals, not by reference.
        /// </summary>
        public virtual IScriptDataElement this[string stIdentifier] { get { return Create(DataElement[stIdentifier]); } }
        /// <summary>
        /// Both overloads test by identifier only, so an element taken from another parent but with
        /// the same identifier also counts as contained; the __contains__ forms forward to them.
        /// </summary>
        public bool contains(string stIdentifier) { return DataElement.SubElements.Contains(stIdentifier); }
        public bool contains(IScriptDataElement sub_element) { return DataElement.SubElements.Contains(sub_element.identifier); }
        public bool __contains__(string stIdentifier) { return contains(stIdentifier); }
        public bool __contains__(IScriptDataElement sub_element) { return contains(sub_element); }


        #endregion

        #region IScriptCompoundDataElement

        #region Indexer

        public bool Contains(IScriptDataElement item)
        {
            return contains(item);
        }

        /// <summary>
        /// Returns the position of the first sub-element whose identifier matches the item's, or -1
        /// for null or no match; like contains, it compares identifiers, not wrappers.
        /// </summary>
        public int IndexOf(IScriptDataElement item)
        {
            if (item == null)
                return -1;
            IDataElement subElements = DataElement;
            for (int i = 0; i < subElements.SubElements.Count; i++)
            {
                if (subElements.SubElements[i].Identifier == item.identifier)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The list is read-only for scripts: Insert, RemoveAt, the index setter, Add, Clear and
        /// Remove all forward to Common.READONLY instead of touching sub-elements, matching
        /// IsReadOnly.
        /// </summary>
        public void Insert(int index, IScriptDataElement item)
        {
            Common.READONLY.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Common.READONLY.RemoveAt(index);
        }

        /// <summary>
        /// Reads wrap the sub-element at the given position with this as parent, so the same
        /// position always resolves through the live collection.
        /// </summary>
        public IScriptDataElement this[int index]
        {
            get
            {
                IDataElement subElement = DataElement.SubElements[index];
                return Create(this, subElement);
            }
            set
            {
                Common.READONLY[index] = value;
            }
        }

        public void Add(IScriptDataElement item)
        {
            Common.READONLY.Add(item);
        }

        public void Clear()
        {
            Common.READONLY.Clear();
        }

        public void CopyTo(IScriptDataElement[] array, int arrayIndex)
        {
            IDataElementCollection subElements = DataElement.SubElements;
            // Checks for room before writing anything, so a failed call leaves the array
            // untouched; for example, array length 5 with arrayIndex 3 and 3 sub-elements gives 3
            // + 3 = 6 > 5 and throws.
            if (arrayIndex + subElements.Count > array.Length)
                throw new IndexOutOfRangeException(string.Format("arrayIndex={0} + Count={1} > array.Length={2}", arrayIndex, subElements.Count, array.Length));
            foreach (IDataElement subElement in subElements)
            {
                array[arrayIndex] = Create(subElement);
                arrayIndex++;
            }
        }

        public int Count { get { return DataElement.SubElements.Count; } }
        public bool IsReadOnly { get { return true; } }

        public bool Remove(IScriptDataElement item)
        {
            return Common.READONLY.Remove(item);
        }

        /// <summary>
        /// Sub-elements are wrapped lazily as the enumerator advances; OfType skips any entry that
        /// is not an IDataElement.
        /// </summary>
        public IEnumerator<IScriptDataElement> GetEnumerator()
        {
            return DataElement.SubElements.OfType<IDataElement>().Select(Create).GetEnumerator();
        }

        #endregion

        #endregion

        #region IScriptValueDataElement

        /// <summary>
        /// Reads the value from the connected device and returns it as IEC literal text. The steps
        /// are: check that the element can be watched and belongs to the primary project, create a
        /// watch, connect to the device object's online device, resume monitoring, and wait up to
        /// nTimeOut until the state is neither Pending nor Unknown. It then suspends monitoring and
        /// converts the value using the expression's type class.
        /// </summary>
        public string read_online_value(int nTimeOut)
        {
            IDataElement8 element8 = DataElement as IDataElement8;
            if (element8 == null || !element8.CanWatch)
                throw new InvalidOperationException("Online access not possible!");
            IScriptObject deviceObject = parameter.get_device_object().BaseObject;
            // Online access is refused when no primary project is open or when the device belongs
            // to another project, compared by handle.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != deviceObject.handle)
                throw new InvalidOperationException("Online access only in primary project!");
            IOnlineVarRef varRef = null;
            IOnlineDevice3 onlineDevice = null;
            try
            {
                varRef = element8.CreateWatch(true);
                onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.guid);
                // SharedConnect is paired with SharedDisconnect in the finally block, passing this
                // wrapper on both calls, so the connection is dropped even when waiting or
                // conversion throws.
                onlineDevice.SharedConnect(this);
                varRef.ResumeMonitoring();
                Common.WaitForCondition(() => !(varRef.State == VarRefState.Pending) && !(varRef.State == VarRefState.Unknown), nTimeOut);
                // Monitoring runs only between resume and suspend, so the watch is active just for
                // this read.
                varRef.SuspendMonitoring();
                TypeClass typeClass = varRef.Expression.Type.Class;

                return Common.ConverterToIec.GetLiteralText(varRef.Value, typeClass);
            }
            finally
            {
                // Each cleanup step is guarded by a null check, because either acquisition may
                // fail before its variable is assigned.
                if (onlineDevice != null)
                    onlineDevice.SharedDisconnect(this);
                if (varRef != null)
                    varRef.Release();
            }
        }

        /// <summary>
        /// The text is parsed as an IEC literal before any watch or connection is made, so an
        /// unparsable literal fails without touching the device. The parsed value becomes the
        /// watch's prepared value and is sent to the device with WriteVariables.
        /// </summary>
        public void write_online_value(string valueToWrite)
        {
            IDataElement8 element8 = DataElement as IDataElement8;
            if (element8 == null || !element8.CanWatch)
                throw new InvalidOperationException("Online access not possible!");
            IScriptObject deviceObject = parameter.get_device_object().BaseObject;
            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != deviceObject.handle)
                throw new InvalidOperationException("Online access only in primary project!");
            object _value;
            TypeClass _type;
            Common.ConverterFromIec.GetLiteralValue(valueToWrite, out _value, out _type);
            IOnlineVarRef varRef = null;
            IOnlineDevice3 onlineDevice = null;
            try
            {
                varRef = element8.CreateWatch(true);
                varRef.PreparedValue = _value;
                onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.guid);
                onlineDevice.SharedConnect(this);
                onlineDevice.WriteVariables(new IOnlineVarRef[] { varRef });
            }
            finally
            {
                if (onlineDevice != null)
                    onlineDevice.SharedDisconnect(this);
                if (varRef != null)
                    varRef.Release();
            }
        }

        public string default_value { get { return DataElement.DefaultValue; } }
        /// <summary>
        /// The setter goes through PerformWithWriteableCopy; enum_value and value_index both end by
        /// assigning this property, so all offline writes share that path.
        /// </summary>
        public string value { get { return DataElement.Value; } set { PerformWithWriteableCopy(element => element.Value = value); } }
        public string base_type { get { return DataElement.BaseType; } }

        #endregion

        #region IScriptEnumerationDataElement

        /// <summary>
        /// Maps the current value text to its enumeration entry and position; the cast throws
        /// InvalidCastException when the element does not implement IEnumerationDataElement.
        /// </summary>
        public IScriptEnumerationValue enum_value
        {
            get
            {
                IDataElement element = DataElement;
                string value = this.value;
                int index;
                IEnumerationValue enumValue = ((IEnumerationDataElement)element).GetEnumerationValue(value, out index);
                return new ScriptEnumerationValue(this, index, enumValue, value);
            }
            // Looks up the entry that matches the given value's text, then writes back the text
            // the element produces for that entry, so the stored value comes from the element's
            // own form.
            set
            {
                IEnumerationDataElement element = (IEnumerationDataElement)DataElement;
                int index;
                IEnumerationValue enumValue = element.GetEnumerationValue(value.value, out index);
                string valueText = element.GetValueForEnumeration(enumValue);
                this.value = valueText;
            }
        }

        /// <summary>
        /// Reads the value online as text, then maps it to an enumeration entry the same way the
        /// enum_value getter does.
        /// </summary>
        public IScriptEnumerationValue read_online_enum_value(int nTimeout)
        {
            string value = read_online_value(nTimeout);
            int index;
            IEnumerationValue enumValue = ((IEnumerationDataElement)DataElement).GetEnumerationValue(value, out index);
            return new ScriptEnumerationValue(this, index, enumValue, value);
        }

        public void write_online_value(IScriptEnumerationValue valueToWrite)
        {
            write_online_value(valueToWrite.value);
        }

        /// <summary>
        /// Yields entries lazily in array order, so each index is the entry's position in
        /// EnumerationValues and matches what value_index accepts.
        /// </summary>
        public IEnumerable<IScriptEnumerationValue> allowed_values
        {
            get
            {
                IEnumerationDataElement enumElement = (IEnumerationDataElement)DataElement;
                IEnumerationValue[] values = enumElement.EnumerationValues;
                for (int i = 0; i < values.Length; i++)
                    yield return new ScriptEnumerationValue(this, i, values[i], enumElement.GetValueForEnumeration(values[i]));
            }
        }

        /// <summary>
        /// The setter treats the number as a position in EnumerationValues, so a value outside 0 to
        /// Length-1 throws IndexOutOfRangeException; it then writes that entry's text through
        /// value. For example, value_index = 2 stores the text of the third entry.
        /// </summary>
        public int value_index { get { return ((IEnumerationDataElement)DataElement).GetValueEnumerationIndex(); } set { IEnumerationDataElement element = (IEnumerationDataElement)DataElement; IEnumerationValue enumValue = element.EnumerationValues[value]; string valueText = element.GetValueForEnumeration(enumValue); this.value = valueText; } }

        #endregion

        #region IScriptRangeDataElement

        public string min_value { get { return DataElement.MinValue; } }
        public string max_value { get { return DataElement.MaxValue; } }

        #endregion

        #region IEquatable

        /// <summary>
        /// Forwards to the interface overload, so both IEquatable forms and Equals(object) share
        /// one rule.
        /// </summary>
        public bool Equals(ScriptBaseDataElement other)
        {
            return Equals(other as IScriptDataElement);
        }

        public virtual bool Equals(IScriptDataElement other)
        {
            if (other == null)
                return false;
            // Equality requires the same runtime type, the same identifier and equal parents, so
            // the comparison walks up the whole parent chain.
            return GetType().Equals(other.GetType()) && identifier == other.identifier && parent.Equals(other.parent);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IScriptDataElement);
        }

        /// <summary>
        /// Hashing uses only the identifier, which stays consistent with Equals because equal
        /// wrappers always share it.
        /// </summary>
        public override int GetHashCode()
        {
            return _identifier.GetHashCode();
        }

        #endregion

        #region IO-Mapping

        /// <summary>
        /// An element is mappable only when its device parameter exists with an assigned channel
        /// type and the element carries an I/O mapping.
        /// </summary>
        public bool is_mappable_io
        {
            get
            {
                ScriptDeviceParameter deviceParameter = DeviceParameter;
                if (deviceParameter == null || deviceParameter.channel_type == ChannelType.NotAssigned)
                    return false;
                if (DataElement.IoMapping == null)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Created once, on the first access while the element is mappable, and then reused.
        /// </summary>
        private ScriptIoMapping _ioMapping;

        public IScriptIoMapping io_mapping
        {
            get
            {
                // Mappability is checked again on every access, so a cached instance is not
                // returned once the element stops being mappable.
                if (!is_mappable_io)
                    return null;
                if (_ioMapping == null)
                    _ioMapping = new ScriptIoMapping(this);
                return _ioMapping;
            }
        }

        #endregion

        /// <summary>
        /// Derived classes supply the live element and the way edits are committed; every getter
        /// above reads DataElement, and every setter hands a change to PerformWithWriteableCopy.
        /// </summary>
        protected internal abstract IDataElement DataElement { get; }

        protected internal abstract void PerformWithWriteableCopy(Action<IDataElement> action);

        /// <summary>
        /// parent is used by Equals, and parameter supplies the device object that online reads and
        /// writes connect to.
        /// </summary>
        public abstract object parent { get; }

        public abstract IScriptDeviceParameter parameter { get; }
    }
}
