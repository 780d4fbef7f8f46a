/*
 * Checks that the variable named by a binding's mapping variable is a single BIT or BOOL. A fresh
 * mapping variable is built from the factory and bound to the device's meta object. The name is
 * then assigned, and the resolved error text, size and type are read from that copy.
 */
namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Represents the verifier that has to be used in the class the mappingVariable in NexoStopDevice.
    /// The corresponding verification process will be carried out after a intervention in some field of this property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameDataTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as IHasMappingVariable;
            // Of the eight factory flags, only the seventh, the input-value-source one, is set.
            var variable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
            variable.SetMetaObject(deviceBinding.MetaObject);
            variable.VariableName = binding.MappingVariable.VariableName;

            // A name that does not resolve passes here; size and type are checked only for
            // resolved names.
            if (string.IsNullOrEmpty(variable.ErrorText))
            {
                var isSizeBitValid = variable.Size == 1;
                var datatype = variable.VariableType;
                var isDataTypeValid = datatype.Equals("BIT", StringComparison.OrdinalIgnoreCase) ||
                                      datatype.Equals("BOOL", StringComparison.OrdinalIgnoreCase);

                // Both size 1 and a BIT or BOOL type are needed; a single INT fails on type and a
                // BOOL of size 8 fails on size.
                if (!isSizeBitValid || !isDataTypeValid)
                {
                    // The message shows the name taken from the binding's own variable, with "BIT"
                    // and "BOOL" as the allowed types.
                    var message = string.Format(
                        CultureInfo.InvariantCulture,
                        Hadron.Strings.InputVerifier_DataType,
                        binding.MappingVariable.VariableName,
                        "BIT",
                        "BOOL");
                    this.FullMessage = message;
                    this.ShortMessage = message;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
