/*
 * Holds the current target model, readable and replaceable through one property.
 */
using TargetWizard.TargetModels;

namespace TargetWizard
{
    public interface ITargetWizardModelProvider
    {
        ITargetModel TargetModel { get; set; }
    }
}
