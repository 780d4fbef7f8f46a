/*
 * Keeps the graphical CFC view in step with the edited implementation object and turns text-cell
 * edits into model actions. Item change and removal notifications invalidate the affected item,
 * the items that own it and its related pins or buddies, then call Validate once. Text-cell edit
 * events turn group highlighting on and off, and cancel commits that Host.AttemptToModify refuses.
 * OnTextCellTextChanged applies the new text between BeginCompoundAction and EndCompoundAction,
 * then runs follow-up work that depends on the owning element's type GUID: relocation, box,
 * composer, selector and connection-mark handlers, connection recoloring and auto-declare. A timer
 * handler drives delayed tooltips and periodic connection-color refreshes.
 */
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DiagnosticsDebug = System.Diagnostics.Debug; 
using CFCItemChangedEventArgs = PELTELOR.ElreVia.CFCObject.CFCItemChangedEventArgs;


namespace PELTELOR.ElreVia.CFCEditor {
	/// <summary>Defines the adapter between the ICFCViewModel  (here a GPFCControl) and the ImplementationObject.</summary>
	internal partial class GfxEdAdapter : ICFCViewModel, System.IDisposable, ICFCRoutedViewModel {
        #region Changes from topic server

		/// <summary>Called when any item inside the editedImpl has been changed</summary>
		internal void HandleItemChanged(CFCItemChangedEventArgs e) {
			// When IgnoreItemChangedEvents is set, the notification is dropped entirely, so
			// neither Invalidate nor Validate runs.
			if (IgnoreItemChangedEvents)
				return;

			// First call Invalidate for all parents (special rule for child elements).
			ICFCItem item = e.Item;
			// Climbs through owning lists as long as the owner is itself an item, invalidating
			// each ancestor. For a text inside an element, one step reaches the element. The loop
			// leaves item at the topmost item, which is e.Item itself if its owner is not an item.
			while (item != null && item.OwningList != null && item.OwningList.Owner is ICFCItem) {
				item = item.OwningList.Owner as ICFCItem;
				Invalidate(item.Id, false);
			}

			// Then call InvalidateBuddies for second level items (elements and connections).
			if (item is ICFCElement)
				InvalidateBuddies((ICFCElement)item);
			else if (item is ICFCConnection) {
				// Both endpoint pins of a changed connection are invalidated with the flag true,
				// whereas the removal handler passes false for the same pins.
				Invalidate(((ICFCConnection)item).SourcePinId, true);
				Invalidate(((ICFCConnection)item).DestinationPinId, true);
			}

			// The item that actually changed is invalidated last, and Validate runs once after all
			// invalidations for this notification.
			Invalidate(e.Item.Id, false);
			Validate();
		}

		/// <summary>Called immediately before any item is removed that is inside the edited ImplementationObject</summary>
		internal void HandleItemRemoved(CFCItemEventArgs e) {
			// The ancestor walk below needs the item's OwningList chain, which is still attached
			// because this handler runs before the removal.
			if (IgnoreItemChangedEvents)
				return;

			// First call Invalidate for all parents (special rule for child elements).
			ICFCItem item = e.Item;
			while (item != null && item.OwningList != null && item.OwningList.Owner is ICFCItem) {
				item = item.OwningList.Owner as ICFCItem;
				Invalidate(item.Id, false);
			}

			// Then call InvalidateBuddies for second level items (elements and connections).
			if (item is ICFCElement)
				InvalidateBuddies((ICFCElement)item);
			else if (item is ICFCConnection) {
				Invalidate(((ICFCConnection)item).SourcePinId, false);
				Invalidate(((ICFCConnection)item).DestinationPinId, false);
			}

			Invalidate(e.Item.Id, false);
			Validate();
		}

		/// <summary>
		/// Paired with OnTextCellEditDone: group highlighting is switched on when editing starts
		/// and switched off when it ends.
		/// </summary>
		private void OnTextCellBeforeEdit(object sender, System.ComponentModel.CancelEventArgs e) {
			if (sender is CFCTextCell)
				EnableGroupByCFCTextCell(sender as CFCTextCell, true);
		}

