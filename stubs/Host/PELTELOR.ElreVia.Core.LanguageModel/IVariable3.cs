// Stands in for the host framework's IVariable3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariable3 : IVariable
	{
		IAssignmentExpression[] InputAssignments { get; }
	}
}
