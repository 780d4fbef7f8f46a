/*
 * Adds one POU per resolved program. Each program is first offered to the program creators in
 * order; if none handles it, a plain program with the resolved name and IEC language is added with
 * a null path.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Pous;

using System.Collections.Generic;

namespace TargetWizard.Handlers
{
    internal class CreatePrograms : ITargetWizardHandler
    {
        private readonly Programs.IResolvedPrograms resolvedPrograms;
        private readonly Programs.Services.IAddProgramToProject addProgram;
        private readonly IReadOnlyList<Programs.IProgramsCreator> programsCreators;

        public CreatePrograms(Programs.IResolvedPrograms resolvedPrograms, Programs.Services.IAddProgramToProject addProgram, IReadOnlyList<Programs.IProgramsCreator> programsCreators)
        {
            Guard.IsNotNull(resolvedPrograms, nameof(resolvedPrograms));
            Guard.IsNotNull(addProgram, nameof(addProgram));
            Guard.IsNotNull(programsCreators, nameof(programsCreators));

            this.resolvedPrograms = resolvedPrograms;
            this.addProgram = addProgram;
            this.programsCreators = programsCreators;
        }

        public void Execute()
        {
            foreach (var program in resolvedPrograms.Programs)
            {
                string name = program.Name;
                IecLanguage iecLanguage = program.IecLanguage;
                // Every program is processed here; a true result from a creator only skips the
                // fallback for that one program.
                if (CreateProgram(name, iecLanguage) == false)
                {
                    // With AddProgramToProject this builds a PROGRAM header with an empty VAR
                    // block and no comment line.
                    addProgram.Execute(null, name, iecLanguage);
                }
            }
        }

        /// <summary>
        /// The first creator returning true ends the search; false means no creator handled the
        /// program.
        /// </summary>
        private bool CreateProgram(string programName, IecLanguage iecLanguage)
        {
            foreach (var programsCreator in programsCreators)
            {
                if (programsCreator.CreateProgram(programName, iecLanguage))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
