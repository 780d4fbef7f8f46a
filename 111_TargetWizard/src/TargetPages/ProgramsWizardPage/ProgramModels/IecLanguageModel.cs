using CdsObjectsHelper.Pous;

namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels;

/// <summary>
/// A language the user can pick for a program; a null language stands for "do not create".
/// </summary>
internal class IecLanguageModel : IIecLanguageModel
{
    public IecLanguageModel(IecLanguage? language)
    {
        Language = language;
    }

    public IecLanguage? Language { get; }

    public string DisplayName => Language?.ToString() ?? Strings.Strings.ProgramsPage_NoLanguage;

    public bool Equals(IIecLanguageModel other) => other != null && other.Language == Language;

    public override bool Equals(object obj) => Equals(obj as IIecLanguageModel);

    public override int GetHashCode() => Language.GetHashCode();

    public override string ToString() => DisplayName;
}
