/*
 * Works out the drag-and-drop effect and the replacement hint for items dragged over the editor
 * canvas, builds hover tooltips, and moves the selection from an element to its matching
 * connection marks. Each kind of drag data has its own entry method: navigator data, declaration
 * data and plain strings. An entry method finds the cell under the cursor, checks for a connection
 * line at the grid point and looks up identifier info. It then hands off to narrower methods that
 * set dea.Effect and call UpdateReplacementHint. ProcessMouseHover picks a button, watch box or
 * cell; its helpers set the tooltip text and the X and Y of _toolTipRectangle, and
 * ProcessMouseHover then sizes that rectangle from the measured text and shows or hides _toolTip.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using IPreCompileContext = PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Adapter between GfxEd library and CFC implementation
    /// </summary>
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        #region Highlighting/subProcess cells
        /// <summary>
        /// Sets the drag and drop effects sub process pin cells handle target synchronized text cell.
        /// </summary>
        /// <param name="targetCell">The target cell.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="bCtrlPressed">if set to <c>true</c> [b control pressed].</param>
        /// <param name="bLink">if set to <c>true</c> [b link].</param>
        /// <param name="bMove">if set to <c>true</c> [b move].</param>
        /// <param name="ptEnd">The pt end.</param>
        private void SetDragDropEffectsSubProcessPinCellsHandleTargetSynedTextCell(GfxCell targetCell, CFCPinCell cell, bool bCtrlPressed,
            ref bool bLink, ref bool bMove, ref Point ptEnd)
        {
            // targetCell must be a CFCSynEdTextCell, because the cast throws for any other cell.
            // Its ItemId is looked up in this Host's implementation object.
            ICFCItem item = Host.ImplementationObject.Find(((CFCSynEdTextCell)targetCell).ItemId);
            if (item is ICFCText)
            {
                // Only a text item that is bound to a pin goes on. In every other case bLink,
                // bMove and ptEnd keep the values the caller passed in.
                ICFCPin connected = Common.GetPinForText(item as ICFCText);
                if (connected != null)
                {
                    GfxCell targetPinCell = GetCellForItem(connected.Id);
                    // ptEnd, returned by reference, is the connected pin cell's absolute location
                    // moved half a grid right and down. For example, GridSize 10 and location
                    // (100, 40) give (105, 45).
                    ptEnd = targetPinCell.AbsoluteLocation;
                    ptEnd.Offset(GridSize / 2, GridSize / 2);

                    // The source pin is resolved in the drag source's host, not in Host, because
                    // the dragged pin cell belongs to the object the drag started from.
                    ICFCPin source =
                        DragAndDropHelper.Singleton.DnDSourceHost.ImplementationObject.Find(cell.ItemId) as ICFCPin;

                    ICFCPin target = connected;

                    Debug.Assert(source != null);
                    Debug.Assert(target != null);

                    // This is worked out before the link test but is only used by the move test
                    // below.
                    bool isSourceConnected = Common.IsConnected(Host.ImplementationObject, source);
                    // The exclusive-or is true when exactly one of the two pins is an output. An
                    // output source over an input target gives true ^ false, so the drop links.
                    // Two inputs or two outputs give false. Holding Ctrl always skips linking.
                    if ((((source.Direction == PinDirection.Output) ^ (target.Direction == PinDirection.Output)) &&
                        !bCtrlPressed))
                    {
                        bLink = true;
                        return;
                    }

                    // A move needs four things: both cells share a parent, Ctrl is held, the
                    // source is already connected in Host's object, and both pins have the same
                    // direction. Neither flag is ever reset to false, so the caller's starting
                    // values stay unless a branch sets them.
                    if (targetCell.Parent == cell.Parent && bCtrlPressed && isSourceConnected &&
                        source.Direction == target.Direction)
                    {
                        bMove = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the drag and drop effects sub process pin cells handle pages.
        /// </summary>
        /// <param name="pointCanvasNoGrid">The point canvas no grid.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="bLink">if set to <c>true</c> [b link].</param>
        private void SetDragDropEffectsSubProcessPinCellsHandlePages(Point pointCanvasNoGrid, CFCPinCell cell,
            ref bool bLink)
        {
            // In this variant the dragged pin is resolved in Host itself, so a pin from another
            // host yields null and neither margin test runs.
            ICFCPin source = Host.ImplementationObject.Find(cell.ItemId) as ICFCPin;

            if (source != null &&
                (source.Direction == PinDirection.Input || source.Direction == PinDirection.InternalInput))
            {
                // This is the left page-margin strip, starting three grid rows down. With GridSize
                // 10, margin width 50 and page height 600, it is Rectangle(0, 30, 50, 570),
                // covering y 30 to 599. An Input or InternalInput pin dropped there links.
                Rectangle rc = new Rectangle(0, 3 * GridSize, _pageMarginWidth, _pageSize.Height - 3 * GridSize);
                if (rc.Contains(pointCanvasNoGrid))
                {
                    bLink = true;
                    return;
                }
            }

            // The directions are exclusive, so the return above only skips a test that could not
            // match anyway.
            if (source != null && source.Direction == PinDirection.Output)
            {
                // Output pins use the mirrored strip on the right edge. A page width of 800 with
                // margin 50 gives x from 750 to 799.
                Rectangle rc = new Rectangle(_pageSize.Width - _pageMarginWidth, 3 * GridSize, _pageMarginWidth,
                    _pageSize.Height - 3 * GridSize);
                if (rc.Contains(pointCanvasNoGrid))
                {
                    bLink = true;
                }
            }
        }
        #endregion

        #region DragEnter
        /// <summary>
        /// Processes the navigator data.
        /// </summary>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="pointGrid">The point grid.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsProcessNavigatorData(Point pointCanvas, Point pointGrid, DragEventArgs dea)
        {
            // Any exception while reading the data object or resolving the identifier falls to the
            // catch, which refuses the drop.
            try
            {
                string ident;
                int line;
                Guid guid;
                IPreCompileContext pcc;
                var targetCell = Control.GetCellAt(pointCanvas);
                // This fills the identifier text, the line, the guid and a precompile context from
                // the navigator data object, for this editor's ObjectGuid.
                Common.GetSelectionFromNavigatorDataObject(dea.Data, Host.ObjectGuid, out ident, out line, out guid,out pcc);


                if (pcc == null)
                {
                    // When the data object carried no context, one is looked up by the guid. pcc
                    // can still be null after this, and then iis below becomes null.
                    APEnvironment.LanguageModelMgr.FindSignature(guid, out pcc);
                }
                IIdentifierInfo[] iis =
                    pcc == null
                        ? null
                        : pcc.GetIdentifierInfo(guid, ident);

                // Runs before the identifier check and fills src and dest only when pointGrid lies
                // on a connection. The result is handed down for the connection-insert test.
                bool isConnectionLine = GetConnectionPinsAtGridPoint(pointGrid, out var src, out var dest);

                // Exactly one identifier info is needed. A missing, unresolved or ambiguous name
                // refuses the drop.
                if (iis == null || iis.Length != 1)
                {
                    dea.Effect = DragDropEffects.None;
                    return;
                }

                SetDragDropEffectsSubProcessNavigatorData(targetCell, pointCanvas, isConnectionLine, iis, src, dest, dea);
            }
            catch
            {
                dea.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Sets the drag and drop effects sub process navigator data.
        /// </summary>
        /// <param name="targetCell">The target cell.</param>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="isConnectionLine">if set to <c>true</c> [is connection line].</param>
        /// <param name="identifierInfos">The identifier infos.</param>
        /// <param name="src">The source pin.</param>
        /// <param name="dest">The destination pin.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsSubProcessNavigatorData(GfxCell targetCell, Point pointCanvas,
            bool isConnectionLine, IIdentifierInfo[] identifierInfos, ICFCPin src, ICFCPin dest, DragEventArgs dea)
        {
            // Over empty canvas the only check is whether the identifier may be dragged. The hint
            // is cleared in either case, since nothing would be replaced.
            if (targetCell == null && !isConnectionLine)
            {
                if (IsDraggingAllowed(identifierInfos[0]))
                {
                    dea.Effect = DragDropEffects.Copy;
                }
                else
                {
                    dea.Effect = DragDropEffects.None;
                }
                // Point.Empty, ItemType.Unknown and null form the call that removes any
                // replacement hint shown earlier during the same drag.
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }
            var theIdentifier = identifierInfos[0];
            if (!IsDraggingAllowed(theIdentifier))
            {
                dea.Effect = DragDropEffects.None;
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }
            // From here on the identifier is known to be allowed, and only its item type decides
            // what it may replace.
            SetDragDropEffectsSubSubProcessNavigatorData(targetCell, pointCanvas, isConnectionLine, theIdentifier, src, dest, dea);
        }


        /// <summary>
        /// Sets the drag and drop effects sub sub process navigator data.
        /// </summary>
        /// <param name="targetCell">The target cell.</param>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="isConnectionLine">if set to <c>true</c> [is connection line].</param>
        /// <param name="theIdentifier">The identifier information.</param>
        /// <param name="src">The source pin.</param>
        /// <param name="dest">The destination pin.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsSubSubProcessNavigatorData(GfxCell targetCell, Point pointCanvas,
            bool isConnectionLine, IIdentifierInfo theIdentifier,
            ICFCPin src, ICFCPin dest, DragEventArgs dea)
        {
            string signature;
            // The last argument is false here and true in the declaration path. signature is
            // filled but not used by this method.
            var type = DetermineType(theIdentifier, out signature, false);

            // && binds tighter than ||, so exactly three pairings match: a box on a box element,
            // an input variable on an input element, and an output variable on an output element.
            // A match shows a replacement hint at the cursor for that cell.
            if (targetCell is CFCBoxElementCell && type == ItemType.BoxElement || targetCell is CFCInputElementCell &&
                type == ItemType.InVariable || targetCell is CFCOutputElementCell && type == ItemType.OutVariable)
            {
                dea.Effect = DragDropEffects.Copy;
                UpdateReplacementHint(pointCanvas, type, targetCell);
                return;
            }

            // A connection line accepts the identifier only if TestInsertIntoConnection approves
            // it between src and dest. The hint then marks a RoutedConnectionMark at the cursor.
            if (isConnectionLine)
            {
                if (TestInsertIntoConnection(theIdentifier, src, dest))
                {
                    dea.Effect = DragDropEffects.Copy;
                    UpdateReplacementHint(pointCanvas, ItemType.RoutedConnectionMark, null);
                    return;
                }

                dea.Effect = DragDropEffects.None;
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }
            // Any other cell, pin cells included, refuses navigator data. This differs from the
            // declaration path, which lets an untyped identifier be dropped onto pins.
            dea.Effect = DragDropEffects.None;
            UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
        }

        /// <summary>
        /// Processes the declaration data.
        /// </summary>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="pointGrid">The point grid.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsProcessDeclarationData(Point pointCanvas, Point pointGrid, DragEventArgs dea)
        {
            try
            {
                string varAsText;
                int line;
                Guid guid;
                IPreCompileContext pcc;
                int port;
                OnlineState osToAdd;
                // Unlike the navigator path there is no fallback lookup here. A null pcc throws on
                // the next line, and the catch sets None.
                Common.GetSelectionFromDataObject(dea.Data, out varAsText, out line, out guid, out pcc, out port, out osToAdd);
                IIdentifierInfo[] iis = pcc.GetIdentifierInfo(guid, varAsText);

                if (iis.Length != 1)
                {
                    dea.Effect = DragDropEffects.None;
                    return;
                }

                var targetCell = Control.GetCellAt(pointCanvas);

                bool isConnectionLine = GetConnectionPinsAtGridPoint(pointGrid, out var src, out var dest);
                // Empty canvas accepts declaration data with Copy without calling
                // IsDraggingAllowed, unlike the navigator path.
                if (targetCell == null && !isConnectionLine)
                {
                    dea.Effect = DragDropEffects.Copy;
                    UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                    return;
                }
                var identifierInfo = iis[0];
                SetDragDropEffectsSubProcessDeclarationData(targetCell, pointCanvas, isConnectionLine, identifierInfo, src, dest, dea);
            }
            catch
            {
                dea.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Sets the drag and drop effects sub process declaration data.
        /// </summary>
        /// <param name="targetCell">The target cell.</param>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="isConnectionLine">if set to <c>true</c> [is connection line].</param>
        /// <param name="theIdentifier">The identifier.</param>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsSubProcessDeclarationData(GfxCell targetCell, Point pointCanvas, bool isConnectionLine, IIdentifierInfo theIdentifier,
            ICFCPin src, ICFCPin dest, DragEventArgs dea)
        {

            string signature;
            // Passing true here can give ItemType.Unknown, and the checks below accept that type
            // on input, output and pin cells.
            ItemType type = DetermineType(theIdentifier, out signature, true);

            if (targetCell is CFCBoxElementCell && type == ItemType.BoxElement)
            {
                dea.Effect = DragDropEffects.Copy;
                UpdateReplacementHint(pointCanvas, type, targetCell);
                return;
            }

            // An input element accepts an InVariable or an Unknown type. The hint is always drawn
            // as InVariable, so an untyped identifier is previewed as an input variable.
            if (targetCell is CFCInputElementCell)
            {
                if (type == ItemType.InVariable || type == ItemType.Unknown)
                {
                    dea.Effect = DragDropEffects.Copy;
                    UpdateReplacementHint(pointCanvas, ItemType.InVariable, targetCell);
                    return;
                }
            }

            if (targetCell is CFCOutputElementCell)
            {
                if (type == ItemType.OutVariable || type == ItemType.Unknown)
                {
                    dea.Effect = DragDropEffects.Copy;
                    UpdateReplacementHint(pointCanvas, ItemType.OutVariable, targetCell);
                    return;
                }
            }

            // Checked after the element cells and before pin cells, so a connection line at the
            // point beats a pin cell under the cursor.
            if (isConnectionLine)
            {
                if (TestInsertIntoConnection(theIdentifier, src, dest))
                {
                    dea.Effect = DragDropEffects.Copy;
                    UpdateReplacementHint(pointCanvas, ItemType.RoutedConnectionMark, null);
                    return;
                }

                dea.Effect = DragDropEffects.None;
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }

            // A pin cell is only a valid target when the type is Unknown. A typed identifier over
            // a pin falls through to None.
            var targetPinCell = targetCell as CFCPinCell;
            if (targetPinCell != null && type == ItemType.Unknown)
            {
                SetDragDropEffectsSubProcessPinCellTarget(targetPinCell, pointCanvas, dea);
                return;
            }

            dea.Effect = DragDropEffects.None;
            UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
        }
        /// <summary>
        /// Sets the drag and drop effects sub process pin cell target.
        /// </summary>
        /// <param name="targetPinCell">The target pin cell.</param>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsSubProcessPinCellTarget(CFCPinCell targetPinCell, Point pointCanvas, DragEventArgs dea)
        {
            // Copy is set before the direction is checked. A pin that is neither input nor output
            // keeps Copy but gets no hint update.
            dea.Effect = DragDropEffects.Copy;
            ICFCPin pin = Host.ImplementationObject.Find(targetPinCell.ItemId) as ICFCPin;
            if (pin.Direction == PinDirection.Input || pin.Direction == PinDirection.InternalInput)
            {
                // The input-pin hint sits one whole pin width left of the cursor, and the
                // output-pin hint sits half a width to the right. With the cursor at (200, 80) and
                // a width of 20, they land at (180, 80) and (210, 80).
                var position = new Point(
                                    pointCanvas.X - targetPinCell.Width,
                                    pointCanvas.Y);
                UpdateReplacementHint(position, ItemType.InputPin, null);
                return;
            }
            if (pin.Direction == PinDirection.Output)
            {
                var position = new Point(
                                    pointCanvas.X + targetPinCell.Width / 2,
                                    pointCanvas.Y);
                UpdateReplacementHint(position, ItemType.OutputPin, null);
                return;
            }
        }

        /// <summary>
        /// Processes the string data.
        /// </summary>
        /// <param name="pointCanvas">The point canvas.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsProcessStringData(Point pointCanvas, DragEventArgs dea)
        {
            var cell = Control.GetCellAt(pointCanvas);

            // The string is read from the drag data and split into a name to declare and a
            // resolved type.
            string clipboardString = (string)dea.Data.GetData(typeof(string));
            IType variableType;
            var toDeclare = Common.GetVariableToDeclare(clipboardString, out variableType);
            // For a name with no resolved type, the string must scan as a single token that is not
            // a keyword. The first read must not be a keyword, and a second read that returns
            // anything other than TokenType.NULL rejects the string.
            if (!String.IsNullOrEmpty(toDeclare) && variableType == null)
            {
                var scanner = APEnvironment.LanguageModelMgr.CreateScanner(clipboardString, false,
                    false, false, false);
                IToken token;
                if (scanner.GetNext(out token) == TokenType.Keyword ||
                    scanner.GetNext(out token) != TokenType.NULL)
                {
                    dea.Effect = DragDropEffects.None;
                    return;
                }
                SetDragDropEffectsSubProcessStringData(cell, dea);
            }
            else if (!string.IsNullOrEmpty(toDeclare) && cell is CFCPinCell)
            {
                dea.Effect = DragDropEffects.Copy;
            }
            else if (variableType != null)
            {
                // A type whose class is LibDef is accepted only over empty canvas. Any cell under
                // the cursor refuses it.
                if (variableType.Class == TypeClass.LibDef && cell == null)
                {
                    dea.Effect = DragDropEffects.Copy;
                }
                else
                {
                    dea.Effect = DragDropEffects.None;
                }
            }
            else
            {
                dea.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Sets the drag and drop effects sub process string data.
        /// </summary>
        /// <param name="hoveredCell">The hovered cell.</param>
        /// <param name="dea">The dea.</param>
        private void SetDragDropEffectsSubProcessStringData(GfxCell hoveredCell, DragEventArgs dea)
        {
            // A text cell is accepted only when it belongs to an input or output element. Any
            // other text cell returns without setting Effect, so the effect set before this call
            // stays.
            if (hoveredCell is CFCSynEdTextCell)
            {
                var textCell = hoveredCell as CFCSynEdTextCell;
                if (textCell.Parent is CFCInputElementCell || textCell.Parent is CFCOutputElementCell)
                {
                    dea.Effect = DragDropEffects.Copy;
                    return;
                }
            }
            else if (hoveredCell is CFCInputElementCell || hoveredCell is CFCOutputElementCell ||
                     hoveredCell is CFCPinCell)
            {
                dea.Effect = DragDropEffects.Copy;
            }
            else
            {
                dea.Effect = DragDropEffects.None;
            }
        }
        #endregion

        /// <summary>
        /// Handles an element dragged within this editor onto a connection line. A null
        /// selectedCell only clears the hint.
        /// </summary>
        private void SetDragDropEffectsSubProcessDragSingleItem(Point pointCanvas, Point pointGrid, DragEventArgs dea, CFCBoxElementCell selectedCell)
        {
            if (selectedCell == null)
            {
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }
            bool isConnectionLine = GetConnectionPinsAtGridPoint(pointGrid, out var src, out var target);

            ICFCElement element = Host.ImplementationObject.Find(selectedCell.ItemId) as ICFCElement;
            
            IIdentifierInfo[] iis = null;
            IIdentifierInfo theIdentifier = null;
            if (element != null)
            {
                var pcc = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
                if (pcc != null)
                {
                    // Reads the text that follows all pin texts. For example, an element with 2
                    // inputs and 1 output uses Texts[3]. That text is resolved to identifier info,
                    // and the first entry is used.
                    var textIndex = element.Inputs.Count + element.Outputs.Count;
                    ICFCText innerText = element.Texts[textIndex] as ICFCText;
                    iis = pcc.GetIdentifierInfo(Host.ObjectGuid, innerText.Text);
                    theIdentifier = iis != null && iis.Length > 0 ? iis[0] : null;
                }
            }

            // Only an element with no connections of its own may be inserted into a connection.
            // The drop is a Move, not a Copy, because the element already exists.
            if (isConnectionLine && element != null && theIdentifier != null && !Common.CheckHasElementAnyConnection(Host.ImplementationObject, element))
            {
                if (TestInsertIntoConnection(theIdentifier, src, target))
                {
                    dea.Effect = DragDropEffects.Move;
                    UpdateReplacementHint(pointCanvas, ItemType.RoutedConnectionMark, null);
                    return;
                }
                dea.Effect = DragDropEffects.None;
                UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
                return;
            }
            // In every other case the hint is cleared and dea.Effect is left as it was.
            UpdateReplacementHint(Point.Empty, ItemType.Unknown, null);
        }

        #region public interface ICFCViewModel
        /// <summary>
        /// Handles the current statement changed.
        /// </summary>
        /// <param name="currentPositionId">The current position id.</param>
        internal void HandleCurrentStatementChanged(long currentPositionId)
        {
            // The new position is stored before the repaint so that the repaint can use it.
            CurrentPositionId = currentPositionId;
            Control.Repaint();
        }
        /// <summary>
        /// Processes the undelayed mouse hover.
        /// </summary>
        /// <returns><c>true</c> if the tooltip has to be updated.</returns>
        private bool ProcessUndelayedMouseHover()
        {
            // Returns true only when the cursor first enters an expanded watch box that is not yet
            // marked as hovered.
            var triggerTooltipUpdate = false;

            // mouse monitoring...
            if (InlineMonitoring != null)
            {
                // calc mouse pos
                var mpp = Control.PointToClient(Cursor.Position);
                // The cursor goes from screen coordinates to client coordinates and then to canvas
                // coordinates, which are the ones the watch boxes use.
                var mpc = Control.PointToCanvas(mpp);

                // hovering?
                bool isShortened;
                var hover = InlineMonitoring.GetWatchBoxAt(mpc, out isShortened);
                if (hover != null)
                {
                    // The flag is tested before it is set. Repeated calls over the same box
                    // therefore return true only once, while IsHoovered is still false.
                    if (!hover.IsHoovered && hover.IsExpanded)
                    {
                        // update tooltip when entering watchbox
                        triggerTooltipUpdate = true;
                    }
                    hover.IsHoovered = true;
                }
            }
            return triggerTooltipUpdate;
        }

        /// <summary>
        /// Processes the mouse hover.
        /// </summary>
        private void ProcessMouseHover()
        {
            // Stays false unless a branch below finds tooltip text. The finally block uses it to
            // hide the tooltip, so an early return or an exception also hides it.
            bool showToolTip = false;
            try
            {
                Point screenPnt = System.Windows.Forms.Control.MousePosition;
                // The scroll offsets are added before mapping to client coordinates, so the button
                // bounds are tested against scrolled coordinates. With a vertical scroll of 100
                // and the cursor at client y 50, scrollClientPnt.Y is 150.
                screenPnt.Y += Control.VerticalScroll.Value;
                screenPnt.X += Control.HorizontalScroll.Value;
                // clientPnt is not shifted for scrolling. It drives the canvas hit test and where
                // the tooltip is placed.
                Point clientPnt = Control.PointToClient(Cursor.Position);
                Point scrollClientPnt = Control.PointToClient(screenPnt);
                Point canvasPnt = Control.PointToCanvas(clientPnt);
                CFCCell cell = Control.GetCellAt(canvasPnt) as CFCCell;

                string toolTipText = String.Empty;

                if (ExplicitRoutingButtonBounds.Contains(scrollClientPnt))
                {
                    // The routing button's tooltip shows how many connections the routing table
                    // reports as colliding.
                    toolTipText = String.Format(Strings.CollisionsDetectedText, _routingTable.GetCollisionConnectionIds().Count().ToString());
                    _toolTipRectangle = new Rectangle(clientPnt.X, clientPnt.Y, 0, 0);
                    showToolTip = true;
                }
                else if (ToggleNamespaceVisibilityButtonBounds.Contains(scrollClientPnt))
                {
                    // When Host is not a CFCEditor, the value stays false and the tooltip offers
                    // to hide namespaces.
                    bool HideNamespaces = false;
                    CFCEditor editor = Host as CFCEditor;
                    if (editor != null)
                    {
                        HideNamespaces = editor.HideNamespaces;
                    }
                    toolTipText = HideNamespaces ? Strings.ToggleNamespaceVisibilityShow : Strings.ToggleNamespaceVisibilityHide;
                    _toolTipRectangle = new Rectangle(clientPnt.X, clientPnt.Y, 0, 0);
                    showToolTip = true;
                }
                else if (cell == null)
                {
                    // Empty canvas can still have a watch box under the cursor. The helper sets
                    // showToolTip only when it finds one with text.
                    toolTipText = this.ProcessMouseHoverProcessMonitoring(canvasPnt, ref showToolTip);
                }
                else
                {

                    ICFCItem item = Host.ImplementationObject.Find(cell.ItemId);

                    // Returning here leaves showToolTip false, so the finally block hides any
                    // earlier tooltip.
                    if (item == null)
                        return;
                    IPreCompileContext pcc = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
                    if (pcc == null)
                        return;

                    toolTipText = ProcessMouseHoverProcessCell(item, pcc, cell, ref showToolTip);
                }

                // The helpers set the rectangle's X and Y. Its width and height are always
                // replaced by the measured text size, and the tooltip is shown 16 pixels below the
                // rectangle's top.
                if (showToolTip)
                {
                    using (Graphics gr = Control.CreateGraphics())
                    {
                        Size sz = gr.MeasureString(toolTipText, Control.Font).ToSize();
                        _toolTipRectangle.Width = sz.Width;
                        _toolTipRectangle.Height = sz.Height;
                    }
                    _toolTip.Show(toolTipText, Control, _toolTipRectangle.X, _toolTipRectangle.Y + 16);
                }
            }
            catch
            {
            }
            finally
            {
                // Runs after every path, including an exception. It hides the tooltip and empties
                // the rectangle whenever nothing is to be shown.
                if (!showToolTip)
                {
                    _toolTip.Hide(Control);
                    _toolTipRectangle = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Process mouse hover to identify cursor over monitor field and determine tooltip text.
        /// </summary>
        /// <param name="pointCanvas">The current position on the canvas.</param>
        /// <param name="bShowTooltip">
        /// Set to true if the mouse is above a monitor field with a tooltip text.
        /// </param>
        /// <returns></returns>
        private string ProcessMouseHoverProcessMonitoring(Point pointCanvas, ref bool bShowTooltip)
        {
            string toolTipText = String.Empty;

            // check for watch hovering    
            if (this.InlineMonitoring != null)
            {
                bool shortened;
                WatchBox watch = this.InlineMonitoring.GetWatchBoxAt(pointCanvas, out shortened);
                if (watch != null)
                {
                    // The full value string is passed only for a shortened watch box, so the
                    // tooltip shows what the box cuts off. Otherwise null is passed.
                    toolTipText =
                        APEnvironment.CreateToolTipService().CreateWatchBoxToolTip(watch.OnlineVarRef,
                        watch.VarRef,
                        (watch.IsShortened ? watch.ValueString : null));
                    if (toolTipText != String.Empty)
                    {
                        // The rectangle is placed over the watch box in control coordinates.
                        // ProcessMouseHover later replaces its size with the measured text size.
                        _toolTipRectangle =
                            new Rectangle(
                                Control.PointToControl(watch.Location).X,
                                Control.PointToControl(watch.Location).Y,
                                watch.Size.Width, watch.Size.Height);

                        bShowTooltip = true;
                    }
                }
            }

            return toolTipText;
        }

        /// <summary>
        /// Processes mouse hover to determine tooltip text.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="pcc">The precompile context.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="bShowTooltip">if set to <c>true</c> a tooltip should be to be shown at the mouse position.</param>
        /// <returns></returns>
        private string ProcessMouseHoverProcessCell(ICFCItem item, IPreCompileContext pcc, CFCCell cell, ref bool bShowTooltip)
        {
            string toolTipText = string.Empty;
            ItemInfo ii = null;
            // Item info depends on the item kind. Pins and texts always get info, but an
            // ICFCElement8 gets info only when IsRoutedOver2Editors is true. Other items leave ii
            // null.
            if (item is ICFCPin)
            {
                ii = Common.GetItemInfoForPin(pcc, (ICFCPin)item, Host.ObjectGuid, Host.ProjectHandle);
            }
            else if (item is ICFCText)
            {
                ii = Common.GetItemInfoForText(pcc, (ICFCText)item, Host.ObjectGuid, Host.ProjectHandle);
            }
            else if (item is ICFCElement8 &&
                (item as ICFCElement8).IsRoutedOver2Editors)
            {
                ii = Common.GetItemInfoForRoutedConnectionMark(pcc, (ICFCElement8)item, Host.ObjectGuid, Host.ProjectHandle);
            }
            // Message indications win over item info. If one is found, bShowTooltip becomes true
            // and the item-info branch below is skipped.
            if (!bShowTooltip && Host is CFCEditor && (Host as CFCEditor).MessageIndicationController.MessageIndications.Count > 0)
            {
                toolTipText = ProcessMouseHoverProcessMessageIndication(item, cell, ref bShowTooltip);
            }

            if (ii != null && !bShowTooltip)
            {
                _toolTipRectangle = Control.RectangleToControl(cell.AbsoluteBounds);
                toolTipText = DetermineToolTipText(ii, cell);
                bShowTooltip = true;
            }

            return toolTipText;
        }

        /// <summary>
        /// Processes the mouse hover and checks if there is a message indication.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="bShowTooltip">if set to <c>true</c> a tooltip should be to be shown at the mouse position.</param>
        private string ProcessMouseHoverProcessMessageIndication(ICFCItem item, CFCCell cell, ref bool bShowTooltip)
        {
            string toolTipText = string.Empty;

            // The indication is looked up by the id of the element that owns the hovered item.
            // Hovering any pin or text of that element shows the element's message. An item
            // without an owner gets empty text.
            if (item.OwningList != null && item.OwningList.Owner != null)
            {
                ICFCItem owner = item.OwningList.Owner as ICFCItem;
                if (owner != null)
                {
                    // The caller has already checked that Host is a CFCEditor, so this cast is not
                    // null.
                    var mi = (Host as CFCEditor).MessageIndicationController.GetMessageIndication(owner.Id);
                    if (mi != null)
                    {
                        _toolTipRectangle = Control.RectangleToControl(cell.AbsoluteBounds);
                        toolTipText = DetermineToolTipText(mi.Text, cell);
                        bShowTooltip = true;
                    }
                }
            }
            return toolTipText;
        }

        /// <summary>
        /// Generates comment for tooltip based on item info.
        /// </summary>
        /// <param name="ii">The item info.</param>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private string DetermineToolTipText(ItemInfo ii, CFCCell cell)
        {
            // A null item info gives empty text, without passing through the text-cell adaptation.
            if (ii == null)
            {
                return string.Empty;
            }
            return AdaptToolTipText(ii.Info, cell);
        }

        private string DetermineToolTipText(string infoText, CFCCell cell)
        {
            return AdaptToolTipText(infoText, cell);
        }

        /// <summary>
        /// Prepends the full text of a shortened text cell to the tooltip text.
        /// </summary>
        /// <param name="originalText">The tooltip text.</param>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private string AdaptToolTipText(string originalText, CFCCell cell)
        {
            string text = originalText;
            CFCSynEdTextCell textCell = cell as CFCSynEdTextCell;
            // A text cell counts as shortened when its DisplayText is shorter than its Text. The
            // full text is then put in front on its own line. For example, Text
            // "MotorSpeedSetpoint" with info "INT" becomes "MotorSpeedSetpoint", a newline, then
            // "INT".
            if (textCell != null && textCell.DisplayText != null && textCell.DisplayText.Length < textCell.Text.Length)
            {
                text = textCell.Text + Environment.NewLine + text;
            }
            return text;
        }
        #endregion

        /// <summary>
        /// Annotation: Is only called if exactly one element is selected, othwise no reaction.
        /// </summary>
        private void SelectConnectedOutputPinSinkConnectionMark()
        {
            _updateCount = 0;
            ICFCElement element = null;

            if (element == null)
            {
                // Looks for exactly one selected element with outputs while
                // ConnectionMarkExecutor.Is() returns true. A second match clears element and
                // stops the search, so nothing is selected.
                foreach (long selectedItem in SelectedItems)
                {
                    ICFCItem item = Host.ImplementationObject.Find(selectedItem);
                    
                    if (item is ICFCElement && ConnectionMarkExecutor.Is())
                    {
                        ICFCElement newElement = item as ICFCElement;
                        if (newElement.Outputs.Count > 0)
                        {
                            if (element == null)
                            {
                                element = newElement;
                            }
                            else
                            {
                                element = null;
                                break;
                            }
                        }
                    }
                }
            }

            if (element != null)
            {
                // The element's first text names the sink. The one source connection mark with
                // that name is looked up, and null means there is nothing to select.
                string textSink = (element.Texts[0] as ICFCText).Text;
                bool invalidName;
                ICFCItem item = Common.GetSourceConnectionMark(Host.ImplementationObject, textSink, null, out invalidName);

                if (item != null)
                {
                    //markiere eindeutige connection-mark in der Zeichenfläche
                    ICFCElement2 element2 = item as ICFCElement2;
                    Debug.Assert(element2 != null);

                    
                    GfxCell cell;
                    // Without a page selection, the mark's cell is selected in place and the
                    // existing selection is kept. With a page selection, the view switches to the
                    // mark's page, deselects everything, and then selects the mark.
                    if (Host.SelectedPageIds == null)
                    {
                        // Aktive Seite nicht wechseln.
                        cell = GetCellForItem(((ICFCItem)element2).Id);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        Control.EnsureVisible(cell);
                    }
                    else
                    {
                        // Aktive Seite wechseln.
                        long pageId = element2.OwningPageId;
                        // The cell is looked up only after the page switch. It can still be null,
                        // which is checked before selecting it.
                        Host.SelectedPageIds = new long[] { pageId };
                        cell = GetCellForItem(((ICFCItem)element2).Id);
                        if (cell != null)
                        {
                            DeselectAll();
                            cell.Selected = true;
                            Control.EnsureVisible(cell);
                        }
                    }    
                }
            }
        }

        private void SelectConnectedInputPinsSourceConnectionMark()
        {
            _updateCount = 0;
            ICFCElement element = null;

            if (element == null)
            {
                // Same search as for outputs, but over elements with inputs. A second match
                // returns at once.
                foreach (long selectedItem in SelectedItems)
                {
                    ICFCItem item = Host.ImplementationObject.Find(selectedItem);
         
                    if (item is ICFCElement && ConnectionMarkExecutor.Is())
                    {
                        ICFCElement newElement = item as ICFCElement;
                        if (newElement.Inputs.Count > 0)
                        {
                            if (element == null)
                            {
                                element = newElement;
                            }
                            else
                            {
                                element = null;
                                return;
                            }
                        }
                    }
                }
            }

            if (element != null)
            {
                // Bei mehreren Quellen wird zunächst die aktive Seite beibehalten.
                // Bei erfolgreicher Selektion wird die dann die Seite einer Quelle aktiv.
                // Falls keine derartige Seite aktiv ist, wird die Seite einer Quelle aktiv.
                bool bAllUnsuccessful = true;
                // True only while the first mark is handled. Only that first mark is scrolled into
                // view, and in page mode only that first mark is selected after the page switch.
                // Later marks in page mode are skipped.
                bool bOnlyActivateOfSide = true;

                string text = (element.Texts[0] as ICFCText).Text;
                foreach (var item in Common.GetSinkConnectionMarks(Host.ImplementationObject, text))
                {
                    //markiere eindeutige connection-mark in der Zeichenfläche
                    ICFCElement2 element2 = item as ICFCElement2;
                    Debug.Assert(element2 != null);

                    // The selection is cleared once, just before the first mark. In the mode
                    // without pages, every mark found then ends up selected together. If no marks
                    // are found, the selection is left alone.
                    if (bAllUnsuccessful)
                    {
                        DeselectAll();
                        bAllUnsuccessful = false;
                    }
                    GfxCell cell;
                    if (Host.SelectedPageIds == null)
                    {
                        // Aktive Seite nicht wechseln.
                        cell = GetCellForItem(((ICFCItem)element2).Id);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        if (bOnlyActivateOfSide)
                        {
                            Control.EnsureVisible(cell);
                        }
                    }
                    else
                    {
                        if (bOnlyActivateOfSide)
                        {
                            // Aktive Seite wechseln.
                            long pageId = element2.OwningPageId;
                            Host.SelectedPageIds = new long[] { pageId };
                            cell = GetCellForItem(((ICFCItem)element2).Id);
                            if (cell != null)
                            {
                                cell.Selected = true;
                                Control.EnsureVisible(cell);
                            }
                        }
                    }
                    if (bOnlyActivateOfSide)
                    {
                        //falls OnlyActivateOfSide gesetzt war
                        bOnlyActivateOfSide = false;
                    }
                }
            }
        }

        /// <summary>
        /// Determines the text of the variable that is connected to the given pin.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <returns>The qualified pin text or the text of the owning element.</returns>
        private string GetConnectedPinText(ICFCPin pin)
        {
            // A pin whose owner is not an ICFCElement gives an empty string.
            string text = string.Empty;

            if (pin.OwningList.Owner is ICFCElement)
            {
                ICFCElement element = (ICFCElement)pin.OwningList.Owner;
                // The element's type guid chooses where the pin name and its prefix sit in Texts.
                Guid guid = TypeGuidAttribute.FromObject(element).Guid;
                if (guid == APEnvironment.CFCBoxElementTypeGuid)
                {
                    string pinName = String.Empty;
                    // For a box element, an input's name is at its input index and an output's
                    // name is at Inputs.Count plus its output index. The prefix is at Inputs.Count
                    // + Outputs.Count + 1. With 2 inputs and 1 output, output 0 reads Texts[2] and
                    // the prefix reads Texts[4]. Any other direction leaves pinName empty, which
                    // gives "prefix.".
                    if (pin.Direction == PinDirection.Input)
                        pinName = (element.Texts[element.Inputs.IndexOf(pin)] as ICFCText).Text;
                    else if (pin.Direction == PinDirection.Output)
                        pinName = (element.Texts[element.Inputs.Count + element.Outputs.IndexOf(pin)] as ICFCText).Text;

                    text = string.Format("{0}.{1}", (element.Texts[element.Inputs.Count + element.Outputs.Count + 1] as ICFCText).Text, pinName);
                }
                else if (guid == APEnvironment.CFCComposerElementTypeGuid)
                {
                    // For a composer element, the pin is found among the Inputs and its name is at
                    // that index. The prefix is the text right after the input texts.
                    string pinName = (element.Texts[element.Inputs.IndexOf(pin)] as ICFCText).Text;
                    text = string.Format("{0}.{1}", (element.Texts[element.Inputs.Count] as ICFCText).Text, pinName);
                }
                else if (guid == APEnvironment.CFCSelectorElementTypeGuid)
                {
                    // For a selector element, names are shifted by one past Texts[0], and Texts[0]
                    // holds the prefix. Output 0 reads Texts[1].
                    string pinName = (element.Texts[element.Outputs.IndexOf(pin) + 1] as ICFCText).Text;
                    text = string.Format("{0}.{1}", (element.Texts[0] as ICFCText).Text, pinName);
                }
               else
                {
                    // Any other element type is represented by its first text alone, with no pin
                    // name.
                    text = (element.Texts[0] as ICFCText).Text;
                }
            }
            return text;
        }
    }
}
