/*
 * Captures a diagnostic as an immutable value: the constructor copies the project handle, object
 * GUID, position, offset and length out of a source position, so later changes to that source do
 * not affect the message.
 */
using System;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace CdsObjectsHelper.Messages
{
    internal class Message : IMessage
    {
        public Message(ISourcePosition sourcePosition, Severity severity, string text)
        {
            // Guard throws ArgumentNullException for a null position or null text; severity is an
            // enum and is stored without any check.
            Guard.IsNotNull(sourcePosition, nameof(sourcePosition));
            Guard.IsNotNull(text, nameof(text));

            ProjectHandle = sourcePosition.ProjectHandle;
            ObjectGuid = sourcePosition.ObjectGuid;
            Position = sourcePosition.Position;
            PositionOffset = sourcePosition.PositionOffset;
            Length = sourcePosition.Length;
            Text = text;
            Severity = severity;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position { get; }
        public short PositionOffset { get; }
        public short Length { get; }
        public string Text { get; }
        public Severity Severity { get; }
    }
}
