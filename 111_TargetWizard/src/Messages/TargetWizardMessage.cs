/*
 * Implements IMessage so a wizard message can be handed to the message storage. Only the text and
 * severity come from the caller; every other field gets a fixed value in the constructor.
 */
namespace TargetWizard.Messages
{
    using PELTELOR.ElreVia.Core.Messages;
    using System;

    public class TargetWizardMessage : IMessage
    {
        public TargetWizardMessage(string text, Severity severity)
        {
            // Every instance gets the same location values: handle -1, an empty Guid, and zero
            // position, offset and length.
            ProjectHandle = -1;
            ObjectGuid = Guid.Empty;
            Position = 0L;
            PositionOffset = 0;
            Length = 0;
            Text = text;
            Severity = severity;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset { get; }

        public short Length { get; }

        public string Text { get; private set; }

        public Severity Severity { get; private set; }
    }
}
