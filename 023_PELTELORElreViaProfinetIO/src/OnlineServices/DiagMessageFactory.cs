/*
 * Builds display messages from the payload items of an alarm. Only channel diagnosis items and
 * manufacturer items produce a message; any other item gives an empty list. Channel error texts
 * come first from the texts registered with AddErrorText. After that the fixed standard table is
 * tried, and last comes a generated hexadecimal fallback. Registered texts must be added before
 * GetErrorMessages is called for them to take effect.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>
    /// Turns the entries of an alarm into diagnosis messages. Texts a device description gives
    /// for its own error types are added with AddErrorText; the others get the standard texts.
    /// </summary>
    internal class DiagMessageFactory
    {
        /// <summary>
        /// Per-instance table that takes precedence over standardTexts for the same error type.
        /// </summary>
        private readonly Dictionary<ushort, string> errorTexts = new Dictionary<ushort, string>();

        private static readonly Dictionary<ushort, string> standardTexts = new Dictionary<ushort, string>
        {
            { 0x0001, "Short circuit" },
            { 0x0002, "Undervoltage" },
            { 0x0003, "Overvoltage" },
            { 0x0004, "Overload" },
            { 0x0005, "Overtemperature" },
            { 0x0006, "Line break" },
            { 0x0007, "Upper limit value exceeded" },
            { 0x0008, "Lower limit value exceeded" },
            { 0x0009, "Error" }
        };

        internal void AddErrorText(ushort errorType, string text)
        {
            // The indexer overwrites, so registering an error type twice keeps the last text.
            errorTexts[errorType] = text;
        }

        internal List<DiagMessage> GetErrorMessages(AlarmNotification alarm, AlarmPayloadItem item)
        {
            List<DiagMessage> messages = new List<DiagMessage>();
            ChannelDiagnosisItem channel = item as ChannelDiagnosisItem;
            if (channel != null)
            {
                DiagMessage message = new DiagMessage();
                message.channelDiag = channel;
                message.severity = channel.Severity;
                message.message = GetText(channel.channelErrorType);
                message.hasExtDiag = channel.hasExtDiag;
                if (channel.hasExtDiag)
                {
                    // Formats the extended type as four hex digits and the added value as eight,
                    // e.g. 0x8000 and 5 give "0x8000 (0x00000005)".
                    message.extMessage = string.Format("0x{0:X4} (0x{1:X8})", channel.extChannelErrorType, channel.extChannelAddValue);
                }
                messages.Add(message);
            }
            else if (item is ManufacturerItem)
            {
                DiagMessage message = new DiagMessage();
                message.severity = DiagnosisSeverity.Fault;
                // Manufacturer items are always reported as faults, showing only their USI.
                message.message = string.Format("Manufacturer specific diagnosis (USI 0x{0:X4})", ((ManufacturerItem)item).usi);
                messages.Add(message);
            }
            return messages;
        }

        private string GetText(ushort errorType)
        {
            string text;
            // The || short-circuits, so the standard table is only searched when no registered
            // text exists.
            if (errorTexts.TryGetValue(errorType, out text) || standardTexts.TryGetValue(errorType, out text))
            {
                return text;
            }
            // An unknown type such as 0x0100 yields "Error 0x0100".
            return string.Format("Error 0x{0:X4}", errorType);
        }
    }
}
