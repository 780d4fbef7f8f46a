using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TargetWizard.Programs;

namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;

/// <summary>
/// Binds one program and its children. An optional program also offers the empty language, which
/// it starts with, so it is only created when the user picks a language for it.
/// </summary>
internal class ProgramModel : IProgramModel
{
    private bool isVisible;

    private IIecLanguageModel selectedLanguage;

    public ProgramModel(IProgram program)
    {
        Program = program;
        AvailableLanguages = new ObservableCollection<IIecLanguageModel>(
            program.IecLanguages.Select(language => (IIecLanguageModel)new IecLanguageModel(language)));
        isVisible = AvailableLanguages.Count > 0;
        if (program.IsOptional)
        {
            AvailableLanguages.Insert(0, new IecLanguageModel(null));
        }

        selectedLanguage = AvailableLanguages.FirstOrDefault();
        ChildrenProgramModels = (program.ChildrenPrograms ?? new List<IProgram>())
            .Select(child => (IProgramModel)new ProgramModel(child))
            .ToList();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IProgram Program { get; }

    public bool IsVisible
    {
        get => isVisible;
        set
        {
            isVisible = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
        }
    }

    public IIecLanguageModel SelectedLanguage
    {
        get => selectedLanguage;
        set
        {
            selectedLanguage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedLanguage)));
        }
    }

    public ObservableCollection<IIecLanguageModel> AvailableLanguages { get; }

    public IList<IProgramModel> ChildrenProgramModels { get; }

    /// <summary>
    /// A language this program doesn't offer leaves its choice as it is; the children are asked
    /// all the same.
    /// </summary>
    public void ApplyLanguage(IIecLanguageModel language)
    {
        var available = AvailableLanguages.FirstOrDefault(candidate => candidate.Equals(language));
        if (available != null)
        {
            SelectedLanguage = available;
        }

        foreach (var child in ChildrenProgramModels)
        {
            child.ApplyLanguage(language);
        }
    }
}
