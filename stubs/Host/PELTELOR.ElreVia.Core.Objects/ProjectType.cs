// Stands in for the host framework's ProjectType.

namespace PELTELOR.ElreVia.Core.Objects
{
	public enum ProjectType
	{
		Project, Library, Other
	}
}
