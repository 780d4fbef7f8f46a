/*
 * Match tells whether this provider applies to a model; GetFieldbus returns its fieldbus.
 */
using TargetWizard.TargetModels;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusProvider
	{
		bool Match(ITargetModel targetModel);
		IWizardFieldbus GetFieldbus(ITargetModel targetModel);
	}
}
