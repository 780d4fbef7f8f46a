/*
 * Lets a node expose the language model node it holds.
 */
namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
    public interface ILanguageModelNodeContainingNode
    {
        ILanguageModelNode LanguageModelNode { get; }
    }
}
