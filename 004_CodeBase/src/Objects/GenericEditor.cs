/*
 * Holds one project object, identified by project handle and object guid, and fetches it lazily
 * from the object manager, either read-only or for modification. The fetched meta object is
 * cached, and every assignment to it, including a reset to null, raises MetaObjectChanged. Reload
 * drops the cached object between the Reloading and Reloaded events. Saving hands a modifiable
 * object back to the object manager between the Saving and Saved events and then drops it, so the
 * next access fetches it again.
 */
namespace CodeBase.Objects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{e137c4cb-9be7-4a99-9e6d-5411ac972df2}")]
    [Obsolete("Duplicate code. Use 'CdsObjectsHelper.Editors.IEditorObject'.")]
    public class GenericEditor : IEditor
    {
        private IMetaObject _metaObject;

        public GenericEditor()
        {
        }

        public GenericEditor(int projectHandle, Guid objectGuid)
            : this()
        {
            // Only records the identity; nothing is fetched until GetObjectToRead or
            // GetObjectToModify is called.
            this.SetObject(projectHandle, objectGuid);
        }

        public event EventHandler Reloading;

        public event EventHandler Reloaded;

        public event EventHandler Saving;

        public event EventHandler Saved;

        public event EventHandler MetaObjectChanged;

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int ProjectHandle { get; private set; }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public System.Guid ObjectGuid { get; private set; }

        public IMetaObject MetaObject
        {
            get
            {
                return this._metaObject;
            }

            set
            {
                // MetaObjectChanged is raised on every assignment, even of the same value or null;
                // DeviceEditor relies on this to clear its caches.
                this._metaObject = value;
                this.RaiseMetaObjectChangedEvent();
            }
        }

        public bool IsToModify
        {
            get
            {
                // False while nothing has been fetched.
                return this.MetaObject != null && this.MetaObject.IsToModify;
            }
        }

        public IMetaObject GetObjectToModify()
        {
            // A held read-only object is replaced by a freshly fetched modifiable one; a held
            // modifiable object is returned as it is.
            if (this.MetaObject == null || !this.MetaObject.IsToModify)
            {
                this.MetaObject = AP.Deps.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
            }

            return this.MetaObject;
        }

        public IMetaObject GetObjectToRead()
        {
            // Any held object is returned, including a modifiable one, because it also serves for
            // reading.
            if (this.MetaObject == null)
            {
                this.MetaObject = AP.Deps.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
            }

            return this.MetaObject;
        }

        public void Reload()
        {
            this.RaiseReloadingEvent();
            this.OnReload();
            this.RaiseReloadedEvent();
        }

        public void Save(bool bCommit)
        {
            // The result of the save is discarded here.
            this.SaveConditional(bCommit);
        }

        public bool SaveConditional(bool commit)
        {
            // Saving and Saved are raised even when no modifiable object is held and OnSave does
            // nothing.
            this.RaiseSavingEvent();
            var result = this.OnSave(commit);
            this.RaiseSavedEvent();
            return result;
        }

        /// <summary>
        /// To be compatible with 3S code but tries to use the 3S class instead this.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Clearing MetaObject drops any object fetched for the previous identity without
            // handing it to the object manager, and raises MetaObjectChanged.
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
            this.MetaObject = null;
        }

        /// <summary>
        /// Reloads this editor's meta object.
        /// </summary>
        protected virtual void OnReload()
        {
            this.MetaObject = null;
        }

        /// <summary>
        /// Called when the editor is saved.
        /// </summary>
        /// <param name="commit">if set to <c>true</c> changes will be commited; if set to <c>false</c> changes will be discarded.</param>
        /// <returns>
        /// The return value is ignored [>=ElreVia v3.2]
        /// </returns>
        protected virtual bool OnSave(bool commit)
        {
            // Only a modifiable object is written back, with the commit flag passed on. After a
            // write the result equals commit; without a modifiable object it is false.
            if (this.MetaObject != null && this.MetaObject.IsToModify)
            {
                AP.Deps.ObjectMgr.SetObject(this.MetaObject, commit, this);
                this.MetaObject = null;
                return commit;
            }

            return false;
        }

        /// <summary>
        /// Raises the Reloading Event.
        /// </summary>
        private void RaiseReloadingEvent()
        {
            if (this.Reloading != null)
            {
                this.Reloading(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the Reloaded Event.
        /// </summary>
        private void RaiseReloadedEvent()
        {
            if (this.Reloaded != null)
            {
                this.Reloaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the Saving Event.
        /// </summary>
        private void RaiseSavingEvent()
        {
            if (this.Saving != null)
            {
                this.Saving(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the Saved Event.
        /// </summary>
        private void RaiseSavedEvent()
        {
            if (this.Saved != null)
            {
                this.Saved(this, EventArgs.Empty);
            }
        }

        private void RaiseMetaObjectChangedEvent()
        {
            if (this.MetaObjectChanged != null)
            {
                // Subscribers receive the editor as the sender.
                this.MetaObjectChanged(this, EventArgs.Empty);
            }
        }
    }
}
