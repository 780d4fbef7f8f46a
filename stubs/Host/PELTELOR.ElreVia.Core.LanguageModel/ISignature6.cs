// Stands in for the host framework's ISignature6.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature6 : ISignature4
	{
		bool IsCompiledLibraryObject { get; }
	}
}
