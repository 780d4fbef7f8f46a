// Stands in for the host framework's IDisplayNameParser.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Splits a library display name into its title, version and vendor.
	/// </summary>
	public interface IDisplayNameParser
	{
		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stVendor);
	}
}
