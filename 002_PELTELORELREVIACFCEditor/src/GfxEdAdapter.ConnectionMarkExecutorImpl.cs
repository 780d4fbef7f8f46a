/*
 * Toggles connection marks on the current selection. Can and Is look up each selected id in the
 * host's implementation object and test either a pin's connections or the element's type GUID. Do
 * then uses Is to choose between removing and adding marks, and passes the undoable-action
 * callback on unchanged. Only mark elements that implement ICFCElement8 and are not routed over
 * two editors count, so other mark elements neither enable the command nor switch it to removal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	partial class GfxEdAdapter
	{
		private partial class ConnectionMarkExecutorImpl : ICommandExecutor
		{
			private GfxEdAdapter _adapter;

			internal ConnectionMarkExecutorImpl(GfxEdAdapter adapter)
			{
				if (adapter == null)
					throw new ArgumentNullException("adapter");

				this._adapter = adapter;
			}

			#region ICommandExecutor Members

			public bool Can()
			{
				// A non-null page selection disables the command, whatever items are also
				// selected.
				if (this._adapter.Host.SelectedPageIds != null)
					return false;
				else
					foreach (long itemId in _adapter.SelectedItems)
					{
						ICFCItem item = this._adapter.Host.ImplementationObject.Find(itemId);
						Debug.Assert(item != null);
						if (item is ICFCPin)
						{
							// One connection on any selected pin is enough to enable the command,
							// even if no mark exists yet.
							System.Collections.Generic.IList<ICFCConnection> conns = Common.GetAssociatedConnections(this._adapter.Host.ImplementationObject, item as ICFCPin, false);
							if (conns != null && conns.Count > 0)
								return true;
						}
						else if (item is ICFCElement)
						{
							// A mark element counts only if it implements ICFCElement8 and
							// IsRoutedOver2Editors is false; a mark without ICFCElement8 never
							// enables the command.
							if ((TypeGuidAttribute.FromObject(item)).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
							{
								if (item is ICFCElement8)
								{
									if (!((item as ICFCElement8).IsRoutedOver2Editors))
										return true;
								}
							}
							else if ((TypeGuidAttribute.FromObject(item)).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
							{
								if (item is ICFCElement8)
								{
									if (!((item as ICFCElement8).IsRoutedOver2Editors))
										return true;
								}
							}
						}
					}
				// Also reached for an empty selection, so with nothing selected the command stays
				// disabled.
				return false;
			}

			public bool Is()
			{
				foreach (long itemId in _adapter.SelectedItems)
				{
					ICFCItem item = this._adapter.Host.ImplementationObject.Find(itemId);
					Debug.Assert(item != null);
					if (item is ICFCPin)
					{
						System.Collections.Generic.IList<ICFCConnection> conns = Common.GetAssociatedConnections(this._adapter.Host.ImplementationObject, item as ICFCPin, false);
						if (conns != null)
						{
							foreach (ICFCConnection connection in conns)
							{
								ICFCElement sourceElement = connection.SourcePin.OwningList.Owner as ICFCElement;
								ICFCElement destElement = connection.DestinationPin.OwningList.Owner as ICFCElement;

								// A connection counts as marked when its source pin belongs to a
								// sink mark or its destination pin belongs to a source mark.
								if ((sourceElement != null && TypeGuidAttribute.FromObject(sourceElement).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
									|| (destElement != null && TypeGuidAttribute.FromObject(destElement).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid))
								{
									// Both ends must be ICFCElement8 and not routed over two
									// editors; if either end is a plain element, the connection is
									// not treated as marked.
									if (sourceElement is ICFCElement8 && !(sourceElement as ICFCElement8).IsRoutedOver2Editors
										&& destElement is ICFCElement8 && !(destElement as ICFCElement8).IsRoutedOver2Editors)
									{
										return true;
									}
								}
							}
						}
					}
					else if (item is ICFCElement)
					{
						// A selected mark element counts as marked by itself, so Do removes marks
						// instead of adding them.
						if ((TypeGuidAttribute.FromObject(item)).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
						{
							if (item is ICFCElement8)
							{
								if (!((item as ICFCElement8).IsRoutedOver2Editors))
									return true;
							}
						}
						else if ((TypeGuidAttribute.FromObject(item)).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
						{
							if (item is ICFCElement8)
							{
								if (!((item as ICFCElement8).IsRoutedOver2Editors))
									return true;
							}
						}
					}
				}
				return false;
			}

			public bool OfflineOnly { get { return true; } }

			public void Do(Action<IUndoableAction> action)
			{
				// One marked pin or mark element anywhere in the selection switches the whole
				// command to removal, even if other selected pins are unmarked.
				if (Is())
					RemoveConnectionMarks(action);
				else
					AddConnectionMarks(action);
			}
			#endregion
		}
	}
}
