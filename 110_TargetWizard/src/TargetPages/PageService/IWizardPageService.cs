/*
 * Gives pages access to a per-page store of error strings.
 */
namespace TargetWizard.TargetPages.PageService
{
    public interface IWizardPageService
    {
        IWizardPageValueStore<string> Errors { get; }
    }
}
