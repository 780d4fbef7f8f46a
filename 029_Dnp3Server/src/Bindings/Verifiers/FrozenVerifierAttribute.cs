/*
 * Checks a whole device at once: each binding whose static group (variation divided by 100) is 21
 * must cover only DNP indices that a group 20 binding also covers. The first pass marks the group
 * 20 indices in a bit array sized from the DnpIndex property's maximum and collects the group 21
 * bindings. The second pass yields one error for each collected binding that has at least one
 * unmarked index.
 */
namespace Dnp3.Server.Bindings.Verifiers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using DeviceBinding;
    using Strings = Dnp3.Server.Strings;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Provides message verifier for the Frozen counter variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FrozenVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Verifies the bindings in the device.
        /// </summary>
        /// <param name="context">Device verifier context.</param>
        /// <returns>Produced messages.</returns>
        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            var maxIndex = 0;
            BitArray counterMapping = null;
            var frozenAnalogInputs = new List<ClientConnectedMappingBinding>();

            foreach (var binding in context.GetDeviceBindingsOfType<ClientConnectedMappingBinding>())
            {
                // With DnpIndex 5 and Size 3, the binding covers indices 5, 6 and 7, so
                // maxMappingIndex is 7.
                var maxMappingIndex = binding.DnpIndex + binding.Size - 1; // Size are 1 based=>substract 1

                // The bit array is created from the first binding, because the maximum index comes
                // from a binding's property description; with no bindings it stays null and
                // nothing is yielded.
                if (counterMapping == null)
                {
                    maxIndex = GetMaxDnpIndex(context.DeviceAdapter, binding);
                    counterMapping = new BitArray(maxIndex + 1);
                }

                // Bindings with Size 0, or reaching past maxIndex, are ignored in both roles,
                // which keeps every index written or read later inside the bit array.
                if ((binding.Size > 0) && (maxMappingIndex <= maxIndex))
                {
                    // Integer division strips the variation: 2002 / 100 is 20, and 2101 / 100 is
                    // 21.
                    var staticGroup = binding.StaticGroupDefaultVariation / 100;
                    if (staticGroup == 20)
                    {
                        for (var i = binding.DnpIndex; i <= maxMappingIndex; ++i)
                        {
                            counterMapping[i] = true;
                        }

                        continue;
                    }

                    if (staticGroup == 21)
                    {
                        frozenAnalogInputs.Add(binding);
                    }
                }
            }

            // search the frozen counters without a counter mapped at the same index
            foreach (var frozenAnalogInput in frozenAnalogInputs)
            {
                var start = frozenAnalogInput.DnpIndex;
                var end = frozenAnalogInput.DnpIndex + frozenAnalogInput.Size - 1;
                bool frozenError = false;

                // A single unmarked index is enough to flag the whole binding, so the scan stops
                // at the first one.
                for (var i = start; i <= end; ++i)
                {
                    if (!counterMapping[i])
                    {
                        frozenError = true;
                        break;
                    }
                }

                if (frozenError)
                {
                    // The error is placed at the binding's DnpIndex cell and carries the binding's
                    // Range.
                    var line = context.DeviceAdapter.GetCombinedPosition(frozenAnalogInput, nameof(ClientConnectedMappingBinding.DnpIndex));
                    var message = context.Messager.CreateError(line, Strings.FrozenVerifier_FullMessage, Strings.FrozenVerifier_ShortMessage, frozenAnalogInput.Range);
                    yield return message;
                }
            }
        }

        /// <summary>
        /// Parses the MaxValue text of the DnpIndex property description with the invariant
        /// culture; a non-numeric value makes int.Parse throw.
        /// </summary>
        private static int GetMaxDnpIndex(IDeviceAdapter deviceAdapter, ClientConnectedMappingBinding binding)
        {
            return int.Parse(deviceAdapter.GetPropertyDescription(binding, nameof(ClientConnectedMappingBinding.DnpIndex)).MaxValue, CultureInfo.InvariantCulture);
        }
    }
}
