using System;
using _3SCore = PELTELOR.ElreVia.Core;
using _3SComponentModel = PELTELOR.ElreVia.Core.ComponentModel;

namespace MasterTool
{
    /// <summary>
    /// Static singletons providing easy access to the common application instances.
    /// </summary>
    internal static class AP
    {
        #region Public Members

        /// <summary>
        /// Gets the dependency container of the application.
        /// </summary>
        public static IDependencies Deps
        { 
            // The first read of any member builds Dependencies, and through it the DependencyBag.
            // The parameterless Lazy constructor makes creation thread-safe, so only one instance
            // is ever built.
            get { return LazyDeps.Value; } 
        }

        /// <summary>
        /// Provides unchecked access to the command manager of the engine.
        /// </summary>
        public static _3SCore.ICommandManager2 CommandMgr
        { 
            // The cast is not checked. If the engine's command manager does not implement
            // ICommandManager2, this throws an InvalidCastException.
            get { return (_3SCore.ICommandManager2)Deps.Engine.CommandManager; } 
        }

        /// <summary>
        /// Provides access to the primary project.
        /// </summary>
        public static _3SCore.IProject PrimaryProject
        { 
            get { return Deps.Engine.Projects.PrimaryProject; } 
        }

        #endregion

        #region Implementation

        /// <summary>
        ///  Thread-safe lazy dependencies container.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        /// <summary>
        /// Thread-safe bag providing the dependencies for the dependency container.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        /// <remarks>
        /// This class gives access to the public properties of the dependency bag.
        /// </remarks>
        private class Dependencies : IDependencies
        {
            /// <summary>
            /// Gets the engine.
            /// </summary>
            public _3SCore.IEngine2 Engine
            { 
                // Nothing is cached here. Each read goes back to the bag, whose first access runs
                // the injection, and then asks the shared provider for its instance.
                get { return LazyBag.Value.EngineProvider.Value; } 
            }

            /// <summary>
            /// Gets the frame form.
            /// </summary>
            public _3SCore.Views.IWinFormWrapper FrameForm
            { 
                get { return LazyBag.Value.FrameFormProxy.FrameForm; } 
            }

            /// <summary>
            /// Gets the message storage.
            /// </summary>
            public _3SCore.Messages.IMessageStorage MessageStorage
            { 
                get { return LazyBag.Value.MessageStorageProvider.Value; } 
            }

            /// <summary>
            /// Gets the option storage.
            /// </summary>
            public _3SCore.Options.IOptionStorage OptionStorage
            { 
                get { return LazyBag.Value.OptionStorageProvider.Value; } 
            }
        }

        /// <remarks>
        /// This class provides the heavy lifting required to initialize instances at start up.
        /// </remarks>
        private class DependencyBag : _3SComponentModel.IDependencyInjectable
        {
            /// <summary>
            /// Injection runs in the constructor so the Lazy only hands out a bag whose providers
            /// are already assigned. The private setters are filled by the component model.
            /// </summary>
            public DependencyBag()
            {
                _3SComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            /// <summary>
            /// The engine.
            /// </summary>
            [_3SComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
            public _3SComponentModel.ISharedSingleInstanceProvider<_3SCore.IEngine2> EngineProvider { get; private set; }

            /// <summary>
            /// The frame form.
            /// </summary>
            [_3SComponentModel.InjectFrameForm]
            public _3SComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }

            /// <summary>
            /// The message storage.
            /// </summary>
            [_3SComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
            public _3SComponentModel.ISharedSingleInstanceProvider<_3SCore.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

            /// <summary>
            /// The option storage.
            /// </summary>
            [_3SComponentModel.InjectSingleInstance(Shared = true, Optional = false)]
            public _3SComponentModel.ISharedSingleInstanceProvider<_3SCore.Options.IOptionStorage> OptionStorageProvider { get; private set; }

            /// <summary>
            /// IDependencyInjectable requires this method. No work is needed here because consumers
            /// read the providers only when a property is accessed.
            /// </summary>
            public void InjectionComplete()
            {
                // Do nothing
            }
        }
        #endregion
    }
}