		/// <summary>
		/// Climbs from the text cell to its root cell. Group flags are set only when that root is a
		/// basic element cell whose model item belongs to a group. Every item sharing the group id,
		/// including the root's own item, gets the flag, and items without a cell are skipped.
		/// </summary>
		private void EnableGroupByCFCTextCell(CFCTextCell textCell, bool bEnable) {
			GfxCell parent = textCell.Parent;
			while (parent != null && parent.Parent != null)
				parent = parent.Parent;

			if (parent != null && parent is CFCBasicElementCell) {
				ICFCItem5 parentItem = Host.ImplementationObject.Find(((CFCBasicElementCell)parent).ItemId) as ICFCItem5;

				if (parentItem != null && parentItem.IsPartOfAGroup) {
					// The LINQ query is deferred, so it is evaluated while the foreach below runs.
					IEnumerable<long> children = from item in Host.ImplementationObject.Items.OfType<ICFCItem5>()
												 where item.ElementGroupId == parentItem.ElementGroupId
												 select item.Id;

					foreach (long child in children) {
						CFCBasicElementCell e = GetCellForItem(child) as CFCBasicElementCell;
						if (e != null)
							e.GroupEnabled = bEnable;
					}
				}
			}
		}

		private void OnTextCellEditDone(object sender, System.EventArgs e) {
			if (sender is CFCTextCell)
				EnableGroupByCFCTextCell(sender as CFCTextCell, false);
		}

		private void OnTextCellAfterEdit(object sender, AfterEditCancelEventArgs e) {
			// If the host refuses modification, setting Cancel rejects the edited text, so no text
			// change follows.
			if (!this.Host.AttemptToModify()) {
				e.Cancel = true;
				return;
			}
		}

