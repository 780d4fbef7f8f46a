/*
 * Tracks editors for a batch of edits, at most one per ObjectRef. Each editor is created through
 * AP.Deps.EditorHelper on first request and registered with the engine's editor manager.
 * SaveAllEditors saves every editor whose object still exists, closes all of them and empties the
 * set. Dispose flags the group and then does the same with commit. The stub overloads only convert
 * to an ObjectRef first.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using CommunityToolkit.Diagnostics;
using System;
using System.Collections.Generic;

namespace CdsObjectsHelper.Editors
{
    internal class GroupEditors : IGroupEditors
    {
        private bool isDisposed;
        /// <summary>
        /// Keyed by ObjectRef, so a second request for the same reference returns the editor
        /// already open.
        /// </summary>
        private readonly Dictionary<ObjectRef, IEditor> editors = new Dictionary<ObjectRef, IEditor>();

        /// <inheritdoc/>
        public IReadOnlyCollection<IEditor> Editors => editors.Values;

        /// <inheritdoc/>
        public IEditorObject<TObject> GetEditorObject<TObject>(ObjectRef objectRef) where TObject : class
        {
            // If the reference already holds an editor of another kind, such as a device editor,
            // the cast in GetEditor throws InvalidCastException.
            return GetOrCreateEditor<IEditorObject<TObject>>(objectRef, AP.Deps.EditorHelper.CreateEditor<TObject>);
        }

        /// <inheritdoc/>
        public IEditorObject<TObject> GetEditorObject<TObject>(IMetaObjectStub stub) where TObject : class
        {
            Guard.IsNotNull(stub, nameof(stub));
            var objectRef = ObjectRef.ToObjectRef(stub);
            return GetEditorObject<TObject>(objectRef);
        }

        /// <inheritdoc/>
        public IEditorDevice GetEditorDevice(ObjectRef objectRef)
        {
            return GetOrCreateEditor<IEditorDevice>(objectRef, AP.Deps.EditorHelper.CreateEditorDevice);
        }

        /// <inheritdoc/>
        public IEditorDevice GetEditorDevice(IMetaObjectStub stub)
        {
            Guard.IsNotNull(stub, nameof(stub));
            var objectRef = ObjectRef.ToObjectRef(stub);
            return GetEditorDevice(objectRef);
        }

        /// <inheritdoc/>
        public void SaveAllEditors(bool commit)
        {
            foreach (var editor in Editors)
            {
                // Editors whose object no longer exists skip saving but are still closed.
                if (ObjectRef.ToObjectRef(editor).Exists())
                {
                    editor.Save(commit);
                }

                ((IEngine)AP.Deps.Engine).EditorManager.CloseEditor(editor);
            }

            // The dictionary is cleared after the loop because Editors is the live Values view,
            // and changing the dictionary inside the loop would throw.
            editors.Clear();
        }

        public void Dispose()
        {
            // The flag is set first, so any later get throws ObjectDisposedException.
            // SaveAllEditors itself does not check it.
            isDisposed = true;
            SaveAllEditors(true);
        }

        // Methods
        private TEditor GetOrCreateEditor<TEditor>(ObjectRef objectRef, Func<ObjectRef, TEditor> create) where TEditor : IEditor
        {
            var editor = GetEditor<TEditor>(objectRef);

            if (editor == null)
            {
                editor = create(objectRef);
                editors.Add(objectRef, editor);
                ((IEngine)AP.Deps.Engine).EditorManager.AddEditor(editor);
            }

            return editor;
        }

        private TEditor GetEditor<TEditor>(ObjectRef objectRef) where TEditor : IEditor
        {
            CheckDisposed();

            if (editors.TryGetValue(objectRef, out var editor))
            {
                return (TEditor)editor;
            }

            // Returns null for an editor interface, which makes GetOrCreateEditor create one.
            return default;
        }

        private void CheckDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(nameof(GroupEditors));
            }
        }
    }
}
