/*
 * Turns the various ways of naming a project object into a stub fetched from the object manager.
 * The inputs include a handle plus GUID, a project, a stub, a meta object, an object instance,
 * tree nodes, an editor and an ObjectRef. Every single-object overload ends in ToStub(int, Guid),
 * which is the only place that queries the object manager. The overloads that take references
 * return null for a null input. The ToStubs overloads map sequences the same way and return an
 * empty sequence for a null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace CodeObject {
    [Obsolete("Static class is an incorrect approach for this case. Use 'IStubber'.")]
    public static class Stubber {
        /// <summary>
        /// Rejects a negative handle or an empty GUID before any lookup, then checks that the
        /// object exists. The catches still turn a handle or GUID that the object manager refuses
        /// at fetch time into null, so callers only need a null check.
        /// </summary>
        public static IMetaObjectStub ToStub(this int projectHandle, Guid objectGuid) {
            if (projectHandle < 0 || objectGuid == Guid.Empty) {
                return null;
            }

            if (!AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid)) {
                return null;
            }
            try {
                return AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            }
            catch (InvalidProjectHandleException) {
                return null;
            }
            catch (InvalidObjectGuidException) {
                return null;
            }
        }
        public static IMetaObjectStub ToStub(this IProject project, Guid objectGuid) {
            return (project == null)
                ? null
                : Stubber.ToStub(project.Handle, objectGuid);
        }

        /// <summary>
        /// Resolving an existing stub again returns a stub freshly fetched from the object manager,
        /// or null once ExistsObject reports the object gone.
        /// </summary>
        public static IMetaObjectStub ToStub(this IMetaObjectStub metaObjectStub) {
            return (metaObjectStub == null)
                ? null
                : Stubber.ToStub(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
        }
        public static IMetaObjectStub ToStub(this IMetaObject metaObject) {
            return (metaObject == null)
                ? null
                : Stubber.ToStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }
        /// <summary>
        /// Goes through the instance's meta object, and the meta object overload then null-checks
        /// it.
        /// </summary>
        public static IMetaObjectStub ToStub(this IObject objectIntance) {
            return (objectIntance == null)
                ? null
                : Stubber.ToStub(objectIntance.MetaObject);
        }
        public static IMetaObjectStub ToStub(this IPSNode node) {
            return (node == null)
                ? null
                : Stubber.ToStub(node.ProjectHandle, node.ObjectGuid);
        }
        public static IMetaObjectStub ToStub(this ISVNode node) {
            return (node == null)
                ? null
                : Stubber.ToStub(node.ProjectHandle, node.ObjectGuid);
        }
        public static IMetaObjectStub ToStub(this IEditor editor) {
            return (editor == null)
                ? null
                : Stubber.ToStub(editor.ProjectHandle, editor.ObjectGuid);
        }
        public static IMetaObjectStub ToStub(this ObjectRef objectRef) {
            return Stubber.ToStub(objectRef.ProjectHandle, objectRef.ObjectGuid);
        }

        /// <summary>
        /// Resolves each GUID on its own, and WhereAreNotNull drops the ones that do not resolve,
        /// so the result can be shorter than the input.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> ToStubs(int projectHandle, IEnumerable<Guid> objectGuids) {
            return (objectGuids == null)
                ? Enumerable.Empty<IMetaObjectStub>()
                : objectGuids.Select(objectGuid => Stubber.ToStub(projectHandle, objectGuid))
                    .WhereAreNotNull();
        }
        public static IEnumerable<IMetaObjectStub> ToStubs(this IProject project, IEnumerable<Guid> objectGuids) {
            return (project == null || objectGuids == null)
                ? Enumerable.Empty<IMetaObjectStub>()
                : Stubber.ToStubs(project.Handle, objectGuids);
        }
        public static IEnumerable<IMetaObjectStub> ToStubs(this IEnumerable<ObjectRef> objectRefs) {
            // Converts only refs whose Exists() is true. The anonymous pair is projected straight
            // back to the stub, and no null filter follows, unlike the node overloads. Being LINQ
            // query syntax, the lookups run again each time the result is enumerated.
            return (objectRefs == null)
                ? Enumerable.Empty<IMetaObjectStub>()
                : from objectRef in objectRefs where objectRef.Exists()
                    select new {objectRef, stub = Stubber.ToStub(objectRef)}
                    into objectRefAndStub select objectRefAndStub.stub;
        }
        public static IEnumerable<IMetaObjectStub> ToStubs(this IEnumerable<IPSNode> nodes) {
            return (nodes == null)
                ? Enumerable.Empty<IMetaObjectStub>()
                : nodes.Select(n => Stubber.ToStub(n)).WhereAreNotNull();
        }
        public static IEnumerable<IMetaObjectStub> ToStubs(this IEnumerable<ISVNode> nodes) {
            return (nodes == null)
                ? Enumerable.Empty<IMetaObjectStub>()
                : nodes.Select(n => Stubber.ToStub(n)).WhereAreNotNull();
        }
    }
}
