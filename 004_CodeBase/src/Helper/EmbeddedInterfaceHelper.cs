/*
 * Finds an object's text declaration object, which is either the object itself or the first one
 * embedded in it. UpdateText passes GetNotNullTextDocument to EmbeddedTextHelper.UpdateText as the
 * way to reach that object's text document.
 */
namespace CodeBase.Helper
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.VarDeclObject;

    /// <summary>
    /// Reads and replaces the declaration text embedded in POU and GVL objects.
    /// </summary>
    public static class EmbeddedInterfaceHelper
    {
        public static bool UpdateText(IEditor editor, string newText)
        {
            return EmbeddedTextHelper.UpdateText(editor, newText, GetNotNullTextDocument);
        }

        public static ITextVarDeclObject GetTextVarDeclObject(IObject objectInstance)
        {
            if (objectInstance == null)
            {
                return null;
            }

            // The object itself takes precedence over its embedded objects. Null comes back for a
            // null object, or when neither source has a declaration object.
            return objectInstance as ITextVarDeclObject ?? objectInstance.EmbeddedObjects.OfType<ITextVarDeclObject>().FirstOrDefault();
        }

        private static ITextDocument GetNotNullTextDocument(IObject objectInstance)
        {
            // Unlike GetTextVarDeclObject, this never returns null. A missing declaration object
            // or a null TextDocument throws InvalidOperationException.
            var textVarDeclObject = GetTextVarDeclObject(objectInstance)
                ?? throw new InvalidOperationException($"The argument '{nameof(objectInstance)}' doesn't have a '{nameof(ITextVarDeclObject)}' embedded object.");
            return textVarDeclObject.TextDocument
                ?? throw new InvalidOperationException($"The argument '{nameof(objectInstance)}' doesn't have a '{nameof(ITextVarDeclObject)}' embedded object with a not null '{nameof(ITextDocument)}'.");
        }
    }
}
