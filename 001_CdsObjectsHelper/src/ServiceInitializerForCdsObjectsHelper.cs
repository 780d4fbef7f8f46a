/*
 * Registers this library's services with the dependency-injection builder under three lifetimes.
 * Transient entries wire the before- and after-compile actions together with the verifier arrays
 * their constructors take. Scoped entries cover the object-adding services, the finder, editor
 * lookup, the verify context and simulation mode. Most singleton entries forward instances already
 * held by AP.Deps. GetFinder builds the scoped finder from the scope's reference when one is
 * present.
 */
using System.Linq;

using CdsObjectsHelper.Gvls.Services;
using CdsObjectsHelper.LanguageModel.Actions;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Objects.Services;
using CdsObjectsHelper.Pous.Services;
using CdsObjectsHelper.Tasks.Service;

using PELTELOR.ElreVia.Core.Components;

using CommunityToolkit.Diagnostics;

using DependencyInjection;

using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Folders.Services;
using PELTELOR.ElreVia.Core;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Devices.Services;
using CdsObjectsHelper.Dialogs.Services;
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Pous;
using CdsObjectsHelper.Verifications;
using CdsObjectsHelper.Editors;

namespace CdsObjectsHelper
{
    [TypeGuid("{9366EF89-B2A7-476C-986A-E642EDE5CA82}")]
    class ServiceInitializerForCdsObjectsHelper : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            // Because the verifier arrays are transient, each resolution calls the TryCreate
            // factory again. ToArray supplies the array type that the VerifyOnBeforeCompile and
            // VerifyOnAfterCompile constructors take.
            builder.TransientServices
                .AddAs<IBeforeCompileAction>().Service<VerifyOnBeforeCompile>()
                .AddAs<IAfterCompileAction>().Service<VerifyOnAfterCompile>()
                .Add(_ => AP.Deps.TryCreateBeforeCompilerVerifiers().ToArray())
                .Add(_ => AP.Deps.TryCreateAfterCompilerVerifiers().ToArray());

            // Within one scope, the object-adding services, VerifyContext and the other consumers
            // that ask for IFinder receive the same finder instance.
            builder.ScopedServices
                .Add<IAddNewGvlToProject, AddNewGvlToProject>()
                .Add<IAddNewObjectToApplication, AddNewObjectToApplication>()
                .Add<IAddNewObjectToFolder, AddNewObjectToFolder>()
                .Add<IAddNewPouToProject, AddNewPouToProject>()
                .Add<Tasks.Service.IAddNewTaskConfigToProject, Tasks.Services.AddNewTaskConfigToProject>()
                .Add<Tasks.Service.IAddNewTaskToProject, Tasks.Services.AddNewTaskToProject>()
                .Add(GetFinder)
                .Add<IEditorFinder, EditorFinder>()
                .Add<IGetObject, GetObject>()
                .Add<IGroupEditors, GroupEditors>()
                .Add<IVerifyContext, VerifyContext>()
                .Add<ISimulationMode, SimulationMode>();

            // Each factory runs once, on first request, and captures whatever AP.Deps holds at
            // that moment for the life of the container.
            builder.SingletonServices
                .Add(_ => AP.Deps.AddNewObjectToProject)
                .Add(_ => AP.Deps.AddObjectToProject)
                .Add(_ => AP.Deps.CreatePouArguments)
                .Add(_ => AP.Deps.Devicer)
                .Add(_ => AP.Deps.DeviceHelper)
                .Add<IEnsureFolderExistsInProject, EnsureFolderExistsInProject>()
                .Add(_ => AP.Deps.FinderFactory)
                .Add(_ => AP.Deps.GetNewestDeviceDescription)
                .Add(_ => AP.Deps.Engine.MessageService)
                .Add(_ => AP.Deps.Messager)
                .Add(_ => AP.Deps.MoveObjectInProject)
                .Add(_ => AP.Deps.ParameterHelper)
                .Add(_ => AP.Deps.PouHelper)
                .Add<IReplaceDevice, ReplaceDevice>()
                .Add(_ => AP.Deps.ShowDialog)
                .Add(_ => AP.Deps.Stubber);
        }

        /// <summary>
        /// Resolves the scope's IScopedValues and the finder factory, then chooses how to create
        /// the finder from them.
        /// </summary>
        internal IFinder GetFinder(IServiceRepository services)
        {
            Guard.IsNotNull(services, nameof(services));

            var scopedValues = services.GetService<IScopedValues>();
            var finderFactory = services.GetService<IFinderFactory>();

            // A null IScopedValues gives a finder with no reference; otherwise the finder is
            // anchored at scopedValues.Reference.
            return scopedValues is null
                ? finderFactory.CreateWithoutReference()
                : finderFactory.CreateFrom(scopedValues.Reference);
        }
    }
}
