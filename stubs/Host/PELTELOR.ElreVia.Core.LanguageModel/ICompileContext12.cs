// Stands in for the host framework's ICompileContext12.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext12 : ICompileContext10
	{
		IScope CreateGlobalIScope();

	}
}