		/// <summary>Called when any cell control issues the TextChanged event</summary>
		internal void OnTextCellTextChanged(object sender, GfxCellTextChangedEventArgs e) {
			// The finally block makes EndCompoundAction run on every exit from this method,
			// including when an exception is thrown.
			try {
				if (!Host.AttemptToModify())
					return;

				Host.BeginCompoundAction();

				CFCTextCell cell = sender as CFCTextCell;
				System.Diagnostics.Debug.Assert(cell != null);
				ICFCText text = Host.ImplementationObject.Find(cell.ItemId) as ICFCText;
				System.Diagnostics.Debug.Assert(text != null);
				System.Diagnostics.Debug.Assert(text.OwningList != null);

				// The element's bounds are captured before the text changes, so the relocation
				// helper can compare the old width with the new one.
				Rectangle oldElementBounds = GetElementRectangle(text);

				Host.PerformAction(new ChangeTextAction(Host, text.Id, e.NewText, true), true, false, true);

				// Follow-up work only happens when the text belongs to an element; for any other
				// owner, only the text change itself is performed.
				ICFCElement element = text.OwningList.Owner as ICFCElement;
				if (element != null) {
					bool callAutoDeclare = false;
					string exprForAutoDeclare = null;
					string presetType = null;
					Guid guid = TypeGuidAttribute.FromObject(element).Guid;
					// For input elements, the helper fills the auto-declare expression or preset
					// type from the pin the input feeds, and may shift the element if its width
					// changed.
					if (guid == APEnvironment.CFCInputElementTypeGuid) {
						callAutoDeclare = true;
						TextCellTextChangedHandleInput(element, oldElementBounds, ref exprForAutoDeclare, ref presetType);
					}
					else if (guid == APEnvironment.CFCOutputElementTypeGuid) {
						callAutoDeclare = true;
						// With getSourcePin false, GetConnectedPin returns the source pin of the
						// connection that ends at this output element's first input.
						ICFCPin inputPin = element.Inputs != null && element.Inputs.Count > 0 ? element.Inputs[0] as ICFCPin : null;
						System.Diagnostics.Debug.Assert(inputPin != null);
						ICFCPin connectedPin = this.GetConnectedPin(inputPin, false);
						ICFCItem3 connectedWithPin = connectedPin != null && connectedPin.OwningList != null ? connectedPin.OwningList.Owner as ICFCItem3 : null;
						if (connectedWithPin != null) {
							ICFCText firstText = Common.GetTextForPin(connectedPin);
							// When fed from the ENO pin of an EN/ENO element, the output is
							// declared as BOOL. Otherwise the expression is built from the
							// statements of the connected item and of the output element, one per
							// line.
							if (connectedWithPin is ICFCElement && ((ICFCElement)connectedWithPin).HasEnEno && firstText != null && firstText.Text.Equals("ENO", StringComparison.OrdinalIgnoreCase)) {
								presetType = "BOOL";
							}
							else {
								LStringBuilder tb = new LStringBuilder();
								if (connectedWithPin != null)
									tb.AppendLine(connectedWithPin.StatementsNoErrors);
								if (element != null)
									tb.AppendLine(((ICFCItem3)element).StatementsNoErrors);

								exprForAutoDeclare = tb.ToString();
							}
						}
						else {
							// With no connected item, only the output element's own statements go
							// into the expression.
							LStringBuilder tb = new LStringBuilder();
							if (connectedWithPin != null)
								tb.AppendLine(connectedWithPin.StatementsNoErrors);
							if (element != null)
								tb.AppendLine(((ICFCItem3)element).StatementsNoErrors);
							exprForAutoDeclare = tb.ToString();
						}
					}
					else if (guid == APEnvironment.CFCBoxElementTypeGuid) {
						// CFC-Box has its own type, needs a separate handling.
						int textType = element.Inputs.Count + element.Outputs.Count;
						// Handle Instance or Input Changed...
						if (text == element.Texts[textType])
							HandleBoxTypeChanged(element.Id, false);
						else if (text == element.Texts[textType + 1]) {
							// Box texts follow the pin texts. With 2 inputs and 1 output, Texts[3]
							// is the type text and Texts[4] is the text handled here, which
							// triggers auto-declare with a preset type.
							callAutoDeclare = true;
							// For method-style calls, the preset type is the prefix from
							// GetTypePrefix or, failing that, the type text up to its last dot, so
							// "FB.Method" gives "FB". Other call kinds use the full type text.
							switch (element.KindOfCall) {
								case KindOfCall.GlobalMethodInstanceCall:
								case KindOfCall.MethodCall:
								case KindOfCall.MethodGetter:
								case KindOfCall.MethodSetter:
									presetType = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
									string prefix = Common.GetTypePrefix(presetType, Host.ObjectGuid);
									if (!string.IsNullOrEmpty(prefix))
										presetType = prefix;
									else {
										int lastDot = presetType.LastIndexOf('.');
										if (lastDot >= 0)
											presetType = presetType.Substring(0, lastDot);
									}
									break;

								default:
									presetType = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
									break;
							}
						}
						else {
							// Texts of the box's input pins trigger HandleInputTextChanged. Any
							// other text position leads to no box-specific action.
							int textIndex = element.Texts.IndexOf(text);
							// CFC-Box Input ID
							if (textIndex >= 0 && textIndex < element.Inputs.Count)
								HandleInputTextChanged(element.Id);
						}
					}
					else if (guid == APEnvironment.CFCComposerElementTypeGuid) {
						if (text == element.Texts[element.Inputs.Count])
							this.HandleComposerTypeChanged(element.Id);
					}
					else if (guid == APEnvironment.CFCSelectorElementTypeGuid) {
						if (text == element.Texts[0])
							this.HandleSelectorTypeChanged(element.Id);
					}
					else if (guid == APEnvironment.CFCSourceConnectionMarkTypeGuid) {
						// The old text is passed along, so the handler can still find what used
						// the previous mark name.
						if (text == element.Texts[0])
							this.HandleSourceConnectionMarkChanged(element.Id, e.OldText);
					}
					else if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid) {
						if (text == element.Texts[0])
							this.HandleSinkConnectionMarkChanged(element.Id, e.OldText);
					}

					// Invalidate cached connection-color table:
					// If one of our elements changed its text, there might be a connection
					// depending on it, or there might be even other sink connection marks which
					// connect to this one - but only if we are a source connection mark now.
					if (element != null) {
						// Starts from all connections of the element. For each one ending at a
						// source connection mark, the connections of every sink mark carrying that
						// mark's name are added, and the whole set is recolored.
						LList<ICFCConnection> connectionsToRemove = new LList<ICFCConnection>(Common.GetAssociatedConnections(Host.ImplementationObject, element));
						LList<ICFCConnection> connectionsToAdd = new LList<ICFCConnection>();
						foreach (ICFCConnection item in connectionsToRemove) {
							if (item.DestinationPin != null && item.DestinationPin.OwningList != null && item.DestinationPin.OwningList.Owner != null && item.DestinationPin.OwningList.Owner is ICFCElement &&
								TypeGuidAttribute.FromObject((item.DestinationPin.OwningList.Owner)).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid) {
								ICFCElement sourceConnectionMark = item.DestinationPin.OwningList.Owner as ICFCElement;
								var sinkConnectionMarks = Common.GetSinkConnectionMarks(Host.ImplementationObject, ((ICFCText)sourceConnectionMark.Texts[0]).Text);
								foreach (ICFCItem sinkConnectionMark in sinkConnectionMarks) {
									if (sinkConnectionMark is ICFCElement)
										connectionsToAdd.AddRange((Common.GetAssociatedConnections(Host.ImplementationObject, (ICFCElement)sinkConnectionMark)));
								}
							}
						}

						connectionsToRemove.AddRange(connectionsToAdd);

						this.RefillConnectionColorTable(connectionsToRemove, true);
					}

					// Handle cell with instance text type name
					bool varExpression = Common.IsVariableExpression(text.Text);

					// A text that is not a variable expression replaces any expression set by the
					// type branches. A variable expression keeps that expression and is passed to
					// the service separately as the last argument.
					if (!varExpression)
						exprForAutoDeclare = text.Text;

					// Auto-declare runs only for the cases that set callAutoDeclare (input, output
					// and box instance text), and only if the option is enabled.
					if (callAutoDeclare && SmartCodingOptionsHelper.EnableAutoDeclare) {
						// Text may refer to none existing vars/signatur: -> implicit declaration
						IAutoDeclareService4 svc = APEnvironment.CreateAutoDeclareService();
						System.Diagnostics.Debug.Assert(svc != null);
						// Without a preset type, the expression falls back to the text itself and
						// gets the "{implicit on}" prefix. An unconnected input therefore sends
						// "{implicit on}" followed by its text.
						if (presetType == null) {
							if (string.IsNullOrEmpty(exprForAutoDeclare))
								exprForAutoDeclare = text.Text;

							exprForAutoDeclare = "{implicit on}" + exprForAutoDeclare;

							IAutoDeclare[] results = svc.Invoke2(Host.ProjectHandle, Host.ObjectGuid, exprForAutoDeclare, false, null, varExpression ? text.Text : null);

							RefactorTextFromAutoDeclare(text, results);
						}
						else {
							// CFC-Box changed: check if corresponding variable already exists
							// (or corresponding instance name, if its an implicit variable at an input)
							if (svc != null && cell is CFCSynEdTextCell && ((CFCSynEdTextCell)cell).AutoTextPrepared && this.Host is CFCEditor &&
									text.Text == ((CFCEditor)Host).LastAutoName) {
								// 1. check the one var/instance name
								IAutoDeclare[] results = svc.Invoke2(Host.ProjectHandle, Host.ObjectGuid, text.Text, false, presetType, null);
								// This path runs only for a text equal to the host's last
								// generated name. A null result sets the box text to "???", and a
								// single result with another name replaces the text with that
								// name.
								if (results == null && element != null)
									ChangeInstanceTextOfBox(element.Id, "???", true, true);
								else if (results.Length == 1 && results[0].Name != ((CFCEditor)Host).LastAutoName)
									ChangeInstanceTextOfBox(element.Id, results[0].Name, true, true);

								// 2. discard last generated name, its no longer needed
								((CFCEditor)Host).LastAutoName = string.Empty;

								((CFCSynEdTextCell)cell).AutoTextPrepared = false;
							}
							else {
								// In every other case, the text is declared with the preset type
								// and renamed according to the results.
								IAutoDeclare[] results = svc.Invoke2(Host.ProjectHandle, Host.ObjectGuid, text.Text, false, presetType, varExpression ? text.Text : null);

								RefactorTextFromAutoDeclare(text, results);
							}
						}
					}
				}
			}
			finally {
				Host.EndCompoundAction();
			}
		}




