/*
 * Holds the platform services that AP hands out. Its constructor asks the component model
 * singleton to fill every property that has an inject attribute, passing its own runtime type. The
 * properties hold shared providers rather than the services themselves, so each AP read asks a
 * provider for the current instance. Four providers are marked optional; the compiler version
 * manager, device repository and engine providers are not.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

using IEngine = PELTELOR.ElreVia.Core.IEngine2;

namespace IpmCli2.Elrevia
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository5> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IFrame7> FrameProvider { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager14> LibraryManagerProvider { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorage { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager> VersionCompatibilityManager { get; private set; }

        /// <summary>
        /// Bound to the active profile, which is set by ElreviaHelper.Start.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// Required by the injection contract. No setup follows because the properties are only
        /// read on demand through AP.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
