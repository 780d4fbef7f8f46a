/*
 * Serializable transmission settings: destination, mode and cycle time factor.
 * TransmissionModeString converts the mode to and from localized text.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    [Serializable]
    public class TransmissionSettings
    {
        /// <summary>
        /// The id of the destination ecu
        /// </summary>
        public byte Destination { get; set; }

        /// <summary>
        /// The transmission mode
        /// </summary>
        public TransmissionMode Mode { get; set; }

        /// <summary>
        /// The String representation of the transmission mode.
        /// </summary>
        public string TransmissionModeString
        {
            get
            {
                switch (Mode)
                {
                    case TransmissionMode.ChangeOfState:
                        return Strings.TransmissionModeCoS;
                    case TransmissionMode.ApplicationTriggered:
                        return Strings.TransmissionModeTriggered;
                    case TransmissionMode.Cyclic:
                        return Strings.TransmissionModeCyclic;
                    case TransmissionMode.OnRequest:
                        return Strings.TransmissionModeOnRequest;
                }
                
                // Modes without a case map to an empty string.
                return string.Empty;
            }
            set
            {
                // Comparison is ordinal and exact. Unmatched text leaves Mode unchanged, and a
                // null value throws.
                if (value.Equals(Strings.TransmissionModeCoS))
                    Mode = TransmissionMode.ChangeOfState;
                else if (value.Equals(Strings.TransmissionModeCyclic))
                    Mode = TransmissionMode.Cyclic;
                else if (value.Equals(Strings.TransmissionModeOnRequest))
                    Mode = TransmissionMode.OnRequest;
                else if (value.Equals(Strings.TransmissionModeTriggered))
                    Mode = TransmissionMode.ApplicationTriggered;
            }
        }

        public uint CycleTimeFactor { get; set; }

        public TransmissionSettings DeepCopy()
        {
            // Every field is a value type, so the memberwise clone is a full independent copy.
            return (TransmissionSettings)MemberwiseClone();
        }
    }
}
