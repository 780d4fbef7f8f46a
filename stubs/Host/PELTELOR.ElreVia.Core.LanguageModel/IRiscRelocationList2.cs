// Stands in for the host framework's IRiscRelocationList2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscRelocationList2 : IRiscRelocationList
	{
		void AddCallRelocation(int nOffset, int nSignatureId);
	}
}
