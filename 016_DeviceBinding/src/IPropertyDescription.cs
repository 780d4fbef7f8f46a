/*
 * Describes one device binding property: its name, an optional parameter id, display texts, base
 * type, default value, range or enumeration limits, and the reflected PropertyInfo.
 */
namespace DeviceBinding
{
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Interface para armazenar as descrições das propriedades dos DeviceBindings
    /// </summary>
    public interface IPropertyDescription
    {
        string PropertyName { get; }
        /// <summary>
        /// Nullable, so a property may have no parameter id at all.
        /// </summary>
        long? ParameterId { get; }
        string VisibleName { get; }
        string Description { get; }
        string SectionName { get; }
        string Unit { get; }
        string BaseType { get; }
        string DefaultValue { get; }
        bool IsRangeType { get; }
        bool IsEnumerationType { get; }
        string MinValue { get; }
        string MaxValue { get; }
        IEnumerationValue[] EnumerationValues { get; }
        PropertyInfo PropertyInfo { get; }

        /// <summary>
        /// Whether the property is ignored depends on the meta object passed in, not only on the
        /// description.
        /// </summary>
        bool IsIgnoreProperty(IMetaObject metaObject);
    }
}
