namespace CodeBase.Extensions
{
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Messages;

    /// <summary>Defines the <see cref="MetaObjectExtension" /> class used to customize standard ELREVIA <see cref="IMetaObject"/> object.</summary>
    public static class MetaObjectExtension
    {
        /// <summary>
        /// Gives null instead of throwing when permission is refused, and records a compile message
        /// naming the object.
        /// </summary>
        public static IMetaObject GetModifyCopy(this IMetaObject mo)
        {
            try
            {
                return AP.Deps.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
            }
            catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException ex)
            {
                // mo.Name fills the first placeholder in the localized text; ex.Message is added
                // to that text before formatting, so braces in it affect the format.
                CompilationMessageStore.AddMessage(
                    new Message(
                        projectHandle: mo.ProjectHandle,
                        objectGuid: mo.ObjectGuid,
                        text: string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            @Strings.MetaObjectExtension_PermissionNotGrantedException + ": " + ex.Message,
                            mo.Name),
                        severity: PELTELOR.ElreVia.Core.Messages.Severity.Exception,
                        isDeniedSave: false,
                        position: -1,
                        positionOffset: 0,
                        length: 0));
                return null;
            }
        }

        /// <summary>
        /// Objects not opened for modification are skipped without any error, so saving a read copy
        /// does nothing.
        /// </summary>
        public static void Save(this IMetaObject mo, bool commit, object editor = null)
        {
            if (mo.IsToModify)
            {
                AP.Deps.ObjectMgr.SetObject(mo, commit, editor);
            }
        }

        /// <summary>
        /// Saves an object taken to be modified; <paramref name="save"/> false keeps it taken (no commit).
        /// </summary>
        public static void Save(this IMetaObject mo, bool save)
        {
            Save(mo, save, null);
        }

        /// <summary>
        /// Saves and releases an object taken to be modified.
        /// </summary>
        public static void Save(this IMetaObject mo)
        {
            Save(mo, true, null);
        }

        /// <summary>Return a MetaObjectStub from a given a MetaObject.</summary>
        /// <param name="mo">An instance of <see cref="IMetaObject"/>.</param>
        /// <returns>Return the desired MetaObjectStub.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.Stubber.ToStub().")]
        public static IMetaObjectStub ToMetaObjectStub(this IMetaObject mo)
        {
            return AP.Deps.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
        }

        /// <summary>Cast the <see cref="IMetaObject"/> target to the desired object.</summary>
        /// <typeparam name="T">The <see cref="IMetaObject"/> target type.</typeparam>
        /// <param name="mo">
        /// An instance of <see cref="IMetaObject"/>.
        /// </param>
        /// <returns>Return the object <typeparamref name="T"/> inside the MetaObject.</returns>
        public static T Cast<T>(this IMetaObject mo)
        {
            // The direct cast throws when the object is not a T; OfType below gives null instead.
            return (T)mo.Object;
        }

        /// <summary>Gets the instance of type <typeparamref name="T"/> to which the specified <see cref="IMetaObject"/> refers, as a stubbed information object.</summary>
        /// <typeparam name="T">The information object's type.</typeparam>
        /// <param name="mo">The stub to convert and retrieve.</param>
        /// <returns>
        /// The instance of type <typeparam name="T"/> to which this instance refers, as a stubbed information object, or null
        /// if the stub is not of type <typeparam name="T"/>.
        /// </returns>
        public static T OfType<T>(this IMetaObject mo) where T : class
        {
            // Gives null when mo.Object is not a T.
            return mo.Object as T;
        }
    }
}
