// Stands in for the host framework's IProjectConverterFactory.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectConverterFactory
	{
		string Name { get; }

		string FileFilter { get; }

		ProjectType ProjectType { get; }
	}
}
