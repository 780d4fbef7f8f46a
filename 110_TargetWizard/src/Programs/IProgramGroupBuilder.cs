/*
 * Fluent builder for one program group: the add and child-add calls return the builder for
 * chaining, and CreateGroup yields the finished group.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;

namespace TargetWizard.Programs
{
    public interface IProgramGroupBuilder
    {
        string Description { get; }

        string Information { get; }

        IProgramGroupBuilder AddProgram(string programName, bool isOptional, IEnumerable<IecLanguage> iecLanguages);

        IProgramGroupBuilder AddChildProgram(string parentProgramName, string childProgramName, bool isOptional, IEnumerable<IecLanguage> iecLanguages);

        IProgramGroup CreateGroup();
    }
}
