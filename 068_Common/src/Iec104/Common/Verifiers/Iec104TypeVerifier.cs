using System;
using System.Globalization;
using System.Linq;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using static Iec104.Common.Iec104Types;

namespace Iec104.Common.Verifiers
{
    /// <summary>
    /// Validates the compatibility between the IEC 104 type and the variable type.
    /// </summary>
    public abstract class Iec104ObjectVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        private Iec104TypeConstraints _iec104TypeConstraints;

        protected Iec104ObjectVerifierAttribute()
        {
            _iec104TypeConstraints = new Iec104TypeConstraints();
        }

        /// <summary>
        /// Verifies if the variable type is compatible with the IEC 104 type.
        /// </summary>
        /// <param name="deviceBinding">Representation of the device.</param>
        /// <returns>True if the types are compatibles. Otherwise, false.</returns>
        public abstract bool Verifier(IDeviceBinding deviceBinding);

        #region IDeviceMessage

        public string FullMessage { get; protected set; }
        public string ShortMessage { get; protected set; }
        public Severity Severity { get; protected set; }
        public bool IsDeniedSave { get; protected set; }

        #endregion

        /// <summary>
        /// Verifies if the variable type is compatible with the specified IEC 104 type.
        /// </summary>
        /// <param name="value">Variable type.</param>
        /// <param name="iec104Type">IEC 104 type.</param>
        /// <param name="iec104TypeDescription">IEC 104 type description.</param>
        /// <param name="fullMessageText">Verifier full message text.</param>
        /// <param name="shortMessageText">Verifier short message text.</param>
        /// <returns>True if variable type is compatible with the specified IEC type. Otherwise, false.</returns>
        protected bool Verifier(string value, int iec104Type, string iec104TypeDescription, string fullMessageText, string shortMessageText)
        {
            // A variable with no type is accepted, so an unbound mapping passes.
            if (string.IsNullOrEmpty(value)) return true;

            // Only the failing path sets the messages; a passing call leaves any earlier message
            // in place.
            if (!_iec104TypeConstraints.Valid(value, iec104Type))
            {
                // Placeholder 0 gets the type description and placeholder 1 gets the variable
                // type.
                FullMessage = string.Format(CultureInfo.InvariantCulture, fullMessageText, iec104TypeDescription, value);
                ShortMessage = string.Format(CultureInfo.InvariantCulture, shortMessageText, iec104TypeDescription, value);
                Severity = Severity.Error;
                // Errors are reported but still let the configuration be saved.
                IsDeniedSave = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a constraint between a variable type and a list of IEC 104 types.
        /// </summary>
        /// <param name="value">Variable type.</param>
        /// <param name="iec104Types">List of IEC 104 types.</param>
        protected void AddConstraint(string value, params int[] iec104Types)
        {
            _iec104TypeConstraints.AddConstraint(value, iec104Types);
        }
    }

    /// <summary>
    /// Verifier for IEC 104 object binding to application variables.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class Iec104TypeVerifierAttribute : Iec104ObjectVerifierAttribute
    {
        public Iec104TypeVerifierAttribute()
        {
            // Builds the qualified name "LibDataTypes.DBP", which takes the same types as a bare
            // DBP.
            var dbpStructName = string.Join(".", "LibDataTypes", "DBP");

            var monItens = new int[] { SinglePointInformation, SingleCommand };
            var dbpItens = new int[] { DoublePointInformation, DoubleCommand, RegulatingStepCommand };
            var meaItens = new int[] { MeasuredValueNormalized, MeasuredValueScaled, MeasuredValueFloat, SettingPointCommandNormalized, SettingPointCommandScaled, IntegratedTotals };
            // DINT takes only the float measured value and integrated totals, for example INT
            // cannot be IntegratedTotals' only source.
            var intTotals = new int[] { MeasuredValueFloat, IntegratedTotals };
            var meaFloat = new int[] { MeasuredValueFloat, SettingPointCommandFloat };
            AddConstraint("BOOL", monItens);
            AddConstraint("BIT", monItens);
            AddConstraint("DBP", dbpItens);
            AddConstraint(dbpStructName, dbpItens);
            AddConstraint("USINT", StepPositionInformation);
            // Unsigned 16- and 32-bit variables map only to the float measured value.
            AddConstraint("UINT", MeasuredValueFloat);
            AddConstraint("UDINT", MeasuredValueFloat);
            AddConstraint("INT", meaItens);
            AddConstraint("DINT", intTotals);
            AddConstraint("REAL", meaFloat);
            AddConstraint("DWORD", BitStringInformation, BitStringCommand);
        }

        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            // Assumes the binding implements IIec104MappingBinding; any other binding gives null
            // and then an exception.
            var typeBinding = deviceBinding as IIec104MappingBinding;
            var variableType = typeBinding.MappingVariableType;
            var iec104Type = typeBinding.ObjectType;
            var iec104PropertyDesc = AP.Deps.DeviceAdapterFactory.Create(typeBinding.GetType())
                .GetPropertyDescription(deviceBinding, nameof(IIec104MappingBinding.ObjectType)).EnumerationValues;
            // Indexes the enumeration values by the object type number, so the Iec104Types values
            // must match their positions.
            var iec104TypeDescription = iec104PropertyDesc[iec104Type].ToString();
            string fullMessageText = Strings.Iec104TypeVerifier_FullMessage;
            string shortMessageText = Strings.Iec104TypeVerifier_ShortMessage;
            var result = Verifier(variableType, iec104Type, iec104TypeDescription, fullMessageText,  shortMessageText);
            // A bare DBP type passes the type check but must also come from the library DBP type;
            // the qualified name is not checked again.
            if (result && string.Equals(variableType, "DBP", StringComparison.OrdinalIgnoreCase))
                return VerifierDbp(typeBinding.AccessName);
            return result;
        }

        private bool VerifierDbp(string variableAccessName)
        {
            if (CodeBase.CommonCode.IsLibDataTypeDbpVariable(variableAccessName)) return true;

            FullMessage = Strings.DbpVerifier_FullMessage;
            ShortMessage = Strings.DbpVerifier_ShortMessage;
            Severity = Severity.Error;
            IsDeniedSave = false;
            return false;
        }
    }

