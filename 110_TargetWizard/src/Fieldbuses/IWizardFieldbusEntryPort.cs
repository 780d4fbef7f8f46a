/*
 * An entry port groups an interface device with its masters and slaves under one display name.
 */
using System.Collections.Generic;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusEntryPort
	{
		string DisplayName { get; }

		IWizardFieldbusInterface FieldbusIntrface { get; }

		IList<IWizardFieldbusMaster> Masters { get; }

		IList<IWizardFieldbusSlave> Slaves { get; }
	}
}
