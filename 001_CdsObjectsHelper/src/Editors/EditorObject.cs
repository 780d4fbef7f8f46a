using PELTELOR.ElreVia.Core.Objects;
using CommunityToolkit.Diagnostics;
using System;

namespace CdsObjectsHelper.Editors
{
    /// <inheritdoc />
    public class EditorObject<TObject> : IEditorObject<TObject>
        where TObject : class
    {
        // Fields
        private readonly IObjectManager objectManager;
        /// <summary>
        /// Cached handle: null until first read or modify, cleared again by Reload and after a
        /// save, so the next access fetches fresh.
        /// </summary>
        private IMetaObject metaObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorObject{TObject}"/> class.
        /// </summary>
        /// <param name="projectHandle">The project that contains the object with the <paramref name="objectGuid"/>.</param>
        /// <param name="objectGuid">The GUID that identifies the interested object to edit..</param>
        public EditorObject(int projectHandle, Guid objectGuid)
            : this((IObjectManager)AP.Deps.ObjectMgr, projectHandle, objectGuid) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorObject{TObject}"/> class.
        /// </summary>
        /// <param name="objectManager">The content of a object manager.</param>
        /// <param name="projectHandle">The project that contains the object with the <paramref name="objectGuid"/>.</param>
        /// <param name="objectGuid">The GUID that identifies the interested object to edit.</param>
        public EditorObject(IObjectManager objectManager, int projectHandle, Guid objectGuid)
        {
            Guard.IsNotNull(objectManager, nameof(objectManager));
            this.objectManager = objectManager;
            // Only records the project and GUID; nothing is fetched here, so an unknown GUID
            // surfaces on the first GetObject call.
            SetObject(projectHandle, objectGuid);
        }

        /// <inheritdoc/>
        public int ProjectHandle { get; private set; }

        /// <inheritdoc/>
        public Guid ObjectGuid { get; private set; }

        /// <inheritdoc/>
        public bool IsToModify => metaObject?.IsToModify ?? false;

        /// <inheritdoc />
        public TObject GetObject(bool modifiable = false)
        {
            // The double cast through object lets an unconstrained TObject be cast from the meta
            // object's payload; a wrong TObject throws InvalidCastException here.
            return (TObject)(object)(modifiable ? GetObjectToModify() : GetObjectToRead()).Object;
        }

        /// <inheritdoc />
        public IMetaObject GetObjectToModify()
        {
            // A cached read-only handle is replaced by a modifiable one; once modifiable, repeated
            // calls reuse it rather than fetching again.
            if (!IsToModify)
            {
                metaObject = objectManager.GetObjectToModify(ProjectHandle, ObjectGuid);
            }

            return metaObject;
        }

        /// <inheritdoc />
        public IMetaObject GetObjectToRead()
        {
            // Any cached handle is reused, including a modifiable one, so reads after
            // GetObjectToModify see the pending changes.
            if (metaObject == null)
            {
                metaObject = objectManager.GetObjectToRead(ProjectHandle, ObjectGuid);
            }

            return metaObject;
        }

        // Methods
        /// <inheritdoc />
        public void Reload()
        {
            metaObject = null;
        }

        /// <inheritdoc />
        public void Save(bool bCommit)
        {
            // Read-only or never-loaded objects have nothing to write back, so Save is a no-op for
            // them.
            if (IsToModify)
            {
                objectManager.SetObject(metaObject, bCommit, this);
                // Dropping the handle after SetObject means later edits must fetch a new
                // modifiable copy.
                metaObject = null;
            }
        }

        /// <inheritdoc/>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // A handle cached for a different object is dropped so the next access fetches the
            // new target.
            if (nProjectHandle != ProjectHandle || objectGuid != ObjectGuid)
            {
                metaObject = null;
            }

            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }
    }
}
