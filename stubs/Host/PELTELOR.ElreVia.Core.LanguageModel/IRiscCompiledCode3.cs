// Stands in for the host framework's IRiscCompiledCode3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCode3 : IRiscCompiledCode2
	{
	}
}
