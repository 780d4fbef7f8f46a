/*
 * Compares device descriptions by their DeviceIdentification alone, delegating equality and
 * hashing to DeviceIdentificationEqualityComparer, which can be told to ignore the version. Two
 * nulls are equal, a null and a non-null are not, and null hashes to 0, consistent with Equals.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions.Collections.Generic;
using NetExtensions.Object;

namespace CodeObject
{
    public class DeviceDescriptionEqualityComparer : IEqualityComparer<IDeviceDescription>
    {
        public DeviceDescriptionEqualityComparer(bool ignoreVersion)
        {
            identificationComparer = new DeviceIdentificationEqualityComparer(ignoreVersion);
        }

        /// <summary>
        /// Defaults to a comparison that takes the version into account.
        /// </summary>
        public DeviceDescriptionEqualityComparer()
            : this(false)
        {
        }


        public bool Equals(IDeviceDescription x, IDeviceDescription y)
        {
            var xIsNull = ReferenceEquals(x, null);
            var yIsNull = ReferenceEquals(y, null);

            if (xIsNull && yIsNull)
                return true;

            if (xIsNull || yIsNull)
                return false;

            return identificationComparer.Equals(x.DeviceIdentification, y.DeviceIdentification);
        }

        public int GetHashCode(IDeviceDescription obj)
        {
            if (ReferenceEquals(obj, null))
                return 0;

            return identificationComparer.GetHashCode(obj.DeviceIdentification);
        }


        private readonly DeviceIdentificationEqualityComparer identificationComparer;
    }
}
