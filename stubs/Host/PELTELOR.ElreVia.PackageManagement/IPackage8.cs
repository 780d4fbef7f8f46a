// Stands in for the host framework's IPackage8: a package that may also be known under a second id.
namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackage8 : IPackage
	{
		string Id2 { get; }
	}
}
