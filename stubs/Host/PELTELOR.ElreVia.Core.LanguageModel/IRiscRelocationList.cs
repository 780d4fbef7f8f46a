// Stands in for the host framework's IRiscRelocationList.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscRelocationList
	{
		void AddRelocation(int nArea, int nOffset);
	}
}
