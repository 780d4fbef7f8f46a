/*
 * Fieldbus master device that, beyond the shared base, keeps an optional slave limit and a
 * read-only copy of its slaves.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Device;

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represent a Fieldbus master in the TargetWizard plugin.
    /// </summary>
    [DebuggerDisplay("Master = {" + nameof(DisplayName) + "}")]
    public class WizardFieldbusMaster : WizardFieldbusDevice, IWizardFieldbusMaster
    {
        public WizardFieldbusMaster(string displayName, IDeviceIdentification identification, IEnumerable<IWizardFieldbusSlave> slaves = null, string baseName = null, int? maxSlavesCount = null)
            : base(displayName, identification, baseName)
        {
            MaxSlavesCount = maxSlavesCount;
            // A null sequence yields an empty read-only list; the limit is stored but is not
            // compared with the slave count here.
            Slaves = slaves?.ToList().AsReadOnly() ?? new List<IWizardFieldbusSlave>().AsReadOnly();
        }

        public int? MaxSlavesCount { get; }

        public IReadOnlyList<IWizardFieldbusSlave> Slaves { get; }
    }
}
