/*
 * Lists the stubs of object subtrees. The `GetDescendants` overloads call each other: a stub
 * yields itself if asked, then resolves its `SubObjectGuids` through the object manager and
 * expands each child with heads included. The result is depth-first, with each parent before its
 * children. `GetAllObjectsAsStub` filters the given stubs by object type.
 */
namespace SafetySupport
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using CodeBase.Extensions;
    using PELTELOR.ElreVia.Core.Objects;

    internal static class ObjectHelper
    {
        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "T parameter is realy necessary.")]
        public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub<T>(IEnumerable<IMetaObjectStub> stubs = null)
            where T : IObject
        {
            // Keeps stubs whose `ObjectType` is assignable to `T`, so subtypes of `T` count as
            // well as `T` itself.
            var objectsStubs = stubs
                .Where(stub => typeof(T).IsAssignableFrom(stub.ObjectType));

            return objectsStubs;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(int projectHandle, Guid objectGuid, bool includeItSelf = false)
        {
            var objectStub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            var descendants = GetDescendants(objectStub, includeItSelf);

            return descendants;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(IMetaObjectStub stub, bool includeItSelf = false)
        {
            // `includeItSelf` affects only the starting stub; the recursive call passes true, so
            // all deeper levels are yielded.
            if (includeItSelf)
            {
                yield return stub;
            }

            foreach (var descendant in GetDescendants(stub.ProjectHandle, stub.SubObjectGuids, true))
            {
                yield return descendant;
            }
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(int projectHandle, IEnumerable<Guid> objectsGuids, bool includeHeads = false)
        {
            // Because the stub overload is an iterator, this lookup runs only when enumeration
            // reaches a stub's children.
            var objectsStubs = AP.Deps.ObjectMgr.GetAllObjectsAsStub<IObject>(projectHandle, objectsGuids);
            var descendants = GetDescendants(objectsStubs, includeHeads);

            return descendants;
        }

        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code.")]
        public static IEnumerable<IMetaObjectStub> GetDescendants(IEnumerable<IMetaObjectStub> objectsStubs, bool includeHeads = false)
        {
            // The per-stub sequences are joined in input order; heads X and Y, where X has child
            // X1, give X, X1, Y when `includeHeads` is true.
            var descendants = objectsStubs.SelectMany(
                objectStub => GetDescendants(objectStub, includeHeads),
                (objectStub, descendant) => descendant);

            return descendants;
        }
    }
}
