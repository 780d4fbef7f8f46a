// Stands in for the host framework's IScope.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IScope
	{
		ISignature[] FindSignature(string stName);
		ISignature this[int nSignatureId] { get; }

		IVariable[] FindVariable(string stName);

		IScope GlobalScope { get; }
	}
}