		/// <summary>Handle text for input transition, act, or macro. Called from OnTextCellTextChanged()</summary>
		internal void TextCellTextChangedHandleInput(ICFCElement element, Rectangle oldBounds, ref string stExpressionForAutoDeclare, ref string stPreselectedType) {
			// GetConnectedPin with true finds the pin on the other end of a connection leaving
			// this element's first output. An EN input of an EN/ENO element gives BOOL; any other
			// connection supplies that item's statements as the expression.
			DiagnosticsDebug.Assert(element != null);
			ICFCPin outputPin = element.Outputs != null && element.Outputs.Count > 0 ? element.Outputs[0] as ICFCPin : null;
			DiagnosticsDebug.Assert(outputPin != null);
			ICFCPin connectedPin = GetConnectedPin(outputPin, true);
			ICFCItem5 connectedWithPin = connectedPin != null && connectedPin.OwningList != null ? connectedPin.OwningList.Owner as ICFCItem5 : null;
			if (connectedWithPin != null) {
				ICFCText firstText = Common.GetTextForPin(connectedPin);
				ICFCElement element2 = connectedWithPin as ICFCElement;
				if (element2 != null && element2.HasEnEno && firstText != null && firstText.Text.Equals("EN", StringComparison.OrdinalIgnoreCase)) {
					stPreselectedType = "BOOL";
				}
				else {
					stExpressionForAutoDeclare = ((ICFCItem3)connectedWithPin).StatementsNoErrors;
				}
			}
			else {
				// An unconnected input clears any expression, so the caller falls back to the text
				// itself.
				stExpressionForAutoDeclare = null;
			}
			// The preset type always passes through GetParamsBaseType, even when no branch above
			// set it.
			stPreselectedType = Common.GetParamsBaseType(stPreselectedType);
			TextCellTextChangedHandleInputMaybeRelocate(element, oldBounds);
		}

