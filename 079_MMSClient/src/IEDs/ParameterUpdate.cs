/*
 * Holds one parameter's configured value next to the value read from the SCL, keyed by parameter
 * id and SCL type.
 */
using System;

namespace MMS.Client.IEDs
{
    public class ParameterUpdate
    {
        public ParameterUpdate(long parameterId, string sclType, string configuredValue, string actualValue)
        {
            ParameterId = parameterId;
            SclType = sclType;
            ParameterValue = configuredValue;
            SCLValue = actualValue;
        }

        public long ParameterId { get; set; }

        public string SclType { get; set; }

        public string ParameterValue { get; set; }

        public string SCLValue { get; set; }

        public bool NeedUpdate()
        {
            // The comparison ignores case, so "TRUE" against "true" needs no update, while null
            // against an empty string does.
            return !string.Equals(ParameterValue, SCLValue, StringComparison.OrdinalIgnoreCase);
        }
    }
}
