/*
 * Gives the rest of the helper one static entry point, AP.Deps, for reaching its services, compile
 * verifiers and value initializers. Deps returns a lazily created Dependencies object that holds
 * no state of its own. Each of its members reads through a second lazy object, the DependencyBag,
 * and takes the Value of the matching provider. The bag is built on first use, and its constructor
 * asks the component model to fill its attribute-marked provider properties. So nothing is
 * injected until some member of Deps is first read, and from then on the same bag serves every
 * caller.
 */
using PELTELOR.ElreVia.Core.ComponentModel;

namespace CdsObjectsHelper
{
    /// <summary>
    /// Static and internal, so every consumer in the assembly shares the one pair of lazy objects
    /// below; no member here resets or replaces them.
    /// </summary>
    internal static class AP
    {
        /// <summary>
        /// Reading Deps only forces LazyDeps, and constructing Dependencies runs no code of its
        /// own, so this read is cheap. Injection happens later, on the first property or TryCreate
        /// call made on the returned object. Every read returns the same instance, so callers may
        /// keep the reference.
        /// </summary>
        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// A Lazy&lt;T&gt; built with its parameterless constructor creates the value with the
        /// type's parameterless constructor on first access. It does so in the thread-safe
        /// ExecutionAndPublication mode by default, so concurrent first reads still share one
        /// Dependencies instance.
        /// </summary>
        private static readonly System.Lazy<Dependencies> LazyDeps = new System.Lazy<Dependencies>();

        /// <summary>
        /// Holds the single DependencyBag under the same thread-safe Lazy rule, so concurrent first
        /// reads from Dependencies members share one bag. Because it is separate from LazyDeps, it
        /// is not built when Deps is read, only when a Dependencies member is.
        /// </summary>
        private static readonly System.Lazy<DependencyBag> LazyBag = new System.Lazy<DependencyBag>();

        /// <summary>
        /// Implements IDependencies as a pure facade. It keeps no fields, and each member resolves
        /// its service at call time through AP.LazyBag, so callers see only the service interfaces,
        /// never the provider wrappers.
        /// </summary>
        private class Dependencies : IDependencies
        {
            /// <summary>
            /// This is the pattern for every single-instance member: LazyBag.Value builds the bag
            /// on first use, then the provider's Value hands back the service. Nothing is cached in
            /// this class, so every read goes back to the provider, and the provider alone decides
            /// whether the same object comes back.
            /// </summary>
            public Devices.Services.IAddNewDeviceToProject AddNewDeviceToProject => AP.LazyBag.Value.AddNewDeviceToProjectProvider.Value;

            public Objects.Services.IAddNewObjectToProject AddNewObjectToProject => AP.LazyBag.Value.AddNewObjectToProjectProvider.Value;

            public Objects.Services.IAddObjectToProject AddObjectToProject => AP.LazyBag.Value.AddObjectToProjectProvider.Value;

            public PELTELOR.ElreVia.Core.Messages.IMessageCategory CompileMessageCategory => AP.LazyBag.Value.CompileMessageCategoryProvider.Value;

            public Devices.Services.ICreateDeviceArguments CreateDeviceArguments => AP.LazyBag.Value.CreateDeviceArgumentsProvider.Value;

            public Pous.Services.ICreatePouArguments CreatePouArguments => AP.LazyBag.Value.CreatePouArgumentsProvider.Value;

            public Devices.IDeviceHelper DeviceHelper => AP.LazyBag.Value.DeviceHelperProvider.Value;

            public PELTELOR.ElreVia.Core.Objects.IObjectFactory DeviceObjectFactory => AP.LazyBag.Value.DeviceObjectFactoryProvider.Value;

            public PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository => AP.LazyBag.Value.DeviceRepositoryProvider.Value;

            public Devices.IDevicer Devicer => AP.LazyBag.Value.DevicerProvider.Value;

            public Editors.IEditorDeviceConnectorFactory EditorDeviceConnectorFactory => AP.LazyBag.Value.EditorDeviceConnectorFactoryProvider.Value;

            public Editors.IEditorHelper EditorHelper => AP.LazyBag.Value.EditorHelperProvider.Value;

            /// <summary>
            /// When changing one of these member types, such as IEngine3 here, change the
            /// IDependencies member and the generic argument of the matching provider in
            /// DependencyBag together. Otherwise the forwarding expression no longer yields the
            /// declared type and will not compile.
            /// </summary>
            public PELTELOR.ElreVia.Core.IEngine3 Engine => AP.LazyBag.Value.EngineProvider.Value;

            public CodeBase.CommonInterfaces.IEventManager EventMgr => AP.LazyBag.Value.EventMgrProvider.Value;

            public Objects.IFinderFactory FinderFactory => AP.LazyBag.Value.FinderFactoryProvider.Value;

            /// <summary>
            /// This is the only member that does not go through a provider's Value. It reads
            /// FrameForm from the injected proxy on each access, so the result depends on the proxy
            /// at the moment of the read, not only on what was injected.
            /// </summary>
            public PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm => AP.LazyBag.Value.FrameFormProxy.FrameForm;

