// Stands in for the host framework's GfxCellCollection: the child cells of a cell or of the control.
using System;
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxCellCollection : Collection<GfxCell>
	{
		private readonly GfxCell _ownerCell;

		private readonly GfxEdControl _ownerControl;

		public GfxCellCollection()
		{
		}

		public GfxCellCollection(GfxCell ownerCell)
		{
			_ownerCell = ownerCell;
		}

		public GfxCellCollection(GfxEdControl ownerControl)
		{
			_ownerControl = ownerControl;
		}

		protected override void InsertItem(int index, GfxCell item)
		{
			base.InsertItem(index, item);
			if (_ownerCell != null || _ownerControl != null)
			{
				item.Parent = _ownerCell;
				item.OwnerControl = _ownerControl;
				item.Control?.OnCellAdded(item);
			}
		}

		protected override void RemoveItem(int index)
		{
			GfxCell item = this[index];
			GfxEdControl control = item.Control;
			base.RemoveItem(index);
			if (_ownerCell != null || _ownerControl != null)
			{
				item.Parent = null;
				item.OwnerControl = null;
				control?.OnCellRemoved(item);
			}
		}

		protected override void ClearItems()
		{
			while (Count > 0)
				RemoveItem(Count - 1);
		}
	}
}
