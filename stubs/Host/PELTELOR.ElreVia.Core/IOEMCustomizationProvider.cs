// Stands in for the host framework's IOEMCustomizationProvider: a plug-in that answers OEM customization values.

namespace PELTELOR.ElreVia.Core
{
	public interface IOEMCustomizationProvider
	{
		object GetValue(string stSection, string stKey);

		bool HasValue(string stSection, string stKey);
	}
}
