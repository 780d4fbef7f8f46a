using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using DependencyInjection;
using NextoSet;
using NextoSystem;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Services.Mastertool.Versions;
using Evsatro.DiagramEditor.Wizard.TargetProfile.Services;

namespace ProjectUpdate
{
    /// <summary>
    /// Static access point to the services the project update uses. Nothing is resolved until a
    /// member of Deps is first read.
    /// </summary>
    internal static class AP
    {
        public static IDependencies Deps => LazyDeps.Value;

        public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

        /// <summary>
        /// Fetched from the repository on every access, not cached.
        /// </summary>
        public static INextoSet NextoSystem => Deps.NextoSetRepo.GetNextoSet<INextoTag>();

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        private class Dependencies : IDependencies
        {
            public IDeviceFilterFactory DeviceFilterFactory => LazyBag.Value.DeviceFilterFactoryProvider.Value;
            public IDeviceRepository DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;
            public IEngine3 Engine => LazyBag.Value.EngineProvider.Value;
            public IWinFormWrapper FrameForm => LazyBag.Value.FrameFormProxy.FrameForm;
            public IGetMastertoolStageFromFile GetMastertoolStageFromFile => LazyBag.Value.GetMastertoolStageFromFileProvider.Value;
            public IGetTargetProfileNameFrom GetTargetProfileNameFrom => LazyBag.Value.GetTargetProfileNameFromProvider.Value;
            public INextoSetRepository NextoSetRepo => LazyBag.Value.NextoSetRepoProvider.Value;
            public IOnlineManager8 OnlineMgr => LazyBag.Value.OnlineMgrProvider.Value;
            public IRedundancyHelper RedundancyHelper => LazyBag.Value.RedundancyHelperProvider.Value;
            public IServiceRepository ServiceRepository => LazyBag.Value.ServiceRepositoryProvider.Value;
            public IStorageFormat StorageFormat => LazyBag.Value.StorageFormatProvider.Value;
            public ITargetUpdateInformationProvider TargetUpdateInformationProvider => LazyBag.Value.TargetUpdateInformationProviderProvider.Value;
            public ITargetUpdateFilter TargetUpdateFilter => LazyBag.Value.TargetUpdateFilterProvider.Value;
            public IEnumerable<ITargetUpdateConstraints> TargetUpdateConstraints => LazyBag.Value.TargetUpdateConstraintsProvider.Value;
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceFilterFactory> DeviceFilterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IGetMastertoolStageFromFile> GetMastertoolStageFromFileProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IGetTargetProfileNameFrom> GetTargetProfileNameFromProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepoProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IOnlineManager8> OnlineMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IRedundancyHelper> RedundancyHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IServiceRepository> ServiceRepositoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IStorageFormat> StorageFormatProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ITargetUpdateInformationProvider> TargetUpdateInformationProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<ITargetUpdateFilter> TargetUpdateFilterProvider { get; private set; }

            /// <summary>
            /// Optional, so a profile without any controller family gives an empty list.
            /// </summary>
            [InjectMultipleInstances(Shared = true, Optional = true)]
            public ISharedMultipleInstancesProvider<ITargetUpdateConstraints> TargetUpdateConstraintsProvider { get; private set; }

            public void InjectionComplete() { }
        }
    }
}
