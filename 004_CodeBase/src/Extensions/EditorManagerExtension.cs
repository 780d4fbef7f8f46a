/*
 * Chooses one of the editors open on an object, preferring one whose read object is taken for
 * modification.
 */
namespace CodeBase.Extensions
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core;

    /// <summary>Defines the <see cref="EditorManagerExtension" /> class used to customize standard ELREVIA <see cref="IEditorManager"/> object.</summary>
    public static class EditorManagerExtension
    {
        public static PELTELOR.ElreVia.Core.Objects.IEditor GetCurrentEditor(this IEditorManager editorManager, int projectHandle, Guid objectId)
        {
            var editors = editorManager.GetEditors(projectHandle, objectId);

            foreach (var editor in editors)
            {
                // The order GetEditors returns decides ties: the first modifying editor found is
                // returned.
                if (editor.GetObjectToRead().IsToModify)
                {
                    return editor;
                }
            }

            // When no editor is modifying, fall back to the first one, or null if none are open.
            return editors.FirstOrDefault();
        }
    }
}
