using CodeObject;
using CommunityToolkit.Diagnostics;
using DependencyInjection;
using DependencyInjection.Services;
using ProjectUpdate.Handlers;
using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate.Services;

internal class RunTargetUpdateHandlers : IRunTargetUpdateHandlers
{
    private readonly IRunReferencedScope runReferencedScope;
    private ObjectRef objectRef;

    public RunTargetUpdateHandlers(IRunReferencedScope runReferencedScope)
    {
        Guard.IsNotNull(runReferencedScope);

        this.runReferencedScope = runReferencedScope;
    }

    /// <summary>
    /// Handlers run in this fixed order: confirm, replace the device, legacy update, registered
    /// actions, then save and reopen.
    /// </summary>
    public void Execute(IMetaObjectStub referenceStub)
    {
        Guard.IsNotNull(referenceStub);

        objectRef = ObjectRef.ToObjectRef(referenceStub);

        // Handlers are executed in a referenced scope. This guarantees a deterministic service resolution
        // in the specified context. The next service called would never find any service from a previous scope.
        RunScopped<ShowConfirmationMessages>();
        // Confirmations come first so a cancellation throws before the project is modified.
        RunScopped<UpdateTargetDevice>();
        RunScopped<ExecuteLegacyUpdate>();
        RunScopped<ExecuteTargetUpdateActions>();
        RunScopped<ExecutePostUpdateCommands>();
    }

    private void RunScopped<TType>() where TType : class, ITargetUpdateHandler
    {
        // Each handler gets its own scope bound to the reference object, so no instance carries
        // over between steps.
        runReferencedScope.Execute(objectRef, serviceRepository =>
        {
            TType handler = serviceRepository.GetService<TType>();
            handler.Execute();
        });
    }
}
