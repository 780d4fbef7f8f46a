using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ToolBox;
using System;
using PELTELOR.ElreVia.Online;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Interface provides read and write access to a <see cref="ICFCImplementationObject"/>, selected pages and error messages.
    /// </summary>
    /// <remarks>
    /// It encapsulates all depencies to all components the CFC Editor needs to run. So having an implementation of this interface
    /// at hand (e.g. <see cref="CFCViewModel"/>) allows isolated testing.
    /// </remarks>
    internal interface IHost
    {
        #region CFCDocument

        /// <summary>
        /// This handle and guid identify the edited object; the monitoring visitor uses them to get
        /// the precompile context.
        /// </summary>
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }

        #region IEditControl-Proxis

        /// <summary>
        /// Returns whether the document may be changed at this point.
        /// </summary>
        bool AttemptToModify();

        #endregion

        ICFCImplementationObject ImplementationObject { get; }

        /// <summary>
        /// As <see cref="ImplementationObject"/>, but the visit has the possibility to create a copy of the implementation object where the page is excluded.
        /// </summary>
        /// <param name="includePage">If <c>true</c> the page of implementation object will be included, <c>false</c> will return an implementation where the page is missing.</param>
        /// <returns>A reduced copy of the current implementation object if possible</returns>
        ICFCImplementationObject GetReducedImplementationObject(bool includePage);

        /// <summary>
        /// As <see cref="ImplementationObject"/>, but for a given (non embedded diff view) editor.
        /// </summary>
        ICFCImplementationObject GetImplementationObjectFromEditor(IEditor editor);

        /// <summary>
        /// These specialised views of the implementation object may be unavailable for charts of
        /// other kinds.
        /// </summary>
        ICFCRoutingImplementationObject RoutingImplementationObject { get; }

        ICFCParameterImplementationObject ParameterImplementationObject { get; }

        /// <summary>
        /// The page ids currently selected in the editor; the setter changes that selection.
        /// </summary>
        long[] SelectedPageIds { get; set; }

        /// <summary>
        /// Supplies the online application and instance path that monitoring uses to resolve
        /// variables.
        /// </summary>
        OnlineState OnlineState { get; }

        #region ToolBox
        /// <summary>
        /// Begin and End calls pair up around actions that should undo together.
        /// </summary>
        void BeginCompoundAction();

        void EndCompoundAction();

        /// <summary>
        /// With structural changes flagged true by default, callers must pass false explicitly for
        /// actions that change only non-structural state.
        /// </summary>
        void PerformAction(IUndoableAction action, bool recordForUndo = true, bool restoreOldSelection = false, bool bStructuralChanges = true);

        /// <summary>
        /// Executes all undoable actions of the given command executor in one compound action.
        /// </summary>
        /// <param name="executor">The command executor with the undoable actions to execute.</param>
        /// <param name="bRecordForUndo">if <see langword="true"/> all actions can b recorded for later undo.</param>
        /// <param name="restoreOldSelection">if <see langword="true"/> the selection before execution will be restored thereafter. 
        ///     This makes those actions appear invariant to the current selection, such that undoing them works independently 
        ///     of what is currently selected.</param>
        void PerformActions(ICommandExecutor executor, bool bRecordForUndo, bool restoreOldSelection);
        #endregion
        #endregion // CFCDocument End

        // data objects used for transportation of implementation objects
        IDataObject CreateDataObject(ICFCItem[] items, string format);
        /// <summary>
        /// The format must match the one used in CreateDataObject for the items to be recovered.
        /// </summary>
        ICFCItem[] ExtractFromDataObject(IDataObject dataObject, string format);
        ItemType ToolBoxItemFromDataObject(IDataObject dataObject);

        ItemType SelectedToolBoxItem { get; }
        /// <summary>
        /// Everything is speciel when user inserts via command.
        /// </summary>
        ItemType InsertByCommandItem { get; set; }
        /// <summary>
        /// Holds text for input assistant calls started through a command; the string is empty or
        /// null otherwise.
        /// </summary>
        string InsertByCommandInputAssistantText { get; set; }
        IToolBoxItem GetToolBoxItemForType(ItemType itemType);
        /// <summary>
        /// The item text is optional and defaults to an empty string.
        /// </summary>
        Size GetPreviewSizeForItem(ItemType itemType, string itemText = "");
        ICFCCustomToolBoxItem SelectedCustomToolBoxItem { get; }
        void SelectPointerTool(bool considerCtrlKey);
        AdviseToRoutingMode AdviseRoutingMode { get; }
        Guid? SelectedGroup { get; set; }
        void RaiseSelectionChanged(CFCSelectionChangedEventArgs e);
        /// <summary>
        /// Returns the neutral counterpart of the implementation object, which monitoring prefers
        /// over the edited one.
        /// </summary>
        ICFCImplementationObject GetNeutralImplementationObject();
        /// <summary>
        /// Cached connection data must be cleared after changes that affect connections.
        /// </summary>
        void ClearConnectionCaches();
    }
}
