// Stands in for the host framework's ICompileContext6.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext6 : ICompileContext
	{
		Guid ApplicationGuid { get; }
	}
}
