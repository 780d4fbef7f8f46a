// Stands in for the host framework's GenericCellTreeTableViewCellData.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public abstract class GenericCellTreeTableViewCellData
	{
		protected GenericCellTreeTableViewCellData(GenericCellDataType type)
		{
			Type = type;
		}

		public GenericCellDataType Type { get; }
	}
}
