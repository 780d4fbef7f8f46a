/*
 * Replaces the structured-text interface and implementation of a POU. The ObjectRef and stub
 * overloads open the object through the editor helper's modify-and-save routine and pass its
 * editor to the IEditor overload. That overload writes both texts and reports whether either one
 * changed.
 */
using CdsObjectsHelper.Editors;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using CodeBase.Helper;
using CodeObject;

namespace CdsObjectsHelper.Pous
{
    [TypeGuid("{c4dfdd69-568d-42de-bf0c-aaf7d5fac2a2}")]
    public class PouHelper : IPouHelper
    {
        public bool UpdateST(ObjectRef pouRef, string interfaceContent, string implementationContent) =>
            AP.Deps.EditorHelper.TryModifyAndSave<IObject>(pouRef, editor => UpdateST((IEditor)editor, interfaceContent, implementationContent));

        public bool UpdateST(IMetaObjectStub pouStub, string interfaceContent, string implementationContent)
        {
            Guard.IsNotNull(pouStub, nameof(pouStub));

            // The callback receives the editor as IObject and casts it. Its boolean result,
            // whether any text changed, is returned to TryModifyAndSave.
            return AP.Deps.EditorHelper.TryModifyAndSave<IObject>(pouStub, editor => UpdateST((IEditor)editor, interfaceContent, implementationContent));
        }

        public bool UpdateST(IEditor pouEditor, string interfaceContent, string implementationContent)
        {
            Guard.IsNotNull(pouEditor, nameof(pouEditor));

            var modifiedInterface = EmbeddedInterfaceHelper.UpdateText(pouEditor, interfaceContent);
            // Both results are stored before they are combined, so the short-circuiting || below
            // cannot skip the implementation update.
            var modifiedImplementation = EmbeddedImplemetationHelper.UpdateText(pouEditor, implementationContent);

            return modifiedInterface || modifiedImplementation;
        }
    }
}
