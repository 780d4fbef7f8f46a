using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using CodeObject;

namespace CdsObjectsHelper.Messages
{
    /// <summary>
    /// Creates messages that point at an object or a place in its text.
    /// </summary>
    public interface IMessageFactory
    {
        IMessage Create(ObjectRef objectRef, Severity severity, string textFormat, params object[] textArgs);

        IMessage Create(ISourcePosition sourcePosition, Severity severity, string textFormat, params object[] textArgs);
    }
}
