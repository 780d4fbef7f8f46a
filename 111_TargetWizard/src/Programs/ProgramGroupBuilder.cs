/*
 * Collects top-level programs and child programs for one group through fluent calls that return
 * the builder itself, then produces the group in CreateGroup. Children are kept per parent name,
 * so a child may be added before or after its parent. They are attached only when the group is
 * built, by recreating each parent that has children.
 */
using System.Collections.Generic;

using CdsObjectsHelper.Pous;

using CommunityToolkit.Diagnostics;

using NetExtensions;

namespace TargetWizard.Programs
{
    internal class ProgramGroupBuilder : IProgramGroupBuilder
    {
        private readonly IProgramsFactory factory;
        private readonly List<IProgram> programs;
        /// <summary>
        /// Keyed by parent program name. Two programs added with the same name share one list, so
        /// both receive the same children.
        /// </summary>
        private readonly Dictionary<string, List<IProgram>> childrenProgramsByParent;

        public ProgramGroupBuilder(string description, string information, IProgramsFactory programsFactory)
        {
            Guard.IsNotNullOrWhiteSpace(description, nameof(description));
            Guard.IsNotNull(programsFactory, nameof(programsFactory));

            Description = description;
            Information = information;

            factory = programsFactory;
            programs = new List<IProgram>();
            childrenProgramsByParent = new Dictionary<string, List<IProgram>>();
        }

        public string Description { get; }

        public string Information { get; }

        public IProgramGroupBuilder AddChildProgram(string parentProgramName, string childProgramName, bool isOptional, IEnumerable<IecLanguage> iecLanguages)
        {
            IProgram childProgram = factory.CreateProgram(childProgramName, isOptional, iecLanguages);

            List<IProgram> childPrograms = childrenProgramsByParent.GetValueOrNew(parentProgramName);
            childPrograms.Add(childProgram);

            return this;
        }

        public IProgramGroupBuilder AddProgram(string programName, bool isOptional, IEnumerable<IecLanguage> iecLanguages)
        {
            IProgram program = factory.CreateProgram(programName, isOptional, iecLanguages);

            programs.Add(program);
            // The returned list is unused here. The call registers the program's name so that the
            // indexer lookup in CreatePrograms finds an entry.
            List<IProgram> children = childrenProgramsByParent.GetValueOrNew(programName);

            return this;
        }

        public IProgramGroup CreateGroup()
        {
            IEnumerable<IProgram> programsWithChildren = CreatePrograms();

            return factory.CreateProgramGroup(Description, programsWithChildren, Information);
        }

        private IEnumerable<IProgram> CreatePrograms()
        {
            // Only names passed to AddProgram are iterated, so children are attached only under
            // those names.
            foreach (IProgram program in programs)
            {
                List<IProgram> children = childrenProgramsByParent[program.Name];
                if (children.Count > 0)
                {
                    // Builds a new program with the same name, optional flag and languages plus
                    // the collected children. For example, AddProgram("A") with
                    // AddChildProgram("A","B") yields A containing B.
                    yield return factory.CreateProgram(program.Name, program.IsOptional, program.IecLanguages, children);
                }
                else
                {
                    yield return program;
                }
            }
        }
    }
}