            /// <summary>
            /// This member is written with the full CdsObjectsHelper prefix, while the bag declares
            /// the type as LanguageModel.Services. Both spellings name the same interface, because
            /// the code sits inside the CdsObjectsHelper namespace.
            /// </summary>
            public CdsObjectsHelper.LanguageModel.Services.IGetArrayDimensionEvaluator GetArrayDimensionEvaluator => AP.LazyBag.Value.GetArrayDimensionEvaluatorProvider.Value;

            public Devices.Services.IGetConnector GetConnector => AP.LazyBag.Value.GetConnectorProvider.Value;

            public Devices.Services.IGetDeviceBaseName GetDeviceBaseName => AP.LazyBag.Value.GetDeviceBaseNameProvider.Value;

            public Devices.Services.IGetNewestDeviceDescription GetNewestDeviceDescription => AP.LazyBag.Value.GetNewestDeviceDescriptionProvider.Value;

            public Devices.Services.IGetNewestModuleDescription GetNewestModuleDescription => AP.LazyBag.Value.GetNewestModuleDescriptionProvider.Value;

            public Objects.Services.IGetUniqueObjectName GetUniqueObjectName => AP.LazyBag.Value.GetUniqueObjectNameProvider.Value;

            public Pous.IIecLanguageResolver IecLanguageResolver => AP.LazyBag.Value.IecLanguageResolverProvider.Value;

            public PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities => AP.LazyBag.Value.LanguageModelUtilitiesProvider.Value;

            public Devices.IMatchDeviceFactory MatchDeviceFactory => AP.LazyBag.Value.MatchDeviceFactoryProvider.Value;

            public Messages.IMessageFactory MessageFactory => AP.LazyBag.Value.MessageFactoryProvider.Value;

            public PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage => AP.LazyBag.Value.MessageStorageProvider.Value;

            public Messages.IMessager Messager => AP.LazyBag.Value.MessagerProvider.Value;

            public Objects.Services.IMoveObjectInProject MoveObjectInProject => AP.LazyBag.Value.MoveObjectInProjectProvider.Value;

            public PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr => AP.LazyBag.Value.ObjectMgrProvider.Value;

            public PELTELOR.ElreVia.Core.Online.IOnlineManager8 OnlineMgr => AP.LazyBag.Value.OnlineMgrProvider.Value;

            public Devices.IParameterHelper ParameterHelper => AP.LazyBag.Value.ParameterHelperProvider.Value;

            public Pous.IPouHelper PouHelper => AP.LazyBag.Value.PouHelperProvider.Value;

            public Objects.Services.IRebuildAsIdentifierName RebuildAsIdentifierName => AP.LazyBag.Value.RebuildAsIdentifierNameProvider.Value;

            public Devices.Services.IResolveDeviceBaseName ResolveDeviceBaseName => AP.LazyBag.Value.ResolveDeviceBaseNameProvider.Value;

            public DependencyInjection.Services.IRunReferencedScope RunReferencedScope => AP.LazyBag.Value.RunReferencedScopeProvider.Value;

            public Dialogs.Services.IShowDialog ShowDialog => AP.LazyBag.Value.ShowDialogProvider.Value;

            public Messages.ISourcePositionFactory SourcePositionFactory => AP.LazyBag.Value.SourcePositionFactoryProvider.Value;

            public Objects.IStubber Stubber => AP.LazyBag.Value.StubberProvider.Value;

            public Devices.Values.IValueAccessorFactory ValueAccessorFactory => AP.LazyBag.Value.ValueAccessorFactoryProvider.Value;

            public Devices.Values.IValueConverters ValueConverters => AP.LazyBag.Value.ValueConvertersProvider.Value;

            public Devices.Values.IValueHandlerFactory ValueHandlerFactory => AP.LazyBag.Value.ValueHandlerFactoryProvider.Value;

            public Devices.Values.IValueManager ValueManager => AP.LazyBag.Value.ValueManagerProvider.Value;

            public Devices.IValueParser ValueParser => AP.LazyBag.Value.ValueParserProvider.Value;

            /// <summary>
            /// The three TryCreate methods work differently from the properties. Their providers
            /// are injected with Optional = true and Shared = false, and each call runs Create()
            /// again instead of reusing an earlier result. A caller that calls twice should not
            /// assume it gets the same objects.
            /// </summary>
            public System.Collections.Generic.IEnumerable<Verifications.IOnAfterCompileVerifier> TryCreateAfterCompilerVerifiers()
                => AP.LazyBag.Value.AfterCompilerVerifiersProvider.Create();

            /// <summary>
            /// Follows the same path as TryCreateAfterCompilerVerifiers, for the before-compile
            /// verifier type. The bag still has to be built first, so this call also triggers
            /// injection if nothing else has yet.
            /// </summary>
            public System.Collections.Generic.IEnumerable<Verifications.IOnBeforeCompileVerifier> TryCreateBeforeCompilerVerifiers()
                => AP.LazyBag.Value.BeforeCompilerVerifiersProvider.Create();

