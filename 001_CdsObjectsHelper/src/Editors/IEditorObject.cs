using System;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// An editor of one project object, read-only until it is asked for a modifiable copy.
    /// </summary>
    public interface IEditorObject<TObject> : IEditor
    {
        bool IsToModify { get; }

        TObject GetObject(bool modifiable = false);

        void Reload();

        void SetObject(int nProjectHandle, Guid objectGuid);
    }
}
