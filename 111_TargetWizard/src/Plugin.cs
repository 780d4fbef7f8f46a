/*
 * Creates projects from wizard XML and wires the wizard's services. ProjectWizard opens a wizard
 * dialog. When the dialog yields XML, it joins the location and name into a project path and
 * passes both to a project creator. ServiceInitializerForTargetWizard registers the wizard
 * handlers and services in transient, scoped and singleton lifetimes, and some singletons are
 * fetched from AP.Deps. AP lazily builds a DependencyBag that the component model fills by
 * attribute-driven injection, and Dependencies reads each provider from that bag on access.
 * TargetWizardMonitor caches wizard XML in a TargetWizardXmlProvider, which reads attributes from
 * it by XPath.
 */
using CommunityToolkit.Diagnostics;
using DependencyInjection;
using DependencyInjection.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using TargetWizard.Handlers;
using TargetWizard.Messages;
using TargetWizard.Programs;
using TargetWizard.Programs.Services;
using TargetWizard.Services;

namespace TargetWizard
{
    /// <summary>
    /// The TargetWizard project wizard implementation
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IProjectWizard" />
    [TypeGuid("{46C805DE-F0D1-4602-9121-F2035D5AF239}")]
    internal class ProjectWizard : IProjectWizard
    {
        /// <summary>
        /// Both collaborators are assigned only in the constructor, so Execute can call them
        /// without null checks.
        /// </summary>
        private readonly ICreateProject createProject;
        private readonly IOpenWizardDialog openWizardDialog;


        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectWizard"/> class.
        /// </summary>
        public ProjectWizard() : this(AP.Deps.CreateProject, AP.Deps.OpenWizardDialog) 
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectWizard"/> class.
        /// </summary>
        /// <param name="createProject">The creator of the Project.</param>
        /// <param name="openWizardDialog">Open the wizards.</param>
        public ProjectWizard(ICreateProject createProject, IOpenWizardDialog openWizardDialog)
        {
            // Guard throws when an argument is null, so a wizard never holds a null collaborator;
            // the parameterless constructor gets both from AP.Deps, which builds the shared
            // dependency bag on first use.
            Guard.IsNotNull(createProject, nameof(createProject));
            Guard.IsNotNull(openWizardDialog, nameof(openWizardDialog));

            this.createProject = createProject;
            this.openWizardDialog = openWizardDialog;
        }

        /// <summary>
        /// Returns the created project, or null when the dialog produced no wizard XML; the name
        /// and location are used only after the dialog succeeds.
        /// </summary>
        public IProject? Execute(string stProjectName, string stProjectLocation)
        {
            // The dialog comes first because its XML decides what the project creator builds;
            // there is nothing to create without it.
            var wizardXml = openWizardDialog.Execute();

            // A null result stops here, so createProject is never called and the caller receives
            // null instead of a project.
            if (wizardXml == null)
            {
                return null;
            }
            // Path.Combine inserts a separator when needed, e.g. location "Projects" and name
            // "Demo" give "Projects\Demo" on Windows; a rooted name discards the location.
            var projectFile = Path.Combine(stProjectLocation, stProjectName);
            // The creator gets the full project path together with the unchanged wizard XML, and
            // its result is returned as is.
            return createProject.Execute(projectFile, wizardXml);
        }
    }



    /// <summary>
    /// The Service Initializer for the TargetWizard plugin
    /// </summary>
    /// <seealso cref="DependencyInjection.IServiceInitializer" />
    [TypeGuid("{66D1CF8B-AF46-4565-BFBF-388ACBC55D65}")]
    internal class ServiceInitializerForTargetWizard : IServiceInitializer
    {
        /// <summary>
        /// Guard throws on a null builder before any registration; each lifetime group is added as
        /// a fluent chain on its own builder.
        /// </summary>
        public void Initialize(IServiceBuilder builder)
        {
            Guard.IsNotNull(builder, nameof(builder));

            // Each handler type is registered as its own transient so that GetTargetWizardHandlers
            // can resolve it; the array registration uses that method as its factory, and the
            // factory interfaces below are mapped to their implementation types.
            builder.TransientServices
                .Add<CreatePrograms>()
                .Add<CreateMainTask>()
                .Add<CreateOtherTasks>()
                .Add<RunWizardActions>()
                .Add<AddFieldbuses>()
                .Add<RunWizardAfterActions>()
                .Add<ITargetWizardHandler[]>(GetTargetWizardHandlers)

                .Add<IProgramsFactory, ProgramsFactory>()
                .Add<IResolveProgramsBuilder, ResolveProgramsBuilder>();

            ((IServiceBuilderForLifetime)builder.ScopedServices)
                .Add<IAddProgramToProject, AddProgramToProject>()
                .Add<IResolveProgramGroups, ResolveProgramGroups>()
                .Add<ITargetWizardModelProvider, TargetWizardModelProvider>()
                .Add<ITargetWizardXmlProvider, TargetWizardXmlProvider>()
                .Add<IResolvedPrograms, ResolvedPrograms>();

            // The scoped group above casts ScopedServices to IServiceBuilderForLifetime before
            // adding. Here, three singletons use factories that return the instances exposed by
            // AP.Deps, so the container hands out what the component model supplies instead of
            // building its own; the message category and the IEC language list are registered by
            // implementation type.
            builder.SingletonServices
                .Add<IAddDevice>(_ => AP.Deps.AddDevice)

                .Add<IGetProgramGroups>(_ => AP.Deps.GetPouGroups)

                .Add<ITargetWizardMessageStorage>(_ => AP.Deps.TargetWizardMessageStorage)
                .Add<IMessageCategory, TargetWizardMessageCategory>()

                .Add<IIecLanguages, IecLanguages>();
        }

