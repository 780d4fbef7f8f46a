/*
 * Removes unconnected variable pins from box, composer and selector elements. With a selection,
 * Can enables the command if any selected item has one of those types. With an empty selection,
 * Can enables it for the whole diagram, and Do first asks for confirmation and then selects every
 * matching item. Do decides per element whether to trim inputs, outputs or both, removes
 * unconnected pins from the end down, and finally selects the items saved at the start.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private class RemoveUnusedPinsExecutorImpl : ICommandExecutor
		{
			private GfxEdAdapter _adapter;

			internal RemoveUnusedPinsExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor Members

			public bool Can()
			{
				// An empty selection enables the command, because Do then covers every matching
				// item in the diagram.
				if (_adapter.SelectedItems.Length != 0)
				{
					foreach (long itemId in _adapter.SelectedItems)
					{
						ICFCItem item = this._adapter.Host.ImplementationObject.Find(itemId);
						Debug.Assert(item != null);

						Guid itemGuid = Core.Components.TypeGuidAttribute.FromObject(item).Guid;
						if (itemGuid == APEnvironment.CFCBoxElementTypeGuid
							|| itemGuid == APEnvironment.CFCComposerElementTypeGuid
							|| itemGuid == APEnvironment.CFCSelectorElementTypeGuid)
							return true;
					}
					return false;
				}
				else
					return true;
			}

			public bool Is() { return false; }

			public bool OfflineOnly { get { return true; } }

			public void Do(Action<IUndoableAction> action)
			{
				// The selection is saved before any matching items are selected, so the final
				// Select call restores the user's own selection.
				long[] oldSelectedItems = _adapter.SelectedItems;

				if (_adapter.SelectedItems.Length == 0)
				{
					var message = Strings.RemoveUnusedPinsForMultipleItems;
					// Any answer other than Yes cancels the command before anything changes.
					if (APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, "CFCEditorPrompToRemoveUnusedPinsForMultipleItems") != PromptResult.Yes)
						return;
					foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items)
					{
						Guid itemGuid = Core.Components.TypeGuidAttribute.FromObject(item).Guid;
						if (itemGuid == APEnvironment.CFCBoxElementTypeGuid
							|| itemGuid == APEnvironment.CFCComposerElementTypeGuid
							|| itemGuid == APEnvironment.CFCSelectorElementTypeGuid)
							_adapter.Select(item.Id, true);
					}
				}

				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCItem item = this._adapter.Host.ImplementationObject.Find(itemId);
					if (item != null)
					{
						bool removeVariableInputs = false;
						bool removeVariableOutputs = false;
						Guid itemGuid = Core.Components.TypeGuidAttribute.FromObject(item).Guid;
						if (itemGuid == APEnvironment.CFCBoxElementTypeGuid)
						{
							// Box kinds not listed here leave both flags false, so those boxes
							// keep all their pins.
							switch ((item as ICFCElement).KindOfCall)
							{
								case KindOfCall.INPUT:
								case KindOfCall.OUTPUT:
								case KindOfCall.INOUT:
								case KindOfCall.INOUT_INTERNAL:
								case KindOfCall.INOUT_READ:
									removeVariableInputs = true;
									removeVariableOutputs = true;
									break;
								case KindOfCall.RETURN:
								case KindOfCall.OUTPUT_INVERTED:
									removeVariableOutputs = true;
									break;
							}
						}
						else if (itemGuid == APEnvironment.CFCComposerElementTypeGuid)
						{
							removeVariableInputs = true;
						}
						else if (itemGuid == APEnvironment.CFCSelectorElementTypeGuid)
						{
							removeVariableOutputs = true;
						}
						ICFCElement element = item as ICFCElement;
						if (element != null)
						{
							if (removeVariableInputs)
							{
								// EnEno is always part of the inputs
								int skipNumber = element.EnEno ? 1 : 0;
								// Walking from the last pin down means a removal never shifts the
								// pins still to be visited.
								for (int i = element.Inputs.Count - 1; i >= skipNumber; i--)
								{
									if (Common.IsConnected(_adapter.Host.ImplementationObject, (ICFCPin)element.Inputs[i]))
										continue;
									// Stops before the count would fall below the minimum; for
									// example, with 3 inputs and a minimum of 2, one pin is
									// removed and the next check, 1 < 2, breaks.
									if (element.Inputs.Count - 1 < element.MinInputPinCount)
										break;
									// Connected pins are skipped, not treated as a stop, so
									// unconnected pins below them can still be removed.
									_adapter.RemoveInputFromComplexElement(element.Id, i, true);
								}
							}
							if (removeVariableOutputs)
							{
								// EnEno is always part of the outputs
								int skipNumber = element.EnEno ? 1 : 0;
								for (int i = element.Outputs.Count - 1; i >= skipNumber; i--)
								{
									if (Common.IsConnected(_adapter.Host.ImplementationObject, (ICFCPin)element.Outputs[i]))
										continue;
									// Same minimum rule as for inputs, applied to
									// MinOutputPinCount.
									if (element.Outputs.Count - 1 < element.MinOutputPinCount)
										break;
									_adapter.RemoveOutputFromComplexElement(element.Id, i, true);
								}
							}
						}
					}
				}
				_adapter.Select(oldSelectedItems, true);
			}
			#endregion
		}
	}
}
