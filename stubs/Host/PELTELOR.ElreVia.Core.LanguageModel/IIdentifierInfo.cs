// Stands in for the host framework's IIdentifierInfo.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIdentifierInfo
	{
		ISignature Signature { get; }

		ICompiledType Type { get; }
		IVariable Variable { get; }

		string Name { get; }

		string Comment { get; }

		IdentifierInfoFlag Flags { get; }
	}
}
