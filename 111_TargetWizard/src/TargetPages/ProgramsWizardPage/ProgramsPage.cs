/*
 * Turns the programs chosen on a wizard page into entries in the wizard XML. A single
 * ProgramsViewModel, built from the target model, backs both the page view and its information
 * view. UpdateXML later reads that view model's program groups and adds one Programming/Pou
 * element for each program that qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using TargetWizard.TargetModels;
using TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;
using XmlWriter = Utility.Xml.XmlWriter;

namespace TargetWizard.TargetPages.ProgramsWizardPage;

internal class ProgramsPage : IWizardPage
{
    private readonly ProgramsViewModel viewModel;

    public ProgramsPage(ITargetModel targetModel)
    {
        Control = new ProgramsView();
        viewModel = new ProgramsViewModel(targetModel);
        Control.DataContext = viewModel;

        Information = new ProgramsInfoView();
        Information.DataContext = viewModel;
    }

    public string Id => Name;

    public string Name => Strings.Strings.ProgramsPage_Programs;

    public Control Control { get; private set; }

    public Control Information { get; private set; }

    public void UpdateXML(XElement wizardXml)
    {
        viewModel.ProgramGroups.ToList().ForEach(programGroup =>
        {
            ProcessPrograms(programGroup.Programs.ToList(), wizardXml);
        });
    }

    /// <summary>
    /// Walks the tree depth-first. A program that is hidden or has no selected language returns
    /// before the recursion, so its child programs are skipped too, even visible ones.
    /// </summary>
    private void ProcessPrograms(IList<IProgramModel> programs, XElement wizardXml)
    {
        programs.ToList().ForEach(programModel =>
        {
            if (!programModel.IsVisible || programModel.SelectedLanguage?.Language is null)
            {
                return;
            }

            var name = programModel.Program.Name;
            // The language is written in its ToString form.
            var language = programModel.SelectedLanguage.Language.ToString();

            XmlWriter.CreateNewElementsByXPath(wizardXml, 
                "Programming/Pou", null,
                ("Name", name),
                ("Language", language)
            );

            if (programModel.ChildrenProgramModels?.Count > 0)
            {
                ProcessPrograms(programModel.ChildrenProgramModels.ToList(), wizardXml);
            }
        });
    }
}
