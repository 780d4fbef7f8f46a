/*
 * Remembers the project handle, object guid and modification counter of one object. Updated
 * reports whether a newer stub differs in any of them and stores the new values when it does. A
 * missing object is represented by -1, Guid.Empty and -1, so a fresh instance reports no change
 * for a null stub.
 */
namespace CodeBase.Objects
{
    using System;

    using PELTELOR.ElreVia.Core.Objects;

    public class ObjectObserver
    {
        private int modificationCounter;

        public ObjectObserver()
        {
            this.ProjectHandle = -1;
            this.ObjectGuid = Guid.Empty;
            this.modificationCounter = -1;
        }

        public ObjectObserver(IMetaObjectStub stub)
            : this()
        {
            this.Updated(stub);
        }

        public int ProjectHandle { get; private set; }
        
        public Guid ObjectGuid { get; private set; }

        public bool Exists
        {
            get
            {
                // Exists and GetMetaObjectStub query with the remembered identity, which is the
                // empty identity after an update with a null stub.
                return AP.Deps.ObjectMgr.ExistsObject(this.ProjectHandle, this.ObjectGuid);
            }
        }

        public IMetaObjectStub3 GetMetaObjectStub()
        {
            if (!this.Exists)
            {
                return null;
            }

            return AP.Deps.ObjectMgr.GetMetaObjectStub(
                this.ProjectHandle, 
                this.ObjectGuid) as IMetaObjectStub3;
        }

        public bool Updated()
        {
            return this.Updated(this.GetMetaObjectStub());
        }

        public bool Updated(IMetaObjectStub stub)
        {
            // A stub that is not an IMetaObjectStub3 becomes null through the cast and is treated
            // as a missing object.
            return this.Updated(stub as IMetaObjectStub3);
        }

        public bool Updated(IMetaObjectStub3 stub)
        {
            int projectHandle = -1;
            var objectGuid = Guid.Empty;
            int modCounter = -1;
            if (stub != null)
            {
                projectHandle = stub.ProjectHandle;
                objectGuid = stub.ObjectGuid;
                modCounter = stub.ModificationCounter;
            }

            // Example: the first call with a stub at counter 5 returns true, a repeat at 5 returns
            // false, and counter 6 returns true. A null stub after a tracked object returns true
            // and resets to the empty values.
            var updated = this.modificationCounter != modCounter
                          || this.ObjectGuid != objectGuid
                          || !(this.ProjectHandle == projectHandle);
            if (updated)
            {
                this.ProjectHandle = projectHandle;
                this.ObjectGuid = objectGuid;
                this.modificationCounter = modCounter;
            }

            return updated;
        }
    }
}
