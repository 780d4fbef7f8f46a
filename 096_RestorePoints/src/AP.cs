using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectArchive;
using System;

namespace RestorePoints
{
    /// <summary>
    /// Single access point for engine services resolved through the plugin framework; nothing is
    /// resolved until a member is first read.
    /// </summary>
    internal static class AP
    {
        // ALWAYS use always AP.Deps instead of Ap.Engine etc.!
        // 🛈 HOW TO USE: In any class or method write AP.Deps.<Type> (press TAB) :
        // This will cause the ElreVia engine to create an instance of your wanted type automatically and pass it's value.
        // For more guidance follow our programming guidelines at http://help.elrevia.com
        public static IDependencies Deps => LazyDeps.Value;

        // Here you can add shortcuts for frequently used interface functions, e.g.:
        public static ICommandManager12 CommandMgr => (ICommandManager12)Deps.Engine?.CommandManager;
        /// <summary>
        /// Unlike CommandMgr, this throws if the engine is unavailable, because Engine is not
        /// null-checked here.
        /// </summary>
        public static IFrame18 Frame => (IFrame18)Deps.Engine.Frame;
        /// <summary>
        /// Null when no project is open, so callers that use its Handle assume an open project.
        /// </summary>
        public static IProject PrimaryProject => Deps.Engine.Projects.PrimaryProject;

        #region Plugin Dependencies

        // Use the Plugin Framework API to acquire instances injected! 
        // Dependencies are injected (for details see the programming guidelines).

        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();
        /// <summary>
        /// The bag is created once on first use, and its constructor triggers injection, so every
        /// property below reads the same injected providers.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        /// <summary>
        /// Each member reads the shared bag on every access instead of caching the resolved
        /// instance.
        /// </summary>
        private class Dependencies : IDependencies
        {
            public IEngine10 Engine => AP.LazyBag.Value.EngineProvider.Value;

            /// <summary>
            /// The frame form proxy is optionally injected, so this can fail before the main window
            /// exists.
            /// </summary>
            public IWinFormWrapper FrameForm => AP.LazyBag.Value.FrameFormProxy.FrameForm;

            public IMessageServiceWithKeys MessageServiceWithKeys => AP.LazyBag.Value.MessageServiceWithKeysProvider.Value;

            public IObjectManager ObjectMgr => AP.LazyBag.Value.ObjectMgrProvider.Value;

            public IOnlineManager14 OnlineMgr => AP.LazyBag.Value.OnlineMgrProvider.Value;

            /// <summary>
            /// A fresh archive service is created on every call because its provider is not shared.
            /// </summary>
            public IProjectArchiveService CreateProjectArchiveService()
            {
                return AP.LazyBag.Value.ProjectArchiveServiceProvider.Create();
            }
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection runs inside the constructor, so the providers are filled before the
                // Lazy hands out the bag.
                ComponentModel.Singleton.InjectDependencies(this, this.GetType());
            }

            /// <summary>
            /// Shared providers return the same engine-wide instance; a missing one fails injection
            /// because Optional is false.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

            [InjectFrameForm] // always optional
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceWithKeysProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = false)]
            public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

            /// <summary>
            /// Bound to one specific implementation by its type GUID and created per request.
            /// </summary>
            [InjectSpecificInstance("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}", Shared = false, Optional = false)]
            public ISingleInstanceProvider<IProjectArchiveService> ProjectArchiveServiceProvider { get; private set; }

            /// <summary>
            /// Nothing to do after injection; the providers are only read lazily later.
            /// </summary>
            public void InjectionComplete() { }
        }

        #endregion
    }


    /// <summary>
    /// Emulates required properties of the engine interface for DI repository
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// The members Dependencies implements, so call sites stay independent of the bag and its
        /// providers.
        /// </summary>
        IEngine10 Engine { get; }
        IMessageServiceWithKeys MessageServiceWithKeys { get; }
        IObjectManager ObjectMgr { get; }
        IOnlineManager14 OnlineMgr { get; }
        IWinFormWrapper FrameForm { get; }
        IProjectArchiveService CreateProjectArchiveService();
    }
}
