/*
 * Populates a models builder with the available target models.
 */
namespace TargetWizard.TargetModels
{
    public interface ITargetWizardModelsInitializer
    {
        void Initialize(ITargetWizardModelsBuilder builder);
    }
}
