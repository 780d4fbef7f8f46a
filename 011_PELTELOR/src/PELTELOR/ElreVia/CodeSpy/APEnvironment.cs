/*
 * Every member reads the shared bag, built on first access, and forwards to one of its providers.
 * Most properties return the provider's Value, FrameForm goes through a proxy, and GetType
 * resolves a Guid through the bag's type information. The two Create methods ask a provider to
 * build an object instead. No member holds any state besides the one bag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Static access to platform services, all taken from one DependencyBag created lazily on first
    /// use.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with default mode is thread-safe, so the bag is built only once even when first
        /// reached from several threads.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// With the default Lazy mode, an exception thrown while building the bag is cached. If the
        /// first access fails, every later access to any member here rethrows it rather than
        /// retrying.
        /// </summary>
        public static IObjectManagerUtilities ObjectMgrUtilities { get { return APEnvironment.s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }
        public static ITargetSettingsManager TargetSettingsMgr { get { return APEnvironment.s_bag.Value.TargetSettingsMgrProvider.Value; } }
        public static ITargetSettingsProvider TargetSettingsProvider { get { return APEnvironment.s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static ILMServiceProvider2 LMServiceProvider { get { return APEnvironment.s_bag.Value.LMServiceProviderProvider.Value; } }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return APEnvironment.s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static ILibraryLoader8 LibraryLoader { get { return APEnvironment.s_bag.Value.LibraryLoaderProvider.Value; } }
        public static IManagedLibraryManager8 ManagedLibraryMgr { get { return APEnvironment.s_bag.Value.ManagedLibraryMgrProvider.Value; } }
        /// <summary>
        /// Each call creates a new library manager object instead of returning a shared instance.
        /// </summary>
        public static ILibManObject CreateLibManObject() { return APEnvironment.s_bag.Value.LibManObjectProvider.Create(); }
        public static IObjectManager6 ObjectMgr { get { return APEnvironment.s_bag.Value.ObjectMgrProvider.Value; } }
        public static IEngine10 Engine { get { return APEnvironment.s_bag.Value.EngineProvider.Value; } }
        public static ILanguageModelManager28 LanguageModelMgr { get { return APEnvironment.s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static IMessageServiceWithKeys MessageService { get { return APEnvironment.s_bag.Value.MessageServiceProvider.Value; } }
        /// <summary>
        /// Unlike its neighbours, this reads a bag member named without the Provider suffix, but it
        /// is still read through Value on each call.
        /// </summary>
        public static IMessageStorage MessageStorage { get { return APEnvironment.s_bag.Value.MessageStorage.Value; } }
        public static IOnlineManager OnlineMgr { get { return APEnvironment.s_bag.Value.OnlineMgrProvider.Value; } }
        /// <summary>
        /// The form is read from the proxy on every access rather than through a Value, so it
        /// reflects whatever the proxy currently returns.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return APEnvironment.s_bag.Value.FrameFormProxy.FrameForm; } }
        /// <summary>
        /// The core dump command providers may yield null, so callers must check the result.
        /// </summary>
        public static IStandardCommand LoadCoreDumpCommandOrNull { get { return APEnvironment.s_bag.Value.LoadCoreDumpCommandProvider.Value; } }
        public static IStandardCommand CloseCoreDumpCommandOrNull { get { return APEnvironment.s_bag.Value.CloseCoreDumpCommandProvider.Value; } }

        /// <summary>
        /// Passes the Guid straight to the bag's type information; what an unknown Guid yields
        /// depends on that lookup, not on this class.
        /// </summary>
        public static Type GetType(Guid typeGuid) { return APEnvironment.s_bag.Value.AnyTypeInfo.GetType(typeGuid); }

        /// <summary>
        /// The colour getters in OptionsHelper reach the option store through this property on
        /// every read, taking its local root key and then the sub-key each time.
        /// </summary>
        public static IOptionStorage4 OptionStorage{ get { return APEnvironment.s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Like CreateLibManObject, this calls the provider's Create instead of reading a Value, so
        /// the result is what the provider builds for this call and is not shared through this
        /// class.
        /// </summary>
        public static IArchiveWriter2 CreateNewBinaryArchiveWriter()
        {
            return APEnvironment.s_bag.Value.BinaryArchiveWriterProvider.Create();
        }
    }
}
