/*
 * Gives static code one lazily built DependencyBag from which engine services, the active profile,
 * the frame window and version selection control providers are read. The first read of any
 * APEnvironment member builds the bag, which fills its properties through the component model's
 * dependency injection. Each getter then reads the matching injected provider. Providers can also
 * be made directly by type guid through the ComponentManager singleton, which leaves the bag out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// Static access to the engine services and the version selection providers, resolved lazily
    /// on first use through one shared DependencyBag. The standard providers are asked for by
    /// their type guids; every other provider counts as a custom one.
    /// </summary>
    static class APEnvironment
    {
        /// <summary>
        /// Type guids passed to the ComponentManager by the factory methods below, one guid per
        /// kind of provider.
        /// </summary>
        internal static readonly Guid LibManVersionSelectionControlProviderTypeGuid = new Guid("{857DF3EF-D450-4BBC-94A5-D5219326DFE9}");
        internal static readonly Guid LMMVersionSelectionControlProviderTypeGuid = new Guid("{4A11416D-F6BD-4F60-AF78-0CEF8B2CF82A}");
        internal static readonly Guid DeviceVersionSelectionControlProviderTypeGuid = new Guid("{93A6824F-17B4-4786-893C-36388064D339}");
        internal static readonly Guid VisuVersionSelectionControlProviderTypeGuid = new Guid("{5E509B8F-D837-4642-A542-B0AA831131FF}");
        internal static readonly Guid VisuStylesVersionSelectionControlProviderTypeGuid = new Guid("{7849F02B-A905-430B-B7D9-292532EA470F}");
        internal static readonly Guid UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid = new Guid("{B68A2301-0DF0-40C5-BF7C-14B0A0EBB7B7}");

        /// <summary>
        /// Lazy with default settings is thread-safe, so concurrent first reads still build only
        /// one bag, and injection runs once in its constructor.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine9 Engine
        {
            // The bag holds providers, not services, so each read goes through the provider's
            // Value.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ILibraryLoader LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        public static IWin32Window FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// Calls Create on each call instead of keeping the result here, so callers should hold on
        /// to what they get if they need the same instances again.
        /// </summary>
        public static IEnumerable<IVersionSelectionControlProvider> CreateVersionSelectionControlProviders()
        {
            return s_bag.Value.VersionSelectionControlProvidersProvider.Create();
        }

        /// <summary>
        /// The as cast yields null both when TryCreateInstance returns null and when the made
        /// object is not an IVersionSelectionControlProvider, so callers must check for null.
        /// </summary>
        public static IVersionSelectionControlProvider TryCreateVersionSelectionControlProvider(Guid typeGuid)
        {
            return ComponentManager.Singleton.TryCreateInstance(typeGuid) as IVersionSelectionControlProvider;
        }

        public static IVersionSelectionControlProvider CreateLMMVersionSelectionControlProvider()
        {
            // Unlike the Try methods, a result that is not an IVersionSelectionControlProvider
            // throws InvalidCastException here.
            return (IVersionSelectionControlProvider)ComponentManager.Singleton.CreateInstance(LMMVersionSelectionControlProviderTypeGuid);
        }

        public static IVersionSelectionControlProvider TryCreateLibManVersionSelectionControlProvider()
        {
            return TryCreateVersionSelectionControlProvider(LibManVersionSelectionControlProviderTypeGuid);
        }

        public static IVersionSelectionControlProvider TryCreateDeviceVersionSelectionControlProvider()
        {
            return TryCreateVersionSelectionControlProvider(DeviceVersionSelectionControlProviderTypeGuid);
        }

        public static IVersionSelectionControlProvider TryCreateVisuVersionSelectionControlProvider()
        {
            return TryCreateVersionSelectionControlProvider(VisuVersionSelectionControlProviderTypeGuid);
        }

        public static IVersionSelectionControlProvider TryCreateVisuStylesVersionSelectionControlProvider()
        {
            return TryCreateVersionSelectionControlProvider(VisuStylesVersionSelectionControlProviderTypeGuid);
        }

        public static IVersionSelectionControlProvider TryCreateUnresolvedUnboundPlaceholderVersionSelectionControlProvider()
        {
            return TryCreateVersionSelectionControlProvider(UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid);
        }
    }

    /// <summary>
    /// Its constructor injects dependencies into its own attributed properties, so a new bag is
    /// filled as soon as it is built.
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
        /// Part of IDependencyInjectable; nothing more is done after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IVersionSelectionControlProvider> VersionSelectionControlProvidersProvider { get; private set; }

        /// <summary>
        /// The source of APEnvironment.ProfileName.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// APEnvironment.FrameForm reads FrameForm from this proxy on each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
    }
}