		/// <summary>Check if input's const text width got longer or shorter - and adjust its input pin accordingly. Called from OnTextCellTextChanged()</summary>
		internal void TextCellTextChangedHandleInputMaybeRelocate(ICFCElement element, Rectangle oldBounds) {
			// Without a cell for the element, nothing is moved.
			GfxCell cell = GetCellForItem(element.Id);
			if (cell == null)
				return;

			// Size might have changed.
			Rectangle newBounds = new Rectangle(cell.Location, cell.Size);
			// A change in Y means the bounds no longer describe a pure width change, so no move is
			// done.
			if (oldBounds.Y != newBounds.Y) {
				// Vertical position shouldn't have changed - just consider width!
				return;
			}

			int oldRight = oldBounds.X + oldBounds.Width;
			int newRight = newBounds.X + newBounds.Width;
			// Example: old X=100, width 40 (right edge 140) and new X=100, width 60 (right edge
			// 160) give an offset of -20 pixels. After grid conversion, the element is moved left
			// by that amount, so its right edge and pin stay in place.
			int documentOffset = oldRight - newRight;
			Point offsetPoint = new Point(documentOffset, 0);
			// offsetPoint, containing the diff of old right and new right border is in pixel:
			// convert to grid and call OnMoved...
			offsetPoint = PixelToGrid(offsetPoint);

			CFCItemsMovedEventArgs cie = new CFCItemsMovedEventArgs(new long[] { element.Id }, offsetPoint);
			OnMoved(this, cie);
		}

		/// <summary>Search within connections for a given pin. Returns connected pin, either source or sink (parameter getSourcePin)</summary>
		private ICFCPin GetConnectedPin(ICFCPin pin, bool getSourcePin) {
			// The scan is linear over all items, and the first matching connection wins. With
			// getSourcePin true, a connection matches when pin is its source (its destination is
			// returned) or else its destination (its source is returned). With false, only the
			// destination side is checked. The result is null when nothing matches.
			ICFCPin connectedPin = null;
			if (Host.ImplementationObject.Items != null) {
				foreach (object oItem in Host.ImplementationObject.Items) {
					ICFCConnection connect = oItem as ICFCConnection;
					if (connect != null) {
						if (getSourcePin && connect.SourcePin == pin) {
							connectedPin = connect.DestinationPin;
							break;
						}
						else if (connect.DestinationPin == pin) {
							connectedPin = connect.SourcePin;
							break;
						}
					}
				}
			}
			return connectedPin;
		}

