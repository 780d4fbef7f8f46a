/*
 * Collects the display and range metadata of one bound device property from the data element the
 * binding maps to, trimming text values and storing them in read-only properties. The constructor
 * first loads everything from the data element, then lets a PropertyDescriptionAttribute replace
 * the base type. When the element has no sub elements and is neither a range nor an enumeration, a
 * base type that TypeHelper knows is turned into a range using its limits.
 */
using CodeBase.Helper;
using DeviceBinding.PropertyBindings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Reflection;

namespace DeviceBinding
{
    public class PropertyDescription : IPropertyDescription
    {
        internal PropertyDescription(string propertyName, IDataElement dataElement,
            PropertyBinding propertyBinding,
            PropertyDescriptionAttribute propertyDescriAttrib)
        {
            _dataElement = dataElement;
            PropertyName = propertyName;
            PropertyBinding = propertyBinding;
            // PropertyBinding must be assigned before this call, because the load reads its
            // ParameterBind. The attribute's base type is applied afterwards, so it replaces the
            // one taken from the data element. Any range limits already derived from the element's
            // base type remain.
            LoadPropertyDescription();

            if (propertyDescriAttrib != null &&
                !string.IsNullOrWhiteSpace(propertyDescriAttrib.BaseType))
            {
                BaseType = propertyDescriAttrib.BaseType;
            }
        }

        public string PropertyName { get; private set; }

        public long? ParameterId { get; private set; }

        public string VisibleName { get; private set; }

        public string Description { get; private set; }

        public string SectionName { get; private set; }

        public string Unit { get; private set; }

        public string BaseType { get; private set; }

        public string DefaultValue { get; private set; }

        public bool IsRangeType { get; private set; }

        public bool IsEnumerationType { get; private set; }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }

        public IEnumerationValue[] EnumerationValues { get; private set; }

        public PropertyInfo PropertyInfo
        {
            get { return PropertyBinding?.PropertyInfo; }
        }

        internal PropertyBinding PropertyBinding { get; private set; }

        /// <summary>
        /// Checks against the given meta object rather than the element passed to the constructor.
        /// The property is ignored only when no data element is found through its connector and the
        /// binding allows that.
        /// </summary>
        public bool IsIgnoreProperty(IMetaObject metaObject)
        {
            var connector = PropertyBinding.ParameterBind.FindConnector(metaObject);
            var dataElement = PropertyBinding.ParameterBind.GetDataElement(connector);
            bool ignoreWhenNonExistent = PropertyBinding.ParameterBind.IgnoreWhenNonExistent;
            return dataElement == null && ignoreWhenNonExistent;
        }

        public override string ToString()
        {
            return PropertyBinding.PropertyInfo.ToString();
        }

        /// <summary>
        /// Null or empty gives null, and any other string is trimmed. For example, " mm " becomes
        /// "mm", while a string of blanks becomes empty rather than null.
        /// </summary>
        private static string CustomTrim(string str)
        {
            return string.IsNullOrEmpty(str) ? null : str.Trim();
        }

        private void LoadPropertyDescription()
        {
            // With no data element and IgnoreWhenNonExistent set, every description property keeps
            // its default of null or false. The steps below read _dataElement without a check, so
            // in every other case a data element must be supplied.
            if (_dataElement == null && PropertyBinding.ParameterBind.IgnoreWhenNonExistent)
            {
                return;
            }

            if (_dataElement is IParameter parameter)
            {
                ParameterId = parameter.Id;
                SectionName = parameter.Section?.Name;
            }

            VisibleName = CustomTrim(_dataElement.VisibleName);

            Description = CustomTrim(_dataElement.Description);

            Unit = CustomTrim(_dataElement.Unit);

            DefaultValue = CustomTrim(_dataElement.DefaultValue);

            IsRangeType = _dataElement.IsRangeType;
            IsEnumerationType = _dataElement.IsEnumeration;

            if (IsRangeType)
            {
                MinValue = CustomTrim(_dataElement.MinValue);
                MaxValue = CustomTrim(_dataElement.MaxValue);
            }

            if (IsEnumerationType)
            {
                // EnumerationValues stays null when the element reports an enumeration but is not
                // an IEnumerationDataElement.
                EnumerationValues = (_dataElement as IEnumerationDataElement)?.EnumerationValues;
            }

            // BaseType is read only for elements without sub elements; for any other element it
            // stays null unless the attribute sets it.
            if (_dataElement.SubElements.Count == 0)
            {
                BaseType = CustomTrim(_dataElement.BaseType);

                if (!IsRangeType && !IsEnumerationType)
                {
                    string minValue = "0";
                    string maxValue = "0";
                    // The "0" values only initialise the out arguments. The limits are taken, and
                    // the property reported as a range, only when TypeHelper returns true for the
                    // type.
                    if (TypeHelper.GetLimitsOfNumberByType(BaseType, out minValue, out maxValue))
                    {
                        IsRangeType = true;
                        MinValue = minValue;
                        MaxValue = maxValue;
                    }
                }
            }
        }

        private IDataElement _dataElement;
    }
}
