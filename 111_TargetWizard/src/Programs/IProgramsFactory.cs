using System.Collections.Generic;

using CdsObjectsHelper.Pous;

namespace TargetWizard.Programs
{
    /// <summary>
    /// Builds programs and program groups for the wizard, either directly or through the builders.
    /// </summary>
    public interface IProgramsFactory
    {
        /// <summary>
        /// Creates a default <see cref="IProgram"/>.
        /// </summary>
        /// <param name="name">The name of the program.</param>
        /// <param name="isOptional">True, if this program is optional, otherwise false.</param>
        /// <param name="iecLanguages">The selectable languages the user can choose from.</param>
        /// <param name="childrenPrograms">The child programs.</param>
        IProgram CreateProgram(string name, bool isOptional, IEnumerable<IecLanguage> iecLanguages, IEnumerable<IProgram>? childrenPrograms = null);

        /// <summary>
        ///  Creates a default <see cref="IProgramGroup"/>.
        /// </summary>
        /// <param name="description">The description of the group.</param>
        /// <param name="programs">The programs which are part of this group.</param>
        /// <param name="information">Additional information about this group.</param>
        IProgramGroup CreateProgramGroup(string description, IEnumerable<IProgram> programs, string information = "");

        /// <summary>
        /// Creates a program group builder.
        /// </summary>
        /// <param name="description">Description of the program group </param>
        /// <param name="information">Additional information about the program group.</param>
        /// <returns>The builder for the program.</returns>
        IProgramGroupBuilder CreateProgramGroupBuilder(string description, string information = "");

        /// <summary>
        /// Create a program builder.
        /// </summary>
        IProgramsBuilder CreateProgramsBuilder();
    }
}
