// Stands in for the host framework's ISubroutineCodegenerator.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISubroutineCodegenerator
	{
	}
}
