// Stands in for the host framework's GenericCellDataType.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum GenericCellDataType
	{
		Range32,
		FixedChoice,
	}
}
