/*
 * Static entry point to the platform services. Every property goes through one lazily built
 * DependencyBag, and building it runs the injection, so the first property read triggers it. Start
 * reads Engine only after the component manager has created the system instances. Each later read
 * asks the shared provider for its value again.
 */
using System;

using PELTELOR.ElreVia.Core.ComponentModel;

namespace IpmCli2.Elrevia
{
    static class AP
    {
        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager CompilerVersionManager => LazyBag.Value.CompilerVersionMgrProvider.Value;

        public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository5 DeviceRepository => LazyBag.Value.DeviceRepositoryProvider.Value;

        public static PELTELOR.ElreVia.Core.IEngine2 Engine => LazyBag.Value.EngineProvider.Value;

        public static PELTELOR.ElreVia.Core.Views.IFrame7 Frame => LazyBag.Value.FrameProvider.Value;

        public static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager14 LibraryManager => LazyBag.Value.LibraryManagerProvider.Value;

        public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage => LazyBag.Value.OptionStorage.Value;

        public static PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager VersionCompatibilityManager => LazyBag.Value.VersionCompatibilityManager.Value;

        public static PELTELOR.ElreVia.Core.Components.Profile Profile => LazyBag.Value.ProfileInformation.Profile;

        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();
    }
}
