/*
 * Supplies the command executors nested in the adapter of the CFC graphics editor, together with
 * two helper classes for painting and drag-and-drop. Each executor shown with a constructor keeps
 * the GfxEdAdapter it was built with and answers Can (enabled), Is (checked) and OfflineOnly; Do
 * either calls adapter selection methods directly or hands an undoable action to the supplied
 * delegate. The routed connection mark method inserts a sink mark left of a sink pin, connects it,
 * fixes its text and shifts it by the text width. PaintColorItems derives colors, cell attributes
 * and pens from the editor theme with fixed fallbacks, and DragAndDropHelper keeps shared drag
 * state in one static instance.
 */
#region «Using declarations»

using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
  #region class GfxEdAdapter

  /// <summary>
  /// Adapter for the iec graphics editor.
  /// </summary>
  internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
  #region «Definition»
  {
    #region class RoutedConnectionMarkExecutorImpl
    private partial class RoutedConnectionMarkExecutorImpl : ICommandExecutor
    {

      #region Methods

      /// <summary>
      /// Create routet connection mark at the location of pin
      /// </summary>
      /// <param name="host">The editor's host</param>
      /// <param name="gdSourceHost">The Project which casues the routing</param>
      /// <param name="nConnectedSourceId">The matching source-pin</param>
      /// <param name="pin">The sink-pin</param>
      /// <param name="groupId">If the new connectin mark should get part of an element-group (Can be null)</param>
      private ICFCElement8 CreateSinkConnectionMarkAtPin(ICFCRoutedViewModel adapter, IHost host, Guid gdSourceHost, long nConnectedSourceId, ICFCPin sourcePin, ICFCPin pin, Action<IUndoableAction> action, Guid? groupId)
      {
        // These preconditions are only checked in debug builds; the pin must be an input or in/out
        // pin because the new sink mark's output will drive it.
        Debug.Assert(adapter != null);
        Debug.Assert(host != null);
        Debug.Assert(gdSourceHost != Guid.Empty);
        Debug.Assert(pin != null);
        Debug.Assert(sourcePin != null);
        Debug.Assert(pin.Direction != PinDirection.Output);

        // The routed global variable is looked up by the source host's object guid and the
        // connected source id, and is expected to exist for every routed connection.
        ICFCRoutedConnMarkGlobVarDecl globalVariable = RoutedConnectionMarkHandler.GetGlobalVariable(gdSourceHost, nConnectedSourceId);
        Debug.Assert(globalVariable != null);

        // Create the connection mark
        GfxCell cell = adapter.GetCellForItem(pin.Id) as GfxCell;
        Debug.Assert(cell != null);
        // The mark is placed three grid units left of the pin's cell, at the cell's top; with
        // GridSize 10 and a cell left edge of 200 the point's x is 170 before it is converted to
        // control coordinates.
        Point ptNewConnectionMark = new Point(cell.AbsoluteBounds.Left - 3 * adapter.GridSize, cell.AbsoluteBounds.Top);
        ptNewConnectionMark = adapter.Control.PointToControl(ptNewConnectionMark);

        // The current mark name wins; only when the handler returns an empty string does the name
        // stored in the global variable get used.
        string connMarkName = RoutedConnectionMarkHandler.GetCurrentNameOfConnMark(gdSourceHost, nConnectedSourceId);
        if (connMarkName == string.Empty)
        {
          connMarkName = globalVariable.ConnMarkName;
        }
        ICFCText text;
        // A null id means no element was inserted; the out text is the mark's text item and is
        // used below to correct its displayed name.
        long? newElementId = adapter.InsertNewRoutedSinkConnMarkObject(ptNewConnectionMark, globalVariable, nConnectedSourceId, out text, connMarkName);
        ICFCElement8 newElement = null;
        if (newElementId.HasValue)
        {
          // The inserted sink mark is expected to have exactly one output pin, which becomes the
          // source of the new connection.
          newElement = host.ImplementationObject.Find(newElementId.Value) as ICFCElement8;
          Debug.Assert(newElement != null);
          Debug.Assert(newElement.Outputs.Count == 1);
          // Find the appropriate source pin for the new sink object.
          ICFCPin sinkOutput = newElement.Outputs[0] as ICFCPin;
          Debug.Assert(sinkOutput != null);
          // Since it was this router that created the connection mark we can now connect our own 
          // pin with the newly created sink connection mark.
          ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
          Debug.Assert(newConnection != null);
          newConnection.SourcePin = sinkOutput;
          newConnection.DestinationPin = pin;

          // The group id is applied only when one was passed and the element supports ICFCItem5,
          // and it is set before the connection is added.
          if (newElement is ICFCItem5 && groupId.HasValue)
          {
            ((ICFCItem5)newElement).ElementGroupId = groupId.Value;
          }

          // The connection is added through host.PerformAction directly, not through the action
          // delegate passed to this method.
          host.PerformAction(new AddAction(host, newConnection, -1, false, true));
        }

        // The text is changed only when the inserted mark's text differs from the chosen name, so
        // an insert that already used the right name adds no extra action.
        if (text != null && text.Text != connMarkName)
        {
          ChangeTextAction setTextAction = new ChangeTextAction(host, text.Id, connMarkName, true);
          host.PerformAction(setTextAction);
        }

        if (newElement != null)
        {
          using (Graphics g = adapter.Control.CreateGraphics())
          {
            // The move distance is the text width in pixels plus one grid unit, integer-divided by
            // GridSize; a width of 47.6 with GridSize 10 gives (47 + 10) / 10 = 5, so the mark
            // moves 5 units left and its text clears the pin.
            int size = (int)g.MeasureString(connMarkName, adapter.Control.Font).Width + adapter.GridSize;
            size /= adapter.GridSize;
            MoveAction moveAction = new MoveAction(host, new long[] { newElement.Id }, new Point(-size, 0));
            host.PerformAction(moveAction);
          }
        }

        // Returns null when the insert produced no element; the text correction above may still
        // have run.
        return newElement;
      }

      #endregion

    }
    #endregion
    #region class SelectConnectedPinsExecutorImpl
    /// <summary>
    /// Selects the pins on the other side of the connections of a single selected pin or connection
    /// mark; it has no checked state and works online as well.
    /// </summary>
    private class SelectConnectedPinsExecutorImpl : ICommandExecutor
    {
      #region Fields

      private GfxEdAdapter _adapter;

      #endregion

      #region Constructors

      internal SelectConnectedPinsExecutorImpl(GfxEdAdapter adapter)
      {
        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }

      #endregion

      #region ICommandExecutor Members

      public bool Can()
      {
        // Any selection other than exactly one item disables the command.
        if (_adapter.SelectedItems.Length != 1)
        {
          return false;
        }
        ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
        bool isPin = item is ICFCPin;
        bool isConnectionMark = false;
        // Connection marks are recognized by their type guid, so both source and sink marks enable
        // the command even though they are not pins.
        Guid objectType = TypeGuidAttribute.FromObject(item).Guid;
        if ((objectType == APEnvironment.CFCSourceConnectionMarkTypeGuid) || (objectType == APEnvironment.CFCSinkConnectionMarkTypeGuid))
        {
          isConnectionMark = true;
        }
        return isPin || isConnectionMark;
      }

      public bool Is()
      {
        return false;
      }

      public bool OfflineOnly
      {
        get { return false; }
      }

      /// <summary>
      /// The pin direction decides the search direction: an input or in/out pin selects the output
      /// pins feeding it, an output pin selects the input pins it feeds.
      /// </summary>
      public void Do(Action<IUndoableAction> action)
      {
        // "MultipleSelection" is not allowed!!! Only single selections of Source-Pins, Sink-Pins and Connection Marks are possible.
        if (_adapter.SelectedItems.Length != 1)
        {
          return;
        }
        ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
        if (item is ICFCPin)
        {
          ICFCPin pin = item as ICFCPin;
          if (pin == null)
          {
            return;
          }
          switch (pin.Direction)
          {
            case PinDirection.Input:
            case PinDirection.InOut:
              _adapter.SelectConnectedOutputPins();
              return;
            case PinDirection.Output:
              _adapter.SelectConnectedInputPins();
              return;
            default:
              return;
          }
        }
        // Items that are not pins fall through to the type guid check; items that are neither pins
        // nor either kind of connection mark leave the selection unchanged.
        Guid objectType = TypeGuidAttribute.FromObject(item).Guid;
        if (objectType == APEnvironment.CFCSourceConnectionMarkTypeGuid)
        {
          _adapter.SelectConnectedInputPinsSourceConnectionMark();
        }
        else if (objectType == APEnvironment.CFCSinkConnectionMarkTypeGuid)
        {
          _adapter.SelectConnectedOutputPinSinkConnectionMark();
        }
      }
      #endregion
    }
    #endregion
    #region #region class AddInputPinToComplexElementExecutorImpl
    /// <summary>
    /// Appends an input pin to a complex element, either the one named by the adapter's pending
    /// AddPinToComplexElementId or the single selected element.
    /// </summary>
    private class AddInputPinToComplexElementExecutorImpl : ICommandExecutor
    {
      #region Fields

      private GfxEdAdapter _adapter;

      #endregion

      #region Constructors
      internal AddInputPinToComplexElementExecutorImpl(GfxEdAdapter adapter)
      {

        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }
      #endregion

      #region ICommandExecutor Members

      /// <summary>
      /// Enabled only for exactly one selected element that can take one more input; with 3 inputs
      /// and MaxInputPinCount 4 the check 3 + 1 &lt;= 4 passes, with 4 inputs it fails.
      /// </summary>
      public bool Can()
      {
        if (_adapter.SelectedItems == null)
          return false;

        if (_adapter.SelectedItems.Length == 1)
        {
          ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
          ICFCElement cfcEl = item as ICFCElement;
          if (cfcEl != null && cfcEl.Inputs.Count + 1 <= cfcEl.MaxInputPinCount)
          {
            return true;
          }
          return false;
        }
        else
        {
          return false;
        }
      }

      public bool Is()
      {
        return false;
      }

      public bool OfflineOnly
      {
        get { return true; }
      }

      /// <summary>
      /// Can inspects only the selection, while Do prefers the pending element id, so the two may
      /// refer to different elements when that id is set.
      /// </summary>
      public void Do(Action<IUndoableAction> action)
      {
        ICFCElement element = null;
        long elementId;
        if (_adapter.AddPinToComplexElementId.HasValue)
        {
          elementId = _adapter.AddPinToComplexElementId.Value;
        }
        else
        {
          elementId = _adapter.SelectedItems[0];
        }
        element = _adapter.Host.ImplementationObject.Find(elementId) as ICFCElement;
        // The finally block clears the pending id after every call, even when the action throws,
        // so a later call falls back to the selection.
        try
        {

          if (element != null)
          {
            // The new pin index equals the current input count, so the pin is appended after the
            // existing inputs.
            action(new AddPinToComplexElementAction(_adapter.Host, element.Id, element.Inputs.Count, PinDirection.Input, false, string.Empty));
            // The element is fetched again after the action so that Inputs.Count includes the new
            // pin and Count - 1 is its index.
            element = _adapter.Host.ImplementationObject.Find(elementId) as ICFCElement;
            // Elements with KindOfCall kocAlgo get an empty pin text; all other kinds get the text
            // "???" with the flag true.
            if (element.KindOfCall == KindOfCall.kocAlgo)
            {
              //Unnamed
              _adapter.ChangeInputTextOfComplexElement(element.Id, element.Inputs.Count - 1, string.Empty, false, true);
            }
            else
            {
              //missing
              _adapter.ChangeInputTextOfComplexElement(element.Id, element.Inputs.Count - 1, "???", true, true);
            }
          }
        }
        finally
        {
          _adapter.AddPinToComplexElementId = null;
        }
      }
      #endregion
    }
    #endregion
    #region #region class AddOutputPinToComplexElementExecutorImpl
    /// <summary>
    /// Same as the input-pin command, but for output pins, checked against MaxOutputPinCount.
    /// </summary>
    private class AddOutputPinToComplexElementExecutorImpl : ICommandExecutor
    {
      #region Fields

      private GfxEdAdapter _adapter;

      #endregion

      #region Constructors
      internal AddOutputPinToComplexElementExecutorImpl(GfxEdAdapter adapter)
      {

        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }
      #endregion

      #region ICommandExecutor Members

      public bool Can()
      {
        if (_adapter.SelectedItems == null)
          return false;

        if (_adapter.SelectedItems.Length == 1)
        {
          ICFCItem item = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]);
          ICFCElement cfcEl = item as ICFCElement;
          if (cfcEl != null && cfcEl.Outputs.Count + 1 <= cfcEl.MaxOutputPinCount)
          {
            return true;
          }
          return false;
        }
        else
        {
          return false;
        }
      }

      public bool Is()
      {
        return false;
      }

      public bool OfflineOnly
      {
        get { return true; }
      }

      /// <summary>
      /// Mirrors the input-pin command; the pending element id applies to one call only.
      /// </summary>
      public void Do(Action<IUndoableAction> action)
      {
        ICFCElement element = null;
        long elementId;
        if (_adapter.AddPinToComplexElementId.HasValue)
        {
          elementId = _adapter.AddPinToComplexElementId.Value;
        }
        else
        {
          elementId = _adapter.SelectedItems[0];
        }
        element = _adapter.Host.ImplementationObject.Find(elementId) as ICFCElement;
        // The pending id is cleared before the action runs, so it is consumed even if adding the
        // pin fails.
        _adapter.AddPinToComplexElementId = null;
        if (element != null)
        {
          action(new AddPinToComplexElementAction(_adapter.Host, element.Id, element.Outputs.Count, PinDirection.Output, false, string.Empty));
          element = _adapter.Host.ImplementationObject.Find(elementId) as ICFCElement;
          if (element.KindOfCall == KindOfCall.kocAlgo)
          {
            // Unnamed
            _adapter.ChangeOutputTextOfComplexElement(element.Id, element.Outputs.Count - 1, string.Empty, false, true);
          }
          else
          {
            // missing
            _adapter.ChangeOutputTextOfComplexElement(element.Id, element.Outputs.Count - 1, "???", true, true);
          }
        }
      }
      #endregion
    }
    #endregion
    #region class IncurPreparedParametersExecutorImpl
    /// <summary>
    /// Applies the prepared parameters that are pending for the edited object.
    /// </summary>
    private class IncurPreparedParametersExecutorImpl : ICommandExecutor
    {
      #region Fields

      private GfxEdAdapter _adapter;

      #endregion

      #region Constructors

      internal IncurPreparedParametersExecutorImpl(GfxEdAdapter adapter)
      {
        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }

      #endregion

      #region ICommandExecutor Members

      /// <summary>
      /// Enabled only when the prepared parameter handler holds a pending record for this host's
      /// object guid and that record still flags prepared values as pending.
      /// </summary>
      public bool Can()
      {
        IPendingPreparedParameters pendingPreparedParameters;
        if (!APEnvironment.CFCPreparedParameterHandler.TryGetPendingPreparedParameters(_adapter.Host.ObjectGuid, out pendingPreparedParameters))
        {
          //no prepared-parameters to incure...
          return false;
        }
        return pendingPreparedParameters.PreparedValuesPending;
      }

      /// <summary>
      /// The checked state is reported as true regardless of the pending parameters.
      /// </summary>
      public bool Is()
      {
        return true;
      }

      public bool OfflineOnly
      {
        get { return true; }
      }

      public void Do(Action<IUndoableAction> action)
      {
        // Every parameter whose origin is PreparedParameter is collected into a list and applied
        // by a single undoable action.
        LList<ICFCParameter> preparedParameters = new LList<ICFCParameter>(_adapter.Host.ParameterImplementationObject.ParameterManager.GetAllParameters(ParameterOrigin.PreparedParameter));
        var incureAction = new IncurPreparedParametersAction(_adapter.Host, preparedParameters);

        action(incureAction);
      }

      #endregion
    }
    #endregion
    #region class UseDefinedStructureValueExecutorImpl
    /// <summary>
    /// This class implements the behaviour of the function the 'set defiened input value' and 'remove defined input value'.
    /// </summary>
    public class UseDefinedStructureValueExecutorImpl : ICommandExecutor
    {

      #region Fields

      /// <summary>
      /// Adapter whose selection and host are read by every member of this executor.
      /// </summary>
      GfxEdAdapter _adapter;

      #endregion

      #region Constructors

      /// <summary>
      /// Constructor for the function 'UseDefinedStructureValue'.
      /// </summary>
      public UseDefinedStructureValueExecutorImpl(GfxEdAdapter adapter)
      {
        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }

      #endregion

      #region ICommandExecutor Members

      public bool OfflineOnly
      {
        get { return true; }
      }

      /// <summary>
      /// Returns true if the function 'UseDefinedStructureValue' is callabel.
      /// </summary>
      public bool Can()
      {
        // A null or empty selection disables the command.
        if (_adapter.SelectedItems == null)
        {
          return false;
        }

        bool retval = false;
        if (_adapter.SelectedItems.Any())
        {
          foreach (long objectId in _adapter.SelectedItems)
          {
            ICFCPin pin = _adapter.Host.ImplementationObject.Find(objectId) as ICFCPin;

            // Any selected item that is not a pin, or an output pin, resets the result to false
            // and stops the scan, even after an earlier pin passed.
            if (pin == null)
            {
              retval = false;
              break;
            }

            if (pin.Direction == PinDirection.Output)
            {
              retval = false;
              break;
            }

            ProcessValueAccess access;
            // The result is OR-accumulated, so the command is enabled when at least one scanned
            // input pin has a process value variable at its input.
            retval |= (Common.GetProcessValueVariableAtInput(pin, _adapter.Host.ImplementationObject, _adapter.Host.ObjectGuid, _adapter.Host.ProjectHandle, out access) != null);

            // Is depends only on the first selected item, so when that pin already has a defined
            // input value the method returns true in the first iteration; for a selection of such
            // an input pin followed by an output pin, the output pin is never checked.
            if (Is())
            {
              return true;
            }
          }
        }
        else
        {
          retval = false;
        }


        return retval;
      }

      /// <summary>
      /// Performes the function 'UseDefinedStructureValue' if checked the function is also set as setted.
      /// </summary>
      public void Do(Action<IUndoableAction> action)
      {
        // The command toggles: when Is reports the value as set it is removed for the whole
        // selection, otherwise it is set for the whole selection.
        if (Is())
        {
          action(new RemoveDefinedInputValueAction(_adapter.Host, _adapter.SelectedItems));
        }
        else
        {
          action(new SetDefinedInputValueAction(_adapter.Host, _adapter.SelectedItems));
        }
      }

      /// <summary>
      /// Returns true if the function 'UseDefinedStructureValue' is checked.
      /// </summary>
      public bool Is()
      {
        if (_adapter.SelectedItems == null)
        {
          return false;
        }
        
        // The loop returns in its first iteration, so only the first selected item decides the
        // checked state.
        if (_adapter.SelectedItems.Any())
        {
          foreach (long objectId in _adapter.SelectedItems)
          {
            ICFCDefinedInputValuePin definedInputValuePin = _adapter.Host.ImplementationObject.Find(objectId) as ICFCDefinedInputValuePin;
            if (definedInputValuePin == null || definedInputValuePin.HasDefinedInputValue == false)
            {
              return false;
            }
            return true;
          }
        }
        
        return false;
      }

      #endregion

    }
    #endregion
    #region class SetStartFeedbackExecutorImpl
    /// <summary>
    /// This executor implements the 'Set Feedback Start' and 'Remove Feedback Start' command.
    /// </summary>
    public class SetStartFeedbackExecutorImpl : ICommandExecutor
    {
      #region Fields

      /// <summary>
      /// Adapter whose single selected element is checked and changed by this executor.
      /// </summary>
      GfxEdAdapter _adapter;

      #endregion

      #region Constructors

      public SetStartFeedbackExecutorImpl(GfxEdAdapter adapter)
      {
        if (adapter == null)
        {
          throw new ArgumentNullException("adapter");
        }

        _adapter = adapter;
      }

      #endregion

      #region ICommandExecutor Members

      public bool OfflineOnly
      {
        get { return true; }
      }

      public bool Can()
      {
        // Requires exactly one selected item and a project that does not use the legacy execution
        // order; a null selection fails the length test through the null-conditional operator.
        if (_adapter.SelectedItems?.Length == 1 && !Common.UseLegacyExecutionOrder(_adapter.Host.ProjectHandle, _adapter.Host.ObjectGuid))
        {
          ICFCElement7 element7 = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]) as ICFCElement7;
          if (element7 != null && element7.CanSetFeedbackStart)
          {
            var service = APEnvironment.CreateCFCOrderByDataFlowService();
            // The data-flow service is initialized with the id of the first page found among the
            // items, or with null when the object has no page.
            var rootPage = (_adapter.Host.ImplementationObject.Items.OfType<ICFCPage>()).FirstOrDefault();
            service.Initialize(_adapter.Host.ImplementationObject, rootPage != null ? new[] { rootPage.Id } : null);
            IEnumerable<long> dummy = null;
            // Enabled only when the service reports the element as lying within a feedback loop;
            // the ids returned through the out parameter are not used.
            return service.IsWithinFeedback((ICFCElement)element7, out dummy);
          }
        }
        return false;
      }

      public void Do(Action<IUndoableAction> action)
      {
        // Toggles the flag: an element that already is the feedback start gets false, any other
        // gets true.
        if (Is())
        {
          action(new SetFeedbackStartAction(_adapter.Host, _adapter.SelectedItems, false));
        }
        else
        {
          action(new SetFeedbackStartAction(_adapter.Host, _adapter.SelectedItems, true));
        }
      }

      public bool Is()
      {
        // Any selection other than exactly one item reports the command as unchecked.
        if (_adapter.SelectedItems == null || _adapter.SelectedItems.Length != 1)
        {
          return false;
        }

        ICFCElement7 element7 = _adapter.Host.ImplementationObject.Find(_adapter.SelectedItems[0]) as ICFCElement7;
        return element7 != null && element7.IsFeedbackStart;
      }

      #endregion
    }
    #endregion
    #region class HideNamespacesExecutorImpl
    /// <summary>
    /// This executor implements the 'Hide Namespaces' commands.
    /// </summary>
    public class HideNamespacesExecutorImpl : ICommandExecutor
    {
      #region Fields

      /// <summary>
      /// Adapter whose host receives the action and whose views are repainted after it.
      /// </summary>
      private readonly GfxEdAdapter _adapter;

      #endregion

      #region Constructors

      public HideNamespacesExecutorImpl(GfxEdAdapter adapter)
      {
        _adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
      }

      #endregion

      #region ICommandExecutor Members

      public bool OfflineOnly
      {
        get { return true; }
      }

      public bool Can()
      {
        return true;
      }

      /// <summary>
      /// After the action both the adapter's cells and the host control are invalidated so that the
      /// names are redrawn; the cast requires the host to be a CFCEditor.
      /// </summary>
      public void Do(Action<IUndoableAction> action)
      {
        action(new HideNamespacesAction(_adapter.Host, _adapter));
        _adapter.InvalidateAll();
        ((CFCEditor)_adapter.Host).Invalidate();
      }

      public bool Is()
      {
        // The flag is read from the editor configuration of the implementation object when it
        // provides one; otherwise the default value is reported.
        if (_adapter?.Host?.ImplementationObject is ICFCEditorConfigurationProvider provider && provider.EditorConfiguration != null)
        {
          return provider.EditorConfiguration.HideNamespaces;
        }
        else
        {
          return EditorConfiguration.DefaultHideNamespaces;
        }
      }
      #endregion
    }
    #endregion
  }
  #endregion

  #region Helper classes
  /// <summary>
  /// Holds the colors, cell attribute sets, pens and brush used for painting; the pen color
  /// properties dereference the pens, so Initialize must run before they are read.
  /// </summary>
  public class PaintColorItems
  {
    #region Properties
    public Color ForeColor { get; set; }

    public Color BackColor { get; set; }

    public Color ForeColorComment { get; set; }

    public Color BackColorComment { get; set; }

    public Color ForeColorPageName { get; set; }

    public Color BackColorPageName { get; set; }

    public Color ForeColorPageDesc { get; set; }

    public Color BackColorPageDesc { get; set; }

    internal GfxCellAttributes StandardAttributes { get; set; }

    internal GfxCellAttributes BoxTypeAttributes { get; set; }

    internal GfxCellAttributes CommentAttributes { get; set; }

    internal GfxCellAttributes PageNameAttributes { get; set; }

    internal GfxCellAttributes PageDescriptionAttributes { get; set; }
    internal Pen PenCommonMonitoringBoolTrue { get; set; }

    internal Pen PenCommonMonitoringBoolFalse { get; set; }

    internal Pen PenCommonSelectedConnection { get; set; }

    internal Pen PenCommonDefaultPinsAndConnections { get; set; }

    internal Brush BrushCommonDefaultPinsAndConnections { get; set; }

    public Color PenCommonMonitoringBoolTrueColor
    {
      [DebuggerStepThrough()]
      get
      {
        return PenCommonMonitoringBoolTrue.Color;
      }
    }

    public Color PenCommonMonitoringBoolFalseColor
    {
      [DebuggerStepThrough()]
      get
      {
        return PenCommonMonitoringBoolFalse.Color;
      }
    }

    public Color PenCommonSelectedConnedtionColor
    {
      [DebuggerStepThrough()]
      get
      {
        return PenCommonSelectedConnection.Color;
      }
    }

    public Color PenCommonDefaultPinsAndConnectionsColor
    {
      [DebuggerStepThrough()]
      get
      {
        return PenCommonDefaultPinsAndConnections.Color;
      }
    }
    #endregion

    #region Internal Methods

    internal void Initialize(IHost host)
    {
      // Each color comes from the editor theme of the host as a CFCEditor; when that theme lookup
      // yields null, the fixed fallback color after ?? is used.
      ForeColor = ThemeHelper.GetEditorTheme(host as CFCEditor)?.StandardItemForeground ?? Color.Black;
      BackColor = ThemeHelper.GetEditorTheme(host as CFCEditor)?.StandardItemBackground ?? Color.FromArgb(0xE2, 0xEA, 0xF7);
      ForeColorComment = ThemeHelper.GetEditorTheme(host as CFCEditor)?.CommentForeground ?? Color.Teal;
      BackColorComment = ThemeHelper.GetEditorTheme(host as CFCEditor)?.CommentBackground ?? Color.FromArgb(0xE2, 0xEA, 0xF7);
      ForeColorPageName = ThemeHelper.GetEditorTheme(host as CFCEditor)?.PageNameAndDescForeground ?? Color.Black;
      BackColorPageName = ThemeHelper.GetEditorTheme(host as CFCEditor)?.PageNameAndDescBackground ?? Color.FromArgb(0xFF, 0xCE, 0x71);
      ForeColorPageDesc = ThemeHelper.GetEditorTheme(host as CFCEditor)?.PageNameAndDescForeground ?? Color.Black;
      BackColorPageDesc = ThemeHelper.GetEditorTheme(host as CFCEditor)?.PageNameAndDescBackground ?? Color.FromArgb(0xFF, 0xCE, 0x71);

      // The standard set starts from a copy of the cell defaults and overrides fore color, back
      // color and font.
      StandardAttributes = new GfxCellAttributes(GfxCell.DefaultAttributes);
      StandardAttributes.Define(StandardCellAttributes.FORE_COLOR, ForeColor);
      StandardAttributes.Define(StandardCellAttributes.BACK_COLOR, BackColor);
      StandardAttributes.Define(StandardCellAttributes.FONT, Attrs.Font);

      // Bold and italic fonts are both derived from the standard font; the box type set inherits
      // the standard colors and only switches to bold.
      Font fontStandard = StandardAttributes[StandardCellAttributes.FONT] as Font;
      Font fontBold = new Font(fontStandard, FontStyle.Bold);
      BoxTypeAttributes = new GfxCellAttributes(StandardAttributes);
      BoxTypeAttributes.Define(StandardCellAttributes.FONT, fontBold);

      Font fontItalic = new Font(fontStandard, FontStyle.Italic);
      // The comment set starts from the cell defaults rather than the standard set, so it does not
      // inherit the standard colors or font.
      CommentAttributes = new GfxCellAttributes(GfxCell.DefaultAttributes);
      CommentAttributes.Define(StandardCellAttributes.FORE_COLOR, ForeColorComment);
      CommentAttributes.Define(StandardCellAttributes.BACK_COLOR, BackColorComment);
      CommentAttributes.Define(StandardCellAttributes.FONT, fontItalic);

      // The page name set keeps the standard font and only changes colors; the page description
      // set below also switches to italic.
      PageNameAttributes = new GfxCellAttributes(StandardAttributes);
      PageNameAttributes.Define(StandardCellAttributes.FORE_COLOR, ForeColorPageName);
      PageNameAttributes.Define(StandardCellAttributes.BACK_COLOR, BackColorPageName);

      PageDescriptionAttributes = new GfxCellAttributes(StandardAttributes);
      PageDescriptionAttributes.Define(StandardCellAttributes.FORE_COLOR, ForeColorPageDesc);
      PageDescriptionAttributes.Define(StandardCellAttributes.BACK_COLOR, BackColorPageDesc);
      PageDescriptionAttributes.Define(StandardCellAttributes.FONT, fontItalic);

      // Both monitoring pens are 3 pixels wide; the selected-connection pen is always red and does
      // not follow the theme.
      PenCommonMonitoringBoolTrue = new Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBoolTrue ?? Color.Blue, 3);
      PenCommonMonitoringBoolFalse = new Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.CFCMonitoringBoolFalse ?? Color.Black, 3);
      PenCommonSelectedConnection = new Pen(Color.Red);
      PenCommonDefaultPinsAndConnections = new Pen(ThemeHelper.GetEditorTheme(host as CFCEditor)?.ConnectionsAndPins ?? Color.Black);
      // The brush takes the color of the default pin and connection pen, so pins are filled in the
      // same color as connections are drawn.
      BrushCommonDefaultPinsAndConnections = new SolidBrush(PenCommonDefaultPinsAndConnections.Color);
    }
    #endregion
  }

  /// <summary>
  /// This class provides some helper methods to work with the DragAndDrop handling in cgf.
  /// </summary>
  sealed class DragAndDropHelper
  {
    #region Fields
    /// <summary>
    /// The one shared instance; with the private constructor, every caller works on the same drag
    /// state through Singleton.
    /// </summary>
    private static readonly DragAndDropHelper _instance = new DragAndDropHelper();
    #endregion

    #region Constructors
    /// <summary>
    /// An explicit static constructor makes the runtime initialize the instance on first access to
    /// the type rather than at an earlier point it may choose.
    /// </summary>
    static DragAndDropHelper()
    {

    }

    /// <summary>
    /// Resets the source host and the guids; DnDPtStart2ndEditor, DnDSnapToX and
    /// DnDInOrOutputInMargin keep their default values of Point.Empty and false.
    /// </summary>
    DragAndDropHelper()
    {
      DnDSourceHost = null;
      DnDBeginDragObjectGuid = Guid.Empty;
      DnDEndDragObjectGuid = Guid.Empty;
      DnDConnectionTo2ndEditorGuid = Guid.Empty;
      DnDSuppressed = false;
    }
    #endregion

    #region Properties
    public IHost DnDSourceHost { get; set; }

    public Guid DnDBeginDragObjectGuid { get; set; }

    public Guid DnDEndDragObjectGuid { get; set; }

    public Guid DnDConnectionTo2ndEditorGuid { get; set; }

    public Point DnDPtStart2ndEditor { get; set; }

    public bool DnDSnapToX { get; set; }

    public bool DnDInOrOutputInMargin { get; set; }

    public bool DnDSuppressed { get; set; }

    public static DragAndDropHelper Singleton
    {
      get
      {
        return _instance;
      }
    }

    #endregion

  }
  #endregion
  #endregion
}
