namespace CodeObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Two meta objects are equal when they share a project handle and an object guid; other
    /// properties are not compared.
    /// </summary>
    public class MetaObjectEqualityComparer : IEqualityComparer<IMetaObject>
    {
        #region IEqualityComparer<IMetaObject> Members

        /// <summary>
        /// Determines whether the specified objects are considered equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns><c>true</c> if the specified objects are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(IMetaObject x, IMetaObject y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.ProjectHandle == y.ProjectHandle && x.ObjectGuid == y.ObjectGuid;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object, or 0 if <paramref name="obj"/> is null.</returns>
        public int GetHashCode(IMetaObject obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Mixes the handle and the guid with the same fields Equals uses, so equal objects
            // give equal hashes.
            var hash = unchecked(17 * 23) ^ obj.ProjectHandle.GetHashCode();
            hash = (hash * 23) ^ obj.ObjectGuid.GetHashCode();

            return hash;
        }
        #endregion
    }
}
