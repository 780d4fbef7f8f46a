/*
 * Turns the program groups that the target offers into group models. The constructor asks the
 * group source once for the target and wraps each result in a ProgramGroupModel, so the collection
 * is filled only at construction.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Diagnostics;
using TargetWizard.Programs.Services;
using TargetWizard.TargetModels;
using TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;

namespace TargetWizard.TargetPages.ProgramsWizardPage;

/// <summary>
/// Holds the program groups that the chosen target offers, as models the programs page binds to.
/// </summary>
internal class ProgramsViewModel
{
    /// <summary>
    /// Delegates to the second constructor with the default group source.
    /// </summary>
    public ProgramsViewModel(ITargetModel targetModel)
        : this(targetModel, AP.Deps.GetPouGroups)
    {
    }

    public ProgramsViewModel(ITargetModel targetModel, IGetProgramGroups getProgramGroups)
    {
        Guard.IsNotNull(targetModel, nameof(targetModel));
        Guard.IsNotNull(getProgramGroups, nameof(getProgramGroups));

        ProgramGroups = new ObservableCollection<IProgramGroupModel>(
            getProgramGroups.Execute(targetModel).Select(group => (IProgramGroupModel)new ProgramGroupModel(group)));
    }

    public ObservableCollection<IProgramGroupModel> ProgramGroups { get; }
}
