// Stands in for the host framework's ICodegenerator.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodegenerator
	{
		bool MotorolaByteOrder { get; }
	}
}
