// Stands in for the host framework's ITargetDirectoryDefinition.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface ITargetDirectoryDefinition
	{
		int Id { get; }

		string DefaultValue { get; }
	}
}
