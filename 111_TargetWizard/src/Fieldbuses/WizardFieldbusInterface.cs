/*
 * Fieldbus interface device that adds nothing to the shared base: its constructor only forwards
 * the name, identification and optional base name, so the same checks and base-name derivation
 * apply.
 */
using PELTELOR.ElreVia.Core.Device;

using System.Diagnostics;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represent a Fieldbus interface in the TargetWizard plugin.
    /// </summary>
    [DebuggerDisplay("WizardFieldbusInterface = {" + nameof(DisplayName) + "}")]
    public class WizardFieldbusInterface : WizardFieldbusDevice, IWizardFieldbusInterface
    {
        public WizardFieldbusInterface(string displayName, IDeviceIdentification identification, string baseName = null)
            : base(displayName, identification, baseName)
        {
        }
    }
}
