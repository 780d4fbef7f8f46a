namespace Evsatro.Utilities
{
    using System.Collections.Generic;
    using Key;

    /// <summary>
    /// The device ids each licence allows; a licence is a product that a licence key activates.
    /// Plug-ins add their devices when they start; a device no licence was given is not allowed.
    /// </summary>
    public static class LicensePermissions
    {
        private static readonly Dictionary<ProductInformation, HashSet<string>> DevicesByLicense = new Dictionary<ProductInformation, HashSet<string>>();

        /// <summary>
        /// Every registered product, whatever licence key is in use.
        /// </summary>
        public static IEnumerable<ProductInformation> AllLicenses => ProductInformation.Products;

        public static void AddDevicesAllowedByLicense(IEnumerable<ProductInformation> licenses, IEnumerable<string> deviceIds)
        {
            lock (DevicesByLicense)
            {
                foreach (var license in licenses)
                {
                    if (!DevicesByLicense.TryGetValue(license, out var ids))
                    {
                        ids = new HashSet<string>();
                        DevicesByLicense.Add(license, ids);
                    }

                    ids.UnionWith(deviceIds);
                }
            }
        }
    }
}
