/*
 * Resolves program groups for the PLC device the finder reports, by passing its identification to
 * the programs builder and returning that builder's groups.
 */
using CdsObjectsHelper.Objects;

using CommunityToolkit.Diagnostics;

using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    internal class ResolveProgramGroups : IResolveProgramGroups
    {
        private readonly IFinder finder;
        private readonly IResolveProgramsBuilder resolveProgramsBuilder;

        public ResolveProgramGroups(IFinder finder, IResolveProgramsBuilder resolveProgramsBuilder)
        {
            Guard.IsNotNull(finder, nameof(finder));
            Guard.IsNotNull(resolveProgramsBuilder, nameof(resolveProgramsBuilder));

            this.finder = finder;
            this.resolveProgramsBuilder = resolveProgramsBuilder;
        }

        public IEnumerable<IProgramGroup> Execute()
        {
            var targetIdentification = finder.PlcDeviceIdentification;
            // With ResolveProgramsBuilder, a null identification returns the builder before any
            // initializer runs, so the groups are whatever a new builder holds.
            return resolveProgramsBuilder.Execute(targetIdentification).GetGroups();
        }
    }
}