		/// <summary>
		/// Returns Rectangle.Empty when the text is not owned by an element or the element has no
		/// cell.
		/// </summary>
		internal System.Drawing.Rectangle GetElementRectangle(ICFCText text) {
			Rectangle oldElementBounds = Rectangle.Empty;
			ICFCElement element = ((ICFCItem)(text))?.OwningList?.Owner as ICFCElement;
			if (element != null) {
				GfxCell cell = GetCellForItem(element.Id);
				if (cell != null)
					oldElementBounds = new Rectangle(cell.Location, cell.Size);
			}

			return oldElementBounds;
		}

		/// <summary>Replaces the original names in the text by the names returned from auto declare; applied via ChangeTextAction.</summary>
		private void RefactorTextFromAutoDeclare(ICFCText text, IAutoDeclare[] adResults) {
			// Null results lead to no action. Each result with a non-empty OriginalName has every
			// occurrence of that name in the text replaced with its new name. The resulting text
			// is applied through a ChangeTextAction.
			if (adResults != null) {
				string resText = text.Text;
				foreach (IAutoDeclare ad in adResults) {
					if (ad is IAutoDeclare5 && !string.IsNullOrEmpty(((IAutoDeclare5)ad).OriginalName))
						resText = resText.Replace(((IAutoDeclare5)ad).OriginalName, ad.Name);
				}
				Host.PerformAction(new ChangeTextAction(Host, text.Id, resText, true), true, false, true);
			}
		}

		/// <summary>Returns signature with all bases in one list</summary>
		private List<ISignature2> GetSignatureWithBases(ISignature2 sign) {
			// The list runs from the given signature down through each base until GetBaseSignature
			// returns null; a null argument gives an empty list.
			List<ISignature2> all = new List<ISignature2>();
			while (sign != null) {
				all.Add(sign);
				sign = APEnvironment.LanguageModelMgr.GetBaseSignature(sign);
			}
			return all;
		}

		/// <summary>Called when text cell of instance text is editted; intended to transfer input/output/inout prototypes into ExtRef-Box as parameters</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Refactoring would be too risky")]
		internal void HandleInstanceTextChanged(long boxId) {
			ICFCElement box = Host.ImplementationObject.Find(boxId) as ICFCElement;
			DiagnosticsDebug.Assert(box != null);

			// The instance text sits right after the pin texts, and the input text directly after
			// it.
			string instanceText = ((ICFCText)box.Texts[box.Inputs.Count + box.Outputs.Count]).Text;
			string inputText = ((ICFCText)box.Texts[box.Inputs.Count + box.Outputs.Count + 1]).Text;

			// Any exception from either part of the body is caught and discarded by the empty
			// catch.
			try {
				// If a variable of the edited object's signature matches the input text, ignoring
				// case, and has a structured initializer, each component assignment sets the
				// ReadWrite parameter of the same name to its right-hand value.
				if (!string.IsNullOrEmpty(inputText) && box.Parameters != null && box.Parameters.Count > 0) {
					// Add parameters for global instances.
					ISignature instanceSignature = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid).GetSignature(Host.ObjectGuid);
					if (instanceSignature == null) {
						IPreCompileContext preCompileContext;
						instanceSignature = APEnvironment.LanguageModelMgr.FindSignature(Host.ObjectGuid, out preCompileContext);
					}
					if (instanceSignature == null)
						return;
					foreach (IVariable variable in instanceSignature.All) {
						if (variable.OrgName.Equals(inputText, StringComparison.InvariantCultureIgnoreCase)) {
							if (variable.Initial is IStructureInitialization) {
								IStructureInitialization initialization = variable.Initial as IStructureInitialization;
								if (initialization.CompoInits != null && initialization.CompoInits.Length > 0) {
									foreach (IAssignmentExpression assignment in initialization.CompoInits) {
										ICFCParameter2 parameter = box.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.ReadWrite && p.Identifier.Equals(assignment.LValue.ToString(), StringComparison.InvariantCultureIgnoreCase));
										if (parameter != null && assignment.RValue != null && this.Host.AttemptToModify())
											this.Host.PerformAction(new ChangeParameterAction(Host, parameter, assignment.RValue.ToString(), false), false, false, true);
									}
								}
							}
						}
					}
				}

