/*
 * Wraps either plain text with a severity, or a CAN error, as an IMessage. The error-based
 * constructor also copies the object guid, position and the error itself. The text-only
 * constructor leaves these at Guid.Empty, 0 and null.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using System;
using System.CodeDom.Compiler;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class CANbusMessage : IMessage
    {
        public CANbusMessage(string stText, Severity severity)
        {
            Text = stText;
            Severity = severity;
        }
        public CANbusMessage(Errors.CanErrors error) : this(error.ErrorText, error.Severity)
        {
            ObjectGuid = error.ObjectGuid;
            Position = error.ErrorPosition;
            Error = error;
        }

        public Errors.CanErrors Error { get; }

        public Guid ObjectGuid { get; } = Guid.Empty;

        /// <summary>
        /// These are fixed values: the project handle is always -1, and the offset and length are
        /// always 0.
        /// </summary>
        public int ProjectHandle { get { return -1; } }

        public long Position { get; }

        public short PositionOffset { get { return 0; } }

        public short Length { get { return 0; } }

        public string Text { get; }

        public Severity Severity { get; }
    }
}
