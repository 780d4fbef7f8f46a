// Stands in for the host framework's IRiscFrontEnd3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscFrontEnd3 : IRiscFrontEnd2
	{
	}
}