				// Only the first signature found for the instance text is used, together with its
				// chain of base signatures.
				IEnumerable<ISignature2> found = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, instanceText, true);
				DiagnosticsDebug.Assert(found != null);
				// Hopefully there is only one member. If not: take the first one
				List<ISignature2> bases = GetSignatureWithBases(found.FirstOrDefault());

				foreach (ISignature2 sign in bases) {
					// Only inputs of Class signatures that carry the input_constant attribute are
					// turned into parameters.
					for (int i = sign.AllInputs.Length - 1; i >= 0; i--) {
						if (sign.POUType == Operator.Class && sign.AllInputs[i].HasAttribute("input_constant")) {
							ICFCParameter2 parFromSign = Common.GetParameterFromSignature(inputText, sign.AllInputs[i]);
							if (parFromSign != null) {
								ICFCParameter2 par = box.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.ReadWrite && p.Identifier.Equals(parFromSign.Identifier, StringComparison.InvariantCultureIgnoreCase));
								if (par == null) {
									// Add input_constant to parameters.
									if (Host.AttemptToModify())
										AddParameter(boxId, parFromSign, false, false);
								}
								else {
									// Existing parameters are updated by direct assignment rather
									// than through PerformAction. InitialValue is copied only when
									// the signature provides one.
									par.Category = parFromSign.Category;
									par.Unit = parFromSign.Unit;
									par.Min = parFromSign.Min;
									par.Max = parFromSign.Max;
									par.Description = parFromSign.Description;
									if (parFromSign.InitialValue != null)
										par.InitialValue = parFromSign.InitialValue;
								}
							}
						}
					}
				}
			}
			catch { }
		}

		#endregion

		/// <summary>
		/// A tooltip fires once the mouse has stayed still for 2,500,000 ticks (0.25 s at 100 ns
		/// per tick) while the window is in front. Any movement resets the start time and the
		/// hovered flag.
		/// </summary>
		internal void HandleTimer() {
			// Are we waiting for a Tooltip-handling?
			if (this._currentHoverPosition == this._currentMousePosition) {
				if (!this._hovered && this._windowInFront) {
					if ((DateTime.Now.Ticks - this._hoverStartTicks) >= 2500000)	// = 0,25 sec
					{
						this.ProcessMouseHover();
						this._hovered = true;
					}
				}
			}
			else {
				this._currentHoverPosition = this._currentMousePosition;
				this._hoverStartTicks = DateTime.Now.Ticks;
				this._hovered = false;
			}

			// Ensure change-updates in case of live-updates for connect-endpoints
			Rectangle bounds = Control.RectangleToCanvas(((Control)this.Control).Bounds);

			// Ensure update of connection color table
			if (this._scrollTime.HasValue && !this.ReadOnly && new TimeSpan(DateTime.Now.Ticks - this._scrollTime.Value.Ticks) > COLOR_TABLE_RECREATION_TIMESPAN) {
				// On each tick while the scroll time is older than COLOR_TABLE_RECREATION_TIMESPAN
				// and the editor is writable, the view is repainted and the refresh flag is
				// raised. Otherwise the flag is cleared.
				this.Control.Repaint();
				this._bRefreshColors = true;
			}
			else
				this._bRefreshColors = false;

			if (this.ProcessUndelayedMouseHover())
				this.Control.Repaint();
		}
		/// <summary>
		/// Integer division halves the grid size, so (10,20) with grid 15 gives (17,27).
		/// </summary>
		private Point MakeCenterPoint(Point pt, int gridSize) {
			return new Point(pt.X + gridSize / 2, pt.Y + gridSize / 2);
		}
	}
}