    /// <summary>
    /// Verifier for data link timeouts: t2 &lt; t1 &lt; t3.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LinkLayerTimeOutsVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        public LinkLayerTimeOutsVerifierAttribute(long positionId)
        {
            PositionId = positionId;
        }

        /// <summary>
        /// Gets position identifier of parameter triggered the verifier.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets debug information offset of the parameter triggered the verifier.
        /// </summary>
        public short? Offset { get; private set; }

        /// <summary>
        /// Verifies if parameter satisfies the restriction.
        /// </summary>
        /// <param name="deviceBinding">Representation of the device.</param>
        /// <returns>True if parameter is valid. Otherwise, false.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var linkBinding = deviceBinding as IIec104DataLinkBinding;
            // The name reads as t1 < t2, but the test is t1 > t2.
            var t1LessThanT2 = linkBinding.TimeOutT1 > linkBinding.TimeOutT2;
            // The name reads as t2 < t3, but the test is t3 > t1.
            var t2LessThanT3 = linkBinding.TimeOutT3 > linkBinding.TimeOutT1;

            // With both orders held, for example t2 = 10, t1 = 15, t3 = 20, no descriptions or
            // positions are looked up.
            if (t1LessThanT2 && t2LessThanT3) return true;

            var deviceAdapter = AP.Deps.DeviceAdapterFactory.Create(linkBinding.GetType());
            string timeOutT1Desc = deviceAdapter.GetPropertyDescription(linkBinding, nameof(IIec104DataLinkBinding.TimeOutT1)).VisibleName;
            string timeOutT2Desc = deviceAdapter.GetPropertyDescription(linkBinding, nameof(IIec104DataLinkBinding.TimeOutT2)).VisibleName;
            string timeOutT3Desc = deviceAdapter.GetPropertyDescription(linkBinding, nameof(IIec104DataLinkBinding.TimeOutT3)).VisibleName;

            long t1PosId = deviceAdapter.GetPositionId(deviceBinding, nameof(IIec104DataLinkBinding.TimeOutT1)).Position;
            long t3PosId = deviceAdapter.GetPositionId(deviceBinding, nameof(IIec104DataLinkBinding.TimeOutT3)).Position;

            // Only the parameter that owns this attribute reports the failure: t1 reports the
            // t1/t2 order and t3 reports the t3/t1 order.
            if (PositionId == t1PosId)
            {
                if (!t1LessThanT2)
                {
                    // Says that the first named timeout must be greater than the second, here T1
                    // over T2.
                    var msgText = string.Format(CultureInfo.InvariantCulture, Strings.DataLinkTimeOutsVerifier_MustBeGreaterFullMessage, timeOutT1Desc, timeOutT2Desc);
                    FullMessage = msgText;
                    ShortMessage = msgText;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                return true;
            }

            if (PositionId == t3PosId)
            {
                if (!t2LessThanT3)
                {
                    // Here T3 must be greater than T1.
                    var msgText = string.Format(CultureInfo.InvariantCulture, Strings.DataLinkTimeOutsVerifier_MustBeGreaterFullMessage, timeOutT3Desc, timeOutT1Desc);
                    FullMessage = msgText;
                    ShortMessage = msgText;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                return true;
            }
            // A failing order on a parameter that is neither t1 nor t3 returns false with no
            // message set.
            return false;
        }

        #region IDeviceMessage

        /// <summary>
        /// Gets the error description.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the resume of error description.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the <see cref="Severity"/> of the message.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets whether configuration can't be saved with this parameters values.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        #endregion
    }
}
