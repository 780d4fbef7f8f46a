// Stands in for the host framework's IPrecompileScope3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileScope3 : IPrecompileScope2
	{
		ISignature FindSignatureGlobal(string stName, ref string stMessage);

		ISignature FindSignatureGlobal(IExpression expression, ref string stMessage);
	}
}
