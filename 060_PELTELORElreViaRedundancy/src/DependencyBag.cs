/*
 * Holds the injected providers for the platform services that APEnvironment exposes. Construction
 * hands the instance and its runtime type to the component model's singleton, which fills the
 * properties marked with injection attributes. Their setters are private, so nothing else in the
 * shown code assigns them. Every attribute requests shared instances, and callers read each
 * provider's Value on demand.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    partial class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() rather than a fixed type ties injection to the runtime type. Every
            // provider must be set here before an APEnvironment getter dereferences it, or that
            // getter throws NullReferenceException.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager16> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        /// <summary>
        /// This is the only multiple-instances injection and the only one marked Optional.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable; the bag needs no follow-up work once its properties
        /// are filled.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
