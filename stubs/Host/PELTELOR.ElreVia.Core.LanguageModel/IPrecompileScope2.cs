// Stands in for the host framework's IPrecompileScope2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileScope2 : IPrecompileScope
	{
		ISignature FindSignatureGlobal(string stName);

		ISignature FindSignatureGlobal(IExpression expression);
	}
}
