/*
 * Gives the rest of the component static, lazily created access to services that the component
 * model supplies by injection. Deps returns a Dependencies object, and each of its properties
 * reads the shared DependencyBag and then unwraps that member's single-instance provider, so
 * nothing is resolved until a property is first read. The bag's constructor asks the component
 * model singleton to fill its provider properties. Because of this, the bag can only be created
 * once the component model can inject them. The other static properties are shortcuts built on
 * Deps, and they look up their targets again on every read.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentManagement;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.LanguageModel;

using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Pous;

using CodeBase.CommonInterfaces;

using DeviceBinding;
using DeviceBinding.Mappings;

using Hadron.VickieDevices;

using NextoSet;

using NextoVickie;

using Protocols.PreventModification;

using PELTELOR.ElreVia.DeviceObject;

using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Licensing;
using Evsatro.DiagramEditor.Wizard.IoConfiguration;

namespace Hadron
{
    /// <summary>
    /// Access point to get a hold on meaningful instances loaded through component manager.
    /// </summary>
    static class AP
    {
        /// <summary>
        /// Creating the Dependencies object resolves nothing. Injection happens only when one of
        /// its properties is first read, which forces LazyBag.
        /// </summary>
        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// The explicit cast throws InvalidCastException if the engine's command manager does not
        /// implement ICommandManager11.
        /// </summary>
        public static ICommandManager11 CommandManager => (ICommandManager11)Deps.Engine.CommandManager;

        /// <summary>
        /// Queried from the repository on every read, keyed by the tag interface given as the type
        /// argument. No result is cached here.
        /// </summary>
        public static INextoSet NextoHX => Deps.NextoSetRepo.GetNextoSet<INextoHXTag>();

        public static INextoSet NextoVickie => Deps.NextoSetRepo.GetNextoSet<INextoVickieTag>();

        /// <summary>
        /// Reads through Engine each time, so it reflects whichever project is primary at the
        /// moment of the call.
        /// </summary>
        public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

        /// <summary>
        /// Both Lazy instances use the parameterless Lazy constructor. It builds the object with
        /// its default constructor and, in the default thread-safety mode, creates it at most once
        /// even when first accessed concurrently.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        /// <summary>
        /// Implements IDependencies as a thin facade: each member forwards to the matching provider
        /// in the bag and returns that provider's Value. A new service therefore needs both a
        /// provider in the bag and a forwarding member here.
        /// </summary>
        private class Dependencies : IDependencies
        {
            public IBehavioralHooks BehavioralHooks => LazyBag.Value.BehavioralHooksProvider.Value;
            public IDeviceAdapterFactory DeviceAdapterFactory => LazyBag.Value.DeviceAdapterFactoryProvider.Value;
            public IDeviceEditorWrapperFactory DeviceEditorWrapperFactory => LazyBag.Value.DeviceEditorWrapperFactoryProvider.Value;
            public IEngine10 Engine => LazyBag.Value.EngineProvider.Value;
            public IEventManager EventMgr => LazyBag.Value.EventMgrProvider.Value;
            public IIoConfigurationVickieFactory IoConfigurationVickieFactory => LazyBag.Value.IoConfigurationVickieFactoryProvider.Value;
            public ILanguageModelManager LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;
            public ILicenseFeatures LicenseFeatures => LazyBag.Value.LicenseFeaturesProvider.Value;
            public IMappingVariableFactory MappingVariableFactory => LazyBag.Value.MappingVariableFactoryProvider.Value;
            public IMessager Messager => LazyBag.Value.MessagerProvider.Value;
            public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;
            public IObjectManager8 ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;
            public IOnlineManager OnlineMgr => LazyBag.Value.OnlineMgrProvider.Value;
            public IPouHelper PouHelper => LazyBag.Value.PouHelperProvider.Value;
            public IPreventObjectModification PreventObjectModification => LazyBag.Value.PreventObjectModificationProvider.Value;
        }

        /// <summary>
        /// Holds the injected providers. It is created once, through LazyBag, on the first read of
        /// any Dependencies member.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Fills the attributed provider properties of this instance, passing its runtime
                // type to the component model singleton.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            /// <summary>
            /// Every provider in the bag is requested with the same Shared and Optional settings.
            /// </summary>
            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IBehavioralHooks> BehavioralHooksProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceEditorWrapperFactory> DeviceEditorWrapperFactoryProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEventManager> EventMgrProvider { get; private set; }
            
            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IIoConfigurationVickieFactory> IoConfigurationVickieFactoryProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ILicenseFeatures> LicenseFeaturesProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMessager> MessagerProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IPouHelper> PouHelperProvider { get; private set; }

            [InjectSingleInstanceAttribute(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IPreventObjectModification> PreventObjectModificationProvider { get; private set; }

            /// <summary>
            /// Nothing needs to run after injection; the method exists to satisfy
            /// IDependencyInjectable.
            /// </summary>
            public void InjectionComplete()
            {
            }
        }
    }
}
