/*
 * Gives the security agent one static place to reach shared host services: the engine, object and
 * online managers, the message service, the security manager, option and message storage, the main
 * frame form and new X.509 UI services. The first access to any member creates one DependencyBag,
 * whose constructor has the component model inject every provider. Each property then reads its
 * provider's current Value, so callers need no call order or setup of their own.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SecurityAgent
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy with a factory runs the bag constructor, and so the whole injection, only once and
        /// only on first use; it uses the default thread-safe mode, so concurrent first calls still
        /// build a single bag.
        /// </summary>
        static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });

        /// <summary>
        /// The bag is injected with Shared = true, so this returns the provider's shared instance
        /// rather than building a private one.
        /// </summary>
        public static IEngine2 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static IMessageServiceWithKeys2 MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static ISecurityManager3 SecurityMgr
        {
            get
            {
                return s_bag.Value.SecurityMgrProvider.Value;
            }
        }

        /// <summary>
        /// Calls the provider's Create on every call instead of reading a cached Value like the
        /// other members do.
        /// </summary>
        public static IX509UIService2 CreateX509UIService()
        {
            return s_bag.Value.X509UIServiceProvider.Create();
        }

        /// <summary>
        /// Gets the FrameForm as WinFormWrapper.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // Read through a proxy that is injected with its own attribute, not through a
            // single-instance provider.
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }
    }

    /// <summary>
    /// Every property is filled by the component model from its injection attribute, and no setter
    /// is called elsewhere in the shown code.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Currently no dispose mechanism implemented.")]
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Passing the runtime type lets the injector find the attributed properties declared on
        /// this class.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        /// <seealso cref="IDependencyInjectable.InjectionComplete"/>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine2> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager3> SecurityMgrProvider { get; private set; }

        /// <summary>
        /// Unlike the shared providers, this provider is bound to the specific type identified by
        /// the given GUID string.
        /// </summary>
        [InjectSpecificInstance("{91923381-2975-4DCB-96A8-C03F33467CEF}")]   // SecurityAgentTypeGuid
        public ISingleInstanceProvider<IX509UIService2> X509UIServiceProvider { get; private set; }

        /// <summary>
        /// Handle to the main frame window.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
        #endregion
    }
}
