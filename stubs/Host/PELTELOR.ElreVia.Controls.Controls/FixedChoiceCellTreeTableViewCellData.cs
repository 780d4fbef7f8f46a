// Stands in for the host framework's FixedChoiceCellTreeTableViewCellData.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class FixedChoiceCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		public FixedChoiceCellTreeTableViewCellData(int nSelection, ArrayList items) : base(GenericCellDataType.FixedChoice)
		{
			Selection = nSelection;
			Items = items;
		}

		public int Selection { get; }

		public ArrayList Items { get; }

		public override string ToString()
		{
			return Selection >= 0 && Selection < Items.Count ? Convert.ToString(Items[Selection]) : string.Empty;
		}
	}
}
