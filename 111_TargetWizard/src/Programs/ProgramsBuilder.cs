/*
 * Gathers group builders and turns them into program groups, merging groups that share a
 * description. Each group builder comes from the factory. AddMainGroup adds a group with the
 * localized main-group description and remembers the first one created with a main program.
 */
using System.Collections.Generic;
using System.Linq;

using CdsObjectsHelper.Pous;

using CommunityToolkit.Diagnostics;

namespace TargetWizard.Programs
{
    internal class ProgramsBuilder : IProgramsBuilder
    {
        private readonly IProgramsFactory factory;
        private readonly List<IProgramGroupBuilder> groupBuilders;

        /// <summary>
        /// Set only by the first call of the named AddMainGroup overload, because later calls keep
        /// the existing value through ??.
        /// </summary>
        private IProgramGroupBuilder? firstMainGroupBuilder;

        public ProgramsBuilder(IProgramsFactory factory)
        {
            Guard.IsNotNull(factory, nameof(factory));

            this.factory = factory;
            groupBuilders = new List<IProgramGroupBuilder>();
        }

        public int GroupsCount => groupBuilders.Count;

        public IProgramGroupBuilder AddGroup(string description, string information = "")
        {
            Guard.IsNotNullOrWhiteSpace(description, nameof(description));

            var groupBuilder = factory.CreateProgramGroupBuilder(description, information);
            groupBuilders.Add(groupBuilder);

            return groupBuilder;
        }

        public IProgramGroupBuilder AddMainGroup(string mainProgramName, IEnumerable<IecLanguage> iecLanguages)
        {
            // The main program is always added as non-optional. AddProgram returns the same
            // builder, which is then returned to the caller.
            IProgramGroupBuilder mainGroupBuilder = AddMainGroup().AddProgram(mainProgramName, false, iecLanguages);
            firstMainGroupBuilder = firstMainGroupBuilder ?? mainGroupBuilder;

            return mainGroupBuilder;
        }

        public IProgramGroupBuilder AddMainGroup()
        {
            return AddGroup(Strings.GetPouGroups_MainGroup, Strings.GetPouGroups_MainGroupInfo);
        }

        public IEnumerable<IProgramGroup> GetGroups()
        {
            if (groupBuilders.Count == 0)
            {
                yield break;
            }

            // This is the first main group if one was added with a program, otherwise the first
            // group added.
            IProgramGroupBuilder firstGroupBuilder = firstMainGroupBuilder ?? groupBuilders.First();
            // Prepend followed by Distinct puts the chosen builder first and drops its later
            // duplicate. Builders are then built and bucketed by description, so two AddMainGroup
            // calls end up in one bucket.
            var groupsByDescription = groupBuilders.Prepend(firstGroupBuilder).Distinct()
                                                        .Select(b => b.CreateGroup())
                                                        .GroupBy(g => g.Description, g => g)
                                                        .ToDictionary(g => g.Key, g => g.ToList());

            foreach (var (description, groups) in groupsByDescription.Select(pair => (pair.Key, pair.Value)))
            {
                if (groups.Count == 1)
                {
                    yield return groups[0];
                    continue;
                }

                // The merged group concatenates programs in builder order and takes its
                // information from the first group. Count is at least two here, so FirstOrDefault
                // is not null.
                IProgram[] programs = groups.SelectMany(g => g.Programs).ToArray();
                string information = groups.FirstOrDefault().Information;
                IProgramGroup mergedGroup = factory.CreateProgramGroup(description, programs, information);
                yield return mergedGroup;
            }
        }
    }
}
