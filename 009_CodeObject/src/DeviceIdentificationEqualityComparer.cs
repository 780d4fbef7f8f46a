namespace CodeObject
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Device;

    /// <summary>
    /// Determines whether two device identification objects are considered equal.
    /// </summary>
    public class DeviceIdentificationEqualityComparer : IEqualityComparer<IDeviceIdentification>
    {
        /// <summary>
        /// Ids, versions and module ids are compared ordinally and ignore case.
        /// </summary>
        public static readonly StringComparer StrCmp = StringComparer.OrdinalIgnoreCase;

        private readonly bool ignoreVersion;

        public DeviceIdentificationEqualityComparer(bool ignoreVersion)
        {
            this.ignoreVersion = ignoreVersion;
        }

        public DeviceIdentificationEqualityComparer()
            : this(false)
        {
        }

        public static bool Equals(int deviceTypeX, string deviceIdX, int deviceTypeY, string deviceIdY)
        {
            return deviceTypeX == deviceTypeY && StrCmp.Equals(deviceIdX, deviceIdY);
        }

        public static bool Equals(int deviceTypeX, string deviceIdX, string moduleIdX, int deviceTypeY, string deviceIdY, string moduleIdY)
        {
            return deviceTypeX == deviceTypeY && StrCmp.Equals(deviceIdX, deviceIdY) && StrCmp.Equals(moduleIdX, moduleIdY);
        }

        #region IEqualityComparer<IDeviceIdentification> Members

        /// <summary>
        /// Determines whether the specified objects are considered equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns><c>true</c> if the specified objects are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            // True when exactly one side is null.
            if ((x != null) ^ (y != null))
            {
                return false;
            }

            var moduleX = x as IModuleIdentification;
            var moduleY = y as IModuleIdentification;
            if (moduleX != null && moduleY != null)
            {
                return EqualsModuleIdentification(moduleX, moduleY, this.ignoreVersion);
            }
            else if ((moduleX != null) ^ (moduleY != null))
            {
                return false;
            }

            return EqualsDeviceIdentification(x, y, this.ignoreVersion);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object, or 0 if <paramref name="obj"/> is null.</returns>
        public int GetHashCode(IDeviceIdentification obj)
        {
            if (obj == null)
            {
                return 0;
            }

            int hash = 17;
            hash = (hash * 23) ^ obj.Type.GetHashCode();
            // The strings are upper-cased so the hash agrees with the case-insensitive Equals;
            // "ab" and "AB" hash alike.
            hash = (hash * 23) ^ obj.Id.ToUpperInvariant().GetHashCode();
            // The version is left out of the hash when it is ignored in Equals, since equal keys
            // must hash alike.
            if (!this.ignoreVersion)
            {
                hash = (hash * 23) ^ obj.Version.ToUpperInvariant().GetHashCode();
            }

            var moduleObj = obj as IModuleIdentification;
            if (moduleObj != null)
            {
                hash = (hash * 23) ^ moduleObj.ModuleId.ToUpperInvariant().GetHashCode();
            }

            return hash;
        }
        #endregion

        private static bool EqualsDeviceIdentification(IDeviceIdentification x, IDeviceIdentification y, bool ignoreVersion)
        {
            return Equals(
                x.Type, x.Id,
                y.Type, y.Id) &&
                EqualsVersion(x.Version, y.Version, ignoreVersion);
        }

        private static bool EqualsModuleIdentification(IModuleIdentification x, IModuleIdentification y, bool ignoreVersion)
        {
            return Equals(
                x.Type, x.Id, x.ModuleId,
                y.Type, y.Id, y.ModuleId) &&
                EqualsVersion(x.Version, y.Version, ignoreVersion);
        }

        private static bool EqualsVersion(string versionX, string versionY, bool ignoreVersion)
        {
            return ignoreVersion || StrCmp.Equals(versionX, versionY);
        }
    }
}
