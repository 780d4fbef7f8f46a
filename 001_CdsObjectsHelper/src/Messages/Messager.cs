/*
 * Routes compile-category diagnostics into a message store. Every Add overload ends on the same
 * path: the message factory builds an IMessage from an object reference or a source position, then
 * AddMessage files it under the category fixed at construction. The parameterless constructor
 * supplies default category, storage and factory, while the other constructor accepts any non-null
 * substitutes.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Messages
{
    [TypeGuid("{2608AC2D-5069-4C7C-9A7E-DC8F482D3BBC}")]
    internal class Messager : IMessager
    {
        /// <summary>
        /// Fixed for the instance's lifetime, so every message this instance adds lands in this one
        /// category.
        /// </summary>
        private readonly IMessageCategory messageCategory;
        private readonly IMessageStorage messageStorage;
        private readonly IMessageFactory messageFactory;

        public Messager()
            : this(AP.Deps.CompileMessageCategory, AP.Deps.MessageStorage, AP.Deps.MessageFactory)
        {
        }

        public Messager(IMessageCategory messageCategory, IMessageStorage messageStorage, IMessageFactory messageFactory)
        {
            Guard.IsNotNull(messageCategory, nameof(messageCategory));
            Guard.IsNotNull(messageStorage, nameof(messageStorage));
            Guard.IsNotNull(messageFactory, nameof(messageFactory));

            this.messageCategory = messageCategory;
            this.messageStorage = messageStorage;
            this.messageFactory = messageFactory;
        }

        public void Add(CodeObject.ObjectRef objectRef, Severity severity, string textFormat, params object[] textArgs)
        {
            // Format and arguments pass through untouched, and any formatting is left to the
            // factory.
            AddMessage(messageFactory.Create(objectRef, severity, textFormat, textArgs));
        }

        public void Add(IMetaObjectStub stub, Severity severity, string textFormat, params object[] textArgs)
        {
            // A stub is reduced to its object reference and then handled by the reference
            // overload.
            var objectRef = CodeObject.ObjectRef.ToObjectRef(stub);
            Add(objectRef, severity, textFormat, textArgs);
        }
        public void Add(ISourcePosition sourcePosition, Severity severity, string textFormat, params object[] textArgs)
        {
            AddMessage(messageFactory.Create(sourcePosition, severity, textFormat, textArgs));
        }

        private void AddMessage(IMessage message)
        {
            messageStorage.AddMessage(messageCategory, message);
        }
    }
}
