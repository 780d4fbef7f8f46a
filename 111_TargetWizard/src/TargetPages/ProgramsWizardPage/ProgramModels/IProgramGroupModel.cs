using System.Collections.Generic;

using TargetWizard.Programs;


namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels
{
    /// <summary>
    /// Model for data binding of program groups.
    /// </summary>
    public interface IProgramGroupModel
    {
        /// <summary>
        /// Gets the default program for final writing.
        /// </summary>
        IProgramGroup ProgramGroup { get; }

        /// <summary>
        /// Gets the underlying programs which will build the groups.
        /// </summary>
        IList<IProgramModel> Programs { get; }

        /// <summary>
        /// Applies the language for all programs defined in this program group.
        /// </summary>
        void ApplyLanguageToAllPrograms(IIecLanguageModel language);
    }
}
