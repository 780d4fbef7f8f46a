// Stands in for the host framework's _ISignature.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface _ISignature : ISignature
	{
		IVariable[] AllVariables { get; }
	}
}
