/*
 * Builds fixed IEC language lists once, at construction: all enum values except SFC for cyclic
 * programs, the same minus AutomationOrderedListing for start programs, and ST alone.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Pous;

using System.Collections.Generic;
using System.Linq;

using NetExtensions;

using PELTELOR.ElreVia.Core.Components;

namespace TargetWizard.Programs.Services
{
    [TypeGuid("{FEAEC647-FC6E-443B-AB55-59F87E2D10F8}")]
    internal class IecLanguages : IIecLanguages
    {
        public IecLanguages()
        {
#pragma warning disable CS0618 // Remove SFC from start and cyclic program creation.
            List<IecLanguage> allLanguages = ((IecLanguage[])System.Enum.GetValues(typeof(IecLanguage)))
                .Except(new[] { IecLanguage.SequentialFunctionChart })
                .ToList();
#pragma warning restore CS0618

            // This local array only removes AutomationOrderedListing from the start list; the
            // cyclic list keeps it.
            IecLanguage[] languagesToCyclicPous = new[] { IecLanguage.AutomationOrderedListing };
            LanguagesToCyclicPous = allLanguages.ToReadOnlyCollection();
            LanguagesToStartPous = allLanguages.Except(languagesToCyclicPous).ToReadOnlyCollection();

            StLanguages = new[] { IecLanguage.StructuredText }.ToReadOnlyCollection();
        }

        public IList<IecLanguage> LanguagesToStartPous { get; }

        public IList<IecLanguage> LanguagesToCyclicPous { get; }

        public IList<IecLanguage> StLanguages { get; }
    }
}
