// Stands in for the host framework's ILibraryLoader4.

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader4
	{
		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
	}
}
