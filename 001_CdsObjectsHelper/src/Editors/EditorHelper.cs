/*
 * Routes every edit of a project object through one pattern. It builds an editor from an ObjectRef
 * or a stub, runs the caller's modification on it, and then always calls Save, passing whether to
 * commit. Stub overloads convert to an ObjectRef first. Action overloads are adapted into
 * functions that report true, so every public method ends in the private TryModifyAndSave.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using CommunityToolkit.Diagnostics;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Opens editors on project objects; a modification is committed only when it finishes and,
    /// for the Func forms, returns true.
    /// </summary>
    [TypeGuid("{6B0F6C43-86E5-4E8B-9E0B-2C3E5D8A7F14}")]
    internal class EditorHelper : IEditorHelper
    {
        public IEditorObject<TObject> CreateEditor<TObject>(ObjectRef objectRef) where TObject : class
        {
            // Only the project handle and object guid of the reference are passed on; nothing here
            // checks that the object exists.
            return new EditorObject<TObject>(objectRef.ProjectHandle, objectRef.ObjectGuid);
        }

        public IEditorObject<TObject> CreateEditor<TObject>(IMetaObjectStub stub) where TObject : class
        {
            // A null stub fails here with an argument error, before ObjectRef.ToObjectRef is
            // reached.
            Guard.IsNotNull(stub, nameof(stub));
            return CreateEditor<TObject>(ObjectRef.ToObjectRef(stub));
        }

        public IEditorDevice CreateEditorDevice(ObjectRef objectRef)
        {
            return new EditorDevice(objectRef.ProjectHandle, objectRef.ObjectGuid);
        }

        public bool TryModifyAndSave<TObject>(ObjectRef objectRef, Func<IEditorObject<TObject>, bool> modify) where TObject : class
        {
            return TryModifyAndSave(CreateEditor<TObject>(objectRef), modify);
        }

        public bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Func<IEditorObject<TObject>, bool> modify) where TObject : class
        {
            return TryModifyAndSave(CreateEditor<TObject>(stub), modify);
        }

        public bool TryModifyAndSave<TObject>(ObjectRef objectRef, Action<IEditorObject<TObject>> modify) where TObject : class
        {
            // An Action cannot report failure, so its change is committed whenever it returns
            // without throwing.
            return TryModifyAndSave(CreateEditor<TObject>(objectRef), ToFunc(modify));
        }

        public bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Action<IEditorObject<TObject>> modify) where TObject : class
        {
            return TryModifyAndSave(CreateEditor<TObject>(stub), ToFunc(modify));
        }

        public bool TryModifyAndSaveDevice(ObjectRef objectRef, Action<IEditorDevice> modify)
        {
            return TryModifyAndSave(CreateEditorDevice(objectRef), ToFunc(modify));
        }

        public bool TryModifyAndSaveDevice(IMetaObjectStub stub, Action<IEditorDevice> modify)
        {
            Guard.IsNotNull(stub, nameof(stub));
            return TryModifyAndSaveDevice(ObjectRef.ToObjectRef(stub), modify);
        }

        /// <summary>
        /// The null check runs when the adapter is built, which is before TryModifyAndSave is
        /// entered; a null Action therefore throws without any Save being called.
        /// </summary>
        private static Func<TEditor, bool> ToFunc<TEditor>(Action<TEditor> modify)
        {
            Guard.IsNotNull(modify, nameof(modify));
            return editor =>
            {
                modify(editor);
                return true;
            };
        }

        private static bool TryModifyAndSave<TEditor>(TEditor editor, Func<TEditor, bool> modify) where TEditor : IEditor
        {
            Guard.IsNotNull(modify, nameof(modify));

            // Saved on every path; a modification that throws or returns false is not committed.
            bool commit = false;
            try
            {
                // An exception from modify still reaches the caller after the finally block has
                // saved without committing.
                commit = modify(editor);
                return commit;
            }
            finally
            {
                editor.Save(commit);
            }
        }
    }
}
