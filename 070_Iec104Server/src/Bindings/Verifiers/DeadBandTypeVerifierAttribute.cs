/*
 * Restricts a mapping binding's dead band type according to its object type, using constraints
 * registered with the base Iec104ObjectVerifierAttribute. Disabled is paired with every server
 * type, while Absolute and Integrated are paired only with types 3, 4 and 5. Verifier looks up the
 * display text of the binding's object type and hands the type name, the type number, that text
 * and the must-be-disabled messages to the base check.
 */
namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using DeviceBinding;
    using Iec104.Common.Verifiers;
    using AP = Iec104.Server.AP;
    using Strings = Iec104.Server.Strings;

    /// <summary>
    /// Check verifier for deadBandType
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandTypeVerifierAttribute : Iec104ObjectVerifierAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeadBandTypeVerifierAttribute"/> class.
        /// </summary>
        public DeadBandTypeVerifierAttribute()
            : base()
        {
            var single = new int[] { 3, 4, 5 };

            // Taken from Iec104ServerCommon.AllServerTypes, so Disabled is registered for every
            // listed server type.
            var all = Iec104ServerCommon.AllServerTypes.ToArray();

            this.AddConstraint(Iec104DeadBandType.Disabled.ToString(), all);

            this.AddConstraint(Iec104DeadBandType.Absolute.ToString(), single);

            this.AddConstraint(Iec104DeadBandType.Integrated.ToString(), single);
        }

        /// <inheritdoc/>
        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            var connected = deviceBinding as ClientConnectedMappingBinding;

            // The enum name, such as "Absolute", is the same key the constructor used in
            // AddConstraint.
            var format = connected.DeadBandType.ToString();

            var type = connected.ObjectType;

            // The adapter is registered for the binding's runtime type so it can describe the
            // ObjectType property. EnumerationValues in that description holds one display value
            // per type number.
            var da = AP.Deps.DeviceAdapterFactory.Create();
            da.AddDeviceBindType(new[] { connected.GetType() });

            var enumerstionValues = da.GetPropertyDescription(deviceBinding, nameof(ClientConnectedMappingBinding.ObjectType))
                .EnumerationValues;

            // Indexed by the raw ObjectType number; for example, type 4 reads entry 4, whose text
            // is passed to the base check for the message.
            var value = enumerstionValues[type];

            return
                base.Verifier(
                    format,
                    type,
                    value.ToString(),
                    Strings.DeadBandTypeVerifier_MustBeDisabledFullMessage,
                    Strings.DeadBandTypeVerifier_MustBeDisabledShortMessage);
        }
    }
}
