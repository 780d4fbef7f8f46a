/*
 * Collects what a copy to the clipboard should contain: the selected elements and pages, plus only
 * those connections that run from an output pin of a collected element to an input or in-out pin
 * of one. During the visit, selected elements record their pins by direction and every visited
 * connection is buffered. The final step filters the connections and fixes the result array. One
 * subclass decides selection by selected cells in the graphical editor, the other by the selected
 * pages.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal abstract class AbstractClipboardContentCollector : AbstractCFCItemVisitor
	{
		private LList<ICFCItem> _topLevelItemList = new LList<ICFCItem>();
		private LList<ICFCConnection> _connectionList = new LList<ICFCConnection>();
		private LHashSet<ICFCPin> _inputPins = new LHashSet<ICFCPin>();
		private LHashSet<ICFCPin> _outputPins = new LHashSet<ICFCPin>();
		private ICFCItem[] _itemsToCopy;

		protected abstract bool IsSelected(ICFCElement element);
		protected abstract bool IsSelected(ICFCPage page);

		protected AbstractClipboardContentCollector()
		{
		}

		public ICFCItem[] ItemsToCopy
		{
			get { return _itemsToCopy; }
		}

		/// <summary>
		/// Valid only after the final step, because before it _itemsToCopy is null and
		/// Array.ConvertAll throws.
		/// </summary>
		public long[] GetItemIdsToCopy()
		{
			return Array.ConvertAll<ICFCItem, long>(_itemsToCopy, delegate(ICFCItem item) { return item.Id; });
		}

		protected override void DoAction(ICFCConnection item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			_connectionList.Add(item);
		}

		protected override void DoAction(ICFCPin item)
		{
			switch (item.Direction)
			{
				case PinDirection.Input:
				case PinDirection.InOut:
					_inputPins.Add(item);
					break;
				case PinDirection.Output:
					_outputPins.Add(item);
					break;
			}
		}

		protected override bool DoAction(ICFCElement item)
		{
			if (!IsSelected(item))
				return false;

			_topLevelItemList.Add(item);
			// The element's pins are visited here so that their directions are recorded in the pin
			// sets.
			if (item.Inputs != null)
				foreach (ICFCPin pin in item.Inputs)
					pin.Accept(this);

			if (item.Outputs != null)
				foreach (ICFCPin pin in item.Outputs)
					pin.Accept(this);

			return false;
		}

		protected override bool DoAction(ICFCPage item)
		{
			if (!IsSelected(item))
				return false;
			
			_topLevelItemList.Add(item);
			return false;
		}

		/// <summary>
		/// Top-level items come first, then connections. Example: with elements A and B selected, a
		/// connection from A.out to B.in is kept, while a connection from A.out to C.in is dropped
		/// because C's pin was never recorded.
		/// </summary>
		protected override void DoActionFinal(ICFCImplementationObject impl)
		{
			LList<ICFCItem> itemList = new LList<ICFCItem>(_topLevelItemList);
			foreach (ICFCConnection connection in _connectionList)
			{
				if (_outputPins.Contains(connection.SourcePin) && _inputPins.Contains(connection.DestinationPin))
					itemList.Add(connection);
			}

			_itemsToCopy = new ICFCItem[itemList.Count];
			itemList.CopyTo(_itemsToCopy);
		}
	}


	internal class CellsClipboardContentCollector : AbstractClipboardContentCollector
	{
		private GfxEdAdapter _adapter;

		internal CellsClipboardContentCollector(GfxEdAdapter adapter)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");
			_adapter = adapter;
		}

		protected override bool IsSelected(ICFCElement element)
		{
			GfxCell cell = _adapter.GetCellForItem(element.Id);
			return cell != null && cell.Selected;
		}

		protected override bool IsSelected(ICFCPage page)
		{
			return false;
		}
	}


	internal class PagesClipboardContentCollector : AbstractClipboardContentCollector
	{
		private PageSelectionAdapter _adapter;

		internal PagesClipboardContentCollector(PageSelectionAdapter adapter)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");
			_adapter = adapter;
		}

		protected override bool IsSelected(ICFCElement element)
		{
			// An element counts as selected only when it exposes its owning page and that page is
			// selected.
			return element is ICFCElement2 && IsSelected(((ICFCElement2)element).OwningPage);
		}

		protected override bool IsSelected(ICFCPage page)
		{
			// Linear search of the selected page ids; a null list means no page is selected.
			if (_adapter.SelectedPageIds != null)
				foreach (long id in _adapter.SelectedPageIds)
					if (page.Id == id)
						return true;
			return false;
		}
	}
}
