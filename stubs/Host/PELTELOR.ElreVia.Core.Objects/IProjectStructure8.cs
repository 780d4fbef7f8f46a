// Stands in for the host framework's IProjectStructure8.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectStructure8 : IProjectStructure6
	{
	}
}
