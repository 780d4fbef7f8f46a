/*
 * Maps each supported IEC language to the GUID of its implementation factory and back. The
 * constructor fills the forward table with seven fixed pairs and derives the reverse table from
 * it. This keeps both directions consistent when entries are added only to the forward table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;

using CodeBase.Guids;

namespace CdsObjectsHelper.Pous
{
    [TypeGuid("{EF296500-BD75-4E1E-8146-95337820E6FA}")]
    public class IecLanguageResolver : IIecLanguageResolver
    {
        private readonly Dictionary<IecLanguage, Guid> factoryGuidsByIecLanguage;
        private readonly Dictionary<Guid, IecLanguage> iecLanguagesByFactoryGuid;

        public IecLanguageResolver()
        {
            factoryGuidsByIecLanguage = new Dictionary<IecLanguage, Guid>
            {
                { IecLanguage.FBD, ImplementationFactoryGuids.FBDGuid },
                { IecLanguage.IL, ImplementationFactoryGuids.ILGuid },
                { IecLanguage.LD, ImplementationFactoryGuids.LDGuid },
                { IecLanguage.SFC, ImplementationFactoryGuids.SFCGuid },
                { IecLanguage.CFC, ImplementationFactoryGuids.CFCGuid },
                { IecLanguage.PagedCFC, ImplementationFactoryGuids.PagedCFCGuid },
                { IecLanguage.ST, ImplementationFactoryGuids.STGuid }
            };

            // ToDictionary throws ArgumentException if two languages share a factory GUID, so each
            // GUID must be unique.
            iecLanguagesByFactoryGuid = factoryGuidsByIecLanguage
                .ToDictionary(i => i.Value, i => i.Key);

        }

        /// <summary>
        /// A GUID that is not one of the seven factories throws KeyNotFoundException.
        /// </summary>
        public IecLanguage GetIecLanguage(Guid implementationFactoryGuid) =>
            iecLanguagesByFactoryGuid[implementationFactoryGuid];

        /// <summary>
        /// A language missing from the table throws KeyNotFoundException.
        /// </summary>
        public Guid GetImplementationFactory(IecLanguage iecLanguage) =>
            factoryGuidsByIecLanguage[iecLanguage];
    }
}
