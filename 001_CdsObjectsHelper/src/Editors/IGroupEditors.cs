using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// The editors opened together for one piece of work, saved and closed together.
    /// </summary>
    public interface IGroupEditors : IDisposable
    {
        IReadOnlyCollection<IEditor> Editors { get; }

        IEditorObject<TObject> GetEditorObject<TObject>(ObjectRef objectRef) where TObject : class;

        IEditorObject<TObject> GetEditorObject<TObject>(IMetaObjectStub stub) where TObject : class;

        IEditorDevice GetEditorDevice(ObjectRef objectRef);

        IEditorDevice GetEditorDevice(IMetaObjectStub stub);

        void SaveAllEditors(bool commit);
    }
}
