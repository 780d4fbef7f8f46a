namespace CodeBase.Helper
{
    using System;
    using CodeBase.Extensions;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TextDocument;

    /// <summary>
    /// Replaces the text of a document embedded in the object an editor modifies.
    /// </summary>
    public static class EmbeddedTextHelper
    {
        /// <summary>
        /// Sets the new text on the document the selector finds in the object to modify.
        /// </summary>
        /// <param name="editor">The editor of the object.</param>
        /// <param name="newText">The new text.</param>
        /// <param name="getTextDocument">Finds the text document in the object.</param>
        /// <returns>True when the text changed, false when it was already the same.</returns>
        public static bool UpdateText(IEditor editor, string newText, Func<IObject, ITextDocument> getTextDocument)
        {
            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            if (getTextDocument == null)
            {
                throw new ArgumentNullException(nameof(getTextDocument));
            }

            var textDocument = getTextDocument(editor.GetObject(true));
            if (textDocument.Text == newText)
            {
                return false;
            }

            textDocument.Text = newText;
            return true;
        }
    }
}
