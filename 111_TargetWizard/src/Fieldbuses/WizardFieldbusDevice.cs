/*
 * Abstract base for the fieldbus interface and master devices. It checks the display name and
 * device identification, then keeps a base name that is either supplied or derived from the
 * display name.
 */
using PELTELOR.ElreVia.Core.Device;

using CommunityToolkit.Diagnostics;

using System.Text.RegularExpressions;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represents a device for a fieldbus master or slave.
    /// </summary>
    public abstract class WizardFieldbusDevice : IWizardFieldbusDevice
    {
        protected WizardFieldbusDevice(string displayName, IDeviceIdentification identification, string baseName = null)
        {
            Guard.IsNotNullOrWhiteSpace(displayName, nameof(displayName));
            Guard.IsNotNull(identification, nameof(identification));

            DisplayName = displayName;
            Identification = identification;
            // An empty string counts as no base name, but a whitespace-only base name is kept as
            // given.
            if (!string.IsNullOrEmpty(baseName))
            {
                BaseName = baseName;
            }
            else
            {
                BaseName = GenerateBaseName(displayName);
            }
        }

        public string DisplayName { get; }

        public string BaseName { get; }

        public IDeviceIdentification Identification { get; }

        private static string GenerateBaseName(string displayName)
        {
            // Each character other than a letter, digit or underscore becomes an underscore, runs
            // of underscores collapse to one, and leading and trailing underscores are cut; for
            // example "CAN Bus #1" becomes "CAN_Bus__1", then "CAN_Bus_1".
            return Regex.Replace(Regex.Replace(displayName, "[^a-zA-Z0-9_]", "_"), "_+", "_").Trim('_');
        }
    }
}
