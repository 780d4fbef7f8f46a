/*
 * Builds IMessage objects from a severity and a composite format string, formatting the text with
 * the current culture. The ObjectRef overload turns the reference into a source position through
 * the injected factory and then delegates to the position overload, so both paths share one
 * formatting step.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

using CodeObject;

using CommunityToolkit.Diagnostics;

namespace CdsObjectsHelper.Messages
{
    [TypeGuid("{FBC3FF84-327D-4D6C-B78D-722192DE8212}")]
    public class MessageFactory : IMessageFactory
    {
        private readonly ISourcePositionFactory sourcePositionFactory;

        /// <summary>
        /// Takes the source position factory from AP.Deps; the other constructor accepts one
        /// directly.
        /// </summary>
        public MessageFactory() : this(AP.Deps.SourcePositionFactory) { }

        public MessageFactory(ISourcePositionFactory sourcePositionFactory)
        {
            Guard.IsNotNull(sourcePositionFactory, nameof(sourcePositionFactory));

            this.sourcePositionFactory = sourcePositionFactory;
        }

        public IMessage Create(ObjectRef objectRef, Severity severity, string textFormat, params object[] textArgs)
        {
            // The reference is wrapped with the fixed arguments -1, 0, 0.
            var sourcePosition = sourcePositionFactory.Create(objectRef, -1, 0, 0);

            return Create(sourcePosition, severity, textFormat, textArgs);
        }

        public IMessage Create(ISourcePosition sourcePosition, Severity severity, string textFormat, params object[] textArgs)
        {
            var text = FormatText(textFormat, textArgs);

            return new Message(sourcePosition, severity, text);
        }

        /// <summary>
        /// Numbers follow the current culture; for example, "{0} of {1}" with args 3 and 5 gives "3
        /// of 5". A placeholder index beyond the supplied args throws FormatException.
        /// </summary>
        private static string FormatText(string textFormat, params object[] textArgs) =>
            string.Format(CultureInfo.CurrentCulture, textFormat, textArgs);
    }
}
