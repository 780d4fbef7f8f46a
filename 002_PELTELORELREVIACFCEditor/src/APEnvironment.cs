/*
 * Gives the CFC editor static access to its services, element factories and type GUIDs, all
 * reached through one lazily built DependencyBag. Every member first reads s_bag.Value, so the
 * first access to any member constructs the bag, and later accesses reuse it. Properties return a
 * provider's Value, and Create methods call the provider's Create on each invocation. Element
 * factories are paired with TypeGuid properties read from the same provider, so a created element
 * and its GUID come from one source. The class holds no other state and needs no setup call before
 * use.
 */
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TransitionEditor;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Provides easy access to all services that are required in the CFC-Editor
    /// </summary>
    static class APEnvironment
    {

        #region artificial services

        public static IMessageServiceWithKeys MessageService
        {
            // Each getter goes through s_bag.Value, so touching this or any other member of the
            // class can be the point where DependencyBag is constructed.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // This is the one member that reads a proxy's FrameForm instead of a provider's Value
            // or Create, so the form is fetched from the proxy on every access.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IUndoManager CreateUndoMgr()
        {
            // Calls Create on the provider on every call; callers should keep the returned undo
            // manager rather than call this again and expect the same object back.
            return s_bag.Value.UndoMgrProvider.Create();
        }

        public static IPOUEmbeddedDiffViewer CreatePOUEmbeddedDiffViewer()
        {
            return s_bag.Value.POUEmbeddedDiffViewerProvider.Create();
        }

        public static IPOUEditor CreatePOUEditor()
        {
            return s_bag.Value.POUEditorProvider.Create();
        }

        public static IPropertyAccessorEmbeddedDiffViewer CreatePropertyAccessorEmbeddedDiffViewer()
        {
            return s_bag.Value.PropertyAccessorEmbeddedDiffViewerProvider.Create();
        }

        public static IPropertyAccessorEditor CreatePropertyAccessorEditor()
        {
            return s_bag.Value.PropertyAccessorEditorProvider.Create();
        }

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        public static IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        /// <summary>
        /// Returns the provider's Value. Unlike the Create methods, it does not call a factory on
        /// each access.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ICFCEventWatcher CFCEventWatcher
        {
            get { return s_bag.Value.CFCEventWatcherProvider.Value; }
        }

        public static ICFCPreparedParameterHandler CFCPreparedParameterHandler
        {
            get { return s_bag.Value.CFCPreparedParameterHandlerProvider.Value; }
        }

        public static ICFCCheckAndRepairConnections CFCCheckAndRepairConnections
        {
            get { return s_bag.Value.CFCCheckAndRepairConnectionsProvider.Value; }
        }

        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        public static IChangeForceValueService CreateChangeForceValueService()
        {
            return s_bag.Value.ChangeForceValueServiceProvider.Create();
        }

        public static ICFCEmbeddedDiffViewer CreateCFCEmbeddedDiffViewer()
        {
            return s_bag.Value.CFCEmbeddedDiffViewerProvider.Create();
        }

        public static IMessageStorage2 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// Returns the provider's Value unchecked; this getter does no null test, so any test is
        /// left to the caller.
        /// </summary>
        public static IBPManager7 BPMgrOrNull
        {
            get { return s_bag.Value.BPMgrProvider.Value; }
        }

        /// <summary>
        /// The interface number in the return type, such as the 4 in IAutoDeclareService4, comes
        /// from the provider; this method only passes the result through.
        /// </summary>
        public static IAutoDeclareService4 CreateAutoDeclareService()
        {
            return s_bag.Value.AutoDeclareServiceProvider.Create();
        }

        public static IAutoNameServiceProvider CreateAutoNameServiceProvider()
        {
            return s_bag.Value.AutoNameServiceProviderProvider.Create();
        }

        /// <summary>
        /// Passes the provider's Value through without a check, like BPMgrOrNull.
        /// </summary>
        public static IBookmarkManager BookmarkMgrOrNull
        {
            get { return s_bag.Value.BookmarkMgrProvider.Value; }
        }
        #endregion

        #region Creatable with Guid

        /*CFCElement*/

        public static ICFCElement CreateCFCInputElement()
        {
            // Input elements come from the same provider that CFCInputElementTypeGuid reads, which
            // keeps the created object and the GUID for its type tied to one provider.
            return s_bag.Value.CFCInputElementProvider.Create();
        }

        public static Guid CFCInputElementTypeGuid
        {
            // Reads TypeGuid from the provider without creating an element, so a caller can
            // compare GUIDs without a new instance.
            get { return s_bag.Value.CFCInputElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCOutputElement()
        {
            // Output elements follow the same Create and TypeGuid pairing as input elements.
            return s_bag.Value.CFCOutputElementProvider.Create();
        }

        public static Guid CFCOutputElementTypeGuid
        {
            get { return s_bag.Value.CFCOutputElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCBoxElement()
        {
            // Box elements follow the same Create and TypeGuid pairing.
            return s_bag.Value.CFCBoxElementProvider.Create();
        }

        public static Guid CFCBoxElementTypeGuid
        {
            get { return s_bag.Value.CFCBoxElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCJumpElement()
        {
            // Jump and label elements each have their own provider and GUID, so a jump and a label
            // can be told apart by TypeGuid.
            return s_bag.Value.CFCJumpElementProvider.Create();
        }

        public static Guid CFCJumpElementTypeGuid
        {
            get { return s_bag.Value.CFCJumpElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCLabelElement()
        {
            return s_bag.Value.CFCLabelElementProvider.Create();
        }

        public static Guid CFCLabelElementTypeGuid
        {
            get { return s_bag.Value.CFCLabelElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCReturnElement()
        {
            // Return elements use the same Create and TypeGuid pairing.
            return s_bag.Value.CFCReturnElementProvider.Create();
        }

        public static Guid CFCReturnElementTypeGuid
        {
            get { return s_bag.Value.CFCReturnElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCComposerElement()
        {
            // Composer and selector elements each come from a separate provider with its own
            // TypeGuid.
            return s_bag.Value.CFCComposerElementProvider.Create();
        }

        public static Guid CFCComposerElementTypeGuid
        {
            get { return s_bag.Value.CFCComposerElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCSelectorElement()
        {
            return s_bag.Value.CFCSelectorElementProvider.Create();
        }

        public static Guid CFCSelectorElementTypeGuid
        {
            get { return s_bag.Value.CFCSelectorElementProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCCommentElement()
        {
            // Comment elements are created and identified like the other element kinds.
            return s_bag.Value.CFCCommentElementProvider.Create();
        }

        public static Guid CFCCommentElementTypeGuid
        {
            get { return s_bag.Value.CFCCommentElementProvider.TypeGuid; }
        }

        /*CFCPin*/

        public static ICFCPin CreateCFCInputPin()
        {
            // The pin factories have no TypeGuid properties here. Input, output and in-out pins
            // are told apart only by the factory that created them.
            return s_bag.Value.CFCInputPinProvider.Create();
        }

        public static ICFCPin CreateCFCOutputPin()
        {
            return s_bag.Value.CFCOutputPinProvider.Create();
        }

        public static ICFCPin CreateCFCInOutPin()
        {
            return s_bag.Value.CFCInOutPinProvider.Create();
        }

        /*CFCText*/

        public static ICFCText CreateCFCText()
        {
            // Text, connection and parameter factories also come without a paired TypeGuid.
            return s_bag.Value.CFCTextProvider.Create();
        }

        /*Connection*/

        public static ICFCConnection CreateCFCConnection()
        {
            return s_bag.Value.CFCConnectionProvider.Create();
        }

        /*Parameter*/

        public static ICFCParameter2 CreateCFCParameter()
        {
            return s_bag.Value.CFCParameterProvider.Create();
        }

        /*Connection Mark*/

        public static ICFCElement CreateCFCSourceConnectionMark()
        {
            // Connection marks return ICFCElement like the other elements and have TypeGuid
            // properties, so a source mark and a sink mark differ only by provider and GUID.
            return s_bag.Value.CFCSourceConnectionMarkProvider.Create();
        }

        public static Guid CFCSourceConnectionMarkTypeGuid
        {
            get { return s_bag.Value.CFCSourceConnectionMarkProvider.TypeGuid; }
        }

        public static ICFCElement CreateCFCSinkConnectionMark()
        {
            return s_bag.Value.CFCSinkConnectionMarkProvider.Create();
        }

        public static Guid CFCSinkConnectionMarkTypeGuid
        {
            get { return s_bag.Value.CFCSinkConnectionMarkProvider.TypeGuid; }
        }

        /*Page*/

        public static ICFCPage CreateCFCPage()
        {
            // Pages, points, routing connections and monitoring connections each get a new Create
            // call on every invocation.
            return s_bag.Value.CFCPageProvider.Create();
        }

        /*Point*/

        public static ICFCPoint CreateCFCPoint()
        {
            return s_bag.Value.CFCPointProvider.Create();
        }

        /*RoutingConnection*/

        public static ICFCRoutingConnection2 CreateCFCRoutingConnection()
        {
            return s_bag.Value.CFCRoutingConnectionProvider.Create();
        }

        /*MonitoringConnection*/

        public static ICFCMonitoringConnection CreateCFCMonitoringConnection()
        {
            return s_bag.Value.CFCMonitoringConnectionProvider.Create();
        }

        /*Comparer*/

        public static ICFCItemComparer CreateCFCItemComparer()
        {
            // The item comparer is created anew through Create on every call, not read from a
            // shared Value.
            return s_bag.Value.CFCItemComparerProvider.Create();
        }
        #endregion
        #region createtable with itf

        public static IOptionStorage OptionStorage
        {
            // Option storage is read as a Value, in the same way as the engine and the language
            // model manager further down.
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IMethodEmbeddedDiffViewer CreateMethodEmbeddedDiffViewer()
        {
            return s_bag.Value.MethodEmbeddedDiffViewerProvider.Create();
        }

        public static IMethodEditor CreateMethodEditor()
        {
            return s_bag.Value.MethodEditorProvider.Create();
        }

        public static ISingleLineIECTextEditor11 CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }

        public static ITransitionEmbeddedDiffViewer CreateTransitionEmbeddedDiffViewer()
        {
            return s_bag.Value.TransitionEmbeddedDiffViewerProvider.Create();
        }

        public static ITransitionEditor CreateTransitionEditor()
        {
            return s_bag.Value.TransitionEditorProvider.Create();
        }

        public static IEngine3 Engine
        {
            // Engine, LanguageModelMgr and CompilerVersionMgr return the provider's Value without
            // calling a factory.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ICFCDiff CreateCFCDiff()
        {
            return s_bag.Value.CFCDiffProvider.Create();
        }

        public static IDiffEngine3 CreateDiffEngine()
        {
            return s_bag.Value.DiffEngineProvider.Create();
        }

        public static IActionEmbeddedDiffViewer CreateActionEmbeddedDiffViewer()
        {
            return s_bag.Value.ActionEmbeddedDiffViewerProvider.Create();
        }

        public static IActionEditor CreateActionEditor()
        {
            return s_bag.Value.ActionEditorProvider.Create();
        }

        public static ILanguageModelManager27 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        #endregion

        #region Creatable igt

        public static IEnumerable<ICFCCustomToolBoxItemProvider> CreateCFCCustomToolBoxItemProviders()
        {
            // Returns the enumerable that Create produces; this code does not say whether it is
            // lazy or materialised, so enumerating it twice may call the providers again.
            return s_bag.Value.CFCCustomToolBoxItemProvidersProvider.Create();
        }

        public static ICFCItemList CreateCFCItemList()
        {
            return s_bag.Value.CFCItemListProvider.Create();
        }

        public static IEnumerable<ICFCParamaterViewFactory> CFCParamaterViewFactories
        {
            // Unlike the toolbox item providers, the parameter view factories come from Value, not
            // from a Create call.
            get { return s_bag.Value.CFCParamaterViewFactoriesProvider.Value; }
        }

        public static IMonitoringUtilities MonitoringUtilities
        {
            get { return s_bag.Value.MonitoringUtilitiesProvider.Value; }
        }

        public static IToolTipService2 CreateToolTipService()
        {
            return s_bag.Value.ToolTipServiceProvider.Create();
        }

        public static ICFCLanguageModelHelper CreateCFCLanguageModelHelper()
        {
            return s_bag.Value.CFCLanguageModelHelperProvider.Create();
        }

        /*Property*/
        public static ICFCProperty CreateCFCProperty()
        {
            // CFC properties pair Create with TypeGuid, like the elements.
            return s_bag.Value.CFCPropertyProvider.Create();
        }

        public static Guid CFCPropertyTypeGuid
        {
            get { return s_bag.Value.CFCPropertyProvider.TypeGuid; }
        }
        #endregion

        #region Added by us

        public static IOnlineUIServices4 OnlineUIServicesOrNull
        {
            // This getter and the ones for the online help provider and the localization manager
            // return Value without a null test, leaving that test to the caller.
            get { return s_bag.Value.OnlineUIServicesProvider.Value; }
        }

        public static IOnlineHelpServiceProvider OnlineHelpServiceProviderOrNull
        {
            get { return s_bag.Value.OnlineHelpServiceProviderProvider.Value; }
        }

        public static ICFCOrderByDataFlowService CreateCFCOrderByDataFlowService()
        {
            return s_bag.Value.CFCOrderByDataFlowServiceProvider.Create();
        }

        public static ILocalizationManager LocalizationManagerOrNull
        {
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        /*CFC Process value service*/

        public static ICFCProcessValueService CFCProcessValueService
        {
            // The process value service is read as a Value, not built by Create.
            get { return s_bag.Value.CFCProcessValueServiceProvider.Value; }
        }

        /*GVL-Object*/
        public static IGVLObject CreateGVLObject()
        {
            // A GVL object is created through the provider on every call.
            return s_bag.Value.GVLObjectProvider.Create();
        }

        public static IThemeService ThemeService
        {
            get { return s_bag.Value.ThemeServiceProvider.Value; }
        }

        #endregion Added by us

        #region From CFCEditor.Plugin20

        public static ILMServiceProvider LMServiceProvider
        {
            // These getters return provider Values like the other properties.
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        public static IObjectManagerUtilities3 ObjectMgrUtilities
        {
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }

        public static ILanguageModelUtilities2 LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }
        #endregion

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses thread-safe ExecutionAndPublication mode, so the
        /// DependencyBag constructor runs at most once even when threads race. If it throws, Lazy
        /// caches the exception and rethrows it on every later access to any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
