/*
 * Collects pins and connections while a CFC implementation is visited, for the auto-connect
 * subclasses: all pins, the selected ones, and each connection's destination pin as a key in a
 * set. Subclasses must assign _adapter before the visit.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class AbstractAutoConnectVisitor : AbstractCFCItemVisitor
	{
		protected GfxEdAdapter _adapter;
		protected LList<ICFCPin> _allPins = new LList<ICFCPin>();
		protected LList<ICFCPin> _selectedPins = new LList<ICFCPin>();
		protected LDictionary<ICFCPin, object> _connectedInputPins = new LDictionary<ICFCPin,object>();


		public AbstractAutoConnectVisitor()
		{
		}

		protected override void DoAction(ICFCPin item)
		{
			_allPins.Add(item);
			if (IsSelected(item))
				_selectedPins.Add(item);
		}

		protected override void DoAction(ICFCConnection item)	
		{
			if (item.DestinationPin != null)
				_connectedInputPins[item.DestinationPin] = null;
		}


		private bool IsSelected(ICFCPin pin)
		{
			Debug.Assert(pin != null);

			GfxCell cell;
			// Walks up the parent chain, so a pin also counts as selected when its element's cell
			// is selected.
			for (cell = _adapter.GetCellForItem(pin.Id); cell != null; cell = cell.Parent)
				if (cell.Selected)
					return true;
			return false;
		}
	}
}
