/*
 * A slave device with a nullable count limit.
 */
namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusSlave:IWizardFieldbusDevice
	{		
		int? MaxCount { get; }
	}
}
