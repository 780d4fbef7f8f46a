/*
 * Fetches a project object as TObject through the group editors and returns null when the object
 * does not exist or the stub is null.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;

using CdsObjectsHelper.Editors;

namespace CdsObjectsHelper.Objects.Services
{
    internal class GetObject : IGetObject
    {
        private readonly IGroupEditors editors;
        private readonly IObjectManager objectManager;

        public GetObject(IGroupEditors editors, IObjectManager objectManager)
        {
            Guard.IsNotNull(editors, nameof(editors));
            Guard.IsNotNull(objectManager, nameof(objectManager));

            this.editors = editors;
            this.objectManager = objectManager;
        }

        public TObject Execute<TObject>(CodeObject.ObjectRef objectRef)
            where TObject : class
        {
            // Checking existence first keeps the editor lookup from running for a missing object,
            // and the caller gets null instead.
            if (!objectManager.ExistsObject(objectRef.ProjectHandle, objectRef.ObjectGuid))
            {
                return null;
            }

            var editorObject = editors.GetEditorObject<TObject>(objectRef);
            // Passes false to GetObject and returns whatever the editor object yields.
            var obj = editorObject.GetObject(false);

            return obj;
        }

        public TObject Execute<TObject>(IMetaObjectStub stub)
            where TObject : class
        {
            if (stub == null) return null;
            var objectRef = CodeObject.ObjectRef.ToObjectRef(stub);
            return Execute<TObject>(objectRef);
        }
    }
}
