/*
 * Resets the pins of box, composer and selector elements by running the adapter's type-changed
 * handler for each one. Can and the empty-selection path of Do work as in the unused-pin command:
 * an empty selection enables the command for the whole diagram. Do then asks for confirmation and
 * selects every matching item before resetting. The selection saved at the start is reselected at
 * the end.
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
		private class ResetPinsExecutorImpl : ICommandExecutor
		{
			private GfxEdAdapter _adapter;

			internal ResetPinsExecutorImpl(GfxEdAdapter adapter)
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
				// The selection is saved before matching items are selected, so the user's own
				// selection can be restored afterwards.
				long[] oldSelectedItems = _adapter.SelectedItems;

				if (_adapter.SelectedItems.Length == 0)
				{
					string message = Strings.ResetPinsForMultipleItems;
					// Any answer other than Yes cancels the command before any pin is reset.
					if (APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, "CFCEditorPromptToResetPinsForMultipleItems") != PromptResult.Yes)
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
						Guid itemGuid = Core.Components.TypeGuidAttribute.FromObject(item).Guid;
						// Each element type has its own handler; only the box handler takes the
						// extra true argument.
						if (itemGuid == APEnvironment.CFCBoxElementTypeGuid)
						{
							_adapter.HandleBoxTypeChanged(item.Id, true);
						}
						else if (itemGuid == APEnvironment.CFCComposerElementTypeGuid)
						{
							_adapter.HandleComposerTypeChanged(item.Id);
						}
						else if (itemGuid == APEnvironment.CFCSelectorElementTypeGuid)
						{
							_adapter.HandleSelectorTypeChanged(item.Id);
						}
					}
				}
				_adapter.Select(oldSelectedItems, true);
			}
			#endregion
		}
	}
}
