using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TextDocument;

namespace CodeBase.Helper
{
    /// <summary>
    /// isToModify tells the provider whether the caller means to change the document.
    /// </summary>
    public delegate ITextDocument GetTextDocument(bool isToModify);

    public delegate ITextDocument GetTextDocumentFromObject(IObject objectInstance);
}
