/*
 * Limits which event group variation a binding may use for its static group variation. The
 * constructor registers the allowed event variations for each static variation, keyed by that
 * variation written as text, and every list includes 0. Verifier turns the binding's
 * StaticGroupDefaultVariation into such a key and passes it to the base class check, together with
 * EventGroupDefaultVariation and this verifier's own full and short messages.
 */
namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using DeviceBinding;
    using Strings = Dnp3.Server.Strings;
    using Dnp3.Common.Verifiers;

    /// <summary>
    /// Provides the verification code for the given event object types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EventObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventObjectVerifierAttribute"/> class.
        /// </summary>
        public EventObjectVerifierAttribute()
        {
            // For example, a static variation of 101 accepts an event variation of 0, 201, 202 or
            // 203.
            this.AddConstraint("101", new[] { 0, 201, 202, 203 });
            this.AddConstraint("102", new[] { 0, 201, 202, 203 });
            this.AddConstraint("301", new[] { 0, 401, 402, 403 });
            this.AddConstraint("302", new[] { 0, 401, 402, 403 });
            // These keys, like 4001 to 4003 below, accept only 0, so no event variation can be
            // paired with them.
            this.AddConstraint("1001", new int[] { 0 });
            this.AddConstraint("1002", new int[] { 0 });
            this.AddConstraint("2002", new[] { 0, 2202, 2206 });
            this.AddConstraint("2006", new[] { 0, 2202, 2206 });
            this.AddConstraint("2001", new[] { 0, 2201, 2205 });
            this.AddConstraint("2005", new[] { 0, 2201, 2205 });
            this.AddConstraint("2102", new[] { 0, 2302, 2306 });
            this.AddConstraint("2110", new[] { 0, 2302, 2306 });
            this.AddConstraint("2101", new[] { 0, 2301, 2305 });
            this.AddConstraint("2109", new[] { 0, 2301, 2305 });
            this.AddConstraint("3002", new[] { 0, 3202, 3204 });
            this.AddConstraint("3004", new[] { 0, 3202, 3204 });
            this.AddConstraint("3001", new[] { 0, 3201, 3203 });
            this.AddConstraint("3003", new[] { 0, 3201, 3203 });
            this.AddConstraint("3005", new[] { 0, 3205, 3207 });
            this.AddConstraint("4001", new int[] { 0 });
            this.AddConstraint("4002", new int[] { 0 });
            this.AddConstraint("4003", new int[] { 0 });
        }

        /// <summary>
        /// Dnp3 Object variable verifier for the Events.
        /// </summary>
        /// <param name="deviceBinding">Binding of the specific device.</param>
        /// <returns>It's true if at any moment there are no verification errors. </returns>
        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;
            var staticGroup = binding.StaticGroupDefaultVariation;
            var eventGroup = binding.EventGroupDefaultVariation;

            // The key is built with the invariant culture so that it matches the text keys
            // registered in the constructor exactly; for example, 2002 becomes "2002".
            return base.Verifier(staticGroup.ToString(CultureInfo.InvariantCulture), eventGroup, Strings.EventObjectVerifier_FullMessage, Strings.EventObjectVerifier_ShortMessage);
        }
    }
}
