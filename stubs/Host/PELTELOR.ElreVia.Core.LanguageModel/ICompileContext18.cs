// Stands in for the host framework's ICompileContext18.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext18 : ICompileContext12
	{
		ISignature[] AllSignatures { get; }
	}
}
