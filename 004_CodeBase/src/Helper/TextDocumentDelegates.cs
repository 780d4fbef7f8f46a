/*
 * Delegates that supply a text document, chosen either by a modify flag or by an object.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace CodeBase.Helper
{
    public delegate ITextDocument GetTextDocument(bool isToModify);

    public delegate ITextDocument GetTextDocumentFromObject(IObject objectInstance);
}
