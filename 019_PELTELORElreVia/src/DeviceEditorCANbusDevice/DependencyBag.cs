/*
 * Collects services from the component model into one object through attribute-driven injection.
 * The constructor hands the instance and its runtime type to the component model singleton, which
 * fills the attributed properties below. Each property holds a provider rather than the service
 * itself, so a caller reaches the service through that provider. Properties marked Shared use
 * shared provider interfaces and the others plain ones, while one property takes multiple
 * instances. InjectionComplete is the empty callback of IDependencyInjectable.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection is started from the constructor, so no separate call is needed after creating
        /// a DependencyBag.
        /// </summary>
        public DependencyBag()
        {
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        public void InjectionComplete()
        {
        }

        #endregion

        /// <summary>
        /// Setters are private, so these values are set only by the injection call, not by callers
        /// of the class.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<CANDeviceNotification> CANDeviceNotificationProvider {get;private set;}

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Without Shared, the property type is ISingleInstanceProvider instead of the shared
        /// variant.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// One of two Optional entries, along with the hidden-object adorners at the end.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IStandardCommand> ReplaceDeviceCmdProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<IDeviceDescriptionConverterFactory> EdsDeviceDescriptionConverterFactoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }
        
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }
        
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public ISingleInstanceProvider<ISingleLineIECTextEditor8> SingleLineIECTextEditorProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Uses the short attribute name through the imported namespace; it is the same
        /// InjectSingleInstance attribute as the others.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Frame form and active profile are injected as values through their own attributes, not
        /// through providers.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// Declared with InjectMultipleInstances and a multiple-instances provider type, unlike the
        /// single-instance entries above.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared=true, Optional = true)]
        public ISharedMultipleInstancesProvider<PELTELOR.ElreVia.Core.Objects.IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
    }
}
