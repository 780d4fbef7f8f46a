using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// adapter to the gfx editor
	/// </summary>
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		/// <summary>
		/// Checks whether a change of the direction of the complex element (CATCH/FINALLY) is necessary and executes it.
		/// </summary>
		private void MaybeChangeInputTypeOfComplexElement(long elementId, int nIndex, bool bInOut, bool bRecordForUndo = true, bool bExtensibleInput = false)
		{
			var complexEl = Host.ImplementationObject.Find(elementId) as ICFCElement;

			System.Diagnostics.Debug.Assert(complexEl != null);

			// Nothing to do when the pin already has the requested direction. An extensible input
			// is always rebuilt, even when it is already a plain input.
			if ((bInOut && ((ICFCPin)complexEl.Inputs[nIndex]).Direction == PinDirection.InOut) ||
				(!bInOut && ((ICFCPin)complexEl.Inputs[nIndex]).Direction == PinDirection.Input && !bExtensibleInput))
				return;

			try
			{
				// Removing, re-adding, renaming and reconnecting are grouped into one compound
				// action, so they undo as a single step.
				Host.BeginCompoundAction();

				// remember source pin
				var conns = Common.GetAssociatedConnections(Host.ImplementationObject, (ICFCPin)complexEl.Inputs[nIndex], false);
				// Only the first associated connection is restored after the pin is rebuilt.
				var con = (conns != null && conns.Count > 0) ? conns[0] : null;
				var srcPin = (con != null) ? con.SourcePin : null;

				// remember text
				var txt = ((ICFCText)complexEl.Texts[nIndex]).Text;
				// The text and its modifiable flag are read before removal, because removing the
				// input also drops its text entry.
				var modifiable = ((ICFCText)complexEl.Texts[nIndex]).Modifiable;

				// remove and add input
				RemoveInputFromComplexElement(elementId, nIndex, bRecordForUndo);
				// The new input goes back at the same index, so nIndex still refers to it for the
				// text reset and the reconnection.
				AddInputToComplexElement(elementId, nIndex, bInOut, bRecordForUndo, bExtensibleInput);

				// reset the text
				ChangeInputTextOfComplexElement(elementId, nIndex, txt, modifiable, bRecordForUndo);

				// add old connection again
				if (srcPin != null)
				{
					ICFCConnection newCon = APEnvironment.CreateCFCConnection();
					System.Diagnostics.Debug.Assert(newCon != null);

					newCon.SourcePin = srcPin;
					// The destination is looked up again by index, because the pin the old
					// connection pointed to has been removed.
					newCon.DestinationPin = (ICFCPin)complexEl.Inputs[nIndex];

					Host.PerformAction(new AddAction(Host, newCon), bRecordForUndo);
				}
			}
			finally
			{
				Host.EndCompoundAction();
			}
		}

		/// <summary>
		/// Move the movedElement into/next to the targetElement
		/// The addAtLastInput parameter is set, if we want to move the element at the end of the inputs, 
		/// so no targetElement is selected. Then -1 is set as targetElementId. 
		/// The same for the addAtLastOutput but for the outputs.
		/// </summary>
		internal void MoveInputOrOutputOfComplexElement(long elementId, long movedElementId, long targetElementId, bool addAtLastInput, bool addAtLastOutput, out long targetIDAfterInsert)
		{
			var complexEl = Host.ImplementationObject.Find(elementId) as ICFCElement;
			// Callers get the original target id back on every early return. It is replaced only
			// once a new position is known.
			targetIDAfterInsert = targetElementId;
			if (complexEl != null)
			{
				try
				{
					Host.BeginCompoundAction();
					bool bRecordForUndo = true;
          
					List<Tuple<string, ICFCPin>> inputsOrOutputsOldinfos = new List<Tuple<string, ICFCPin>>();
					// get selected input or output as index
					int indexOfMovedElement = complexEl.Texts.IndexOf(movedElementId);
					// The moved text is read before any text is rewritten. The loops below
					// overwrite texts by position.
					var moveElementText = complexEl.Texts[indexOfMovedElement] as ICFCText;
					// get target input or output as index
					int indexOfTargetElement = complexEl.Texts.IndexOf(targetElementId);
					int newIndex = -1;
					bool bInputsMoved = false;
					bool bOutputsMoved = false;

					//if no target element was selected
					if (targetElementId == -1 && (addAtLastInput || addAtLastOutput))
					{
						//both true is not possible
						if (addAtLastInput && addAtLastOutput) return;

						if (addAtLastInput)
						{
							//insert into last input, so move to the end of inputs
							//add all element infos without the selected
							//we want to move the element at the end of the list
							for (int inputIndex = 0; inputIndex < complexEl.Inputs.Count; inputIndex++)
							{
								if (indexOfMovedElement != inputIndex)
								{
									var movedElementInputText = complexEl.Texts[inputIndex] as ICFCText;
									// The pins are cloned so the snapshot keeps each old pin's id
									// and flags. Later steps compare them with the pins now at
									// each position.
									inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(movedElementInputText.Text, complexEl.Inputs[inputIndex].Clone() as ICFCPin));
								}
							}

							//so if no element was selected, we can break here                      
							if (0 > indexOfMovedElement || indexOfMovedElement >= complexEl.Inputs.Count) return;

							//add the new element at the end
							inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(moveElementText.Text, complexEl.Inputs[indexOfMovedElement].Clone() as ICFCPin));

							//the new position is the last input
							newIndex = complexEl.Inputs.Count - 1;

							// Only the texts are reordered here. The pin objects stay in place,
							// and their connections and modifications are carried over further
							// down.
							bInputsMoved = true;

							//go through the inputs
							for (int inputIndex = 0; inputIndex < complexEl.Inputs.Count; inputIndex++)
							{
								bool modifiable = ((ICFCText)complexEl.Texts[inputIndex]).Modifiable;
								// Texts are rewritten position by position from the snapshot. The
								// snapshot has exactly Inputs.Count entries because the moved
								// entry was appended.
								ChangeInputTextOfComplexElement(elementId, inputIndex, inputsOrOutputsOldinfos[inputIndex].Item1, modifiable, bRecordForUndo);
							}
						}
						else if (addAtLastOutput)
						{
							//insert into last output, so move to the end of outputs
							//add all element infos without the selected
							//we want to move the element at the end of the list
							for (int outputIndex = complexEl.Inputs.Count; outputIndex < complexEl.Inputs.Count + complexEl.Outputs.Count; outputIndex++)
							{
								if (indexOfMovedElement != outputIndex)
								{
									var movedElementOutputText = complexEl.Texts[outputIndex] as ICFCText;
									inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(movedElementOutputText.Text, complexEl.Outputs[outputIndex - complexEl.Inputs.Count].Clone() as ICFCPin));
								}
							}

							//so if no element was selected, we can break here                      
							if (0 > indexOfMovedElement - complexEl.Inputs.Count || indexOfMovedElement - complexEl.Inputs.Count >= complexEl.Outputs.Count) return;

							//add the new element at the end
							inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(moveElementText.Text, complexEl.Outputs[indexOfMovedElement - complexEl.Inputs.Count].Clone() as ICFCPin));

							//the new position is the count of inputs + count of outputs
							newIndex = complexEl.Inputs.Count + complexEl.Outputs.Count - 1;

							bOutputsMoved = true;

							//go through the outputs
							for (int outputIndex = 0; outputIndex < complexEl.Outputs.Count; outputIndex++)
							{
								bool modifiable = ((ICFCText)complexEl.Texts[outputIndex]).Modifiable;
								ChangeOutputTextOfComplexElement(elementId, outputIndex, inputsOrOutputsOldinfos[outputIndex].Item1, modifiable, bRecordForUndo);
							}
						}
					}
					//if the moved element and target element are inputs
					else if (indexOfMovedElement < complexEl.Inputs.Count && 
						indexOfTargetElement < complexEl.Inputs.Count)
					{
						//add all element infos without the selected
						for (int inputIndex = 0; inputIndex < complexEl.Inputs.Count; inputIndex++)
						{
							if (indexOfMovedElement != inputIndex)
							{
								var movedElementInputText = complexEl.Texts[inputIndex] as ICFCText;
								inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(movedElementInputText.Text, complexEl.Inputs[inputIndex].Clone() as ICFCPin));
							}
						}

						//correct the new position, because we remove the first element
						if (indexOfMovedElement < indexOfTargetElement)
						{
							// The moved entry was left out of the snapshot, so later targets shift
							// down by one. Example: moving index 1 to target 4 inserts at 3.
							indexOfTargetElement--;
						}

						// The target index is clamped to 0, so an index of -1 inserts at the
						// front.
						var newPos = Math.Max(indexOfTargetElement, 0);

						//insert the old position of moved element to the new infos
						inputsOrOutputsOldinfos.Insert(newPos, new Tuple<string, ICFCPin>(moveElementText.Text,
																															complexEl.Inputs[indexOfMovedElement].Clone() as ICFCPin));
						//the new position is the moved element
						newIndex = newPos;

						bInputsMoved = true;

						//go through the inputs
						for (int inputIndex = 0; inputIndex < complexEl.Inputs.Count; inputIndex++)
						{
							bool modifiable = ((ICFCText)complexEl.Texts[inputIndex]).Modifiable;
							ChangeInputTextOfComplexElement(elementId, inputIndex, inputsOrOutputsOldinfos[inputIndex].Item1, modifiable, bRecordForUndo);
						}
					}
					//if the moved element and target element are outputs
					else if (indexOfMovedElement < complexEl.Inputs.Count + complexEl.Outputs.Count &&
									 indexOfTargetElement < complexEl.Inputs.Count + complexEl.Outputs.Count &&
									 complexEl.Inputs.Count <= indexOfMovedElement &&
									 complexEl.Inputs.Count <= indexOfTargetElement)
					{
						//add all element infos without the selected
						//we want to move the element at the end of the list
						for (int outputIndex = complexEl.Inputs.Count; outputIndex < complexEl.Inputs.Count + complexEl.Outputs.Count; outputIndex++)
						{
							if (indexOfMovedElement != outputIndex)
							{
								var movedElementOutputText = complexEl.Texts[outputIndex] as ICFCText;
								inputsOrOutputsOldinfos.Add(new Tuple<string, ICFCPin>(movedElementOutputText.Text, complexEl.Outputs[outputIndex - complexEl.Inputs.Count].Clone() as ICFCPin));
							}
						}

						//correct the new position, because we remove the first element
						if (indexOfMovedElement < indexOfTargetElement)
						{
							indexOfTargetElement--;
						}

						//also we have to move the element above the first element.
						var newPosStart = Math.Max(indexOfTargetElement - complexEl.Inputs.Count, 0);

						//insert the old position of moved element to the new infos
						inputsOrOutputsOldinfos.Insert(newPosStart, new Tuple<string, ICFCPin>(moveElementText.Text,
																																						complexEl.Outputs[indexOfMovedElement - complexEl.Inputs.Count].Clone() as ICFCPin));
						//the new position is the moved element
						newIndex = complexEl.Inputs.Count + newPosStart;

						bOutputsMoved = true;

						//go through the outputs
						for (int outputIndex = 0; outputIndex < complexEl.Outputs.Count; outputIndex++)
						{
							bool modifiable = ((ICFCText)complexEl.Texts[outputIndex]).Modifiable;
							ChangeOutputTextOfComplexElement(elementId, outputIndex, inputsOrOutputsOldinfos[outputIndex].Item1, modifiable, bRecordForUndo);
						}
					}
					
					//if no new order it is not possible to move the element, so break.          
					if (newIndex < 0)
					{
						return;
					}

					// The caller receives the id of the text that now sits at the moved element's
					// new position.
					targetIDAfterInsert = complexEl.Texts[newIndex].Id;

					//remove connections
					var removedConnections = new List<Tuple<ICFCPin, ICFCPin>>();
					//search for pins which positions are changed and remove their connections
					if (bInputsMoved)
					{
						//if inputs are changed
						//remove source connections
						for (int i = 0; i < complexEl.Inputs.Count; i++)
						{
							var currentPin = complexEl.Inputs[i] as ICFCPin;
							var pinSnapShot = inputsOrOutputsOldinfos[i].Item2;
							
							// A differing id means another pin stood at this position before. The
							// old pin's connections have to be moved to the pin now here.
							if (currentPin.Id != pinSnapShot.Id)
							{
								var pinFromSnapShot = Host.ImplementationObject.Find(pinSnapShot.Id) as ICFCPin;
								// delete connections
								foreach (var conn in Common.GetAssociatedConnections(Host.ImplementationObject, pinFromSnapShot, false))
								{
									var srcPin = conn.SourcePin;
									var dstPin = currentPin;
									removedConnections.Add(new Tuple<ICFCPin, ICFCPin>(srcPin, dstPin));
									// The connection is removed now and recreated through
									// OnConnected below, with the current pin as its new endpoint.
									Host.PerformAction(new RemoveAction(Host, new long[] { conn.Id }, true, false), true, true, true);
								}
							}
						}
					}
					//if outputs are changed
					//remove destination connections
					else if (bOutputsMoved)
					{
						for (int i = 0; i < complexEl.Outputs.Count; i++)
						{
							var currentPin = complexEl.Outputs[i] as ICFCPin;
							var pinSnapShot = inputsOrOutputsOldinfos[i].Item2;
							
							if (currentPin.Id != pinSnapShot.Id)
							{
								var pinFromSnapShot = Host.ImplementationObject.Find(pinSnapShot.Id) as ICFCPin;
								// delete connections
								foreach (var conn in Common.GetAssociatedConnections(Host.ImplementationObject, pinFromSnapShot, false))
								{
									var srcPin = currentPin;
									var dstPin = conn.DestinationPin;
									removedConnections.Add(new Tuple<ICFCPin, ICFCPin>(srcPin, dstPin));
									// For outputs the current pin becomes the source, and the old
									// destination is kept.
									Host.PerformAction(new RemoveAction(Host, new long[] { conn.Id }, true, false), true, true, true);
								}
							}
						}              
					}
					else return;

					// Reconnection starts only after every removal. Otherwise a connection just
					// added could be removed again by a later iteration.
					foreach (var removedConnection in removedConnections)
					{
						var e = new CFCConnectedEventArgs(removedConnection.Item1, removedConnection.Item2);
						OnConnected(this, e);
					}

					//move pin modifications
					for (int i = 0; i < inputsOrOutputsOldinfos.Count; i++)
					{
						ICFCPin srcPin = null;
						// cast is on purpose
						if(bInputsMoved)
						{
							srcPin = complexEl.Inputs[i] as ICFCPin;
						}
						else if(bOutputsMoved)
						{
							srcPin = complexEl.Outputs[i] as ICFCPin;
						}
                
						var dstPin = inputsOrOutputsOldinfos[i].Item2;

						// this is like not copy&paste a pin to itself
						if (srcPin.Id != dstPin.Id)
						{
							// Negation, set/reset, defined input value and direction are copied
							// from the snapshot pin to the pin now at this position.
							MovePinModifications(dstPin, srcPin, i);
						}
					}

					//clear list
					inputsOrOutputsOldinfos.Clear();
				}
				finally
				{
					Host.EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// Moves a selection outside of the visible to the top left corner.
		/// </summary>
		private void MaybeFixSelectionOutOfBounds(GfxCell cell){
			if(cell.Left < 0 ) {
				// Only the horizontal position is clamped. Width, height and Y are kept.
				var r = new Rectangle(0, cell.Bounds.Y, cell.Bounds.Width, cell.Bounds.Height) ;
				cell.Bounds = r;
			}
		}

		/// <summary>
		/// copies the modification of one pin to the other
		/// </summary>
		/// <param name="src">The pin on which the modification is already done</param>
		/// <param name="dest">The pin to copy into</param>
		private void MovePinModifications(ICFCPin src, ICFCPin dest, int indexInInOrOutList)
		{
			if (src != null && dest != null)
			{
				// negated differs, toggle negated
				if ((src.Negated && !dest.Negated) || (!src.Negated && dest.Negated))
				{
					// NegateAction toggles the flag, so it runs only when the two pins differ.
					Host.PerformAction(new NegateAction(Host, new long[] { dest.Id }), true);
				}

				// different ResetSet settings
				ICFCPin2 srcPin2 = src as ICFCPin2;
				ICFCPin2 dstPin2 = dest as ICFCPin2;
				if ( srcPin2?.SetResetRef != dstPin2?.SetResetRef)
				{
					Host.PerformAction(new SetResetRefAction(Host, dest.Id, srcPin2.SetResetRef), true);
				}

				// inputAssist variable given
				if (src is ICFCDefinedInputValuePin && dest is ICFCDefinedInputValuePin)
				{
					var srcDef = src as ICFCDefinedInputValuePin;
					var destDef = dest as ICFCDefinedInputValuePin;

					if (srcDef.HasDefinedInputValue && !destDef.HasDefinedInputValue)
					{
						Host.PerformAction(new SetDefinedInputValueAction(Host, new long[] { destDef.Id }), true);
					}
					else if (!srcDef.HasDefinedInputValue && destDef.HasDefinedInputValue)
					{
						Host.PerformAction(new RemoveDefinedInputValueAction(Host, new long[] { destDef.Id }), true);
					}
				}

				//CATCH/FINALLY switching
				if ((src.Direction == PinDirection.InOut && dest.Direction != PinDirection.InOut) ||
					(src.Direction != PinDirection.InOut && dest.Direction == PinDirection.InOut))
				{
					// A direction change is done on the owning complex element, because changing a
					// pin's direction means removing and re-adding the input.
					var complexOwner = dest.OwningList.Owner as ICFCElement;
					if (complexOwner != null)
					{
						// The position in the input or output list is passed as the index of the
						// pin to rebuild.
						MaybeChangeInputTypeOfComplexElement(complexOwner.Id, indexInInOrOutList, src.Direction == PinDirection.InOut, true, false);
					}
				}
			}
		}

		/// <summary>
		/// calls the appropriate actions to change the instance name
		/// </summary>
		/// <param name="boxId">the box as target</param>
		/// <param name="st">the new instance name</param>
		/// <param name="bModifiable">whether the new name is modifiable</param>
		private void ChangeInstanceTextOfBox(long boxId, string st, bool bModifiable = true, bool bRecordForUndo = true)
		{
      Host.PerformAction(new ChangeTextAction(Host, boxId, true, st, bModifiable), bRecordForUndo);
		}

		/// <summary>
		/// calls the appropriate actions to change the type name
		/// </summary>
		/// <param name="boxId">the box as target</param>
		/// <param name="st">the new type name</param>
		/// <param name="bModifiable">whether the new name is modifiable</param>
		private void ChangeTypeTextOfBox(long boxId, string st, bool bModifiable, bool bRecordForUndo)
		{      
      Host.PerformAction(new ChangeTextAction(Host, boxId, false, st, bModifiable), bRecordForUndo);
		}

		/// <summary>
		/// changes the kind of call of the given box
		/// </summary>
		/// <param name="boxId">the target of the change</param>
		/// <param name="kindOfCall">the new kind of call</param>
		private void SetKindOfCall(long boxId, KindOfCall kindOfCall, bool bRecordForUndo = true)
		{
      Host.PerformAction(new SetKindOfCallAction(Host, boxId, kindOfCall), bRecordForUndo);
		}

		/// <summary>
		/// changes the code of extensible input mode of the given box
		/// </summary>
		/// <param name="boxId">the target of the change</param>
		/// <param name="bContainsExtensibleInputs">the new mode</param>
		private void SetExtensibleInputs(long boxId, bool bContainsExtensibleInputs, bool bRecordForUndo)
		{
			Host.PerformAction(new SetExtensibleInputsAction(Host, boxId, bContainsExtensibleInputs), bRecordForUndo);
		}

		/// <summary>
		/// Clears parameters and/or prepared parameters of the given selection
		/// </summary>
		/// <param name="boxId">the target of the change</param>
		/// <param name="bParameters">whether parameters should be cleared</param>
		/// <param name="bPreparedParameters">whether prepared parameters should be cleared</param>
		private void ClearParameters(long boxId, bool bRecordForUndo, bool bParameters, bool bPreparedParameters)
		{
      Host.PerformAction(new ClearParametersAction(Host, boxId, bParameters, bPreparedParameters), bRecordForUndo);
		}

		/// <summary>
		/// Adds a new parameter to the given box (probably for a second call) as well as new prepared parameters
		/// (if there are parameters and no prepared parameters so far). The given parameter is simply added,
		/// its owner (in particular it's id) is not updated.
		/// </summary>
		/// <param name="boxId">the target of the change</param>
		/// <param name="parameter">The new parameter</param>
		private void AddParameter(long boxId, ICFCParameter parameter, bool bPreparedParameter, bool bRecordForUndo = true)
		{      
      Host.PerformAction(new AddParameterAction(Host, boxId, parameter, bPreparedParameter), bRecordForUndo);
		}

		/// <summary>
		/// updates the data of a formal parameter
		/// </summary>
		/// <param name="boxId">the box</param>
		/// <param name="parameterToUpdate">the parameter to update</param>
		/// <param name="parameterNew">the parameter providing the new data</param>
		private void ChangeParameterData(long boxId, ICFCParameter2 parameterToUpdate, ICFCParameter2 parameterNew, bool bRecordForUndo)
		{
      Host.PerformAction(new ChangeParameterDataAction(Host, parameterToUpdate, parameterNew, false), bRecordForUndo);
		}

		/// <summary>
		/// updates the value of a formal parameter
		/// </summary>
		/// <param name="boxId">the box</param>
		/// <param name="parameterToUpdate">the parameter to update</param>
		/// <param name="stValue">the parameter providing the new value</param>
		private void ChangeParameterValue(long boxId, ICFCParameter2 parameterToUpdate, string stValue,  bool bRecordForUndo)
		{
      Host.PerformAction(new ChangeParameterAction(Host, parameterToUpdate, stValue, false), bRecordForUndo);
		}

		#region Monitoring of Forced Variable Values

		internal void AdaptGlobalDisplayMode()
		{
			if (InlineMonitoring != null)
			{
				// Refilling is needed so the new display mode takes effect on the values already
				// shown.
				InlineMonitoring.Refill(Host, true);
				AdjustMonitoringArea();
			}
		}

		internal void AdaptOnlineMode()
		{
			RebuildForcedValueCache();

			// The handler is always removed first, so repeated calls never subscribe it twice.
			APEnvironment.OnlineMgr.ApplicationStateChanged -= OnlineMgr_ApplicationStateChanged;

			// Monitoring runs only with an online application, and only while the editor is
			// visible or visibility notifications are off.
			if (Host.OnlineState.OnlineApplication != Guid.Empty &&
				(_visible || !_visibilityChangeNotificationEnabled))
			{
				if (InlineMonitoring == null)
				{
					InlineMonitoring = new InlineMonitoring(this, Host);
					InlineMonitoring.Changed += OnInlineMonitoringChanged;
				}

				// The watch box state cache is refreshed before refilling, so the refill reads the
				// current state.
				InlineMonitoring.RefreshWatchBoxStateCache(true);
				InlineMonitoring.Refill(Host, true);
				AdjustMonitoringArea();
        APEnvironment.OnlineMgr.ApplicationStateChanged += OnlineMgr_ApplicationStateChanged;
			}
			else
			{
				if (InlineMonitoring != null)
				{
          // The cache is reset to offline and refilled once more before disposal, so the cells
          // drop their monitored values.
          InlineMonitoring.RefreshWatchBoxStateCache(false);
					InlineMonitoring.Refill(Host, true);
					InlineMonitoring.Changed -= OnInlineMonitoringChanged;
					InlineMonitoring.Dispose();
					InlineMonitoring = null;

					// A full invalidate and validate redraws the cells without monitoring.
					InvalidateAll();
					Validate();
				}
			}

			Control.Invalidate();
		}

    public void MaybeRegisterExecutionPointForRefreshOnStart(IBP bp)
    {
      var application = APEnvironment.OnlineMgr.GetApplication(Host.OnlineState.OnlineApplication);
      // Breakpoints are collected only while logged in and not running. They are refreshed when
      // the state changes to run.
      if (application != null && application.IsLoggedIn && application.ApplicationState != ApplicationState.run)
        _breakpointsToRefresh.Add(bp);
    }

    void OnlineMgr_ApplicationStateChanged(object sender, OnlineEventArgs e)
    {
      var application = APEnvironment.OnlineMgr.GetApplication(Host.OnlineState.OnlineApplication);
      if (application != null && application.IsLoggedIn && application.ApplicationState == ApplicationState.run && _breakpointsToRefresh.Any())
      {
        IBP bp = null;
        // Every breakpoint is disabled before any is re-enabled. After the loop, bp holds the last
        // one, which sets the delay.
        foreach (var b in _breakpointsToRefresh)
        {
          APEnvironment.BPMgrOrNull.DisableBreakpoint(b);
          bp = b;
        }
        // This sleep blocks the thread that raised the state change for the whole delay.
        System.Threading.Thread.Sleep(Common.DetermineBPReactivationDelay(bp));
        foreach (var b in _breakpointsToRefresh)
        {
          APEnvironment.BPMgrOrNull.EnableBreakpoint(b);
        }
        // The list is cleared, so each registration is refreshed only once.
        _breakpointsToRefresh.Clear();
      }
    }

		#endregion

		#region IEditorViewModel

		public System.Collections.Generic.IEnumerable<SourceRange> GetSelection()
		{
			foreach (long i in SelectedItems)
			{
				var cell = GetCellForItem(i) as CFCTextCell;
				if (cell != null)
				{
					// The start is masked to 15 bits so the cast to short is never negative.
					// Example: 0x8003 becomes 3.
					long pos = PositionHelper.CombinePosition(i, (short)(cell.SelectionStart & 0x7FFF));
					yield return new SourceRange(pos, cell.SelectionLength);
				}
				else
				{
					long pos = PositionHelper.CombinePosition(i, 0);
					yield return new SourceRange(pos, 0);
				}
			}
		}

		/// <summary>
		/// Retrieves the selection as position and length
		/// </summary>
		/// <param name="position"></param>
		/// <param name="length"></param>
		public void GetSelection(out long position, out int length)
		{
			if (SelectedItems.Length != 0)
			{
				long sel = SelectedItems[0];
				GfxCell cell = GetCellForItem(sel);
				CFCTextCell txtCell = cell as CFCTextCell;

				// When a single part of a group is marked, that part's position is reported
				// instead of the first selected item.
				if (_nSelectedGroup != null && SingleGroupPart != -1)
				{
					sel = SingleGroupPart;
					cell = GetCellForItem(sel);
					txtCell = cell as CFCTextCell;
				}

				if(txtCell == null && cell is CFCBoxElementCell)
				{
					var be = Host.ImplementationObject.Find(sel) as ICFCElement;
					if (be != null)
					{
						// Cast to an instance text get the focus 
						var idx = be.Inputs.Count + be.Outputs.Count;
						var instText = be.Texts[idx] as ICFCText;
						txtCell = GetCellForItem(instText.Id) as CFCTextCell;
					}
				}

				ICFCElement8 el8 = (Host.ImplementationObject.Find(sel) as ICFCElement8);
					
				if (txtCell != null)
				{
					position  = PositionHelper.CombinePosition(sel, (short)(txtCell.SelectionStart & 0x7FFF));
          length = txtCell.SelectionLength;
          return;
				}
				else if ((cell is CFCSourceConnectionMarkCell) || (cell is CFCSinkConnectionMarkCell))
				{
					if (el8 != null && el8.IsRoutedOver2Editors)
					{
						var gv = RoutedConnectionMarkHandler.GetGlobalVariable(el8);
						if (gv != null)
							// put the cursor after the '.' of 'GVLName.VarName'
							position = PositionHelper.CombinePosition(sel, (short)(gv.Qualifier.Length + 1));
						else
							position = PositionHelper.CombinePosition(sel, (short)(0));
						length = 0;
						return;
					}
				}
			  position  = PositionHelper.CombinePosition(sel, (short)(0));
        length = 0;
        return;
			}
      // A position of -1 with length 0 means nothing is selected.
      position  = -1;
      length = 0;
		}

		public void Select( long position, int length)
		{
			GfxCell cell = null;
			long itemId;
			short selStart;
			try
			{
				// Updates are suspended so that deselecting and selecting repaint once. EndUpdate
				// sits in finally so it runs even on an exception.
				BeginUpdate(false);
				DeselectAll();
				PositionHelper.SplitPosition(position, out itemId, out selStart);
				cell = GetCellForItem(itemId);
				if (cell != null)
				{
					cell.Selected=true;
          MaybeFixSelectionOutOfBounds(cell);
					Control.EnsureVisible(cell);

					cell.Focus();					
					Control.Focus();
				}
			}
			finally
			{
        EndUpdate(false);
			}
			// Text editing starts only after updates resume, so the edit control is placed on the
			// final layout.
			if (cell is CFCTextCell textCell)
				textCell.BeginEdit(selStart, length);
			AdjustMonitoringArea();
		}

		public void Select(IEnumerable<SourceRange> selection)
		{
			GfxCell sel = null;
			try
			{
				BeginUpdate(false);
				// Multi-selection mode is needed so that selecting each cell adds to the selection
				// instead of replacing it.
				Control.BeginMultiSelection();
				DeselectAll();
				if (selection != null)
				{
					foreach (var ext in selection)
					{
						long itemId;
						short selStart;
						PositionHelper.SplitPosition(ext.Position, out itemId, out selStart);
						var cell = GetCellForItem(itemId);
						if (cell != null)
						{
							sel = cell;
							cell.Selected=true;
              if (cell is CFCTextCell textCell)
              {
                Control.Focus();
                textCell.BeginEdit(selStart, ext.Length);
              }
						}
					}
				}
			}
			finally
			{
        EndUpdate(false);
				Control.EndMultiSelection();
			}
			if (sel != null)
			{
				// Only the last selected cell is scrolled into view.
				Control.EnsureVisible(sel);
				Control.Focus();
			}
		}

		internal IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// During insert by command, search or false correction, a temporary box supplies the
			// categories, whatever is selected.
			if (Host != null && (Host.InsertByCommandItem == ItemType.FalseCorrection || Host.InsertByCommandItem == ItemType.Search))
			{
				var pseudoElement = APEnvironment.CreateCFCBoxElement();
				return pseudoElement.InputAssistantCategories;
			}
			// Categories come only from exactly one selected cell.
			if (SelectedItems == null || SelectedItems.Length != 1)
				return null;
			long sel = SelectedItems[0];

			if (!(GetCellForItem(sel) is CFCCell cell))
				return null;
			return cell.InputAssistantCategories;
		}

		System.Collections.Generic.IEnumerable<IInputAssistantCategory> ICFCViewModel.InputAssistantCategories
		{
			get { return GetInputAssistantCategories(); }
		}

		public void InputAssistantCompleted(string text)
		{
			if (Host != null && (Host.InsertByCommandItem == ItemType.FalseCorrection || Host.InsertByCommandItem == ItemType.Search))
			{
				// In insert-by-command mode the text is handed back to the host instead of to a
				// cell.
				Host.InsertByCommandInputAssistantText = text;
				return;
			}
			if (SelectedItems == null || SelectedItems.Length != 1)
				return;
			long sel = SelectedItems[0];
			if (GetCellForItem(sel) is CFCCell cell)
				cell.InputAssistantCompleted(text);
		}

		public bool IsInputAssistantEnabled
		{
			get
			{
				if (Host != null && (Host.InsertByCommandItem == ItemType.FalseCorrection || Host.InsertByCommandItem == ItemType.Search))
					return true;
				// Input help is off while inline monitoring is active.
				if (SelectedItems == null || SelectedItems.Length != 1 || InlineMonitoring != null)
					return false;
				long sel = SelectedItems[0];
				return GetCellForItem(sel) is CFCCell cell && cell.InputAssistantCategories != null;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// a connection was created
		/// </summary>
		private void OnConnected(object sender, CFCConnectedEventArgs e)
		{
			// The call returns without any change when the object cannot be modified.
			if (!Host.AttemptToModify())
				return;

			try
			{
				Host.BeginCompoundAction();

				// create the basic connection
				EstablishConnection(e.SourcePin, e.DestinationPin, 
					(Core.Objects.IUndoableAction action) => Host.PerformAction(action, true, true, true));

				// rebuild all outgoing connections of the source pin
				RefillConnectionColorTable(Common.GetAssociatedConnections(Host.ImplementationObject, e.SourcePin, false), true);

				// Both pins are invalidated so that their connection colors and marks are redrawn.
				Invalidate(e.SourcePin.Id);
				Invalidate(e.DestinationPin.Id);
				Validate();
			}
			finally
			{
				Host.EndCompoundAction();
			}
		}

		#endregion
	}
}
