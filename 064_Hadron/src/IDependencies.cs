/*
 * Gathers the environment services the assembly needs into one internal interface, so a consumer
 * takes a single object instead of many separate ones. Every member is get-only, so a holder can
 * read each service but cannot replace it through this interface.
 */
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Pous;
using CodeBase.CommonInterfaces;
using DeviceBinding;
using DeviceBinding.Mappings;
using NextoSet;
using Protocols.PreventModification;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Licensing;
using Evsatro.DiagramEditor.Wizard.IoConfiguration;

namespace Hadron
{
    internal interface IDependencies
    {       
        /// <summary>
        /// Members are listed alphabetically by type name; a new service added in that order keeps
        /// the list easy to scan.
        /// </summary>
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
