/*
 * A fieldbus is nothing more than a list of entry ports.
 */
using System.Collections.Generic;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbus
	{
		IList<IWizardFieldbusEntryPort> EntryPorts { get; }
	}
}
