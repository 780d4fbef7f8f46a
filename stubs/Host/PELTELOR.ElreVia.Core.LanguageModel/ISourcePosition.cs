// Stands in for the host framework's ISourcePosition.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISourcePosition
	{
	}
}
