// Stands in for the host framework's DirectVariableLocation.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DirectVariableLocation
	{
		Input,

		Output,

		Memory
	}
}
