// Stands in for the host framework's ICompileContext8.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext8 : ICompileContext6
	{
	}
}
