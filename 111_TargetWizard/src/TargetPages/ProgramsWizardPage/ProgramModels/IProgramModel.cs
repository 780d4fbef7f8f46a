using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using TargetWizard.Programs;

namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels
{
    /// <summary>
    /// Model for data binding related to the <see cref="IProgramGroupModel"/>.
    /// </summary>
    public interface IProgramModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The program definition this model binds to; the other members carry the user's choices
        /// for it.
        /// </summary>
        IProgram Program { get; }

        /// <summary>
        /// Gets or sets if this program model is visible to the user or if it is supressed due to unknown language.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the currently selected IEC programming language.
        /// </summary>
        IIecLanguageModel? SelectedLanguage { get; set; }

        /// <summary>
        /// Gets the list of available languages for the current program.
        /// </summary>
        ObservableCollection<IIecLanguageModel> AvailableLanguages { get; }

        /// <summary>
        /// Gets the children <see cref="IProgramModel"/> which are carried in this model.
        /// </summary>
        IList<IProgramModel> ChildrenProgramModels { get; }

        /// <summary>
        /// Applies the configured <paramref name="language"/> to current model and all children models.
        /// </summary>
        void ApplyLanguage(IIecLanguageModel language);
    }
}
