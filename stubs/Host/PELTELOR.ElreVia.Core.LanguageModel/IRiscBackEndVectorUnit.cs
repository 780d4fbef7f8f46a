// Stands in for the host framework's IRiscBackEndVectorUnit.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndVectorUnit
	{
	}
}
