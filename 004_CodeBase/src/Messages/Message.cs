using DeviceBinding.Messages;
using PELTELOR.ElreVia.Core.Messages;
using NetExtensions;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace CodeBase.Messages
{

    /// <summary>
    /// Defines a type that wraps a message from the front-end..
    /// </summary>
    public class Message : IMessageEx
    {
        /// <summary>
        /// Initializes members from parameters.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The GUID of the object in <paramref name="projectHandle"/> that generated this message.
        /// Guid.Empty is allowed.</param>
        /// <param name="text">The text that describes this message.</param>
        /// <param name="severity">The severity of this message.</param>
        /// <param name="isDeniedSave">True if save should be denied.</param>
        /// <param name="position">The position of the code issue</param>
        /// <param name="positionOffset">The position offset</param>
        /// <param name="length">The length</param>
        public Message(
            int projectHandle,
            Guid objectGuid,
            string text, 
            Severity severity, 
            bool isDeniedSave = false,
            long position = -1, 
            short positionOffset = 0, 
            short length = 0)
        {
            // Without a source position, Position stays -1 and offset and length stay 0.
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.Text = text;
            this.Severity = severity;
            this.IsDeniedSave = isDeniedSave;
            this.Position = position;
            this.PositionOffset = positionOffset;
            this.Length = length;
        }

        /// <summary>
        /// Initializes members from parameters.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The GUID of the object in <paramref name="projectHandle"/> that generated this message.
        /// Guid.Empty is allowed.</param>
        /// <param name="text">The text that describes this message.</param>
        /// <param name="severity">The severity of this message.</param>
        /// <param name="isDeniedSave">True if save should be denied.</param>
        /// <param name="position">The position of the code issue</param>        
        public Message(
            int projectHandle,
            Guid objectGuid,
            string text,
            Severity severity,
            bool isDeniedSave,
            ISourcePosition position)
        {
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.Text = text;
            this.Severity = severity;
            this.IsDeniedSave = isDeniedSave;
            // Only the position values are copied; the project and object come from the arguments,
            // not from the source position.
            this.Position = position.Position;
            this.PositionOffset = position.PositionOffset;
            this.Length = position.Length;
        }

        /// <summary>
        /// Initializes members from parameters.
        /// </summary>
        /// <param name="sourcePosition">Position of the cause.</param>
        /// <param name="text">The message text.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="isDeniedSave">True if save should be denied.</param>
        public Message(ISourcePosition sourcePosition, string text, Severity severity, bool isDeniedSave)
        {
            // Checked first so a null position fails with a clear argument error before any member
            // is read.
            sourcePosition.RequireArgNotNull("sourcePosition");
            // Project and object both come from the source position, so the message points to
            // where the issue was found.
            this.ProjectHandle = sourcePosition.ProjectHandle;
            this.ObjectGuid = sourcePosition.ObjectGuid;
            this.Text = text;
            this.Severity = severity;
            this.IsDeniedSave = isDeniedSave;
            this.Position = sourcePosition.Position;
            this.PositionOffset = sourcePosition.PositionOffset;
            this.Length = sourcePosition.Length;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Gets the GUID in the project that generated this message.
        /// </summary>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Gets the text that describes this message.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the severity of this message.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets IsDeniedSave.
        /// </summary>
        public bool IsDeniedSave { get; private set; }
        /// <summary>
        /// Gets the length.
        /// </summary>
        public short Length { get; private set; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the position offset.
        /// </summary>
        public short PositionOffset { get;private set; }
    }
}
