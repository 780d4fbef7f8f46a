/*
 * Central creator for programs, groups and both builder types. Each builder receives this factory,
 * so every program and group that a builder produces is also created here.
 */
using System.Collections.Generic;

using CdsObjectsHelper.Pous;

namespace TargetWizard.Programs
{
    internal class ProgramsFactory : IProgramsFactory
    {
        public IProgram CreateProgram(string name, bool isOptional, IEnumerable<IecLanguage> iecLanguages, IEnumerable<IProgram>? childrenPrograms = null)
        {
            // Passing no children lets Program substitute an empty collection.
            return new Program(name, isOptional, iecLanguages, childrenPrograms);
        }

        public IProgramGroup CreateProgramGroup(string description, IEnumerable<IProgram> programs, string information = "")
        {
            return new ProgramGroup(description, programs, information);
        }

        public IProgramGroupBuilder CreateProgramGroupBuilder(string description, string information = "")
        {
            return new ProgramGroupBuilder(description, information, this);
        }

        public IProgramsBuilder CreateProgramsBuilder()
        {
            return new ProgramsBuilder(this);
        }
    }
}
