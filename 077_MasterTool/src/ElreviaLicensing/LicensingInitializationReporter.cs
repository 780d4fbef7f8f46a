using System.Globalization;
using Key;
using PELTELOR.ElreVia.Core.Components;

namespace MasterTool.ElreviaLicensing
{
    /// <summary>
    /// Once the host has initialised licensing, shows the product's licence on the splash: the
    /// licensed company, serial number and expiry for a valid key, else only the product model
    /// (the Lite product when no key is installed) and the version.
    /// </summary>
    internal class LicensingInitializationReporter : ILicensingInitializationReporter
    {
        public void LicensingInitialized()
        {
            var license = SoftwareInformation.Instance.License;
            var model = license.ProductCode?.OperationModeText ?? string.Empty;
            var version = SoftwareInformation.ToLongVersionString(SoftwareInformation.CurrentVersion.Version);

            if (!license.IsValid)
            {
                Splasher.SetLicenseInfo(model, version);
                return;
            }

            var validUntil = license.NeverExpires
                ? string.Empty
                : license.ExpirationDate.Value.ToString("d", CultureInfo.CurrentCulture);
            Splasher.SetLicenseInfo(model, version, license.Company, license.SerialNumber, validUntil);
        }
    }
}
