/*
 * Collects in one object the providers for services, editors and CFC item types. Each public
 * property has an injection attribute that says whether the dependency is shared and whether it is
 * optional, and the property's provider type matches that choice. The constructor asks
 * ComponentModel.Singleton to fill all the properties in one call. Apart from that, the class only
 * holds them and adds no logic.
 */
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Holds the providers of the services that APEnvironment hands on. The component model fills
    /// each provider property in the constructor.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Passes GetType(), the runtime type, so the attributes that are read belong to the object
        /// actually being built.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing remains to do after injection; the body is empty but must exist because
        /// IDependencyInjectable declares it.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true always goes with ISharedSingleInstanceProvider in this class, and
        /// non-shared entries with ISingleInstanceProvider. Setters are private, so no code outside
        /// the class can assign them directly, and nothing inside the class assigns them except
        /// through the injection call in the constructor.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The only member filled through InjectFrameForm; it holds an IWinFormWrapperProxy rather
        /// than a provider.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Not shared, so its type is ISingleInstanceProvider; like most entries, its attribute
        /// marks it as not optional.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        /// <summary>
        /// The diff viewers and editors for POUs, property accessors, methods, transitions and
        /// actions come in pairs, each pair as two separate non-shared, non-optional providers.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IPOUEmbeddedDiffViewer> POUEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IPOUEditor> POUEditorProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IPropertyAccessorEmbeddedDiffViewer> PropertyAccessorEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IPropertyAccessorEditor> PropertyAccessorEditorProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        /// <summary>
        /// Shared and not optional. Elsewhere in this project, the CFC code calls GetAllObjects,
        /// GetObjectToModify, SetObject and ExistsObject on APEnvironment.ObjectMgr.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ICFCEventWatcher> CFCEventWatcherProvider { get; private set; }

        /// <summary>
        /// CFCPreparedParameterHandler implements this interface and keeps its pending values in an
        /// instance field, so those values reach SavePreparedParameters only through the same
        /// instance; this provider is marked Shared.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ICFCPreparedParameterHandler> CFCPreparedParameterHandlerProvider { get; private set; }

        /// <summary>
        /// CFCCheckAndRepairConnections implements this interface and holds no fields, so any of
        /// its instances behaves the same way.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ICFCCheckAndRepairConnections> CFCCheckAndRepairConnectionsProvider { get; private set; }

        /// <summary>
        /// The archive writer and reader are separate non-shared providers, and neither is
        /// optional.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCEmbeddedDiffViewer> CFCEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Marked Optional = true, like BookmarkMgrProvider, OnlineUIServicesProvider,
        /// OnlineHelpServiceProviderProvider, LocalizationManagerProvider and both
        /// multiple-instance providers; every other attribute here says Optional = false.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IBPManager7> BPMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IAutoDeclareService4> AutoDeclareServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IAutoNameServiceProvider> AutoNameServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IBookmarkManager> BookmarkMgrProvider { get; private set; }

        /// <summary>
        /// Eleven properties share the type ISingleInstanceProvider&lt;ICFCElement&gt;: these nine
        /// and the two connection-mark providers further down. Within this class, only the property
        /// name tells them apart.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCInputElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCOutputElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCBoxElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCJumpElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCLabelElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCReturnElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCComposerElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCSelectorElementProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCCommentElementProvider { get; private set; }

        /// <summary>
        /// The input, output and in-out pin providers likewise share the type
        /// ISingleInstanceProvider&lt;ICFCPin&gt;.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCPin> CFCInputPinProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCPin> CFCOutputPinProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCPin> CFCInOutPinProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCText> CFCTextProvider { get; private set; }

        /// <summary>
        /// CFCCheckAndRepairConnections selects the items of this ICFCConnection type from a body's
        /// Items and removes the invalid ones.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCConnection> CFCConnectionProvider { get; private set; }

        /// <summary>
        /// Typed as ICFCParameter2; CFCPreparedParameterHandler looks parameters up as
        /// ICFCParameter and writes to their Value.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCParameter2> CFCParameterProvider { get; private set; }

        /// <summary>
        /// Together with the sink mark below, this brings the number of ICFCElement providers to
        /// eleven.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCSourceConnectionMarkProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCElement> CFCSinkConnectionMarkProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCPage> CFCPageProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCPoint> CFCPointProvider { get; private set; }

        /// <summary>
        /// Routing connections have their own ICFCRoutingConnection2 provider, separate from the
        /// plain ICFCConnection provider above and the monitoring connection provider below.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCRoutingConnection2> CFCRoutingConnectionProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCMonitoringConnection> CFCMonitoringConnectionProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCItemComparer> CFCItemComparerProvider { get; private set; }

        /// <summary>
        /// Shared and not optional, like the engine, language model and compiler version manager
        /// providers further on.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IMethodEmbeddedDiffViewer> MethodEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IMethodEditor> MethodEditorProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ISingleLineIECTextEditor11> SingleLineIECTextEditorProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ITransitionEmbeddedDiffViewer> TransitionEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ITransitionEditor> TransitionEditorProvider { get; private set; }

        /// <summary>
        /// CFCPreparedParameterHandler reads APEnvironment.Engine.Projects.PrimaryProject; the
        /// engine type offered here is the shared IEngine3.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        /// <summary>
        /// Diff support comes from three non-shared providers: ICFCDiff here, IDiffEngine3 next,
        /// and ICFCEmbeddedDiffViewer declared earlier.
        /// </summary>
        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCDiff> CFCDiffProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IDiffEngine3> DiffEngineProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IActionEmbeddedDiffViewer> ActionEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IActionEditor> ActionEditorProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ILanguageModelManager27> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Uses InjectMultipleInstances with the non-shared IMultipleInstancesProvider type and is
        /// marked optional.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICFCCustomToolBoxItemProvider> CFCCustomToolBoxItemProvidersProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCItemList> CFCItemListProvider { get; private set; }

        /// <summary>
        /// The shared counterpart of the entry above: InjectMultipleInstances with Shared = true,
        /// paired with ISharedMultipleInstancesProvider and also optional.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ICFCParamaterViewFactory> CFCParamaterViewFactoriesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IMonitoringUtilities> MonitoringUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCLanguageModelHelper> CFCLanguageModelHelperProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCProperty> CFCPropertyProvider { get; private set; }

        /// <summary>
        /// Online UI services, online help and the localization manager are all shared providers
        /// marked optional.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices4> OnlineUIServicesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpServiceProvider> OnlineHelpServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<ICFCOrderByDataFlowService> CFCOrderByDataFlowServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ICFCProcessValueService> CFCProcessValueServiceProvider { get; private set; }

        [InjectSingleInstance(Optional = false)]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider { get; private set; }

        /// <summary>
        /// The last four providers are all shared and none is optional.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IThemeService> ThemeServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = false)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }
    }
}
