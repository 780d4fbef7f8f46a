/*
 * Wraps one program group, building one ProgramModel per program in the group's order.
 * ApplyLanguageToAllPrograms hands the same language to each of them, and each program then takes
 * it only if it offers that language, passing it on to its children either way.
 */
using System.Collections.Generic;
using System.Linq;
using TargetWizard.Programs;

namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;

/// <summary>
/// Binds one program group and the models of its programs.
/// </summary>
internal class ProgramGroupModel : IProgramGroupModel
{
    public ProgramGroupModel(IProgramGroup programGroup)
    {
        ProgramGroup = programGroup;
        Programs = programGroup.Programs.Select(program => (IProgramModel)new ProgramModel(program)).ToList();
    }

    public IProgramGroup ProgramGroup { get; }

    public IList<IProgramModel> Programs { get; }

    public void ApplyLanguageToAllPrograms(IIecLanguageModel language)
    {
        foreach (var program in Programs)
        {
            program.ApplyLanguage(language);
        }
    }
}
