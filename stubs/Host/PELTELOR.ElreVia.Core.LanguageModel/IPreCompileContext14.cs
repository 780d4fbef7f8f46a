// Stands in for the host framework's IPreCompileContext14.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext14 : IPreCompileContext10
	{
		string Namespace { get; }
	}
}
