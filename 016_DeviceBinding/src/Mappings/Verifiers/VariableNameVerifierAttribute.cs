/*
 * Property attribute naming an associated mapping variable and whether an empty value is
 * acceptable; both are fixed at construction and AcceptEmptyValue defaults to false.
 */
using System;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameVerifierAttribute : Attribute
    {
        public VariableNameVerifierAttribute(string associatedMappingVariable, bool acceptEmptyValue = false)
        {
            AssociatedMappingVariable = associatedMappingVariable;
            AcceptEmptyValue = acceptEmptyValue;
        }

        public bool AcceptEmptyValue { get; }

        public string AssociatedMappingVariable { get; }
    }
}
