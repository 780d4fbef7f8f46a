// Stands in for the host framework's IOEMCustomization.

namespace PELTELOR.ElreVia.Core
{
	public interface IOEMCustomization
	{
		string ProductPathComponent { get; }

		bool HasValue(string stSection, string stKey);

		object GetValue(string stSection, string stKey);

		bool GetBoolValue(string stSection, string stKey);

		int GetIntValue(string stSection, string stKey);

		string GetStringValue(string stSection, string stKey);
	}
}
