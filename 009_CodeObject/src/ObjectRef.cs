/*
 * Identifies an object by the pair of a project handle and an object GUID, and resolves that pair
 * through AP.Deps.ObjectMgr. The conversions from stubs, meta objects, object instances, editors
 * and nodes copy those two values out. The OrNull forms return null for a null source rather than
 * calling the checked forms. Equality and hashing use both fields. To<TObject> checks existence,
 * then fetches the object for reading or modifying and casts it.
 */
using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;

using NetExtensions;


namespace CodeObject
{
    public struct ObjectRef : IEquatable<ObjectRef>
    {
        public ObjectRef(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>
        /// Guid.Parse throws on a null or badly formatted string, so this overload fails before any
        /// field is set.
        /// </summary>
        public ObjectRef(int projectHandle, string objectGuid)
            : this(projectHandle, Guid.Parse(objectGuid)) { }


        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }

        /// <summary>
        /// Only the GUID is tested, so a reference with any project handle but Guid.Empty counts as
        /// empty.
        /// </summary>
        public bool IsEmpty => (ObjectGuid == Guid.Empty);


        /// <summary>
        /// Lets a tuple such as (5, someGuid) be passed wherever an ObjectRef is expected, with
        /// Item1 as the handle and Item2 as the GUID.
        /// </summary>
        public static implicit operator ObjectRef((int, Guid) objRef) =>
            new ObjectRef(objRef.Item1, objRef.Item2);

        public static bool operator ==(ObjectRef left, ObjectRef right) =>
            left.Equals(right);

        public static bool operator !=(ObjectRef left, ObjectRef right) =>
            !(left == right);



        public static ObjectRef ToObjectRef(IMetaObjectStub stub)
        {
            Contracts.RequireArgNotNull(stub, nameof(stub));
            return new ObjectRef(stub.ProjectHandle, stub.ObjectGuid);
        }

        /// <summary>
        /// Goes through the instance's MetaObject to the IMetaObject overload, so that property is
        /// also passed to the null check.
        /// </summary>
        public static ObjectRef ToObjectRef(IObject objectInstance)
        {
            Contracts.RequireArgNotNull(objectInstance, nameof(objectInstance));
            return ToObjectRef(objectInstance.MetaObject);
        }

        public static ObjectRef ToObjectRef(IMetaObject metaObject)
        {
            Contracts.RequireArgNotNull(metaObject, nameof(metaObject));
            return new ObjectRef(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        public static ObjectRef ToObjectRef(IEditor editor)
        {
            Contracts.RequireArgNotNull(editor, nameof(editor));
            return new ObjectRef(editor.ProjectHandle, editor.ObjectGuid);
        }

        public static ObjectRef ToObjectRef(IPSNode node)
        {
            Contracts.RequireArgNotNull(node, nameof(node));
            return new ObjectRef(node.ProjectHandle, node.ObjectGuid);
        }

        /// <summary>
        /// A null source yields null here, so Contracts.RequireArgNotNull is reached only with
        /// non-null arguments.
        /// </summary>
        public static ObjectRef? ToObjectRefOrNull(IMetaObjectStub stub) =>
            (stub is null) ? (ObjectRef?)null : ToObjectRef(stub);

        public static ObjectRef? ToObjectRefOrNull(IObject objectInstance) =>
            (objectInstance is null) ? (ObjectRef?)null : ToObjectRef(objectInstance);

        public static ObjectRef? ToObjectRefOrNull(IMetaObject metaObject) =>
            (metaObject is null) ? (ObjectRef?)null : ToObjectRef(metaObject);

        public static ObjectRef? ToObjectRefOrNull(IEditor editor) =>
            (editor is null) ? (ObjectRef?)null : ToObjectRef(editor);

        public static ObjectRef? ToObjectRefOrNull(IPSNode node) =>
            (node is null) ? (ObjectRef?)null : ToObjectRef(node);



        public override bool Equals(object obj)
        {
            // Any boxed value that is not an ObjectRef, including null, compares unequal.
            if (obj is ObjectRef) { ObjectRef lhs = (ObjectRef)obj; return Equals(lhs); }
            return false;
        }

        public override int GetHashCode()
        {
            // Starts from 391, mixes in the handle hash, multiplies by 23, then mixes in the GUID
            // hash; for handle 1 the value is 391 ^ 1 = 390, then 390 * 23 = 8970 before the
            // GUID's hash is XORed in.
            int hashCode = 17 * 23;
            hashCode ^= ProjectHandle.GetHashCode();
            hashCode *= 23;
            hashCode ^= ObjectGuid.GetHashCode();

            return hashCode;
        }

        public override string ToString() => $"({ProjectHandle}, {ObjectGuid})";



        /// <summary>
        /// Two references are equal when both the project handle and the GUID match.
        /// </summary>
        public bool Equals(ObjectRef other)
        {
            if (ReferenceEquals(this, other)) { return true; }
            if (GetType() != other.GetType()) { return false; }

            return (ProjectHandle == other.ProjectHandle)
                    && (ObjectGuid == other.ObjectGuid);
        }

        /// <summary>
        /// Asks the object manager on every call; nothing is cached in the struct.
        /// </summary>
        public bool Exists() => AP.Deps.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid);

        /// <summary>
        /// Returns null when the object does not exist or the manager returns no meta object, and
        /// throws InvalidOperationException when the object is not a TObject.
        /// </summary>
        public TObject To<TObject>(bool isToModify = false) where TObject : class
        {
            if (!Exists()) { return null; }

            // isToModify picks between GetObjectToModify and GetObjectToRead.
            IMetaObject metaObject = (isToModify)
                                     ? AP.Deps.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid)
                                     : AP.Deps.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            if (metaObject is null) { return null; }

            if (metaObject.Object is TObject result) { return result; }
            else
            {
                throw new InvalidOperationException($@"Unable to cast the object ""{metaObject.Name}"" from {metaObject.Object.GetType().FullName} to {typeof(TObject).FullName}.");
            }
        }
    }

    /// <summary>
    /// The conversions of <see cref="ObjectRef"/> in the extension form that callers use, e.g. <c>stub.ToObjectRef()</c>.
    /// </summary>
    public static class ObjectRefExtension
    {
        /// <summary>
        /// Each extension forwards to the matching static ToObjectRef, so it performs the same null
        /// check on its argument.
        /// </summary>
        public static ObjectRef ToObjectRef(this IMetaObjectStub stub) => ObjectRef.ToObjectRef(stub);

        public static ObjectRef ToObjectRef(this IMetaObject metaObject) => ObjectRef.ToObjectRef(metaObject);

        public static ObjectRef ToObjectRef(this IObject objectInstance) => ObjectRef.ToObjectRef(objectInstance);

        public static ObjectRef ToObjectRef(this IEditor editor) => ObjectRef.ToObjectRef(editor);

        public static ObjectRef ToObjectRef(this IPSNode node) => ObjectRef.ToObjectRef(node);
    }
}
