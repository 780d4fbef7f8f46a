/*
 * Creates a programs builder and fills it for one target device. Every initializer runs in list
 * order on the same builder, and if none of them added a group, a main group PLC_PRG with the
 * cyclic-program languages is added.
 */
using CdsObjectsHelper.Pous;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Device;

using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    internal class ResolveProgramsBuilder : IResolveProgramsBuilder
    {
        private readonly IIecLanguages iecLanguages;
        private readonly IReadOnlyList<IProgramsInitializer> programsInitializers;
        private readonly IProgramsFactory factory;

        public ResolveProgramsBuilder(IIecLanguages iecLanguages, IProgramsFactory factory, IReadOnlyList<IProgramsInitializer> programsInitializers)
        {
            Guard.IsNotNull(iecLanguages, nameof(iecLanguages));
            Guard.IsNotNull(factory, nameof(factory));
            Guard.IsNotNull(programsInitializers, nameof(programsInitializers));

            this.iecLanguages = iecLanguages;
            this.factory = factory;
            this.programsInitializers = programsInitializers;
        }

        public IProgramsBuilder Execute(IDeviceIdentification targetIdentification)
        {
            IProgramsBuilder builder = factory.CreateProgramsBuilder();
            // A null identification returns the new builder at once, skipping both the
            // initializers and the PLC_PRG fallback.
            if (targetIdentification is null)
            {
                return builder;
            }

            // The initializers share one builder, so later ones see the groups added by earlier
            // ones.
            foreach (IProgramsInitializer programsInitializer in programsInitializers)
            {
                programsInitializer.Initialize(targetIdentification, builder);
            }

            // The fallback checks GroupsCount after all initializers have run, so a single group
            // from any of them suppresses it.
            if (builder.GroupsCount == 0)
            {
                IList<IecLanguage> languages = iecLanguages.LanguagesToCyclicPous;
                builder.AddMainGroup("PLC_PRG", languages);
            }
            return builder;
        }
    }
}
