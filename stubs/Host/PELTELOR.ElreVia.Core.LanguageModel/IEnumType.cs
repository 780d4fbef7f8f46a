// Stands in for the host framework's IEnumType.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEnumType : ICompiledType
	{
		string Name { get; }
	}
}
