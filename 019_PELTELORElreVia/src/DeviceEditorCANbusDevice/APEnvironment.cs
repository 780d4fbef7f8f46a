/*
 * Gives the CAN device editor static access to shared services through one lazily built
 * DependencyBag, which is created on the first access to any member and reused after that.
 * Properties return the value a provider holds, so repeated reads go to the same provider value.
 * Methods named Create or TryCreate call the provider's Create on every call instead.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    static class APEnvironment
    {
        #region DependencyBag configuration
        /// <summary>
        /// The Lazy wrapper delays building the bag until a member is first used. With this
        /// constructor overload, Lazy uses its default thread-safe mode, so concurrent first
        /// accesses still produce a single bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        /// <summary>
        /// Read through the bag's profile information rather than through a provider's Value.
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        public static CANDeviceNotification CANDeviceNotification => s_bag.Value.CANDeviceNotificationProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// Fetched through a proxy object on every read, not taken from a provider's Value.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        public static IObjectFactory CreateDeviceObjectFactory() => s_bag.Value.DeviceObjectFactoryProvider.Create();

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IDeviceDescriptionConverterFactory CreateEdsDeviceDescriptionConverterFactory() => s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.Create();

        /// <summary>
        /// Reads the type Guid from the provider without calling Create, so no converter factory is
        /// built.
        /// </summary>
        public static Guid EdsDeviceDescriptionConverterFactoryTypeGuid => s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.TypeGuid;

        public static IEngine8 Engine => s_bag.Value.EngineProvider.Value;

        public static IStandardCommand TryCreateReplaceDeviceCmd() => s_bag.Value.ReplaceDeviceCmdProvider.Create();

        public static ILanguageModelManager25 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        public static IDeviceRepository7 DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

        public static IInputAssistantService CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder() => s_bag.Value.IntelliSenseBuilderProvider.Create();

        public static ISingleLineIECTextEditor8 CreateSingleLineIECTextEditor() => s_bag.Value.SingleLineIECTextEditorProvider.Create();

        /// <summary>
        /// Every member below goes through s_bag.Value, so the first one used builds the whole bag.
        /// </summary>
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;
        #endregion
    }
}
