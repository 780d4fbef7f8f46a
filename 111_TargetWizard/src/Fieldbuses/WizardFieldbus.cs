/*
 * Holds a fieldbus as a list of entry ports, copying the given sequence into a new list, or
 * starting with an empty list when null is passed.
 */
using System.Collections.Generic;
using System.Linq;

namespace TargetWizard.Fieldbuses
{
    /// <summary>
    /// Represent a Fieldbus in the TargetWizard plugin.
    /// </summary>
    public class WizardFieldbus : IWizardFieldbus
    {
        public WizardFieldbus(IEnumerable<IWizardFieldbusEntryPort> entryPorts)
        {
            EntryPorts = entryPorts?.ToList() ?? new List<IWizardFieldbusEntryPort>();
        }

        public IList<IWizardFieldbusEntryPort> EntryPorts { get; }
    }
}
