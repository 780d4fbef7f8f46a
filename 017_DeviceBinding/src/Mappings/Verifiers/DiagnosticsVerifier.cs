namespace DeviceBinding.Mappings.Verifiers
{
    using System.Globalization;
    using CommunityToolkit.Diagnostics;
    using static DeviceBinding.AP;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Responsible for verifying standard diagnostics variables.
    /// </summary>
    public sealed class DiagnosticsVerifier : ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsVerifier"/> class.
        /// </summary>
        /// <param name="positionId">Position to be verified.</param>
        /// <param name="offset">Offset to be verified.</param>
        public DiagnosticsVerifier(long positionId, short offset)
        {
            PositionId = positionId;
            Offset = offset;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsVerifier"/> class.
        /// </summary>
        /// <param name="attribute">DiagnosticsVerifierAttribute instance.</param>
        public DiagnosticsVerifier(DiagnosticsVerifierAttribute attribute)
        {
            Guard.IsNotNull(attribute, nameof(attribute));

            PositionId = attribute.PositionId;
            Offset = attribute.Offset;
        }

        /// <summary>
        /// Gets position to be verified.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets offset to be verified.
        /// </summary>
        public short Offset { get; private set; }

        /// <summary>
        /// Gets the full message of verification result.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message of verification result.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity of verification result.
        /// </summary>
        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether determines whether or not to deny the user to save and compile the binding.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            System.Type type = deviceBinding.GetType();

            // Obtains a the DeviceAdapter instance for the bind type (IEC, Modbus, CANopen...).
            var deviceAdapter = Deps.DeviceAdapterFactory.Create();

            // Sets the bind type that it needs to adapt the properties of that type (one of IEC, Modbus, CANopen...).
            deviceAdapter.AddDeviceBindType(new[] { type });

            // Looks up the property marked with this position and offset on the concrete binding
            // type.
            var pi = Deps.DeviceAdapterFactory.GetPropertyInfo(type, PositionId, Offset);

            if (pi != null)
            {
                // Throws if the property value is null, since ToString is called on it directly.
                string variable = pi.GetValue(deviceBinding, null).ToString();
                // The required type name comes from the device description tag and is compared
                // with VariableType, so enum variables are checked by their base type.
                var mandatoryDataLength = deviceAdapter.GetCustomTag(deviceBinding, "ReqDiagnosticVarType");

                // A fresh variable with default options rejects constants, literals, addresses and
                // bit access, so such entries end with an empty VariableType.
                var tempMappingVariable = Deps.MappingVariableFactory.Create();
                tempMappingVariable.SetMetaObject(deviceBinding.MetaObject);
                // The MetaObject must be set first; otherwise assigning the name would not trigger
                // validation.
                tempMappingVariable.VariableName = variable;

                // An empty VariableType, whether from an empty, unresolved or rejected entry,
                // passes this check; other verifiers report those cases.
                if (!string.IsNullOrEmpty(tempMappingVariable.VariableType) && !tempMappingVariable.VariableType.Equals(mandatoryDataLength, System.StringComparison.OrdinalIgnoreCase))
                {
                    FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, mandatoryDataLength);
                    ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, mandatoryDataLength);
                    Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    IsDeniedSave = false;

                    return false;
                }
            }
            else
            {
                // A missing property means the attribute does not match the binding class, which
                // is a setup error rather than user input.
                throw new System.ArgumentException(string.Format(CultureInfo.InvariantCulture, "This binding does not contains a property with position and offset equals to {0} and {1}.", PositionId, Offset));
            }

            return true;
        }
    }
}
