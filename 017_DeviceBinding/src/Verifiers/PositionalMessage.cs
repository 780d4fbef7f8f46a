/*
 * Device message with an explicit position and offset, which DeviceMasterVerifier passes to the
 * source position factory when reporting it.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace DeviceBinding.Verifiers
{
    internal class PositionalMessage : DeviceMessage, IPositionalMessage
    {
        public PositionalMessage(long position, short positionOffset, Severity severity, bool isDeniedSave, string fullMessage, string shortMessage) : base(severity, isDeniedSave, fullMessage, shortMessage)
        {
            Position = position;
            PositionOffset = positionOffset;
        }

        public long Position { get; }

        public short PositionOffset { get; }
    }
}
