/*
 * Tracks which device objects in the primary project changed since the last look and announces
 * them through events. Object-manager notifications only queue the affected ObjectRef in pending,
 * and nothing is examined until Flush. The first Flush after creation or a project close scans
 * every object of the primary project; later ones re-check only the queued references. A device
 * counts as updated when it is new or its ModificationCounter rose above the recorded value, and
 * as removed when it no longer exists but was recorded. Closing the project drops all state and
 * raises ProjectClosed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions.Collections.Generic;

namespace CodeObject
{
    internal class DeviceObjectCacheManager
    {
        public DeviceObjectCacheManager()
        {
            lastModifying = new Dictionary<ObjectRef, int>();

            AP.Deps.Engine.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;
            // Added and modifying objects are queued without a type check; FlushObject skips those
            // that are not devices.
            AP.Deps.ObjectMgr.ObjectAdded += (s, e) => { AddPending(e.ProjectHandle, e.ObjectGuid); };
            AP.Deps.ObjectMgr.ObjectModifying += (s, e) => { AddPending(e.ProjectHandle, e.ObjectGuid); };
            // Removals are queued only for device objects; at flush time Exists is false, so the
            // recorded entry is dropped and DeviceRemoved raised.
            AP.Deps.ObjectMgr.ObjectRemoved += (s, e) => { AddPending(e.MetaObject); };
        }


        public event EventHandler<DeviceObjectCacheEventArgs> DeviceUpdated;
        public event EventHandler<ObjectRef> DeviceRemoved;

        public event EventHandler ProjectClosed;
        

        public IEnumerable<IMetaObjectStub> GetStubs()
        {
            // Flushing first makes the returned keys reflect every change queued so far.
            Flush();

            return Stubber.ToStubs(lastModifying.Keys);
        }

        public bool Flush()
        {
            bool FlushObject(ObjectRef objectRef)
            {
                if (objectRef.Exists())
                {
                    var stub = (IMetaObjectStub3)Stubber.ToStub(objectRef);
                    if (IsObject(stub))
                    {
                        int lastModifyingValue;
                        // Example: recorded counter 5 and current 7 raises DeviceUpdated and
                        // stores 7; a later flush while it is still 7 raises nothing.
                        if (!lastModifying.TryGetValue(objectRef, out lastModifyingValue) ||
                            stub.ModificationCounter > lastModifyingValue)
                        {
                            lastModifying[objectRef] = stub.ModificationCounter;
                            DeviceUpdated?.Invoke(this, new DeviceObjectCacheEventArgs(stub));
                            return true;
                        }
                    }
                }
                else if (lastModifying.Remove(objectRef))
                {
                    // Only recorded references are reported, so removing an object that was never
                    // recorded raises nothing.
                    DeviceRemoved?.Invoke(this, objectRef);
                    return true;
                }

                return false;
            }

            var flushed = false;
            // pending is null before the first full scan and after a project close; while it is
            // null, AddPending drops notifications, so a full scan is needed to catch up.
            if (pending == null)
            {
                var prj = AP.PrimaryProject;
                if (prj != null)
                {
                    var objectGuids = AP.Deps.ObjectMgr.GetAllObjects(prj.Handle);
                    foreach (var guid in objectGuids)
                    {
                        flushed |= FlushObject(new ObjectRef(prj.Handle, guid));
                    }

                    // Created only after the scan, so notifications that arrive before this line
                    // are dropped; with no primary project it stays null and the next Flush scans
                    // again.
                    pending = new HashSet<ObjectRef>();
                }
            }
            else if (pending.Count > 0)
            {
                // Swapping in a fresh set before iterating lets event handlers queue new
                // references without touching the set being enumerated; those wait for the next
                // Flush.
                var current = pending;
                pending = new HashSet<ObjectRef>();
                foreach (var objectRef in current)
                {
                    flushed |= FlushObject(objectRef);
                }
            }

            return flushed;
        }


        private static bool IsObject(IMetaObjectStub stub)
        {
            return stub.IsType<IDeviceObject>();
        }

        private static bool IsObject(IMetaObject metaObject)
        {
            if (metaObject == null)
                return false;
            return metaObject.Object is IDeviceObject;
        }


        private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
            {
                // Setting pending to null makes the next Flush fully scan whatever project is
                // primary then.
                pending = null;
                lastModifying.Clear();
                ProjectClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void AddPending(int projectHandle, Guid objectGuid)
        {
            AddPending(new ObjectRef(projectHandle, objectGuid));
        }

        private void AddPending(IMetaObject metaObject)
        {
            if (IsObject(metaObject))
                AddPending(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        private void AddPending(ObjectRef objectRef)
        {
            pending?.Add(objectRef);
        }


        private HashSet<ObjectRef> pending;
        private Dictionary<ObjectRef, int> lastModifying;
    }
}
