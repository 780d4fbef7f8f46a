/*
 * Gives the recipe plug-in static access to its services. The first read of any member creates one
 * DependencyBag, and the component model injects that bag's providers. Every later read returns
 * the Value of the matching provider. CreatePersistentVariable works differently: each call goes
 * through a provider's Create.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Gives access to the services injected into this plug-in.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with its default mode builds the bag once even when threads race on first access,
        /// and later reads reuse it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ILibraryLoader LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IObjectManager7 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static ILanguageModelManager30 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Injected as optional; null when no online UI is there.
        /// </summary>
        public static IOnlineUIServices OnlineUIMgrOrNull
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IPersistentVariable CreatePersistentVariable()
        {
            // Uses the one provider declared without Shared and calls Create rather than reading
            // Value.
            return s_bag.Value.PersistentVariableProvider.Create();
        }
    }
}
