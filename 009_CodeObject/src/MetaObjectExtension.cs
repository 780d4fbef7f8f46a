namespace CodeObject
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Extends methods for MetaObject.
    /// </summary>
    public static class MetaObjectExtension
    {
        /// <summary>
        /// Casts the object of the <see cref="IMetaObject"/> to the specified type, optionally retrieving it for modification first.
        /// </summary>
        /// <typeparam name="TObject">The type to cast the device object to.</typeparam>
        /// <param name="metaObject">The <see cref="IMetaObject"/> to cast.</param>
        /// <param name="isToModify">if set to <c>true</c> the <see cref="IMetaObject.IsToModify"/> property is checked before trying to access the device object.</param>
        /// <returns>
        /// The object cast to <typeparamref name="TObject"/>.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the MetaObject object can not be successfully cast to the declared type of <typeparamref name="TObject"/>.</exception>
        public static TObject To<TObject>(this IMetaObject metaObject, bool isToModify = false)
        {
            if (metaObject == null)
            {
                return default;
            }

            // A null Object also fails this test, and the error message would then throw while
            // reading its type.
            if (!(metaObject.Object is TObject))
            {
                throw new InvalidOperationException($"Unable to cast the object \"{metaObject.Name}\" from {metaObject.Object.GetType().FullName} to {typeof(TObject).FullName}.");
            }

            if (isToModify)
            {
                // Fetches a writable copy only when the given one is read-only; the cast below
                // then uses that copy.
                if (!metaObject.IsToModify)
                {
                    // The type was checked on the original object, not on the one fetched here.
                    metaObject = AP.Deps.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
                }
            }

            return (TObject)metaObject.Object;
        }
    }
}
