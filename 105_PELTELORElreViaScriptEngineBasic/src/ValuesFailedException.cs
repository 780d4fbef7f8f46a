using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Writing, forcing or unforcing values failed for some expressions; they are listed in failed_expressions.
	/// </summary>
	public class ValuesFailedException : Exception
	{
		public ValuesFailedException(IList<string> failedExpressions)
			: base("Values failed for: " + string.Join(", ", failedExpressions))
		{
			failed_expressions = failedExpressions;
		}

		public IList<string> failed_expressions { get; }
	}
}
