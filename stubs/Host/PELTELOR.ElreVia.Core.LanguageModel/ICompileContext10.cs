// Stands in for the host framework's ICompileContext10.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext10 : ICompileContext6
	{
	}
}
