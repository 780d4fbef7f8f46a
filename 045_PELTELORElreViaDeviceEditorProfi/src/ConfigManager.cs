using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    /// <summary>
    /// Helpers to locate the root object of a device tree and the connector that makes a device a
    /// fieldbus slave.
    /// </summary>
    internal static class ConfigManager
    {
        internal static Guid GetPLCGuid(IDeviceManagerInfo masterInfo)
        {
            return GetPLCGuid(masterInfo.ProjectHandle, masterInfo.ObjectGuid);
        }

        /// <summary>
        /// Returns Guid.Empty when the object is missing, so two missing objects compare equal to
        /// each other.
        /// </summary>
        internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub hostStub = GetHostStub(projectHandle, objectGuid);
            if (hostStub != null)
            {
                return hostStub.ObjectGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Walks parent links up to the top-level object, which is treated as the owning
        /// controller. Returns null for Guid.Empty or an object that does not exist.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                while (mostub.ParentObjectGuid != Guid.Empty)
                {
                    mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mostub.ParentObjectGuid);
                }
                return mostub;
            }

            return null;
        }

        /// <summary>
        /// Returns the first child-role device connector whose slot actually holds a module, or
        /// null when none is plugged.
        /// </summary>
        internal static IConnector FindPBDeviceChildConnector(IDeviceManagerInfo deviceInfo)
        {
            foreach (IConnector con in deviceInfo.FindConnectors(ModuleTypeID.Device, ConnectorRole.Child))
            {
                if (CheckChildConnectorUsed(con))
                {
                    return con;
                }
            }

            return null;
        }

        /// <summary>
        /// A connector counts as used only if one of its slot adapters has a non-empty guid in its
        /// first module position; an empty module array means unused.
        /// </summary>
        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            foreach (IAdapter adapter in con.Adapters)
            {
                if (adapter is ISlotAdapter && adapter.Modules.Length > 0 && adapter.Modules[0] != Guid.Empty)
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal static class ModuleTypeID
    {
        internal static readonly int Device = 34;
        internal static readonly int Module = 37;
    }

    /// <summary>
    /// Provides easier access to system components, like the MessageService, the ObjectManager etc.
    /// </summary>
    internal static class APEnvironment
    {
        #region Private fields

        /// <summary>
        /// The bag with dependency injected references.
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the message service.
        /// </summary>
        /// <value>The message service.</value>
        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Gets the OnlineMgr.
        /// </summary>
        /// <value>The OnlineManager system instance.</value>
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager5 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        public static PELTELOR.ElreVia.DeviceObject.IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        /// <value>The object manager.</value>
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>The engine.</value>
        public static PELTELOR.ElreVia.Core.IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Gets the LanguageModelMgr.
        /// </summary>
        /// <value>The LanguageModel system instance.</value>
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        #endregion
    }

    /// <summary>
    /// Helper class which holds dependencies which will be injected by the dependency injection service provided through the singleton ComponentModel
    /// </summary>
    internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        #region Construction

        /// <summary>
        /// Injection runs in the constructor, so the provider properties are filled as soon as the
        /// bag exists.
        /// </summary>
        public DependencyBag()
        {
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #endregion

        #region IDependencyInjectable implementation

        /// <summary>
        /// Method will be called by component model when all system instances are injected and available.
        /// </summary>
        public void InjectionComplete()
        {

        }

        #endregion

        #region Injected dependencies

        /// <summary>
        /// Gets the provider of the OnlineManager.
        /// </summary>
        /// <value>The OnlineManager system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager5> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the DeviceManager.
        /// </summary>
        /// <value>The DeviceManager system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceManager> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the ObjectManager.
        /// </summary>
        /// <value>The ObjectManager system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the Engine.
        /// </summary>
        /// <value>The Engine system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the LanguageModelManager.
        /// </summary>
        /// <value>The LanguageModelManager system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Gets the provider of the MessageServiceWithKeys.
        /// </summary>
        /// <value>The MessageServiceWithKeys system instance provider.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        #endregion
    }
}
