/*
 * Inserts one item into the implementation object at a position derived from the layout on the
 * current page. The item goes before the nearest element to its right on the same row, or
 * otherwise before the nearest element below it. The position is computed on the first Redo and
 * then kept, so later Redos and Undo use the same index. Routed connection marks are the
 * exception: Undo deletes them through RemoveRoutedConnMarkAction, and any Redo after that only
 * shows a warning.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
	internal class TopologicalInsertAction : AbstractAction
	{
		ICFCItem _item;
		bool _alwaysAssignNewIds;
		int _index = -1;
		/// <summary>
		/// Set once Undo has deleted a routed mark across editors; from then on, Redo does nothing
		/// but warn.
		/// </summary>
		bool _bWillBe2ndTimeRedoForRemoteConnectionMarks;

		public TopologicalInsertAction(IHost host, ICFCItem item, bool alwaysAssignNewIds = false, bool useElementPageId = false) : base(host) {
			if (host == null) {
				throw new ArgumentNullException("host");
			}
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			_item = item;
			_alwaysAssignNewIds = alwaysAssignNewIds;
			_bUseElementPageId = useElementPageId;
         AssignPageId(item);
		}

		public override string Description { get { return String.Empty; } }

		public override object Undo() {
			if (_item is ICFCElement8 && (_item as ICFCElement8).IsRoutedOver2Editors) {
				// routed ConnectionMark to remote ConnectionMarkDest
            ICFCItem itemCopy = _item;
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            long[] ids = new long[] { _item.Id };
				RemoveRoutedConnMarkAction removeAction = new RemoveRoutedConnMarkAction(_host, ids, true, false);
				// 2 Details: 1. Keyboard-'-'-information not necessary. 2. host is used for paste operation, that's why _host
				removeAction.Redo();
				_bWillBe2ndTimeRedoForRemoteConnectionMarks = true;
			} else {
            // Removal uses the index chosen by Redo, so the item must still be at that position.
            GetModifiableImplementationObject().Items.RemoveAt(_index);
            _item.OwningList = null;
			}
         return new long[] {_item.Id};
		}

		public override object Redo() {
			if (_bWillBe2ndTimeRedoForRemoteConnectionMarks) { 
				APEnvironment.MessageService.Warning(Strings.RCMErrRedoOfPasteConnMarkNotImplemented, "Redo"); //operation could not be redone
				return new long[1] { _item.Id };
			}
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
         Debug.Assert(implObj != null);
			long pageId;
			// Page choice: with exactly one selected page, the element's own page is used when
			// requested, and otherwise the selected page. With no selected page or several, pageId
			// is -1.
			if (_host.SelectedPageIds != null && _host.SelectedPageIds.Length == 1 && _bUseElementPageId && _item is ICFCElement2) {
				pageId = (_item as ICFCElement2).OwningPageId;
			} else if (_host.SelectedPageIds != null && _host.SelectedPageIds.Length == 1) {
				pageId = _host.SelectedPageIds[0];
			}
			else {
				pageId = -1;
			}
			if (_index < 0) {
				if (implObj.Items.Count == 0) {
					_index = 0;
				} else {
					int columnShift, rowShift, minRowShift = -1, minColumnShift = -1, minRowShiftWithNoColumnShift = -1, minRowShiftWithColumnShift = -1, minRowShiftFeature1 = -1;
					int minColumnFeature1 = -1;
					int indexMinRowShiftFeature1 = 0;
					for (int i = 0; i < implObj.Items.Count; ++i) {
						ICFCElement2 elem = implObj.Items[i] as ICFCElement2;
						if (elem != null && elem.OwningPageId == pageId) {
							int column = elem.Bounds.X;
							rowShift = elem.Bounds.Y - _item.Bounds.Y;
							// minRowShiftFeature1 holds the smallest positive row distance until
							// an element on the same row is seen; from then on it stays 0.
							if (rowShift > 0 && rowShift < minRowShiftFeature1 || rowShift > 0 && minRowShiftFeature1 < 0) {
								minRowShiftFeature1 = rowShift;
								minRowShiftWithColumnShift = i;
							}
							// indexMinRowShiftFeature1 ends up as the index of the first element
							// with the smallest positive row distance below the item.
							if (rowShift > 0 && rowShift < minRowShift || rowShift > 0 && minRowShift < 0)   {
								if (rowShift == minRowShift) {
									if (column < minColumnFeature1) {
										indexMinRowShiftFeature1 = i;
									}
								} else {
									indexMinRowShiftFeature1 = i;
								}
								minRowShift = rowShift;
								minColumnFeature1 = column;
							}
							if (rowShift == 0) {
								minRowShiftFeature1 = 0;
								columnShift = column - _item.Bounds.X;
								// Among elements on the same row, the nearest one to the right is
								// chosen.
								if (columnShift > 0 && columnShift < minColumnShift || columnShift > 0 && minColumnShift < 0) {
									minColumnShift = columnShift;
									minRowShiftWithNoColumnShift = i;
								}
							}
						}
					}
					// Example: the item is at (100, 50), A is at (200, 50) and B at (10, 80). A is
					// on the same row, 100 to the right, so the item is inserted at A's index even
					// though B is below.
					if (minRowShiftFeature1 > 0) {
						if (minRowShift > 0) {
							_index = indexMinRowShiftFeature1;
						} else {
							_index = minRowShiftWithColumnShift;
						}
					} else if (minRowShiftFeature1 == 0) {
						if (minColumnShift > 0) {
							_index = minRowShiftWithNoColumnShift;
						} else if (minRowShift > 0) {
							_index = indexMinRowShiftFeature1;
						} else {
							_index = -1;
						}
					} else {
						_index = -1;
					}
				}
				// With no element to the right or below, the item is appended at the end of the
				// list. When there is a page, the scan instead stops before the next page entry
				// after pageId, or at the end of the list.
				if (_index == -1) {
					if (pageId == -1) {
						_index = implObj.Items.Count;
					} else {
						_index = implObj.Items.IndexOf(pageId) + 1;
						while (_index < implObj.Items.Count) {
							if (implObj.Items[_index] is ICFCPage) {
								break;
							}
							++_index;
						}
					}
				}
			}
			Debug.Assert(_index >= 0);
			ICFCItem item = CreateCloneOfPrototypeItem<ICFCItem>(_item, implObj, _alwaysAssignNewIds);

			if (item is ICFCElement8 && (item as ICFCElement8).IsRoutedOver2Editors) {
				// routed ConnectionMark to remote ConnectionMarkDest
				ICFCElement8 source = item as ICFCElement8;
				if (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(source)) {
					// A source mark refers to itself as its source connection mark, using the
					// clone's id.
					source.ConnectedSrcConnMarkId = source.Id;
				}
			}
         implObj.Items.Insert(_index, item);
         // Later Redos clone with the caller's flag cleared.
         _alwaysAssignNewIds = false; // for next Redo

         return new long[] {_item.Id};
		}
	}
}
