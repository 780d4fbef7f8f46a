/*
 * Registers the target update services with the dependency container. The runner, the handler
 * runner, the argument parser, the five handlers, one confirmation and one action are transient;
 * the cache and the information provider are singletons.
 */
using CommunityToolkit.Diagnostics;
using DependencyInjection;
using ProjectUpdate.Actions;
using ProjectUpdate.Confirmations;
using ProjectUpdate.Handlers;
using ProjectUpdate.Services;
using PELTELOR.ElreVia.Core.Components;

namespace ProjectUpdate;

[TypeGuid("{242F65CD-2F5F-4AC3-9F17-600286E9A2F4}")]
internal class ServiceInitializerForProjectUpdate : IServiceInitializer
{
    public void Initialize(IServiceBuilder builder)
    {
        Guard.IsNotNull(builder);

        _ = builder.TransientServices
            .Add<IRunTargetUpdate, RunTargetUpdate>()
            .Add<IRunTargetUpdateHandlers, RunTargetUpdateHandlers>()
            .Add<IParseTargetUpdateArguments, ParseTargetUpdateArguments>();

        _ = builder.TransientServices
            .Add<ExecuteLegacyUpdate>()
            .Add<ExecutePostUpdateCommands>()
            .Add<ExecuteTargetUpdateActions>()
            .Add<ShowConfirmationMessages>()
            .Add<UpdateTargetDevice>();

        _ = builder.TransientServices
            .AddAs<ITargetUpdateConfirmation>().Service<DefaultConfirmation>();

        _ = builder.TransientServices
            .AddAs<ITargetUpdateAction>().Service<RegisterUpdateOcurrence>();

        // As singletons, one information provider and one cache are shared by the parser, the
        // handlers and the runner during an update; the provider instance is taken from AP.Deps
        // rather than built here.
        _ = builder.SingletonServices
            .Add<ITargetUpdateCache, TargetUpdateCache>()
            .Add<ITargetUpdateInformationProvider>(_ => AP.Deps.TargetUpdateInformationProvider);
    }
}
