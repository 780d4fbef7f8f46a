// Stands in for the host framework's Formatting.

namespace PELTELOR.ElreVia.DocExport
{
	public enum Formatting
	{
		Pretty = 2,
	}
}
