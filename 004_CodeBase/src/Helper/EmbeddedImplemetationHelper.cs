/*
 * Reaches an object's text document through its first embedded ISTImplementationObject. The public
 * getters return null at any missing step. The private getter used by UpdateText throws instead,
 * so EmbeddedTextHelper receives either a document or an exception, never null.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.STObject;

namespace CodeBase.Helper
{
    public static class EmbeddedImplemetationHelper
    {
        public static bool UpdateText(IEditor editor, string newText)
        {
            return EmbeddedTextHelper.UpdateText(editor, newText, GetNotNullTextDocument);
        }

        public static ITextDocument GetTextDocument(IObject objectInstance)
        {
            return GetTextDocument(GetSTImplementationObject(objectInstance));
        }

        public static ITextDocument GetTextDocument(ISTImplementationObject stImplementationObj)
        {
            if (stImplementationObj == null)
            {
                return null;
            }

            return stImplementationObj.TextDocument;
        }

        public static ISTImplementationObject GetSTImplementationObject(IObject objectInstance)
        {
            if (objectInstance == null)
            {
                return null;
            }

            // Only the first embedded object of that type is used; any others are ignored.
            return objectInstance.EmbeddedObjects.OfType<ISTImplementationObject>().FirstOrDefault();
        }

        private static ITextDocument GetNotNullTextDocument(IObject objectInstance)
        {
            // Two failures: no implementation object throws ExpectedSTImplementationException, and
            // an implementation with a null document throws InvalidOperationException.
            return GetTextDocument(GetSTImplementationObject(objectInstance) ?? throw new ExpectedSTImplementationException())
                ?? throw new InvalidOperationException($"The argument '{nameof(objectInstance)}' doesn't have a '{nameof(ISTImplementationObject)}' embedded object with a not null '{nameof(ITextDocument)}'.");
        }
    }
}
