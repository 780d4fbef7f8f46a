/*
 * Extension methods over an object manager that enumerate project objects lazily, as stubs or
 * loaded objects. GetAllObjectsAsStub filters stubs by type, and the loading variants turn each
 * stub into its meta object and cast it. Device queries build on one predicate-based stub query
 * that checks each device property's identification. Ancestors come from following parent GUIDs
 * upward. Descendants come from a mutual recursion between single-stub, GUID-list and stub-list
 * overloads. Nothing runs until a result is enumerated.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using CodeObject;

namespace CodeBase.Extensions
{
    public static class ObjectManagerExtension
    {
        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub<T>(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsGuids = null)
        {
            // A direct cast, so a manager that does not implement IObjectManager8 throws
            // InvalidCastException here.
            IObjectManager8 om8 = (IObjectManager8)om;
            // Given GUIDs are used as they are, without checking the project; otherwise every
            // object in the project is used, or none if the project handle does not exist.
            IEnumerable<Guid> objectsWChildrenGuids = objectsGuids != null ? objectsGuids : om8.ExistsProject(projectHandle) ? om.GetAllObjects(projectHandle) : Enumerable.Empty<Guid>();
            // A stub is fetched for every GUID before filtering; IsAssignableFrom lets subtypes of
            // T match, and IObject matches every object type.
            return from objectGuid in objectsWChildrenGuids
                   select new { objectGuid, mos = om.GetMetaObjectStub(projectHandle, objectGuid) }
                   into c
                   where typeof(T).IsAssignableFrom(c.mos.ObjectType)
                   select c.mos;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle)
       where T : IObject
        {
            // Each matching stub is turned into its meta object and its object is cast to T, so
            // objects are loaded one at a time as the result is enumerated.
            return from stub in om.GetAllObjectsAsStub<T>(projectHandle)
                   select new { stub, meta = stub.ToMetaObject() }
                   into c
                   select (T)c.meta.Object;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsUniqueIds = null)
      where T : IObject
        {
            return from stub in om.GetAllObjectsAsStub<T>(projectHandle, objectsUniqueIds)
                   select new { stub, meta = stub.ToMetaObject() }
                   into c
                   select (T)c.meta.Object;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle, int type)
        {
            return from deviceStub in om.GetAllDevicesAsStub(projectHandle, devId => devId.Type == type)
                   select deviceStub;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle, string deviceId, string moduleId = null)
        {
            // With no module id, this matches a device whose Id equals deviceId and which is not a
            // module identification.
            Func<IDeviceIdentification, bool> selectDevById = devId => devId.Id == deviceId && !(devId is IModuleIdentification);
            // The null check handles identifications that are not modules, since the `as` cast on
            // the next line yields null for them.
            Func<IModuleIdentification, bool> selectModuleById = modId => modId != null && modId.Id == deviceId && modId.ModuleId == moduleId;
            Func<IDeviceIdentification, bool> selectModuleOrDev = devId => selectModuleById(devId as IModuleIdentification);
            // For example, deviceId "X" with moduleId "M" matches only module identifications with
            // Id "X" and ModuleId "M"; a whitespace moduleId counts as none.
            Func<IDeviceIdentification, bool> selectPredicate = string.IsNullOrWhiteSpace(moduleId) ? selectDevById : selectModuleOrDev;

            return from deviceStub in om.GetAllDevicesAsStub(projectHandle, selectPredicate)
                   select deviceStub;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle, Func<IDeviceIdentification, bool> predicate = null)
        {
            Func<IDeviceIdentification, bool> selectPredicate = predicate ?? (devId => true);
            // This is a nested from, so a device stub is yielded once per matching
            // IDeviceProperty; a stub with two matching properties appears twice.
            return from deviceStub in om.GetAllObjectsAsStub<IDeviceObject>(projectHandle)
                   from deviceProperty in deviceStub.Properties.OfType<IDeviceProperty>()
                   select new { deviceStub, deviceProperty }
                   into d
                   where selectPredicate(d.deviceProperty.DeviceIdentification)
                   select d.deviceStub;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle)
        {
            return from deviceStub in om.GetAllDevicesAsStub(projectHandle)
                   select new { deviceStub, deviceMeta = deviceStub.ToMetaObject() } into c
                   select new { c, deviceObject = (IDeviceObject)c.deviceMeta.Object }
                   into c
                   select c.deviceObject;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle, string deviceId, string moduleId = null)
        {
            return from deviceStub in om.GetAllDevicesAsStub(projectHandle, deviceId, moduleId)
                   select new { deviceStub, deviceMeta = deviceStub.ToMetaObject() } into c
                   select new { c, deviceObject = (IDeviceObject)c.deviceMeta.Object }
                   into c
                   select c.deviceObject;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle, int category)
        {
            // Loads every device object in the project and yields those whose category list
            // contains the given number.
            foreach (IDeviceObject device in om.GetAllObjects<IDeviceObject>(projectHandle))
            {
                if (device.DeviceInfo.Categories.Contains(category))
                    yield return device;
            }
        }

        /// <summary>
        /// Returns all ancestors of a specified object.
        /// The first ancestor is the direct parent of the specified object.
        /// The last ancestor is the highest ancestor.
        /// e.g. the highest ancestor of a POU is a Application object.
        /// </summary>
        [Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.GetAncestors().")]
        public static IEnumerable<IMetaObjectStub> GetAncestors(this IObjectManager om, IMetaObjectStub stub, bool includeItSelf = false)
        {
            // Recursion ends on a null stub, which also covers a parent GUID that resolves to no
            // stub.
            if (stub == null) yield break;

            if (includeItSelf) yield return stub;

            if (stub.ParentObjectGuid == Guid.Empty) yield break;

            // Parent stubs are fetched through AP.Deps.ObjectMgr in the stub's own project. The
            // recursive call always passes true, so each parent is yielded before its parent,
            // ending with the root.
            var parentStub = AP.Deps.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
            foreach (var ss in GetAncestors(om, parentStub, true))
                yield return ss;
        }

        /// <summary>
        /// Returns all the sub objects from the specified object stub, possible including itself.
        /// The returned objects includes all kinds of semantically associated objects, that is
        ///   Position/Region, POU objects such as function/program/etc, Datatypes, etc.
        ///   If the "includeItself" is true, the returned object enumeration includes one more object which is itself.
        /// </summary>
        [Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.Descendants().")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, int projectHandle, Guid objectId, bool includeItSelf = false)
        {
            var stub = om.GetMetaObjectStub(projectHandle, objectId);
            // A GUID with no stub yields nothing, because the stub overload stops on null.
            return om.GetDescendants(stub, includeItSelf);
        }

        // parent --contains--> subobjects
        [Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.Descendants().")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, IMetaObjectStub stub, bool includeItSelf = false)
        {
            // The descendant overloads call each other: a stub, then its child GUIDs, then the
            // child stubs, then each child stub again. The result is depth-first, with each object
            // before its children.
            if (stub == null) yield break;

            if (includeItSelf) yield return stub;

            // Children are always included as heads, so includeItSelf affects only the starting
            // stub.
            foreach (var child in om.GetDescendants(stub.ProjectHandle, stub.SubObjectGuids, true))
                yield return child;
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.Descendants().")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsGuids, bool includeHeads = false)
        {
            // GUIDs are given, so the project-existence check in GetAllObjectsAsStub is skipped
            // and every child passes the IObject filter.
            var objectsStubs = om.GetAllObjectsAsStub<IObject>(projectHandle, objectsGuids);
            return om.GetDescendants(objectsStubs, includeHeads);
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.Descendants().")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, IEnumerable<IMetaObjectStub> objectsStubs, bool includeHeads = false)
        {
            // Flattens the descendant sequence of each head in input order.
            return
                from objectStub in objectsStubs
                from descendant in om.GetDescendants(objectStub, includeHeads)
                select descendant;
        }

        /// <summary>
        /// The stubs of the objects of type <typeparamref name="T"/> among the given stubs.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub<T>(this IEnumerable<IMetaObjectStub> objectsStubs)
        {
            // Filters stubs that are already loaded with the same rule as the manager-based
            // overload, without calling the manager.
            return objectsStubs.Where(stub => typeof(T).IsAssignableFrom(stub.ObjectType));
        }

        /// <summary>
        /// The descendants of the given stubs, through the object manager.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IEnumerable<IMetaObjectStub> objectsStubs, bool includeHeads = false)
        {
            // Uses the shared AP.Deps.ObjectMgr, since no manager is passed.
            return AP.Deps.ObjectMgr.GetDescendants(objectsStubs, includeHeads);
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPlcDeviceFrom().")]
        public static IMetaObjectStub GetTargetDeviceStub(this IObjectManager om, int projectHandle)
        {
            var project = om.GetProjectStructure(projectHandle);
            // Takes the first device-typed node in GetNodes order; returns null when the project
            // structure has no device node.
            var targetNode = project.GetNodes().Where(node => typeof(IDeviceObject).IsAssignableFrom(node.ObjectType)).FirstOrDefault();
            return targetNode != null ? om.GetMetaObjectStub(targetNode.ProjectHandle, targetNode.ObjectGuid) : null;
        }

        //Keeping this strong type to avoid misleading casting
        public static IProjectStructure GetProjectStructure(this IObjectManager om, int projectHandle)
        {
            // An `as` cast, so a manager without IObjectManager8 gives null instead of throwing on
            // the cast itself.
            return (om as IObjectManager8).GetProjectStructure(projectHandle);
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static T GetFirstObject<T>(this IObjectManager objectManager, int projectHandle, string name) where T : class
        {
            // Each object with the name is opened for reading in turn; the first whose object is a
            // T is returned.
            foreach (var guid in objectManager.GetAllObjects(projectHandle, name))
            {
                var result = objectManager
                  .GetObjectToRead(projectHandle, guid)
                  .Object as T;

                if (result != null)
                    return result;
            }
            // T is a reference type, so this returns null when no named object is a T.
            return default(T);
        }
    }
}
