// Stands in for the host framework's ICompileContextCommon.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContextCommon
	{
		ISignature[] AllSignatures { get; }

		ICompiledPOU GetCompiledPOU(System.Guid objectGuid);
	}
}
