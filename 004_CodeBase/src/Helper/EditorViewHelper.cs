/*
 * Finds the first open editor view of a requested type for one project object by scanning the
 * engine frame's views for that object; null when the stub is null or no view matches.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace CodeBase.Helper
{
    public static class EditorViewHelper
    {
        public static TEditorView FindEditorView<TEditorView>(int projectHandle, System.Guid objectGuid) where TEditorView : class
        {
            foreach (IEditorView editorView in AP.Deps.Engine.Frame.GetEditorViews(projectHandle, objectGuid))
            {
                if (editorView is TEditorView editor)
                {
                    return editor;
                }
            }

            return null;
        }

        public static TEditorView FindEditorView<TEditorView>(IMetaObjectStub stub) where TEditorView : class
        {
            if (stub != null)
                return FindEditorView<TEditorView>(stub.ProjectHandle, stub.ObjectGuid);

            return null;
        }
    }
}
