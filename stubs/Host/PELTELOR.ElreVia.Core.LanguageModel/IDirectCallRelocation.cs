// Stands in for the host framework's IDirectCallRelocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDirectCallRelocation : IRelocation
	{
	}
}
