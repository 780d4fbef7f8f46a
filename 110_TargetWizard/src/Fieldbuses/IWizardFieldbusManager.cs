/*
 * Turns a selected target model into its fieldbus description.
 */
using TargetWizard.TargetModels;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusManager
	{
		IWizardFieldbus CreateFieldbus(ITargetModel targetModel);
	}
}
