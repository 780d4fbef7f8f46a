using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Messages
{
    /// <summary>
    /// Adds messages about an object or a place in its text to the compile messages.
    /// </summary>
    public interface IMessager
    {
        void Add(CodeObject.ObjectRef objectRef, Severity severity, string textFormat, params object[] textArgs);
        void Add(IMetaObjectStub stub, Severity severity, string textFormat, params object[] textArgs);
        void Add(ISourcePosition sourcePosition, Severity severity, string textFormat, params object[] textArgs);
    }
}
