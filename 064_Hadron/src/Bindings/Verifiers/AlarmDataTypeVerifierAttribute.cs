/*
 * Checks an alarm of a CPU events grouping, choosing the rule by whether any
 * CpuEventsGroupingBinding device loads from the binding's meta object. With such a parent, an
 * alarm that lacks a delay name, a valid variable or a data type is an error. Without one, a
 * complete alarm must use a variable of size 1 typed BIT or BOOL. On failure, the message, error
 * severity and save flag are stored on the attribute for the caller to read.
 */
using PELTELOR.ElreVia.Core.Messages;
using static Hadron.AP;
using DeviceBinding;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using System.Globalization;
using System.Linq;


namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmDataTypeVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Verifies the data type of an alarm binding.
        /// </summary>
        /// <param name="deviceBinding">Alarm binding.</param>
        /// <returns>True if verification is successful, False otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The binding is expected to be a CpuEventsGroupingAlarmBinding; its members are read
            // below without a null check.
            var myBinding = deviceBinding as CpuEventsGroupingAlarmBinding;
            var factory = Deps.DeviceAdapterFactory.Create();

            factory.AddDeviceBindType(typeof(CpuEventsGroupingBinding));
            // True when loading devices of the grouping type from this meta object yields at least
            // one device.
            var validParent = factory.LoadDevices(deviceBinding.MetaObject).Any();

            // An event counts as complete only when the delay name and data type are not blank and
            // the variable is valid.
            var validEvent = !string.IsNullOrWhiteSpace(myBinding.AlarmExcessiveDelay)
                             && myBinding.IsValidVariable
                             && !string.IsNullOrWhiteSpace(myBinding.VariableDataType);

            string verifiedMessage = null;

            // The other two combinations, both true or both false, set no message and pass.
            if (validParent && !validEvent)
            {
                verifiedMessage = string.Format(CultureInfo.InvariantCulture, Strings.CpuEventsGroupAlarmNeedVariable_Message);
            }
            else if (!validParent && validEvent)
            {
                // Size 1 and a BIT or BOOL type in any letter case are both needed; for example,
                // bool of size 1 passes and BOOL of size 2 fails.
                bool binaryVariable = myBinding.VariableSize == 1;
                string variable = myBinding.VariableDataType;
                bool validDataType = variable.Equals("BIT", StringComparison.OrdinalIgnoreCase)
                                     || variable.Equals("BOOL", StringComparison.OrdinalIgnoreCase);

                if (!binaryVariable || !validDataType)
                {
                    verifiedMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.InputVerifier_DataType,
                        myBinding.AlarmExcessiveDelay,
                        "BIT",
                        "BOOL"
                        );
                }
            }
            // Any non-blank message means failure; the error is reported but does not deny saving.
            if (!string.IsNullOrWhiteSpace(verifiedMessage))
            {
                this.FullMessage = verifiedMessage;
                this.ShortMessage = verifiedMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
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
