/*
 * Supplies the wizard pages for a target model, given the page service.
 */
using TargetWizard.TargetModels;
using System.Collections.Generic;
using TargetWizard.TargetPages.PageService;

namespace TargetWizard.TargetPages
{
	public interface IWizardPagesProvider
	{
		IEnumerable<IWizardPage> GetPages(ITargetModel targetModel, IWizardPageService wizardPageService);
	}
}
