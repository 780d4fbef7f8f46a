/*
 * Gathers the services the code spy needs into one object: each public property carries an
 * injection attribute that names what to supply, and the constructor asks the shared component
 * model to fill them all in one call. Each property has a private setter, so only that injection
 * step assigns it. Most entries are shared single-instance providers. The library manager object
 * provider and the binary archive writer provider are not marked Shared. The two core dump command
 * providers are looked up by a fixed type GUID and are the only ones marked Optional.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Holds no logic beyond the injection call in its constructor; the empty InjectionComplete
    /// means no property is checked or derived after injection runs.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Takes no parameters, so a caller gets every provider simply by constructing a bag and
        /// reading its properties, without passing any services in.
        /// </summary>
        public DependencyBag()
        {
            // Runs injection on itself during construction. Passing this.GetType() rather than a
            // fixed typeof(DependencyBag) means the injector reads the attributes of the
            // instance's runtime type. Whatever the injector assigns here stays fixed for the life
            // of the bag, since nothing else in the class writes to these properties.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <exclude />
        public void InjectionComplete()
        {
        }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager8> ManagedLibraryMgrProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibManObject> LibManObjectProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager28> LanguageModelMgrProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorage { get; private set; }

        /// <exclude />
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <exclude />
        [InjectSpecificInstance("{09378F3A-5156-4EF1-85AE-9D06B5E5A6EF}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IStandardCommand> LoadCoreDumpCommandProvider { get; private set; }

        /// <exclude />
        [InjectSpecificInstance("{7B3BD753-4E10-4DFA-A71A-A4B2E640A5BC}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IStandardCommand> CloseCoreDumpCommandProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider2> LMServiceProviderProvider { get; private set; }

        /// <exclude />
        [InjectAnyTypeInformation()]
        public IAnyTypeInformation AnyTypeInfo { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage4> OptionStorageProvider { get; private set; }

        /// <exclude />
        [InjectSpecificInstance("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}")]
        public ISingleInstanceProvider<IArchiveWriter4> BinaryArchiveWriterProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        /// <exclude />
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
    }
}
