/*
 * Models the point on a target device where fieldbuses attach, holding a display name, an optional
 * interface and the masters and slaves connected there.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represents the TargetWizardXMl entry port, the entry point on the target device to connect fieldbuses.
    /// </summary>
    [DebuggerDisplay("EntryPort = {" + nameof(DisplayName) + "}")]
    public class WizardFieldbusEntryPort : IWizardFieldbusEntryPort
    {
        public WizardFieldbusEntryPort(string displayName,
                                       IEnumerable<IWizardFieldbusMaster> masters,
                                       IEnumerable<IWizardFieldbusSlave> slaves,
                                       IWizardFieldbusInterface fieldbusIterface = null)
        {
            // The display name is stored without any check, so unlike the device base class a null
            // or blank name is accepted.
            DisplayName = displayName;
            FieldbusIntrface = fieldbusIterface;
            // Null master or slave sequences become empty lists, so Masters and Slaves are never
            // null; given sequences are copied with ToList.
            Masters = masters?.ToList() ?? new List<IWizardFieldbusMaster>();
            Slaves = slaves?.ToList() ?? new List<IWizardFieldbusSlave>();
        }

        public string DisplayName { get; }

        public IWizardFieldbusInterface FieldbusIntrface { get; }

        public IList<IWizardFieldbusMaster> Masters { get; }

        public IList<IWizardFieldbusSlave> Slaves { get; }
    }
}