        /// <summary>
        /// Builds a six-element array in a fixed order, resolving each handler through the
        /// repository; because the handlers are registered as transient, the array's contents come
        /// from those registrations rather than from this class.
        /// </summary>
        internal ITargetWizardHandler[] GetTargetWizardHandlers(IServiceRepository serviceRepository) => new ITargetWizardHandler[]
        {
            serviceRepository.GetService<CreatePrograms>(),
            serviceRepository.GetService<CreateMainTask>(),
            serviceRepository.GetService<CreateOtherTasks>(),
            serviceRepository.GetService<RunWizardActions>(),
            serviceRepository.GetService<AddFieldbuses>(),
            serviceRepository.GetService<RunWizardAfterActions>()
        };
    }



    /// <summary>
    /// Object provider for dependencies
    /// </summary>
    internal static class AP
    {
        #pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// The first read creates Dependencies through Lazy's default thread-safe mode;
        /// Dependencies holds no state, so this only ensures a single instance.
        /// </summary>
        public static IDependencies Deps => LazyDeps.Value;
        #pragma warning restore IDE1006 // Naming Styles


        /// <summary>
        /// Lazy&lt;T&gt; created with new() uses the type's parameterless constructor, so
        /// Dependencies needs no arguments.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new();

        /// <summary>
        /// The bag is built on the first member access of Dependencies, not on the first read of
        /// Deps, so injection is deferred until some dependency is actually requested.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new();


        /// <summary>
        /// Each property reaches through LazyBag.Value to an injected provider on every access, so
        /// nothing is resolved until it is asked for.
        /// </summary>
        private class Dependencies : IDependencies
        {
            public IAddDevice AddDevice => LazyBag.Value.AddDeviceProvider.Value;

            public CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject AddNewDeviceToProject => LazyBag.Value.AddNewDeviceToProjectProvider.Value;

            public IAddTarget AddTarget => LazyBag.Value.AddTargetProvider.Value;

            public DeviceService.Services.ICreateMatchDeviceCriteria CreateMatchDeviceCriteria => LazyBag.Value.CreateMatchDeviceCriteriaProvider.Value;

            public ICreateProject CreateProject => LazyBag.Value.CreateProjectProvider.Value;

            public IEngine Engine => LazyBag.Value.EngineProvider.Value;

            /// <summary>
            /// The frame form is read from a proxy's FrameForm property instead of a provider's
            /// Value, because it is injected by a separate attribute.
            /// </summary>
            public IWinFormWrapper FrameForm => LazyBag.Value.FrameFormProxy.FrameForm;

            public IGetIecLanguages GetLanguages => LazyBag.Value.GetLanguagesProvider.Value;

            public CdsObjectsHelper.Devices.Services.IGetNewestDeviceDescription GetNewestDeviceDescription => LazyBag.Value.GetNewestDeviceDescriptionProvider.Value;

            public IGetProgramGroups GetPouGroups => LazyBag.Value.GetPouGroupsProvider.Value;

            public IIecLanguages IecLanguages => LazyBag.Value.IecLanguagesProvider.Value;

            public IMessageStorage MessageStorage => LazyBag.Value.MessageStorageProvider.Value;

            public OEMSettings.IOEMSettingsManager OEMSettingsManager => LazyBag.Value.OEMSettingsManagerProvider.Value;

            public IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

