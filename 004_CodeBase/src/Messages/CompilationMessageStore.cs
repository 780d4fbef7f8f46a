using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using CodeBase.Guids;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.Messages
{
    /// <summary>
    /// A store for back-end compilation messages.
    /// </summary>
    public static class CompilationMessageStore
    {
        /// <summary>
        /// Created lazily on first use and then shared by every caller; there is no locking, so
        /// concurrent first access can create two instances.
        /// </summary>
        private static IMessageCategory _compilationMessages;
        /// <summary>
        /// Gets a value indicating whether there is an error in the store.
        /// </summary>
        public static bool HasError
        {
            // Any message at all, whatever its severity, makes this true. A null result from
            // storage counts as an empty store.
            get { return (AP.Deps.MessageStorage.GetMessages(CompilationMessages) ?? Enumerable.Empty<IMessage>()).Any(); }
        }
        /// <summary>
        /// Gets an IMessageCategory that allows storage and retrieval of CompilationMessages.
        /// </summary>
        internal static IMessageCategory CompilationMessages
        {
            get
            {
                if (_compilationMessages == null)
                {
                    // The category is resolved from the component manager by GUID, so each message
                    // is added, read and cleared through the same category object.
                    _compilationMessages = ComponentManager.Singleton.CreateInstance<IMessageCategory>(
                        ComponentGuids.CompileMessageCategoryGuid);
                }
                return _compilationMessages;
            }
        }

        /// <summary>
        /// Adds a message with details to the store.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The guid of the object.</param>
        /// <param name="severity">The severity of the message.</param>
        /// <param name="format">The format of the message.</param>
        /// <param name="formatArgs">Arguments of message.</param>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1825:AvoidZeroLengthArrayAllocations",
            Justification = "Existent code will not be changed, only avoid this implementation in future code."
        )]
        public static void AddMessage(
            int projectHandle, 
            Guid objectGuid,
            Severity severity,
            string format,
            params object[] formatArgs)
        {
            // A caller that passes a null array explicitly gets no arguments instead of a failure
            // in string.Format.
            formatArgs = formatArgs ?? new object[] { };
            // Formats with the invariant culture, so numbers in the text look the same on every
            // machine. A placeholder with no matching argument throws FormatException.
            string text = string.Format(CultureInfo.InvariantCulture, format, formatArgs);
            // Messages added here never deny saving the project.
            Message message = new Message(projectHandle, objectGuid, text, severity, false);
            AddMessage(message);
        }

        /// <summary>
        /// Adds a message to the store.
        /// </summary>
        /// <param name="projectHandle">The project handle for the message.</param>
        /// <param name="objectGuid">The GUID of the object that generated this message.</param>
        /// <param name="severity">The severity of the message to convey.</param>
        /// <param name="format">The format of the message to use in <see cref="M:Format.Format"/>.</param>
        /// <param name="position">The position of the code issue.</param>
        /// <param name="formatArgs">The format arguments for <paramref name="format"/>.</param>
        public static void AddMessageWithDetails(
            int projectHandle, 
            Guid objectGuid, 
            Severity severity, 
            string format, 
            ISourcePosition position,
            params object[] formatArgs)
        {
            // Same null handling as AddMessage, so both overloads accept an explicit null argument
            // array.
            formatArgs = formatArgs ?? new object[] { };
            string text = string.Format(CultureInfo.InvariantCulture, format, formatArgs);
            // The position is read at once by the Message constructor, so a null position throws
            // here.
            Message message = new Message(projectHandle, objectGuid, text, severity, false, position);
            AddMessage(message);
        }

        /// <summary>
        /// Adds the message to the store.
        /// </summary>
        /// <param name="message">The message to add.</param>
        public static void AddMessage(IMessage message)
        {
            AP.Deps.MessageStorage.AddMessage(CompilationMessages, message);
        }

        /// <summary>
        /// Adds the messages to the store.
        /// </summary>
        /// <param name="messages">The messages to add.</param>
        public static void AddMessages(IEnumerable<IMessage> messages)
        {
            // Messages are added one at a time; if one add fails, the earlier ones stay in the
            // store.
            foreach (var message in messages)
            {
                AddMessage(message);
            }
        }

        /// <summary>
        /// Remove all messages in this category
        /// </summary>
        public static void ClearMessages()
        {
            // Clears only the compilation category; other message categories are untouched.
            AP.Deps.MessageStorage.ClearMessages(CompilationMessages);
        }

        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <returns>Array of messages.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public static IMessage[] GetMessages()
        {
            return AP.Deps.MessageStorage.GetMessages(CompilationMessages);
        }
    }

}
