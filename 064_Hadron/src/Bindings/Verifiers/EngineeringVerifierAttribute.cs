/*
 * Checks the engineering variable of a CPU engineering binding against its input, but only when
 * the engineering variable is marked valid. The checks run in order and the first failure wins.
 * The type must be exactly REAL, the number of array dimensions must match the input, and the
 * sizes must be equal. The failure text and error severity are stored on the attribute.
 */
using System;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using Hadron;


namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EngineeringVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Verifies the engineering device binding properties of an ADC channel.
        /// </summary>
        /// <param name="deviceBinding">Engineering device binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding is expected to be a CpuEngineeringBinding; it is read below without a
            // null check.
            var myBinding = deviceBinding as CpuEngineeringBinding;
            
            if (myBinding.IsEngValid)
            {
                // The comparison is ordinal and case sensitive, so LREAL or real both fail.
                if (myBinding.EngDataType != "REAL")
                {
                    this.FullMessage = Strings.EngineeringDataTypeVerifier_Message;
                    this.ShortMessage = Strings.EngineeringDataTypeVerifier_Message;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                if (myBinding.InputArrayDimensions.Count != myBinding.EngArrayDimensions.Count)
                {
                    // When the counts differ and the input is not an array, the engineering
                    // variable must be single; otherwise it must be an array. For example, input 0
                    // dimensions and engineering 1 gives ShouldBeSingleVar.
                    if (myBinding.InputArrayDimensions.Count == 0)
                    {
                        this.FullMessage = Strings.EngeneeringVerifier_ShouldBeSingleVar;
                    }
                    else
                    {
                        this.FullMessage = Strings.EngeneeringVerifier_ShouldBeArray;
                    }
                        this.ShortMessage = FullMessage;
                        this.Severity = Severity.Error;
                        this.IsDeniedSave = false;
                        return false;
                }

                // Reached only when the dimension counts match; differing sizes still fail.
                if (!myBinding.InputSize.Equals(myBinding.EngSize))
                {
                    this.FullMessage = Strings.EngineeringDataSizeVerifier_Message;
                    this.ShortMessage = Strings.EngineeringDataSizeVerifier_Message;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// gets the full message.
        /// </summary>
        public string FullMessage
        { get; private set; }

        /// <summary>
        /// gets the short message.
        /// </summary>
        public string ShortMessage
        { get; private set; }

        /// <summary>
        /// gets the verification severity.
        /// </summary>
        public Severity Severity
        { get; private set; }
        public bool IsDeniedSave
        { get; private set; }
    }
}