            public IOpenWizardDialog OpenWizardDialog => LazyBag.Value.OpenWizardDialogProvider.Value;

            public IRunReferencedScope RunReferencedScope => LazyBag.Value.RunReferencedScopeProvider.Value;

            public IRunScope RunScope => LazyBag.Value.RunScopeProvider.Value;

            public TargetWizard.TargetPages.SelectTargetPage.Factories.ITargetInfoFactory TargetInfoFactory => LazyBag.Value.TargetInfoFactoryProvider.Value;

            public TargetWizard.TargetPages.SelectTargetPage.Factories.ITargetWizardEntriesFactory TargetWizardEntriesFactory => LazyBag.Value.TargetWizardEntriesFactoryProvider.Value;

            public IMessageCategory TargetWizardMessageCategory => LazyBag.Value.TargetWizardMessageCategoryProvider.Value;

            public ITargetWizardMessageStorage TargetWizardMessageStorage => LazyBag.Value.TargetWizardMessageStorageProvider.Value;

            public ITargetWizardXmlMonitorSetting TargetWizardXmlMonitorSetting => LazyBag.Value.TargetWizardXmlMonitorSettingProvider.Value;

            public ITargetWizardXmlUpdater TargetWizardXmlUpdater => LazyBag.Value.TargetWizardXmlUpdaterProvider.Value;

            public TargetWizard.Fieldbuses.IWizardFieldbusManager WizardFieldbusManager => LazyBag.Value.WizardFieldbusManagerProvider.Value;

            public TargetWizard.TargetPages.PageService.IWizardPageValueStoreFactory WizardPageValueStoreFactory => LazyBag.Value.WizardPageValueStoreFactoryProvider.Value;

            /// <summary>
            /// These three methods call Create on a multiple-instances provider at each call
            /// instead of reading a cached Value.
            /// </summary>
            public IEnumerable<TargetWizard.TargetModels.ITargetWizardModelsInitializer> TryCreateTargetWizardModelsInitializers()
                => LazyBag.Value.TargetWizardModelsInitializersProvider.Create();

            public IEnumerable<TargetWizard.Fieldbuses.IWizardFieldbusProvider> TryCreateWizardFieldbusProviders()
                => LazyBag.Value.WizardFieldbusProvidersProvider.Create();

            public IEnumerable<TargetWizard.TargetPages.IWizardPagesProvider> TryCreateWizardPagesProviders()
                => LazyBag.Value.WizardPagesProvidersProvider.Create();
        }



        /// <summary>
        /// The constructor asks the component model singleton to inject into this object for its
        /// runtime type; the attribute on each property chooses how that property is filled, and
        /// the private setters are written only by that injection.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());


            /// <summary>
            /// Shared = true requests a shared single-instance provider; the getters in
            /// Dependencies read its Value.
            /// </summary>
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IAddDevice> AddDeviceProvider { get; private set;}

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject> AddNewDeviceToProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IAddTarget> AddTargetProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<DeviceService.Services.ICreateMatchDeviceCriteria> CreateMatchDeviceCriteriaProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ICreateProject> CreateProjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            /// <summary>
            /// The main frame form is injected through its own attribute as a proxy, not as an
            /// instance provider.
            /// </summary>
            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetIecLanguages> GetLanguagesProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<CdsObjectsHelper.Devices.Services.IGetNewestDeviceDescription> GetNewestDeviceDescriptionProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetProgramGroups> GetPouGroupsProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IIecLanguages> IecLanguagesProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<OEMSettings.IOEMSettingsManager> OEMSettingsManagerProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IOpenWizardDialog> OpenWizardDialogProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IRunReferencedScope> RunReferencedScopeProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IRunScope> RunScopeProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<TargetWizard.TargetPages.SelectTargetPage.Factories.ITargetInfoFactory> TargetInfoFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<TargetWizard.TargetPages.SelectTargetPage.Factories.ITargetWizardEntriesFactory> TargetWizardEntriesFactoryProvider { get; private set; }

            /// <summary>
            /// This category is selected by the given type GUID instead of by its interface alone,
            /// since more than one IMessageCategory can exist.
            /// </summary>
            [InjectSpecificInstance("{0FF36952-057B-4A63-8C2F-140101642428}", Shared = true)]
            public ISharedSingleInstanceProvider<IMessageCategory> TargetWizardMessageCategoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetWizardMessageStorage> TargetWizardMessageStorageProvider { get; private set; }

