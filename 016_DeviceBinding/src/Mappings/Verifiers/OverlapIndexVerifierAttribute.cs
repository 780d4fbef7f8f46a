/*
 * Repeatable class attribute pairing a mapping type with a property name; both are required, and
 * null for either throws ArgumentNullException, while an empty name is accepted.
 */
using System;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class OverlapIndexVerifierAttribute : Attribute
    {
        public OverlapIndexVerifierAttribute(Type mappingType, string propertyName)
        {
            MappingType = mappingType ?? throw new ArgumentNullException(nameof(mappingType));
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
        }

        public Type MappingType { get; }

        public string PropertyName { get; }
    }
}
