// Stands in for the host framework's ISignature5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature5 : ISignature4
	{
		IVariable[] InstanceLocals { get; }
	}
}