            /// <summary>
            /// Multiple-instance providers supply every implementation found, and they are consumed
            /// through the TryCreate methods above.
            /// </summary>
            [InjectMultipleInstances]
            public IMultipleInstancesProvider<TargetWizard.TargetModels.ITargetWizardModelsInitializer> TargetWizardModelsInitializersProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetWizardXmlMonitorSetting> TargetWizardXmlMonitorSettingProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetWizardXmlUpdater> TargetWizardXmlUpdaterProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<TargetWizard.Fieldbuses.IWizardFieldbusManager> WizardFieldbusManagerProvider { get; private set; }

            [InjectMultipleInstances]
            public IMultipleInstancesProvider<TargetWizard.Fieldbuses.IWizardFieldbusProvider> WizardFieldbusProvidersProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<TargetWizard.TargetPages.PageService.IWizardPageValueStoreFactory> WizardPageValueStoreFactoryProvider { get; private set; }

            [InjectMultipleInstances]
            public IMultipleInstancesProvider<TargetWizard.TargetPages.IWizardPagesProvider> WizardPagesProvidersProvider { get; private set; }
            
            /// <summary>
            /// Required by IDependencyInjectable; no post-injection work is needed because every
            /// value is pulled from its provider on access.
            /// </summary>
            public void InjectionComplete()
            {
            }
        }
    }



    /// <summary>
    /// A mutable holder registered as scoped, so code resolving it within one scope shares the same
    /// TargetModel; the model stays null until something assigns it.
    /// </summary>
    internal class TargetWizardModelProvider : ITargetWizardModelProvider
    {
        public TargetWizard.TargetModels.ITargetModel? TargetModel { get; set; }
    }



    /// <summary>
    /// The TargetWizard monitor
    /// </summary>
    /// <seealso cref="TargetWizard.ITargetWizardMonitor"/>
    /// <seealso cref="TargetWizard.ITargetWizardXmlMonitorSetting" />
    [TypeGuid("{7FDBFDB3-3824-4983-8975-FE13DFED045C}")]
    [SystemInterface("TargetWizard.TargetWizardMonitor")]
    internal class TargetWizardMonitor : ITargetWizardMonitor, ITargetWizardXmlMonitorSetting
    {
        /// <summary>
        /// Null until Setup runs and reset to null by Clear, so readers must handle the missing
        /// case.
        /// </summary>
        public ITargetWizardXmlProvider? WizardXmlProvider { get; private set; }
        /// <summary>
        /// Raised only by SendWizardProjectCompleted.
        /// </summary>
        public event EventHandler? WizardProjectCompleted;


        /// <summary>
        /// 功能：清除缓存的Xml数据
        /// </summary>
        public void Clear()
        {
            // Drops the cached provider; the XML object itself is not altered.
            WizardXmlProvider = null;
        }


        /// <summary>
        /// 功能：安装Xml数据
        /// </summary>
        /// <param name="wizardXml">The wizard XML.</param>
        public void Setup(XElement wizardXml)
        {
            // Rejects null XML, then replaces the provider with a new instance, so references
            // taken before this call still point to the old XML.
            Guard.IsNotNull(wizardXml, nameof(wizardXml));
            WizardXmlProvider = new TargetWizardXmlProvider
            {
                WizardXml = wizardXml
            };
        }


        /// <summary>
        /// The null-conditional call does nothing when there are no subscribers; the caller's
        /// sender is forwarded with EventArgs.Empty.
        /// </summary>
        public void SendWizardProjectCompleted(object sender)
        {
            WizardProjectCompleted?.Invoke(sender, EventArgs.Empty);
        }
    }



    /// <summary>
    /// Wraps one XElement; both readers pass WizardXml, which may be null, to the shared XmlReader
    /// helpers.
    /// </summary>
    internal class TargetWizardXmlProvider : ITargetWizardXmlProvider
    {
        public XElement? WizardXml { get; set; }

        /// <summary>
        /// defaultValue is passed through as the fallback the helper returns when the XPath lookup
        /// yields no attribute value.
        /// </summary>
        public string GetStringAttribute(string xpath, string defaultValue) => Utility.Xml.XmlReader.GetAttributeStringByXPath(WizardXml, xpath, defaultValue);

        /// <summary>
        /// The struct and Enum constraints limit TEnum to enum types; the helper's success flag is
        /// returned and the parsed value is written to result.
        /// </summary>
        public bool TryGetEnumAttribute<TEnum>(string xpath, out TEnum result) where TEnum : struct, Enum => Utility.Xml.XmlReader.TryGetAttributeEnumByXPath(WizardXml, xpath, out result);
    }
}
