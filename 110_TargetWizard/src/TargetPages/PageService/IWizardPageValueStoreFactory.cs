/*
 * Creates a page value store for any value type.
 */
namespace TargetWizard.TargetPages.PageService
{
    public interface IWizardPageValueStoreFactory
    {
        IWizardPageValueStore<TValue> Create<TValue>();
    }
}
