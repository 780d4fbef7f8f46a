// Stands in for the host framework's ICompiledPOU4.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledPOU4 : ICompiledPOU
	{
	}
}
