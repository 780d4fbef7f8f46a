/*
 * Returns the languages allowed for cyclic programs from the IIecLanguages service, which the
 * parameterless constructor takes from AP.Deps and the other constructor accepts directly,
 * rejecting null.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Pous;


using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

namespace TargetWizard.Programs.Services
{
    [TypeGuid("{6B452A7D-74E2-42ED-889E-FC076E6EF53A}")]
    internal class GetIecLanguages : IGetIecLanguages
    {
        private readonly IIecLanguages iecLanguages;

        public GetIecLanguages()
            : this(AP.Deps.IecLanguages)
        {
        }

        public GetIecLanguages(IIecLanguages iecLanguages)
        {
            Guard.IsNotNull(iecLanguages, nameof(iecLanguages));
            this.iecLanguages = iecLanguages;
        }

        public IList<IecLanguage> Execute()
        {
            return iecLanguages.LanguagesToCyclicPous;
        }
    }
}
