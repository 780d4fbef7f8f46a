/*
 * Declares the editor entry points: factories that open an editor on an ObjectRef or a stub, and
 * TryModifyAndSave overloads that run a modification and then save. In the Func overloads the
 * modification returns a bool that the implementation uses to decide whether to commit. The Action
 * overloads and the device forms give the modification no such choice.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Opens editors on project objects and saves what is modified through them.
    /// </summary>
    public interface IEditorHelper
    {
        IEditorObject<TObject> CreateEditor<TObject>(ObjectRef objectRef) where TObject : class;

        IEditorObject<TObject> CreateEditor<TObject>(IMetaObjectStub stub) where TObject : class;

        IEditorDevice CreateEditorDevice(ObjectRef objectRef);

        bool TryModifyAndSave<TObject>(ObjectRef objectRef, Func<IEditorObject<TObject>, bool> modify) where TObject : class;

        bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Func<IEditorObject<TObject>, bool> modify) where TObject : class;

        bool TryModifyAndSave<TObject>(ObjectRef objectRef, Action<IEditorObject<TObject>> modify) where TObject : class;

        bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Action<IEditorObject<TObject>> modify) where TObject : class;

        bool TryModifyAndSaveDevice(ObjectRef objectRef, Action<IEditorDevice> modify);

        bool TryModifyAndSaveDevice(IMetaObjectStub stub, Action<IEditorDevice> modify);
    }
}
