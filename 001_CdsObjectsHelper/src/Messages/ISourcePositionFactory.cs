using PELTELOR.ElreVia.Core.LanguageModel;

namespace CdsObjectsHelper.Messages
{
    /// <summary>
    /// Creates the source positions that messages point at.
    /// </summary>
    public interface ISourcePositionFactory
    {
        ISourcePosition Create(CodeObject.ObjectRef objectRef, long position = -1, short positionOffset = 0, short length = 0);
    }
}
