// Stands in for the host framework's IPreCompileContext5.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext5 : IPreCompileContext
	{
		ISignature GetSignature(string stName);

		IScope CreateGlobalIScope();
	}
}
