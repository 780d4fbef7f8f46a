/*
 * Resolves the program groups for a given target model inside a scope run by runScope, so the
 * programs builder and the model provider both come from that scope. The model provider is given
 * the target model before the builder runs, and the groups are copied into a list before the
 * callback returns.
 */
using CommunityToolkit.Diagnostics;

using CodeObject;

using DependencyInjection;
using DependencyInjection.Services;

using PELTELOR.ElreVia.Core.Components;

using System.Collections.Generic;
using System.Linq;

using TargetWizard.TargetModels;

namespace TargetWizard.Programs.Services
{
    [TypeGuid("{74965DAB-82CA-4DAF-A930-D0C0CEA56441}")]
    internal class GetProgramGroups : IGetProgramGroups
    {
        private readonly IRunScope runScope;

        public GetProgramGroups()
            : this(AP.Deps.RunScope)
        {
        }

        public GetProgramGroups(IRunScope runScope)
        {
            Guard.IsNotNull(runScope, nameof(runScope));
            this.runScope = runScope;
        }

        public IList<IProgramGroup> Execute(ITargetModel targetModel)
        {
            return runScope.Execute(services =>
            {
                IResolveProgramsBuilder resolveProgramsBuilder = services.GetService<IResolveProgramsBuilder>();
                ITargetWizardModelProvider modelProvider = services.GetService<ITargetWizardModelProvider>();

                // A null targetModel throws here when its identification is read.
                var targetIdentification = targetModel.DeviceIdentification;

                modelProvider.TargetModel = targetModel;
                return resolveProgramsBuilder.Execute(targetIdentification).GetGroups().ToList();
            });
        }
    }
}
