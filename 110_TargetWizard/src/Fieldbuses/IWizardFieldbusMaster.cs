/*
 * A master device that holds its slaves read-only and may carry a nullable slave limit.
 */
using System.Collections.Generic;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusMaster :IWizardFieldbusDevice
	{
		int? MaxSlavesCount { get; }
		IReadOnlyList <IWizardFieldbusSlave> Slaves { get; }
	}
}
