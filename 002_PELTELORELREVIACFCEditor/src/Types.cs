using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCEditor
{
    #region Eventsupport
    #region Delegates / Eventhandler
    // Eventhandler for AfterEditCancelHandler
    public delegate void AfterEditCancelEventHandler(object sender, AfterEditCancelEventArgs e);

    /// <summary>
    /// This handler takes plain EventArgs and carries no data about the attributes.
    /// </summary>
    public delegate void AttributsChangedEventHanlder(object sender, System.EventArgs e);

    // Eventhandler for CFCConnected
    public delegate void CFCConnectedEventHandler(object sender, CFCConnectedEventArgs e);

    // Eventhandler for CFCItemTextChanged
    public delegate void CFCItemTextChangedEventHandler(object sender, CFCItemTextChangedEventArgs e);

    // Eventhandler for CFCItemsMoved
    public delegate void CFCItemsMovedEventHandler(object sender, CFCItemsMovedEventArgs e);
    //---------------------------------------------------------------------
    // Eventhandler for Inline monitoring
    public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
    //
    // Eventhandler for Begin,Ended, SnapshotPresent
    public delegate void EditDoneEventHandler(object sender, EventArgs e);

    // Eventhandler for ModificationsModifiedEvent
    public delegate void MessagesModifiedEventHandler(object sender, System.EventArgs e);

    // Eventhandler for SelectedPageIdChanged
    public delegate void SelectedPageIdChangedEventHandler(object sender, SelectedPageChangedEventArgs e);

    // Eventhandler for ShadowItemCreated
    public delegate void ShadowItemCreatedEventHandler(object sender, ShadowItemEventArgs e);

    #endregion
    #endregion

    #region Enums

    /// <summary>
    /// Fit type for printing
    /// </summary>
    public enum PrintFitMethod
    {
        /// <summary>
        /// Fit total area to page size
        /// </summary>
        Poster = 0,

        /// <summary>
        /// Fit one page's width and height
        /// </summary>
        Page
    }

    /// <summary>
    /// AdviseUser is the only non-default mode.
    /// </summary>
    public enum AdviseToRoutingMode : byte { None = 0, AdviseUser, DoNotAdviseUser = None }

    /// <summary>
    /// The values are single-bit flags, so directions can be combined; Full is all four bits
    /// together (0x1|0x2|0x4|0x8 = 0xF).
    /// </summary>
    internal enum LineShadowMode : byte
    {
        Above = 0x1,
        Below = 0x2,
        Left = 0x4,
        Right = 0x8,
        Full = 0xF,
    }
    /// <summary>
    /// None comes last, so its numeric value is 4, not 0.
    /// </summary>
    enum Direction { FromLeft, FromTop, FromRight, FromBottom, None }
    #endregion

    #region Interfaces
    /// <summary>
    /// Left and right objects may come from different projects, so each one is identified by its
    /// own project handle.
    /// </summary>
    public interface ICFCEmbeddedDiffViewer : IEmbeddedDiffViewer2
    {
        /// <summary>
        /// Initializes this instance of <see cref="ICFCEmbeddedDiffViewer"/>
        /// </summary>
        /// <param name="nLeftProjectHandle">Handle to current project that contains <paramref name="leftObjectGuid"/></param>
        /// <param name="leftObjectGuid">Id of object that should be shown left</param>
        /// <param name="nRightProjectHandle">Hanlde of other project that contains object that holds <paramref name="rightObjectGuid"/></param>
        /// <param name="rightObjectGuid">Id of object that should be shown right</param>
        /// <param name="bIgnoreWhitespace">If <c>true</c> whitespace characters will be ignored comparing the objects</param>
        /// <param name="bIgnoreComments">If <c>true</c> comments will be ignored comparing the objects</param>
        /// <param name="bIgnoreProperties">If <c>true</c> object properties like <see cref="ICFCInstance.ProductionType"/> will be ignored comparing the objects</param>
        /// <param name="stLeftLabel">objects title</param>
        /// <param name="stRightLabel">other objects title</param>
        /// <param name="implProvider">Provider to get the implementation object</param>
        void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ICFCImplementationObjectProvider implProvider);
    }

    /// <summary>
    /// Interface for an object that provides effective CFC implementation objec
    /// </summary>
    public interface ICFCImplementationObjectProvider
    {
        /// <summary>
        /// Returns the implementation object for the given object as the diff viewer's Initialize
        /// receives it through its provider.
        /// </summary>
        ICFCImplementationObject GetCFCImplementationObject(IObject obj);
    }
    /// <summary>
    /// interface for an object that provides a Test functionalty for the Cfc
    /// </summary>
    public interface ICFCEditorTester
    {
        /// <summary>
        /// For an complex element identified by its Id 
        /// Gets all ids of the added element(valid when elements are added) adds an moved pin at the end and invokes the move command
        /// after the moving the target is back
        /// </summary>
        /// <param name="elementId"> the Id of element to move the output from or input in</param>
        /// <param name="movedElementId">the Id of the element to be moved</param>
        /// <param name="targetElementId">the id of the element under the mouse when performing the action</param>
        /// <param name="addAtLastInput">add target connection id is the last input</param>
        /// <param name="addAtLastOutput"> add target connection id is the last output</param>
        /// <param name="targetIDAfterInsert">the id of element after it moves back</param>
        void MoveInputOrOutputOfComplexElement(long elementId, long movedElementId, long targetElementId, bool addAtLastInput, bool addAtLastOutput, out long targetIDAfterInsert);
        /// <summary>
        /// Get the colors of all CFCitems as PaintColorItems
        /// </summary>
        PaintColorItems GetColors();
        /// <summary>
        /// Get the current CFCViewModel
        /// </summary>
        ICFCViewModel GetViewModel();
        /// <summary>
        /// Get the GfxControl from the current CFCViewmodel
        /// </summary>
        CFCGfxEdControl GetEdControl();
        /// <summary>
        /// The following members expose editor commands and handlers so that tests can drive them
        /// directly.
        /// </summary>
        ICFCText GetTextForPin(ICFCPin pin);
        void ReloadPageSelectionAdapter();
        /// <summary>
        /// Gets the page defaults
        /// </summary>
        bool GetPageDefaults(out int defaultHeight, out int defaultWidth, out int defaultMargin);
        /// <summary>
        /// insert cfc element via command and not via toolbox
        /// </summary>
        void CmdInsertItemByCommand(ItemType itemType);
        void CmdLaunchInputAssistantFromCommand(bool withEnEno);
        bool CmdNegate();
        bool CmdResetPins();
        void OnTextCellTextChanged(object sender, GfxCellTextChangedEventArgs e);
        /// <summary>
        /// Both ref strings may be updated by the handler and come back to the caller.
        /// </summary>
        void TextCellTextChangedHandleInput(ICFCElement element, Rectangle oldBounds, ref string stExpressionForAutoDeclare, ref string stPreselectedType);
        void CmdSelectEverythingBelow(Point mousePositionInGrid, long[] selection);
    }

    /// <summary>
    /// interface for cfc item properties
    /// </summary>
    internal interface IParameterTreeNode : ITreeTableNode
    {
        /// <summary>
        /// compare with other iParameterTreeNode
        /// </summary>
        int CompareTo(IParameterTreeNode otherNode, int sortColumn);

        /// <summary>
        /// get the childnodes
        /// </summary>
        IList<IParameterTreeNode> ChildNodes { get; }
    }
    #endregion

    #region ICFCRoutedViewModel Interface
    /// <summary>
    /// Routing view model additions; both insert methods return null when no object is inserted,
    /// and "???" is the default text.
    /// </summary>
    interface ICFCRoutedViewModel : ICFCViewModel
    {
        int GridSize { get; }
        /// <summary>
        /// selected items of page
        /// </summary>
        long[] SelectedItems { get; }
        CFCGfxEdControl Control { get; }
        void ClearSelectedItems();
        /// <summary>
        /// The primary text of the inserted connection mark is returned through the out parameter.
        /// </summary>
        long? InsertNewRoutedSourceConnMarkObject(Point pointControl, string stType, out ICFCText primaryText, string stText = "???");
        long? InsertNewRoutedSinkConnMarkObject(Point pointControl, ICFCRoutedConnMarkGlobVarDecl glbConnMarkVar, long nConnectedSourceId, out ICFCText primaryText, string stText = "???");
    }
    #endregion

    /// <summary>
    /// Marker interface for actions which affect multiple pages.
    /// </summary>
    internal interface IPageAffectedAction
    {
        /// <summary>
        /// Ids of all pages that an action touches, so that multi-page actions can be recognised.
        /// </summary>
        long[] AffectedPageIds { get; }
    }

    /// <summary>
    /// This type of timeout, for routed CFCs specific
    /// </summary>
    enum TimeoutType
    {
        /// <summary>
        /// The timeout applies either to one connection or to the whole routing run.
        /// </summary>
        SingleConnection = 0,
        WholeRouting = 1
    }
}
