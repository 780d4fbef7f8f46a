// Stands in for the host framework's customization environment: values that an installation sets for a plug-in, where a host offers them.

namespace PELTELOR.ElreVia.Core
{
	public interface ICustomizationEnvironment
	{
		bool TryGetValue(string stSection, string stKey, ref string stValue);
	}
}
