/*
 * Collects program groups, either main groups with or without a main program or described groups;
 * each call returns a group builder for filling.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;

namespace TargetWizard.Programs
{
    public interface IProgramsBuilder
    {
        int GroupsCount { get; }

        IProgramGroupBuilder AddMainGroup(string mainProgramName, IEnumerable<IecLanguage> iecLanguages);

        IProgramGroupBuilder AddMainGroup();

		IProgramGroupBuilder AddGroup(string description, string information = "");

        IEnumerable<IProgramGroup> GetGroups();
    }
}
