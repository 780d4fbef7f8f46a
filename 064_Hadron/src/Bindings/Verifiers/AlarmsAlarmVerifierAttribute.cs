/*
 * Checks the alarm variable of a CPU alarms binding against its input variable, but only when the
 * alarm is marked valid. The checks run in order and the first failure wins. The alarm type must
 * be exactly BIT or BOOL, the alarm and input must have the same number of array dimensions, and
 * their sizes must be equal. The failure text is stored on the attribute with error severity.
 */
using System;
using Hadron;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using CodeBase.Helper;


namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmsAlarmVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Verifies the alarm variable of an alarms binding.
        /// </summary>
        /// <param name="deviceBinding">Alarms binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding is expected to be a CpuAlarmsBinding; it is used below without a null
            // check.
            var myBinding = deviceBinding as CpuAlarmsBinding;           
            
            if (myBinding.IsAlarmValid)
            {
                // The comparison is ordinal and case sensitive, so a type reported as bool fails
                // here.
                if (myBinding.AlarmDataType != "BIT" &&
                    myBinding.AlarmDataType != "BOOL")
                {
                    this.FullMessage = Strings.AlarmsAlarmVerifier_TypeMessage;
                    this.ShortMessage = Strings.AlarmsAlarmVerifier_TypeMessage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                if (myBinding.InputArrayDimensions.Count != myBinding.AlarmArrayDimensions.Count)
                {
                    // When the counts differ and the input has no dimensions, the alarm must be a
                    // single variable; otherwise it must be an array like the input. For example,
                    // input with 1 dimension and alarm with 0 gives ShouldBeArray.
                    if (myBinding.InputArrayDimensions.Count == 0)
                    {
                        this.FullMessage = Strings.AlarmsAlarmVerifier_ShouldBeSingleVar;
                    }
                    else
                    {
                        this.FullMessage = Strings.AlarmsAlarmVerifier_ShouldBeArray;
                    }
                        this.ShortMessage = this.FullMessage;
                        this.Severity = Severity.Error;
                        this.IsDeniedSave = false;
                        return false;
                }

                // Reached only when the dimension counts match. Unequal sizes still fail, for
                // example input size 8 with alarm size 4.
                if (!myBinding.InputSize.Equals(myBinding.AlarmSize))
                {
                    this.FullMessage = Strings.AlarmsAlarmVerifier_SizeMessage;
                    this.ShortMessage = Strings.AlarmsAlarmVerifier_SizeMessage;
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
