/*
 * Works out, once and on first use, which programs the wizard creates and the IEC language of
 * each. Program groups come from the resolver, and each program is kept unless it is optional and
 * the wizard XML does not name it; its children follow it depth first. The language is taken from
 * the XML when it is given and supported, otherwise from ST or the program's first supported
 * language. If nothing resolves, PLC_PRG in ST is added, so the first entry, used as the main
 * program name, always exists.
 */
using CommunityToolkit.Diagnostics;

using CodeObject;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Pous;
using CdsObjectsHelper.Tasks;

using TargetWizard.Programs.Services;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace TargetWizard.Programs
{
    internal class ResolvedPrograms : IResolvedPrograms
    {
        private readonly Lazy<List<ResolvedProgram>> lazyPrograms;
        private readonly IResolveProgramGroups resolveProgramGroups;
        private readonly ITargetWizardXmlProvider xmlProvider;

        public ResolvedPrograms(IResolveProgramGroups resolveProgramGroups, ITargetWizardXmlProvider xmlProvider)
        {
            Guard.IsNotNull(resolveProgramGroups, nameof(resolveProgramGroups));
            Guard.IsNotNull(xmlProvider, nameof(xmlProvider));

            this.resolveProgramGroups = resolveProgramGroups;
            this.xmlProvider = xmlProvider;
            // Lazy defers the resolver and XML work until Programs or MainProgramName is first
            // read, then reuses the same list.
            lazyPrograms = new Lazy<List<ResolvedProgram>>(CreateResolvedPrograms);
        }

        /// <summary>
        /// Index 0 always exists because the resolved list is never empty.
        /// </summary>
        public string MainProgramName => Programs[0].Name;

        public IList<ResolvedProgram> Programs => lazyPrograms.Value;

        private List<ResolvedProgram> CreateResolvedPrograms()
        {
            IEnumerable<IProgramGroup> programGroups = resolveProgramGroups.Execute();
            List<ResolvedProgram> resolvedPrograms = CreateResolvedPrograms(programGroups).ToList();
            if (resolvedPrograms.Count == 0)
            {
                resolvedPrograms.Add(new ResolvedProgram("PLC_PRG", IecLanguage.StructuredText)); // Add "PLC_PRG" so "MainTask" always has something to run
            }

            return resolvedPrograms;
        }

        /// <summary>
        /// Example: with supported languages [A, B], a request for C gives A and a request for B
        /// gives B; an empty list gives ST whatever was requested.
        /// </summary>
        private IecLanguage GetIecLanguage(IProgram program, IecLanguage iecLanguage)
        {
            if (program.IecLanguages.Count == 0)
            {
                return IecLanguage.StructuredText;
            }

            if (program.IecLanguages.Contains(iecLanguage))
            {
                return iecLanguage;
            }

            return program.IecLanguages.First(); // Any supported IEC language
        }

        private IEnumerable<ResolvedProgram> CreateResolvedPrograms(IEnumerable<IProgramGroup> programGroups)
        {
            // The result selector returns each resolved program as is, so this flattens all groups
            // into one sequence in group order.
            return programGroups.SelectMany(
                programGroup => CreateResolvedPrograms(programGroup),
                (programGroup, program) => program);
        }

        private IEnumerable<ResolvedProgram> CreateResolvedPrograms(IProgramGroup programGroup)
        {
            return programGroup.Programs.SelectMany(CreateResolvedPrograms);
        }

        private IEnumerable<ResolvedProgram> CreateResolvedPrograms(IProgram program)
        {
            string name = program.Name;
            string xpath = $"Programming/Pou[@Name='{name}']/@Language";

            // A true result means the XML gives a Language for this POU; it also serves as the
            // test of whether the program is defined there.
            bool isProgramDefined = xmlProvider.TryGetEnumAttribute(xpath, out IecLanguage xmlIecLanguage);
            if (program.IsOptional && isProgramDefined == false)
            {
                // An optional program missing from the XML is dropped together with all its
                // children, which are never visited.
                return Enumerable.Empty<ResolvedProgram>();
            }

            if (isProgramDefined == false)
            {
                xmlIecLanguage = IecLanguage.StructuredText;
            }

            IecLanguage iecLanguage = GetIecLanguage(program, xmlIecLanguage);
            var thisProgram = new ResolvedProgram(name, iecLanguage);

            // Children follow the same rules, so an optional child can be dropped while its parent
            // stays; ToArray runs this recursion right away.
            ResolvedProgram[] childPrograms = program.ChildrenPrograms
                .SelectMany(CreateResolvedPrograms)
                .ToArray();

            // The parent comes before its descendants, giving depth-first pre-order across the
            // tree.
            return Enumerable.Empty<ResolvedProgram>().Append(thisProgram).Concat(childPrograms);
        }
    }
}
