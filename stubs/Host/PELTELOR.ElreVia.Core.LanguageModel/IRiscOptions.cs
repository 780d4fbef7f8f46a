// Stands in for the host framework's IRiscOptions.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscOptions
	{
		bool MotorolaByteOrder { get; set; }
	}
}
