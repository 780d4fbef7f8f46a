// Stands in for the host framework's IDirectVariable.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDirectVariable
	{
		int[] Components { get; }
		DirectVariableSize Size { get; }

		DirectVariableLocation Location { get; }

		bool Incomplete { get; }
	}
}