            /// <summary>
            /// Returns value initializers the same way. Create() runs each time this method is
            /// called, and enumerating the returned sequence is left to the caller.
            /// </summary>
            public System.Collections.Generic.IEnumerable<Devices.Values.IValueInitializer> TryCreateValueInitializers()
                => AP.LazyBag.Value.ValueInitializersProvider.Create();
        }

        /// <summary>
        /// Receives the injected providers and implements IDependencyInjectable, whose
        /// InjectionComplete callback sits at the end of the class. Every provider property has a
        /// private setter and nothing in the class assigns one, so their values come only from the
        /// injection call in the constructor.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            /// <summary>
            /// Passes both the instance and GetType() to the component model's singleton injector,
            /// so the injector can look at the Inject attributes declared on this type's
            /// properties. Because this runs inside the constructor, injection is done before
            /// LazyBag hands out the bag. Dependencies members therefore never reach a bag whose
            /// constructor has not finished.
            /// </summary>
            public DependencyBag()
                => ComponentModel.Singleton.InjectDependencies(this, GetType());

            /// <summary>
            /// Single-instance providers are declared with Shared = true and Optional = false. The
            /// forwarding properties in Dependencies read their Value with no null check, so each
            /// of these must be set once injection finishes.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IAddNewDeviceToProject> AddNewDeviceToProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.Services.IAddNewObjectToProject> AddNewObjectToProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.Services.IAddObjectToProject> AddObjectToProjectProvider { get; private set; }

            /// <summary>
            /// Multiple-instance providers use Shared = false and Optional = true, the reverse of
            /// the single-instance settings. Only the TryCreate methods read them.
            /// </summary>
            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<Verifications.IOnAfterCompileVerifier> AfterCompilerVerifiersProvider { get; private set; }

            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<Verifications.IOnBeforeCompileVerifier> BeforeCompilerVerifiersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> CompileMessageCategoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.ICreateDeviceArguments> CreateDeviceArgumentsProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Pous.Services.ICreatePouArguments> CreatePouArgumentsProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.IDeviceHelper> DeviceHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceRepository> DeviceRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.IDevicer> DevicerProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Editors.IEditorDeviceConnectorFactory> EditorDeviceConnectorFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Editors.IEditorHelper> EditorHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<CodeBase.CommonInterfaces.IEventManager> EventMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.IFinderFactory> FinderFactoryProvider { get; private set; }
            
            /// <summary>
            /// This property uses its own InjectFrameForm attribute and a proxy type instead of a
            /// provider. Dependencies.FrameForm reads the form through the proxy's FrameForm
            /// property.
            /// </summary>
            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<LanguageModel.Services.IGetArrayDimensionEvaluator> GetArrayDimensionEvaluatorProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IGetConnector> GetConnectorProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IGetDeviceBaseName> GetDeviceBaseNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IGetNewestDeviceDescription> GetNewestDeviceDescriptionProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IGetNewestModuleDescription> GetNewestModuleDescriptionProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.Services.IGetUniqueObjectName> GetUniqueObjectNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Pous.IIecLanguageResolver> IecLanguageResolverProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.IMatchDeviceFactory> MatchDeviceFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Messages.IMessageFactory> MessageFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Messages.IMessager> MessagerProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.Services.IMoveObjectInProject> MoveObjectInProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager8> OnlineMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.IParameterHelper> ParameterHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Pous.IPouHelper> PouHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.Services.IRebuildAsIdentifierName> RebuildAsIdentifierNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Services.IResolveDeviceBaseName> ResolveDeviceBaseNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<DependencyInjection.Services.IRunReferencedScope> RunReferencedScopeProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Dialogs.Services.IShowDialog> ShowDialogProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Messages.ISourcePositionFactory> SourcePositionFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Objects.IStubber> StubberProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Values.IValueAccessorFactory> ValueAccessorFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Values.IValueConverters> ValueConvertersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Values.IValueHandlerFactory> ValueHandlerFactoryProvider { get; private set; }

            /// <summary>
            /// The properties are kept in alphabetical order. This one is a multiple-instance
            /// provider placed between two single-instance ones, and it backs
            /// TryCreateValueInitializers, so its Shared and Optional settings differ from its
            /// neighbours'.
            /// </summary>
            [InjectMultipleInstances(Shared = false, Optional = true)]
            public IMultipleInstancesProvider<Devices.Values.IValueInitializer> ValueInitializersProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.Values.IValueManager> ValueManagerProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<Devices.IValueParser> ValueParserProvider { get; private set; }
            
            /// <summary>
            /// Required by IDependencyInjectable and left empty, so the bag does no checking or
            /// setup after injection. Any problem with a provider shows up only where Dependencies
            /// first reads it.
            /// </summary>
            public void InjectionComplete() { }
        }
    }
}
