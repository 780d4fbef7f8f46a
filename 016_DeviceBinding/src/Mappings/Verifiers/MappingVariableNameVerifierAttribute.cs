/*
 * Property attribute naming another property of the same binding that holds an IMappingVariable,
 * and resolving that variable through reflection; AcceptEmptyValue is a settable flag.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MappingVariableNameVerifierAttribute : Attribute
    {
        public MappingVariableNameVerifierAttribute(string mappingVariablePropertyName)
        {
            MappingVariablePropertyName = mappingVariablePropertyName;
        }

        public bool AcceptEmptyValue { get; set; }

        public string MappingVariablePropertyName { get; private set; }

        public static IMappingVariable GetMappingVariable(IDeviceBinding deviceBinding, MemberInfo memberInfo)
        {
            // Reads the attribute from the member, inherited ones included, then delegates to the
            // instance overload.
            MappingVariableNameVerifierAttribute attribute = memberInfo
                .GetCustomAttributes(typeof(MappingVariableNameVerifierAttribute), true)
                .Cast<MappingVariableNameVerifierAttribute>()
                .FirstOrDefault();

            return attribute.GetMappingVariable(deviceBinding);
        }

        public IMappingVariable GetMappingVariable(IDeviceBinding deviceBinding)
        {
            // Searches the binding's runtime type for a public instance property; a value that is
            // not an IMappingVariable yields null.
            return deviceBinding.GetType().GetProperty(MappingVariablePropertyName,
                        BindingFlags.Public | BindingFlags.Instance).GetValue(deviceBinding, null) as IMappingVariable;
        }
    }
}
