using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Pous;
using CodeBase.CommonInterfaces;
using DeviceBinding;
using DeviceBinding.Mappings;
using NextoSet;
using Protocols.PreventModification;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Licensing;
using Evsatro.DiagramEditor.Wizard.IoConfiguration;

namespace Hadron
{
    /// <summary>
    /// Services the extension reads from one place; every member is get-only, so implementations
    /// supply them once.
    /// </summary>
    internal interface IDependencies
    {       
        IBehavioralHooks BehavioralHooks { get; }
        IDeviceAdapterFactory DeviceAdapterFactory { get; }
        IDeviceEditorWrapperFactory DeviceEditorWrapperFactory { get; }
        IEngine10 Engine { get; }
        IEventManager EventMgr { get; }
        IIoConfigurationVickieFactory IoConfigurationVickieFactory { get; }
        ILanguageModelManager LanguageModelMgr { get; }
        ILicenseFeatures LicenseFeatures { get; }
        IMappingVariableFactory MappingVariableFactory { get; }
        IMessager Messager { get; }
        INextoSetRepository NextoSetRepo { get; }
        IObjectManager8 ObjectMgr { get; }
        IOnlineManager OnlineMgr { get; }
        IPouHelper PouHelper { get; }
        IPreventObjectModification PreventObjectModification { get; }        
    }
}
