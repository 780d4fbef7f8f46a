/*
 * Gives the rest of the device editor static access to platform services and factories. Each
 * APEnvironment member reads one provider from a single DependencyBag that is built lazily on
 * first use. The bag's constructor hands itself to the component model, which fills the attributed
 * provider properties. Properties return a shared provider's Value, while the Create methods call
 * Create on a non-shared provider at each call. DeviceInitStatus marks or tests a device's meta
 * object by adding, or looking up by type GUID, a ProfibusMarkInitializedProperty.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{

    /// <summary>
    /// Every member goes through s_bag.Value, so whichever member is read first builds the bag and
    /// runs injection, and every later read reuses that same bag.
    /// </summary>
    static class APEnvironment
    {
        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IWinFormWrapper FrameForm
        {
            get
            {
                // FrameForm is reached through a proxy object held by the bag rather than through
                // a provider's Value.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static IOnlineManager8 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static IDeviceManager2 DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Unlike the properties, this calls Create on a provider injected without Shared, so each
        /// call asks the provider again instead of reading one shared Value.
        /// </summary>
        public static ILibraryPlaceholderResolution CreatePlaceholderResolution()
        {
            return s_bag.Value.PlaceholderResolutionProvider.Create();
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                return s_bag.Value.ManagedLibraryMgrProvider.Value;
            }
        }

        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static ProfibusConfigController ProfibusConfigController
        {
            get
            {
                return s_bag.Value.ProfibusConfigControllerProvider.Value;
            }
        }

        public static Guid ProfibusConfigControllerTypeGuid
        {
            get
            {
                // Uses the same provider as ProfibusConfigController but reads its TypeGuid
                // instead of its Value.
                return s_bag.Value.ProfibusConfigControllerProvider.TypeGuid;
            }
        }

        public static IHasDynamicIcons CreateDeviceEditorFactoryAsIHasDynamicIcons()
        {
            return s_bag.Value.DeviceEditorFactoryAsIHasDynamicIconsProvider.Create();
        }

        public static ICustomScanService CustomScanService
        {
            get
            {
                return s_bag.Value.CustomScanServiceProvider.Value;
            }
        }

        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static ILanguageModelManager10 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        public static IBuilder4 CreateDeviceDescriptionBuilder()
        {
            return s_bag.Value.DeviceDescriptionBuilderProvider.Create();
        }

        public static IDeviceRepository DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }

        /// <summary>
        /// The provider behind this is injected with Optional = true in DependencyBag, so callers
        /// should handle an empty sequence.
        /// </summary>
        public static IEnumerable<IExternalConverter> CreateExternalConverters()
        {
            return s_bag.Value.ExternalConvertersProvider.Create();
        }

        /// <summary>
        /// Lazy with its default thread-safety mode runs the factory at most once even when first
        /// accesses race, and if the DependencyBag constructor throws, that exception is cached and
        /// rethrown on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds one provider per service; all setters are private, so within this code only the
    /// injection call in the constructor can assign them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the injector find the attributed properties declared
            // on this class.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no follow-up work is needed once the providers are
        /// set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Providers marked Shared = true are read through Value; the three without it (placeholder
        /// resolution, dynamic icons, description builder) are reached through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager8> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager2> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ProfibusConfigController> ProfibusConfigControllerProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IHasDynamicIcons> DeviceEditorFactoryAsIHasDynamicIconsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICustomScanService> CustomScanServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager10> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuilder4> DeviceDescriptionBuilderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IExternalConverter> ExternalConvertersProvider { get; private set; }
    }

    /// <summary>
    /// The marker is presence only: CheckInitialized tests whether a property with the type GUID
    /// exists and never reads its ID.
    /// </summary>
    static class DeviceInitStatus
    {
        /// <summary>
        /// Marks a device to be initialized according DDI approach. Use this method within post-copy workflow.
        /// </summary>
        internal static void MarkInitialized(IMetaObject meta)
        {
            meta.AddProperty(new ProfibusMarkInitializedProperty());
        }

        /// <summary>
        /// Checks if the device has been converted via external converter service.
        /// </summary>
        /// <returns>True if the object has been marked as initialized according DDI approach by external converter, false otherwise.</returns>
        internal static bool CheckInitialized(IMetaObject meta)
        {
            // Looks the property up by the static TypeGuid field, so that field must keep the same
            // text as the TypeGuid attribute on the class, or marked devices would read as
            // unmarked.
            return meta.GetProperty(ProfibusMarkInitializedProperty.TypeGuid) != null;
        }
    }

    /// <summary>
    /// Marker property attached to a device meta object; its only data is ID, which the attributes
    /// on _ID store by default serialization and copy by value.
    /// </summary>
    [TypeGuid("{AF7C631B-720A-4fd2-9F94-FF20153B8D98}")]
    [StorageVersion("3.3.2.0")]
    class ProfibusMarkInitializedProperty : GenericObject2, IObjectProperty
    {
        public static readonly Guid TypeGuid = new Guid("{AF7C631B-720A-4fd2-9F94-FF20153B8D98}");

        //default serialization necessary for concattenation of workspace
        [DefaultSerialization("ID")]
        [StorageVersion("3.3.2.0")]
        //default duplication necessary for IObjectProperty.Clone
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _ID;

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
    }
}
