/*
 * Describes a fieldbus slave device; display name, identification and optional base name pass to
 * WizardFieldbusDevice, and this class only adds an optional MaxCount.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.Fieldbuses
{
    [DebuggerDisplay("Slave = {this.DisplayName}")]
    public class WizardFieldbusSlave : WizardFieldbusDevice, IWizardFieldbusSlave
    {
        public WizardFieldbusSlave(string displayName, IDeviceIdentification identification, string? baseName = null, int? maxCount = null)
            : base(displayName, identification, baseName)
        {
            MaxCount = maxCount;
        }

        /// <summary>
        /// Null when no maximum was passed to the constructor.
        /// </summary>
        public int? MaxCount { get; }
    }
}
