/*
 * Builds GenericEditor instances from a project handle and an object GUID, and forwards
 * modify-and-save requests to them after argument checks. Every member is marked obsolete in
 * favour of another helper.
 */
using System;
using CodeBase.Extensions;
using CodeBase.Objects;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;

namespace CodeBase.Helper
{
    public static class EditorHelper
    {
        [Obsolete("Duplicated code. Use 'CdsObjectsHelper.Editors.IEditorHelper.CreateEditor()'.")]
        public static GenericEditor ToGenericEditor(int projectHandle, Guid objectGuid)
        {
            return new GenericEditor(projectHandle, objectGuid);
        }

        [Obsolete("Duplicated code. Use 'CdsObjectsHelper.Editors.IEditorHelper.CreateEditor()'.")]
        public static GenericEditor ToGenericEditor(IMetaObjectStub stub)
        {
            // A null stub yields a null editor instead of an exception, so the stub-taking callers
            // below check it first.
            if (stub == null)
                return null;

            return new GenericEditor(stub.ProjectHandle, stub.ObjectGuid);
        }

        [Obsolete("Duplicated code. Use 'CdsObjectsHelper.Editors.IEditorHelper.TryModifyAndSaveObject()'.")]
        public static bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject)
        {
            stub.RequireArgNotNull(nameof(stub));
            modifyObject.RequireArgNotNull(nameof(modifyObject));

            // This overload returns the editor's boolean result; the Action overload below returns
            // nothing.
            return ToGenericEditor(stub).TryModifyAndSaveObject(modifyObject);
        }

        [Obsolete("Duplicated code. Use 'CdsObjectsHelper.Editors.IEditorHelper.TryModifyAndSaveObject()'.")]
        public static void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject)
        {
            stub.RequireArgNotNull(nameof(stub));
            modifyObject.RequireArgNotNull(nameof(modifyObject));

            ToGenericEditor(stub).TryModifyAndSaveObject(modifyObject);
        }
    }
}
