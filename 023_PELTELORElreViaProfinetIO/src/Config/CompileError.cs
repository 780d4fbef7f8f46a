using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// A message of the PROFINET configuration check, reported against one object.
    /// </summary>
    internal class CompileError : IMessage
    {
        internal Guid MasterGuid { get; private set; }

        /// <summary>
        /// Set for messages of the validation, which are cleared before each new validation.
        /// </summary>
        internal bool Validation { get; set; }

        public string Text { get; private set; }
        public Severity Severity { get; private set; }
        public int ProjectHandle { get; set; }
        public Guid ObjectGuid { get; private set; }
        public long Position { get; private set; }
        public short PositionOffset { get { return 0; } }
        public short Length { get { return 0; } }

        internal CompileError(Guid masterGuid, string text, Severity severity, Guid objectGuid, long position)
        {
            this.MasterGuid = masterGuid;
            this.Text = text;
            this.Severity = severity;
            this.ObjectGuid = objectGuid;
            this.Position = position;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
