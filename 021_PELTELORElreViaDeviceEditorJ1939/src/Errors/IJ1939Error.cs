/*
 * Combines the four message interfaces and adds a language model and a compile flag.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public interface IJ1939Error : IMessage4, IMessage3, IMessage2, IMessage
    {
        string LanguageModel { get; }

        bool CompileMessage { get; }
    }
}
