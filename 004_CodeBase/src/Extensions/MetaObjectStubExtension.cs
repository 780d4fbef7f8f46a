namespace CodeBase.Extensions
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>Defines the <see cref="MetaObjectStubExtension" /> class used to customize standard ELREVIA <see cref="IMetaObjectStub"/> object.</summary>
    public static class MetaObjectStubExtension
    {
        /// <summary>Return child stubs of a given MetaObject Stub.</summary>
        /// <param name="stub">An instance of <see cref="IMetaObjectStub"/>.</param>
        /// <returns>Return list of <see cref="IMetaObjectStub"/>.</returns>
        public static IEnumerable<IMetaObjectStub> GetChildren(this IMetaObjectStub stub)
        {
            // A null stub gives an empty sequence instead of throwing.
            if (stub == null)
            {
                yield break;
            }

            // Each child stub is fetched lazily, one lookup for each child guid as the sequence is
            // read.
            foreach (var childGuid in stub.SubObjectGuids)
            {
                yield return AP.Deps.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, childGuid);
            }
        }

        /// <summary>
        /// Return the first property of a given type from a MetaObject Stub.
        /// </summary>
        /// <typeparam name="T">
        /// Generic type.
        /// </typeparam>
        /// <param name="mos">Stub.</param>
        /// <returns>
        /// The <see cref="IObjectProperty"/>/>, null if not found.
        /// </returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1614:ElementParameterDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public static T GetProperty<T>(this IMetaObjectStub mos) where T : IObjectProperty
        {
            // Gives the first property of type T, or default(T) when there is none.
            return mos.Properties.OfType<T>().FirstOrDefault();
        }

        /// <summary>Return a MetaObject from a given a MetaObject Stub.</summary>
        /// <param name="mos">An instance of <see cref="IMetaObjectStub"/>.</param>
        /// <param name="isToModify">Flag used to know if the object will be modified.</param>
        /// <returns>Return the desired <see cref="IMetaObject"/>.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.To<T>().")]
        public static IMetaObject ToMetaObject(this IMetaObjectStub mos, bool isToModify = false)
        {
            // Objects for modifying and objects for reading are fetched through different
            // ObjectMgr calls.
            if (isToModify)
            {
                return AP.Deps.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
            }
            else
            {
                return AP.Deps.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            }
        }

        /// <summary>
        /// Get the object stored inside the <see cref="IMetaObject"/> from a <see cref="IMetaObjectStub"/>.
        /// </summary>
        /// <typeparam name="T">Object's Generic type.</typeparam>
        /// <param name="mos">Stub.</param>
        /// <param name="isToModify">Flag used to know if the object will be modified.</param>
        /// <returns>Returns the Object from the MetaObject.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.MetaObjectStubExtension.To<T>().")]
        public static T ToObject<T>(this IMetaObjectStub mos, bool isToModify = false)
        {
            // The cast throws when the object is not a T.
            return (T)mos.ToMetaObject(isToModify).Object;
        }
    }
}
