/*
 * Holds one configuration diagnostic as an IMessage. The internal constructor fixes the master and
 * object GUIDs, the text, the severity and the position. The properties only read these back.
 * ProjectHandle always returns -1, and PositionOffset and Length always return 0, whatever was
 * passed in.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    using System;
    using PELTELOR.ElreVia.Core.Messages;

    internal class CompileError : IMessage
    {
        Guid masterGuid;
        Guid objectGuid;
        readonly string message;
        readonly Severity severity;
        readonly long position;

        private CompileError()  // intern: Will nie benutzt
        { }

        internal CompileError(Guid masterGuid, string message, Severity severity, Guid objectGuid, long position)
        {
            this.masterGuid = masterGuid;
            this.message = message;
            this.severity = severity;
            this.objectGuid = objectGuid;
            this.position = position;
        }

        public Guid MasterGuid => masterGuid;

        public int ProjectHandle => -1;

        public Guid ObjectGuid => objectGuid;

        /// <summary>
        /// The position is passed through unchanged; neither the constructor nor this property
        /// checks its range.
        /// </summary>
        public long Position => position;

        public short PositionOffset => 0;

        public short Length => 0;

        public string Text => message;

        public Severity Severity => severity;
    }
}
