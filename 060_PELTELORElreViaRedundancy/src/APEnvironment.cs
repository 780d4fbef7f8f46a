/*
 * Gives static access to shared platform services for code in this assembly that cannot receive
 * them through its constructor. Each property reads a provider from one DependencyBag and returns
 * that provider's Value. The bag is created on first access through Lazy, and its constructor
 * performs the injection. Lazy's default mode lets only one thread run the factory, so concurrent
 * first reads share the same bag.
 */
using System;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Contains a set of static method to query components via DI (RedundancyObject).
    /// Especially useful in cases where no constructor injection is possible.
    /// </summary>
    internal static partial class APEnvironment
    {
        /// <summary>
        /// Whichever property is read first triggers construction of the bag, so injection happens
        /// at that moment rather than when the type loads.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static PELTELOR.ElreVia.DeviceObject.IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager14 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        public static PELTELOR.ElreVia.LibManObject.ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        /// <summary>
        /// Returns the enumerable from the bag's multiple-instances provider rather than a single
        /// service.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }
    }
}
