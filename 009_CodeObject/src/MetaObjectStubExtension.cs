using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Dependencies;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeObject
{
    /// <summary>
    /// Collection of <see cref="IMetaObjectStub"/> extension methods
    /// </summary>
    public static class MetaObjectStubExtension
    {
        /// <summary>
        /// Name lookups ignore case, so HasName treats "Motor" and "MOTOR" as the same name.
        /// </summary>
        public static readonly StringComparison DefaultNameComparison = StringComparison.OrdinalIgnoreCase;

        /// <summary>
        /// By default a walk includes its start stub and stops at a PLC device.
        /// </summary>
        internal const ParentOptions DefaultParentOptions = ParentOptions.IncludeStart | ParentOptions.UsePlc;

        /// <summary>
        /// Converts <paramref name="stub"/> to a <see cref="IPSNode"/>
        /// using the stub's project structure and object guid.
        /// </summary>
        /// <param name="stub"></param>
        public static IPSNode ToPSNode(this IMetaObjectStub stub)
        {
            // Previews are searched too, so a node can be found for an object that is only
            // previewed.
            return stub != null
                    ? ((IProjectStructure)AP.GetProjectStructure(stub.ProjectHandle))
                    .FindNode(stub.ObjectGuid, includePreviews: true)
                    : null;
        }

        /// <summary>
        /// Converts <paramref name="stub"/> to its object of type <typeparamref name="TObject"/>
        /// using the stub's project handle and object guid.
        /// <para> If the stub does not exist, returns the default value of <typeparamref name="TObject"/>.</para>  
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="stub">stub to convert</param>
        /// <param name="isToModify">whether the object is retrieved for modification</param>
        public static TObject To<TObject>(this IMetaObjectStub stub, bool isToModify = false)
        {
            // A null or missing stub gives default (null for reference types) rather than
            // throwing.
            if (!stub.Exists())
            {
                return default(TObject);
            }

            // The type is checked before the object manager call so that a wrong TObject raises a
            // message naming the object and both types, not a bare cast error.
            if (!typeof(TObject).IsAssignableFrom(stub.ObjectType))
            {
                throw new InvalidOperationException(
                    "Unable to cast the object \"" + stub.Name + "\" from " + stub.ObjectType.FullName + " to "
                    + typeof(TObject).FullName + ".");
            }

            // The modify or read choice decides which object manager call fetches the object.
            return (TObject)(isToModify
                                ? AP.Deps.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid)
                                : AP.Deps.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)).Object;
        }

        /// <summary>
        /// <returns> <langword name="true"/> if the stub exists in the project. </returns>
        /// </summary>
        /// <param name="stub"></param>
        public static bool Exists(this IMetaObjectStub stub)
        {
            // Null gives false, so callers can use this without a separate null check.
            return stub != null && AP.Deps.ObjectMgr.ExistsObject(stub.ProjectHandle, stub.ObjectGuid);
        }

        /// <summary>
        /// Gets the parent stub
        /// </summary>
        /// <param name="stub"></param>
        public static IMetaObjectStub GetParent(this IMetaObjectStub stub)
        {
            // The parent is made from its guid without an existence check, so a top-level stub may
            // yield a stub that does not exist.
            return stub != null ? stub.ProjectHandle.ToStub(stub.ParentObjectGuid) : null;
        }

        /// <summary>
        /// Collects stubs of ancestors of <paramref name="startStub"/>
        /// using the <param name="parentOptions"/>.
        /// </summary>
        /// <param name="startStub"></param>
        public static IEnumerable<IMetaObjectStub> GetAncestors(this IMetaObjectStub startStub,
            ParentOptions parentOptions = DefaultParentOptions)
        {
            // The walk ends when the parent chain reaches null.
            if (startStub == null) yield break;

            // The flags are read one by one so that either can be passed without the other.
            bool includeStart = (parentOptions & ParentOptions.IncludeStart) > 0;
            bool usePlc = (parentOptions & ParentOptions.UsePlc) > 0;

            if (includeStart) yield return startStub;
            // With UsePlc the PLC device is the last ancestor returned, and when the start itself
            // is a PLC nothing above it is visited.
            if (usePlc && startStub.IsPlcDevice()) yield break;

            // IncludeStart is added for the recursion so each parent is returned even if the
            // caller excluded the first stub; UsePlc is kept as given.
            var nextParentOptions = ParentOptions.IncludeStart | parentOptions;

            // The walk recurses once per level, so nested iterators deepen with the tree depth.
            foreach (var s in startStub.GetParent().GetAncestors(nextParentOptions))
            {
                yield return s;
            }
        }

        /// <summary>
        /// <para> Collects stubs of descendants of <paramref name="startStub".</para>
        /// <para> Uses <paramref name="parentOptions"/>.</para>
        /// </summary>
        /// <param name="startStub"></param>
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IMetaObjectStub startStub,
            ParentOptions parentOptions = DefaultParentOptions)
        {
            // The always-true predicate keeps every descendant; UsePlc still stops at PLC devices.
            return startStub.GetDescendants(
                s => true, parentOptions);
        }

        /// <summary>
        /// <para> Collects stubs of descendants of <paramref name="startStub"/>
        /// when predicate <paramref name="includeStub"/> is verified for the <paramref name="startStub"/> .</para>
        /// <para> Uses <paramref name="parentOptions"/>.</para>
        /// </summary>
        /// <param name="startStub"></param>
        /// <param name="includeStub">
        /// <para> Predicate that decides whether a stub and its descendants should be included in the result. </para>
        /// </param>
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IMetaObjectStub startStub,
            Func<IMetaObjectStub, bool> includeStub,
            ParentOptions parentOptions = DefaultParentOptions)
        {
            // This check only runs on first enumeration because the method is an iterator.
            Contracts.RequireArgNotNull(includeStub, nameof(includeStub));

            if (startStub == null) yield break;

            bool includeStart = (parentOptions & ParentOptions.IncludeStart) > 0;
            bool usePlc = (parentOptions & ParentOptions.UsePlc) > 0;

            if (includeStart)
            {
                // A rejected stub prunes its whole subtree, not just itself.
                if (!includeStub(startStub)) yield break; // skip stub and its descendants
                yield return startStub;
            }

            // IncludeStart is forced for the children so the predicate is applied to each of them
            // even when the start stub itself was not tested.
            var nextParentOptions = ParentOptions.IncludeStart | parentOptions;

            // only return the descendants when we do not want the plc device and descendants of the plc
            var descendants = startStub.GetChildren()
                                    .WhereMatch(s => !usePlc || !s.IsPlcDevice())
                                    .SelectMany(child => child.GetDescendants(includeStub, nextParentOptions));

            // Children are visited depth-first in SubObjectGuids order, each subtree fully before
            // the next sibling.
            foreach (var s in descendants)
            {
                yield return s;
            }
        }


        /// <summary>
        /// Checks whether the stubs is of object type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        public static bool IsType<TObject>(this IMetaObjectStub stub)
        {
            // Also true when the stub's object type derives from or implements TObject, not just
            // when it is equal.
            return stub != null && typeof(TObject).IsAssignableFrom(stub.ObjectType);
        }

        /// <summary>
        /// Checks whether the stubs is of type <typeparamref name="TObject0"/> OR <typeparamref name="TObject1"/>.
        /// </summary>
        /// <typeparam name="TObject0">Type to check</typeparam>
        /// <typeparam name="TObject1">Other type to check</typeparam>
        /// <param name="stub"></param>
        public static bool IsAnyTypes<TObject0, TObject1>(this IMetaObjectStub stub)
        {
            return stub.IsAnyTypes(typeof(TObject0), typeof(TObject1));
        }

        /// <summary>
        /// Checks whether the stubs is of type <typeparamref name="TObject0"/> OR <typeparamref name="TObject1"/>.
        /// OR <typeparamref name="TObject2"/>.
        /// </summary>
        /// <typeparam name="TObject0">Type to check</typeparam>
        /// <typeparam name="TObject1">Other type to check</typeparam>
        /// <typeparam name="TObject2">Other type to check</typeparam>
        /// <param name="stub"></param>
        public static bool IsAnyTypes<TObject0, TObject1, TObject2>(this IMetaObjectStub stub)
        {
            return stub.IsAnyTypes(typeof(TObject0), typeof(TObject1), typeof(TObject2));
        }

        /// <summary>
        /// Checks whether the stubs is of type contained in <typeparamref name="types"/>.
        /// <para> If one of the type is IMetaObjectStub,
        /// Then the function pass all types .
        /// </para>
        /// </summary>
        /// <param name="stub"></param>
        public static bool IsAnyTypes(this IMetaObjectStub stub, params Type[] types)
        {
            Contracts.RequireArgNotNull(types, nameof(types));
            // Types are tested in order and the first match is enough; a null entry in types
            // throws.
            return stub != null && types.Any(type => type.IsAssignableFrom(stub.ObjectType));
        }

        /// <summary>
        /// Checks whether the stubs is of type <typeparamref name="TObject"/>
        /// and verifies predicate <paramref name="match"/>.
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        /// <param name="match">Predicate to check</param>

        public static bool IsMatch<TObject>(this IMetaObjectStub stub, Func<IMetaObjectStub, bool> match)
        {
            Contracts.RequireArgNotNull(match, nameof(match));
            // The predicate is not called for null stubs or stubs of another type.
            return stub.IsType<TObject>() && match(stub);
        }

        /// <summary>
        /// Checks whether the stubs verifies predicate <paramref name="match"/>
        /// </summary>
        /// <param name="stub"></param>
        /// <param name="match">Predicate to check</param>

        public static bool IsMatch(this IMetaObjectStub stub, Func<IMetaObjectStub, bool> match)
        {
            Contracts.RequireArgNotNull(match, nameof(match));
            // A null stub gives false without calling the predicate.
            return stub != null && match(stub);
        }

        /// <summary>
        /// Checks whether the stubs is of type typeparamref name="TObject"/> 
        /// and verifies predicate <paramref name="match"/>
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        /// <param name="name">name of the stub</param>

        public static bool HasName<TObject>(this IMetaObjectStub stub, string name)
        {
            // The type test guards the name read, so a null stub gives false instead of throwing.
            return stub.IsType<TObject>() && stub.HasName(name);
        }

        /// <summary>
        /// Checks whether the stubs name is exactly the same as name <paramref name="name"/>
        /// </summary>
        /// <param name="stub"></param>
        /// <param name="name">name of the stub</param>

        public static bool HasName(this IMetaObjectStub stub, string name)
        {
            // Unlike HasName<TObject>, a null stub throws here because Name is read unguarded.
            return string.Equals(stub.Name, name, DefaultNameComparison);
        }

        /// <summary>
        /// Gets the first child stub of type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        public static IMetaObjectStub GetChild<TObject>(this IMetaObjectStub stub)
        {
            // Returns null when there is no child of TObject, including when the stub is null.
            return stub.GetChildren().GetStub<TObject>();
        }

        /// <summary>
        /// Gets the first child stub of type <typeparamref name="TObject"/>
        /// verifying predicate <paramref name="match"/>.
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        /// <param name="match">Predicate to check</param>
        public static IMetaObjectStub GetChild<TObject>(this IMetaObjectStub stub,
            Func<IMetaObjectStub, bool> match)
        {
            return stub.GetChildren().GetStub<TObject>(match);
        }

        /// <summary>
        /// Gets the first child stub verifying predicate <paramref name="match"/>.
        /// </summary>
        /// <param name="stub"></param>
        /// <param name="match">Predicate to check</param>
        public static IMetaObjectStub GetChild(this IMetaObjectStub stub,
            Func<IMetaObjectStub, bool> match)
        {
            return stub.GetChildren().GetStub(match);
        }

        /// <summary>
        /// Gets the first child stub with name <paramref name="name"/>
        /// </summary>
        /// <param name="stub"></param>
        /// <param name="name">name of the stub to search</param>
        public static IMetaObjectStub GetChild<TObject>(this IMetaObjectStub stub,
            string name)
        {
            // Case-insensitive name match among the children of TObject only.
            return stub.GetChildren().GetStub<TObject>(name);
        }

        /// <summary>
        /// Gets all the child stub of type <typeparamref name="TObject/>
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        public static IEnumerable<IMetaObjectStub> GetChildren<TObject>(this IMetaObjectStub stub)
        {
            return stub.GetChildren().WhereIsOfType<TObject>();
        }


        /// <summary>
        /// Gets all the child stub of type <typeparamref name="TObject/>
        /// verifying predicate <paramref name="match"/>.
        /// </summary>
        /// <typeparam name="TObject">Type to check</typeparam>
        /// <param name="stub"></param>
        /// <param name="match">Predicate to check</param>
        public static IEnumerable<IMetaObjectStub> GetChildren<TObject>(this IMetaObjectStub stub,
            Func<IMetaObjectStub, bool> match)
        {
            return stub.GetChildren().WhereMatch<TObject>(match);
        }

        /// <summary>
        /// A null stub has no children; child stubs are created lazily on each enumeration.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> GetChildren(this IMetaObjectStub stub)
        {
            return stub?.SubObjectGuids
                        .Select(objectGuid => stub.ProjectHandle.ToStub(objectGuid))
                    ?? Enumerable.Empty<IMetaObjectStub>();
        }


        /// <summary>
        /// Gets the property of the stub if it is of type <typeparamref name="TProperty/>
        /// </summary>
        /// <typeparam name="TProperty">property type</typeparam>
        /// <param name="stub"></param>
        internal static TProperty GetProperty<TProperty>(this IMetaObjectStub stub)
        {
            // Returns the first property of that type, or default when the stub is null or has
            // none.
            return stub != null
                    ? stub.Properties
                        .OfType<TProperty>()
                        .FirstOrDefault()
                    : default(TProperty);
        }
    }
}
