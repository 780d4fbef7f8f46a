// Stands in for the host framework's ILibraryLoader10.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader10 : ILibraryLoader8
	{
		void ParseDisplayName(string stDisplayName, out string stName, out string stVersion, out string stPath);
	}
}
